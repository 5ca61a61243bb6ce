/*
 * Code-behind that loads the XAML layout, then sets a new TextFontViewModel as the binding source,
 * the same setup CheToolControl uses.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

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
            // Set after InitializeComponent, so a separate view model backs each instance.
            this.DataContext = new TextFontViewModel();
        }
    }
}
