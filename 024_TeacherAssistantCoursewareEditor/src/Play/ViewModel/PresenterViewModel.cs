using System.Windows;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.Play.ViewModel
{
    /// <summary>
    /// The courseware being shown full screen and the page it starts at (1-based).
    /// </summary>
    public class PresenterViewModel : ObservableObject
    {
        public PresenterViewModel(int startPage, int screen, Courseware course)
        {
            StartPage = startPage;
            Screen = screen;
            PresenterCourse = course;
        }

        public int StartPage { get; private set; }

        /// <summary>
        /// The screen the show runs on (1 is the primary screen).
        /// </summary>
        public int Screen { get; private set; }

        public Courseware PresenterCourse { get; private set; }

        public Window BindingView { get; set; }
    }
}
