using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class OnLineNormalControl : UserControl
    {
        public OnLineNormalControl()
        {
            InitializeComponent();
        }
    }
}
