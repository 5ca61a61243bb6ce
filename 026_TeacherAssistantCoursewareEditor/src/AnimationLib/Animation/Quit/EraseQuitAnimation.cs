/*
 * Plays a click-started exit that erases an element with an animated gradient opacity mask.
 * LoadStoryboard clones a LinearGradientBrush resource for this instance, captures the first
 * frames of the two point animations, and captures the first two frames of the two stop
 * animations. PrepareAnimation then sets the sweep direction and stop timings through
 * SetParameters. BeginStoryboard puts the brush on the element as its OpacityMask, registers it in
 * the container's name scope under a per-instance name, and targets the whole storyboard at that
 * name. RestoreControlState, run on completion and stop, hides the element, drops the mask if it
 * is this brush, and unregisters the name.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    public class EraseQuitAnimation : AnimationBase
    {
        private EraseEffectForOutOption _eraseEffOutOption;

        /// <summary>
        /// Per-instance copy of the mask brush resource; it is animated by name and assigned as the
        /// element's OpacityMask.
        /// </summary>
        private LinearGradientBrush _opacityMaskBrush;
        /// <summary>
        /// First frames of the start and end point animations; SetParameters sets them for the
        /// sweep direction.
        /// </summary>
        private LinearPointKeyFrame _startPointStartKeyFrame;
        private LinearPointKeyFrame _endPointStartKeyFrame;

        /// <summary>
        /// First and second frames of the two stop animations; SetParameters writes their values
        /// and key times.
        /// </summary>
        private LinearDoubleKeyFrame _stop1StartKeyFrame;
        private LinearDoubleKeyFrame _stop1EndKeyFrame;
        private LinearDoubleKeyFrame _stop2StartKeyFrame;
        private LinearDoubleKeyFrame _stop2EndKeyFrame;

        /// <summary>
        /// One twentieth of the duration in seconds, set only in the Duration setter; it staggers
        /// the two stops.
        /// </summary>
        private double _stopDelay;

        private string _opacityMaskBrushName;

        /// <summary>
        /// 擦除动画的效果选项
        /// </summary>
        [XmlElement]
        public EraseEffectForOutOption EraseEffOutOption
        {
            get { return _eraseEffOutOption; }
            set { _eraseEffOutOption = value; }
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
                // A 2 s duration gives 0.1 s, so StopKeyTime1, 2 and 3 come out as 0.1 s, 1.9 s
                // and 2 s.
                this._stopDelay = value.TotalSeconds / 20;

                Notify("KeyFramesDuration");
            }
        }

        /// <summary>
        /// Start time of the second stop: the stop delay converted to ticks.
        /// </summary>
        public KeyTime StopKeyTime1
        {
            get
            {
                return new TimeSpan((long)(this._stopDelay * TimeSpan.TicksPerSecond));

            }
        }
        /// <summary>
        /// End time of the first stop: the duration minus the delay.
        /// </summary>
        public KeyTime StopKeyTime2
        {
            get
            {
                return this._duration.Add(new TimeSpan(-(long)(this._stopDelay * TimeSpan.TicksPerSecond)));

            }
        }
        /// <summary>
        /// End of the whole effect, equal to the duration.
        /// </summary>
        public KeyTime StopKeyTime3
        {
            get
            {
                return this._duration;

            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public EraseQuitAnimation()
            : base()
        {

        }
        public EraseQuitAnimation(UIElement uiElement)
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
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(EraseQuitAnimation));
        }


        #endregion

        #region 基础方法

        protected override void InitField()
        {
            base.InitField();

            this._name = "擦除";
            this._storyboardName = "EraseQuitStoryBoard";
            this._aniType = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum.AnimatioanEnum.AnimationType.Quit;
            this._animationStartType = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum.AnimatioanEnum.StartType.Click;
            this._conflictProp = AnimatioanEnum.ConflictPropertyEnum.OpacityMask;

            this._eraseEffOutOption = new EraseEffectForOutOption();

            // Unique per instance, so several erase effects on one container register separate
            // brushes.
            this._opacityMaskBrushName = "EraseQuitOpacityMaskBrush_" + System.Guid.NewGuid().ToString().Replace("-", "");

            this._typeName = typeof(EraseQuitAnimation).ToString();
        }

        /// <summary>
        /// 设置动画的各个关键帧
        /// </summary>
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();

            // Cloning gives each instance its own brush to animate and leaves the resource
            // unchanged; a new clone is made on each LoadStoryboard call.
            this._opacityMaskBrush = (AnimatioanResourceManager.GetResource("EraseQuitOpacityMaskBrush") as LinearGradientBrush).Clone();

            if (this._animationStoryboard != null)
            {
                foreach (var item in this._animationStoryboard.Children)
                {
                    // Point animations are told apart by Storyboard.Name, and only frame 0 of each
                    // is kept.
                    if (item is PointAnimationUsingKeyFrames)
                    {
                        PointAnimationUsingKeyFrames pointAniUsingKeyFrames = item as PointAnimationUsingKeyFrames;
                        string aniName = pointAniUsingKeyFrames.GetValue(Storyboard.NameProperty).ToString();

                        int index = -1;

                        foreach (LinearPointKeyFrame keyFrame in pointAniUsingKeyFrames.KeyFrames)
                        {
                            index++;
                            if (index == 0)
                            {
                                if (aniName == "EraseStartPointKeyFrames")
                                {
                                    this._startPointStartKeyFrame = keyFrame;
                                }
                                else if (aniName == "EraseEndPointKeyFrames")
                                {
                                    this._endPointStartKeyFrame = keyFrame;
                                }
                            }
                        }


                    }
                    else if (item is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames doubleAniUsingKeyFrames = item as DoubleAnimationUsingKeyFrames;
                        string aniName = doubleAniUsingKeyFrames.GetValue(Storyboard.NameProperty).ToString();
                        int index = -1;

                        // The foreach casts each frame to LinearDoubleKeyFrame, so the stop
                        // animations must use that frame type; frames 0 and 1 of each are kept,
                        // matched by name.
                        foreach (LinearDoubleKeyFrame keyFrame in doubleAniUsingKeyFrames.KeyFrames)
                        {
                            index++;
                            if (index == 0)
                            {
                                if (aniName == "EraseStop1KeyFrames")
                                {
                                    this._stop1StartKeyFrame = keyFrame;
                                }
                                else if (aniName == "EraseStop2KeyFrames")
                                {
                                    this._stop2StartKeyFrame = keyFrame;
                                }
                            }
                            else if (index == 1)
                            {
                                if (aniName == "EraseStop1KeyFrames")
                                {
                                    this._stop1EndKeyFrame = keyFrame;
                                }
                                else if (aniName == "EraseStop2KeyFrames")
                                {
                                    this._stop2EndKeyFrame = keyFrame;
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
            // Nothing changes unless the control is a FrameworkElement; in that case the captured
            // frames keep their loaded values.
            if (this._uiControl is FrameworkElement)
            {
                // The points use values from 0 to 1. ToBottom starts from (0.5, 1) and (0.5, 0),
                // and the other directions swap the axis or the ends in the same way. Any other
                // value keeps the points from the resource.
                switch (_eraseEffOutOption.FourDir)
                {
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionForOutEnum.ToBottom:
                        this._startPointStartKeyFrame.Value = new Point(0.5, 1);
                        this._endPointStartKeyFrame.Value = new Point(0.5, 0);
                        break;
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionForOutEnum.ToLeft:
                        this._startPointStartKeyFrame.Value = new Point(0, 0.5);
                        this._endPointStartKeyFrame.Value = new Point(1, 0.5);
                        break;
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionForOutEnum.ToRight:
                        this._startPointStartKeyFrame.Value = new Point(1, 0.5);
                        this._endPointStartKeyFrame.Value = new Point(0, 0.5);
                        break;
                    case TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.FourDirectionForOutEnum.ToTop:
                        this._startPointStartKeyFrame.Value = new Point(0.5, 0);
                        this._endPointStartKeyFrame.Value = new Point(0.5, 1);
                        break;

                    default:
                        break;
                }

                // Both stops go from 1 to 0, but stop 2 lags stop 1 by the delay. With 2 s, stop 1
                // runs from 0 to 1.9 s and stop 2 from 0.1 to 2 s, so at 1 s they sit near 0.47
                // and 0.53.
                this._stop1StartKeyFrame.Value = 1;
                this._stop1EndKeyFrame.Value = 0;
                this._stop2StartKeyFrame.Value = 1;
                this._stop2EndKeyFrame.Value = 0;

                // Key times are read from the properties at this moment, not bound, so a later
                // Duration change takes effect only at the next PrepareAnimation.
                this._stop1StartKeyFrame.KeyTime = (KeyTime)new TimeSpan(0);
                this._stop1EndKeyFrame.KeyTime = this.StopKeyTime2;
                this._stop2StartKeyFrame.KeyTime = this.StopKeyTime1;
                this._stop2EndKeyFrame.KeyTime = this.StopKeyTime3;
            }
        }

        /// <summary>
        /// 把退出控件的视觉状态（可见性、不透明遮罩等）恢复为退出后状态
        /// </summary>
        private void RestoreControlState()
        {
            if (this._uiControl != null)
            {
                // The mask is cleared only when it is this instance's brush; a mask set by other
                // code stays.
                if (this._uiControl.OpacityMask == this._opacityMaskBrush)
                {
                    this._uiControl.OpacityMask = null;
                }
                // Hidden is the end state of an exit.
                this._uiControl.Visibility = Visibility.Hidden;
            }

            // FindName guards UnregisterName, which throws for a name that is not registered, so
            // restoring twice does not fail.
            if (this._containerControl != null && (this._containerControl as FrameworkElement).FindName(this._opacityMaskBrushName) != null)
            {
                (this._containerControl as FrameworkElement).UnregisterName(this._opacityMaskBrushName);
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
                // The element is shown before the exit plays.
                this._uiControl.Visibility = Visibility.Visible;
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
                    // Made visible again in case an earlier restore hid it.
                    this._uiControl.Visibility = Visibility.Visible;
                    // An existing mask is kept; this brush is applied only when no mask is set.
                    if (this._uiControl.OpacityMask == null)
                    {
                        this._uiControl.OpacityMask = this._opacityMaskBrush;
                    }

                    // Registered only when absent, since RestoreControlState unregisters it after
                    // each run.
                    if ((this._containerControl as FrameworkElement).FindName(this._opacityMaskBrushName) == null)
                    {
                        (this._containerControl as FrameworkElement).RegisterName(this._opacityMaskBrushName, this._opacityMaskBrush);
                    }
                    if (this._animationStoryboard != null)
                    {
                        // The target name is set on the storyboard itself, so every child
                        // animation resolves to the brush through the container passed to Begin;
                        // isControllable true lets Stop, SkipToFill and Remove control it later.
                        Storyboard.SetTargetName(this._animationStoryboard, this._opacityMaskBrushName);
                        this._isActive = true;
                        this.TriggerAnimationStartEvent();
                        this._animationStoryboard.Begin(this._containerControl as FrameworkElement, true);
                    }
                }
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
                // Jumps to the final mask values and holds them, without hiding the element or
                // unregistering the brush.
                this._animationStoryboard.SkipToFill(this._containerControl as FrameworkElement);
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
                    // Stopped through the same container it was begun on.
                    this._animationStoryboard.Stop(this._containerControl as FrameworkElement);
                }
                this.RestoreControlState();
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
                if (this._opacityMaskBrush != null)
                {
                    // Clears the animations on the brush's points and on every gradient stop's
                    // Offset so their local values apply again.
                    this._opacityMaskBrush.BeginAnimation(LinearGradientBrush.StartPointProperty, null);
                    this._opacityMaskBrush.BeginAnimation(LinearGradientBrush.EndPointProperty, null);
                    foreach (var item in this._opacityMaskBrush.GradientStops)
                    {
                        item.BeginAnimation(GradientStop.OffsetProperty, null);
                    }
                }

                this.RestoreControlState();
            }

            if (this._uiControl != null)
            {
                // Shown again after the hide in RestoreControlState, so removal ends with the
                // element visible; this runs even when no storyboard was loaded.
                this._uiControl.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// 继续展现效果
        /// </summary>
        internal override void ContinueShowEffect()
        {
            base.ContinueShowEffect();

            // Reapplies this brush if the mask was cleared, for example by RestoreControlState; as
            // in BeginStoryboard, an existing mask is left alone.
            if (this._uiControl.OpacityMask == null)
            {
                this._uiControl.OpacityMask = this._opacityMaskBrush;
            }
        }

        #endregion
    }
}
