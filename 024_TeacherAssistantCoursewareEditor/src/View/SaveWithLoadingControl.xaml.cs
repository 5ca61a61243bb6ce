/*
 * Draggable window whose button ends it with a true result. Setting DialogResult on a window shown
 * with ShowDialog also closes it.
 */
using System.Windows;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// SaveWithLoadingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SaveWithLoadingControl
    {
        public SaveWithLoadingControl()
        {
            InitializeComponent();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }

}
