/*
 * Decides whether a link-related element of a designer item is shown, from the item's type and its
 * link text. A parameter of "0" shows the element when no link is set, and any other parameter
 * shows it when a link is set.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.Core.Converters
{
    /// <summary>
    /// 可视化连接转换器
    /// </summary>
    public class LinkToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // A static switch on DesignerItem hides the element for every item, before any bound
            // value is looked at.
            if (DesignerItem.DisEnabledLink)
            {
                return Visibility.Collapsed;
            }
            if (value != null && value.Length >= 2)
            {
                // UnsetValue arrives while the type binding has not resolved, and returning here
                // keeps it away from the cast below.
                if (value[0] == DependencyProperty.UnsetValue) return Visibility.Collapsed;
                DesignerItemType type = (DesignerItemType)value[0];
                // A null link becomes empty text, so null and "" both count as no link.
                string link = value[1] == null ? "" : value[1].ToString();
                switch (type)
                {
                    // None and any type not listed fall out of the switch to the Collapsed default
                    // below.
                    case DesignerItemType.None:
                        break;
                    case DesignerItemType.TextEditor:
                    case DesignerItemType.Image:
                    case DesignerItemType.Shape:
                    case DesignerItemType.PlateImage:
                    case DesignerItemType.PlateContent:
                        bool isVisibility = string.IsNullOrEmpty(link);
                        if (parameter.ToString() == "0")
                        {
                            return isVisibility ? Visibility.Visible : Visibility.Collapsed;
                        }
                        return isVisibility ? Visibility.Collapsed : Visibility.Visible;
                }

            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// One-way only: any call back throws NotImplementedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
