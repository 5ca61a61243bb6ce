/*
 * Holds the text formatting of a knowledge-tree leaf: font family, size, weight, style, underline
 * and color. The WPF-typed properties are marked XmlIgnore. Each is paired with a serializable
 * string or bool property that reads and writes the same field and raises the typed property's
 * notification. That way XML round-trips keep the formatting and bound views update.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    [XmlType("KnowledgeTreeLeafContentViewModel")]
    public class KnowledgeTreeLeafContentViewModel : ObservableObject
    {
        /** 知识树叶子结点的文字信息 **/
        private FontFamily _leafTextFontFamily = new FontFamily("微软雅黑");
        /// <summary>
        /// 知识树叶子结点的文字信息 
        /// </summary>
        [XmlIgnore]
        public FontFamily LeafTextFontFamily { get { return _leafTextFontFamily; } set { _leafTextFontFamily = value; Notify("LeafTextFontFamily"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息的字体族字符串 
        /// </summary>
        public string LeafTextFontFamilyString { get { return _leafTextFontFamily.ToString(); } set { _leafTextFontFamily = new FontFamily(value); Notify("LeafTextFontFamily"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息大小 
        /// </summary>
        private double _leafTextFontSize = 16;
        /// <summary>
        /// Size is stored and serialized as it is, with 16 as default.
        /// </summary>
        public double LeafTextFontSize { get { return _leafTextFontSize; } set { _leafTextFontSize = value; Notify("LeafTextFontSize"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息粗细
        /// </summary>
        private FontWeight _leafTextFontWeight = FontWeights.Normal;
        /// <summary>
        /// Serialized through LeafTextFontWeightIsBold. Any weight other than Normal reads as true,
        /// and loading maps true to Bold and false to Normal, so SemiBold comes back as Bold.
        /// </summary>
        [XmlIgnore]
        public FontWeight LeafTextFontWeight { get { return _leafTextFontWeight; } set { _leafTextFontWeight = value; Notify("LeafTextFontWeight"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息粗细是否是Bold
        /// </summary>
        public bool LeafTextFontWeightIsBold { get { return _leafTextFontWeight != FontWeights.Normal ? true : false; } set { _leafTextFontWeight = value ? FontWeights.Bold : FontWeights.Normal; Notify("LeafTextFontWeight"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息样式
        /// </summary>
        private FontStyle _leafTextFontStyle = FontStyles.Normal; 
        /// <summary>
        /// Serialized through LeafTextFontStyleIsItalic. Any style other than Normal reads as true
        /// and loads back as Italic.
        /// </summary>
        [XmlIgnore]
        public FontStyle LeafTextFontStyle { get { return _leafTextFontStyle; } set { _leafTextFontStyle = value; Notify("LeafTextFontStyle"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息样式是否是Italic
        /// </summary>
        public bool LeafTextFontStyleIsItalic { get { return _leafTextFontStyle != FontStyles.Normal ? true : false; } set { _leafTextFontStyle = value ? FontStyles.Italic : FontStyles.Normal; Notify("LeafTextFontStyle"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息效果
        /// </summary>
        private TextDecorationCollection _leafTextDecoration = new TextDecorationCollection();
        /// <summary>
        /// Serialized through LeafTextDecorationIsUnderLine. Any non-empty set reads as true and
        /// loads back as the underline set; false loads an empty collection.
        /// </summary>
        [XmlIgnore]
        public TextDecorationCollection LeafTextDecoration { get { return _leafTextDecoration; } set { _leafTextDecoration = value; Notify("LeafTextDecoration"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息效果是否是UnderLine
        /// </summary>
        public bool LeafTextDecorationIsUnderLine { get { return (_leafTextDecoration != null && _leafTextDecoration.Count > 0) ? true : false; } set { _leafTextDecoration = value ? TextDecorations.Underline : new TextDecorationCollection(); Notify("LeafTextDecoration"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息颜色画刷
        /// </summary>
        private SolidColorBrush _leafTextColor = new SolidColorBrush(Colors.Black); 
        /// <summary>
        /// Serialized through LeafTextColorValue as a comma-separated string built and parsed by
        /// the helpers below.
        /// </summary>
        [XmlIgnore]
        public SolidColorBrush LeafTextColor { get { return _leafTextColor; } set { _leafTextColor = value; Notify("LeafTextColor"); } }
        /// <summary>
        /// 知识树叶子结点的文字信息颜色值信息
        /// </summary>
        public string LeafTextColorValue { get { return Color2ColorString(_leafTextColor.Color); } set { _leafTextColor = new SolidColorBrush(ColorString2Color(value)); Notify("LeafTextColor"); } }
        /// <summary>
        /// 构造函数
        /// </summary>
        public KnowledgeTreeLeafContentViewModel()
        { 
        }

        /// <summary>
        /// 将Color转化为用逗号分割的字符串
        /// </summary>
        /// <param name="color">Color对象</param>
        /// <returns>用逗号分割的字符串</returns>
        private string Color2ColorString(Color color)
        {
            string outColorString = "";
            // Channels go in alpha, red, green, blue order as decimal bytes, so opaque red gives
            // 255,255,0,0.
            outColorString = color.A.ToString() + "," + color.R.ToString() + "," + color.G.ToString() + "," + color.B.ToString();
            return outColorString;
        }

        /// <summary>
        /// 将用逗号分割的字符串转化为Color
        /// </summary>
        /// <param name="colorString">用逗号分割的字符串</param>
        /// <returns>Color</returns>
        private Color ColorString2Color(string colorString)
        {
            // The result is opaque black when the string does not split into exactly four parts.
            Color outColor = new Color() { A = 255, R = 0, G = 0, B = 0 };
            string[] colorValues = colorString.Split(Convert.ToChar(','));
            if (colorValues.Length == 4)
            {
                byte tmpUint = 0;
                // Each channel falls back on its own when it fails to parse as a byte: alpha to
                // 255, the others to 0. For example, 128,300,10,x gives A 128, R 0 (300 exceeds a
                // byte), G 10, B 0.
                outColor.A = byte.TryParse(colorValues[0], out tmpUint) ? tmpUint : (byte)255;
                outColor.R = byte.TryParse(colorValues[1], out tmpUint) ? tmpUint : (byte)0;
                outColor.G = byte.TryParse(colorValues[2], out tmpUint) ? tmpUint : (byte)0;
                outColor.B = byte.TryParse(colorValues[3], out tmpUint) ? tmpUint : (byte)0;
            }
            return outColor;
        }
    }
}
