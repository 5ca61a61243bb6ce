/*
 * Code-behind for a gallery property panel whose radio buttons set the display mode and alignment
 * on the GalleryCtrlViewModel held in the control's DataContext.
 */
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// GalleryStyleTemplateControl.xaml 的交互逻辑
    /// </summary>
    public partial class GalleryStyleTemplateControl : UserControl
    {
       

        /// <summary>
        /// Yields null whenever the DataContext is unset or is not a GalleryCtrlViewModel.
        /// </summary>
        GalleryCtrlViewModel VM
        {
            get
            {
                return DataContext as GalleryCtrlViewModel;
            }
        }
        public GalleryStyleTemplateControl()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The mode is saved before the switch so the list is cleared only on a real change,
            // for example from Text to Image.
            TeachingTemplateEnum.TemplateType v = VM.DisplayMode;
            RadioButton r = sender as RadioButton;
            // Radio names other than the three cases leave the mode as it was, so nothing is
            // cleared.
            switch (r.Name)
            {
                case "text":
                    VM.DisplayMode = TeachingTemplateEnum.TemplateType.Text;
                    break;
                case "image":
                    VM.DisplayMode = TeachingTemplateEnum.TemplateType.Image;
                    break;
                case "textimage":
                    VM.DisplayMode = TeachingTemplateEnum.TemplateType.TextImage;
                    break;
            }
            if (v != VM.DisplayMode )
            {
                VM.ClearList();
            }
        }
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            RadioButton r = sender as RadioButton;
            // The button's Tag is passed to SetAlignment as a string.
            VM.SetAlignment(r.Tag.ToString());
        }

    }
}
