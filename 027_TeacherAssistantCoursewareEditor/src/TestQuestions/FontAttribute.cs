/*
 * Holds the font family name, size and colour used to style one text part of a choice question,
 * and raises PropertyChanged on each change so bound views update. The colour is kept as a WPF
 * Color, and FontColorString is its text form for XML: FontColor is marked XmlIgnore, so only the
 * string is written and read back.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Model.TestQuestions
{
    /// <summary>
    /// 选择题字体属性
    /// </summary>
    public class FontAttribute : INotifyPropertyChanged
    {
        private string _fontType = "";
        /// <summary>
        /// 字体
        /// </summary>
        public string FontType
        {
            get { return _fontType; }
            set
            {
                // Equal values return early, so no change event fires when a binding writes back
                // the same text.
                if (_fontType != value)
                {
                    _fontType = value;
                    NotifyPropertyChanged("FontType");
                }
            }
        }

        private int _fontSize;
        /// <summary>
        /// 字号
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                if (_fontSize != value)
                {
                    _fontSize = value;
                    NotifyPropertyChanged("FontSize");
                }
            }
        }

        private Color _fontColor = Colors.Black;
        /// <summary>
        /// 颜色
        /// </summary>
        [XmlIgnore]
        public Color FontColor
        {
            get { return _fontColor; }
            set
            {
                if (_fontColor != value)
                {
                    _fontColor = value;
                    NotifyPropertyChanged("FontColor");
                }
            }            
        }

        /// <summary>
        /// The getter gives the Color's hex text, e.g. Colors.Black gives "#FF000000". The setter
        /// skips null or empty input, which keeps the current colour. Otherwise it parses the text
        /// with ColorConverter and assigns through FontColor, so the change is raised.
        /// </summary>
        public string FontColorString
        {
            get
            {
                return FontColor.ToString();
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    FontColor = (Color)ColorConverter.ConvertFromString(value);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates the event args only when a handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
