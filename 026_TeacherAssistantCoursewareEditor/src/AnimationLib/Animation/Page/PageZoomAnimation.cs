/*
 * Plays a page entrance that fades an element in while scaling it about a chosen centre.
 * LoadStoryboard binds the second key-frame time of every double animation to the duration, and
 * binds the first frame values of the two centre animations to ZoomCenterX and ZoomCenterY;
 * PrepareAnimation computes those centres through SetParameters. BeginStoryboard puts a fresh
 * ScaleTransform into the element's TransformGroup and registers it in the container's name scope
 * under a per-instance name. It then aims the opacity and object animations at the element and the
 * other double animations at that transform by name. RestoreControlState, run on completion, stop
 * and removal, shows the element fully opaque and unregisters the name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Page
{
    public class PageZoomAnimation : AnimationBase
    {
        /// <summary>
        /// Scale centre along X, in element units measured from RenderTransformOrigin;
        /// SetParameters writes it, and frame 0 of PageZoomCenterXKeyFrames reads it through a
        /// binding.
        /// </summary>
        private double _zoomCenterX;
        private double _zoomCenterY;
        private ScaleTransform _scaleTransform;//用于执行动画的scaletransform
        /// <summary>
        /// Name under which the transform is registered in the container; InitField makes it unique
        /// per instance, so two zooms on one container do not collide.
        /// </summary>
        private string _scaleTransformName;
        /// <summary>
        /// 缩放动画的效果选项
        /// </summary>
        private FadeZoomEffectOption _fadeZoomOption;
        [XmlElement]
        public FadeZoomEffectOption FadeZoomOption
        {
            get { return _fadeZoomOption; }
            // Keeps the base _effectOption pointing at the same object, so replacing the option,
            // including through deserialization, updates both.
            set { _fadeZoomOption = value; _effectOption = value; }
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
                // These notifications let the key-time bindings created in LoadStoryboard pick up
                // the new duration.
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// Duration as a KeyTime; it is the binding source for frame 1 of every double animation.
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                return this._duration;

            }
        }

        /// <summary>
        /// Setting this raises a notification so the first frame of PageZoomCenterXKeyFrames, bound
        /// in LoadStoryboard, follows it; ZoomCenterY does the same for PageZoomCenterYKeyFrames.
        /// </summary>
        [XmlIgnore]
        public double ZoomCenterX
        {
            get
            {
                return _zoomCenterX;
            }
            set
            {
                this._zoomCenterX = value;
                Notify("ZoomCenterX");
            }
        }
        [XmlIgnore]
        public double ZoomCenterY
        {
            get
            {
                return _zoomCenterY;
            }
            set
            {
                this._zoomCenterY = value;
                Notify("ZoomCenterY");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PageZoomAnimation()
            : base()
        {

        }
        public PageZoomAnimation(UIElement uiControl)
            : base(uiControl)
        {

        }

        #region 抽象方法
        /// <summary>
        /// 将动画自身序列化为Xml字符串返回
        /// </summary>
        /// <returns>自身的xml字符串</returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(PageZoomAnimation));
        }


        #endregion

        #region 基础方法

        protected override void InitField()
        {
            base.InitField();

            this._name = "缩放";
            this._storyboardName = "PageZoomStoryboard";
            this._aniType = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum.AnimatioanEnum.AnimationType.Enter;
            this._animationStartType = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum.AnimatioanEnum.StartType.Click;

            // The GUID with dashes removed makes the name differ per instance.
            this._scaleTransformName = "ZoomScaleTransform_" + System.Guid.NewGuid().ToString().Replace("-", "");

            this._typeName = typeof(PageZoomAnimation).ToString();

            // Assigned through the property so that _effectOption is set as well.
            this.FadeZoomOption = new FadeZoomEffectOption();
        }

        /// <summary>
        /// 设置动画的各个关键帧
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();

            if (this._animationStoryboard != null)
            {
                foreach (var item in this._animationStoryboard.Children)
                {
                    if (item is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames doubleAniUsingKeyFrames = item as DoubleAnimationUsingKeyFrames;

                        int index = -1;

                        // Every double animation, including the opacity and scale ones, gets frame
                        // 1 bound to the duration. Frame 0 is rebound only in the two centre
                        // animations, which are found by their Storyboard.Name.
                        foreach (EasingDoubleKeyFrame keyFrame in doubleAniUsingKeyFrames.KeyFrames)
                        {
                            index++;
                            if (index == 1)
                            {
                                var keyFrameKeyTimeBinding = new System.Windows.Data.Binding();
                                keyFrameKeyTimeBinding.Path = new PropertyPath("KeyFrameKeyTime2");
                                keyFrameKeyTimeBinding.Source = this;
                                System.Windows.Data.BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.KeyTimeProperty, keyFrameKeyTimeBinding);
                            }
                            else if (index == 0)
                            {
                                // The centre animations start from the computed centre; their
                                // later frame values come from the resource.
                                if (doubleAniUsingKeyFrames.GetValue(Storyboard.NameProperty).ToString() == "PageZoomCenterXKeyFrames")
                                {
                                    var pageZoomCenterXBinding = new System.Windows.Data.Binding();
                                    pageZoomCenterXBinding.Path = new PropertyPath("ZoomCenterX");
                                    pageZoomCenterXBinding.Source = this;
                                    System.Windows.Data.BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, pageZoomCenterXBinding);
                                }
                                else if (doubleAniUsingKeyFrames.GetValue(Storyboard.NameProperty).ToString() == "PageZoomCenterYKeyFrames")
                                {
                                    var pageZoomCenterYBinding = new System.Windows.Data.Binding();
                                    pageZoomCenterYBinding.Path = new PropertyPath("ZoomCenterY");
                                    pageZoomCenterYBinding.Source = this;
                                    System.Windows.Data.BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, pageZoomCenterYBinding);
                                }
                            }
                        }

                    }
                }
            }
        }
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            this.RestoreControlState();

            base._animationStoryboard_Completed(sender, e);
        }

        private void SetParameters()
        {
            // Both fields are read as FrameworkElement; the Parent case also needs the container.
            FrameworkElement uiControl = this._uiControl as FrameworkElement;
            FrameworkElement containerControl = this._containerControl as FrameworkElement;

            Point renderTransformOrigin = uiControl.RenderTransformOrigin;

            // Any other ZoomCenter value leaves ZoomCenterX and ZoomCenterY at their previous
            // values.
            switch (_fadeZoomOption.ZoomCenter)
            {
                case ZoomCenterEnum.Self:
                    // The scale centre is measured from RenderTransformOrigin, so the element's
                    // middle lies at size times (0.5 - origin). Width 200 with origin X 0 gives
                    // 100; with origin X 0.5 it gives 0. An unset Width (NaN) falls back to
                    // ActualWidth.
                    this.ZoomCenterX = double.IsNaN(uiControl.Width) ? uiControl.ActualWidth * (0.5 - uiControl.RenderTransformOrigin.X) : uiControl.Width * (0.5 - uiControl.RenderTransformOrigin.X);
                    this.ZoomCenterY = double.IsNaN(uiControl.Height) ? uiControl.ActualHeight * (0.5 - uiControl.RenderTransformOrigin.Y) : uiControl.Height * (0.5 - uiControl.RenderTransformOrigin.Y);
                    break;
                case ZoomCenterEnum.Parent:
                    // Middle of the container in its own coordinates, using ActualWidth or
                    // ActualHeight when Width or Height is unset; an 800 by 600 container gives
                    // (400, 300).
                    Point originMiddlePoint = new Point(double.IsNaN(containerControl.Width) ? containerControl.ActualWidth / 2 : containerControl.Width / 2, double.IsNaN(containerControl.Height) ? containerControl.ActualHeight / 2 : containerControl.Height / 2);

                    // Maps that middle point into the element's coordinate space, so the element's
                    // position and its current render transforms are taken into account.
                    Point currentMiddlePoint = containerControl.TransformToVisual(uiControl).Transform(originMiddlePoint);

                    // The result is measured from RenderTransformOrigin, like the scale centre.
                    // For example, the container middle at element X 300 with width 200 gives 200
                    // for origin X 0.5, and 300 for origin X 0.
                    this.ZoomCenterX = double.IsNaN(uiControl.Width) ? currentMiddlePoint.X - uiControl.ActualWidth * uiControl.RenderTransformOrigin.X : currentMiddlePoint.X - uiControl.Width * uiControl.RenderTransformOrigin.X;
                    this.ZoomCenterY = double.IsNaN(uiControl.Height) ? currentMiddlePoint.Y - uiControl.ActualHeight * uiControl.RenderTransformOrigin.Y : currentMiddlePoint.Y - uiControl.Height * uiControl.RenderTransformOrigin.Y;

                    break;
                default:
                    break;

            }

        }

        /// <summary>
        /// 把进入控件的视觉状态（可见性、不透明度等）恢复为进入前状态
        /// </summary>
        private void RestoreControlState()
        {
            if (this._uiControl != null)
            {
                // Undoes SetInitialState's Opacity 0 and any hidden state, leaving the element
                // fully shown.
                this._uiControl.Opacity = 1;
                this._uiControl.Visibility = Visibility.Visible;

            }

            // FindName guards UnregisterName, which throws when the name is not registered, so
            // repeated calls, such as Stop followed by Remove, do not fail.
            if (this._containerControl != null && (this._containerControl as FrameworkElement).FindName(this._scaleTransformName) != null)
            {
                (this._containerControl as FrameworkElement).UnregisterName(this._scaleTransformName);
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
            // SetParameters reads the _uiControl and _containerControl fields rather than the
            // containerControl argument.
            if (this._uiControl != null)
            {
                //设置故事板参数
                this.SetParameters();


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
                // Starts transparent so the fade-in begins from nothing; Visibility is left as the
                // base class set it.
                this._uiControl.Opacity = 0;
            }
        }

        /// <summary>
        /// 开始动画，本方法跟具体动画相关联，通常是调用storyboard.begin方法
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (this._uiControl != null)
            {
                if (this._containerControl != null)
                {
                    // A RenderTransform that is not a group is replaced by an empty
                    // TransformGroup, so any earlier single transform on the element is dropped.
                    if (!(this._uiControl.RenderTransform is TransformGroup))
                    {
                        this._uiControl.RenderTransform = new TransformGroup();
                    }
                    // A new ScaleTransform is added on every BeginStoryboard call;
                    // RemoveStoryboard removes only the one held in _scaleTransform.
                    this._scaleTransform = new ScaleTransform();
                    (this._uiControl.RenderTransform as TransformGroup).Children.Add(this._scaleTransform);

                    // Registering in the container's name scope lets the SetTargetName calls below
                    // resolve, because Begin is called with the container.
                    if ((this._containerControl as FrameworkElement).FindName(this._scaleTransformName) == null)
                    {
                        (this._containerControl as FrameworkElement).RegisterName(this._scaleTransformName, this._scaleTransform);
                    }

                    if (this._animationStoryboard != null)
                    {
                        foreach (var item in this._animationStoryboard.Children)
                        {
                            if (item is DoubleAnimationUsingKeyFrames)
                            {
                                DoubleAnimationUsingKeyFrames doubleAniUsingKeyFrames = item as DoubleAnimationUsingKeyFrames;
                                // The opacity animation targets the element directly; every other
                                // double animation, the scale and centre ones, targets the
                                // registered transform by name.
                                if (doubleAniUsingKeyFrames.GetValue(Storyboard.NameProperty).ToString() == "PageZoomOpacityKeyFrames")
                                {
                                    Storyboard.SetTarget(doubleAniUsingKeyFrames, this._uiControl);
                                }
                                else
                                {
                                    Storyboard.SetTargetName(doubleAniUsingKeyFrames, this._scaleTransformName);
                                }
                            }
                            else if (item is ObjectAnimationUsingKeyFrames)
                            {
                                // Object-valued animations target the element itself.
                                ObjectAnimationUsingKeyFrames objectAniUsingKeyFrames = item as ObjectAnimationUsingKeyFrames;
                                Storyboard.SetTarget(objectAniUsingKeyFrames, this._uiControl);
                            }
                        }
                        // Visibility is set to Hidden locally just before Begin; _isActive and the
                        // start event are set before the storyboard actually starts.
                        this._uiControl.Visibility = Visibility.Hidden;
                        this._isActive = true;
                        this.TriggerAnimationStartEvent();

                        // Compose layers these animations onto any already running on the same
                        // properties, and isControllable true lets Stop, SkipToFill and Remove act
                        // on it later through the same container.
                        this._animationStoryboard.Begin(this._containerControl as FrameworkElement, HandoffBehavior.Compose, true);
                    }
                }
            }
        }

        /// <summary>
        /// 停止动画，以初始状态还原控件
        /// </summary>
        internal override void StopStoryboard()
        {
            this._isActive = false;
            if (this._animationStoryboard != null)
            {
                if (this._containerControl != null)
                {
                    // Stop must receive the same container that was passed to Begin, because a
                    // controllable storyboard is controlled per containing object.
                    this._animationStoryboard.Stop(this._containerControl as FrameworkElement);
                }
                // Restoration happens even without a container, but only when a storyboard exists.
                this.RestoreControlState();
            }
        }

        /// <summary>
        /// 直接完成动画的执行，不播放过程只显示结果
        /// </summary>
        internal override void SkipToFill()
        {
            this._isActive = false;
            if (this._animationStoryboard != null && this._containerControl != null)
            {
                // Jumps to the end values and holds them; RestoreControlState is not run here, so
                // the name stays registered.
                this._animationStoryboard.SkipToFill(this._containerControl as FrameworkElement);
            }
        }

        /// <summary>
        /// 移除可能影响控件属性的动画
        /// </summary>
        internal override void RemoveStoryboard()
        {
            this._isActive = false;
            if (this._animationStoryboard != null)
            {
                if (this._uiControl != null)
                {
                    //移除对动画对象属性的绑定，使得该属性可修改
                    this._uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                    // Passing null clears the Visibility and Opacity animations so the local
                    // values apply again.
                    this._uiControl.BeginAnimation(UIElement.OpacityProperty, null);

                }

                if (this._scaleTransform != null)
                {
                    // The four scale properties are cleared on the transform so it holds no
                    // animated values before it leaves the group.
                    this._scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                    this._scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
                    this._scaleTransform.BeginAnimation(ScaleTransform.CenterXProperty, null);
                    this._scaleTransform.BeginAnimation(ScaleTransform.CenterYProperty, null);
                }

                if (this._uiControl != null)
                {
                    // Removing from the group detaches this instance's current transform;
                    // transforms added by earlier Begin calls remain.
                    if (this._uiControl.RenderTransform is TransformGroup)
                    {
                        (this._uiControl.RenderTransform as TransformGroup).Children.Remove(this._scaleTransform);
                    }
                }

                if (this._containerControl != null)
                {
                    // Removes the storyboard from the container it was begun on, after the manual
                    // clears above.
                    this._animationStoryboard.Remove(this._containerControl as FrameworkElement);
                }
                this.RestoreControlState();
            }
        }

        #endregion
    }
}
