using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.VideModel
{
    /// <summary>
    /// Data of the book center window: the user it is opened for and its textbook view.
    /// </summary>
    public class BookCenterViewModel : ObservableObject
    {
        public BookCenterViewModel(UserInfo user)
        {
            User = user;
            Reference = new ReferenceViewModel();
        }

        public UserInfo User { get; private set; }

        public ReferenceViewModel Reference { get; private set; }
    }
}
