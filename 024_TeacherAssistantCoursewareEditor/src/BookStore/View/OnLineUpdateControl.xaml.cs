using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class OnLineUpdateControl : UserControl
    {
        public OnLineUpdateControl()
        {
            InitializeComponent();
        }
    }
}
