/*
 * Code-behind for a separator control whose only work is loading its XAML layout in the
 * constructor.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// SepControl.xaml 的交互逻辑
    /// </summary>
    public partial class SepControl
    {
        #region - Construction ----------------------

        public SepControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
