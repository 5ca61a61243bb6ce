using System.Windows;

namespace PreBookRecorder
{
    /// <summary>
    /// 录制提示框：ShowInfo 只有确定，ShowConfirm 有确定和取消。
    /// </summary>
    public partial class MsgWindow : Window
    {
        public MsgWindow()
        {
            InitializeComponent();
        }

        public void ShowInfo(string msg)
        {
            txtMsg.Text = msg;
            ShowDialog();
        }

        public bool ShowConfirm(string msg)
        {
            txtMsg.Text = msg;
            btnCancel.Visibility = Visibility.Visible;
            return ShowDialog() == true;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
