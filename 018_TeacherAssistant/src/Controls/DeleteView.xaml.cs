using System.Windows;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// 删除确认: OK closes with DialogResult true, which raises ClosedSuccessEvent.
    /// </summary>
    public partial class DeleteView : TWindow
    {
        public DeleteView()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
