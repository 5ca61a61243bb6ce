/*
 * Makes a control float into place: it starts 30 units below or above its Canvas.Top, slides to
 * it, and begins at opacity 0. LoadStoryboard binds the values of the FloatInTopKeyFrames frames
 * and the second key time of every timeline to this object's properties. PrepareAnimation later
 * reads the current top, sets TopKeyFrameStartValue and TopKeyFrameEndValue, and targets the
 * storyboard at the control, so the new numbers reach the frames through those bindings. The stop,
 * remove and completion paths restore opacity 1 and visibility.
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
    public class FloatInAnimation : AnimationBase
    {
        #region Animation

        /// <summary>
        /// SetParameters reads FloatOption from this object to choose the direction.
        /// </summary>
        private FloatEffectOption _floatEffOption;

        /// <summary>
        /// Start and end Canvas.Top of the slide; both stay 0 until SetParameters runs.
        /// </summary>
        private double _topKeyFrameStartValue;
        private double _topKeyFrameEndValue;

        [XmlElement]
        public FloatEffectOption FloatEffOption
        {
            get
            {
                return _floatEffOption;
            }
            set
            {
                _floatEffOption = value;
            }
        }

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
                // KeyFrameKeyTime2 is raised so that the bound second frames move to the new
                // Duration.
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime2");
            }
        }
        /// <summary>
        /// Key time of every timeline's second frame, which equals Duration.
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                return _duration;
            }
        }

        [XmlIgnore]
        public double TopKeyFrameStartValue
        {
            get
            {
                return _topKeyFrameStartValue;
            }
            set
            {
                _topKeyFrameStartValue = value;
                // Raised so that the binding on frame 0 of FloatInTopKeyFrames takes the new
                // value.
                Notify("TopKeyFrameStartValue");
            }
        }
        [XmlIgnore]
        public double TopKeyFrameEndValue
        {
            get
            {
                return _topKeyFrameEndValue;
            }
            set
            {
                _topKeyFrameEndValue = value;
                // Raised so that the binding on frame 1 of FloatInTopKeyFrames takes the new
                // value.
                Notify("TopKeyFrameEndValue");
            }
        }
        #endregion

        public FloatInAnimation()
        {

        }
        public FloatInAnimation(UIElement uiElement)
            : base(uiElement)
        {
        }
        /// <summary>
        /// 序列化到XML
        /// </summary>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FloatInAnimation));
        }
        /// <summary>
        /// 初始化字段
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            _name = "浮入";
            _storyboardName = "FloatInStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Enter;
            _animationStartType = AnimatioanEnum.StartType.Click;
            _topKeyFrameStartValue = 0;
            _topKeyFrameEndValue = 0;
            // Default option, so SetParameters has an option to read before any is assigned.
            _floatEffOption = new FloatEffectOption();
            _typeName = typeof(FloatInAnimation).ToString();
        }
        /// <summary>
        /// 加载Storyboard
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            if (_animationStoryboard != null)
            {
                // The foreach casts every child and every frame. The storyboard may therefore hold
                // only DoubleAnimationUsingKeyFrames, and their frames must all be
                // EasingDoubleKeyFrame.
                foreach (DoubleAnimationUsingKeyFrames dkf in _animationStoryboard.Children)
                {
                    int i = -1;
                    foreach (EasingDoubleKeyFrame ekf in dkf.KeyFrames)
                    {
                        i++;
                        if (i == 0)
                        {
                            // Only the timeline named FloatInTopKeyFrames gets value bindings;
                            // other timelines keep the values from the resource.
                            if (dkf.GetValue(Timeline.NameProperty).ToString() == "FloatInTopKeyFrames")
                            {
                                Binding binding = new Binding();
                                binding.Path = new PropertyPath("TopKeyFrameStartValue");
                                binding.Source = this;
                                BindingOperations.SetBinding(ekf, DoubleKeyFrame.ValueProperty, binding);
                            }
                        }
                        else if (i == 1)
                        {
                            if (dkf.GetValue(Timeline.NameProperty).ToString() == "FloatInTopKeyFrames")
                            {
                                Binding bindingValue = new Binding();
                                bindingValue.Path = new PropertyPath("TopKeyFrameEndValue");
                                bindingValue.Source = this;
                                BindingOperations.SetBinding(ekf, DoubleKeyFrame.ValueProperty, bindingValue);
                            }

                            // Set on the second frame of every timeline, so all of them end at
                            // Duration.
                            Binding bindingTime = new Binding();
                            bindingTime.Path = new PropertyPath("KeyFrameKeyTime2");
                            bindingTime.Source = this;
                            BindingOperations.SetBinding(ekf, DoubleKeyFrame.KeyTimeProperty, bindingTime);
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
        private void SetParameters(DependencyObject containerControl, UIElement uiControl)
        {
            if (containerControl is FrameworkElement && uiControl is FrameworkElement)
            {
                // An unset Canvas.Top reads as NaN; it is treated as 0 so the offsets below stay
                // numeric.
                double top = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                // Example with top 100: Up slides from 130 to 100, rising into place because
                // canvas y grows downward, and Down slides from 70 to 100. Any other option leaves
                // the previous values.
                switch (_floatEffOption.FloatOption)
                {
                    case FloatOptionEnum.Up:
                        TopKeyFrameStartValue = top + 30;
                        TopKeyFrameEndValue = top;
                        break;
                    case FloatOptionEnum.Down:
                        TopKeyFrameStartValue = top - 30;
                        TopKeyFrameEndValue = top;
                        break;
                    default:
                        break;
                }
            }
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
            if (_uiControl != null)
            {
                SetParameters(containerControl, _uiControl);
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
                // Only opacity is set here. Visibility is left unchanged, and BeginStoryboard sets
                // it to Visible.
                _uiControl.Opacity = 0;
            }
        }
        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (_uiControl != null)
            {
                // Made visible before the base begin runs.
                _uiControl.Visibility = Visibility.Visible;
            }
            base.BeginStoryboard();
        }
        /// <summary>
        /// 停止动画
        /// </summary>
        internal override void StopStoryboard()
        {
            base.StopStoryboard();
            // Restored after the base stop, so the control ends at opacity 1 and Visible.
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
                // The opacity and Canvas.Top clocks are cleared, so the opacity of 1 set by
                // RestoreControlState shows and later position changes take effect.
                _uiControl.BeginAnimation(UIElement.OpacityProperty, null);
                _uiControl.BeginAnimation(Canvas.TopProperty, null);
                RestoreControlState();
            }
        }
    }
}
