/*
 * Preview window whose constructors decide which text blocks and cancel buttons are visible, and
 * whose input handlers each queue a fixed code string through MessageQueueManage. The
 * parameterless constructor shows tbMyCourse and hides tbMyRecord, leaving the other controls as
 * the XAML sets them. The bool constructor also shows myRecord and chooses one of two button and
 * text combinations. Closing queues its code before calling Close.
 */
using System.Windows;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Beike.View
{
    /// <summary>
    /// EduxPreviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EduxPreviewWindow
    {
        public EduxPreviewWindow()
        {
            // Visibility can only be set after InitializeComponent, because the named elements are
            // created there.
            InitializeComponent();
            tbMyCourse.Visibility = Visibility.Visible;
            tbMyRecord.Visibility = Visibility.Hidden;
        }

        public EduxPreviewWindow(bool IsShare)
        {
            InitializeComponent();
            myRecord.Visibility = Visibility.Visible;
            // When true, CancelShareBtn and tbMyCourse are shown; when false, CancelCollectionBtn
            // and tbMyRecord are shown, so exactly one of each pair is visible.
            if (IsShare)
            {
                CancelShareBtn.Visibility = Visibility.Visible;
                CancelCollectionBtn.Visibility = Visibility.Hidden;
                tbMyCourse.Visibility = Visibility.Visible;
                tbMyRecord.Visibility = Visibility.Hidden;
            }
            else
            {
                CancelShareBtn.Visibility = Visibility.Hidden;
                CancelCollectionBtn.Visibility = Visibility.Visible;
                tbMyCourse.Visibility = Visibility.Hidden;
                tbMyRecord.Visibility = Visibility.Visible;
            }
        }

        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            // The code is queued first, so it is sent even though the window closes right after.
            MessageQueueManage.MessageQueue("TBBK-PC030");
            Close();
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
        }

        private void CollectBtn_Click(object sender, RoutedEventArgs e)
        {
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
    }
}
