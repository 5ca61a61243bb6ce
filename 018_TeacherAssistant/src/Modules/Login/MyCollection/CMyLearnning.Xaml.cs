/*
 * Code-behind that sets a new CMyLearnningViewModel as DataContext, passes preview wheel input on
 * to listBox as a MouseWheel event and swallows touch boundary feedback from the scroll viewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quanevel.Common.Controls;
using Quanevel.Common.Model;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Modules.Login.MyCollection
{
    /// <summary>
    /// MyLearnning.xaml 的交互逻辑
    /// </summary>
    public partial class MyLearnning : TUserControl
    {
        private CMyLearnningViewModel vm;

        public MyLearnning()
        {
            InitializeComponent();
            vm = new CMyLearnningViewModel();
            DataContext = vm;
        }

        /// <summary>
        /// 当鼠标在我的收藏中滚动时找到父元素进行滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyTBookListBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // The copy keeps the device, timestamp and delta, but it is tagged with the bubbling
            // MouseWheelEvent and uses sender as Source. Raising it on listBox lets its handlers
            // scroll it. e is not marked handled, so the original preview event still continues on
            // its own route.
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
            // Marking the feedback handled stops WPF from shifting the window when a touch pan
            // reaches a scroll limit.
            e.Handled = true;
        }
    }
}
