/*
 * Busy overlay window that first shows a waiting text and can later turn into a short result
 * prompt before closing itself. Msg.ShowBusyPrompt fills it through InitMsgBusyPrompt and shows
 * it. Msg.CloseBusyPrompt ends it in one of two ways: it closes the window at once, or it calls
 * the overload that sets text, an optional icon and a callback and starts the PromptMessage
 * storyboard. When that storyboard completes, the callback runs and then the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Linq;

namespace Quanevel.Common.Controls.Windows
{
    /// <summary>
    /// 忙提示
    /// </summary>
    public partial class MsgBusyPrompt : TWindow
    {
        /// <summary>
        /// 提示画面资源
        /// </summary>
        Storyboard PromptMessage;
        /// <summary>
        /// Set by the animated close and run once the storyboard completes, before the window
        /// closes.
        /// </summary>
        private Action CallBackAction;

        public MsgBusyPrompt()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 初始化提示
        /// </summary>
        /// <param name="message">提示文本</param>
        public void InitMsgBusyPrompt(string message, double left = 0d)
        {
            this.PART_BusyText.Text = message;
            // The left value shifts the grid horizontally only, as a left margin.
            promptGrid.Margin = new Thickness(left, 0, 0, 0);
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void Show()
        {
            // Owner is reassigned here, so any owner set by the caller is replaced by the last
            // window that allows busy display; the overlay then takes that window's size.
            this.Owner = TWindow.AllOpenedWindow.LastOrDefault(r => r.CanShowBusy);
            this.IsSupportModalShow = false;
            Width = Owner.Width;
            Height = Owner.Height;
            base.Show();
        }
        public void CloseMsgBusyPrompt()
        {
            this.Close();
        }
        public void CloseMsgBusyPrompt(string message, 
            double left = 0d, 
            PromptEnum promptEnum = PromptEnum.None, 
            Action callBackAction = null)
        {
            // The storyboard resource is looked up on each animated close rather than in the
            // constructor.
            this.PromptMessage = (Storyboard)this.FindResource("PromptMessage");
            if (promptEnum == PromptEnum.None)
            {
                // None hides the image slot; Yes and Wrong load their images by pack URI from
                // application resources.
                imgTips.Visibility = Visibility.Hidden;
            }
            else if (promptEnum == PromptEnum.Yes)
            {
                imgTips.Visibility = Visibility.Visible;
                imgTips.Source = new BitmapImage(new Uri("pack://application:,,,/TeacherAssistant;Component/Images/Main/Prompt_Yes.png", UriKind.Absolute));
            }
            else if (promptEnum == PromptEnum.Wrong)
            {
                imgTips.Visibility = Visibility.Visible;
                imgTips.Source = new BitmapImage(new Uri("pack://application:,,,/TeacherAssistant;Component/Images/Main/Prompt_Wrong.png", UriKind.Absolute));
            }
            this.PART_PromptText.Text = message;
            this.CallBackAction = callBackAction;
            this.promptGrid.Margin = new Thickness(left, 0, 0, 0);
            // Removing before adding keeps a single Completed handler even if this method runs
            // more than once on the same window.
            this.PromptMessage.Completed -= new EventHandler(this.PromptMessage_Completed);
            this.PromptMessage.Completed += new EventHandler(this.PromptMessage_Completed);
            if (this.PromptMessage != null)
            {
                this.PromptMessage.Begin();
            }
        }
        private void PromptMessage_Completed(object sender, EventArgs e)
        {
            if (CallBackAction != null)
            {
                CallBackAction.Invoke();
            }
            this.Close();
        }

        public override bool CanShowBusy
        {
            get
            {
                // Returning false keeps this overlay from being chosen as the owner of later
                // message or busy windows.
                return false;
            }
        }
    }
}
