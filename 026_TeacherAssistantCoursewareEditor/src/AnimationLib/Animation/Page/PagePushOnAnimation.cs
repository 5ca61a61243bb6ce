/*
 * Slides a page element in from one edge by animating its Margin, as an entrance effect started on
 * click. LoadStoryboard captures the first key frame of the storyboard's thickness animation and
 * binds the second frame's key time to KeyFrameKeyTime2. PrepareAnimation then writes a starting
 * margin into that captured frame, based on the chosen direction and the element or container
 * size, and targets the storyboard at the element. SetInitialState hides the element, and
 * completion, StopStoryboard and RemoveStoryboard make it visible again through
 * RestoreControlState.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media.Animation;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Page
{
    public class PagePushOnAnimation : AnimationBase
    {
        /// <summary>
        /// Direction choice read by SetParameters; InitField gives it a default instance, which the
        /// XmlElement setter can replace.
        /// </summary>
        private EraseEffectOption _pushOnEffOption;
        /// <summary>
        /// First key frame of the margin animation, captured in LoadStoryboard; SetParameters
        /// overwrites its Value, so it must have been captured before PrepareAnimation runs.
        /// </summary>
        private EasingThicknessKeyFrame _pagePushOnMarginKeyFrame0;

        /// <summary>
        /// 推进动画的效果选项
        /// </summary>
        [XmlElement]
        public EraseEffectOption PushOnEffOption
        {
            get { return _pushOnEffOption; }
            set { _pushOnEffOption = value; }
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
                // Besides storing the value, this notifies KeyFrameKeyTime2, so the key-time
                // binding made in LoadStoryboard ends the slide at the new duration.
                base.Duration = value;
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// Duration exposed as a KeyTime; it is the binding source for the second margin key frame,
        /// with this object as source.
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                return this._duration;

            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PagePushOnAnimation()
            : base()
        {

        }

        public PagePushOnAnimation(UIElement uiElement)
            : base(uiElement)
        {

        }

        #region 抽象方法
        /// <summary>
        /// 将动画自身序列化为Xml字符串返回
        /// </summary>
        /// <returns>自身的xml字符串</returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(PagePushOnAnimation));
        }

        #endregion

        #region 基础方法

        protected override void InitField()
        {
            base.InitField();

            this._name = "推进";
            this._storyboardName = "PagePushOnStoryBoard";
            this._aniType = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum.AnimatioanEnum.AnimationType.Enter;
            this._animationStartType = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum.AnimatioanEnum.StartType.Click;

            // Default effect option; a deserialized value set through PushOnEffOption replaces it.
            this._pushOnEffOption = new EraseEffectOption();

            this._typeName = typeof(PagePushOnAnimation).ToString();
        }

        /// <summary>
        /// 设置动画的各个关键帧
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();

            if (this._animationStoryboard != null)
            {
                // Only ThicknessAnimationUsingKeyFrames children are handled; if several exist,
                // the first frame of the last one ends up in _pagePushOnMarginKeyFrame0.
                foreach (var item in this._animationStoryboard.Children)
                {
                    if (item is ThicknessAnimationUsingKeyFrames)
                    {
                        ThicknessAnimationUsingKeyFrames thicknessAniUsingKeyFrames = item as ThicknessAnimationUsingKeyFrames;

                        int index = -1;

                        // The foreach casts each frame to EasingThicknessKeyFrame, so the
                        // storyboard resource must use only that frame type here.
                        foreach (EasingThicknessKeyFrame keyFrame in thicknessAniUsingKeyFrames.KeyFrames)
                        {
                            index++;
                            // Frame 1 ends the slide. Binding its KeyTime makes the motion last
                            // exactly Duration, so a 1.5 s Duration places it at 1.5 s. Frames
                            // after index 1 keep their resource key times.
                            if (index == 1)
                            {
                                var keyFrameKeyTimeBinding = new System.Windows.Data.Binding();
                                keyFrameKeyTimeBinding.Path = new PropertyPath("KeyFrameKeyTime2");
                                keyFrameKeyTimeBinding.Source = this;
                                System.Windows.Data.BindingOperations.SetBinding(keyFrame, ThicknessKeyFrame.KeyTimeProperty, keyFrameKeyTimeBinding);
                            }
                            else if (index == 0)
                            {
                                // Frame 0 holds the starting margin, which SetParameters fills in
                                // later.
                                this._pagePushOnMarginKeyFrame0 = keyFrame;
                            }
                        }

                    }
                }
            }
        }
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            // Restoring before the base handler runs leaves the element visible by the time the
            // base completion logic executes.
            this.RestoreControlState();

            base._animationStoryboard_Completed(sender, e);
        }

        private void SetParameters(DependencyObject containerControl, UIElement uiControl)
        {
            // If either object is not a FrameworkElement, no size is available and frame 0 keeps
            // the margin from the resource.
            if (containerControl is FrameworkElement && uiControl is FrameworkElement)
            {
                FrameworkElement containerFrameworkElement = containerControl as FrameworkElement;
                FrameworkElement uiFrameworkElement = uiControl as FrameworkElement;

                switch (_pushOnEffOption.FourDir)
                {
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionEnum.FromBottom:
                        // Starts one container height below. An unset Height is NaN, so
                        // ActualHeight is used: a container with Height NaN and ActualHeight 600
                        // gives Top 600.
                        Thickness fromBottomPageMargin = new Thickness
                        {
                            Top = double.IsNaN(containerFrameworkElement.Height) ? containerFrameworkElement.ActualHeight : containerFrameworkElement.Height
                        };

                        _pagePushOnMarginKeyFrame0.Value = fromBottomPageMargin;
                        break;
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionEnum.FromLeft:
                        // Starts one element width off the left, as a negative offset: a 300-wide
                        // element gives Left -300. This case and FromTop use the element's own
                        // size; FromBottom and FromRight use the container's.
                        Thickness fromLeftPageMargin = new Thickness
                        {
                            Left = double.IsNaN(uiFrameworkElement.Width) ? -uiFrameworkElement.ActualWidth : -uiFrameworkElement.Width
                        };

                        _pagePushOnMarginKeyFrame0.Value = fromLeftPageMargin;
                        break;
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionEnum.FromRight:
                        // Starts one container width to the right, e.g. Left 1024 for a container
                        // 1024 wide.
                        Thickness fromRightPageMargin = new Thickness
                        {
                            Left = double.IsNaN(containerFrameworkElement.Width) ? containerFrameworkElement.ActualWidth : containerFrameworkElement.Width
                        };

                        _pagePushOnMarginKeyFrame0.Value = fromRightPageMargin;
                        break;
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionEnum.FromTop:
                        // Starts one element height above, e.g. Top -200 for an element 200 high.
                        Thickness fromTopPageMargin = new Thickness
                        {
                            Top = double.IsNaN(uiFrameworkElement.Height) ? -uiFrameworkElement.ActualHeight : -uiFrameworkElement.Height
                        };

                        _pagePushOnMarginKeyFrame0.Value = fromTopPageMargin;
                        break;
                    // Any other direction leaves frame 0 as loaded from the resource.
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// 把进入控件的视觉状态（可见性、不透明度等）恢复为进入前状态
        /// </summary>
        protected void RestoreControlState()
        {
            // Only Visibility is touched here; the margin stays under the storyboard until
            // RemoveStoryboard clears it.
            if (this._uiControl != null)
            {
                this._uiControl.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region 动画的核心方法

        /// <summary>
        /// 动画准备方法。即动画执行前的准备操作
        /// </summary>
        /// <param name="containerControl">动画所在的容器</param>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (this._uiControl != null)
            {
                //设置故事板参数
                this.SetParameters(containerControl, this._uiControl);

                // SetParameters runs first so frame 0 holds the new start margin. The whole
                // storyboard, not each child, is then aimed at the element, so every child
                // animates it.
                Storyboard.SetTarget(this._animationStoryboard, this._uiControl);
            }
        }

        /// <summary>
        /// 设置控件的初始状态，让应用动画前保持为静态图片状态
        /// </summary>
        /// <param name="containerControl">动画所在的容器</param>
        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);

            if (this._uiControl != null)
            {
                // Hidden until the entrance runs, so the element does not show at its final place
                // beforehand.
                this._uiControl.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 停止动画，以初始状态还原控件
        /// </summary>
        internal override void StopStoryboard()
        {
            base.StopStoryboard();

            // Stopping is treated as a finished entrance: the element is made visible rather than
            // left hidden.
            this.RestoreControlState();
        }

        /// <summary>
        /// 移除可能影响控件属性的动画
        /// </summary>
        internal override void RemoveStoryboard()
        {

            this._isActive = false;

            if (this._uiControl != null)
            {
                //移除对动画对象属性的绑定，使得该属性可修改
                this._uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                // Passing null to BeginAnimation drops the animations on Visibility and Margin, so
                // their local values apply again.
                this._uiControl.BeginAnimation(FrameworkElement.MarginProperty, null);
                // Visibility ends Visible after the animations are cleared, whatever value the
                // storyboard had held.
                this.RestoreControlState();
            }

        }

        #endregion

    }
}
