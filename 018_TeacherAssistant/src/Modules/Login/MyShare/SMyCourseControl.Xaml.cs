using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.Services;
using Quanevel.Common.Utility;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Model;
using Quanevel.Common.Network;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Login.MyShare
{
    /// <summary>
    /// MyCourseControl.xaml 的交互逻辑 我的分享下的课件列表
    /// </summary>
    public partial class SMyCourseControl : TUserControl
    {
        private SMyCourseViewModel vm;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SMyCourseControl()
        {
            InitializeComponent();
            vm = new SMyCourseViewModel();
            DataContext = vm;
        }

        /// <summary>
        /// 当鼠标在我的分享中滚动时找到父元素进行滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyTBookListBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // This page raises the copy on DatalistBox, not listBox. The new args carry MouseWheel
            // instead of the preview event and start unhandled, while e itself is marked handled.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            DatalistBox.RaiseEvent(eventArg);
        }

        /// <summary>
        /// 阻止iPad端滑动产生回弹效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling boundary feedback stops the window from bouncing when a touch pan reaches
            // the scroll limit.
            e.Handled = true;
        }
    }
}
