/*
 * Chooses the control template for a judgement question's display mode and, as a side effect,
 * applies that mode's minimum size to the element passed as the converter parameter. The mode
 * picks an application resource key and a minimum width and height. The minimum goes to a
 * DesignerItem's arrangement model and to the inner ContentControl of a ContentControl, and an
 * undersized inner control is resized to 800 x 600 along with its host. Without a FrameworkElement
 * parameter nothing changes and null is returned.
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
    public class JudgementTemplateConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ControlTemplate template = null;
            FrameworkElement ui = parameter as FrameworkElement;

            // These defaults apply to any mode without a case below; such a mode also leaves the
            // template null.
            double minHeight = 600;
            double minWidth = 800;

            if (ui != null)
            {
                // Unboxing requires value to be a boxed JudgementDisplayMode; a null value or
                // another type throws here.
                JudgementDisplayMode mode = (JudgementDisplayMode)value;

                switch (mode)
                {
                    case JudgementDisplayMode.TitleWithOnlyText:
                        template = Application.Current.Resources["TitleWithOnlyTextJudgementTemplate"] as ControlTemplate;
                        minWidth = 400;
                        minHeight = 560;
                        break;
                    case JudgementDisplayMode.TitleWithMultiMedia:
                        template = Application.Current.Resources["TitleWithMultiMediaJudgementTemplate"] as ControlTemplate;
                        minWidth = 550;
                        minHeight = 560;
                        break;
                }

                if (ui is DesignerItem)
                {
                    (ui as DesignerItem).ItemArrangementModel.ItemMinWidth = minWidth;
                    (ui as DesignerItem).ItemArrangementModel.ItemMinHeight = minHeight;
                }

                if (ui is ContentControl && (ui as ContentControl).Content != null)
                {
                    ContentControl cc = (ui as ContentControl).Content as ContentControl;
                    if (cc != null)
                    {
                        cc.MinWidth = minWidth;
                        cc.MinHeight = minHeight;

                        // NaN (unset) sizes compare false and are kept. Because 800 x 600 covers
                        // both modes' minimums, for example 550 x 560, the reset size always meets
                        // them.
                        if (cc.Width < minWidth || cc.Height < minHeight)
                        {
                            (ui as ContentControl).Width = cc.Width = 800;
                            (ui as ContentControl).Height = cc.Height = 600;
                        }
                    }
                }
            }
            return template;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
