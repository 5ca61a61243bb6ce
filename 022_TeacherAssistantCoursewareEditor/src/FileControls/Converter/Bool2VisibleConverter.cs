/*
 * Turns a bound boolean into Visible or Collapsed, so a false value hides the element and frees
 * its layout space; converting back is refused.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls.Converter
{
	/// <summary>
	/// 布尔类型到可见性类型转换器
	/// </summary>
	public class Bool2VisibleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null or non-boolean value throws at the cast.
			return (bool)value ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
