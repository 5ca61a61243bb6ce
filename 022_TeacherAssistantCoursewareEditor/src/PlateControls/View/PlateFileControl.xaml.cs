/*
 * Code-behind for the file plate view that PlateControlFactory returns; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View
{
    /// <summary>
    /// PlateFileControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlateFileControl : UserControl
    {
        public PlateFileControl()
        {
            InitializeComponent();
        }
    }
}
