/*
 * Remark editor that writes one operation log entry when it loses focus after its text changed. A
 * focus loss with no edit logs nothing.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.ViewModel;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// RemarkControl.xaml 的交互逻辑
    /// </summary>
    public partial class RemarkControl
    {
        public RemarkControl()
        {
            InitializeComponent();
        }
        private bool isTextChange;
        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (isTextChange)
            {
                CommMethod.AddOperatorLog("KJBJ-BC035");
            }
            // The flag is reset on every focus loss, so each edit session logs at most once.
            isTextChange = false;
        }

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            isTextChange = true;
        }
    }
}
