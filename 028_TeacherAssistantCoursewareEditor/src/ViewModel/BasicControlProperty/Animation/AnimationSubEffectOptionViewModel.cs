/*
 * Holds one selectable sub-effect option with a name, image and value; its auto-properties raise
 * no change notifications.
 */
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation
{
    public class AnimationSubEffectOptionViewModel : ObservableObject
    {
        public string Name
        {
            get;
            set;
        }

        public ImageSource imgSource
        {
            get;
            set;
        }

        public object Value
        {
            get;
            set;
        }
    }
}
