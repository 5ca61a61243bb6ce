/*
 * Selects the single-choice question template for a display mode and enforces the layout's minimum
 * size on the FrameworkElement supplied as the converter parameter. Modes ending in "Few" carry
 * specific minimums, while modes ending in "More" fall back to 800 x 600. The minimum is stored on
 * a DesignerItem's arrangement model and on the ContentControl held as content, growing that
 * control and its host when either is smaller. A missing or non-FrameworkElement parameter returns
 * null without any changes.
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
    public class SingleChoiceTemplateConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ControlTemplate template = null;
            FrameworkElement ui = parameter as FrameworkElement;

            // The "More" modes and any mode without a case keep these values; an uncased mode also
            // returns a null template.
            double minHeight = 600;
            double minWidth = 800;

            if (ui != null)
            {
                // A null value or a value that is not a SingleChoiceDisplayMode throws on this
                // unboxing.
                SingleChoiceDisplayMode mode = (SingleChoiceDisplayMode)value;

                switch (mode)
                {
                    case SingleChoiceDisplayMode.OnlyTextWithFew:
                        template = Application.Current.Resources["OnlyTextWithFewSingleTemplate"] as ControlTemplate;
                        minWidth = 420;
                        minHeight = 690;
                        break;
                    case SingleChoiceDisplayMode.OnlyTextWithMore:
                        template = Application.Current.Resources["OnlyTextWithMoreSingleTemplate"] as ControlTemplate;
                        break;
                    // Example: the minimum here is 600 x 630. An inner control at 500 x 700 is too
                    // narrow, so both controls become 800 x 630.
                    case SingleChoiceDisplayMode.TitleMediaWithFew:
                        template = Application.Current.Resources["TitleMediaWithFewSingleTemplate"] as ControlTemplate;
                        minWidth = 600;
                        minHeight = 630;
                        break;
                    case SingleChoiceDisplayMode.TitleMediaWithMore:
                        template = Application.Current.Resources["TitleMediaWithMoreSingleTemplate"] as ControlTemplate;
                        break;
                    case SingleChoiceDisplayMode.OptionMediaWithFew:
                        template = Application.Current.Resources["OptionMediaWithFewSingleTemplate"] as ControlTemplate;
                        minWidth = 665;
                        minHeight = 725;
                        break;
                    case SingleChoiceDisplayMode.OptionMediaWithMore:
                        template = Application.Current.Resources["OptionMediaWithMoreSingleTemplate"] as ControlTemplate;
                        break;
                    // The "Few" layouts with option media or with both kinds of media share a
                    // minimum of 665 x 725.
                    case SingleChoiceDisplayMode.BothMediaWithFew:
                        template = Application.Current.Resources["BothMediaWithFewSingleTemplate"] as ControlTemplate;
                        minWidth = 665;
                        minHeight = 725;
                        break;
                    case SingleChoiceDisplayMode.BothMediaWithMore:
                        template = Application.Current.Resources["BothMediaWithMoreSingleTemplate"] as ControlTemplate;
                        break;

                }

                // A DesignerItem receives the minimum even when its content is not a
                // ContentControl.
                if (ui is DesignerItem)
                {
                    (ui as DesignerItem).ItemArrangementModel.ItemMinWidth = minWidth;
                    (ui as DesignerItem).ItemArrangementModel.ItemMinHeight = minHeight;
                }

                if (ui is ContentControl && (ui as ContentControl).Content != null)
                {
                    ContentControl cc = (ui as ContentControl).Content as ContentControl;
                    // Only ContentControl content is constrained; any other content is left as is.
                    if (cc != null)
                    {
                        cc.MinWidth = minWidth;
                        cc.MinHeight = minHeight;

                        // Either dimension below the minimum resets both controls to a width of 800
                        // and a height of 600 or the minimum height, whichever is larger;
                        // NaN (unset) sizes compare false and are kept.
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
