/*
 * Property panel whose XAML bindings resolve against a new TextFontViewModel, which each instance
 * creates after loading its components.
 */
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGridMath
{
    /// <summary>
    /// MathToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class MathToolControl : UserControl
    {
        public MathToolControl()
        {
            InitializeComponent();
            DataContext = new TextFontViewModel();
        }
    }
}
