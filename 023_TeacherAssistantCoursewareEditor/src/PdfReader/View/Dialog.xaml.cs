/*
 * Shows a modal, always-on-top message dialog with an OK button and, if asked, a No button, and
 * turns the user's choice into a MessageBoxResult. DialogShow.Show builds a Dialog, centres it on
 * an owner window or on the screen, and blocks on ShowDialog. It then maps a true DialogResult to
 * OK and any other result to No.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.View
{
    /// <summary>
    /// Dialog.xaml 的交互逻辑
    /// </summary>
    public partial class Dialog : Window
    {
        public Dialog(string title, string msg, bool isOkAndNo = false)
        {
            InitializeComponent();
            this.Title = title;
            this.tblConfirmMessage.Text = msg;
            this.Topmost = true;

            // Only the No button's visibility is touched; without isOkAndNo it keeps whatever
            // visibility the XAML gives it.
            if (isOkAndNo)
                this.NoButton.Visibility = System.Windows.Visibility.Visible;
        }

        public void Show()
        {
            this.ShowDialog();
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what makes ShowDialog return true in
            // DialogShow.Show.
            this.DialogResult = true;
            this.Close();
        }
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }

    internal class DialogShow
    {
        private DialogShow()
        {
        }


        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="title">对话框标题</param>
        /// <param name="msg">对话框显示的信息</param>
        /// <param name="isOkAndNo">是否有确定和取消按钮，默认只有确定按钮</param>
        /// <param name="owner">是否显示在某个窗体</param>
        /// <returns>显示确定：true，取消：false</returns>
        public static MessageBoxResult Show(string title, string msg, bool isOkAndNo = false, Window owner = null)
        {
            Dialog dialog = new Dialog(title, msg, isOkAndNo);
            if (owner != null)
            {
                dialog.Owner = owner;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            // ShowDialog returns null when the window is closed without either button, for example
            // from the title bar, so that case also yields No.
            if (dialog.ShowDialog() == true)
                return MessageBoxResult.OK;
            else
                return MessageBoxResult.No;
        }
    }
}
