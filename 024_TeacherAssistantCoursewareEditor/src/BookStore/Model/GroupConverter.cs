/*
 * WPF value converter that maps an integer to its group of four by integer division (0–3 give 0, 9
 * gives 2); converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    class GroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value / 4;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        } 
    }

}
