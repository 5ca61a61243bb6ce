/*
 * Exposes a text style as notifying properties whose values all live in a FontModel created by the
 * constructor. Each setter writes to the model and announces its own property name only. For XML,
 * the font family is saved as a name string and the foreground brush as an "A,R,G,B" string.
 * Replacing TextFontModel makes every property read from and write to the new model.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using System.Xml.Serialization;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    /// <summary>
    /// 知识树文本样式
    /// </summary>
    public class TextStyleModel : ObservableObject
    {
        /// <summary>
        /// 字体model
        /// </summary>
        private FontModel _textFontModel = null;
        /// <summary>
        /// Every other property reads and writes through this model, so it must not be null when
        /// they are used.
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// 字体modle
        /// </summary>
        public FontModel TextFontModel 
        {
            get
            {
                return _textFontModel;
            }
            set
            {
                _textFontModel = value;
                Notify("TextFontModel");
            }
        }

        [XmlIgnore]
        /// <summary>
        /// 字体
        /// </summary>
        public FontFamily FontFamily
        {
            get
            {
                // Reads straight from the model; there is no fallback value here.
                return _textFontModel.FontFamily;
            }
            set
            {
                _textFontModel.FontFamily = value;
                Notify("FontFamily");
            }
        }
        [XmlElement]
        /// <summary>
        /// 字体
        /// </summary>
        public string FontFamilyString
        {
            get
            {
                // Returns the family name tagged with the IETF tag "zh-cn" if one exists,
                // otherwise the family's Source, and only if Source is null a fixed default name.
                // A family with no names at all gives an empty string.
                if (_textFontModel.FontFamily.FamilyNames.Count > 0)
                {
                    foreach (KeyValuePair<System.Windows.Markup.XmlLanguage, string> kv in _textFontModel.FontFamily.FamilyNames)
                    {
                        if (kv.Key.IetfLanguageTag == "zh-cn")
                        {
                            return kv.Value;
                        }
                    }
                    return _textFontModel.FontFamily.Source ?? "微软雅黑";
                }
                else
                {

                    return "";
                }
            }
            set
            {
                // A new FontFamily is built from the string. Only FontFamilyString is announced,
                // so bindings to FontFamily are not told of the change.
                System.Windows.Media.FontFamily fontFamily = new FontFamily(value);
                _textFontModel.FontFamily = fontFamily;
                Notify("FontFamilyString");
            }
        }

        [XmlElement]
        /// <summary>
        /// 字号
        /// </summary>
        public int FontSize
        {
            get 
            {
                // The model holds the size as an int, so fractional sizes cannot be stored here.
                return _textFontModel.FontSize;
            }
            set
            {
                _textFontModel.FontSize = value;
                Notify("FontSize");
            }
        }

        [XmlElement]
        /// <summary>
        /// 是否可以加粗
        /// </summary>
        public bool CanBold
        {
            get
            {
                return _textFontModel.CanBold;
            }
            set
            {
                _textFontModel.CanBold = value;
                Notify("CanBold");
            }
        }

        [XmlElement]
        /// <summary>
        /// 是否可以倾斜
        /// </summary>
        public bool CanItalic
        {
            get
            {
                return _textFontModel.CanItalic;
            }
            set
            {
                _textFontModel.CanItalic = value;
                Notify("CanItalic");
            }
        }

        [XmlElement]
        /// <summary>
        /// 是否可以下划线
        /// </summary>
        public bool CanUnderLine
        {
            get
            {
                return _textFontModel.CanUnderLine;
            }
            set
            {
                _textFontModel.CanUnderLine = value;
                Notify("CanUnderLine");
            }
        }

        [XmlIgnore]
        /// <summary>
        /// 文本前景色
        /// </summary>
        public SolidColorBrush FontForeground
        {
            get
            {
                return _textFontModel.FontForeground;
            }
            set
            {
                _textFontModel.FontForeground = value;
                Notify("FontForeground");
            }
        }

        [XmlElement]
        /// <summary>
        /// 文本前景色值
        /// </summary>
        public string FontForegroundValue
        {
            get
            {
                if (!(FontForeground is null))
                {
                    // Color channels are joined in A, R, G, B order; opaque red becomes
                    // "255,255,0,0".
                    return FontForeground.Color.A.ToString() + "," +
                    FontForeground.Color.R.ToString() + "," +
                    FontForeground.Color.G.ToString() + "," +
                    FontForeground.Color.B.ToString();
                }
                return string.Empty;
            }
            set
            {
                // An empty string clears the brush to null.
                if (string.IsNullOrEmpty(value))
                {
                    FontForeground = null;
                    return;
                }
                string[] colors = value.Split(',');
                // Exactly four parts are parsed as bytes; any other number of parts gives a null
                // brush. byte.Parse throws on a part that is not numeric or lies outside 0–255,
                // such as "256".
                if (colors.Length == 4)
                {
                    FontForeground = new SolidColorBrush(Color.FromArgb(byte.Parse(colors[0]), byte.Parse(colors[1]), byte.Parse(colors[2]), byte.Parse(colors[3])));
                }
                else
                {
                    FontForeground = null;
                }
            }
        }

        [XmlElement]
        /// <summary>
        /// 文本对齐方式
        /// </summary>
        public TextAlignment FontAlign
        { 
            get
            {
                return _textFontModel.FontAlign;
            }
            set
            {
                _textFontModel.FontAlign = value;
                // The alignment is also stored as its enum name, so Center is kept as "Center"
                // alongside the enum value.
                _textFontModel.FontAligns = value + string.Empty;
                Notify("FontAlign");
            }
        }

        [XmlElement]
        /// <summary>
        /// 垂直对齐方式
        /// </summary>
        public VerticalAlignment TextVerticalAlignment
        { 
            get
            {
                return _textFontModel.TextVerticalAlignment;
            }
            set
            {
                _textFontModel.TextVerticalAlignment = value;
                Notify("TextVerticalAlignment");
            }
        }

        [XmlElement]
        /// <summary>
        /// Image的字母符号
        /// </summary>
        public string TextSymble
        { 
            get
            {
                return _textFontModel.TextSymble;
            }
            set
            {
                _textFontModel.TextSymble = value;
                Notify("TextSymble");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TextStyleModel()
        {
            // The model exists from construction, so the delegating properties work immediately.
            _textFontModel = new FontModel();
        }

        #region//根据ppt数据，知识树分支提供

        /// <summary>
        /// 通知绑定
        /// </summary>
        public void UpdateBinding()
        {
            // Re-announces FontAlign so bindings such as a paragraph's two-way alignment binding
            // read the value again.
            Notify("FontAlign");
        }

        #endregion
    }
}
