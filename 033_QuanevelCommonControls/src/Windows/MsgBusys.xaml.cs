/*
 * Plain busy overlay returned to callers of Msg.ShowBusy as IMsgBusy. InitMsgBusy sets the text
 * and left offset, Show attaches the overlay to the last window with CanShowBusy true and sizes it
 * to match, and the explicit IMsgBusy.Close closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Linq;

namespace Quanevel.Common.Controls.Windows
{
    /// <summary>
    /// 忙提示
    /// </summary>
    public partial class MsgBusys : TWindow, IMsgBusy
    {
        public MsgBusys()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 初始化提示
        /// </summary>
        /// <param name="message">提示文本</param>
        public void InitMsgBusy(string message, double left = 0d)
        {
            this.PART_PromptText.Text = message;
            promptGrid.Margin = new Thickness(left, 0, 0, 0);
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void Show()
        {
            // Replaces the owner set by Msg.ShowBusy with the last window allowing busy display;
            // Width and Height are then copied from it.
            this.Owner = TWindow.AllOpenedWindow.LastOrDefault(r => r.CanShowBusy);
            this.IsSupportModalShow = false;
            Width = Owner.Width;
            Height = Owner.Height;
            base.Show();
        }

        public override bool CanShowBusy
        {
            get
            {
                // False keeps the overlay out of owner lookups.
                return false;
            }
        }
        #region IMsgBusy Members

        void IMsgBusy.Close()
        {
            this.Close();
        }

        #endregion
    }
}
