using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class OnlinePauseControl : UserControl
    {
        public OnlinePauseControl()
        {
            InitializeComponent();
        }
    }
}
