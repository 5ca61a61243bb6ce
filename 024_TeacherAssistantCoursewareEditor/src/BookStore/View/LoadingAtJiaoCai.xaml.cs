using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class LoadingAtJiaoCai : UserControl
    {
        public LoadingAtJiaoCai()
        {
            InitializeComponent();
        }
    }
}
