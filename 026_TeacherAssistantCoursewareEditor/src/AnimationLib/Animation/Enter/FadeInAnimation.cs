/*
 * Makes a control enter through a storyboard targeted at the control itself. LoadStoryboard binds
 * the second key frame of each double timeline to KeyFrameKeyTime, so the animation ends at
 * Duration. SetInitialState sets opacity 0 and hides the control, and BeginStoryboard shows it and
 * begins the storyboard. The stop, remove and completion paths restore opacity 1 and visibility.
 * Child animations in ChildAnimationList are begun, skipped, stopped and removed together with
 * this one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter
{
    public class FadeInAnimation : AnimationBase
    {
        [XmlIgnore]
        public override TimeSpan Duration
        {
            get
            {
                return base.Duration;
            }
            set
            {
                base.Duration = value;
                // Both names are raised so that the KeyTime binding set in LoadStoryboard picks up
                // the new Duration.
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime");
            }
        }
        /// <summary>
        /// End key time for the bound frame; for example, a 1.5 s Duration places that frame at 1.5
        /// s.
        /// </summary>
        public KeyTime KeyFrameKeyTime
        {
            get
            {
                return _duration;
            }
        }
        public FadeInAnimation()
        {

        }
        public FadeInAnimation(UIElement uiControl)
            : base(uiControl)
        {
        }
        /// <summary>
        /// 序列化到XML
        /// </summary>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FadeInAnimation));
        }
        /// <summary>
        /// 初始化字段
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            _name = "淡入";
            _storyboardName = "FadeInStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Enter;
            _animationStartType = AnimatioanEnum.StartType.Click;
            // This effect has no effect options.
            _effectOption = null;
            _typeName = typeof(FadeInAnimation).ToString();
        }
        /// <summary>
        /// 加载Storyboard
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            if (_animationStoryboard != null)
            {
                foreach (Timeline timeline in _animationStoryboard.Children)
                {
                    if (timeline is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames dkf = timeline as DoubleAnimationUsingKeyFrames;
                        int i = -1;
                        // Every frame must be an EasingDoubleKeyFrame for the foreach cast. Only
                        // frame 1, the second, is bound; frame 0 keeps the key time from the
                        // resource.
                        foreach (EasingDoubleKeyFrame ekf in dkf.KeyFrames)
                        {
                            i++;
                            if (i == 1)
                            {
                                Binding binding = new Binding();
                                binding.Path = new PropertyPath("KeyFrameKeyTime");
                                binding.Source = this;
                                BindingOperations.SetBinding(ekf, DoubleKeyFrame.KeyTimeProperty, binding);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 动画停止后的状态
        /// </summary>
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            // Runs before the base handler, so the control is visible at full opacity by the time
            // the base completion logic runs.
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }
        /// <summary>
        /// 将控件恢复到初始状态
        /// </summary>
        private void RestoreControlState()
        {
            if (_uiControl != null)
            {
                _uiControl.Opacity = 1;
                _uiControl.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 准备动画
        /// </summary>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl!=null)
            {
                // Timelines without a target of their own then animate this control.
                Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }
        }
        /// <summary>
        /// 设置初始状态
        /// </summary>
        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                // RestoreControlState sets both values back to 1 and Visible.
                _uiControl.Opacity = 0;
                _uiControl.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (_uiControl != null && _uiControl is FrameworkElement)
            {
                _uiControl.Visibility = Visibility.Visible;
                _isActive = true;
                TriggerAnimationStartEvent();
                // Compose hands off to any animations already running on the same properties
                // instead of replacing them. The last argument makes the storyboard controllable,
                // so SkipToFill and Stop can reach it through the same control.
                _animationStoryboard.Begin(_uiControl as FrameworkElement, HandoffBehavior.Compose, true);
            }
            // Children are begun even when this control is missing.
            foreach (var child in ChildAnimationList)
            {
                child.BeginStoryboard();
            }
        }
        /// <summary>
        /// 快速完成
        /// </summary>
        internal override void SkipToFill()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.SkipToFill(_uiControl as FrameworkElement);
            }
            foreach (var child in ChildAnimationList)
            {
                child.SkipToFill();
            }
        }
        /// <summary>
        /// 停止动画
        /// </summary>
        internal override void StopStoryboard()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.Stop(_uiControl as FrameworkElement);
            }
            foreach (var child in ChildAnimationList)
            {
                child.StopStoryboard();
            }
            // Runs even when the control is not a FrameworkElement; it only needs a non-null
            // control.
            RestoreControlState();
        }
        /// <summary>
        /// 移除动画
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_uiControl != null)
            {
                // Null clears the animations on these properties, so the values that
                // RestoreControlState sets can show.
                _uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                _uiControl.BeginAnimation(UIElement.OpacityProperty, null);
                foreach (var child in ChildAnimationList)
                {
                    child.RemoveStoryboard();
                }
                RestoreControlState();
            }
        }
    }
}
