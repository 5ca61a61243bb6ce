/*
 * Makes a control enter by wiping a gradient opacity mask across it. LoadStoryboard clones the
 * shared mask brush and keeps the key frames it will edit later. PrepareAnimation calls
 * SetParameters, which sets those frames for the chosen direction and Duration. BeginStoryboard
 * puts the brush on the control as its OpacityMask, registers it under a per-instance name in the
 * container's name scope and begins the storyboard against that container. The stop, remove and
 * completion paths all end in RestoreControlState, which takes the mask off and unregisters the
 * name, so the mask and the registration are added and removed together on each run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter
{
    [XmlType("EraseAnimation")]
    public class EraseAnimation : AnimationBase
    {
        /// <summary>
        /// Option that SetParameters reads for the wipe direction; the public setter also hands it
        /// to the base field _effectOption.
        /// </summary>
        private EraseEffectOption _eraseEffOption;

        /// <summary>
        /// This instance's own clone of the mask brush. The storyboard's double and point timelines
        /// animate this object by name. RestoreControlState compares the control's mask against
        /// this reference to decide whether the mask is this effect's own.
        /// </summary>
        private LinearGradientBrush _opacityMaskBrush;

        /// <summary>
        /// First frames of the StartPoint and EndPoint animations. SetParameters overwrites their
        /// Value, which fixes the brush axis for the chosen direction before playback.
        /// </summary>
        private LinearPointKeyFrame _startPointStartKeyFrame;
        private LinearPointKeyFrame _endPointStartKeyFrame;

        /// <summary>
        /// Frames 0 and 1 of the two gradient stop Offset animations. SetParameters makes each stop
        /// go from 1 to 0, with stop 2 starting and ending _stopDelay later than stop 1.
        /// </summary>
        private LinearDoubleKeyFrame _stop1StartKeyFrame;
        private LinearDoubleKeyFrame _stop1EndKeyFrame;
        private LinearDoubleKeyFrame _stop2StartKeyFrame;
        private LinearDoubleKeyFrame _stop2EndKeyFrame;

        /// <summary>
        /// Lag between the two stops in seconds, one tenth of Duration. It is only updated in the
        /// Duration setter, so it stays 0 until Duration is assigned through this property.
        /// </summary>
        private double _stopDelay;

        /// <summary>
        /// Name under which the brush is registered in the container's name scope; InitField builds
        /// it once per instance.
        /// </summary>
        private string _opacityMaskBrushName;

        [XmlElement]
        public EraseEffectOption EraseEffOption
        {
            get
            {
                return _eraseEffOption;
            }
            set
            {
                // Stored in both fields, so SetParameters reads the typed option and the base
                // class sees the same object.
                _eraseEffOption = value;
                _effectOption = value;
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
                // Example: a 2 s Duration gives a 0.2 s delay, so StopKeyTime1 is 0.2 s,
                // StopKeyTime2 is 1.8 s and StopKeyTime3 is 2 s.
                _stopDelay = value.TotalSeconds / 10;
                Notify("KeyFramesDuration");
            }
        }
        /// <summary>
        /// Time at which stop 2 starts moving: one _stopDelay after the beginning.
        /// </summary>
        public KeyTime StopKeyTime1
        {
            get
            {
                return new TimeSpan((long)(_stopDelay * TimeSpan.TicksPerSecond));
            }
        }
        /// <summary>
        /// Time at which stop 1 reaches 0: Duration minus _stopDelay. The tick count is negated so
        /// that Add subtracts it.
        /// </summary>
        public KeyTime StopKeyTime2
        {
            get
            {
                return _duration.Add(new TimeSpan((long)(-_stopDelay * TimeSpan.TicksPerSecond)));
            }
        }
        /// <summary>
        /// Time at which stop 2 reaches 0, which is the end of the whole Duration.
        /// </summary>
        public KeyTime StopKeyTime3
        {
            get
            {
                return _duration;
            }
        }
        public EraseAnimation()
        {

        }
        public EraseAnimation(UIElement uiElement)
            : base(uiElement)
        {
        }
        /// <summary>
        /// 序列化到XML
        /// </summary>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(EraseAnimation));
        }
        /// <summary>
        /// 初始化字段
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            _name = "擦除";
            _storyboardName = "EraseStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Enter;
            _animationStartType = AnimatioanEnum.StartType.Click;
            // Marks OpacityMask as the property this effect works on, because it takes over the
            // control's mask while it runs.
            _conflictProp = AnimatioanEnum.ConflictPropertyEnum.OpacityMask;

            // Assigned through the property rather than the field, so _effectOption is set as
            // well.
            EraseEffOption = new EraseEffectOption();
            // The GUID suffix keeps each instance's name distinct when several erase effects share
            // one container. Removing the hyphens leaves only letters and digits after the prefix.
            _opacityMaskBrushName = "EraseOpacityMaskBrush_" + Guid.NewGuid().ToString().Replace("-", "");
            _typeName = typeof(EraseAnimation).ToString();
        }
        /// <summary>
        /// 加载Storyboard
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            // A Freezable clone is modifiable, so animating the copy leaves the shared resource
            // untouched for other instances. The resource must be a LinearGradientBrush for this
            // cast and the Clone call to succeed.
            _opacityMaskBrush = (AnimatioanResourceManager.GetResource("EraseOpacityMaskBrush") as LinearGradientBrush).Clone();
            if (_animationStoryboard != null)
            {
                // Frames are found by timeline name and by position. The storyboard resource must
                // therefore keep the names EraseStartPointKeyFrames, EraseEndPointKeyFrames,
                // EraseStop1KeyFrames and EraseStop2KeyFrames and their frame order. If a timeline
                // is missing, its field stays null when SetParameters runs.
                foreach (Timeline timeline in _animationStoryboard.Children)
                {
                    if (timeline is PointAnimationUsingKeyFrames)
                    {
                        PointAnimationUsingKeyFrames pkf = timeline as PointAnimationUsingKeyFrames;
                        string name = pkf.GetValue(Timeline.NameProperty).ToString();
                        int i = -1;
                        // The foreach casts every frame, so all frames in point timelines must be
                        // LinearPointKeyFrame; only frame 0 is kept.
                        foreach (LinearPointKeyFrame item in pkf.KeyFrames)
                        {
                            i++;
                            if (i == 0)
                            {
                                if (name == "EraseStartPointKeyFrames")
                                {
                                    _startPointStartKeyFrame = item;
                                }
                                else if (name == "EraseEndPointKeyFrames")
                                {
                                    _endPointStartKeyFrame = item;
                                }
                            }
                        }
                    }
                    else if(timeline is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames dkf = timeline as DoubleAnimationUsingKeyFrames;
                        string name = dkf.GetValue(Timeline.NameProperty).ToString();
                        int i = -1;
                        // Frame 0 is the start and frame 1 the end of each stop's slide; any later
                        // frames are ignored, and every frame must be a LinearDoubleKeyFrame for
                        // the cast.
                        foreach (LinearDoubleKeyFrame item in dkf.KeyFrames)
                        {
                            i++;
                            if (i == 0)
                            {
                                if (name == "EraseStop1KeyFrames")
                                {
                                    _stop1StartKeyFrame = item;
                                }
                                else if (name == "EraseStop2KeyFrames")
                                {
                                    _stop2StartKeyFrame = item;
                                }
                            }
                            else if (i == 1)
                            {
                                if (name == "EraseStop1KeyFrames")
                                {
                                    _stop1EndKeyFrame = item;
                                }
                                else if (name == "EraseStop2KeyFrames")
                                {
                                    _stop2EndKeyFrame = item;
                                }
                            }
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
            // Runs before the base handler, so the mask is already off and the name unregistered
            // when the base completion logic proceeds.
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }
        private void SetParameters()
        {
            // All four directions use the same stop values and key times and differ only in the
            // brush axis. Offset 0 lies at StartPoint and offset 1 at EndPoint, so moving both
            // stops from 1 to 0 sweeps the edge from the EndPoint side to the StartPoint side. For
            // FromLeft, with StartPoint (1, 0.5) and EndPoint (0, 0.5), the edge runs left to
            // right.
            if (_uiControl is FrameworkElement)
            {
                switch (_eraseEffOption.FourDir)
                {
                    case FourDirectionEnum.FromLeft:
                        _startPointStartKeyFrame.Value = new Point(1, 0.5);
                        _endPointStartKeyFrame.Value = new Point(0, 0.5);

                        _stop1StartKeyFrame.Value = 1;
                        _stop1EndKeyFrame.Value = 0;

                        _stop2StartKeyFrame.Value = 1;
                        _stop2EndKeyFrame.Value = 0;

                        // Stop 1 moves from 0 to Duration minus the delay, and stop 2 from the
                        // delay to Duration. This keeps the two stops about one delay apart, so
                        // the edge between them has a width. With a 2 s Duration, stop 1 runs from
                        // 0 to 1.8 s and stop 2 from 0.2 to 2 s.
                        _stop1StartKeyFrame.KeyTime = new TimeSpan(0);
                        _stop1EndKeyFrame.KeyTime = StopKeyTime2;
                        _stop2StartKeyFrame.KeyTime = StopKeyTime1;
                        _stop2EndKeyFrame.KeyTime = StopKeyTime3;
                        break;

                    case FourDirectionEnum.FromRight:
                        _startPointStartKeyFrame.Value = new Point(0, 0.5);
                        _endPointStartKeyFrame.Value = new Point(1, 0.5);

                        _stop1StartKeyFrame.Value = 1;
                        _stop1EndKeyFrame.Value = 0;

                        _stop2StartKeyFrame.Value = 1;
                        _stop2EndKeyFrame.Value = 0;

                        _stop1StartKeyFrame.KeyTime = new TimeSpan(0);
                        _stop1EndKeyFrame.KeyTime = StopKeyTime2;
                        _stop2StartKeyFrame.KeyTime = StopKeyTime1;
                        _stop2EndKeyFrame.KeyTime = StopKeyTime3;
                        break;
                    case FourDirectionEnum.FromTop:
                        _startPointStartKeyFrame.Value = new Point(0.5, 1);
                        _endPointStartKeyFrame.Value = new Point(0.5, 0);

                        _stop1StartKeyFrame.Value = 1;
                        _stop1EndKeyFrame.Value = 0;

                        _stop2StartKeyFrame.Value = 1;
                        _stop2EndKeyFrame.Value = 0;

                        _stop1StartKeyFrame.KeyTime = new TimeSpan(0);
                        _stop1EndKeyFrame.KeyTime = StopKeyTime2;
                        _stop2StartKeyFrame.KeyTime = StopKeyTime1;
                        _stop2EndKeyFrame.KeyTime = StopKeyTime3;
                        break;
                    case FourDirectionEnum.FromBottom:
                        _startPointStartKeyFrame.Value = new Point(0.5, 0);
                        _endPointStartKeyFrame.Value = new Point(0.5, 1);

                        _stop1StartKeyFrame.Value = 1;
                        _stop1EndKeyFrame.Value = 0;

                        _stop2StartKeyFrame.Value = 1;
                        _stop2EndKeyFrame.Value = 0;

                        _stop1StartKeyFrame.KeyTime = new TimeSpan(0);
                        _stop1EndKeyFrame.KeyTime = StopKeyTime2;
                        _stop2StartKeyFrame.KeyTime = StopKeyTime1;
                        _stop2EndKeyFrame.KeyTime = StopKeyTime3;
                        break;
                    // Any other direction leaves the frames as the resource or an earlier run set
                    // them.
                    default:
                        break;
                }
            }
        }
        private void RestoreControlState()
        {
            if (_uiControl != null)
            {
                // Only this effect's own brush is removed, so a mask set by other code stays on
                // the control.
                if (_uiControl.OpacityMask == _opacityMaskBrush)
                {
                    _uiControl.OpacityMask = null;
                }
                // Made visible again, since SetInitialState hid it.
                _uiControl.Visibility = Visibility.Visible;
            }
            //移除名称
            if (_containerControl != null)
            {
                // Unregistering lets the next BeginStoryboard register the name afresh. The
                // FindName check skips the call when the name is not present.
                if ((_containerControl as FrameworkElement).FindName(_opacityMaskBrushName) != null)
                {
                    (_containerControl as FrameworkElement).UnregisterName(_opacityMaskBrushName);
                }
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
                SetParameters();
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
                // Hidden keeps the control's layout space while it waits to enter.
                _uiControl.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            // Both the control and the container are needed, because the brush name lives in the
            // container's name scope and the storyboard is begun against the container.
            if (_uiControl != null && _containerControl != null)
            {
                _uiControl.Visibility = Visibility.Visible;
                // A mask that is already present is left in place.
                if (_uiControl.OpacityMask == null)
                {
                    _uiControl.OpacityMask = _opacityMaskBrush;
                }
                //应用名称
                if ((_containerControl as FrameworkElement).FindName(_opacityMaskBrushName) == null)
                {
                    (_containerControl as FrameworkElement).RegisterName(_opacityMaskBrushName, _opacityMaskBrush);
                }
                // The name must be registered before Begin, since SetTargetName is resolved by
                // name in the scope of the element passed to Begin.
                if (_animationStoryboard != null)
                {
                    foreach (Timeline timeline in _animationStoryboard.Children)
                    {
                        // Gradient timelines reach the brush through its registered name, because
                        // the brush is not an element in the tree; object timelines point straight
                        // at the control.
                        if (timeline is DoubleAnimationUsingKeyFrames ||timeline is PointAnimationUsingKeyFrames)
                        {
                            Storyboard.SetTargetName(timeline, _opacityMaskBrushName);
                        }
                        else if(timeline is ObjectAnimationUsingKeyFrames)
                        {
                            ObjectAnimationUsingKeyFrames pkf = timeline as ObjectAnimationUsingKeyFrames;
                            Storyboard.SetTarget(pkf, _uiControl);
                        }
                    }
                    // Set before Begin, so the flag is already true when the start event fires.
                    _isActive = true;
                    TriggerAnimationStartEvent();
                    // Begun as controllable with the container, so SkipToFill and Stop must pass
                    // this same container to reach its clocks.
                    _animationStoryboard.Begin(_containerControl as FrameworkElement, true);
                }
            }
        }
        /// <summary>
        /// 快速完成
        /// </summary>
        internal override void SkipToFill()
        {
            _isActive = false;
            if (_animationStoryboard != null && _containerControl != null)
            {
                // Moves the clocks to the end of their active period, using the same container
                // that was passed to Begin.
                _animationStoryboard.SkipToFill(_containerControl as FrameworkElement);
            }
        }
        /// <summary>
        /// 停止动画
        /// </summary>
        internal override void StopStoryboard()
        {
            _isActive = false;
            if (_animationStoryboard != null)
            {
                if (_containerControl != null)
                {
                    // Stop removes the storyboard's clocks from the container. RestoreControlState
                    // then clears the mask and the name, and it runs even when there is no
                    // container.
                    _animationStoryboard.Stop(_containerControl as FrameworkElement);
                }
                RestoreControlState();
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
                if (_uiControl != null)
                {
                    // Passing null to BeginAnimation removes any animation on that property, so
                    // the base value shows again.
                    _uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                }
                if (_opacityMaskBrush != null)
                {
                    // The brush's StartPoint, EndPoint and each stop's Offset animations are
                    // cleared in the same way, so the reused brush starts from its own values.
                    _opacityMaskBrush.BeginAnimation(LinearGradientBrush.StartPointProperty, null);
                    _opacityMaskBrush.BeginAnimation(LinearGradientBrush.EndPointProperty, null);
                    foreach (GradientStop gradientStop in _opacityMaskBrush.GradientStops)
                    {
                        gradientStop.BeginAnimation(GradientStop.OffsetProperty, null);
                    }
                }
                RestoreControlState();
            }
        }

        /// <summary>
        /// 继续展示
        /// 移除动画后，动画的中间状态丢失，需要恢复
        /// </summary>
        internal override void ContinueShowEffect()
        {
            base.ContinueShowEffect();
            // Puts the brush back after RemoveStoryboard took it off, so the effect shows again;
            // _uiControl must be set here, as it is used without a null check.
            if (_uiControl.OpacityMask == null)
            {
                _uiControl.OpacityMask = _opacityMaskBrush;
            }
        }
    }
}
