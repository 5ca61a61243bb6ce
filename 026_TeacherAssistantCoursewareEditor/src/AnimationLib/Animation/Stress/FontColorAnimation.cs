/*
 * Animates the text color of a shape or text editor item toward one target color. On each Begin,
 * the item's RichTextBox is read, and each Run's foreground brush is stored under a generated
 * name. Then one cloned color key-frame animation is added per modifiable brush, targeting that
 * name in the container's name scope. FillColor supplies the target color and Duration the end key
 * time. Completion, Stop and removal unregister those names, and removal also clears the brush
 * animations and empties the storyboard.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Interface;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Stress
{
    /// <summary>
    /// 字体颜色动画效果类
    /// </summary>
    public class FontColorAnimation : AnimationBase, IColorAnimation
    {
        #region field
        /// <summary>
        /// Brushes collected by GetAllBrush, keyed by the name each is registered under in the
        /// container's name scope. CreateKeyFrame, RestoreControlState and RemoveStoryboard all
        /// walk it, so it has to keep the same entries from Begin until the names are unregistered.
        /// </summary>
        protected Dictionary<string, Brush> _oldBrushDic;
        private Brush _fillColor; //颜色动画插值
        private string _fontColorKeyFramesKeyName; //字体颜色动画的Key
        #endregion

        #region properties
        /// <summary>
        /// 动画持续时间
        /// </summary>
        [XmlIgnore]
        public override TimeSpan Duration
        {
            get
            {
                return base.Duration;
            }

            // Notifying KeyFrameKeyTime2 makes the KeyTime bindings created in LoadStoryboard
            // re-read the value, so a duration edit moves key frames that are already loaded.
            set
            {
                base.Duration = value;
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// 第二个关键帧的关键时间（结束位置）
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            // Exposes _duration as a KeyTime so a key frame can bind to it and land at the end of
            // the effect.
            get
            {
                return _duration;
            }
        }

        /// <summary>
        /// 动画目标颜色
        /// </summary>
        [XmlIgnore]
        public Brush FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; }
        }

        /// <summary>
        /// 为Xml序列化提供的颜色属性
        /// </summary>
        [XmlElement]
        public string ColorValue
        {
            get
            {
                // Only a SolidColorBrush can be written; any other brush type throws
                // InvalidCastException here. The output is decimal A,R,G,B, so opaque red gives
                // "255,255,0,0", and a null brush gives an empty string.
                if (_fillColor != null)
                {
                    return ((SolidColorBrush)_fillColor).Color.A.ToString() + ","
                                  + ((SolidColorBrush)_fillColor).Color.R.ToString() + ","
                                  + ((SolidColorBrush)_fillColor).Color.G.ToString() + ","
                                  + ((SolidColorBrush)_fillColor).Color.B.ToString();
                }
                else
                {
                    return String.Empty;
                }
            }

            set
            {
                // An empty or null string clears the color, which is what the getter writes for a
                // null brush, so the pair round-trips.
                if (String.IsNullOrEmpty(value))
                {
                    _fillColor = null;
                    return;
                }

                // Exactly four comma-separated parts are read in A,R,G,B order, so "255,255,0,0"
                // becomes opaque red. Any other count clears the color, and a part that is not a
                // number from 0 to 255, such as "256" or "x", makes Byte.Parse throw.
                string[] colorStrs = value.Split(new char[] { ',' });
                if (colorStrs.Length == 4)
                {
                    this._fillColor = new SolidColorBrush(Color.FromArgb(Byte.Parse(colorStrs[0]), Byte.Parse(colorStrs[1]),
                                                             Byte.Parse(colorStrs[2]), Byte.Parse(colorStrs[3])));
                }
                else
                {
                    _fillColor = null;
                }
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// 字体颜色动画构造函数
        /// </summary>
        public FontColorAnimation() : base()
        {

        }

        /// <summary>
        /// 字体颜色动画构造函数
        /// </summary>
        public FontColorAnimation(UIElement uiDepObj)
            : base(uiDepObj)
        {

        }
        #endregion

        #region override
        /// <summary>
        /// 序列化动画为xml字符串
        /// </summary>
        /// <returns></returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FontColorAnimation));
        }

        /// <summary>
        /// 初始化字段
        /// </summary>
        protected override void InitField()
        {
            // The base runs first so the values set below replace whatever defaults it assigns.
            base.InitField();

            _name = "字体颜色";
            _storyboardName = "FontColorStoryboard";
            _aniType = AnimatioanEnum.AnimationType.Stress;
            _animationStartType = AnimatioanEnum.StartType.Click;
            // A new instance starts with a solid brush, so ColorValue and CreateKeyFrame have one
            // to read before any color is chosen.
            _fillColor = new SolidColorBrush();
            _oldBrushDic = new Dictionary<string, Brush>();
            _fontColorKeyFramesKeyName = "FontColorKeyFrames";

            _typeName = typeof(FontColorAnimation).ToString();
            _effectOptionType = AnimatioanEnum.EffectOptionType.Color;
        }

        /// <summary>
        /// 加载动画故事版，这里由各个具体的动画的类自己实现
        /// </summary>
        /// <returns></returns>
        protected override void LoadStoryboard()
        {
            // After the base loads the storyboard, the first key frame of each color animation
            // child gets its KeyTime bound to KeyFrameKeyTime2, so later Duration changes move it
            // without a rebuild. Every key frame must be an EasingColorKeyFrame, or the foreach
            // cast throws.
            base.LoadStoryboard();

            if (_animationStoryboard != null)
            {
                foreach (Timeline item in _animationStoryboard.Children)
                {
                    if (item is ColorAnimationUsingKeyFrames)
                    {
                        ColorAnimationUsingKeyFrames centerPointAnimation = item as ColorAnimationUsingKeyFrames;
                        string name = centerPointAnimation.GetValue(Storyboard.NameProperty).ToString();

                        int index = -1;
                        foreach (EasingColorKeyFrame doubleKeyFrame in centerPointAnimation.KeyFrames)
                        {
                            index++;
                            //第二帧的关键时间（结束位置）绑定持续时间
                            if (index == 0)
                            {

                                Binding durationBind = new Binding();
                                durationBind.Path = new PropertyPath("KeyFrameKeyTime2");
                                durationBind.Source = this;
                                BindingOperations.SetBinding(doubleKeyFrame, ColorKeyFrame.KeyTimeProperty, durationBind);
                            }
                        }
                    }
                }
            }
        }

        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            // The generated names are removed from the container's name scope before the base
            // completion handling runs.
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }
        #endregion

        #region function
        /// <summary>
        /// 设置动画参数
        /// </summary>
        private void SetParameters()
        {
            // Only Shape and TextEditor items are handled; for any other item, or a null control,
            // the storyboard keeps the children it already has. Both cases expect a UserControl
            // whose content is a Grid with the RichTextBox as its second child, and any other
            // layout ends in an exception.
            if (_uiControl != null && _uiControl is DesignerItem)
            {
                DesignerItem designerItem = _uiControl as DesignerItem;
                switch (designerItem.ChildTypeExtend)
                {
                    //形状
                    case DesignerItemType.Shape:

                        RichTextBox shapeTextBox = (((_uiControl as DesignerItem).Content as UserControl).Content as Grid).Children[1] as RichTextBox;
                        GetAllBrush(shapeTextBox.Document);
                        CreateKeyFrame();
                        break;

                    //文本编辑器
                    case DesignerItemType.TextEditor:

                        RichTextBox richTextBox = (((_uiControl as DesignerItem).Content as UserControl).Content as Grid).Children[1] as RichTextBox;
                        GetAllBrush(richTextBox.Document);
                        CreateKeyFrame();
                        break;
                }
            }
        }

        /// <summary>
        /// 获取文档中的所有颜色画刷单元
        /// </summary>
        /// <param name="floDoc"></param>
        private void GetAllBrush(FlowDocument floDoc)
        {
            _oldBrushDic.Clear();
            // Only top-level Paragraph blocks and their direct Run inlines are visited. Runs
            // inside a Span, Bold, Hyperlink, list or table are not collected, so their color is
            // not animated.
            foreach (Block block in floDoc.Blocks)
            {
                if (block is Paragraph)
                {
                    Paragraph paragraph = block as Paragraph;

                    foreach (Inline inline in paragraph.Inlines)
                    {
                        if (inline is Run)
                        {
                            Run run = inline as Run;
                            // The key is "FontColorBrush_" plus the 32 hex digits of a new Guid
                            // with hyphens removed. That is a valid identifier for RegisterName
                            // and does not repeat across Runs. Runs that share one brush object
                            // each get their own entry.
                            _oldBrushDic.Add("FontColorBrush_" + Guid.NewGuid().ToString().Replace("-", ""), run.Foreground);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 创建动画关键帧
        /// </summary>
        private void CreateKeyFrame()
        {
            // Animations from the previous Begin are dropped, so the storyboard holds only those
            // for the brushes just collected.
            if (_animationStoryboard != null)
            {
                _animationStoryboard.Children.Clear();
            }

            foreach (KeyValuePair<string, Brush> item in _oldBrushDic)
            {
                string brushName = item.Key;
                Brush resBrush = item.Value;

                // Frozen or sealed brushes cannot be animated by the storyboard.
                if (resBrush.IsFrozen || resBrush.IsSealed)
                {
                    continue;
                }

                // The template is cloned for each brush, so each brush gets its own timeline whose
                // key frame can be changed without touching the shared resource.
                ColorAnimationUsingKeyFrames colorAnimationUsingKeyFrames = AnimatioanResourceManager.GetResource(_fontColorKeyFramesKeyName) as ColorAnimationUsingKeyFrames;
                if (colorAnimationUsingKeyFrames != null)
                {
                    colorAnimationUsingKeyFrames = colorAnimationUsingKeyFrames.Clone();

                    int index = -1;
                    foreach (EasingColorKeyFrame item1 in colorAnimationUsingKeyFrames.KeyFrames)
                    {
                        index++;
                        // Only the first key frame is changed. Its time becomes the end of the
                        // effect, and its value becomes the target color when FillColor is a
                        // SolidColorBrush; otherwise the template's color stays.
                        if (index == 0)
                        {
                            item1.KeyTime = this.KeyFrameKeyTime2; //结束时间

                            if (this.FillColor is SolidColorBrush)
                            {
                                item1.Value = ((SolidColorBrush)this.FillColor).Color; //值
                            }
                        }
                    }
                }

                if (_containerControl != null)
                {
                    // SetTargetName resolves by name when the storyboard is begun against the
                    // container, so the brush must be registered in that scope first. A name
                    // already present is left as it is.
                    if ((_containerControl as FrameworkElement).FindName(brushName) == null)
                    {
                        (_containerControl as FrameworkElement).RegisterName(brushName, resBrush);
                    }

                    Storyboard.SetTargetName(colorAnimationUsingKeyFrames, brushName);
                }

                if (_animationStoryboard != null)
                {
                    _animationStoryboard.Children.Add(colorAnimationUsingKeyFrames);
                }
            }
        }

        /// <summary>
        /// 还原画刷原来的颜色
        /// </summary>
        private void RestoreControlState()
        {
            // Only the names are removed; the dictionary keeps its entries, so RemoveStoryboard
            // can still reach the brushes afterward.
            if (_animationStoryboard != null && _containerControl != null)
            {
                foreach (KeyValuePair<string, Brush> item in _oldBrushDic)
                {
                    string brushName = item.Key;
                    Brush resBrush = item.Value;
                    if ((_containerControl as FrameworkElement).FindName(brushName) != null)
                    {
                        (_containerControl as FrameworkElement).UnregisterName(brushName);
                    }
                }
            }
        }

        /// <summary>
        /// 准备动画
        /// </summary>
        /// <param name="containerControl"></param>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        internal override void BeginStoryboard()
        {
            // The document is re-read on every Begin, so text edits made since the last run are
            // included before the storyboard starts.
            SetParameters();

            _isActive = true;
            TriggerAnimationStartEvent();

            if (_animationStoryboard != null && _containerControl != null)
            {
                // Beginning against the container with isControllable true is what lets SkipToFill
                // and Stop, which pass the same container, control this run.
                _animationStoryboard.Begin((_containerControl as FrameworkElement), true);
            }
        }

        /// <summary>
        /// 快进到动画效果结束
        /// </summary>
        internal override void SkipToFill()
        {
            //设置动画非激活
            _isActive = false;

            if (_animationStoryboard != null && _containerControl != null)
            {
                _animationStoryboard.SkipToFill((_containerControl as FrameworkElement));
            }
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        internal override void StopStoryboard()
        {
            //设置动画非激活
            _isActive = false;

            if (_animationStoryboard != null && _containerControl != null)
            {
                _animationStoryboard.Stop((_containerControl as FrameworkElement));
                RestoreControlState();
            }
        }

        /// <summary>
        /// 移除这个动画效果（恢复到原始效果）
        /// </summary>
        internal override void RemoveStoryboard()
        {
            _isActive = false;

            if (_containerControl != null)
            {
                // For each brush, the name is removed and any color animation on a modifiable
                // brush is cleared by applying a null animation, which returns the color to its
                // base value.
                foreach (KeyValuePair<string, Brush> item in _oldBrushDic)
                {
                    string brushName = item.Key;
                    Brush resBrush = item.Value;
                    if ((_containerControl as FrameworkElement).FindName(brushName) != null)
                    {
                        (_containerControl as FrameworkElement).UnregisterName(brushName);
                    }

                    if (!resBrush.IsFrozen && !resBrush.IsSealed)
                    {
                        resBrush.BeginAnimation(SolidColorBrush.ColorProperty, null);
                    }
                }
            }
            // Clearing both collections leaves nothing for a later Stop or completion to
            // unregister; the next Begin rebuilds them.
            _oldBrushDic.Clear();

            if (_animationStoryboard != null)
            {
                _animationStoryboard.Children.Clear();
            }
        }
        #endregion
    }
}
