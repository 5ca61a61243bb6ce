/*
 * Dialog window that shows a text message, with one button that opens the user's workspace in a
 * browser and one that cancels. Pressing the left mouse button on the element that uses the drag
 * handler moves the window.
 */
using Quanevel.Common.Controls;
using System.Windows;
using Quanevel.Common.Utility.Logger;
using System.ServiceModel.Channels;
using Quanevel.Common.Utility;
using System.ServiceModel;
using Quanevel.Common.Events;
using TeacherAssistant.Services;
using TeacherAssistant.Modules.Login;
using System.Threading.Tasks;

namespace TeacherAssistant.Controls
{  /// <summary>
    /// NoClassTipView.xaml 的交互逻辑
    /// </summary>
    public partial class NoClassTipView : TWindow
    {
        public NoClassTipView()
        {
            InitializeComponent();
        }

        public NoClassTipView(string text)
        {
            InitializeComponent();
            noClassTxt.Text = text;
        }

        /// <summary>
        /// 前往教学空间按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The browser is opened on a task started with Task.Factory.StartNew while the window
            // closes at once. Exceptions inside the task are swallowed, so a failure leaves no
            // trace here.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Proceeds when the user's WorkspaceUrl is non-empty or the current
                        // interface info's WorkspaceUrl is non-blank. The login type then picks
                        // which URL is opened, and USessionId is appended when the user's URL is
                        // used.
                        if (!string.IsNullOrEmpty(App.User.WorkspaceUrl) || !string.IsNullOrWhiteSpace(App.User.ClientCurrentInterfaceInfo.WorkspaceUrl))
                        {
                            if (UserManager.Instance.IsCountryPlantLogin)
                            {
                                LoginViewModel.OpenBrowser(App.User.WorkspaceUrl + App.User.USessionId);
                            }
                            else
                                LoginViewModel.OpenBrowser(App.User.ClientCurrentInterfaceInfo.WorkspaceUrl);
                        }
                    }
                    catch
                    {
                    }
                });

            this.Close();
        }
        #region   拖动窗口
        private void UIElement_OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button held down, which the event that calls this
            // handler ensures.
            this.DragMove();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
