using System;
using System.Globalization;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.Converter
{
    /// <summary>
    /// 模型中的double（位置、大小、角度）与整数输入框之间的转换，四舍五入
    /// </summary>
    public class DoubleToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double ? (int)Math.Round((double)value) : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int ? (double)(int)value : 0d;
        }
    }
}
