using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class BookStoreStatusView : UserControl
    {
        public BookStoreStatusView()
        {
            InitializeComponent();
        }
    }
}
