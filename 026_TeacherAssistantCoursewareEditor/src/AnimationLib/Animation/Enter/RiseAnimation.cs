/*
 * Runs a "rise" entrance: the control's top starts at the container's height, at its bottom edge,
 * and moves up to the control's own Canvas.Top. LoadStoryboard keeps references to the first and
 * second key frames of the storyboard's key-frame timelines. SetParameters, called from
 * PrepareAnimation, writes the start and end values into them. Begin, skip and stop act on the
 * storyboard directly with the control as its containing object, and then repeat the same action
 * on each child animation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using System.Xml.Serialization;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter
{
    public class RiseAnimation : AnimationBase
    {
        #region 属性

        /// <summary>
        /// Filled in LoadStoryboard. If there are several key-frame timelines, each later timeline
        /// overwrites the earlier references.
        /// </summary>
        private SplineDoubleKeyFrame _riseTopStartKeyFrame;   //升起动画top值起始帧
        private SplineDoubleKeyFrame _riseTopEndKeyFrame;     //升起动画top值结束帧

        /// <summary>
        /// 动画时长，修改时通知关键帧时间更新
        /// </summary>
        [XmlIgnore]
        public override TimeSpan Duration
        {
            get { return base.Duration; }
            set
            {
                base.Duration = value;
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// 第二个关键帧的时间
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                // Bound in LoadStoryboard to the KeyTime of each second key frame, so the rise
                // ends at the current duration.
                return _duration;
            }
        }

        #endregion


        #region 构造函数

        public RiseAnimation() { }
        public RiseAnimation(UIElement uiElement)
            :
            base(uiElement)
        { }

        #endregion

        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(RiseAnimation));
        }

        #region 重写基类函数

        protected override void InitField()
        {
            base.InitField();
            _name = "升起";
            _storyboardName = "RiseStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Enter;
            _animationStartType = AnimatioanEnum.StartType.Click;   //动画开始类型
            _typeName = typeof(RiseAnimation).ToString();
        }

        protected override void LoadStoryboard()
        {
            // Unlike the fly-in animation, the base loader supplies the storyboard here. This
            // method only finds and binds key frames.
            base.LoadStoryboard();
            if (_animationStoryboard != null)
            {
                //获取故事板上对应时间轴的关键帧
                foreach (Timeline tl in _animationStoryboard.Children)
                {
                    if (tl is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames dafk = tl as DoubleAnimationUsingKeyFrames;

                        string aniTypeName = dafk.GetValue(Storyboard.NameProperty).ToString();
                        int idx = -1;
                        foreach (var keyframe in dafk.KeyFrames)
                        {
                            idx++;
                            // Only a spline frame at index 0 is kept as the start frame, and only
                            // a spline frame at index 1 is kept as the end frame. An easing frame
                            // at index 1 gets its key time bound but is not kept. SetParameters
                            // writes both fields, so it needs spline frames at both positions.
                            if (idx == 0)
                            {   //第一个关键帧
                                if (keyframe is SplineDoubleKeyFrame)
                                {
                                    _riseTopStartKeyFrame = keyframe as SplineDoubleKeyFrame;
                                }
                            }
                            else if (idx == 1)
                            {   //第二个关键帧
                                Binding binding = new Binding();
                                binding.Path = new PropertyPath("KeyFrameKeyTime2");
                                binding.Source = this;
                                if (keyframe is EasingDoubleKeyFrame)
                                {
                                    BindingOperations.SetBinding(
                                        keyframe as EasingDoubleKeyFrame,
                                        DoubleKeyFrame.KeyTimeProperty,
                                        binding);
                                }
                                else if (keyframe is SplineDoubleKeyFrame)
                                {
                                    BindingOperations.SetBinding(
                                        keyframe as SplineDoubleKeyFrame,
                                        DoubleKeyFrame.KeyTimeProperty,
                                        binding);
                                    _riseTopEndKeyFrame = keyframe as SplineDoubleKeyFrame;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 动画播放完成时触发
        /// </summary>
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            RestoreControlState();   //恢复控件原来的坐标和高宽
            base._animationStoryboard_Completed(sender, e);
        }

        private void SetParameters()
        {
            if (_containerControl is FrameworkElement && _uiControl is FrameworkElement)
            {
                FrameworkElement fwParent = _containerControl as FrameworkElement;
                FrameworkElement fwUIControl = _uiControl as FrameworkElement;

                // Example: a container with Height NaN and ActualHeight 540, and a control at top
                // 100. The control rises from 540 to 100.
                _riseTopStartKeyFrame.Value = double.IsNaN(fwParent.Height) ? fwParent.ActualHeight : fwParent.Height;
                _riseTopEndKeyFrame.Value = Canvas.GetTop(fwUIControl);
            }
        }

        private void RestoreControlState()
        {
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Visible;
            }
        }

        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {
                SetParameters();
                if (_animationStoryboard != null)
                {
                    Storyboard.SetTarget(_animationStoryboard, _uiControl);
                }
            }
        }

        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Hidden;
            }
        }

        internal override void BeginStoryboard()
        {
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Visible;
                _isActive = true;
                TriggerAnimationStartEvent();
                if (_uiControl is FrameworkElement)
                {
                    // Uses HandoffBehavior.Compose and marks the storyboard controllable, which
                    // allows SkipToFill and Stop to control it later through the same control. The
                    // child animations start even when this control is null.
                    _animationStoryboard.Begin(_uiControl as FrameworkElement, HandoffBehavior.Compose, true);
                }
            }
            foreach (AnimationBase anibase in ChildAnimationList)
            {
                anibase.BeginStoryboard();
            }
        }
        internal override void SkipToFill()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = false;
                // Jumps to the fill value at the end, leaving the control at its final risen
                // position.
                _animationStoryboard.SkipToFill(_uiControl as FrameworkElement);
            }
            foreach (AnimationBase anibase in ChildAnimationList)
            {
                anibase.SkipToFill();
            }
        }
        internal override void StopStoryboard()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.Stop(_uiControl as FrameworkElement);
            }
            foreach (AnimationBase anibase in ChildAnimationList)
            {
                anibase.StopStoryboard();
            }
            // Done last so that the control stays visible after the storyboard and its children
            // are stopped.
            RestoreControlState();
        }
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_uiControl != null)
            {
                // Clears any animation on visibility, top and opacity so that the control's local
                // values show again, then makes it visible.
                _uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                _uiControl.BeginAnimation(Canvas.TopProperty, null);
                _uiControl.BeginAnimation(UIElement.OpacityProperty, null);
                RestoreControlState();
            }
        }
        #endregion  //重写基类函数
    }
}
