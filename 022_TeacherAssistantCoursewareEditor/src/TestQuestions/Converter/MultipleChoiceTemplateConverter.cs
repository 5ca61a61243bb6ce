/*
 * Picks the control template for a multiple-choice question from its display mode and imposes that
 * layout's minimum size on the element passed as the converter parameter. Only the "few" variants
 * set their own minimum: 420 x 690, 600 x 630 or 665 x 725. The "more" variants keep the 800 x 600
 * default. The minimum is written to a DesignerItem's arrangement model and to an inner
 * ContentControl, and an undersized inner control is resized together with its host. Without a
 * FrameworkElement parameter the method changes nothing and returns null.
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
    public class MultipleChoiceTemplateConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ControlTemplate template = null;
            FrameworkElement ui = parameter as FrameworkElement;

            // This default minimum is used by every "more" mode and by any unlisted mode; an
            // unlisted mode also gets a null template.
            double minHeight = 600;
            double minWidth = 800;

            if (ui != null)
            {
                // Unboxing throws if value is null or is not a boxed MultipleChoiceDisplayMode.
                MultipleChoiceDisplayMode mode = (MultipleChoiceDisplayMode)value;

                switch (mode)
                {
                    // Example: the minimum here is 420 x 690. An inner control at 800 x 600 is
                    // below that height, so both controls become 800 x 690.
                    case MultipleChoiceDisplayMode.OnlyTextWithFew:
                        template = Application.Current.Resources["OnlyTextWithFewMultipleTemplate"] as ControlTemplate;
                        minWidth = 420;
                        minHeight = 690;
                        break;
                    case MultipleChoiceDisplayMode.OnlyTextWithMore:
                        template = Application.Current.Resources["OnlyTextWithMoreMultipleTemplate"] as ControlTemplate;
                        break;
                    case MultipleChoiceDisplayMode.TitleMediaWithFew:
                        template = Application.Current.Resources["TitleMediaWithFewMultipleTemplate"] as ControlTemplate;
                        minWidth = 600;
                        minHeight = 630;
                        break;
                    case MultipleChoiceDisplayMode.TitleMediaWithMore:
                        template = Application.Current.Resources["TitleMediaWithMoreMultipleTemplate"] as ControlTemplate;
                        break;
                    // The option-media and both-media "few" layouts share a minimum of 665 x 725.
                    case MultipleChoiceDisplayMode.OptionMediaWithFew:
                        template = Application.Current.Resources["OptionMediaWithFewMultipleTemplate"] as ControlTemplate;
                        minWidth = 665;
                        minHeight = 725;
                        break;
                    case MultipleChoiceDisplayMode.OptionMediaWithMore:
                        template = Application.Current.Resources["OptionMediaWithMoreMultipleTemplate"] as ControlTemplate;
                        break;
                    case MultipleChoiceDisplayMode.BothMediaWithFew:
                        template = Application.Current.Resources["BothMediaWithFewMultipleTemplate"] as ControlTemplate;
                        minWidth = 665;
                        minHeight = 725;
                        break;
                    case MultipleChoiceDisplayMode.BothMediaWithMore:
                        template = Application.Current.Resources["BothMediaWithMoreMultipleTemplate"] as ControlTemplate;
                        break;

                }

                // This runs for any DesignerItem, whether or not its content qualifies for the
                // step below.
                if (ui is DesignerItem)
                {
                    (ui as DesignerItem).ItemArrangementModel.ItemMinWidth = minWidth;
                    (ui as DesignerItem).ItemArrangementModel.ItemMinHeight = minHeight;
                }

                if (ui is ContentControl && (ui as ContentControl).Content != null)
                {
                    // Content that is not a ContentControl gets no minimum and no resize.
                    ContentControl cc = (ui as ContentControl).Content as ContentControl;
                    if (cc != null)
                    {
                        cc.MinWidth = minWidth;
                        cc.MinHeight = minHeight;

                        // If the inner control is below the minimum in either direction, both
                        // controls are reset to a width of 800 and a height of 600 or the minimum
                        // height, whichever is larger. An unset, NaN size never triggers this.
                        if (cc.Width < minWidth || cc.Height < minHeight)
                        {
                            (ui as ContentControl).Width = cc.Width = 800;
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
