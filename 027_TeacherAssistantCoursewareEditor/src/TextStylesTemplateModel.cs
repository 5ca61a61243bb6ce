/*
 * Supplies preset FontModel templates for three tabs of text-style choices. The first tab sets
 * only a font family, the second a colored border over a transparent background, and the third a
 * colored background with a transparent border. Each factory builds a new FontModel on every call,
 * so a caller can change its result without affecting other uses. ToColor turns the hex strings
 * into Colors through the WPF ColorConverter.
 */
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.Model
{
    public class TextStylesTemplateModel
    {
        /// <summary>
        /// Hex ARGB string whose first two hex digits after the # are alpha, so "#ff4f81bd" is
        /// fully opaque.
        /// </summary>
        private static readonly string BLUE = "#ff4f81bd";
        private static readonly string RED = "#ffc0504d";
        private static readonly string GREED = "#ff9bbb59";
        private static readonly string PURPLE= "ff8064a2";
        private static readonly string LIGHTBLUE= "ff4bacc6";
        private static readonly string ORANGE = "fff79646";

        /// <summary>
        /// The font is chosen by name alone, and the name is not checked here. The other FontModel
        /// properties keep whatever defaults FontModel gives them.
        /// </summary>
        public static FontModel TextFontTabFirst1()
        {
            FontModel fontModel = new FontModel()
            {
                FontFamily = new FontFamily("宋体")
            };
            return fontModel;
        }

        public static FontModel TextFontTabFirst2()
        {
            FontModel fontModel = new FontModel()
            {
                FontFamily = new FontFamily("黑体")
            };
            return fontModel;
        }

        public static FontModel TextFontTabFirst3()
        {
            FontModel fontModel = new FontModel()
            {
                FontFamily = new FontFamily("微软雅黑")
            };
            return fontModel;
        }

        public static FontModel TextFontTabFirst4()
        {
            FontModel fontModel = new FontModel()
            {
                FontFamily = new FontFamily("楷体")
            };
            return fontModel;
        }

        public static FontModel TextFontTabFirst5()
        {
            FontModel fontModel = new FontModel()
            {
                FontFamily = new FontFamily("仿宋")
            };
            return fontModel;
        }

        public static FontModel TextFontTabFirst6()
        {
            FontModel fontModel = new FontModel()
            {
                FontFamily = new FontFamily("幼圆")
            };
            return fontModel;
        }

        /// <summary>
        /// Second-tab presets pair a border color with a Transparent background, so only the
        /// outline carries the color. The six methods differ only in the border hex string.
        /// </summary>
        public static FontModel TextFontTabSecond1()
        {
            FontModel fontModel = new FontModel()
            {
               TextBorderBrush=new SolidColorBrush(ToColor("#ffcccccc")),
               TextBackgroundBrush = new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabSecond2()
        {
            FontModel fontModel = new FontModel()
            {
               TextBorderBrush=new SolidColorBrush(ToColor("#ff008800")),
               TextBackgroundBrush = new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabSecond3()
        {
            FontModel fontModel = new FontModel()
            {
               TextBorderBrush=new SolidColorBrush(ToColor("#ffcc0000")),
               TextBackgroundBrush = new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabSecond4()
        {
            FontModel fontModel = new FontModel()
            {
               TextBorderBrush=new SolidColorBrush(ToColor("#ffff6600")),
               TextBackgroundBrush = new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabSecond5()
        {
            FontModel fontModel = new FontModel()
            {
               TextBorderBrush=new SolidColorBrush(ToColor("#ff0066cc")),
               TextBackgroundBrush = new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabSecond6()
        {
            FontModel fontModel = new FontModel()
            {
               TextBorderBrush=new SolidColorBrush(ToColor("#ff800080")),
               TextBackgroundBrush = new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        /// <summary>
        /// Third-tab presets reverse the second tab: the same six hex colors fill the background
        /// while the border is Transparent. For example, TabThird1 and TabSecond1 use #ffcccccc in
        /// opposite roles.
        /// </summary>
        public static FontModel TextFontTabThird1()
        {
            FontModel fontModel = new FontModel()
            {
                TextBackgroundBrush=new SolidColorBrush(ToColor("#ffcccccc")),
                TextBorderBrush=new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabThird2()
        {
            FontModel fontModel = new FontModel()
            {
                TextBackgroundBrush=new SolidColorBrush(ToColor("#ff008800")),
                TextBorderBrush=new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabThird3()
        {
            FontModel fontModel = new FontModel()
            {
                TextBackgroundBrush=new SolidColorBrush(ToColor("#ffcc0000")),
                TextBorderBrush=new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabThird4()
        {
            FontModel fontModel = new FontModel()
            {
                TextBackgroundBrush=new SolidColorBrush(ToColor("#ffff6600")),
                TextBorderBrush=new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabThird5()
        {
            FontModel fontModel = new FontModel()
            {
                TextBackgroundBrush=new SolidColorBrush(ToColor("#ff0066cc")),
                TextBorderBrush=new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }

        public static FontModel TextFontTabThird6()
        {
            FontModel fontModel = new FontModel()
            {
                TextBackgroundBrush=new SolidColorBrush(ToColor("#ff800080")),
                TextBorderBrush=new SolidColorBrush(Colors.Transparent)
            };
            return fontModel;
        }
        /// <summary>
        /// ConvertFromString parses forms such as "#ffcc0000" (alpha ff, red cc, green 00, blue 00)
        /// as well as named colors, and it throws on a string it cannot parse. The boxed result is
        /// cast back to Color.
        /// </summary>
        public static Color ToColor(string colorName)
        {
            return (Color)ColorConverter.ConvertFromString(colorName);
        }
    }
}
