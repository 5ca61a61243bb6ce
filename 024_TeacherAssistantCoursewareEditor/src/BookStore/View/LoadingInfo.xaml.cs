using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class LoadingInfo : UserControl
    {
        public LoadingInfo()
        {
            InitializeComponent();
        }
    }
}
