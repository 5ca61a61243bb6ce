using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class LoadingErrorAtJiaoCai : UserControl
    {
        public LoadingErrorAtJiaoCai()
        {
            InitializeComponent();
        }
    }
}
