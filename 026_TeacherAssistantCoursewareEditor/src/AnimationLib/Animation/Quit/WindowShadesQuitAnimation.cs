/*
 * Runs a window-shades exit effect: the control is masked by a brush built from six geometry
 * drawings that share one gradient brush, and the effect ends with the control collapsed.
 * InitField fills in identity and a per-instance brush name. LoadStoryboard clones the mask and
 * gradient resources, then captures four key frames and the six drawings. SetKeyTime later places
 * those captured frames on the timeline. When the storyboard completes, RestoreControlState clears
 * the mask, hides the control and unregisters the brush name. RemoveStoryboard makes the control
 * visible again.
 */
namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    /// <summary>
    /// Inherits the window-shades enter animation's behaviour, switching it to a quit effect that
    /// ends with the control collapsed; the key-frame, brush and drawing fields assigned below are
    /// declared in the base chain.
    /// </summary>
    public class WindowShadesQuitAnimation : Enter.WindowShadesEnterAnimation 
    {
        #region Constructor
        public WindowShadesQuitAnimation()
            :base()
        {
        }
        public WindowShadesQuitAnimation(System.Windows.UIElement uiElement)
            : base(uiElement)
        {
        }
        #endregion

        #region Serilize
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(WindowShadesQuitAnimation));
        }
        #endregion

        #region Init prop
        protected override void InitField()
        {
            // The base runs first so the values set below override whatever the enter animation
            // put in the same fields.
            base.InitField();
            _name = "百叶窗";
            _storyboardName = "WindowShadesQuitStoryBoard";
            _aniType = AnimationLib.Enum.AnimatioanEnum.AnimationType.Quit;
            _animationStartType = AnimationLib.Enum.AnimatioanEnum.StartType.Click;
            _conflictProp = AnimationLib.Enum.AnimatioanEnum.ConflictPropertyEnum.OpacityMask;
            WinShadesOption = new AnimationLib.EffectOptions.WindowShadesEffectOption();

            // A GUID with its dashes stripped makes the name unique per instance, so two of these
            // animations on one container never collide in its namescope.
            _windowShadesGeoBrushName = "WindowShadesQuitOpacityMaskBrush_" + System.Guid.NewGuid().ToString().Replace("-", "");
            _typeName = typeof(WindowShadesQuitAnimation).ToString();
        }
        #endregion

        #region LoadStoryboard
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            // Clone returns a modifiable copy, so assigning child brushes below changes only this
            // instance and not the shared resource or other instances.
            _opacityMaskBrush = (AnimationLib.Themes.AnimatioanResourceManager.GetResource("WindowShadesDrawingBrush") as System.Windows.Media.Brush).Clone();
            _windowShadesGeoBrush = (AnimationLib.Themes.AnimatioanResourceManager.GetResource("WindowShadesGeoBrushKey") as System.Windows.Media.LinearGradientBrush).Clone();

            #region 获取关键帧
            if (_animationStoryboard != null)
            {
                foreach (System.Windows.Media.Animation.Timeline timeLine in _animationStoryboard.Children)
                {
                    if (timeLine is System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames)
                    {
                        System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames doubleAniKeyFrame = timeLine as System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames;
                        string animationName = doubleAniKeyFrame.GetValue(System.Windows.Media.Animation.Storyboard.NameProperty).ToString();
                        // The counter starts at -1 so the first frame is index 0; frame 0 is never
                        // captured, frame 1 is the start frame and frame 2 the end frame.
                        int frameIndex = -1;
                        // The typed foreach casts each frame to LinearDoubleKeyFrame, so any other
                        // key-frame type in these animations throws InvalidCastException.
                        foreach (System.Windows.Media.Animation.LinearDoubleKeyFrame doubleKeyFrame in doubleAniKeyFrame.KeyFrames)
                        {
                            frameIndex++;
                            switch (frameIndex)
                            {
                                case 1: //开始关键帧
                                    if (animationName == "QuitWindowShades1Stop0KeyFrames")
                                    {
                                        _windowShades1Stop0StartKeyFrame = doubleKeyFrame;
                                    }
                                    else if (animationName == "QuitWindowShades1Stop1KeyFrames")
                                    {
                                        _windowShades1Stop1StartKeyFrame = doubleKeyFrame;
                                    }
                                    break;
                                case 2: //结束关键帧
                                    if (animationName == "QuitWindowShades1Stop0KeyFrames")
                                    {
                                        _windowShades1Stop0EndKeyFrame = doubleKeyFrame;
                                    }
                                    else if (animationName == "QuitWindowShades1Stop1KeyFrames")
                                    {
                                        _windowShades1Stop1EndKeyFrame = doubleKeyFrame;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            #endregion

            #region 遮罩刷子改变
            if (_opacityMaskBrush != null)
            {
                System.Windows.Media.DrawingBrush drawBrush = _opacityMaskBrush as System.Windows.Media.DrawingBrush;
                System.Windows.Media.DrawingGroup drawGroup = drawBrush.Drawing as System.Windows.Media.DrawingGroup;
                // The drawings are wired only when there are exactly six children; with any other
                // count the six drawing fields stay unset and no child gets the gradient brush.
                if (drawGroup != null && drawGroup.Children.Count == 6)
                {
                    int childDrawIndex = -1;
                    foreach (System.Windows.Media.Drawing drawing in drawGroup.Children)
                    {
                        childDrawIndex++;
                        (drawing as System.Windows.Media.GeometryDrawing).Brush = _windowShadesGeoBrush;
                        switch (childDrawIndex)
                        {
                            case 0: //几何外形第一个
                                this._windowShadesGeoDrawing1 = drawing as System.Windows.Media.GeometryDrawing;
                                break;
                            case 1: //几何外形2
                                this._windowShadesGeoDrawing2 = drawing as System.Windows.Media.GeometryDrawing;
                                break;
                            case 2: //几何外形3
                                this._windowShadesGeoDrawing3 = drawing as System.Windows.Media.GeometryDrawing;
                                break;
                            case 3: //几何外形4
                                this._windowShadesGeoDrawing4 = drawing as System.Windows.Media.GeometryDrawing;
                                break;
                            case 4: //几何外形5
                                this._windowShadesGeoDrawing5 = drawing as System.Windows.Media.GeometryDrawing;
                                break;
                            case 5: //几何外形6
                                this._windowShadesGeoDrawing6 = drawing as System.Windows.Media.GeometryDrawing;
                                break;
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        #region StoryBoard End
        protected override void _animationStoryboard_Completed(object sender, System.EventArgs e)
        {
            RestoreControlState();
            // State is restored before the base handler runs, so the base completion logic already
            // sees the control collapsed and the mask cleared.
            base._animationStoryboard_Completed(sender, e);
        }
        #endregion

        #region Set KeyFrame
        protected override void SetKeyTime()
        {
            // Stop 0 runs from zero to GradientEndKeyTime1, and stop 1 runs from
            // GradientIntervalKeyTime to GradientEndKeyTime2; the null checks cover storyboards
            // without the named animations or with fewer than three frames.
            if (_windowShades1Stop0StartKeyFrame != null)
            {
                _windowShades1Stop0StartKeyFrame.KeyTime = new System.TimeSpan(0);
            }
            if (_windowShades1Stop0EndKeyFrame != null)
            {
                _windowShades1Stop0EndKeyFrame.KeyTime = GradientEndKeyTime1;
            }

            if (_windowShades1Stop1StartKeyFrame != null)
            {
                _windowShades1Stop1StartKeyFrame.KeyTime = GradientIntervalKeyTime;
            }
            if (_windowShades1Stop1EndKeyFrame != null)
            {
                _windowShades1Stop1EndKeyFrame.KeyTime = GradientEndKeyTime2;
            }
        }
        #endregion

        #region Restore ControlState
        protected override void RestoreControlState()
        {
            if (_uiControl != null)
            {
                // Reference comparison: the mask is cleared only while it is still this instance's
                // brush, so a mask set by another animation is left alone.
                if (_uiControl.OpacityMask==this._opacityMaskBrush)
                {
                    _uiControl.OpacityMask = null;
                }
                // Collapsed is set whether or not the mask was cleared, because a quit effect
                // leaves the control hidden.
                _uiControl.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (_containerControl != null)
            {
                // UnregisterName throws ArgumentException for a name that is not registered, so
                // the lookup guards against restoring twice.
                if ((_containerControl as System.Windows.FrameworkElement).FindName(_windowShadesGeoBrushName) != null)
                {
                    (_containerControl as System.Windows.FrameworkElement).UnregisterName(_windowShadesGeoBrushName);
                }
            }
        }
        #endregion

        #region Set Initial State
        /// <summary>
        /// 设置该动画开始之前支持该动画对象的初始状态(为什么这里只用显示出来就行了，因为开始的渐变背景色是不透明的，所以会把控件盖住，这时就不要在动画开始前把控件设置为隐藏了)
        /// </summary>
        internal override void SetInitialState(System.Windows.DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                _uiControl.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion

        #region Remove Animation
        internal override void RemoveStoryboard()
        {
            base.RemoveStoryboard();
            if (_uiControl != null)
            {
                // Undoes the Collapsed state that completion leaves behind, after the base has
                // removed the storyboard.
                _uiControl.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion
    }
}
