/*
 * Reuses the complementary-colour machinery but animates the control's brush to a chosen fill
 * colour instead of a computed complement. The colour is kept in the inherited target brush and
 * serialised as an "A,R,G,B" string. This class's own SetParameters copies that colour into the
 * captured key frame without inverting it. PrepareAnimation and BeginStoryboard are overridden so
 * that only this version runs.
 */
namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Stress
{
    /// <summary>
    /// The inherited brush field is reinterpreted here as a user-set fill colour.
    /// </summary>
    public class FillColorAnimation : ComplementaryColourAnimation, Interface.IColorAnimation
    {
        #region Fill Color
        /// <summary>
        /// 填充颜色
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Media.Brush FillColor
        {
            get
            {
                return _complementaryColourBrush;
            }
            set
            {
                // The new brush is read only when SetParameters next runs, at prepare or begin, so
                // a change during a running storyboard does not alter it.
                _complementaryColourBrush = value;
            }
        }
        /// <summary>
        /// 序列化的时候用到该属性
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public string ColorValue
        {
            get
            {
                if (_complementaryColourBrush != null)
                {
                    // Produces decimal channels in A,R,G,B order; for example, opaque red gives
                    // "255,255,0,0".
                    return (_complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color.A.ToString() + "," + (_complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color.R.ToString() + "," + (_complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color.G.ToString() + "," + (_complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color.B.ToString();
                }
                return string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // With a null brush, SetParameters skips the key-frame update, so the frame
                    // keeps its previous value.
                    _complementaryColourBrush = null;
                    return;
                }
                // byte.Parse throws FormatException for a non-numeric part and OverflowException
                // for a value above 255; for example, "255,0,128,255" gives opaque R=0, G=128,
                // B=255.
                string[] values = value.Split(',');
                if (values.Length == 4)
                {
                    _complementaryColourBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.Parse(values[0]), byte.Parse(values[1]), byte.Parse(values[2]), byte.Parse(values[3])));
                }
                else
                {
                    // Any part count other than four also clears the colour.
                    _complementaryColourBrush = null;
                }
            }
        }
        #endregion

        #region Constructor
        public FillColorAnimation()
            : base()
        {
        }
        public FillColorAnimation(System.Windows.UIElement uiControl)
            : base(uiControl)
        {
        }
        #endregion

        #region Serilize
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FillColorAnimation));
        }
        #endregion

        #region Init prop
        protected override void InitField()
        {
            base.InitField();
            _name = "填充颜色";
            // Shares the complementary-colour storyboard resource; only the value written into its
            // key frame differs.
            _storyboardName = "ComplementaryColourStoryboard";
            _aniType = AnimationLib.Enum.AnimatioanEnum.AnimationType.Stress;
            _animationStartType = AnimationLib.Enum.AnimatioanEnum.StartType.Click;
            _complementaryColourBrush = new System.Windows.Media.SolidColorBrush();
            // A different prefix keeps fill-colour names apart from complementary-colour names in
            // the same container.
            _complementaryColourBrushName = "FillColorBrush_" + System.Guid.NewGuid().ToString().Replace("-", "");
            _typeName = typeof(FillColorAnimation).ToString();

            // Marks this animation as offering a colour option, which is what FillColor and
            // ColorValue supply.
            _effectOptionType = AnimationLib.Enum.AnimatioanEnum.EffectOptionType.Color;
        }
        #endregion

        #region Set UI Control Parameter
        /// <summary>
        /// The base class's SetParameters is private and separate, and this class overrides both of
        /// its callers, so the complement calculation never runs here.
        /// </summary>
        private void SetParameters()
        {
            if (_uiControl != null && _uiControl is DesignerItem)
            {
                DesignerItem uiElement = _uiControl as DesignerItem;
                switch (uiElement.ChildTypeExtend)
                {
                    case Model.DesignerItemType.Shape:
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
            // The chosen colour is written into the key frame without any inversion; a null brush
            // leaves the frame unchanged.
            if (_complementaryColourBackgroundKeyFrame != null && _complementaryColourBrush != null)
            {
                _complementaryColourBackgroundKeyFrame.Value = (_complementaryColourBrush as System.Windows.Media.SolidColorBrush).Color;
            }
        }
        #endregion

        #region Implentment interface

        internal override void PrepareAnimation(System.Windows.DependencyObject containerControl)
        {
            // Stores the container directly instead of calling base.PrepareAnimation, so neither
            // ComplementaryColourAnimation's nor AnimationBase's prepare step runs for this class.
            this._containerControl = containerControl;
            this.SetParameters();
        }

        internal override void BeginStoryboard()
        {
            this.SetParameters();
            // The same registration rules as the base apply: the name is registered once, and the
            // storyboard still begins even if this block is skipped.
            if (_animationStoryboard != null && _uiControl != null && _oldBrush != null)
            {
                if ((_containerControl as System.Windows.FrameworkElement).FindName(_complementaryColourBrushName) == null)
                {
                    (_containerControl as System.Windows.FrameworkElement).RegisterName(_complementaryColourBrushName, _oldBrush);
                }
                foreach (System.Windows.Media.Animation.Timeline timeLine in _animationStoryboard.Children)
                {
                    if (timeLine is System.Windows.Media.Animation.ColorAnimationUsingKeyFrames)
                    {
                        System.Windows.Media.Animation.Storyboard.SetTargetName(timeLine, _complementaryColourBrushName);//要让Target为创建的画刷，而不是画刷的拥有者
                    }
                }
            }
            _isActive = true;
            TriggerAnimationStartEvent();

            if (_animationStoryboard != null && _containerControl != null)
            {
                // Begun controllable on the container, so the inherited SkipToFill, StopStoryboard
                // and RemoveStoryboard work unchanged.
                _animationStoryboard.Begin(_containerControl as System.Windows.FrameworkElement, true);
            }
        }

        #endregion
    }
}
