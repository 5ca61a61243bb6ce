using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ValueEditor;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.CommonUtils.Win32Helper;
using TeacherAssistant.CoursewareEditor.CommonUtils.Helper;
using TeacherAssistant.CoursewareEditor.CommonUtils.Utility;

namespace TeacherAssistant.CoursewareEditor.PropertyGridMath
{
    /// <summary>
    /// PhyToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class PhyToolControl : UserControl
    {
        public PhyToolControl()
        {
            InitializeComponent();
            // Each panel gets its own TextFontViewModel, never shared. Children such as mathTool
            // inherit it as DataContext unless they set their own.
            this.DataContext = new TextFontViewModel();
        }
    }
}
