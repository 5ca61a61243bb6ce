/*
 * Shows an item only while its index, passed as the bound value, is below the count given as the
 * converter parameter. Both are parsed from ToString, so a null or non-integer input throws; with
 * parameter "3", index 2 is Visible and 3 Collapsed.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View.TreeControl
{
    public class TreeNumsToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int count = int.Parse(parameter.ToString());
            int index = int.Parse(value.ToString());
            return index < count ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
