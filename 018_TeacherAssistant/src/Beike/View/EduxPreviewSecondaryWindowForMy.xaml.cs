/*
 * Code-behind for a resource preview window. It keeps the left grid at a 4:3 width-to-height
 * shape, and it sends a fixed code string through MessageQueueManage.MessageQueue when the window
 * closes and when several controls are clicked. It hands preview opening and closing to the View
 * of its EduxViewModel data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls.ResourceIcon;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Beike.View {
    /// <summary>
    /// 辅助窗体（我的资源预览）
    ///  如果您想修改界面时，可以复制EduxPreviewSecondaryHomeWindowBase界面并修改。
    ///  不能直接修改，会导致使用这个界面的都被修改。
    /// </summary>
    public partial class EduxPreviewSecondaryWindowForMy {

        public EduxPreviewSecondaryWindowForMy() {
            InitializeComponent();
            // 加载最后的行为日志
            Closed += EduxPreviewSecondaryWindowForMy_Closed;
        }

        private void leftGrid_SizeChanged(object sender, SizeChangedEventArgs e) {
            // Height is three quarters of the width, so width 400 gives height 300. The check
            // skips the write when the height already matches, and a zero width is ignored.
            double height = (e.NewSize.Width) * 0.75;
            if (e.NewSize.Width > 0 && height != e.NewSize.Height) {
                leftGrid.Height = (e.NewSize.Width) * 0.75;
            }
        }
         private void EduxPreviewSecondaryWindowForMy_Closed(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC030");
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e) {
        }

        private void CollectBtn_Click(object sender, RoutedEventArgs e) {
            MessageQueueManage.MessageQueue("TBBK-PC056");
        }

        private void EditOnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC028");
        }

        private void BtnShare_OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC029");
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Both preview methods read View from the current DataContext each time, so they
            // follow a change of data context.
            var data = DataContext as TeacherAssistant.Beike.ViewModel.EduxViewModel;
            Model.EduxViewBase view = data.View;
            view.Preview();
        }
        public void ClosePreview() {
            var data = DataContext as TeacherAssistant.Beike.ViewModel.EduxViewModel;
            Model.EduxViewBase view = data.View;
            view.ClosePreview();
        }
    }
}
