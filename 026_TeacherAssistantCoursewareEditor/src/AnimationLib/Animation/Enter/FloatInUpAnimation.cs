/*
 * Drives a "rise" entrance effect for one UI element: it fades in while sliding up from 30 units
 * below its canvas position into place, and its child animations start, skip or stop along with
 * it. InitField sets the defaults, LoadStoryboard binds key frames of the loaded template to this
 * object's position and time properties, and PrepareAnimation computes those positions from the
 * element's Canvas.Top before BeginStoryboard plays. SetInitialState hides the element first.
 * RestoreControlState brings it back to opaque and visible after completion, stop or removal.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Windows.Shapes;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter
{
    /// <summary>
    /// 飞入上动画
    /// </summary>
    public class FloatInUpAnimation : AnimationBase
    {
        #region 成员变量

        /// <summary>
        /// 飞入选项
        /// </summary>
        FloatEffectOption _floatEffOption;
        /// <summary>
        /// 创建关键帧的top初始值
        /// </summary>
        double _topKeyFrameStartValue;
        /// <summary>
        /// 创建关键帧的top结束值
        /// </summary>
        double _topKeyFrameEndValue;

        #endregion

        #region  属性

        /// <summary>
        /// 飞入选项
        /// </summary>
        [XmlElement]
        public FloatEffectOption FloatEffOption
        {
            get
            {
                return this._floatEffOption;
            }
            set
            {
                this._floatEffOption = value;
            }
        }

        /// <summary>
        /// 动画持续时间，秒为单位
        /// </summary>
        [XmlIgnore()]
        public override TimeSpan Duration
        {

            get
            {
                return base.Duration;
            }

            set
            {
                base.Duration = value;
                // Raising KeyFrameKeyTime2 refreshes the KeyTime bindings made in LoadStoryboard,
                // so changing the duration moves the second key frames; KeyFramesDuration is
                // raised as well for any listener on that name.
                this.Notify("KeyFramesDuration");
                this.Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// 创建关键帧时持续时间
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                // The base duration, returned as a KeyTime, becomes the second key frame's time,
                // so with a 2 s duration the rise ends at 2 s.
                return this._duration;
            }
        }

        /// <summary>
        /// 创建关键帧的top初始值
        /// </summary>
        [XmlIgnore()]
        public double TopKeyFrameStartValue
        {
            get
            {
                return this._topKeyFrameStartValue;
            }
            set
            {
                this._topKeyFrameStartValue = value;
                // The first key frame of FloatInTopKeyFrames is bound here, and the notification
                // pushes the new start position to it.
                this.Notify("TopKeyFrameStartValue");
            }
        }

        /// <summary>
        /// 创建关键帧的top结束值
        /// </summary>
        [XmlIgnore()]
        public double TopKeyFrameEndValue
        {
            get
            {
                return this._topKeyFrameEndValue;
            }
            set
            {
                this._topKeyFrameEndValue = value;
                // The second key frame of FloatInTopKeyFrames is bound here; the notification
                // updates the resting Top it moves to.
                this.Notify("TopKeyFrameEndValue");

            }
        }
        #endregion

        #region  构造

        /// <summary>
        /// 特殊构造函数
        /// </summary>
        public FloatInUpAnimation()
        {

        }

        /// <summary>
        /// uiElement作为参数的构造函数
        /// </summary>
        /// <param name="uiElement"></param>
        public FloatInUpAnimation(UIElement uiElement)
            : base(uiElement)
        {
        }
        #endregion

        #region  公开方法

        /// <summary>
        /// xml序列化
        /// </summary>
        /// <returns></returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FloatInUpAnimation));
        }

        #endregion

        #region  私有方法

        /// <summary>
        /// 初始化成员变量
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            // These override the base defaults; the storyboard name picks the template
            // LoadStoryboard loads, and the effect starts on click.
            this._name = "上升";
            this._storyboardName = "FloatInStoryBoard";
            this._aniType = AnimatioanEnum.AnimationType.Enter;
            this._animationStartType = AnimatioanEnum.StartType.Click;
            // Both positions stay 0 until PrepareAnimation computes them.
            this._topKeyFrameStartValue = 0;
            this._topKeyFrameEndValue = 0;
            // The Up option makes SetParameters start the element 30 units below its final
            // position.
            this._floatEffOption = new FloatEffectOption() { FloatOption = FloatOptionEnum.Up };
            this._typeName = typeof(FloatInUpAnimation).ToString();
        }

        /// <summary>
        /// 加载动画模板
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            // Nothing is bound if the base loaded no storyboard.
            if (this._animationStoryboard != null)
            {
                //绑定关键帧的值和时间
                foreach (Timeline child in this._animationStoryboard.Children)
                {
                    // Only key-frame double animations are bound; other timelines keep their
                    // template values.
                    if (child is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames doubleAnimationUsingKeyFrames = child as DoubleAnimationUsingKeyFrames;
                        // Starting at -1 makes index 0 for the first frame and 1 for the second;
                        // later frames are not touched.
                        int index = -1;
                        // Each key frame is cast to EasingDoubleKeyFrame by the foreach, so the
                        // template must use that frame type.
                        foreach (EasingDoubleKeyFrame keyFrame in doubleAnimationUsingKeyFrames.KeyFrames)
                        {
                            index++;
                            if (index == 0)
                            {
                                // Only the FloatInTopKeyFrames track has its start value bound;
                                // first frames of other tracks keep their template values.
                                if (doubleAnimationUsingKeyFrames.GetValue(Storyboard.NameProperty).ToString() == "FloatInTopKeyFrames")
                                {
                                    #region
                                    //绑定top初始值

                                    Binding b1 = new Binding();//top初始值
                                    b1.Path = new PropertyPath("TopKeyFrameStartValue");
                                    b1.Source = this;
                                    // Because this object is the source, later changes to
                                    // TopKeyFrameStartValue flow into the frame through its change
                                    // notification.
                                    BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, b1);
                                    #endregion

                                }

                            }
                            else if (index == 1)
                            {

                                if (doubleAnimationUsingKeyFrames.GetValue(Storyboard.NameProperty).ToString() == "FloatInTopKeyFrames")
                                { 
                                    #region
                                    //绑定top结束值

                                    Binding b2 = new Binding();//top结束值
                                    b2.Path = new PropertyPath("TopKeyFrameEndValue");
                                    b2.Source = this;
                                    // Binding the end value to the element's own Top makes the
                                    // rise stop exactly at its placed position.
                                    BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, b2);  
                                    #endregion

                                }
                                #region
                                //将动画持续时间传递到关键帧动画中

                                Binding b3 = new Binding();
                                b3.Path = new PropertyPath("KeyFrameKeyTime2");
                                b3.Source = this;
                                // This binding sits outside the name check, so every key-frame
                                // track's second frame ends at the duration.
                                BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.KeyTimeProperty, b3);
                                #endregion

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 动画播放结束的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            // Restoring first keeps the element opaque and visible once the finished storyboard
            // stops driving its properties.
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }

        /// <summary>
        /// 进入动画的参数设置
        /// </summary>
        /// <param name="containerControl"></param>
        /// <param name="uiControl"></param>
        private void SetParameters(DependencyObject containerControl, UIElement uiControl)
        {

            // Without two FrameworkElements, nothing is computed and the previous positions
            // remain.
            if ((containerControl is FrameworkElement) && (uiControl is FrameworkElement))
            {
                //创建关键帧的Top值的起始和结束值
                double top = double.IsNaN(Canvas.GetTop(uiControl)) == true ? 0 : Canvas.GetTop(uiControl);
                // Options other than Up or Down leave both values as they were.
                switch (this._floatEffOption.FloatOption)
                {
                    case FloatOptionEnum.Up:
                        // With top 50, Up gives start 80 and end 50, so the element rises 30 units
                        // into place.
                        TopKeyFrameStartValue = top + 30;
                        TopKeyFrameEndValue = top;
                        break;
                    case FloatOptionEnum.Down:
                        // With top 50, Down gives start 20 and end 50, so the element descends
                        // into place instead.
                        TopKeyFrameStartValue = top - 30;
                        TopKeyFrameEndValue = top;
                        break;
                }

            }
        }

        /// <summary>
        /// 当动画播放结束后会会话底层设置的属性值，因此需要重新设置控件的状态
        /// </summary>
        private void RestoreControlState()
        {

            if (this._uiControl != null)
            {
                // This reverses the opacity 0 applied in SetInitialState.
                this._uiControl.Opacity = 1;
                this._uiControl.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region  IAnimation 成员

        /// <summary>
        /// 根据进入动画类型，设置相关参数
        /// </summary>
        /// <param name="containerControl"></param>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            // Base preparation comes first; parameters and target are only set when an element is
            // attached.
            base.PrepareAnimation(containerControl);
            if (this._uiControl != null)
            {
                SetParameters(containerControl, this._uiControl);
                // The target is set after the positions are computed, so the storyboard plays on
                // this element with the bound values.
                Storyboard.SetTarget(this._animationStoryboard, this._uiControl);
            }

        }


        /// <summary>
        /// 初始设置控件的可见属性
        /// </summary>
        /// <param name="containerControl"></param>
        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (this._uiControl != null)
            {
                // The element stays transparent until the storyboard fades it in.
                this._uiControl.Opacity = 0;
            }
        }

        /// <summary>
        /// 开始启动动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (this._uiControl != null)
            {
                // The element is made visible before playback, and the storyboard frames still
                // control its opacity.
                this._uiControl.Visibility = Visibility.Visible;
                this._isActive = true;
                this.TriggerAnimationStartEvent();
                if (this._uiControl is FrameworkElement)
                {
                    // Compose hands off from current animations, and the controllable flag lets
                    // SkipToFill and StopStoryboard control the storyboard through this same
                    // element.
                    this._animationStoryboard.Begin(this._uiControl as FrameworkElement, HandoffBehavior.Compose, true);
                }
            }
            #region
            // Children start even when this animation has no element.
            foreach (AnimationBase animation in this.ChildAnimationList)
            {
                animation.BeginStoryboard();
            }
            #endregion
        }

        /// <summary>
        /// 显示动画的最终效果
        /// </summary>
        internal override void SkipToFill()
        {

            if (this._uiControl is FrameworkElement)
            {
                this._isActive = false;
                // The storyboard jumps to its end and holds the last frame values, leaving the
                // element at its resting Top.
                this._animationStoryboard.SkipToFill(this._uiControl as FrameworkElement);
            }
            #region

            foreach (AnimationBase animation in this.ChildAnimationList)
            {
                animation.SkipToFill();
            }
            #endregion
        }

        /// <summary>
        /// 停止动画，控件恢复到未使用动画前的状态
        /// </summary>
        internal override void StopStoryboard()
        {

            if (this._uiControl is FrameworkElement)
            {
                this._isActive = false;
                // Stop removes the storyboard's effect, returning the properties to their
                // underlying values.
                this._animationStoryboard.Stop(this._uiControl as FrameworkElement);

            }

            #region

            foreach (AnimationBase animation in this.ChildAnimationList)
            {
                animation.StopStoryboard();
            }
            // Applied after the children stop, this keeps the element shown instead of leaving the
            // opacity 0 set before playback.
            RestoreControlState();
            #endregion
        }

        /// <summary>
        /// 删除已有动画
        /// </summary>
        internal override void RemoveStoryboard()
        {

            // The animation becomes inactive even if no element is attached.
            this._isActive = false;
            if (this._uiControl != null)
            {

                this._uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                this._uiControl.BeginAnimation(Canvas.TopProperty, null);
                // A null animation clears what is running on Visibility, Canvas.Top and Opacity
                // before the visible, opaque state is set again.
                this._uiControl.BeginAnimation(UIElement.OpacityProperty, null);
                //动画播放结束后，Provider的属性将恢复到底层设置的值，因此此处调用控件状态恢复方法
                RestoreControlState();
            }
        }
        #endregion
    }
}
