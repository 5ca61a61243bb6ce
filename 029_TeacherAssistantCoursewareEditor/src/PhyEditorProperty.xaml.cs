using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.FormulaEditor.Utils;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGridMath
{
    /// <summary>
    /// PhyEditorProperty.xaml 的交互逻辑
    /// </summary>
    public partial class PhyEditorProperty : UserControl
    {
        /// <summary>
        /// Hosts the 物理 tool, arrangement and animation tabs for a formula element; the
        /// courseware passed in is handed to the 物理 tool so it works against the open
        /// lesson.
        /// </summary>
        public PhyEditorProperty(Courseware Course)
        {
            InitializeComponent();
            // Must follow InitializeComponent, since MathToolControl is only created from the XAML
            // there.
            this.MathToolControl.mathTool.Course = Course;
            // Registered after InitializeComponent so the tab control and its headers already
            // exist.
            TabControlHelper.RegisterClick(this.RTBPropertyTabControl);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
           
        }
    }
}
