/*
 * Animates a control's own brush colour to the RGB complement of its current colour. SetParameters
 * finds the brush inside the designer item and computes the complement. It runs at prepare time
 * and again at begin, and writes the result into a key frame that LoadStoryboard captured and
 * bound to the animation duration. BeginStoryboard registers the control's brush under a
 * per-instance name in the container's namescope and points the colour timelines at that name. The
 * stop and remove paths clear the animation from the brush and unregister the name.
 */
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Stress
{
    /// <summary>
    /// 补色动画
    /// </summary>
    public class ComplementaryColourAnimation : AnimationBase
    {
        #region Field
        /// <summary>
        /// The control's existing brush object. It is registered by name and animated in place, so
        /// the control's colour changes directly.
        /// </summary>
        protected System.Windows.Media.Brush _oldBrush;
        /// <summary>
        /// Holds only the target colour; its Color is read into the key frame, and the brush itself
        /// is never attached to the control.
        /// </summary>
        protected System.Windows.Media.Brush _complementaryColourBrush;
        /// <summary>
        /// The first frame of the colour animation; SetParameters writes the target colour into its
        /// Value.
        /// </summary>
        protected System.Windows.Media.Animation.EasingColorKeyFrame _complementaryColourBackgroundKeyFrame;
        /// <summary>
        /// A per-instance name under which _oldBrush is registered in the container's namescope.
        /// </summary>
        protected string _complementaryColourBrushName;
        #endregion
 
        #region Animation Duration
        /// <summary>
        /// 动画持续时间
        /// </summary>
        /// 
        [XmlIgnore]
        public override System.TimeSpan Duration
        {
            get
            {
                return base.Duration;
            }
            set
            {
                // The notifications come after the base setter, so bound key times pick up the new
                // duration.
                base.Duration = value;
                this.Notify("KeyFramesDuration");
                this.Notify("KeyFrameKeyTime2");
            }
        }
        /// <summary>
        /// 中途动画持续时间
        /// </summary>
        public System.Windows.Media.Animation.KeyTime KeyFrameKeyTime2
        {
            get
            {
                // TimeSpan converts implicitly to KeyTime, so the bound frame lands at the full
                // duration; for example, a 1.5 s duration puts the target colour at 1.5 s.
                return this._duration;
            }
        }
        #endregion

        #region Constructor
        public ComplementaryColourAnimation()
            : base()
        {
        }
        public ComplementaryColourAnimation(System.Windows.UIElement uiDepObj)
            : base(uiDepObj)
        {
        }
        #endregion

        #region Serilize
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(ComplementaryColourAnimation));
        }
        #endregion

        #region Init prop
        protected override void InitField()
        {
            base.InitField();
            _name = "补色";
            _storyboardName = "ComplementaryColourStoryboard";
            _aniType = AnimationLib.Enum.AnimatioanEnum.AnimationType.Stress;
            _animationStartType = AnimationLib.Enum.AnimatioanEnum.StartType.Click;
            _complementaryColourBrush = new System.Windows.Media.SolidColorBrush();
            _complementaryColourBrushName = "ComplementaryColourBrush_" + System.Guid.NewGuid().ToString().Replace("-", "");
            _typeName = typeof(ComplementaryColourAnimation).ToString();
        }
        #endregion

        #region LoadStoryboard
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            #region 获取关键帧
            if (_animationStoryboard != null)
            {
                foreach (System.Windows.Media.Animation.Timeline timeLine in _animationStoryboard.Children)
                {
                    if (timeLine is System.Windows.Media.Animation.ColorAnimationUsingKeyFrames)
                    {
                        System.Windows.Media.Animation.ColorAnimationUsingKeyFrames colorAniKeyFrame = timeLine as System.Windows.Media.Animation.ColorAnimationUsingKeyFrames;
                        string animationName = colorAniKeyFrame.GetValue(System.Windows.Media.Animation.Storyboard.NameProperty).ToString();
                        // Only frame 0 is used; any later frames in the animation are left as
                        // loaded.
                        int frameIndex = -1;
                        foreach (System.Windows.Media.Animation.EasingColorKeyFrame colorKeyFrame in colorAniKeyFrame.KeyFrames)
                        {
                            frameIndex++;
                            switch (frameIndex)
                            {
                                case 0: //结束值
                                    // Binding to this instance lets the key time follow Duration
                                    // changes through the KeyFrameKeyTime2 notification.
                                    System.Windows.Data.Binding keyTimebinding2 = new System.Windows.Data.Binding();
                                    keyTimebinding2.Path = new System.Windows.PropertyPath("KeyFrameKeyTime2");
                                    keyTimebinding2.Source = this;
                                    System.Windows.Data.BindingOperations.SetBinding(colorKeyFrame, System.Windows.Media.Animation.ColorKeyFrame.KeyTimeProperty, keyTimebinding2);
                                    // If several colour animations exist, the field keeps the
                                    // first frame of the last one visited.
                                    this._complementaryColourBackgroundKeyFrame = colorKeyFrame;
                                    break;
                            }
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
            base._animationStoryboard_Completed(sender, e);
        }
        #endregion

        #region Set UI Control Parameter
        private void SetParameters()
        {
            if (_uiControl != null)
            {
                // For a control that is not a DesignerItem, _oldBrush keeps whatever an earlier
                // call left, which is null on the first call.
                if (_uiControl is DesignerItem)
                {
                    DesignerItem uiElement = _uiControl as DesignerItem;
                    switch (uiElement.ChildTypeExtend)
                    {
                        case Model.DesignerItemType.Shape:
                            // The cast chain assumes a fixed visual layout: UserControl, then
                            // Grid, then a Border whose child is a Path.
                            System.Windows.Controls.Border border = ((uiElement.Content as System.Windows.Controls.UserControl).Content as System.Windows.Controls.Grid).Children[0] as System.Windows.Controls.Border;
                            this._oldBrush = (border.Child as System.Windows.Shapes.Path).Fill;
                            break;
                        case Model.DesignerItemType.Line:
                            System.Windows.Shapes.Path path = ((uiElement.Content as System.Windows.Controls.UserControl).Content as System.Windows.Controls.Canvas).Children[0] as System.Windows.Shapes.Path;
                            this._oldBrush = path.Stroke;
                            break;
                        case Model.DesignerItemType.TextEditor://直接处理为Grid的背景色就好
                            this._oldBrush = ((uiElement.Content as System.Windows.Controls.UserControl).Content as System.Windows.Controls.Grid).Background;
                            break;
                        default:
                            break;
                    }
                }
                // Each channel is inverted and alpha is forced to 255; for example, R=200, G=100,
                // B=0 gives 55, 155, 255. Since 255 minus a byte always stays within 0 to 255,
                // byte.Parse always succeeds.
                if (this._oldBrush is System.Windows.Media.SolidColorBrush)
                {
                    (this._complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255,
                        byte.Parse((255 - (this._oldBrush as System.Windows.Media.SolidColorBrush).Color.R).ToString()),
                        byte.Parse((255 - (this._oldBrush as System.Windows.Media.SolidColorBrush).Color.G).ToString()),
                        byte.Parse((255 - (this._oldBrush as System.Windows.Media.SolidColorBrush).Color.B).ToString()));
                }
                else
                {
                    (this._complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0); //黑色
                }
            }
            // The key frame is updated even when _uiControl is null; it then takes the brush's
            // current colour, which starts as the default for a new SolidColorBrush.
            if (this._complementaryColourBackgroundKeyFrame != null)
            {
                _complementaryColourBackgroundKeyFrame.Value = (this._complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color;
            }
        }
        #endregion

        #region Remove Storyboard
        /// <summary>
        /// Only the namescope entry is undone here; the brush colour returns to normal only when
        /// RemoveStoryboard clears its animation.
        /// </summary>
        void RestoreControlState()
        {
            if (_containerControl != null)
            {
                if ((_containerControl as System.Windows.FrameworkElement).FindName(_complementaryColourBrushName) != null)
                {
                    (_containerControl as System.Windows.FrameworkElement).UnregisterName(_complementaryColourBrushName);
                }
            }
        }
        #endregion

        #region Animation Control
        internal override void PrepareAnimation(System.Windows.DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            // Computing the colour at prepare time sets the key-frame value before any begin.
            SetParameters();
        }

        internal override void BeginStoryboard()
        {
            // Recomputed on begin because the control's colour may have changed since prepare.
            SetParameters();

            // If any of these is missing, no name is registered and no target is set, but the
            // storyboard is still started below.
            if (_animationStoryboard != null && _uiControl != null && _oldBrush != null)
            {
                // RegisterName throws ArgumentException for a duplicate name, so repeated begins
                // check first.
                if ((_containerControl as System.Windows.FrameworkElement).FindName(_complementaryColourBrushName) == null)
                {
                    (_containerControl as System.Windows.FrameworkElement).RegisterName(_complementaryColourBrushName, _oldBrush);
                }
                foreach (System.Windows.Media.Animation.Timeline timeLine in _animationStoryboard.Children)
                {
                    if (timeLine is System.Windows.Media.Animation.ColorAnimationUsingKeyFrames)
                    {
                        System.Windows.Media.Animation.Storyboard.SetTargetName(timeLine, _complementaryColourBrushName);
                    }
                }
            }

            // The active flag and start event come before Begin and are raised even when the
            // storyboard cannot start.
            _isActive = true;
            TriggerAnimationStartEvent();

            if (_animationStoryboard != null && _containerControl != null)
            {
                // isControllable is true so the later SkipToFill and Stop calls can control this
                // storyboard through the same container.
                _animationStoryboard.Begin(_containerControl as System.Windows.FrameworkElement, true);
            }
        }

        internal override void SkipToFill()
        {
            _isActive = false;
            if (_animationStoryboard != null && _containerControl != null)
            {
                // The name stays registered after skipping, because the filled value still targets
                // the brush.
                _animationStoryboard.SkipToFill(_containerControl as System.Windows.FrameworkElement);
            }
        }
        internal override void StopStoryboard()
        {
            _isActive = false;
            if (_animationStoryboard != null && _containerControl != null)
            {
                _animationStoryboard.Stop(_containerControl as System.Windows.FrameworkElement);
                // Restoring happens only when a stop actually took place, that is, when both the
                // storyboard and the container exist.
                RestoreControlState();
            }
        }
        
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_oldBrush != null)
            {
                // BeginAnimation on a frozen or sealed brush throws InvalidOperationException;
                // passing null removes the animation, so the brush returns to its unanimated
                // colour.
                if (!_oldBrush.IsFrozen && !_oldBrush.IsSealed)
                {
                    _oldBrush.BeginAnimation(System.Windows.Media.SolidColorBrush.ColorProperty, null);
                }
            }
            RestoreControlState();
        }
        #endregion
    }
}
