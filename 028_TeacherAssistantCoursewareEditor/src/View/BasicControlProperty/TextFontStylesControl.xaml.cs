/*
 * Builds the text font styles panel with its view model and nested style template view model, and
 * passes the courseware on to the colour and opacity editors.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

#endregion

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class TextFontStylesControl : UserControl
    {
        public TextFontStylesControl()
        {
            InitializeComponent();
            TextFontStylesViewModel viewModel = new TextFontStylesViewModel();
            // Read after InitializeComponent so the StylesItemType set in XAML is used; setting
            // styleControl's DataContext then fires its StyleTemplate_DataContextChanged, which
            // builds the style pages.
            viewModel.StylesTemplateVM = new StyleTemplateViewModel(styleControl.StylesItemType);
            styleControl.DataContext = viewModel.StylesTemplateVM;
            this.DataContext = viewModel;
        }

        public void SetCourseware(Courseware course)
        {
            selectedColor.Course = course;
            OpacityInteger.Course = course;
        }
    }
}
