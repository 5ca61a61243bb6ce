/*
 * Formats DateTime bindings as two-digit month/day and 24-hour time with no year; any other value,
 * null included, shows a dash.
 */
using System;
using System.Globalization;
using MireRa.Windows.Data;

namespace TeacherAssistant.Marking.Windows.Data
{
    internal sealed class DateTimeToStringConverterExtension : ValueConverterExtension
    {
        public override object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if (value is DateTime date)
            {
                return date.ToString("MM/dd HH:mm");
            }

            return "-";
        }
    }
}
