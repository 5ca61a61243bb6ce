/*
 * Backs a list view by building its own CMyResourseViewModel as DataContext. Mouse-wheel input
 * from an inner list is re-raised on listBox. Touch boundary feedback is swallowed so panning past
 * the end does not move the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.Services;
using Quanevel.Common.Utility;
using TeacherAssistant.Modules.Login.MyCollection;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Model;
using Quanevel.Common.Network;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Login.MyCollection
{
    /// <summary>
    /// CMyResourseControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyResourseView : TUserControl
    {
        /// <summary>
        /// Assigned once in the constructor, before DataContext is set, and kept for the control's
        /// lifetime.
        /// </summary>
        private CMyResourseViewModel vm;

        public MyResourseView()
        {
            InitializeComponent();
            vm = new CMyResourseViewModel();
            DataContext = vm;
        }

        /// <summary>
        /// 当鼠标在我的收藏中滚动时找到父元素进行滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyTBookListBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // New args copy device, timestamp and delta from e and carry MouseWheelEvent rather
            // than the preview event, with sender as Source. They are raised on listBox, while e
            // stays unhandled and keeps routing.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            listBox.RaiseEvent(eventArg);
        }

        /// <summary>
        /// 阻止iPad端滑动产生回弹效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling this event suppresses the window bounce WPF applies when a manipulation
            // overruns the scroll bounds.
            e.Handled = true;
        }
    }
}
