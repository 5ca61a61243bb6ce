/*
 * Wraps one AnimationBase as a bindable row for the property grid's animation list, exposing its
 * selection state, serial number, item name and a list of animation buttons to switch the effect.
 * The constructor runs InitField, InitCommand and InitButtonList in that order, so subclass
 * overrides of these run inside the base constructor, before any subclass constructor body.
 * CreateAnimationVm picks the view model subclass from the animation's TypeName string. Preview
 * prepares the animation on the current page's canvas; delete and button changes only raise
 * events, leaving the real work to subscribers.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Enter;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Stress;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Quit;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Stress;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Page;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Stress;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation
{
    public class AnimationBaseViewModel : ObservableObject
    {
        #region AnimationBaseViewModel属性

        /// <summary>
        /// Set only by the constructor and never replaced; AnimationName and ItemName dereference
        /// it without a check, so a null animation makes them throw.
        /// </summary>
        protected AnimationBase _aniBase;
        public AnimationBase AniBase
        {
            get { return _aniBase; }
        }

        /// <summary>
        /// Nullable, so a row can have no number; the setter notifies even when the value is
        /// unchanged.
        /// </summary>
        protected int? _serialNumber;
        public int? SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                Notify("SerialNumber");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                Notify("IsSelected");
            }
        }

        public string AnimationName
        {
            get
            {
                return _aniBase.Name;
            }
        }

        public string ItemName
        {
            get
            {
                // Returns an empty string when the animation's control is null or is not a
                // DesignerItem.
                if (_aniBase.UiControl != null && _aniBase.UiControl is DesignerItem)
                {
                    return (_aniBase.UiControl as DesignerItem).ItemName;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Read by SelectedAniButtonChangedCommandExecuted, so it must be set before that command
        /// runs or the comparison there throws.
        /// </summary>
        private AnimationButtonBaseViewModel _selectedAniButton;
        public AnimationButtonBaseViewModel SelectedAniButton
        {
            get { return _selectedAniButton; }
            set
            {
                _selectedAniButton = value;
                Notify("SelectedAniButton");
            }
        }

        private ObservableCollection<AnimationButtonBaseViewModel> _aniButtonList;
        public ObservableCollection<AnimationButtonBaseViewModel> AniButtonList
        {
            get { return _aniButtonList; }
            set
            {
                _aniButtonList = value;
                Notify("AniButtonList");
            }
        }

        /// <summary>
        /// Plain setter with no notification; while it is null, preview skips the canvas work but
        /// still raises PreviewEvent.
        /// </summary>
        private PageManager.Courseware _course;
        public PageManager.Courseware Course
        {
            get { return _course; }
            set { _course = value; }
        }

        /// <summary>
        /// InitField creates this list empty, and nothing in this class adds to it.
        /// </summary>
        protected List<AnimationEffectOptionViewModel> _aniEffOptionVmList;
        public List<AnimationEffectOptionViewModel> AniEffOptionVmList
        {
            get { return _aniEffOptionVmList; }
            set
            {
                _aniEffOptionVmList = value;
                Notify("AniEffOptionVmList");
            }
        }

        protected AnimationSubEffectOptionViewModel _selectedSubEffectOption;
        /// <summary>
        /// Virtual so a subclass can react when a sub-effect option is picked; the base setter only
        /// stores and notifies.
        /// </summary>
        public virtual AnimationSubEffectOptionViewModel SelectedSubEffectOption
        {
            get { return _selectedSubEffectOption; }
            set
            {
                _selectedSubEffectOption = value;
                Notify("SelectedSubEffectOption");
            }
        }

        protected int _selectedSubEffectOptionIndex;
        public virtual int SelectedSubEffectOptionIndex
        {
            get { return _selectedSubEffectOptionIndex; }
            set
            {
                _selectedSubEffectOptionIndex = value;
                Notify("SelectedSubEffectOptionIndex");
            }
        }
        #endregion


        #region 事件

        public event EventHandler<EventArgs> PreviewEvent;

        public ICommand PreviewCommand
        {
            get;
            set;
        }

        public event EventHandler<EventArgs> DeleteEvent;

        public ICommand DeleteCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Carries the replacement animation built by the newly chosen button, for the subscriber
        /// to swap in.
        /// </summary>
        public class SelectedAniButtonChangedEventArgs : EventArgs
        {
            public AnimationBase AniBase { get; set; }
        }
        public event EventHandler<SelectedAniButtonChangedEventArgs> SelectedAniButtonChangedEvent;
        public ICommand SelectedAniButtonChangedCommand
        {
            get;
            set;
        }

        #endregion


        #region AnimationBaseViewModel构造函数

        public AnimationBaseViewModel(AnimationBase animationBase)
        {
            // Stored first because the Init methods and their overrides may read it.
            _aniBase = animationBase;
            InitField();
            InitCommand();
            InitButtonList();
        }
        #endregion


        #region AnimationBaseViewModel方法

        /// <summary>
        /// Compares TypeName with each known animation type's full name and returns the matching
        /// view model; the first match wins, and an unknown name falls back to a plain
        /// AnimationBaseViewModel with the full button list. For example, a TypeName equal to
        /// typeof(FlyInAnimation).FullName yields a FlyInAnimationViewModel, and PageZoomAnimation
        /// maps to FadeInZoomInAnimationViewModel. A null argument throws on the TypeName read.
        /// </summary>
        public static AnimationBaseViewModel CreateAnimationVm(AnimationBase ani)
        {
            if (ani.TypeName == typeof(EraseAnimation).FullName)
            {
                return new EraseAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FadeInAnimation).FullName)
            {
                return new FadeInAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FlyInAnimation).FullName)
            {
                return new FlyInAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(PageZoomAnimation).FullName)
            {
                return new FadeInZoomInAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FloatInUpAnimation).FullName)
            {
                return new FloatInUpAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FloatInDownAnimation).FullName)
            {
                return new FloatInDownAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(RiseAnimation).FullName)
            {
                return new RiseAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(SubtitleInAnimation).FullName)
            {
                return new SubtitleInAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(WindowShadesEnterAnimation).FullName)
            {
                return new WindowShadesEnterAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FadeAnimation).FullName)
            {
                return new FadeAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(TwinkleAnimation).FullName)
            {
                return new TwinkleAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(ComplementaryColourAnimation).FullName)
            {
                return new ComplementaryColourAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FillColorAnimation).FullName)
            {
                return new FillColorAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FontColorAnimation).FullName)
            {
                return new FontColorAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(EraseQuitAnimation).FullName)
            {
                return new EraseQuitAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FadeOutAnimation).FullName)
            {
                return new FadeOutAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FlyOutAnimation).FullName)
            {
                return new FlyOutAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FadeOutZoomOutAnimation).FullName)
            {
                return new FadeOutZoomOutAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FloatOutUpAnimation).FullName)
            {
                return new FloatOutUpAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(FloatOutDownAnimation).FullName)
            {
                return new FloatOutDownAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(SinkAnimation).FullName)
            {
                return new SinkAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(SubtitleOutAnimation).FullName)
            {
                return new SubtitleOutAnimationViewModel(ani);
            }
            else if (ani.TypeName == typeof(WindowShadesQuitAnimation).FullName)
            {
                return new WindowShadesQuitAnimationViewModel(ani);
            }
            else
            {
                return new AnimationBaseViewModel(ani);
            }
        }

        #endregion


        #region AnimationBaseViewModel内部方法
        
        /// <summary>
        /// Must run before InitButtonList, which adds to the collection created here; overrides
        /// that skip the base call leave _aniButtonList null.
        /// </summary>
        protected virtual void InitField()
        {
            _isSelected = false;
            _aniEffOptionVmList = new List<AnimationEffectOptionViewModel>();

            _aniButtonList = new ObservableCollection<AnimationButtonBaseViewModel>();
        }

        /// <summary>
        /// 子类覆盖
        /// </summary>
        protected virtual void InitCommand()
        {
            // The private button-change handler can only be wired here, so an override that does
            // not call the base must create that command itself.
            PreviewCommand = new DelegateCommand<object>(PreviewCommandExecuted);
            DeleteCommand = new DelegateCommand<object>(DeleteCommandExecuted);
            SelectedAniButtonChangedCommand = new DelegateCommand<object>(SelectedAniButtonChangedCommandExecuted);
        }

        /// <summary>
        /// 子类覆盖
        /// </summary>
        protected virtual void InitButtonList()
        {
            // Adds 23 buttons in the same order as the branches of CreateAnimationVm; the view
            // shows them in this order.
            _aniButtonList.Add(new EraseAniBtnViewModel());
            _aniButtonList.Add(new FadeInAniBtnViewModel());
            _aniButtonList.Add(new FlyInAniBtnViewModel());
            _aniButtonList.Add(new FadeInZoomInAniBtnViewModel());
            _aniButtonList.Add(new FloatInUpAniBtnViewModel());
            _aniButtonList.Add(new FloatInDownAniBtnViewModel());
            _aniButtonList.Add(new RiseAniBtnViewModel());
            _aniButtonList.Add(new SubtitleInAniBtnViewModel());
            _aniButtonList.Add(new WindowShadesEnterAniBtnViewModel());
            _aniButtonList.Add(new FadeAniBtnViewModel());
            _aniButtonList.Add(new TwinkleAniBtnViewModel());
            _aniButtonList.Add(new ComplementaryColourAniBtnViewModel());
            _aniButtonList.Add(new FillColorAniBtnViewModel());
            _aniButtonList.Add(new FontColorAniBtnViewModel());
            _aniButtonList.Add(new EraseQuitAniBtnViewModel());
            _aniButtonList.Add(new FadeOutAniBtnViewModel());
            _aniButtonList.Add(new FlyOutAniBtnViewModel());
            _aniButtonList.Add(new FadeOutZoomOutAniBtnViewModel());
            _aniButtonList.Add(new FloatOutUpAniBtnViewModel());
            _aniButtonList.Add(new FloatOutDownAniBtnViewModel());
            _aniButtonList.Add(new SinkAniBtnViewModel());
            _aniButtonList.Add(new SubtitleOutAniBtnViewModel());
            _aniButtonList.Add(new WindowShadesQuitAniBtnViewModel());
        }

        protected virtual void PreviewCommandExecuted(object obj)
        {
            if (_course != null)
            {
                // Releases whatever the canvas animation manager currently holds, so the preview
                // plays only this row's animation.
                _course.CurrentPage.DesingerCanvas.AniManager.ReleaseAnimation();
                List<FrameworkElement> eleList = new List<FrameworkElement>();
                eleList.Add(_aniBase.UiControl as FrameworkElement);
                List<AnimationBase> aniLt = new List<AnimationBase>();
                aniLt.Add(_aniBase);
                // Prepares a list holding only this animation, which narrows the preview to it
                // alone.
                _course.CurrentPage.DesingerCanvas.AniManager.PrepareAnimation(aniLt, null, true, true);
            }
            // Raised after the canvas work, and also when Course is null.
            if (PreviewEvent != null)
            {
                PreviewEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only notifies; removing the animation and this row is left to subscribers.
        /// </summary>
        protected virtual void DeleteCommandExecuted(object obj)
        {
            if (DeleteEvent != null)
            {
                DeleteEvent(this, new EventArgs());
            }
        }

        private void SelectedAniButtonChangedCommandExecuted(object obj)
        {
            // Raises the event only when the chosen button's Text differs from the current
            // animation's Name, so clicking the current effect again does nothing. The new
            // animation comes from the button's GetAnimation for the same control, which receives
            // null when the control is not a DesignerItem.
            if (AniBase.Name != SelectedAniButton.Text && SelectedAniButtonChangedEvent != null)
            {
                SelectedAniButtonChangedEvent(this, new SelectedAniButtonChangedEventArgs()
                {
                    AniBase = SelectedAniButton.GetAnimation(_aniBase.UiControl as DesignerItem)
                });
            }
        }

        #endregion


    }
}
