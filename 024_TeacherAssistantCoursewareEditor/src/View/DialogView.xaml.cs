/*
 * Modal message dialog with a title and a message. It stays topmost. It can show a No button
 * besides OK, and the button clicked sets the dialog result.
 */
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// DialogView.xaml 的交互逻辑
    /// </summary>
    public partial class DialogView
    {
        public DialogView(string title,string msg, bool isOkAndNo = false)
        {
            InitializeComponent();
            this.Title = title;
            tblConfirmMessage.Text = msg;
            Topmost = true;
			
            // The No button is made visible only when requested; otherwise its visibility stays as
            // the XAML sets it.
            if (isOkAndNo)
			{
				NoButton.Visibility = Visibility.Visible;
			}
        }

        /// <summary>
        /// This hides Window.Show. Calls made through a DialogView reference are modal, but calls
        /// through a Window reference still run the base, non-modal Show.
        /// </summary>
        public new void Show()
        {
            ShowDialog();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
