/*
 * Static helpers that move text formatting between a WPF rich-text selection, a FontModel and XML.
 * CheckProperyState reads the formatting of a TextRange into FontModel flags and can copy the same
 * state onto a Run. SaveFontModel and SaveStyleModel write FontModel and StylesItemModel into
 * XElements with fixed child names. LoadFontModel and LoadStylesItemModel read those names back,
 * so any element renamed on one side must also be renamed on the other. The class holds no state,
 * so the methods can be called in any order.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Common
{
    public class Utils
    {
        #region 获取文字属性

        /// <summary>
        /// Sets the bold, italic, underline, subscript, superscript and alignment state of
        /// FontModel from the selection. When lastLineProperty is not null, bold, italic and
        /// underline are also applied to that Run. A selection with mixed values makes
        /// GetPropertyValue return DependencyProperty.UnsetValue, and each check here treats that
        /// as "off".
        /// </summary>
        public static void CheckProperyState(TextRange SelectRange, FontModel textFontModel, Run lastLineProperty)
        {
            // One string is reused for each property, and its ToString form is compared with the
            // ToString form of the known values.
            string value;
            //获取文字粗体属性
            value = SelectRange.GetPropertyValue(Block.FontWeightProperty).ToString();
            // Only Normal and unset count as not bold. Any other weight, such as SemiBold, sets
            // CanBold to true and makes the Run Bold.
            if (value == FontWeights.Normal.ToString() || value == DependencyProperty.UnsetValue.ToString())
            {
                textFontModel.CanBold = false;
                // lastLineProperty is optional. Without it, only the model flags change.
                if (lastLineProperty != null)
                {
                    lastLineProperty.FontWeight = FontWeights.Normal;
                }
            }
            else
            {
                textFontModel.CanBold = true;
                if (lastLineProperty != null)
                {
                    lastLineProperty.FontWeight = FontWeights.Bold;
                }
            }
            //获取文字斜体属性
            value = SelectRange.GetPropertyValue(Block.FontStyleProperty).ToString();
            // Italic and Oblique both fall into the else branch, so an Oblique selection gives the
            // Run Italic.
            if (value == FontStyles.Normal.ToString() || value == DependencyProperty.UnsetValue.ToString())
            {
                textFontModel.CanItalic = false;
                if (lastLineProperty != null)
                {
                    lastLineProperty.FontStyle = FontStyles.Normal;
                }
            }
            else
            {
                textFontModel.CanItalic = true;
                if (lastLineProperty != null)
                {
                    lastLineProperty.FontStyle = FontStyles.Italic;
                }
            }
            //获取文字下划线属性

            if (SelectRange.GetPropertyValue(Run.TextDecorationsProperty) is TextDecorationCollection)
            {
                // An unset (mixed) value is not a TextDecorationCollection, so it goes to the
                // outer else branch and clears underline.
                TextDecorationCollection TC = (TextDecorationCollection)SelectRange.GetPropertyValue(Run.TextDecorationsProperty);
                // Only an empty collection counts as no underline. Any other decoration, such as a
                // strikethrough, sets CanUnderLine and replaces the Run's decorations with
                // Underline.
                if (TC == null || TC.Count == 0)
                {
                    textFontModel.CanUnderLine = false;
                    if (lastLineProperty != null)
                    {
                        // Giving the Run a new empty collection removes all of its decorations.
                        lastLineProperty.TextDecorations = new TextDecorationCollection();
                    }
                }
                else
                {
                    textFontModel.CanUnderLine = true;
                    if (lastLineProperty != null)
                    {
                        lastLineProperty.TextDecorations = TextDecorations.Underline;
                    }
                }
            }
            else
            {
                textFontModel.CanUnderLine = false;
                if (lastLineProperty != null)
                {
                    lastLineProperty.TextDecorations = new TextDecorationCollection();
                }
            }

            // A Bottom baseline is read as subscript. Subscript and superscript come from the same
            // value, so at most one of them can be true, and a mixed selection sets both to false.
            value = SelectRange.GetPropertyValue(Run.BaselineAlignmentProperty).ToString();
            if (value == BaselineAlignment.Bottom.ToString())
            {
                textFontModel.CanSubscript = true;
            }
            else
            {
                textFontModel.CanSubscript = false;
            }

            value = SelectRange.GetPropertyValue(Run.BaselineAlignmentProperty).ToString();
            // A Top baseline is read as superscript. This line reads the same property again, so
            // it gets the same value as the subscript check above.
            if (value == BaselineAlignment.Top.ToString())
            {
                textFontModel.CanSuperior = true;
            }
            else
            {
                textFontModel.CanSuperior = false;
            }
            // If the selection spans paragraphs with different alignments, the value is unset and
            // not a TextAlignment, so FontAligns becomes an empty string.
            if (SelectRange.GetPropertyValue(Paragraph.TextAlignmentProperty) is TextAlignment)
            {
                textFontModel.FontAligns = ((TextAlignment)SelectRange.GetPropertyValue(Paragraph.TextAlignmentProperty)).ToString();
            }
            else
            {
                textFontModel.FontAligns = "";
            }
        }
        #endregion

        #region 保存文字样式
        /// <summary>
        /// 保存文字样式
        /// </summary>
        public static XElement SaveFontModel(FontModel fontModel)
        {
            // Every value is stored as the text of its own child element. Bools are written as
            // "true" and "false", which bool.Parse in LoadFontModel accepts.
            XElement result = new XElement("FontModels");
            result.Add(new XElement("CanBold", fontModel.CanBold));
            result.Add(new XElement("CanItalic", fontModel.CanItalic));
            result.Add(new XElement("CanUnderLine", fontModel.CanUnderLine));
            result.Add(new XElement("CanSubscript", fontModel.CanSubscript));
            result.Add(new XElement("CanSuperior", fontModel.CanSuperior));
            // The FontSize element holds BaseFontSize, and LoadFontModel writes it back into both
            // FontSize and BaseFontSize.
            result.Add(new XElement("FontSize", fontModel.BaseFontSize));
            result.Add(new XElement("MaxFontSize", fontModel.MaxFontSize));

            result.Add(new XElement("LineHeightType", fontModel.LineHeightType));
            result.Add(new XElement("LineHeight", fontModel.LineHeight));

            result.Add(new XElement("ParagraphHeightText", fontModel.ParagraphHeightText));
            result.Add(new XElement("ParagraphHeight", fontModel.ParagraphHeight));
            result.Add(new XElement("ParagraphHeightType", fontModel.ParagraphHeightType));

            result.Add(new XElement("FontFamily", fontModel.BaseFontFamily));
            result.Add(new XElement("FontWeight", fontModel.FontWeight));
            result.Add(new XElement("FontStyle", fontModel.FontStyle));
            // Only the Location of the first decoration is kept, or an empty string when there is
            // none. On load, any non-empty text restores Underline.
            result.Add(new XElement("FontDecoration", fontModel.FontDecoration.Count > 0 ? fontModel.FontDecoration[0].Location.ToString() : ""));
            // A brush is written as its string form. For a SolidColorBrush this is a colour string
            // that ColorConverter can parse again in LoadFontModel.
            result.Add(new XElement("FontForeground", fontModel.FontForeground));
            result.Add(new XElement("FontAlign", fontModel.FontAlign));
            result.Add(new XElement("FontAligns", fontModel.FontAligns));
            result.Add(new XElement("TextBorderBrush", fontModel.TextBorderBrush));
            result.Add(new XElement("TextBackgroundBrush", fontModel.TextBackgroundBrush));
            result.Add(new XElement("TextSymble", fontModel.TextSymble));
            result.Add(new XElement("TextVerticalAlignment", fontModel.TextVerticalAlignment));

            return result;
        }
        /// <summary>
        /// Writes StylesItemModel under the same element names that LoadStylesItemModel looks up.
        /// </summary>
        public static XElement SaveStyleModel(StylesItemModel stylesItemModel)
        {
            XElement result = new XElement("StylesItemModels");
            result.Add(new XElement("DOpacity", stylesItemModel.DOpacity));
            result.Add(new XElement("GridWidth", stylesItemModel.GridWidth));
            result.Add(new XElement("GridHeight", stylesItemModel.GridHeight));
            result.Add(new XElement("BorderWidth", stylesItemModel.BorderWidth));
            result.Add(new XElement("BorderHeight", stylesItemModel.BorderHeight));
            result.Add(new XElement("BorderBrush", stylesItemModel.BorderBrush));
            result.Add(new XElement("BackgroundBrush", stylesItemModel.BackgroundBrush));
            result.Add(new XElement("TextBrush", stylesItemModel.TextBrush));
            result.Add(new XElement("BorderThickness", stylesItemModel.BorderThickness));
            result.Add(new XElement("ItemText", stylesItemModel.ItemText));
            result.Add(new XElement("StyleFontFamily", stylesItemModel.StyleFontFamily));

            return result;
        }

        #endregion

        #region 加载文字样式
        /// <summary>
        /// Builds a FontModel from XML written by SaveFontModel. CanBold, CanItalic, CanUnderLine,
        /// FontSize, FontFamily, MaxFontSize, FontWeight, FontStyle, FontDecoration,
        /// FontForeground, FontAlign, FontAligns and TextVerticalAlignment must be present, because
        /// Element returns null for a missing name and reading Value from it throws. The other
        /// elements are checked for null and empty values before use.
        /// </summary>
        public static FontModel LoadFontModel(XElement fontXml)
        {
            FontModel result = new FontModel();
            result.CanBold = bool.Parse(fontXml.Element("CanBold").Value);
            result.CanItalic = bool.Parse(fontXml.Element("CanItalic").Value);
            result.CanUnderLine = bool.Parse(fontXml.Element("CanUnderLine").Value);
            // When CanSuperior or CanSubscript is missing or empty, the value set by the FontModel
            // constructor stays in place.
            if (fontXml.Element("CanSuperior") != null && !string.IsNullOrEmpty(fontXml.Element("CanSuperior").Value))
            {
                result.CanSuperior = bool.Parse(fontXml.Element("CanSuperior").Value);
            }
            if (fontXml.Element("CanSubscript") != null && !string.IsNullOrEmpty(fontXml.Element("CanSubscript").Value))
            {
                result.CanSubscript = bool.Parse(fontXml.Element("CanSubscript").Value);
            }
            //FontModel的FontSize即基础字体的大小
            int fontSizeValue = int.Parse(fontXml.Element("FontSize").Value);
            // int.Parse rejects a size with a fraction, so "12.5" throws a FormatException.
            result.FontSize = result.BaseFontSize = fontSizeValue;
            // When FontFamily is empty, the family set by the FontModel constructor is kept.
            if (!string.IsNullOrEmpty(fontXml.Element("FontFamily").Value))
            {
                result.BaseFontFamily = result.FontFamily = new FontFamily(fontXml.Element("FontFamily").Value);
            }
            result.MaxFontSize = int.Parse(fontXml.Element("MaxFontSize").Value);

            if (fontXml.Element("LineHeightType") != null && !string.IsNullOrEmpty(fontXml.Element("LineHeightType").Value))
            {
                // A stored "0" maps to the label 默认, just as a missing or empty element does. Any
                // other text, such as "1.5", is copied as it is.
                if (fontXml.Element("LineHeightType").Value == "0")
                {
                    result.LineHeightType = "默认";
                }
                else
                {
                    result.LineHeightType = fontXml.Element("LineHeightType").Value;
                }
            }
            else
            {
                result.LineHeightType = "默认";
            }
            // LineHeight is set only when the element has text, and that text must be an integer.
            if (fontXml.Element("LineHeight") != null && !string.IsNullOrEmpty(fontXml.Element("LineHeight").Value))
            {
                result.LineHeight = int.Parse(fontXml.Element("LineHeight").Value);
            }

            if (fontXml.Element("ParagraphHeightType") != null && !string.IsNullOrEmpty(fontXml.Element("ParagraphHeightType").Value))
            {
                result.ParagraphHeightType = fontXml.Element("ParagraphHeightType").Value;
            }

            // ParagraphHeightText is optional here, and it alone sets the spacing.
            if (fontXml.Element("ParagraphHeightText") != null && !string.IsNullOrEmpty(fontXml.Element("ParagraphHeightText").Value))
            {
                result.ParagraphHeightText = int.Parse(fontXml.Element("ParagraphHeightText").Value);
            }
            // The saved ParagraphHeight element is not read. The margin is rebuilt from
            // ParagraphHeightText as top spacing only, so 10 gives Thickness(0, 10, 0, 0).
            result.ParagraphHeight = new Thickness(0, result.ParagraphHeightText, 0, 0);

            // Only "Bold" and "Normal" are recognised. Any other weight name, such as "SemiBold",
            // leaves the constructor's weight unchanged.
            switch (fontXml.Element("FontWeight").Value)
            {
                case "Bold":
                    result.FontWeight = FontWeights.Bold;
                    break;
                case "Normal":
                    result.FontWeight = FontWeights.Normal;
                    break;
                default:
                    break;
            }
            // Any style name other than Italic, Normal or Oblique leaves the default style
            // unchanged.
            switch (fontXml.Element("FontStyle").Value)
            {
                case "Italic":
                    result.FontStyle = FontStyles.Italic;
                    break;
                case "Normal":
                    result.FontStyle = FontStyles.Normal;
                    break;
                case "Oblique":
                    result.FontStyle = FontStyles.Oblique;
                    break;
                default:
                    break;
            }
            // The saved decoration location is not checked. Any non-empty text restores Underline,
            // and empty text leaves the default.
            if (!string.IsNullOrEmpty(fontXml.Element("FontDecoration").Value))
            {
                result.FontDecoration = TextDecorations.Underline;
            }
            // The text must be a colour that ColorConverter can parse, such as "#FF000000".
            // Otherwise this line throws, and the load stops.
            result.FontForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(fontXml.Element("FontForeground").Value));
            // Only Left, Center, Justify and Right are mapped. Any other text keeps the default
            // alignment.
            switch (fontXml.Element("FontAlign").Value)
            {
                case "Left":
                    result.FontAlign = TextAlignment.Left;
                    break;
                case "Center":
                    result.FontAlign = TextAlignment.Center;
                    break;
                case "Justify":
                    result.FontAlign = TextAlignment.Justify;
                    break;
                case "Right":
                    result.FontAlign = TextAlignment.Right;
                    break;
                default:
                    break;
            }
            // FontAligns is copied as raw text, so the empty string that CheckProperyState stores
            // for mixed alignment comes back unchanged.
            result.FontAligns = fontXml.Element("FontAligns").Value;
            
            // Only Top, Center and Bottom are mapped. Stretch or any other text keeps the default.
            switch (fontXml.Element("TextVerticalAlignment").Value)
            {
                case "Top":
                    result.TextVerticalAlignment = VerticalAlignment.Top;
                    break;
                case "Center":
                    result.TextVerticalAlignment = VerticalAlignment.Center;
                    break;
                case "Bottom":
                    result.TextVerticalAlignment = VerticalAlignment.Bottom;
                    break;
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Every element that SaveStyleModel writes must be present, or reading Value throws. An
        /// element that is present but empty is skipped, and its constructor default is kept.
        /// </summary>
        public static StylesItemModel LoadStylesItemModel(XElement stylesXml)
        {
            StylesItemModel result = new StylesItemModel();

            if (!string.IsNullOrEmpty(stylesXml.Element("DOpacity").Value))
            {
                // Numeric values are read with double.Parse, so text that is not a number throws a
                // FormatException.
                result.DOpacity = double.Parse(stylesXml.Element("DOpacity").Value);
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("GridWidth").Value))
            {
                result.GridWidth = double.Parse(stylesXml.Element("GridWidth").Value);
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("GridHeight").Value))
            {
                result.GridHeight = double.Parse(stylesXml.Element("GridHeight").Value);
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("BorderWidth").Value))
            {
                result.BorderWidth = double.Parse(stylesXml.Element("BorderWidth").Value);
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("BorderHeight").Value))
            {
                result.BorderHeight = double.Parse(stylesXml.Element("BorderHeight").Value);
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("BorderBrush").Value))
            {
                // Each brush is rebuilt as a SolidColorBrush from the colour string that
                // SaveStyleModel wrote.
                result.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(stylesXml.Element("BorderBrush").Value));
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("BackgroundBrush").Value))
            {
                result.BackgroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(stylesXml.Element("BackgroundBrush").Value));
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("TextBrush").Value))
            {
                result.TextBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(stylesXml.Element("TextBrush").Value));
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("BorderThickness").Value))
            {
                result.BorderThickness = double.Parse(stylesXml.Element("BorderThickness").Value);
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("ItemText").Value))
            {
                result.ItemText = stylesXml.Element("ItemText").Value;
            }
            if (!string.IsNullOrEmpty(stylesXml.Element("StyleFontFamily").Value))
            {
                // The font family is rebuilt from its saved name. When the text is empty, the
                // default family stays in place.
                result.StyleFontFamily = new FontFamily(stylesXml.Element("StyleFontFamily").Value);
            }
            return result;
        }
        #endregion
    }
}
