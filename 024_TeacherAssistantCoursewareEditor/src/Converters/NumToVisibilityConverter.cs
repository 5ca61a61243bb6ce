/*
 * Converts a numeric binding value to Visibility by comparing it with the converter parameter;
 * missing or unparsable input shows the element.
 */
using System;
using System.Windows.Data;
using System.Windows;
namespace TeacherAssistant.CoursewareEditor.Converters
{
	/// <summary>
	/// 数字转可见性(Number To Visiblity)
	/// </summary>
	public class NumToVisibilityConverter :System.Windows.Data.IValueConverter
	{
		#region IValueConverter 成员

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            if (value == null) return Visibility.Visible;
            
			try
			{
				// The result is Visible only when the value is strictly greater than the
				// parameter: with parameter 3, a value of 3 collapses and 4 shows. A null
				// parameter throws here and falls into the catch.
				return (int.Parse(value.ToString()) > int.Parse(parameter.ToString())) ? Visibility.Visible :
					Visibility.Collapsed;
			}
			catch (Exception)
			{
                return Visibility.Visible;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Maps back to a bool: Visible gives true, Hidden or Collapsed gives false.
			return (Visibility)value == Visibility.Visible;
		}

		#endregion
	}
}
