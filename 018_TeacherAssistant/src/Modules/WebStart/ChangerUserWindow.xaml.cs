/*
 * Confirmation window for switching accounts. The change button logs the current user out, makes a
 * new LoginView the application's main window and closes every other open window. Cancel only
 * closes this window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TeacherAssistant.Modules.Login;
using TeacherAssistant.Services;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Modules.WebStart
{
    /// <summary>
    /// ChangerUserWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChangerUserWindow : TWindow
    {
        public ChangerUserWindow(string userName)
        {
            // UserName is set before InitializeComponent, so it already holds its value while the
            // XAML loads; the auto-property raises no change notification.
            UserName = userName;
            InitializeComponent();
        }

        private void ChangeUserBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
                UserManager.Instance.LoginOut();
                // The logout and both UserManager flags are set before the LoginView is
                // constructed.
                UserManager.Instance.IsChangeLogin = true;
                UserManager.Instance.IsMultiPlatForm = false;
                App.Current.MainWindow.Show();
                LoginView login = new LoginView(false);
                // MainWindow is reassigned before the loop, so the old main window is no longer
                // the application's main window when it gets closed.
                App.Current.MainWindow = login;
                login.Show();
                // ToList takes a snapshot, so closing windows does not alter the sequence being
                // looped over; LoginView instances are skipped, which keeps the new login view
                // open.
                var windows = AllOpenedWindow.ToList();
                if (windows != null && windows.Count > 0)
                {
                    foreach (var window in windows)
                    {
                        if (window.GetType() == typeof(LoginView))
                        {
                            continue;
                        }
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        public string UserName { get; set; }

        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless window be moved by dragging with the left mouse button.
            DragMove();
        }
    }
}
