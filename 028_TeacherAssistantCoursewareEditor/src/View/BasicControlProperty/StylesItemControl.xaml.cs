/*
 * A WPF user control whose code-behind does nothing beyond building, at construction, the element
 * tree declared in its paired XAML.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Effects;
using Xceed.Wpf.Toolkit;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.CodeDom.Compiler;
using System.Xaml;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// Interaction logic for StylesItemControl.xaml
    /// </summary>
    public partial class StylesItemControl : UserControl
    {
        public StylesItemControl()
        {
            // InitializeComponent builds the XAML-declared elements, so it must run before any
            // named child is used.
            this.InitializeComponent();
        }

        private void styleItem_Loaded(object sender, RoutedEventArgs e)
        {


        }

        



    }
}
