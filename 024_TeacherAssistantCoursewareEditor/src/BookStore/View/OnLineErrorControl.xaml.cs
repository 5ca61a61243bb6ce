using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class OnLineErrorControl : UserControl
    {
        public OnLineErrorControl()
        {
            InitializeComponent();
        }
    }
}
