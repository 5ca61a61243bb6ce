using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class PauseAtJiaoCai : UserControl
    {
        public PauseAtJiaoCai()
        {
            InitializeComponent();
        }
    }
}
