/*
 * Code-behind for an online book store list. It shows an offline overlay for network or server
 * errors, reacts to connectivity changes and new downloaders, and turns item button clicks and
 * double-clicks into start, pause, update, cancel or open-PDF actions. The constructor wraps the
 * XAML overlay in a helper, subscribes to two static events and sets a BookStoreOnlineViewModel
 * that receives this control as its DataContext. Starting, pausing and opening a book first pass
 * through CheckpowerAndShow, which returns true when the action must stop. Retry sets the status
 * to Normal and reloads the list through InitData.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.View;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.ViewModel;
using TeacherAssistant.CoursewareEditor.BookStore.Model;
using TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Data;
using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Common;
using TeacherAssistant.CoursewareEditor.BookStore.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.UIBaseLib.OfflineControl;
using TeacherAssistant.CoursewareEditor.View;
using TeacherAssistant.CoursewareEditor.ViewModel;

using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Model;
using Quanevel.Common.Controls;
namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    public partial class BookStoreOnLineControl
    {
        // 网络状态
        public enum NetServiceEnum
        {
            /// <summary>
            /// Normal is the only value the status setter does not match by name, so Normal and any
            /// undefined value fall to its default branch and hide the overlay.
            /// </summary>
            Normal = 0,
            NetError,
            ServerError
        }

        // 内部类，用于状态判断
        private class OffineHepler
        {
            /// <summary>
            /// May be null; each Show method checks it before touching the overlay.
            /// </summary>
            private OffineControl _control;

            public OffineHepler(OffineControl control)
            {
                _control = control;
            }

            public NetServiceEnum Status
            {
                set
                {
                    switch (value)
                    {
                        case NetServiceEnum.NetError:
                            ShowNetError();
                            break;
                        case NetServiceEnum.ServerError:
                            ShowServerError();
                            break;
                        default:
                            ShowNormal();
                            break;
                    }
                }
            }

            private void ShowNormal()
            {
                if (_control != null)
                {
                    _control.Visibility = Visibility.Collapsed;
                }
            }

            private void ShowNetError()
            {
                if (_control != null)
                {
                    // Both error states show the same overlay, and Visibility is assigned only
                    // when the overlay is not already visible.
                    if (_control.Visibility != Visibility.Visible)
                    {
                        _control.Visibility = Visibility.Visible;
                    }
                    // NetError switches the message inside the overlay: Visible for a network
                    // error, Collapsed for a server error.
                    _control.NetError = Visibility.Visible;
                }
            }

            private void ShowServerError()
            {
                if (_control != null)
                {
                    if (_control.Visibility != Visibility.Visible)
                    {
                        _control.Visibility = Visibility.Visible;
                    }
                    _control.NetError = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Created in the constructor after InitializeComponent, because offineControl exists only
        /// once the XAML is loaded.
        /// </summary>
        private OffineHepler offine;

        public BookStoreOnLineControl()
        {
            InitializeComponent();
            offine = new OffineHepler(offineControl);
            // Removing before adding keeps at most one copy of this instance's handler on each
            // static event. Delegate removal matches by target and method, so a fresh delegate
            // instance still removes the earlier one.
            IsNetWorking.NetConectChanged -= new Action<bool, string>(IsNetWorking_NetConectChanged);
            IsNetWorking.NetConectChanged += new Action<bool, string>(IsNetWorking_NetConectChanged);
            DownloaderManager.Instance.AddDownLoader -= new Action<SimpleDownloader>(AddDownLoader);
            DownloaderManager.Instance.AddDownLoader += new Action<SimpleDownloader>(AddDownLoader);
            offineControl.Retry += new RoutedEventHandler(ReTry);
            Loaded += new RoutedEventHandler(OnControlLoaded);
            // The view model gets this control.
            DataContext = new BookStoreOnlineViewModel(this);
        }

        /// <summary>
        /// Runs for every downloader added to the manager. Loaders whose origin is not BookStoer
        /// refresh the matching row, found by comparing the row ID with the loader's Pkid, so the
        /// list shows downloads started elsewhere.
        /// </summary>
        private void AddDownLoader(SimpleDownloader loader)
        {
            LoaderFrom from = loader.GetLoaderFrom();
            if (from != LoaderFrom.BookStoer)
            {
                var vm = DataContext as BookStoreOnlineViewModel;
                if (vm != null)
                {
                    // With no matching row nothing happens; with duplicate IDs only the first row
                    // is updated.
                    var model = vm.BookInfoOnLines.FirstOrDefault(x => x.ID == loader.Pkid);
                    if (model != null)
                    {
                        model.Update();
                    }
                }
            }
        }

        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // The handlers stay while another tab of the window is shown and are removed when the
            // host window closes.
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                // Loaded can fire more than once, so the Closed handler is removed before it is
                // added again.
                win.Closed -= new EventHandler(OnHostClosed);
                win.Closed += new EventHandler(OnHostClosed);
            }
        }

        private void OnHostClosed(object sender, EventArgs e)
        {
            // Only the two static subscriptions made in the constructor are removed here.
            IsNetWorking.NetConectChanged -= new Action<bool, string>(IsNetWorking_NetConectChanged);
            DownloaderManager.Instance.AddDownLoader -= new Action<SimpleDownloader>(AddDownLoader);
        }

        ~BookStoreOnLineControl()
        {
            // If the control is finalized, this removes the connectivity handler and the overlay's
            // Retry handler.
            IsNetWorking.NetConectChanged -= new Action<bool, string>(IsNetWorking_NetConectChanged);
            offineControl.Retry -= new RoutedEventHandler(ReTry);

        }

        /// <summary>
        /// The sender is the item container that supplies the row model, and the clicked Button
        /// comes from OriginalSource. Its CommandParameter string picks the action, and unknown
        /// strings do nothing. Each handled action writes its operator-log code after the call.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var button = e.OriginalSource as Button;
            var vm = GetSourceVideMode(sender);
            if (vm != null && button != null && button.CommandParameter != null)
            {
                switch (button.CommandParameter.ToString())
                {
                    case "Loading":
                        ToStart(vm);
                        //添加操作日志
                        CommMethod.AddOperatorLog("RJSC-BC003");
                        break;
                    case "Pause":
                        ToPause(vm);
                        //添加操作日志
                        CommMethod.AddOperatorLog("RJSC-BC004");
                        break;
                    case "Update":
                        // For Update, SaveTemplet runs before the download restarts. If it throws,
                        // a dialog says the book is in use and the download is not started.
                        try
                        {
                            //先删除老文件。防止冲突
                            BookShelfManage.Instance.SaveTemplet(vm.CourseWareId);
                        }
                        catch
                        {
                            DialogShow.Show("删除出现异常","正在使用教材，请先关闭在操作",false);
                            return;
                        }
                        ToStart(vm);
                        //添加操作日志
                        CommMethod.AddOperatorLog("RJSC-BC003");
                        break;
                    case "Cancle":
                        Cancle(vm);
                        //添加操作日志
                        CommMethod.AddOperatorLog("RJSC-BC005");
                        break;
                }
            }
        }

        // 删除数据以及数据文件
        private void DeleteBook(BookStoreOnlineModel vm)
        {
            BookShelfManage.Instance.DeleteBook(vm.CourseWareId);
        }

        // 获取ListView 的 item 的模型对象
        private BookStoreOnlineModel GetSourceVideMode(object obj)
        {
            // A ListBoxItem is a ContentControl, so item containers pass here and anything else
            // yields null.
            var item = obj as ContentControl;
            if (item == null)
            {
                return null;
            }
            return item.DataContext as BookStoreOnlineModel;
        }

        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="mEnum">产品系列枚举</param>
        /// <param name="vm">书本</param>
        /// <returns>有权限-》false；没有权限-》true</returns>
        private bool CheckpowerAndShow(ProductEnum mEnum, BookStoreOnlineModel vm)
        {
            // The result is inverted: true means stop. The privilege is the enum's integer value
            // as an invariant-culture string. If CheckPower returns false, the method returns
            // true; any exception is logged and also returns true.
            try
            {
                string privilege = ((int)mEnum).ToString(System.Globalization.CultureInfo.InvariantCulture);
                string message = "";
                if (!CommMethod.CheckPower(CoursewareEditorApp.ShowUser, privilege, CoursewareEditorApp.SystemTime,
                        vm.GradeId.ToString(), vm.VersionId.ToString(), ref message))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log.Error(e);
                return true;
            }
        }

        // 开始下载
        private void ToStart(BookStoreOnlineModel vm)
        {
            // A failed permission check leaves the downloader untouched; a null downloader is
            // skipped silently.
            if (CheckpowerAndShow(ProductEnum.DEMO, vm))
            {
                return;
            }
            var loader = vm.DownLoader;
            if (loader != null)
            {
                loader.ToStart();
            }
        }

        // 暂停
        private void ToPause(BookStoreOnlineModel vm)
        {
            // Pausing is gated by the same permission check as starting.
            if (CheckpowerAndShow(ProductEnum.DEMO, vm))
            {
                return;
            }
            var loader = vm.DownLoader;
            if (loader != null)
            {
                loader.ToPause();
            }
        }

        // 取消下载
        private void Cancle(BookStoreOnlineModel vm)
        {
            // The confirmation dialog is owned by the nearest parent Window. The downloader and
            // its file are removed only on OK and only while the row is not in the Loaded state.
            var result = DialogShow.Show("系统提示", "确认取消下载", true, Utils.FindVisualParent<Window>(this));
            if (result == MessageBoxResult.OK &&
                vm.Operate.Operate != OnLineOperateEnum.Loaded)
            {
                DownloaderManager.Instance.RomoveSimpleDownloaderAndFile(vm.DownLoader);
            }
        }

        /// <summary>
        /// Only a transition to connected is handled: the overlay is hidden and the list is
        /// reloaded.
        /// </summary>
        void IsNetWorking_NetConectChanged(bool connected, string message)
        {
            if (connected)
            {
                offine.Status = NetServiceEnum.Normal;
                // ReTry ignores its arguments, so nulls are passed.
                ReTry(null, null);
            }
        }

        /// <summary>
        /// 打开pdf
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double-click acts. Rows in the Loaded state open the PDF; every
            // other state goes to DoubleClick.
            if (e.ChangedButton == MouseButton.Left)
            {
                var item = sender as ListBoxItem;
                if (item != null)
                {
                    var bookViewMode = item.DataContext as BookStoreOnlineModel;
                    if (bookViewMode != null && bookViewMode.Operate != null)
                    {
                        if (bookViewMode.Operate.Operate == OnLineOperateEnum.Loaded)
                        {
                            var b = BookShelfManage.Instance.GetBookInfoOnShelf(bookViewMode.CourseWareId);
                            // The book must have a shelf record and its file must exist on disk.
                            // Otherwise the user is told to delete it and download again.
                            if (b != null && File.Exists(b.Path))
                            {
                                if (CheckpowerAndShow(ProductEnum.DEMO, bookViewMode))
                                {
                                    return;
                                }
                                //添加操作日志
                                CommMethod.AddOperatorLog("RJSC-BC006");
                                // The book is marked as checked before the viewer is built.
                                BookTipInfo.Instance.SetBookIsCheck(b.CourseWareId);
                                var window = Utils.FindVisualParent<Window>(this);
                                var pdf = new PdfView();
                                try
                                {
                                    // Building the view model can throw; chapters are looked up by
                                    // the shelf record's GrateId, VersionId and Subjectid.
                                    pdf.DataContext = new PdfViewViewModel(pdf, b.Path, ChapterManage.Instance.GetChapters(b.GrateId, b.VersionId, b.Subjectid));
                                }
                                catch (Exception ex)
                                {
                                    string message = ex.Message;
                                    // Only the exact corrupt-file message is shown as is; any
                                    // other exception text is replaced with a generic
                                    // initialization-failure message.
                                    if (ex.Message != "文件已经损坏，请重新下载")
                                    {
                                        message = "界面初始化失败,请重新打开";
                                    }
                                    DialogShow.Show("文件加载错误", message, false);
                                    return;
                                }
                                // The viewer opens as a dialog owned by the parent window.
                                DialogHelper.ShowDialog(window, pdf);
                                return;
                            }
                            DialogShow.Show("系统提示", "文件下载失败，请删除重新下载", false);
                            return;
                        }
                        DoubleClick(bookViewMode);
                    }
                }
            }
        }

        // 双击事件 暂停、开始下载
        private void DoubleClick(BookStoreOnlineModel bookInfo)
        {
            // By state: Loaded does nothing, Normal and Pause start only while IsConectNet is
            // true, and Loading pauses. Normal runs the permission check here and again inside
            // ToStart.
            if (bookInfo != null && bookInfo.Operate != null)
            {
                switch (bookInfo.Operate.Operate)
                {
                    case OnLineOperateEnum.Loaded:
                        break;
                    case OnLineOperateEnum.Normal:
                        //再次下载
                        if (IsNetWorking.IsConectNet)
                        {
                            if (CheckpowerAndShow(ProductEnum.DEMO, bookInfo))
                            {
                                return;
                            }

                            ToStart(bookInfo);
                        }
                        break;
                    case OnLineOperateEnum.Pause:
                        if (IsNetWorking.IsConectNet)
                        {
                            ToStart(bookInfo);
                        }
                        break;
                    case OnLineOperateEnum.Loading:
                        ToPause(bookInfo);
                        break;
                }
            }
        }

        // 重试
        private void ReTry(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as BookStoreOnlineViewModel;
            if (vm != null)
            {
                // The overlay is hidden before InitData reloads, so a new failure can show it
                // again.
                this.Status = NetServiceEnum.Normal;
                vm.InitData();
            }
        }

        /// <summary>
        /// Write-only; assigning it forwards the value to the helper, which updates the overlay.
        /// </summary>
        public NetServiceEnum Status
        {
            set
            {
                offine.Status = value;
            }
        }
    }
}
