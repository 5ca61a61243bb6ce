using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.ViewModel;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// TopControlViewMath.xaml 的交互逻辑
    /// </summary>
    public partial class TopControlViewMath : UserControl
    {
        #region 构造
        public TopControlViewMath()
        {
            InitializeComponent();

            // Each instance gets its own TopControlViewModel.
            this.DataContext = new TopControlViewModel();
        }
        #endregion

        #region 事件
        private void teachButton_Click(object sender, RoutedEventArgs e)
        {
            teachPopup.IsOpen = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            teachPopup.IsOpen = false;
        }

        private void toolButton_Click(object sender, RoutedEventArgs e)
        {
            toolPopup.IsOpen = true;
        }
        #endregion
        /// <summary>
        /// Nothing is shown when this control is not inside an EditorWindow.
        /// </summary>
        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            // Walks up the visual tree from the element the mouse entered.
            EditorWindow ew = Utils.FindVisualParent<EditorWindow>(fe);
            if (ew != null)
            {
                ew.BookStoreStatus.ShowStatus();
            }
        }
    }
}
