/*
 * Code-behind that builds this control's XAML layout and gives it a new TextFontViewModel for its
 * bindings to use.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGridMath
{
    /// <summary>
    /// CheToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class CheToolControl : UserControl
    {
        public CheToolControl()
        {
            InitializeComponent();
            // Each instance gets its own view model, which no other control shares.
            this.DataContext = new TextFontViewModel();
        }
    }
}
