/*
 * Stress effect that runs a key-frame storyboard on the control itself and passes every begin,
 * skip, stop and remove call on to the animations in ChildAnimationList. PrepareAnimation makes
 * the control the storyboard's target. LoadStoryboard binds the second key frame of each double
 * animation to the effect duration, and Duration changes reach that binding through change
 * notification. Begin layers onto animations already running on the control instead of replacing
 * them.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Stress
{
    /// <summary>
    /// 闪烁动画效果类（外部还有一层模拟是父与子的：闪光+透出+描边+动作路径(线)动画效果）（这个动画已经没有了效果类型，但是还留着这个类是因为我要用它的开始时间，持续时间来作为闪光+透出+描边+动作路径(线)动画效果的开始时间，还有保留着它是以后给各个，自然播放，延迟时间测试打错的的命令时，防止报错的预留）
    /// </summary>
    public class TwinkleAnimation : AnimationBase
    {
        #region constructor
        /// <summary>
        /// 闪烁动画构造函数
        /// </summary>
        public TwinkleAnimation()
            : base()
        {

        }

        /// <summary>
        /// 闪烁动画构造函数
        /// </summary>
        public TwinkleAnimation(UIElement uiControl):base(uiControl)
        {

        }
        #endregion

        #region properties
        /// <summary>
        /// 动画持续时间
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
                // Notifying KeyFrameKeyTime2 lets the binding set in LoadStoryboard move the
                // second key frame when the duration is edited.
                base.Duration = value;
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// 第二个关键帧（结束位置）
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                // Exposes _duration as a KeyTime so the second key frame can bind to it and end at
                // the effect's duration.
                return _duration;
            }
        }
        #endregion

        #region override
        /// <summary>
        /// 序列化动画为xml字符串
        /// </summary>
        /// <returns></returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(TwinkleAnimation));
        }

        /// <summary>
        /// 初始化字段
        /// </summary>
        protected override void InitField()
        {
            base.InitField();

            _name = "闪烁";
            _storyboardName = "TwinkleStoryboard";
            _aniType = AnimatioanEnum.AnimationType.Stress;
            _animationStartType = AnimatioanEnum.StartType.Click;

            _typeName = typeof(TwinkleAnimation).ToString();
        }

        /// <summary>
        /// 加载动画故事版，这里由各个具体的动画的类自己实现
        /// </summary>
        /// <returns></returns>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();

            if (_animationStoryboard != null)
            {
                // Every child must be a DoubleAnimationUsingKeyFrames whose frames are all
                // DiscreteDoubleKeyFrame, or the foreach casts throw. Only the frame at index 1 is
                // bound.
                foreach (DoubleAnimationUsingKeyFrames doubleAnimationUsingKeyFrames in _animationStoryboard.Children)
                {
                    int index = -1;
                    foreach (DiscreteDoubleKeyFrame doubleKeyFrame in doubleAnimationUsingKeyFrames.KeyFrames)
                    {
                        index++;
                        //第二帧的关键时间（结束位置）绑定持续时间
                        if (index == 1)
                        {
                            Binding durationBind = new Binding();
                            durationBind.Path = new PropertyPath("KeyFrameKeyTime2");
                            durationBind.Source = this;
                            BindingOperations.SetBinding(doubleKeyFrame, DoubleKeyFrame.KeyTimeProperty, durationBind);
                        }
                    }
                }
            }
        }

        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            if (_animationStoryboard != null)
            {
                _animationStoryboard.Stop();
            }

            base._animationStoryboard_Completed(sender, e);
        }
        #endregion

        #region method
        /// <summary>
        /// 准备动画
        /// </summary>
        /// <param name="containerControl"></param>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {
                // A target set on the storyboard is inherited by child timelines that have no
                // target of their own, so they animate the control.
                Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (_uiControl != null)
            {
                _isActive = true;
                TriggerAnimationStartEvent();

                if (_uiControl is FrameworkElement)
                {
                    // HandoffBehavior.Compose layers this run over animations already on the same
                    // properties instead of replacing them. isControllable true lets SkipToFill
                    // and Stop on the same element control it. _isActive and the start event are
                    // set only when a control exists.
                    _animationStoryboard.Begin((_uiControl as FrameworkElement), HandoffBehavior.Compose, true);
                }
            }

            //注意原来的主动画在运行的时候还可能带有子动画
            foreach (AnimationBase baseAnimation in ChildAnimationList)
            {
                // Children are begun even when this effect has no control.
                baseAnimation.BeginStoryboard();
            }
        }

        /// <summary>
        /// 快进到动画效果结束
        /// </summary>
        internal override void SkipToFill()
        {
            // The effect is marked inactive only when the control is a FrameworkElement; children
            // are skipped to their fill either way.
            if (_uiControl is FrameworkElement)
            {
                //设置动画非激活
                _isActive = false;

                _animationStoryboard.SkipToFill((_uiControl as FrameworkElement));
            }

            //注意原来的主动画在运行的时候还可能带有子动画
            foreach (AnimationBase baseAnimation in ChildAnimationList)
            {
                baseAnimation.SkipToFill();
            }
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        internal override void StopStoryboard()
        {
            if (_uiControl is FrameworkElement)
            {
                //设置动画非激活
                _isActive = false;

                _animationStoryboard.Stop((_uiControl as FrameworkElement));
            }

            //注意原来的主动画在运行的时候还可能带有子动画
            foreach (AnimationBase baseAnimation in ChildAnimationList)
            {
                baseAnimation.StopStoryboard();
            }
        }

        /// <summary>
        /// 移除这个动画效果（恢复到原始效果）
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;

            if (_uiControl != null)
            {
                // A null animation on Opacity removes any animation there and returns the control
                // to its base opacity. Children are removed only when a control exists.
                _uiControl.BeginAnimation(FrameworkElement.OpacityProperty, null);

                //注意原来的主动画在运行的时候还可能带有子动画
                foreach (AnimationBase baseAnimation in ChildAnimationList)
                {
                    baseAnimation.RemoveStoryboard();
                }
            }
        }
        #endregion
    }
}
