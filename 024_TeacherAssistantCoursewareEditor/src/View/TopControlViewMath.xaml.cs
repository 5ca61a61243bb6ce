/*
 * Code-behind of a toolbar whose DataContext is a TopControlViewModel. Buttons open and close the
 * teaching and tool pop-ups, and pointer events on shapes and on the table picker are turned into
 * the view model's commands.
 */
using System.Collections.Generic;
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

            // Every handler below casts DataContext back to TopControlViewModel, so it must keep
            // that type.
            this.DataContext = new TopControlViewModel();
        }
        #endregion

        #region 事件
        private void teachButton_Click(object sender, RoutedEventArgs e)
        {
            teachPopup.IsOpen = true;
        }

        /// <summary>
        /// Closes the teaching pop-up that teachButton_Click opens.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            teachPopup.IsOpen = false;
        }

        private void toolButton_Click(object sender, RoutedEventArgs e)
        {
            toolPopup.IsOpen = true;
        }

        // A shape of the shape pop-up hands its name to the view-model's press, release and drag commands.
        private void Shape_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((TopControlViewModel)DataContext).ShapeMouseDown.Execute(((Button)sender).Content);
        }

        private void Shape_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ((TopControlViewModel)DataContext).ShapeMouseUp.Execute(((Button)sender).Content);
        }

        private void Shape_MouseMove(object sender, MouseEventArgs e)
        {
            ((TopControlViewModel)DataContext).ShapeMouseMove.Execute(((Button)sender).Content);
        }

        /// <summary>
        /// The table picker's cells are 20 wide and high: the one clicked gives rows and columns.
        /// </summary>
        private void TableGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The list holds the row count first, then the column count. Example: a click at (45,
            // 10) gives 10/20 = 0 and 45/20 = 2, so 1 row and 3 columns.
            Point p = e.GetPosition(TableGrid);
            ((TopControlViewModel)DataContext).TableMouseDown.Execute(new List<int> { (int)(p.Y / 20) + 1, (int)(p.X / 20) + 1 });
        }
        #endregion
        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            // Walks up the visual tree to the EditorWindow that hosts this control; nothing
            // happens when there isn't one.
            EditorWindow ew = Utils.FindVisualParent<EditorWindow>(fe);
            if (ew != null)
            {
                ew.BookStoreStatus.ShowStatus();
            }
        }
    }
}
