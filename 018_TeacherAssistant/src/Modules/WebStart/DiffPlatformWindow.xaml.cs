/*
 * Shows one of two alternative panels depending on the constructor flag, closes when the button is
 * clicked, and lets the user drag the window by pressing the left mouse button on the hooked
 * element.
 */
using System.Windows;
using System.Windows.Input;

namespace TeacherAssistant.Modules.WebStart
{
    /// <summary>
    ///     DiffPlatformWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DiffPlatformWindow
    {
        public DiffPlatformWindow(bool IsStandard = true)
        {
            InitializeComponent();
            // True shows standard and hides special, false does the reverse, so exactly one panel
            // is visible.
            special.Visibility = IsStandard ? Visibility.Collapsed : Visibility.Visible;
            standard.Visibility = IsStandard ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ChangeUserBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
