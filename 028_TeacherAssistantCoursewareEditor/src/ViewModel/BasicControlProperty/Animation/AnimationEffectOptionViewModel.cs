/*
 * Groups the sub-effect options of one animation effect in a bindable collection; the constructor
 * creates it empty, replacing it notifies bound views, and adding items raises only the
 * collection's own events.
 */
using System.Collections.ObjectModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation
{
    public class AnimationEffectOptionViewModel : ObservableObject
    {
        private ObservableCollection<AnimationSubEffectOptionViewModel> _subEffOptionVmList;
        public ObservableCollection<AnimationSubEffectOptionViewModel> SubEffOptionVmList
        {
            get { return _subEffOptionVmList; }
            set
            {
                _subEffOptionVmList = value;
                Notify("SubEffOptionVmList");
            }
        }

        public AnimationEffectOptionViewModel()
        {
            _subEffOptionVmList = new ObservableCollection<AnimationSubEffectOptionViewModel>();
        }

    }
}
