/*
 * Shows a guidance preview in its own window. The constructor builds a DaoXuePreViewModel from the
 * collected entity, the shared entity and the type string, hands it this window's browser control,
 * and sets it as the DataContext. Closing the window also disposes the browser.
 */
using System.Windows;
using System.Windows.Input;
using TeacherAssistant.Modules.Login.MyCollection;
using TeacherAssistant.Modules.Login.MyRecordPreView.DaoXue;
using TeacherAssistant.Modules.Login.MyShare;
using Quanevel.Common.Controls;
using Xilium.CefGlue;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// MyRecordDaoXuePreWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MyRecordDaoXuePreWindow : TWindow
    {
        public MyRecordDaoXuePreWindow(CMyLearnningViewModelEx CPrelearingEx, PLearningModelEx plEx,string  daoxueType)
        {
            InitializeComponent();
            var m = new DaoXuePreViewModel(CPrelearingEx, plEx,daoxueType);
            m.Browser = browser;
            this.DataContext = m;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            if (browser != null)
            {
                // The browser is disposed after Close returns, and this is the only place in the
                // class that disposes it.
                browser.Dispose();
            }
        }

        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from being dragged along when touch
            // scrolling reaches the end of the content.
            e.Handled = true;
        }

        private void browserContainer_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CefMouseEvent evt = new CefMouseEvent() { X = 0, Y = 0 };
            // Sends the page a mouse move to point (0,0) when the pointer leaves the container, so
            // the page does not keep the last position the mouse had inside it.
            browser.Browser.GetHost().SendMouseMoveEvent(evt, false);
        }
    }
}
