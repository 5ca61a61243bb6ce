using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class LoadingUpdateAtJiaoCai : UserControl
    {
        public LoadingUpdateAtJiaoCai()
        {
            InitializeComponent();
        }
    }
}
