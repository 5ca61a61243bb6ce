using System.Windows;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class LoadingJiaoCai : Window
    {
        public LoadingJiaoCai()
        {
            InitializeComponent();
        }
    }
}
