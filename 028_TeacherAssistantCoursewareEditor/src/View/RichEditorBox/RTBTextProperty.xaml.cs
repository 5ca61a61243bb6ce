/*
 * Property panel for rich-text boxes that passes the courseware to its embedded text-style control
 * when it is constructed.
 */
using System.Windows.Controls;
using ScreenColorPicker;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.RichEditorBox
{
    /// <summary>
    /// RTBTextProperty.xaml 的交互逻辑
    /// </summary>
    public partial class RTBTextProperty : UserControl
    {
        public RTBTextProperty(Courseware course)
        {
            this.InitializeComponent();
            // Must come after InitializeComponent, which creates TextStylesControl.
            this.TextStylesControl.SetCourseware(course);
        }
    }
}
