using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Login.MyShare
{
    /// <summary>
    /// 我的分享下的资源、导学、习题列表：as SMyCourseControl, the wheel is handed on to the list and a touch
    /// pan stops without bouncing at the scroll limit.
    /// </summary>
    public class SMyListControl : TUserControl
    {
        protected void MyTBookListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            ((UIElement)sender).RaiseEvent(eventArg);
        }

        protected void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
