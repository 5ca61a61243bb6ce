/*
 * Makes a control fly out of its container in one of eight directions and then hides it.
 * LoadStoryboard clones a shared storyboard and binds its duration, its begin time, and the value
 * and key time of its key frames to this object's properties. PrepareAnimation then calls
 * SetParameters, which works out start and end positions from the control's Canvas position and
 * the container's size. It writes them through those properties, so the bindings push them into
 * the key frames. The timeline named FlyOutLeftKeyFrames gets the horizontal pair and any other
 * timeline gets the vertical pair held in the Right values. When the storyboard completes for a
 * top-level animation, the control is hidden and child controls take its visibility.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    /*飞出*/
    public class FlyOutAnimation : AnimationBase
    {
        /// <summary>
        /// Direction of the exit. SetParameters switches on its EightDirOutEnum, and InitField
        /// gives it a fresh default instance.
        /// </summary>
        private EightDirectionForOutEffectOption _eightDirOutEffectOption;

        /// <summary>
        /// Horizontal start and end positions, pushed by binding into the first and second key
        /// frames of the FlyOutLeftKeyFrames timeline.
        /// </summary>
        private double _leftKeyFrameStartValue;
        private double _leftKeyFrameEndValue;
        /// <summary>
        /// Despite the name, SetParameters fills this pair from Canvas.Top and the container
        /// height, so it carries the vertical path for every timeline not named
        /// FlyOutLeftKeyFrames.
        /// </summary>
        private double _rightKeyFrameStartValue;
        private double _rightKeyFrameEndValue;

        /// <summary>
        /// Origin of a grouped child inside its top-level group, added to the end values. Both stay
        /// 0 until a grouping match in SetParameters sets them, and they keep that value for later
        /// calls.
        /// </summary>
        private double _offsetX;
        private double _offsetY;

        /// <summary>
        /// Serialized as an element, unlike the XmlIgnore position properties, which are recomputed
        /// each time the animation is prepared.
        /// </summary>
        [XmlElement]
        public EightDirectionForOutEffectOption EightDirOutEffectOption
        {
            get
            {
                return _eightDirOutEffectOption;
            }
            set
            {
                _eightDirOutEffectOption = value;
            }
        }
        /// <summary>
        /// Setting the duration also raises change notices for KeyFramesDuration and
        /// KeyFrameKeyTime2, so the storyboard's Duration binding and the second key frames'
        /// KeyTime bindings follow the new length.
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
        /// <summary>
        /// Key time of the second key frame, equal to the whole duration, so each timeline reaches
        /// its end value when the storyboard ends; a 0.5 s duration puts the second frame at 0.5 s.
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            get
            {
                return _duration;
            }
        }
        /// <summary>
        /// Each of these setters raises a change notice, so the key frame whose Value is bound to
        /// it picks up the new number.
        /// </summary>
        [XmlIgnore]
        public double LeftKeyFrameStartValue
        {
            get
            {
                return _leftKeyFrameStartValue;
            }
            set
            {
                _leftKeyFrameStartValue = value;
                this.Notify("LeftKeyFrameStartValue");
            }
        }
        [XmlIgnore]
        public double LeftKeyFrameEndValue
        {
            get
            {
                return _leftKeyFrameEndValue;
            }
            set
            {
                _leftKeyFrameEndValue = value;
                this.Notify("LeftKeyFrameEndValue");
            }
        }
        [XmlIgnore]
        public double RightKeyFrameStartValue
        {
            get
            {
                return _rightKeyFrameStartValue;
            }
            set
            {
                _rightKeyFrameStartValue = value;
                this.Notify("RightKeyFrameStartValue");
            }
        }
        [XmlIgnore]
        public double RightKeyFrameEndValue
        {
            get
            {
                return _rightKeyFrameEndValue;
            }
            set
            {
                _rightKeyFrameEndValue = value;
                this.Notify("RightKeyFrameEndValue");
            }
        }

        public FlyOutAnimation()
            : base()
        {

        }
        public FlyOutAnimation(UIElement uiElement)
            : base(uiElement)
        { }

        /// <summary>
        /// Passes the concrete type so the helper works with FlyOutAnimation and not with
        /// AnimationBase.
        /// </summary>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FlyOutAnimation));
        }


        /// <summary>
        /// Sets the fixed identity of the effect: display name, storyboard resource to load, quit
        /// type started by click, a default direction option and the type name string.
        /// </summary>
        protected override void InitField()
        {
            base.InitField();

            _name = "飞出";
            _storyboardName = "FlyOutStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Quit;
            _animationStartType = AnimatioanEnum.StartType.Click;

            _eightDirOutEffectOption = new EightDirectionForOutEffectOption();

            _typeName = typeof(FlyOutAnimation).ToString();
        }

        protected override void LoadStoryboard()
        {
            // Cloning gives this instance its own copy, so the bindings set below attach to it and
            // not to the shared resource used by other animations.
            _animationStoryboard = (AnimatioanResourceManager.GetResource(_storyboardName) as Storyboard).Clone();
            if (_animationStoryboard != null)
            {
                // Seeds the duration from the resource's own Duration before the binding takes
                // over, so the bound property starts at the designed length.
                this.Duration = _animationStoryboard.Duration.TimeSpan;

                // Duration and BeginTime are bound rather than copied, so later changes to
                // KeyFramesDuration or Delay reach the storyboard without reloading it.
                Binding durationBinding = new Binding();
                durationBinding.Path = new PropertyPath("KeyFramesDuration");
                durationBinding.Source = this;
                BindingOperations.SetBinding(_animationStoryboard, Storyboard.DurationProperty, durationBinding);

                Binding beginTimeBinding = new Binding();
                beginTimeBinding.Path = new PropertyPath("Delay");
                beginTimeBinding.Source = this;
                BindingOperations.SetBinding(_animationStoryboard, Storyboard.BeginTimeProperty, beginTimeBinding);

                // Remove-then-add leaves a single subscription of each handler on the storyboard.
                _animationStoryboard.Completed -= new EventHandler(_animationStoryboard_Completed);
                _animationStoryboard.Completed += new EventHandler(_animationStoryboard_Completed);
                _animationStoryboard.RemoveRequested -= new EventHandler(_animationStoryboard_RemoveRequested);
                _animationStoryboard.RemoveRequested += new EventHandler(_animationStoryboard_RemoveRequested);

                // Each child is cast to DoubleAnimationUsingKeyFrames and each key frame to
                // EasingDoubleKeyFrame, so the resource may hold only those types. kfindex counts
                // the frames: the first gets a start value, the second an end value and a key
                // time, and any later frames stay unbound.
                foreach (DoubleAnimationUsingKeyFrames daInstance in _animationStoryboard.Children)
                {
                    int kfindex = -1;
                    foreach (EasingDoubleKeyFrame kfInstance in daInstance.KeyFrames)
                    {
                        kfindex++;
                        // The timeline's name picks the axis: FlyOutLeftKeyFrames takes the
                        // horizontal pair, and any other name takes the vertical pair.
                        if (kfindex==0)
                        {
                            //开始值
                            if (daInstance.GetValue(Storyboard.NameProperty).ToString() == "FlyOutLeftKeyFrames")
                            {
                                Binding valueBinding = new Binding();
                                valueBinding.Path = new PropertyPath("LeftKeyFrameStartValue");
                                valueBinding.Source = this;
                                BindingOperations.SetBinding(kfInstance, DoubleKeyFrame.ValueProperty, valueBinding);
                            }
                            else
                            {
                                Binding valueBinding = new Binding();
                                valueBinding.Path = new PropertyPath("RightKeyFrameStartValue");
                                valueBinding.Source = this;
                                BindingOperations.SetBinding(kfInstance, DoubleKeyFrame.ValueProperty, valueBinding);
                            }
                        }
                        else if (kfindex == 1)
                        {
                            // Binding the second frame's KeyTime to the full duration keeps the
                            // motion spanning the whole storyboard when Duration changes.
                            Binding keytimeBinding = new Binding();
                            keytimeBinding.Path = new PropertyPath("KeyFrameKeyTime2");
                            keytimeBinding.Source = this;
                            BindingOperations.SetBinding(kfInstance, DoubleKeyFrame.KeyTimeProperty, keytimeBinding);

                            //结束值
                            if (daInstance.GetValue(Storyboard.NameProperty).ToString() == "FlyOutLeftKeyFrames")
                            {
                                Binding valueBinding = new Binding();
                                valueBinding.Path = new PropertyPath("LeftKeyFrameEndValue");
                                valueBinding.Source = this;
                                BindingOperations.SetBinding(kfInstance, DoubleKeyFrame.ValueProperty, valueBinding);
                            }
                            else
                            {
                                Binding valueBinding = new Binding();
                                valueBinding.Path = new PropertyPath("RightKeyFrameEndValue");
                                valueBinding.Source = this;
                                BindingOperations.SetBinding(kfInstance, DoubleKeyFrame.ValueProperty, valueBinding);
                            }
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Only a top-level animation reacts. It hides its control, runs the base completion, then
        /// copies the now Hidden visibility to each child animation's control so grouped children
        /// vanish with it. A child animation's own Completed does nothing here.
        /// </summary>
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            if (!IsChild)
            {
                RestoreControlState();
                base._animationStoryboard_Completed(sender, e);

                foreach (AnimationBase childAni in ChildAnimationList)
                {
                    if (_uiControl != null && childAni.UiControl != null)
                    {
                        childAni.UiControl.Visibility = _uiControl.Visibility;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the control after completion, stop and removal, so a finished exit leaves the
        /// element invisible.
        /// </summary>
        protected void RestoreControlState()
        {
            if (_uiControl != null)
            {
                _uiControl.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Computes the four key frame positions for the chosen direction. containerControl
        /// supplies the target width and height, and fe supplies the control's own size unless a
        /// group owner replaces it below.
        /// </summary>
        private void SetParameters(System.Windows.DependencyObject containerControl, System.Windows.UIElement uiControl)
        {
            if (containerControl is FrameworkElement&&uiControl is FrameworkElement)
            {
                var container = containerControl as FrameworkElement;
                var fe = uiControl as FrameworkElement;
                // For a child animation on a DesignerItem, this searches the canvas's top-level
                // items (ParentID equal to Guid.Empty) for the group containing it. The group's
                // element then supplies the size, and the child's origin in the group's
                // coordinates becomes the offset. The first matching group wins.
                if (IsChild && _uiControl != null && _uiControl is DesignerItem)
                {
                    var item = _uiControl as DesignerItem;
                    var canvas = item.Parent as DesignerCanvas;
                    if (item != null && canvas != null)
                    {
                        foreach (var canvasItem in canvas.Children)
                        {
                            if ((canvasItem as DesignerItem).ParentID == Guid.Empty)
                            {
                                var groupedItems = GroupService.GetGroupMembers(canvasItem as IGroupable, canvas);
                                if (groupedItems.Contains(item))
                                {
                                    fe = canvasItem as FrameworkElement;
                                    // Maps the child's (0,0) into the group item's coordinates; a
                                    // child drawn 40 right of and 30 below the group's corner
                                    // gives offsets 40 and 30.
                                    var offsetPoint = item.TransformToVisual(canvasItem as DesignerItem).Transform(new Point(0, 0));
                                    _offsetX = offsetPoint.X;
                                    _offsetY = offsetPoint.Y;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Every pass through these loops writes the same four values, since the switch
                // depends only on the chosen direction and not on kfindex.
                foreach (DoubleAnimationUsingKeyFrames daInstance in _animationStoryboard.Children)
                {
                    int kfindex = -1;
                    foreach (EasingDoubleKeyFrame kfInstance in daInstance.KeyFrames)
                    {
                        kfindex++;
                        switch (_eightDirOutEffectOption.EightDirOutEnum)
                        {
                            // Downward: the horizontal position stays put and the vertical ends at
                            // container height plus offset. For example, top 100 in a 600-high
                            // container goes from 100 to 600, just below the bottom edge.
                            case EightDirectionForOutEnum.ToBottom:
                                {
                                    //从上到下
                                    this.LeftKeyFrameStartValue = Canvas.GetLeft(_uiControl);
                                    this.LeftKeyFrameEndValue = Canvas.GetLeft(_uiControl);

                                    // Canvas.GetTop gives NaN when no Top is set; the ternary
                                    // turns that into 0 so the motion starts from the canvas
                                    // origin.
                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = container.ActualHeight + _offsetY;
                                    break;
                                }
                            // Leftward ends at minus the element width. A 200-wide control at left
                            // 100 goes from 100 to -200, with its right edge at 0. With group
                            // width 300 and child offset 50, the end is -250.
                            case EightDirectionForOutEnum.ToLeft:
                                {
                                    //从右到左
                                    this.LeftKeyFrameStartValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                    this.LeftKeyFrameEndValue =  - fe.ActualWidth + _offsetX;
                                    
                                    this.RightKeyFrameStartValue = Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = Canvas.GetTop(uiControl);
                                    break;
                                }
                            // Diagonals combine the single-axis rules: leftward ends at minus
                            // width, rightward at container width, upward at minus height and
                            // downward at container height, each plus the offset.
                            case EightDirectionForOutEnum.ToLeftBottom:
                                {
                                    //从右上角到左下角
                                    this.LeftKeyFrameStartValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                    this.LeftKeyFrameEndValue = -fe.ActualWidth + _offsetX;

                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue =  container.ActualHeight + _offsetY;
                                    break;
                                }
                            case EightDirectionForOutEnum.ToLeftTop:
                                {
                                    //从右下角到左上角
                                    this.LeftKeyFrameStartValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                    this.LeftKeyFrameEndValue = -fe.ActualWidth + _offsetX;
                                    
                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = -fe.ActualHeight + _offsetY;
                                    break;
                                }
                            // Rightward: left 100 in an 800-wide container goes to 800, just past
                            // the right edge.
                            case EightDirectionForOutEnum.ToRight:
                                {
                                    //从左到右
                                    this.LeftKeyFrameStartValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                    this.LeftKeyFrameEndValue = container.ActualWidth + _offsetX;

                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    break;
                                }
                            case EightDirectionForOutEnum.ToRightBottom:
                                {
                                    //从左上角到右下角
                                    this.LeftKeyFrameStartValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                    this.LeftKeyFrameEndValue = container.ActualWidth + _offsetX;

                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = container.ActualHeight + _offsetY;
                                    break;
                                }
                            case EightDirectionForOutEnum.ToRightTop:
                                {
                                    //从左下角到右上角
                                    this.LeftKeyFrameStartValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                    this.LeftKeyFrameEndValue = container.ActualWidth + _offsetX;

                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = -fe.ActualHeight + _offsetY;
                                    break;
                                }
                            // Upward: a 150-high control at top 200 ends at -150, with its bottom
                            // edge at 0.
                            case EightDirectionForOutEnum.ToTop:
                                {
                                    //从下到上
                                    this.LeftKeyFrameStartValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                    this.LeftKeyFrameEndValue = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);

                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = -fe.ActualHeight + _offsetY;
                                    break;
                                }
                            // Any other direction value falls back to the downward exit.
                            default:
                                {
                                    this.LeftKeyFrameStartValue = Canvas.GetLeft(_uiControl);
                                    this.LeftKeyFrameEndValue = Canvas.GetLeft(_uiControl);

                                    this.RightKeyFrameStartValue = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                    this.RightKeyFrameEndValue = container.ActualHeight + _offsetY;
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base preparation first, then recomputes positions for the current layout and
        /// targets the storyboard at the control, so sizes are read at play time. Without a
        /// control, nothing is set.
        /// </summary>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {
                SetParameters(containerControl, _uiControl);
                Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }   
        }

        /// <summary>
        /// Stopping hides the control, as finishing would.
        /// </summary>
        internal override void StopStoryboard()
        {
            base.StopStoryboard();
            RestoreControlState();
        }

        /// <summary>
        /// A null timeline on Top and Left drops their animated values so the control's own Canvas
        /// position shows again. Child animations are removed too, and the control ends Visible
        /// even though RestoreControlState hid it just before.
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_uiControl != null)
            {
                _uiControl.BeginAnimation(Canvas.TopProperty, null);
                _uiControl.BeginAnimation(Canvas.LeftProperty, null);
                RestoreControlState();

                foreach (var childAni in ChildAnimationList)
                {
                    childAni.RemoveStoryboard();
                }


                _uiControl.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// An exit effect starts from a visible control.
        /// </summary>
        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Visible;
            }
        }
    }
}
