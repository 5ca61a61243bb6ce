using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 图形和线条的预设样式（与TextStylesTemplateModel一样每次新建FontModel）：
    /// TextBackgroundBrush为填充色，TextBorderBrush为边框（线条）色，FontForeground为文字色。
    /// 七种颜色依次为蓝、红、绿、紫、浅蓝、橙、灰。
    /// </summary>
    public class SharpStylesTemplateModel
    {
        private static readonly string[] COLORS = { "#ff4f81bd", "#ffc0504d", "#ff9bbb59", "#ff8064a2", "#ff4bacc6", "#fff79646", "#ff7f7f7f" };
        private static readonly string[] DARK_COLORS = { "#ff385d8a", "#ff8c3836", "#ff71893f", "#ff5c4776", "#ff357d91", "#ffb66d31", "#ff595959" };

        private static SolidColorBrush ToBrush(string color)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }

        /// <summary>
        /// 实心：颜色填充、深色边框、白字
        /// </summary>
        private static FontModel Filled(int index)
        {
            return new FontModel
            {
                TextBackgroundBrush = ToBrush(COLORS[index]),
                TextBorderBrush = ToBrush(DARK_COLORS[index]),
                FontForeground = new SolidColorBrush(Colors.White)
            };
        }

        /// <summary>
        /// 空心：白色填充、颜色边框、同色文字
        /// </summary>
        private static FontModel Outlined(int index)
        {
            return new FontModel
            {
                TextBackgroundBrush = new SolidColorBrush(Colors.White),
                TextBorderBrush = ToBrush(COLORS[index]),
                FontForeground = ToBrush(COLORS[index])
            };
        }

        private static FontModel Line(string color)
        {
            return new FontModel { TextBorderBrush = ToBrush(color) };
        }

        public static FontModel InitTemplate1() { return Filled(0); }
        public static FontModel InitTemplate2() { return Filled(1); }
        public static FontModel InitTemplate3() { return Filled(2); }
        public static FontModel InitTemplate4() { return Filled(3); }
        public static FontModel InitTemplate5() { return Filled(4); }
        public static FontModel InitTemplate6() { return Filled(5); }
        public static FontModel InitTemplate7() { return Filled(6); }

        public static FontModel InitDwonTemplate1() { return Outlined(0); }
        public static FontModel InitDwonTemplate2() { return Outlined(1); }
        public static FontModel InitDwonTemplate3() { return Outlined(2); }
        public static FontModel InitDwonTemplate4() { return Outlined(3); }
        public static FontModel InitDwonTemplate5() { return Outlined(4); }
        public static FontModel InitDwonTemplate6() { return Outlined(5); }
        public static FontModel InitDwonTemplate7() { return Outlined(6); }

        public static FontModel InitLineTemplate1() { return Line(COLORS[0]); }
        public static FontModel InitLineTemplate2() { return Line(COLORS[1]); }
        public static FontModel InitLineTemplate3() { return Line(COLORS[2]); }
        public static FontModel InitLineTemplate4() { return Line(COLORS[3]); }
        public static FontModel InitLineTemplate5() { return Line(COLORS[4]); }
        public static FontModel InitLineTemplate6() { return Line(COLORS[5]); }
        public static FontModel InitLineTemplate7() { return Line(COLORS[6]); }

        public static FontModel InitLineDwonTemplate1() { return Line(DARK_COLORS[0]); }
        public static FontModel InitLineDwonTemplate2() { return Line(DARK_COLORS[1]); }
        public static FontModel InitLineDwonTemplate3() { return Line(DARK_COLORS[2]); }
        public static FontModel InitLineDwonTemplate4() { return Line(DARK_COLORS[3]); }
        public static FontModel InitLineDwonTemplate5() { return Line(DARK_COLORS[4]); }
        public static FontModel InitLineDwonTemplate6() { return Line(DARK_COLORS[5]); }
        public static FontModel InitLineDwonTemplate7() { return Line(DARK_COLORS[6]); }
    }
}
