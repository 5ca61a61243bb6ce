/*
 * Moves a control straight down to the bottom of its container, then hides it when the storyboard
 * completes or is stopped. LoadStoryboard walks the loaded storyboard's key frame timelines, keeps
 * the first and second spline key frames, and binds the second frame's key time to the duration.
 * PrepareAnimation later writes the control's current Canvas.Top and the container height into
 * those kept frames. Begin, skip and stop act on this control and then recurse into child
 * animations.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    public class SinkAnimation : AnimationBase
    {
        /// <summary>
        /// Key frames kept from LoadStoryboard whose Value SetParameters overwrites directly. When
        /// several timelines qualify, the last one scanned is kept.
        /// </summary>
        private SplineDoubleKeyFrame _riseTopStartKeyFrame;
        private SplineDoubleKeyFrame _riseTopEndKeyFrame;

        /// <summary>
        /// Raises the same notices as the other exit effects, so the bound second key time follows
        /// the duration.
        /// </summary>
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
                this.Notify("KeyFramesDuration");
                this.Notify("KeyFrameKeyTime2");
            }
        }
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                return _duration;
            }
        }
        public SinkAnimation()
            : base()
        {

        }
        public SinkAnimation(UIElement uiElement)
            : base(uiElement)
        { }

        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(SinkAnimation));
        }
        protected override void InitField()
        {
            base.InitField();

            _name = "下沉";

            _storyboardName = "SinkStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Quit;
            _animationStartType = AnimatioanEnum.StartType.Click;

            _typeName = typeof(SinkAnimation).ToString();
        }

        protected override void LoadStoryboard()
        {
            // The scan below uses the storyboard that the base load leaves in
            // _animationStoryboard.
            base.LoadStoryboard();

            if (_animationStoryboard != null)
            {
                foreach (var t in _animationStoryboard.Children)
                {
                    if (t is DoubleAnimationUsingKeyFrames)
                    {
                        int kfindex = -1;
                        var keyFrameAnimation = t as DoubleAnimationUsingKeyFrames;
                        keyFrameAnimation.GetValue(Storyboard.NameProperty).ToString();
                        foreach (var kf in keyFrameAnimation.KeyFrames)
                        {
                            kfindex++;
                            if (kfindex==0)
                            {
                                //上升-开始值
                                if (kf is SplineDoubleKeyFrame)
                                {
                                    _riseTopStartKeyFrame = (kf as SplineDoubleKeyFrame);
                                }
                            }
                            else if (kfindex == 1)
                            {
                                // Only the second frame's key time is bound. An easing second
                                // frame gets the binding but is not kept, so its Value keeps the
                                // resource's number.
                                Binding keytimeBinding = new Binding();
                                keytimeBinding.Path = new PropertyPath("KeyFrameKeyTime2");
                                keytimeBinding.Source = this;


                                if (kf is EasingDoubleKeyFrame)
                                {
                                    BindingOperations.SetBinding((kf as EasingDoubleKeyFrame), DoubleKeyFrame.KeyTimeProperty, keytimeBinding);
                                }
                                else if (kf is SplineDoubleKeyFrame)
                                {
                                    BindingOperations.SetBinding((kf as SplineDoubleKeyFrame), DoubleKeyFrame.KeyTimeProperty, keytimeBinding);
                                    _riseTopEndKeyFrame = (kf as SplineDoubleKeyFrame);
                                }
                            }
                        }
                    }

                }
            }
        }

        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }

        /// <summary>
        /// Start is the control's Canvas.Top, and the end is the container's Height, or its
        /// ActualHeight when Height is NaN (auto-sized). For a 600-high auto-sized container and a
        /// control at top 120, the control moves from 120 to 600.
        /// </summary>
        private void SetParameters()
        {
            if (_containerControl is FrameworkElement && _uiControl is FrameworkElement)
            {
                var container = _containerControl as FrameworkElement;
                var fe = _uiControl as FrameworkElement;

                _riseTopStartKeyFrame.Value = Canvas.GetTop(fe);
                _riseTopEndKeyFrame.Value = double.IsNaN(container.Height) ? container.ActualHeight : container.Height;
            }
        }

        private void RestoreControlState()
        {
            if (_uiControl != null)
            {
                _uiControl.Visibility = System.Windows.Visibility.Hidden;
            }

        }

        /// <summary>
        /// Positions are written just before playing, so they match the current layout.
        /// </summary>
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
                _uiControl.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Begins with the control as the containing object and isControllable true, which lets
        /// Stop and SkipToFill with the same element control this run. Compose blends with
        /// animations already on the properties. Children begin even when this control is null.
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (_uiControl != null)
            {
                _isActive = true;
                TriggerAnimationStartEvent();

                if (_uiControl is FrameworkElement)
                {
                    _animationStoryboard.Begin(_uiControl as FrameworkElement, HandoffBehavior.Compose, true);
                }
            }
            foreach (AnimationBase item in ChildAnimationList)
            {
                item.BeginStoryboard();
            }
        }

        /// <summary>
        /// Jumps to the fill values for this control and then for every child.
        /// </summary>
        internal override void SkipToFill()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.SkipToFill(_uiControl as FrameworkElement);
            }
            foreach (AnimationBase item in ChildAnimationList)
            {
                item.SkipToFill();
            }
        }

        /// <summary>
        /// Stops this storyboard and each child's, then hides the control.
        /// </summary>
        internal override void StopStoryboard()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.Stop(_uiControl as FrameworkElement);
            }
            foreach (AnimationBase item in ChildAnimationList)
            {
                item.StopStoryboard();
            }
            RestoreControlState();
        }

        /// <summary>
        /// Clears animations on Top and Opacity so the base values show, then makes the control
        /// visible again.
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_uiControl != null)
            {
                _uiControl.BeginAnimation(Canvas.TopProperty, null);
                _uiControl.BeginAnimation(UIElement.OpacityProperty, null);

                if (_uiControl != null)//当播放后删除控件的时候   会报错    所以这里应该先判断一下
                {
                    _uiControl.Visibility = Visibility.Visible;
                }               
            }
        }
    }
}
