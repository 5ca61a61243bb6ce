/*
 * Runs a fade-out exit effect on one UI element by binding keyframes of a shared storyboard to
 * this object's properties and driving that storyboard against the element. LoadStoryboard binds
 * the second keyframe's KeyTime of each child timeline to KeyFrameKeyTime, so changing Duration
 * retimes the fade. PrepareAnimation targets the whole storyboard at the element. BeginStoryboard,
 * SkipToFill and StopStoryboard then control the storyboard through that same element and pass
 * each call on to ChildAnimationList. The element ends hidden (opacity 0, collapsed) after
 * completion or Stop, and RemoveStoryboard and SetInitialState return it to opacity 1 and visible.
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
    /// 淡出
    /// </summary>
    public class FadeOutAnimation : AnimationBase
    {
        #region Data
        #endregion

        #region Propertys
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
                // Both names are raised after the base stores the value; KeyFrameKeyTime is the
                // path LoadStoryboard binds each second keyframe's KeyTime to, so that keyframe
                // moves with the new duration.
                this.Notify("KeyFramesDuration");
                this.Notify("KeyFrameKeyTime");
            }
        }

        /// <summary>
        /// 关键帧时长
        /// </summary>
        public KeyTime KeyFrameKeyTime
        {
            get
            {
                // Converted from _duration on every read, so the bound keyframe KeyTime follows
                // the current Duration rather than a stored copy.
                return (KeyTime)_duration;
            }
        }
        #endregion

        #region Constructor
        public FadeOutAnimation()
        {

        }

        public FadeOutAnimation(UIElement uiControl)
            : base(uiControl)
        {
            
        }

        /// <summary>
        /// 序列化成XML
        /// </summary>
        /// <returns></returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FadeOutAnimation));
        }
        #endregion

        #region Method
        protected override void InitField()
        {
           base.InitField();
          
            //动画显示名称
            _name = "淡出";

            //动画故事板KEY值
            _storyboardName = "FadeOutStoryBoard";

            //动画类型
            _aniType = AnimatioanEnum.AnimationType.Quit;

            //触发方式
            _animationStartType = AnimatioanEnum.StartType.Click;

            //效果类型,对于所对应的效果类型
            _effectOption = null;

            _typeName = typeof(FadeOutAnimation).ToString();
        }

        /// <summary>
        ///  加载故事版，设置UI元素属性与故事板属性绑定
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            // With no storyboard nothing is bound. The loops cast every child to
            // DoubleAnimationUsingKeyFrames and every keyframe to EasingDoubleKeyFrame, so the
            // storyboard may hold only those types; any other type throws InvalidCastException.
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
                        // index counts keyframes from zero, so only the second keyframe of each
                        // timeline gets its KeyTime bound; the first keeps its storyboard time,
                        // and with a Duration of 2 s the second lands at 2 s.
                        if (index == 1)//透明关键帧绑定关键帧时长
                        {
                            Binding bindKeyTime = new Binding();
                            bindKeyTime.Path = new PropertyPath("KeyFrameKeyTime");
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
            //note:这里处理跟Fade显示的故事板执行完成的处理不一样
            if (!IsChild)
            {
                // Only a top-level animation handles completion; for a child the handler does
                // nothing, and its element is given the parent's state by the loop below. The
                // element is hidden before the base completion logic runs.
                RestoreControlState();
                base._animationStoryboard_Completed(sender,e);

                //由于当前方法有可能早于子动画，直接调用UiControl.Hide()容易使得子动画处理异常，
                //因此这里对子动画进行相应的特殊处理
                foreach (AnimationBase childAnimation in ChildAnimationList)
                {
                    if (_uiControl != null && childAnimation.UiControl != null)
                    {
                        // Copies this element's now-hidden state (opacity 0, collapsed) onto each
                        // child's element instead of hiding it separately.
                        childAnimation.UiControl.Opacity = _uiControl.Opacity;
                        childAnimation.UiControl.Visibility = _uiControl.Visibility;
                    }
                }
            }
        }

        /// <summary>
        /// 还原控件状态
        /// </summary>
        private void RestoreControlState()
        {
            // Leaves the element in its exited state: fully transparent and collapsed so it takes
            // no layout space.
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

            // Setting the target on the storyboard itself makes the element the target of every
            // child timeline that does not set its own.
            if (_uiControl != null)
            {
                //这里故事板的目标必须是UI控件
                Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (_uiControl is FrameworkElement)
            {
                _isActive = true;
                TriggerAnimationStartEvent();

                // The final true makes the storyboard controllable, which SkipToFill and
                // StopStoryboard need; they pass the same element, because a controllable
                // storyboard is addressed through the object it was begun on. Compose adds to
                // animations already on the properties instead of replacing them.
                _animationStoryboard.Begin(_uiControl as FrameworkElement, HandoffBehavior.Compose, true);
            }

            // Children are started even when this element is not a FrameworkElement and nothing of
            // its own begins.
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

            // After stopping, the element is hidden rather than shown again, matching the state
            // after completion.
            RestoreControlState();
        }

        /// <summary>
        /// 移除动画
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            // BeginAnimation with null drops the opacity animation clock, so the local values set
            // below take effect again and the element returns to fully visible, the state before
            // the exit.
            if (_uiControl != null)
            {
                //移除故事板动画
                _uiControl.BeginAnimation(UIElement.OpacityProperty, null);

                foreach (AnimationBase animationChild in ChildAnimationList)
                {
                    animationChild.RemoveStoryboard();
                } 

                if (_uiControl != null)
                {
                    _uiControl.Opacity = 1;
                    _uiControl.Visibility = System.Windows.Visibility.Visible;
                }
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
                // Opacity is reset as well as Visibility because completion and StopStoryboard
                // leave it at 0.
                _uiControl.Opacity = 1;
                _uiControl.Visibility = Visibility.Visible;
            }
        }
        #endregion //Method
    }
}
