/*
 * Hosts the text font property editor and creates its own TextFontViewModel as DataContext. Its
 * input handlers set the AutoChange flags on the view model's FontModelValueModel when the user
 * clicks the font family or line height, or confirms a font size with Enter or by leaving the
 * field. The link button either adds a link to the text being edited or opens the link window for
 * the whole item.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

#endregion

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class TextFontControl : UserControl
    {
        public TextFontControl()
        {
            InitializeComponent();
            // Created here, so anything that later replaces DataContext must also be a
            // TextFontViewModel for the handlers to have an effect.
            this.DataContext = new TextFontViewModel();
        }

        /// <summary>
        /// A tunneling preview event, so the flag is set before the font family control itself
        /// handles the click.
        /// </summary>
        private void fontFamily_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as TextFontViewModel).FontModelValueModel.AutoChangeFamily = true;

        }

        private void intergerUpdown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var vm = this.DataContext as TextFontViewModel;
                if (vm != null)
                {
                    vm.FontModelValueModel.AutoChangeFontSize = true;
                }
            }
        }

        /// <summary>
        /// Leaving the field counts as confirming the size, the same as the Enter key path.
        /// </summary>
        private void IntergerUpdown_OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var vm = this.DataContext as TextFontViewModel;
            if (vm != null)
            {
                vm.FontModelValueModel.AutoChangeFontSize = true;
            }
        }

        private void InfoControl_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void InfoControl_OnLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void LineHeightType_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as TextFontViewModel).FontModelValueModel.AutoChangeLineHeight = true;
        }

        public void InitIntegerCourse(Courseware course)
        {
            intergerUpdown.Course = course;
        }

        private void TextLinkTogBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TextFontViewModel curVM = this.DataContext as TextFontViewModel;
            Core.DesignerItem curDesignerItem = curVM.designerItem;
            // While the item's text is being edited, the link goes onto the rich text box;
            // otherwise the item's current link is handed to the window, which reports back
            // through the item's AddLink.
            if (curDesignerItem.IsEditing)
            {
                BasicElements.BasicControl.BasicRichTextBox curRichTextBox =
                    curVM.richTextBox as BasicElements.BasicControl.BasicRichTextBox;
                curRichTextBox.AddLink(); ;
            }
            else
            {
                string link = curDesignerItem.Link;
                // The window opener is a static delegate on DesignerCanvas; when it is not set,
                // the click does nothing.
                if (Core.DesignerCanvas.OpenLinkWindow != null)
                    Core.DesignerCanvas.OpenLinkWindow(this, link, curDesignerItem.AddLink);

            }
        }
    }
}
