/*
 * Runs an exit effect that scales a UI element around a chosen centre while a storyboard animates
 * its opacity, then collapses it. InitField gives each instance its own name for a ScaleTransform,
 * and LoadStoryboard binds keyframe times and the centre keyframes to this object's properties.
 * PrepareAnimation computes ZoomCenterX and ZoomCenterY from FadeZoomOption. BeginStoryboard then
 * adds a new ScaleTransform to the element's TransformGroup, registers it under that name in the
 * container's namescope, targets the timelines and begins the storyboard on the container.
 * Completion, StopStoryboard and RemoveStoryboard collapse the element and unregister the name;
 * RemoveStoryboard also clears the animations, removes the transform and shows the element again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    /// <summary>
    /// 缩放
    /// </summary>
    public class FadeOutZoomOutAnimation : AnimationBase
    {
        /// <summary>
        /// 缩放X轴
        /// </summary>
        private double _zoomCenterX;

        /// <summary>
        /// 缩放Y轴
        /// </summary>
        private double _zoomCenterY;

         /// <summary>
        /// 缩放变换
        /// </summary>
        private ScaleTransform _scaleTransform;

        /// <summary>
        /// 缩放变换名称
        /// </summary>
        private string _scaleTransformName;

        /// <summary>
        /// 缩放效果参数
        /// </summary>
        private FadeZoomEffectOption _fadeZoomOption;
        /// <summary>
        /// 缩放效果参数
        /// </summary>
        [XmlElement]
        public FadeZoomEffectOption FadeZoomOption
        {
            get
            { 
                return _fadeZoomOption;
            }
            set
            {
                _fadeZoomOption = value;
                // The same object is also stored in the base's _effectOption, so the base and this
                // class share one effect option.
                _effectOption=value;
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
                // KeyFrameKeyTime2 is the binding path of the second keyframe's KeyTime in every
                // keyframe timeline, so raising it retimes them all.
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
                // Read on each evaluation, so the bound KeyTime tracks the current Duration.
                return (KeyTime)_duration;
            }
        }

        /// <summary>
        /// 缩放X轴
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
                _zoomCenterX = value;
                // Raising the change lets the first keyframe of the timeline named
                // FadeOutZoomOutCenterXKeyFrames pick up the centre computed in SetParameters.
                this.Notify("ZoomCenterX");
            }
        }

        /// <summary>
        /// 缩放Y轴
        /// </summary>
        [XmlIgnore]
        public double ZoomCenterY
        {
            get
            {
                return _zoomCenterY;
            }
            set
            {
                _zoomCenterY = value;
                // Same as ZoomCenterX, for the first keyframe of FadeOutZoomOutCenterYKeyFrames.
                this.Notify("ZoomCenterY");
            }
        }

        #region Constructor
        public FadeOutZoomOutAnimation()
        {

        }

        public FadeOutZoomOutAnimation(UIElement uiControl)
            : base(uiControl)
        {
            
        }

        /// <summary>
        /// 序列化成XML
        /// </summary>
        /// <returns></returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FadeOutZoomOutAnimation));
        }
        #endregion

        #region Method
        protected override void InitField()
        {
           // The scale transform name built below is unique per instance (a new Guid with its
           // hyphens removed after a fixed prefix), so several instances can register transforms
           // in one container's namescope without clashing.
           base.InitField();
          
            //动画显示名称
            _name = "缩放";

            //动画故事板KEY值
            _storyboardName = "FadeOutZoomOutStoryboard";

            //动画类型
            _aniType = AnimatioanEnum.AnimationType.Quit;

            //触发方式
            _animationStartType = AnimatioanEnum.StartType.Click;

            //缩放变换名称
            _scaleTransformName = "ZoomScaleTransform_" + Guid.NewGuid().ToString().Replace("-", "");

            // The default FadeZoomOption set last goes through the property, so _effectOption
            // receives the same object.
            _typeName = typeof(FadeOutZoomOutAnimation).ToString();

            //初始化效果参数
            FadeZoomOption = new FadeZoomEffectOption();
        }

        /// <summary>
        ///  加载故事版，设置UI元素属性与故事板属性绑定
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            // Timelines that are not DoubleAnimationUsingKeyFrames are skipped, so the storyboard
            // may also hold object keyframe timelines; keyframes of the double timelines must
            // still be EasingDoubleKeyFrame or the cast throws.
            if (_animationStoryboard != null)
            {
                //遍历故事板每一个关键帧，绑定对应属性
                foreach (Timeline animation in _animationStoryboard.Children)
                {
                    if (animation is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames daUsingKeyFrames = animation as DoubleAnimationUsingKeyFrames;
                        int index = -1;
                        //绑定关键帧关联属性
                        foreach (EasingDoubleKeyFrame keyFrame in daUsingKeyFrames.KeyFrames)
                        {
                            index++;
                            // The second keyframe of every double timeline takes its KeyTime from
                            // KeyFrameKeyTime2, so one Duration sets the end time of opacity,
                            // scale and centre alike.
                            if (index == 1)//透明关键帧绑定关键帧时长
                            {
                                Binding bindKeyTime = new Binding();
                                bindKeyTime.Path = new PropertyPath("KeyFrameKeyTime2");
                                bindKeyTime.Source = this;
                                BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.KeyTimeProperty, bindKeyTime);
                            }
                            else if (index == 0)
                            {
                                // Only the two centre timelines, found by Name, have their first
                                // keyframe value bound, so the scale centre starts at the point
                                // SetParameters computed.
                                if (daUsingKeyFrames.GetValue(Timeline.NameProperty).ToString() == "FadeOutZoomOutCenterXKeyFrames")//缩放中心点X值
                                {
                                    Binding bindFromValue = new Binding();
                                    bindFromValue.Path = new PropertyPath("ZoomCenterX");
                                    bindFromValue.Source = this;
                                    BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, bindFromValue);
                                }
                                else if (daUsingKeyFrames.GetValue(Timeline.NameProperty).ToString() == "FadeOutZoomOutCenterYKeyFrames")//缩放中心点Y值
                                {
                                    Binding bindFromValue = new Binding();
                                    bindFromValue.Path = new PropertyPath("ZoomCenterY");
                                    bindFromValue.Source = this;
                                    BindingOperations.SetBinding(keyFrame, DoubleKeyFrame.ValueProperty, bindFromValue);
                                }
                            }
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
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }

        /// <summary>
        /// 设置相关参数
        /// </summary>
        private void SetParameters()
        {
             // The switch dereferences these, so the element and, for the Parent case, the
             // container must be FrameworkElements.
             FrameworkElement uiElement = _uiControl as FrameworkElement;
             FrameworkElement containerElement = _containerControl as FrameworkElement;

            // ZoomCenter values other than Self and Parent leave ZoomCenterX and ZoomCenterY as
            // they were.
            switch (_fadeZoomOption.ZoomCenter)
            {
                //指定实际画布中心
                case ZoomCenterEnum.Self:
                    {
                        // The centre is measured from RenderTransformOrigin, around which the
                        // render transform is applied; Width is used when set, otherwise
                        // ActualWidth. Example: width 100 with origin X 0.5 gives 0, the element's
                        // middle; with origin X 0 it gives 50.
                        ZoomCenterX = double.IsNaN(uiElement.Width) ? uiElement.ActualWidth * (0.5 - uiElement.RenderTransformOrigin.X) : uiElement.Width * (0.5 - uiElement.RenderTransformOrigin.X);
                        ZoomCenterY = double.IsNaN(uiElement.Height) ? uiElement.ActualHeight * (0.5 - uiElement.RenderTransformOrigin.Y) : uiElement.Height * (0.5 - uiElement.RenderTransformOrigin.Y);
                        break;
                    }
                //指定父容器中心
                case ZoomCenterEnum.Parent:
                    {
                        // The container's centre in its own coordinates, using ActualWidth or
                        // ActualHeight where Width or Height is NaN; an 800 by 600 container gives
                        // (400, 300). The point is then mapped into the element's coordinates,
                        // which needs both to share a visual tree.
                        Point centerPoi = new Point(double.IsNaN(containerElement.Width) ? containerElement.ActualWidth / 2 : containerElement.Width / 2, double.IsNaN(containerElement.Height) ? containerElement.ActualHeight / 2 : containerElement.Height / 2);

                        //将父容器中心点换到动画对象中
                        Point newPoi = containerElement.TransformToVisual(uiElement).Transform(centerPoi);

                        //设置动画对象中心点
                        ZoomCenterX = double.IsNaN(uiElement.Width) ? newPoi.X - uiElement.ActualWidth * uiElement.RenderTransformOrigin.X : newPoi.X - uiElement.Width * uiElement.RenderTransformOrigin.X;
                        // Example: if the container centre maps to (250, 80) inside a 100x60
                        // element with origin (0.5, 0.5), the centre becomes (200, 50), measured
                        // from the element's RenderTransformOrigin.
                        ZoomCenterY = double.IsNaN(uiElement.Height) ? newPoi.Y - uiElement.ActualHeight * uiElement.RenderTransformOrigin.Y : newPoi.Y - uiElement.Height * uiElement.RenderTransformOrigin.Y;
                        break;
                    }
            }
        }

        /// <summary>
        /// 还原控件状态
        /// </summary>
        private void RestoreControlState()
        {
            // Only Visibility is restored; Opacity stays as the storyboard left it.
            if (_uiControl != null)
            {
                //清空可能改变的属性到原始状态
                _uiControl.Visibility = System.Windows.Visibility.Collapsed;
            }
            
            // Unregistering only a name that is still found avoids the exception UnregisterName
            // throws for an unknown name, and frees the name for the next BeginStoryboard.
            if (_containerControl != null && (_containerControl as FrameworkElement).FindName(_scaleTransformName) != null)
            {
                (_containerControl as FrameworkElement).UnregisterName(_scaleTransformName);
            }
        }

        /// <summary>
        ///  准备动画故事板
        /// </summary>
        /// <param name="containerControl"></param>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {
                // Runs after the base preparation and reads _containerControl rather than the
                // parameter; the centre is taken from the current layout, before the storyboard
                // starts.
                SetParameters();
            }
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            // Nothing starts without both element and container, since the scale transform is
            // registered in and resolved through the container.
            if (_uiControl != null && _containerControl != null)
            {
                // A RenderTransform that is not a TransformGroup, including any single transform
                // already set, is replaced by an empty group.
                if (!(_uiControl.RenderTransform is TransformGroup))
                {
                    _uiControl.RenderTransform = new TransformGroup();
                }
                // A new ScaleTransform is added on every begin; RemoveStoryboard removes the one
                // currently held in _scaleTransform.
                _scaleTransform = new ScaleTransform();
                (_uiControl.RenderTransform as TransformGroup).Children.Add(_scaleTransform);
                //将缩放变换注册到容器，用于动画缩放变换目标
                if ((_containerControl as FrameworkElement).FindName(_scaleTransformName) == null)
                {
                    (_containerControl as FrameworkElement).RegisterName(_scaleTransformName, _scaleTransform);
                }
                // Registering the transform lets SetTargetName below resolve it when the
                // storyboard begins on the container.
                if (_animationStoryboard != null)
                {
                    foreach (Timeline animation in _animationStoryboard.Children)
                    {
                        if (animation is DoubleAnimationUsingKeyFrames)
                        {
                            DoubleAnimationUsingKeyFrames daUsingKeyFrames = animation as DoubleAnimationUsingKeyFrames;
                            // The opacity timeline targets the element directly; every other
                            // double timeline (scale and centre) targets the named transform.
                            if (daUsingKeyFrames.GetValue(Timeline.NameProperty).ToString() == "FadeOutZoomOutOpacityKeyFrames")//透明度关键帧目标
                            {
                                Storyboard.SetTarget(daUsingKeyFrames, _uiControl);//这里设置故事板的目标为UIElement
                            }
                            else//大小、中心点 关键帧目标
                            {
                                 Storyboard.SetTargetName(daUsingKeyFrames, _scaleTransformName); //这里设置故事板的目标名为父容器中的转换名
                            }
                        }
                        else if (animation is ObjectAnimationUsingKeyFrames)
                        {
                            ObjectAnimationUsingKeyFrames oaUsingKeyFrames = animation as ObjectAnimationUsingKeyFrames;
                            // Object keyframe timelines also target the element directly.
                            Storyboard.SetTarget(oaUsingKeyFrames, _uiControl);//这里设置故事板的目标为UIElement
                        }
                        
                    }
                     //动画执行前设置目标为显示，这里需要在准备阶段去除故事板中该属性
                     _uiControl.Visibility = Visibility.Visible;
 
                    //开始动画
                    _isActive = true;
                    // _isActive is set and the start event raised before the storyboard begins.
                    TriggerAnimationStartEvent();

                    // Begun on the container so named targets resolve in its namescope; true makes
                    // the storyboard controllable, so StopStoryboard and SkipToFill must pass the
                    // same container.
                    _animationStoryboard.Begin(_containerControl as FrameworkElement, HandoffBehavior.Compose, true);
                }
            }
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        internal override void StopStoryboard()
        {
            // _isActive is cleared even with no storyboard; the element is collapsed and the name
            // released only when a storyboard exists.
            _isActive = false;
            if (_animationStoryboard != null)
            {
                if (_containerControl != null)
                {
                    _animationStoryboard.Stop(_containerControl as FrameworkElement);
                }
                RestoreControlState();
            }
        }

        /// <summary>
        /// 跳转到动画执行结束
        /// </summary>
        internal override void SkipToFill()
        {
            // No restore is done here; the element and the registered transform stay as the final
            // frame leaves them.
            _isActive = false;
            if (_animationStoryboard != null && _containerControl != null)
            {
                _animationStoryboard.SkipToFill(_containerControl as FrameworkElement);
            }
        }

        /// <summary>
        /// 移除动画
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_animationStoryboard != null)
            {
                //移除故事板动画
                if (_uiControl != null)
                {
                    // Passing null to BeginAnimation removes the storyboard's clocks, so
                    // Visibility, Opacity and the four scale properties fall back to their local
                    // values.
                    _uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                    _uiControl.BeginAnimation(UIElement.OpacityProperty, null);
                }
                if (_scaleTransform != null)
                {
                    _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                    _scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
                    _scaleTransform.BeginAnimation(ScaleTransform.CenterXProperty, null);
                    _scaleTransform.BeginAnimation(ScaleTransform.CenterYProperty, null);
                }
                
                // The transform is taken out of the group; the group itself stays as the
                // RenderTransform.
                if (_uiControl != null && _uiControl.RenderTransform is TransformGroup)
                {
                    (_uiControl.RenderTransform as TransformGroup).Children.Remove(_scaleTransform);
                }

                // RestoreControlState collapses the element and unregisters the name; the element
                // is then made visible again, so removal ends with it shown.
                RestoreControlState();
                if (_uiControl != null)
                {
                    _uiControl.Visibility = Visibility.Visible;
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
                // Only Visibility is reset here; Opacity is left as it is.
                _uiControl.Visibility = Visibility.Visible;
            }
        }
        #endregion //Method
    }
}
