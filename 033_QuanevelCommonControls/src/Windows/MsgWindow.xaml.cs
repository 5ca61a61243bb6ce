using System.Windows;

namespace Quanevel.Common.Controls.Windows
{
    /// <summary>
    /// 消息框：信息（只有确定）或确认（确定、取消）
    /// </summary>
    public partial class MsgWindow : TWindow
    {
        public enum MsgTypeEnum
        {
            Info,
            Confirm
        }

        public MsgWindow(MsgTypeEnum msgType, string content)
        {
            InitializeComponent();
            txtAlert.Text = content;
            if (msgType == MsgTypeEnum.Info)
            {
                btnCancel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 确定按钮文字
        /// </summary>
        public string OkContent
        {
            get { return btnOk.Content as string; }
            set { btnOk.Content = value; }
        }

        /// <summary>
        /// 取消按钮文字
        /// </summary>
        public string CancelContent
        {
            get { return btnCancel.Content as string; }
            set { btnCancel.Content = value; }
        }

        /// <summary>
        /// 模式显示，确定返回true，取消或关闭返回false/null
        /// </summary>
        public new bool? ShowDialog()
        {
            base.ShowDialog(null, true);
            return DialogResult;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
