/*
 * Maps a DisplayMode binding value to a Visibility, so the bound element shows only in Edit mode
 * and is Hidden, still keeping its layout space, in every other mode; converting back throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.Converters
{
    public class TypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is an unboxing cast, so a null value throws NullReferenceException and a value
            // that is not a DisplayMode throws InvalidCastException.
            if ((DisplayMode)value == DisplayMode.Edit)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
