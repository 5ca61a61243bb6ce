using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class OnLineLoadedControl : UserControl
    {
        public OnLineLoadedControl()
        {
            InitializeComponent();
        }
    }
}
