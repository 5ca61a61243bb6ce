/*
 * Maps a matching-line question's display mode to one of sixteen named control templates and
 * applies that layout's minimum size to the element given as the converter parameter. Horizontal
 * layouts need a height of 720 and a width that grows with the number of parts, narrower when the
 * outer items are media. Vertical layouts need a width of 980 and a height of 530 for two rows or
 * 680 for three. The minimum is stored on a DesignerItem's arrangement model and on the inner
 * ContentControl, and a too-small inner control is enlarged together with its host. A parameter
 * that is null or not a FrameworkElement yields null and has no side effects.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.Core;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.Converter
{
    public class LineItemTemplateConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ControlTemplate template = null;
            FrameworkElement ui = parameter as FrameworkElement;

            // This is the fallback for a mode with no case: a minimum of 800 x 600 and a null
            // template.
            double minHeight = 600;
            double minWidth = 800;

            if (ui != null)
            {
                // Unboxing throws if value is null or is not a boxed LineItemDisplayMode.
                LineItemDisplayMode mode = (LineItemDisplayMode)value;

                switch (mode)
                {
                    // Two-part horizontal layouts are 590 wide by 720 high, except media at both
                    // ends, which needs only 470 of width.
                    case LineItemDisplayMode.HTextToText:
                        template = Application.Current.Resources["TextToTextHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 590;
                        break;
                    case LineItemDisplayMode.HTextToMedia:
                        template = Application.Current.Resources["TextToMediaHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 590;
                        break;
                    case LineItemDisplayMode.HMediaToText:
                        template = Application.Current.Resources["MediaToTextHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 590;
                        break;
                    case LineItemDisplayMode.HMediaToMedia:
                        template = Application.Current.Resources["MediaToMediaHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 470;
                        break;
                    // Three-part horizontal layouts need 860 of width when text is at both ends
                    // and 700 when media is.
                    case LineItemDisplayMode.HTextToTextToText:
                        template = Application.Current.Resources["TextToTextToTextHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 860;
                        break;
                    case LineItemDisplayMode.HTextToMediaToText:
                        template = Application.Current.Resources["TextToMediaToTextHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 860;
                        break;
                    case LineItemDisplayMode.HMediaToTextToMedia:
                        template = Application.Current.Resources["MediaToTextToMediaHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 700;
                        break;
                    case LineItemDisplayMode.HMediaToMediaToMedia:
                        template = Application.Current.Resources["MediaToMediaToMediaHorizontalTemplate"] as ControlTemplate;
                        minHeight = 720;
                        minWidth = 700;
                        break;
                    // All four two-row vertical layouts share 980 x 530.
                    case LineItemDisplayMode.VTextToText:
                        template = Application.Current.Resources["TextToTextVerticalTemplate"] as ControlTemplate;
                        minHeight = 530;
                        minWidth = 980;
                        break;
                    case LineItemDisplayMode.VTextToMedia:
                        template = Application.Current.Resources["TextToMediaVerticalTemplate"] as ControlTemplate;
                        minHeight = 530;
                        minWidth = 980;
                        break;
                    case LineItemDisplayMode.VMediaToText:
                        template = Application.Current.Resources["MediaToTextVerticalTemplate"] as ControlTemplate;
                        minHeight = 530;
                        minWidth = 980;
                        break;
                    case LineItemDisplayMode.VMediaToMedia:
                        template = Application.Current.Resources["MediaToMediaVerticalTemplate"] as ControlTemplate;
                        minHeight = 530;
                        minWidth = 980;
                        break;
                    // All four three-row vertical layouts share 980 x 680.
                    case LineItemDisplayMode.VTextToTextToText:
                        template = Application.Current.Resources["TextToTextToTextVerticalTemplate"] as ControlTemplate;
                        minHeight = 680;
                        minWidth = 980;
                        break;
                    case LineItemDisplayMode.VTextToMediaToText:
                        template = Application.Current.Resources["TextToMediaToTextVerticalTemplate"] as ControlTemplate;
                        minHeight = 680;
                        minWidth = 980;
                        break;
                    case LineItemDisplayMode.VMediaToTextToMedia:
                        template = Application.Current.Resources["MediaToTextToMediaVerticalTemplate"] as ControlTemplate;
                        minHeight = 680;
                        minWidth = 980;
                        break;
                    case LineItemDisplayMode.VMediaToMediaToMedia:
                        template = Application.Current.Resources["MediaToMediaToMediaVerticalTemplate"] as ControlTemplate;
                        minHeight = 680;
                        minWidth = 980;
                        break;
                }

                // This applies to any DesignerItem, independently of the ContentControl step
                // below.
                if (ui is DesignerItem)
                {
                    (ui as DesignerItem).ItemArrangementModel.ItemMinWidth = minWidth;
                    (ui as DesignerItem).ItemArrangementModel.ItemMinHeight = minHeight;
                }

                if (ui is ContentControl && (ui as ContentControl).Content != null)
                {
                    // Only content that is itself a ContentControl gets the minimum; other content
                    // is left untouched.
                    ContentControl cc = (ui as ContentControl).Content as ContentControl;
                    if (cc != null)
                    {
                        // For example, HTextToText has a minimum of 590 x 720. An inner control at
                        // 800 x 600 fails the height test, so both controls become 800 x 720.
                        cc.MinWidth = minWidth;
                        cc.MinHeight = minHeight;

                        // The reset size is 800 x 600, or the minimum where that is larger, for
                        // example 980 x 680 in vertical three-row modes.
                        if (cc.Width < minWidth || cc.Height < minHeight)
                        {
                            (ui as ContentControl).Width = cc.Width = Math.Max(800, minWidth);
                            (ui as ContentControl).Height = cc.Height = Math.Max(600, minHeight);
                        }
                    }
                }
            }
            return template;
        }

        /// <summary>
        /// Conversion back is not supported, so a binding using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
