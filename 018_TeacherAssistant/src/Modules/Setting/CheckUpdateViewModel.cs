/*
 * View model for a standalone check-update window that starts the version check as soon as it is
 * constructed. If a newer version is found, the callback closes this window through its Window
 * member and opens the update window. If not, it shows a latest-version message and the no-update
 * button. The Visibility and message properties raise PropertyChanged for binding. CloseCom
 * requests cancellation of the check and closes the window, while UpdateCom closes it and opens
 * the update window directly. Window must already be set when the check's callback runs, because
 * the callback closes it.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Update;

namespace TeacherAssistant.Modules.Setting
{
    public class CheckUpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays collapsed until a successful check finds no newer version.
        /// </summary>
        private Visibility _btnNoUpdate = Visibility.Collapsed;
        public Visibility BtnNoUpdate
        {
            get { return _btnNoUpdate; }
            set
            {
                _btnNoUpdate = value;
                RaisePropertyChanged("BtnNoUpdate");
            }
        }

         /// <summary>
         /// Starts visible, so the checking state shows from construction until a check succeeds.
         /// </summary>
         private Visibility _CheckState = Visibility.Visible;
        public Visibility CheckState
        {
            get { return _CheckState; }
            set
            {
                _CheckState = value;
                RaisePropertyChanged("CheckState");
            }
        }

        /// <summary>
        /// Assigned by the constructor's check and cancelled in onCloseCom.
        /// </summary>
        private CancellationTokenSource Token;
        /// <summary>
        /// 下载可见
        /// </summary>
        private Visibility _btnUpdate = Visibility.Collapsed;
        /// <summary>
        /// 下载可见
        /// </summary>
        public Visibility BtnUpdate
        {
            get { return _btnUpdate; }
            set
            {
                _btnUpdate = value;
                RaisePropertyChanged("BtnUpdate");
            }
        }

        /// <summary>
        /// Read from UpdateService on every get, and no change notification is ever raised for it.
        /// </summary>
        public string Version
        {
            get { return UpdateService.Version; }
        }

        /// <summary>
        /// Stays as the checking text unless the check succeeds with no newer version.
        /// </summary>
        private string _UpdateMsg = "正在检查更新...";
        public string UpdateMsg
        {
            get { return _UpdateMsg; }
            set
            {
                _UpdateMsg = value;
                // Uses the lambda overload, which names the property through an expression instead
                // of a string.
                this.RaisePropertyChanged(r => r.UpdateMsg);
            }
        }


        public CheckUpdateViewModel()
        {
            CloseCom = new DelegateCommand(onCloseCom);
            UpdateCom = new DelegateCommand(onUpdateCom);

            #region 开线程检查新版本
            // The commands are created before the check starts, so they are already in place when
            // the view binds.
            Token = AsyncHelper.DoAsync<NewVersionJson>(r => UpdateService.GetNewVersion(), e =>
            {
                // When the check fails, nothing changes: CheckState stays visible and UpdateMsg
                // keeps the checking text.
                if (e.Error == null)
                {
                    CheckState = Visibility.Collapsed;
                    if (e.Result != null)
                    {
                        // Closes this window first, then shows the update window for the version
                        // that was found, owned by the main window.
                        Window.Close();
                        UpdateService.ShowUpdateWindow(e.Result, () =>
                        {
                            return true;
                        }, Application.Current.MainWindow);
                    }
                    else
                    {
                        UpdateMsg = "当前版本是最新版本！";
                        BtnNoUpdate = Visibility.Visible;
                    }
                }
            });
            #endregion
        }

        /// <summary>
        /// Uses the ShowUpdateWindow overload that takes no version object.
        /// </summary>
        private void onUpdateCom()
        {
            Window.Close();

            UpdateService.ShowUpdateWindow(() =>
            {
                return true;
            }, Application.Current.MainWindow);
        }
        private ICommand _CloseCom;
        public ICommand CloseCom
        {
            get { return _CloseCom; }
            set { _CloseCom = value; }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void onCloseCom()
        {
            // Requests cancellation of the constructor's check before closing the window.
            if (!Token.IsCancellationRequested) Token.Cancel();
            Window.Close();
        }

        private ICommand _UpdateCom;

        public ICommand UpdateCom
        {
            get { return _UpdateCom; }
            set { _UpdateCom = value; }
        }

    }
}
