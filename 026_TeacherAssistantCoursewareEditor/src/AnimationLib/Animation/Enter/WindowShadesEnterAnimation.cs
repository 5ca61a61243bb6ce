/*
 * Runs a "window shades" entrance: the element is revealed through an opacity mask built from six
 * strips. All six strips share one linear gradient brush, and the storyboard animates that brush's
 * stops. LoadStoryboard clones the mask and gradient brushes from resources, captures key frames
 * from the two stop timelines, and gives the shared brush to the six geometry drawings.
 * PrepareAnimation lays the strips out horizontally or vertically and sets key times from the
 * duration. BeginStoryboard applies the mask, registers the brush in the container under a name
 * unique to each instance, and points the double timelines at that name. Stopping, removing and
 * completion go through RestoreControlState, which takes the mask and the name back off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter
{
    /// <summary>
    /// Derives from AnimationBase directly and drives its own mask, brush registration and
    /// storyboard begin, stop and remove logic.
    /// </summary>
    public class WindowShadesEnterAnimation : AnimationBase
    {
        /// <summary>
        /// The strip orientation option; SetParameters reads its HvEnum.
        /// </summary>
        protected WindowShadesEffectOption _winShadesOption;
        [XmlElement]
        public WindowShadesEffectOption WinShadesOption
        {
            get { return _winShadesOption; }
            // Writes both fields, so the base's generic effect option and this typed option are
            // always the same object.
            set { _winShadesOption = value; _effectOption = value; }
        }
        /// <summary>
        /// This is a per-instance clone. RestoreControlState compares by reference, so only this
        /// exact brush is ever removed from the element.
        /// </summary>
        protected System.Windows.Media.Brush _opacityMaskBrush;
        /// <summary>
        /// The gradient brush that all six strip drawings share. Its stop offsets are the animation
        /// targets once it is registered by name.
        /// </summary>
        protected System.Windows.Media.LinearGradientBrush _windowShadesGeoBrush;
        /// <summary>
        /// One tenth of the duration, in seconds; the Duration setter updates it.
        /// </summary>
        protected double _stopDelay;
        protected string _windowShadesGeoBrushName;
        /// <summary>
        /// One drawing per strip, in the order they appear in the resource's DrawingGroup. They
        /// stay null unless that group has exactly six children.
        /// </summary>
        protected GeometryDrawing _windowShadesGeoDrawing1;
        protected GeometryDrawing _windowShadesGeoDrawing2;
        protected GeometryDrawing _windowShadesGeoDrawing3;
        protected GeometryDrawing _windowShadesGeoDrawing4;
        protected GeometryDrawing _windowShadesGeoDrawing5;
        protected GeometryDrawing _windowShadesGeoDrawing6;
        /// <summary>
        /// Key frames 1 and 2 of the two stop timelines, captured in LoadStoryboard so SetKeyTime
        /// can retime them.
        /// </summary>
        protected System.Windows.Media.Animation.LinearDoubleKeyFrame _windowShades1Stop0StartKeyFrame;
        protected System.Windows.Media.Animation.LinearDoubleKeyFrame _windowShades1Stop0EndKeyFrame;
        protected System.Windows.Media.Animation.LinearDoubleKeyFrame _windowShades1Stop1StartKeyFrame;
        protected System.Windows.Media.Animation.LinearDoubleKeyFrame _windowShades1Stop1EndKeyFrame;
        [XmlIgnore]
        public override TimeSpan Duration
        {
            get
            {
                return base.Duration;
            }
            // A 2-second duration gives a _stopDelay of 0.2 seconds; the notification then signals
            // that the key times have changed.
            set
            {
                base.Duration = value;
                _stopDelay = value.TotalSeconds / 10;
                Notify("KeyFramesDuration");
            }
        }

        /// <summary>
        /// Turns _stopDelay into ticks: 0.2 s times 10,000,000 ticks per second gives 2,000,000
        /// ticks, and the TimeSpan converts implicitly to a KeyTime.
        /// </summary>
        public KeyTime GradientIntervalKeyTime
        {
            get
            {
                return new TimeSpan((long)(_stopDelay * TimeSpan.TicksPerSecond));
            }
        }
        /// <summary>
        /// Duration minus the stop delay; for 2 s this gives 1.8 s.
        /// </summary>
        public KeyTime GradientEndKeyTime1
        {
            get
            {
                return _duration.Add(new TimeSpan(-(long)(_stopDelay * TimeSpan.TicksPerSecond)));
            }
        }
        public KeyTime GradientEndKeyTime2
        {
            get
            {
                return _duration;
            }
        }
        public WindowShadesEnterAnimation()
        {
            
        }
        public WindowShadesEnterAnimation(UIElement uiElement)
            : base(uiElement)
        {
            
        }

        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(WindowShadesEnterAnimation));
        }
        protected override void InitField()
        {
            // The base defaults are set first; the values below replace them.
            base.InitField();
            _name = "百叶窗";
            _storyboardName = "WindowShadesStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Enter;
            _animationStartType = AnimatioanEnum.StartType.Click;
            // Marks OpacityMask as the property this effect animates.
            _conflictProp = AnimatioanEnum.ConflictPropertyEnum.OpacityMask;
            // Assigned through the property so that _effectOption is set as well.
            WinShadesOption = new WindowShadesEffectOption();
            // Hyphens are stripped because XAML names don't allow them. The GUID makes each
            // instance's name unique, so several shades animations can register in one container.
            _windowShadesGeoBrushName = "WindowShadesOpacityMaskBrush_" + Guid.NewGuid().ToString().Replace("-", "");
            _typeName = typeof(WindowShadesEnterAnimation).ToString();

           
        }
        /// <summary>
        /// The base loads the storyboard first. The brushes are cloned so each instance gets its
        /// own changeable copy instead of altering the shared resources.
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            _opacityMaskBrush = (Themes.AnimatioanResourceManager.GetResource("WindowShadesDrawingBrush") as Brush).Clone();
            _windowShadesGeoBrush = (Themes.AnimatioanResourceManager.GetResource("WindowShadesGeoBrushKey") as LinearGradientBrush).Clone();
            if (this._animationStoryboard != null)
            {
                foreach (var child in _animationStoryboard.Children)
                {
                    if (child is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames douTimeline = child as DoubleAnimationUsingKeyFrames;
                        string timelineName = douTimeline.GetValue(Storyboard.NameProperty).ToString();
                        int index = -1;
                        foreach (var keyframe in douTimeline.KeyFrames)
                        {
                            index++;
                            // Key frame 0 of each timeline is left as loaded; only frames 1 and 2
                            // are captured, and only from the two stop timelines named here.
                            if (index == 1)
                            {
                                if (timelineName == "WindowShades1Stop0KeyFrames")
                                {
                                    _windowShades1Stop0StartKeyFrame = keyframe as LinearDoubleKeyFrame;
                                }
                                else if (timelineName == "WindowShades1Stop1KeyFrames")
                                {
                                    _windowShades1Stop1StartKeyFrame = keyframe as LinearDoubleKeyFrame;
                                }
                            }
                            else if (index == 2)
                            {
                                if (timelineName == "WindowShades1Stop0KeyFrames")
                                {
                                    _windowShades1Stop0EndKeyFrame = keyframe as LinearDoubleKeyFrame;
                                }
                                else if (timelineName == "WindowShades1Stop1KeyFrames")
                                {
                                    _windowShades1Stop1EndKeyFrame = keyframe as LinearDoubleKeyFrame;
                                }
                            }
                        }
                    }
                }
            }
            if (_opacityMaskBrush != null)
            {
                DrawingBrush opacityMaskBrush = _opacityMaskBrush as DrawingBrush;
                DrawingGroup dg = opacityMaskBrush.Drawing as DrawingGroup;
                // Strips are wired only when the group has exactly six children. Every drawing
                // gets the same gradient brush, so animating its stops changes all strips
                // together.
                if (dg != null && dg.Children.Count == 6)
                {
                    int drawIndex = -1;
                    foreach (Drawing drawing in dg.Children)
                    {
                        drawIndex++;
                        (drawing as GeometryDrawing).Brush = _windowShadesGeoBrush;
                        switch (drawIndex)
                        {
                            case 0:
                                _windowShadesGeoDrawing1 = drawing as GeometryDrawing;
                                break;
                            case 1:
                                _windowShadesGeoDrawing2 = drawing as GeometryDrawing;
                                break;
                            case 2:
                                _windowShadesGeoDrawing3 = drawing as GeometryDrawing;
                                break;
                            case 3:
                                _windowShadesGeoDrawing4 = drawing as GeometryDrawing;
                                break;
                            case 4:
                                _windowShadesGeoDrawing5 = drawing as GeometryDrawing;
                                break;
                            case 5:
                                _windowShadesGeoDrawing6 = drawing as GeometryDrawing;
                                break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// State is restored before the base handler runs, so the mask and the registered name are
        /// gone by the time it does.
        /// </summary>
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
         
        }

        /// <summary>
        /// With a 2 s duration, stop 0 moves between 0.2 s and 2 s, and stop 1 moves between 0 s
        /// and 1.8 s, so stop 1 runs 0.2 s ahead of stop 0. Null frames, such as those missing from
        /// the storyboard, are skipped.
        /// </summary>
        protected virtual void SetKeyTime()
        {
            if (_windowShades1Stop0StartKeyFrame != null)
            {
                _windowShades1Stop0StartKeyFrame.KeyTime = GradientIntervalKeyTime;
            }
            if (_windowShades1Stop0EndKeyFrame != null)
            {
                _windowShades1Stop0EndKeyFrame.KeyTime = GradientEndKeyTime2;
            }

            if (_windowShades1Stop1StartKeyFrame != null)
            {
                _windowShades1Stop1StartKeyFrame.KeyTime = new TimeSpan(0);
            }
            if (_windowShades1Stop1EndKeyFrame != null)
            {
                _windowShades1Stop1EndKeyFrame.KeyTime = GradientEndKeyTime1;
            }
        }

        /// <summary>
        /// The mask is cleared only when it is this animation's brush, so a mask set by something
        /// else stays on the element. The element is always made visible.
        /// </summary>
        protected virtual void RestoreControlState()
        {
            if (_uiControl != null)
            {
                if (_uiControl.OpacityMask == _opacityMaskBrush)
                {
                    _uiControl.OpacityMask = null;
                }
                _uiControl.Visibility = Visibility.Visible;
            }
            // FindName is checked first because UnregisterName throws when the name isn't
            // registered.
            if (_containerControl != null && (_containerControl as FrameworkElement).FindName(_windowShadesGeoBrushName) != null)
            {
                (_containerControl as FrameworkElement).UnregisterName(_windowShadesGeoBrushName);
            }
        }

        /// <summary>
        /// Each strip's GeometryGroup is cleared before its rectangle is added, so repeated
        /// preparations don't stack geometry. SetKeyTime runs even when the element isn't a
        /// FrameworkElement.
        /// </summary>
        private void SetParameters()
        {
            if (_uiControl is FrameworkElement)
            {
               
                switch (_winShadesOption.HvEnum)
                {
                    // Horizontal: six full-width bands in relative units, starting at 0, 0.16,
                    // 0.33, 0.5, 0.66 and 0.83, with heights that add up to 1.
                    case HorVerEnum.Horizontal:
                        if (_windowShadesGeoDrawing1 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing1.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0, 0, 1, 0.16)));
                        }
                        if (_windowShadesGeoDrawing2 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing2.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0, 0.16, 1, 0.17)));
                        }
                        if (_windowShadesGeoDrawing3 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing3.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0, 0.33, 1, 0.17)));
                        }
                        if (_windowShadesGeoDrawing4 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing4.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0, 0.5, 1, 0.16)));
                        }
                        if (_windowShadesGeoDrawing5 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing5.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0, 0.66, 1, 0.17)));
                        }
                        if (_windowShadesGeoDrawing6 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing6.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0, 0.83, 1, 0.17)));
                        }
                        if (_windowShadesGeoBrush != null)
                        {
                            // Angle 0 leaves the gradient in its resource direction.
                            _windowShadesGeoBrush.RelativeTransform = new RotateTransform() { Angle = 0, CenterX = 0.5, CenterY = 0.5 };
                        }
                        break;
                    // Vertical: the same six offsets, used as x positions of full-height strips.
                    case HorVerEnum.Vertical:
                        if (_windowShadesGeoDrawing1 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing1.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0, 0, 0.16, 1)));
                        }
                        if (_windowShadesGeoDrawing2 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing2.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0.16, 0, 0.17, 1)));
                        }
                        if (_windowShadesGeoDrawing3 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing3.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0.33, 0, 0.17, 1)));
                        }
                        if (_windowShadesGeoDrawing4 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing4.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0.50, 0, 0.16, 1)));
                        }
                        if (_windowShadesGeoDrawing5 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing5.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0.66, 0, 0.17, 1)));
                        }
                        if (_windowShadesGeoDrawing6 != null)
                        {
                            GeometryGroup gg = _windowShadesGeoDrawing6.Geometry as GeometryGroup;
                            gg.Children.Clear();
                            gg.Children.Add(new RectangleGeometry(new Rect(0.83, 0, 0.17, 1)));
                        }
                        if (_windowShadesGeoBrush != null)
                        {
                            // Rotating by -90 about the centre gives the gradient a quarter-turn,
                            // to follow the vertical strips.
                            _windowShadesGeoBrush.RelativeTransform = new RotateTransform() { Angle = -90, CenterX = 0.5, CenterY = 0.5 };
                        }
                        break;
                    default:
                        break;
                }
            }
            SetKeyTime();
        }
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {
                SetParameters();
            }
        }

        /// <summary>
        /// The element starts collapsed, so it stays hidden until the storyboard reveals it.
        /// </summary>
        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Collapsed;
            }
        }
       
        /// <summary>
        /// Nothing runs without both an element and a container. An existing mask is kept rather
        /// than replaced, and in that case RestoreControlState won't clear it later.
        /// </summary>
        internal override void BeginStoryboard()
        {
            if (_uiControl != null && _containerControl != null)
            {
                if (_uiControl.OpacityMask == null)
                {
                    _uiControl.OpacityMask = _opacityMaskBrush;
                }
                // The name is registered only when it is missing, because RegisterName throws on a
                // duplicate name.
                if ((_containerControl as FrameworkElement).FindName(_windowShadesGeoBrushName) == null)
                {
                    (_containerControl as FrameworkElement).RegisterName(_windowShadesGeoBrushName, _windowShadesGeoBrush);
                }
                if (this._animationStoryboard != null)
                {
                    foreach (var child in _animationStoryboard.Children)
                    {
                        if (child is DoubleAnimationUsingKeyFrames)
                        {
                            // Double timelines resolve the brush by name within the container
                            // passed to Begin. Object timelines are aimed at the element directly.
                            Storyboard.SetTargetName(child, _windowShadesGeoBrushName);
                        }
                        else if (child is ObjectAnimationUsingKeyFrames)
                        {
                            ObjectAnimationUsingKeyFrames objTimeline = child as ObjectAnimationUsingKeyFrames;
                            Storyboard.SetTarget(objTimeline, _uiControl);
                        }
                        
                    }
                    _isActive = true;
                    TriggerAnimationStartEvent();
                    // Begun as controllable with the container, which is why SkipToFill and Stop
                    // below pass the same container.
                    _animationStoryboard.Begin(_containerControl as FrameworkElement, true);

                }
            }

        }
        /// <summary>
        /// Jumps to the final values without restoring state, so the mask stays on the element with
        /// the end values.
        /// </summary>
        internal override void SkipToFill()
        {
            _isActive = false;
            if (this._animationStoryboard != null && _containerControl != null)
            {
               
                _animationStoryboard.SkipToFill(_containerControl as FrameworkElement);
            }
        }

        internal override void StopStoryboard()
        {
            _isActive = false;
            if (this._animationStoryboard != null)
            {
                if (_containerControl != null)
                {
                    _animationStoryboard.Stop(_containerControl as FrameworkElement);
                }
                // State is restored even when there is no container to stop the storyboard in.
                RestoreControlState();
            }
        }
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (this._animationStoryboard != null)
            {
                if (_uiControl != null)
                {
                    // Passing null removes any animation on the property, here Visibility and the
                    // two stop offsets.
                    _uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                }
                // The stops are cleared only when the brush has exactly two stops.
                if (this._windowShadesGeoBrush != null && this._windowShadesGeoBrush.GradientStops.Count == 2)
                {
                    _windowShadesGeoBrush.GradientStops[0].BeginAnimation(GradientStop.OffsetProperty, null);
                    _windowShadesGeoBrush.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, null);
                }
                RestoreControlState();
            }
        }
        /// <summary>
        /// Puts the mask back after the base handling if no mask is currently set.
        /// </summary>
        internal override void ContinueShowEffect()
        {
            base.ContinueShowEffect();
            if (_uiControl.OpacityMask == null)
            {
                _uiControl.OpacityMask = _opacityMaskBrush;
            }
        }
    }
}
