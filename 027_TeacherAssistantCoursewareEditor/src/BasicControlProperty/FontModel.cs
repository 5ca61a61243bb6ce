using System.Windows;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 字体属性：字体、字号、颜色、对齐、行距、边框与背景，以及属性面板可用的按钮
    /// </summary>
    public class FontModel : ModelObject
    {
        private FontFamily _fontFamily = new FontFamily("微软雅黑");
        private FontFamily _baseFontFamily;
        private int _fontSize = 24;
        private int _baseFontSize;
        private int _maxFontSize;
        private SolidColorBrush _fontForeground = new SolidColorBrush(Colors.Black);
        private FontWeight _fontWeight = FontWeights.Normal;
        private FontStyle _fontStyle = FontStyles.Normal;
        private TextDecorationCollection _fontDecoration = new TextDecorationCollection();
        private TextAlignment _fontAlign = TextAlignment.Left;
        private string _fontAligns = TextAlignment.Left.ToString();
        private VerticalAlignment _textVerticalAlignment = VerticalAlignment.Top;
        private SolidColorBrush _textBackgroundBrush;
        private SolidColorBrush _textBorderBrush;
        private string _textSymble;
        private int _lineHeight;
        private string _lineHeightType;
        private Thickness _paragraphHeight;
        private double _paragraphHeightText;
        private string _paragraphHeightType;
        private bool _canBold = true;
        private bool _canItalic = true;
        private bool _canUnderLine = true;
        private bool _canSubscript = true;
        private bool _canSuperior = true;
        private bool _autoChangeFamily = true;
        private bool _autoChangeFontSize = true;
        private bool _autoChangeLineHeight = true;

        public FontFamily FontFamily
        {
            get { return _fontFamily; }
            set { PushRevocation(this, _fontFamily, value, "FontFamily"); _fontFamily = value; Notify("FontFamily"); }
        }

        public FontFamily BaseFontFamily
        {
            get { return _baseFontFamily; }
            set { _baseFontFamily = value; Notify("BaseFontFamily"); }
        }

        public int FontSize
        {
            get { return _fontSize; }
            set { PushRevocation(this, _fontSize, value, "FontSize"); _fontSize = value; Notify("FontSize"); }
        }

        public int BaseFontSize
        {
            get { return _baseFontSize; }
            set { _baseFontSize = value; Notify("BaseFontSize"); }
        }

        /// <summary>
        /// 文字中的最大字号（用于计算行距）
        /// </summary>
        public int MaxFontSize
        {
            get { return _maxFontSize; }
            set { _maxFontSize = value; Notify("MaxFontSize"); }
        }

        public SolidColorBrush FontForeground
        {
            get { return _fontForeground; }
            set { PushRevocation(this, _fontForeground, value, "FontForeground"); _fontForeground = value; Notify("FontForeground"); }
        }

        public FontWeight FontWeight
        {
            get { return _fontWeight; }
            set { _fontWeight = value; Notify("FontWeight"); }
        }

        public FontStyle FontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; Notify("FontStyle"); }
        }

        public TextDecorationCollection FontDecoration
        {
            get { return _fontDecoration; }
            set { _fontDecoration = value; Notify("FontDecoration"); }
        }

        public TextAlignment FontAlign
        {
            get { return _fontAlign; }
            set { PushRevocation(this, _fontAlign, value, "FontAlign"); _fontAlign = value; Notify("FontAlign"); }
        }

        /// <summary>
        /// 对齐方式的文字形式（TextAlignment 名称）
        /// </summary>
        public string FontAligns
        {
            get { return _fontAligns; }
            set { _fontAligns = value; Notify("FontAligns"); }
        }

        public VerticalAlignment TextVerticalAlignment
        {
            get { return _textVerticalAlignment; }
            set { PushRevocation(this, _textVerticalAlignment, value, "TextVerticalAlignment"); _textVerticalAlignment = value; Notify("TextVerticalAlignment"); }
        }

        public SolidColorBrush TextBackgroundBrush
        {
            get { return _textBackgroundBrush; }
            set { _textBackgroundBrush = value; Notify("TextBackgroundBrush"); }
        }

        public SolidColorBrush TextBorderBrush
        {
            get { return _textBorderBrush; }
            set { _textBorderBrush = value; Notify("TextBorderBrush"); }
        }

        /// <summary>
        /// 项目符号
        /// </summary>
        public string TextSymble
        {
            get { return _textSymble; }
            set { _textSymble = value; Notify("TextSymble"); }
        }

        public int LineHeight
        {
            get { return _lineHeight; }
            set { _lineHeight = value; Notify("LineHeight"); }
        }

        public string LineHeightType
        {
            get { return _lineHeightType; }
            set { _lineHeightType = value; Notify("LineHeightType"); }
        }

        /// <summary>
        /// 段落间距（段落的外边距）
        /// </summary>
        public Thickness ParagraphHeight
        {
            get { return _paragraphHeight; }
            set { _paragraphHeight = value; Notify("ParagraphHeight"); }
        }

        public double ParagraphHeightText
        {
            get { return _paragraphHeightText; }
            set { _paragraphHeightText = value; Notify("ParagraphHeightText"); }
        }

        public string ParagraphHeightType
        {
            get { return _paragraphHeightType; }
            set { _paragraphHeightType = value; Notify("ParagraphHeightType"); }
        }

        public bool CanBold
        {
            get { return _canBold; }
            set { _canBold = value; Notify("CanBold"); }
        }

        public bool CanItalic
        {
            get { return _canItalic; }
            set { _canItalic = value; Notify("CanItalic"); }
        }

        public bool CanUnderLine
        {
            get { return _canUnderLine; }
            set { _canUnderLine = value; Notify("CanUnderLine"); }
        }

        public bool CanSubscript
        {
            get { return _canSubscript; }
            set { _canSubscript = value; Notify("CanSubscript"); }
        }

        public bool CanSuperior
        {
            get { return _canSuperior; }
            set { _canSuperior = value; Notify("CanSuperior"); }
        }

        /// <summary>
        /// 主题更换时是否随之改变字体
        /// </summary>
        public bool AutoChangeFamily
        {
            get { return _autoChangeFamily; }
            set { _autoChangeFamily = value; Notify("AutoChangeFamily"); }
        }

        public bool AutoChangeFontSize
        {
            get { return _autoChangeFontSize; }
            set { _autoChangeFontSize = value; Notify("AutoChangeFontSize"); }
        }

        public bool AutoChangeLineHeight
        {
            get { return _autoChangeLineHeight; }
            set { _autoChangeLineHeight = value; Notify("AutoChangeLineHeight"); }
        }

        /// <summary>
        /// 同时选中的文本框（各自的父Grid），格式命令逐个应用
        /// </summary>
        public System.Collections.Generic.List<System.Windows.Controls.Grid> rtbSelectedLst { get; set; }

        /// <summary>
        /// 当前正在设置格式的文本框
        /// </summary>
        public System.Windows.Controls.RichTextBox currentRichTextBox { get; set; }
    }
}
