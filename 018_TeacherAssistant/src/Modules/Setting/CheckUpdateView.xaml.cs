/*
 * A settings panel that looks for a newer version each time it becomes visible and shows one of
 * three panels: checking, no update, or update needed. When it is shown, the check runs through
 * AsyncHelper.DoAsync, and the panels change in the completion callback. When it is hidden,
 * cancellation is requested on the token source from the latest check. The button opens the update
 * window for UpdateService.newVersion and then raises Alarm.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Update;

namespace TeacherAssistant.Modules.Setting
{
    /// <summary>
    /// CheckUpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateView : UserControl
    {
        /// <summary>
        /// Replaced on every show, so a hide can only cancel the most recent check.
        /// </summary>
        private CancellationTokenSource Token;
        public CheckUpdateView()
        {
            InitializeComponent();

            // The storyboard starts once at construction, whether or not the control is visible
            // yet.
            Storyboard s= this.FindResource("UpdateStoryboard") as Storyboard;
            s.Begin();
        }

        private void root_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs ex)
        {
            // NewValue holds the new IsVisible value, so true means the control has just been
            // shown.
            if ((bool)ex.NewValue)
            {
                CheckState.Visibility = Visibility.Visible;
                //检查是否包含新版本
                Token = AsyncHelper.DoAsync<NewVersionJson>(r => UpdateService.GetNewVersion(), e =>
                {
                    // When the check fails, none of the panels changes, so the checking panel
                    // stays visible.
                    if (e.Error == null)
                    {
                        // A null result means there is no newer version.
                        if (e.Result != null)
                        {
                            NoUpdate.Visibility = Visibility.Collapsed;
                            CheckState.Visibility = Visibility.Collapsed;
                            NeedUpdate.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            CheckState.Visibility = Visibility.Collapsed;
                            NeedUpdate.Visibility = Visibility.Collapsed;
                            NoUpdate.Visibility = Visibility.Visible;
                        }
                    }

                });
            }
            else
            {
                // Only cancels when a check has been started and is not already cancelled.
                if (Token != null && !Token.IsCancellationRequested)
                    Token.Cancel();
            }
        }

        public event EventHandler Alarm;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Runs the lookup again if no version is cached; the next line returns quietly if
            // newVersion is still null.
            if (UpdateService.newVersion == null) UpdateService.GetNewVersion();

            if (UpdateService.newVersion == null) return;
            // The callback always returns true, and the main window is passed as the owner.
            UpdateService.ShowUpdateWindow(UpdateService.newVersion, () => {
                return true;
            }, Application.Current.MainWindow);
            if (Alarm != null)
            {
                // The sender is a boxed true, and the event fires only after ShowUpdateWindow
                // returns.
                Alarm(true, e);
            }
        }
    }
}
