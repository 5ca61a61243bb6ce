using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace TeacherAssistant.Common.Converter
{
    /// <summary>
    /// A file path or address to a Uri (image sources of the tool list).
    /// </summary>
    public class PathToUriConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            if (string.IsNullOrEmpty(path)) return null;
            return Uri.TryCreate(path, UriKind.Absolute, out var uri) ? uri : new Uri(Path.GetFullPath(path));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as Uri)?.IsFile == true ? ((Uri)value).LocalPath : value?.ToString();
        }
    }

    /// <summary>
    /// A courseware's miniature (thumbnail) path to an image the view can show; none when the file is missing.
    /// </summary>
    public class CoursewareMiniatureConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            if (string.IsNullOrEmpty(path) || (!path.Contains("://") && !File.Exists(path))) return null;
            return new PathToUriConverter().Convert(path, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A date (or its text) shown as yyyy-MM-dd.
    /// </summary>
    public class ConvertYyyyMMdd : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime date) return date.ToString("yyyy-MM-dd");
            return DateTime.TryParse(value as string, out date) ? date.ToString("yyyy-MM-dd") : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.TryParse(value as string, out var date) ? date : value;
        }
    }
}
