using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class OnLineLoadingControl : UserControl
    {
        public OnLineLoadingControl()
        {
            InitializeComponent();
        }
    }
}
