/*
 * Observable view model for a bottom control that holds no state or commands.
 */
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    public class BottomControlViewModel : ObservableObject
    {
        public BottomControlViewModel()
        {
            
        }
    }
}
