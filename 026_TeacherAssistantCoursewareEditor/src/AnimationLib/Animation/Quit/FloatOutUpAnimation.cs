/*
 * Runs an exit effect that floats a UI element 30 units up or down on a Canvas and then hides it.
 * LoadStoryboard binds the first and second keyframe values of the FloatOutTopKeyFrames timeline
 * to TopKeyFrameStartValue and TopKeyFrameEndValue, and each timeline's second KeyTime to
 * KeyFrameKeyTime2. PrepareAnimation computes those values from the element's current Canvas.Top
 * and FloatEffOption, then targets the storyboard at the element. BeginStoryboard, SkipToFill and
 * StopStoryboard control the storyboard through that element and pass each call to
 * ChildAnimationList. Completion and Stop leave the element transparent and collapsed, and
 * RemoveStoryboard restores Canvas.Top, opacity 1 and visibility.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    /// <summary>
    /// 上升
    /// </summary>
    public class FloatOutUpAnimation : AnimationBase
    {
        #region Data

        //飘动效果参数
        protected FloatEffectOption _floatEffOption;

        //飘动起点值
        protected double _topKeyFrameStartValue;

        //飘动终点值
        protected double _topKeyFrameEndValue;
        #endregion

        #region Propertys

        /// <summary>
        /// 飘动效果参数
        /// </summary>
        [XmlElement]
        public FloatEffectOption FloatEffOption
        {
            get
            { 
                return _floatEffOption;
            }
            set
            {
                // Only stored here; SetParameters reads it during PrepareAnimation, so a change
                // takes effect at the next preparation.
                _floatEffOption = value;
            }
        }

        /// <summary>
        /// 时长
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
                // Raises KeyFrameKeyTime2 so each timeline's second keyframe, bound in
                // LoadStoryboard, moves to the new duration.
                this.Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// 关键帧时长
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                return (KeyTime)_duration;
            }
        }

        /// <summary>
        /// 飘动起点值
        /// </summary>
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
                // Notifies the first keyframe of FloatOutTopKeyFrames, whose value is bound to
                // this property.
                this.Notify("TopKeyFrameStartValue");
            }
        }

        /// <summary>
        /// 飘动终点值
        /// </summary>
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
                // Notifies the second keyframe of FloatOutTopKeyFrames, whose value is bound to
                // this property.
                this.Notify("TopKeyFrameEndValue");
            }
        }
        #endregion

        #region Constructor
        public FloatOutUpAnimation()
        {

        }

        public FloatOutUpAnimation(UIElement uiElement)
            : base(uiElement)
        {
             
        }

        /// <summary>
        /// 序列化成XML
        /// </summary>
        /// <returns></returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FloatOutUpAnimation));
        }
        #endregion

        #region Method
        protected override void InitField()
        {
            // Sets the Up defaults; FloatOutDownAnimation calls this first and then overwrites the
            // fields, so the values here are defaults for both.
            base.InitField();
            //动画显示名称
            _name = "上升";

            //动画故事板KEY值
            _storyboardName = "FloatOutStoryBoard";

            //动画类型
            _aniType = AnimatioanEnum.AnimationType.Quit;

            //触发方式
            _animationStartType = AnimatioanEnum.StartType.Click;

            //飘动起点值
            _topKeyFrameStartValue = 0;

            //飘动终点值
            _topKeyFrameEndValue = 0;

            //效果参数
           _floatEffOption = new FloatEffectOption() { FloatOption = FloatOptionEnum.Up };//初始上升效果参数

            _typeName = typeof(FloatOutUpAnimation).ToString();

          
        }

        /// <summary>
        ///  加载故事版，设置UI元素属性与故事板属性绑定
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            // Every child must be a DoubleAnimationUsingKeyFrames and every keyframe an
            // EasingDoubleKeyFrame, as the loops cast them; other types throw
            // InvalidCastException.
            if (_animationStoryboard != null)
            {
                //遍历故事板每一个关键帧，绑定对应属性
                foreach (DoubleAnimationUsingKeyFrames animation in _animationStoryboard.Children)
                {
                    int index = -1;
                    //绑定关键帧关联属性
                    foreach (EasingDoubleKeyFrame keyFrame in animation.KeyFrames)
                    {
                        index++;
                        // Keyframes are counted from zero: the Top timeline's first keyframe
                        // starts at TopKeyFrameStartValue and its second ends at
                        // TopKeyFrameEndValue.
                        if (index == 0)//Top对应起始值
                        {
                            if (animation.GetValue(Timeline.NameProperty).ToString() == "FloatOutTopKeyFrames")//Top属性绑定
                            {
                                Binding bindTopValue = new Binding();
                                bindTopValue.Path = new PropertyPath("TopKeyFrameStartValue");
                                bindTopValue.Source = this;
                                BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, bindTopValue);
                            }
                        }
                        else if (index == 1)//Top,Opacity对应,关键帧目标值,关键帧时长
                        {
                            if (animation.GetValue(Timeline.NameProperty).ToString() == "FloatOutTopKeyFrames")//Top属性绑定
                            {
                                Binding bindToValue = new Binding();
                                bindToValue.Path = new PropertyPath("TopKeyFrameEndValue");
                                bindToValue.Source = this;
                                BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, bindToValue);
                            }

                            // Every timeline, not only Top, has its second keyframe's KeyTime
                            // bound, so all of them reach their end values together at Duration.
                            Binding bindKeyTime = new Binding();
                            bindKeyTime.Path = new PropertyPath("KeyFrameKeyTime2");
                            bindKeyTime.Source = this;
                            BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.KeyTimeProperty, bindKeyTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 当动画完成，调用本方法，还原控件初始状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            // The element is hidden before the base completion logic runs.
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }

        /// <summary>
        /// 设置相关参数
        /// </summary>
        private void SetParameters( DependencyObject containerControl,UIElement uiControl)
        {
            // Both must be FrameworkElements; otherwise the start and end values keep what they
            // held, 0 after InitField.
            if (containerControl is FrameworkElement && uiControl is FrameworkElement)
            {
                // An unset Canvas.Top reads as NaN and is taken as 0.
                double sourTop = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);

                // FloatOption values other than Up and Down leave the start and end values
                // unchanged.
                switch (_floatEffOption.FloatOption)
                {
                    case FloatOptionEnum.Up: //上升
                        {
                            // Canvas Y grows downward, so Up subtracts 30: a Top of 100 floats
                            // from 100 to 70, while Down goes from 100 to 130.
                            TopKeyFrameStartValue = sourTop;
                            TopKeyFrameEndValue = sourTop - 30;
                            break;
                        }
                    case FloatOptionEnum.Down://下降
                        {
                            TopKeyFrameStartValue = sourTop;
                            TopKeyFrameEndValue = sourTop + 30;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 还原控件状态
        /// </summary>
        private void RestoreControlState()
        {
            // Opacity 0 and Collapsed is the exited state used after completion and after Stop.
            if (_uiControl != null)
            {
                //清空可能改变的属性到原始状态
                _uiControl.Opacity = 0;
                _uiControl.Visibility = System.Windows.Visibility.Collapsed;
            }   
        }

        /// <summary>
        ///  准备动画故事板
        /// </summary>
        /// <param name="containerControl"></param>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);

            // The float values are computed from the element's current Canvas.Top before the
            // storyboard runs; targeting the storyboard itself makes the element the target of
            // every timeline that does not set its own.
            if (_uiControl != null)
            {
                //设置参数
                SetParameters(containerControl, _uiControl);

                //这里故事板的目标必须是UI控件
                Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }
        }

        /// <summary>
        /// 设置初始状态
        /// </summary>
        /// <param name="containerControl"></param>
        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            //设置动画控件为默认状态
            if (_uiControl != null)
            {
                // Only Visibility is reset here, whereas FadeOutAnimation also sets Opacity back
                // to 1.
                _uiControl.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (_uiControl != null)
            {
                // _isActive and the start event are set for any non-null element, though the
                // storyboard begins only on a FrameworkElement.
                _isActive = true;
                TriggerAnimationStartEvent();

                if (_uiControl is FrameworkElement)
                {

                    // true makes the storyboard controllable, so SkipToFill and StopStoryboard,
                    // which pass the same element, can act on it.
                    _animationStoryboard.Begin(_uiControl as FrameworkElement, HandoffBehavior.Compose, true);
                }
            }

            // Children start whether or not this element is set.
            foreach (AnimationBase animationChild in ChildAnimationList)
            {
                animationChild.BeginStoryboard();
            }
        }

        /// <summary>
        /// 跳转到动画执行结束
        /// </summary>
        internal override void SkipToFill()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.SkipToFill(_uiControl as FrameworkElement);
            }

            foreach (AnimationBase animationChild in ChildAnimationList)
            {
                animationChild.SkipToFill();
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

            foreach (AnimationBase animationChild in ChildAnimationList)
            {
                animationChild.StopStoryboard();
            }

            // The element is hidden after stopping, the same as after completion.
            RestoreControlState();
        }

        /// <summary>
        /// 移除动画
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            // Clearing the Top and Opacity clocks returns Canvas.Top to its local value, undoing
            // the float; opacity and visibility are then set so the element shows again.
            if (_uiControl != null)
            {
                //移除故事板动画
                _uiControl.BeginAnimation(Canvas.TopProperty, null);
                _uiControl.BeginAnimation(UIElement.OpacityProperty, null);

                if (_uiControl != null)
                {
                    _uiControl.Opacity = 1;
                    _uiControl.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        #endregion //Method
    }
}
