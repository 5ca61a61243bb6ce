/*
 * View model for the paged list of guidance items others have shared (share type "4") under the
 * selected chapter. QueryData fetches a page through PreLearningManager, wraps each record as a
 * PLearningItem_Share and sends its drop-down choices to DropDownCommon, which either collects the
 * item or exports it as a .rar download. The Preview command opens PreviewLearningView modally,
 * and order changes, page switches and many actions send behavior-tracking codes. Network actions
 * first check App.IsOnline and show the offline notice when it is false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.NetTask;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 共享导学列表ViewModel
    /// </summary>
    public class SharedListViewModel : NavPageVMBase<PLearningItem_Share>
    {
        /// <summary>
        ///  预览
        /// </summary>
        public ICommand Preview { get; private set; }

        /// <summary>
        /// 切换到导学首页
        /// </summary>
        public DelegateCommand MyPreLearningCommand
        {
            get
            {
                // A new command is built on each read; it returns the shell to the main view's
                // first tab and sends a tracking code.
                return new DelegateCommand(() =>
                {
                    App.Shell.Select(ShellViewEnum.MainView, 0);
                    Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("KQDX-PC159");
                });
            }
        }

        /// <summary>
        /// 数据类型 4为共享导学
        /// </summary>
        public string ShareType
        {
            get { return shareType; }
            set { shareType = value; }
        }
        /// <summary>
        /// QueryData sends this value as the data type, so the list shows share type "4" unless it
        /// is set otherwise.
        /// </summary>
        private string shareType = "4";

        public SharedListViewModel()
        {
            MainItemsType = MainItemsType.SharedList;
            //初始化事件
            OrderByChangedEvent += SharedListViewModel_OrderByChangedEvent;
            //初始化命令
            Preview = new DelegateCommand<PLearningItem_Share>(obj =>
            {
                // Offline, the preview does nothing but show the offline notice.
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC132");
                    // Opened with type "1", so closing the window sends that type's tracking code;
                    // ShowDialog blocks until the window closes, and only then is the item's view
                    // count raised by one.
                    PreviewLearningView view = new PreviewLearningView(obj.GuidanceId, "1")
                    {
                        Title = obj.Title

                    };
                    view.ShowDialog();
                    obj.ViewCount += 1;
                }
                else { App.ShowUnOnlineSb(); }
            });
        }

        /// <summary>
        /// Keys "1" to "3" each send their own tracking code; a null item or any other key sends
        /// nothing.
        /// </summary>
        void SharedListViewModel_OrderByChangedEvent(IOrderByItem obj)
        {
            if (obj != null)
            {
                switch (obj.Key)
                {
                    //最新发表
                    case "1":
                        Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("KQDX-PC136");
                        break;
                    //最多收藏
                    case "2":
                        Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("KQDX-PC135");
                        break;
                    //只看图片
                    case "3":
                        Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("KQDX-PC137");
                        break;
                }
            }
        }

        #region 内部方法

        /// <summary>
        /// 收藏导学
        /// </summary>
        /// <param name="guidance">导学</param>
        /// <param name="collectionScore">评分</param>
        /// <param name="source">来源    1:从下拉 直接收藏 2:在预览界面 自己发布的导学</param>
        private void CollectGuidance(PLearningItem_Share guidance, string collectionScore, string source)
        {
            // A working tip appears on the item before the request starts; the callback below
            // replaces it with a success or failure tip.
            guidance.ShowAsyncTipsWorking("收藏中，请稍候...");

            AsyncHelper.DoAsync(
                 () => PreLearningManager.Instance.CollectGuidance(guidance, collectionScore, source),
                 e =>
                 {
                     // Result "000000" is success: the item's image flies to the tab when it has
                     // an image control, and the list is re-queried. "000002" means already
                     // collected; any other result or an error counts as a failure.
                     if (e.Error == null && e.Result == "000000")
                     {
                         guidance.ShowAsyncTipsCallback("收藏成功！", true);
                         if (guidance.ImageControl != null)
                             MainWindowSbUtility.Instance.StartSbBySize64(guidance.ImageControl, AnimationFlyEnum.Tab1);
                         QueryData();
                     }
                     else
                     {
                         if (e.Result == "000002")
                         {
                             Log.Error("您已经收藏该导学！", e.Error);
                             guidance.ShowAsyncTipsCallback("该导学已收藏过！", false);
                         }
                         else
                         {
                             Log.Error("收藏失败！", e.Error);
                             guidance.ShowAsyncTipsCallback("收藏失败!", false);
                         }
                     }
                 });
        }

        /// <summary>
        /// 下拉菜单的公用方法
        /// </summary>
        /// <param name="item"></param>
        /// <param name="res"></param>
        private void DropDownCommon(CbxMainItem item, PLearningItem_Share res)
        {
            // Key "1" collects and "2" exports; any other key is ignored.
            if (item.Key == "1")
                Collect(res);
            else if (item.Key == "2")
                ExportPreLearning(res);
        }

        /// <summary>
        /// 收藏
        /// </summary>
        /// <param name="obj"></param>
        private void Collect(PLearningItem_Share obj)
        {
            if (App.IsOnline)
            {
                MessageQueueManage.MessageQueue("KQDX-PC133");

                // The user's own shared items cannot be collected; the check compares the item's
                // owner id with the signed-in user's id.
                if (obj.UserId == App.User.UserId)
                {
                    obj.ShowAsyncTipsCallback("不能收藏自己分享的导学！", false);
                    return;
                }
                //收藏导学
                CollectGuidance(obj, "0", "1");
                // The personal list is marked for refresh as soon as the request starts, before
                // its result is known.
                RefreshManager.AddToRefresh(typeof(MyListViewModel));
            }
            else { App.ShowUnOnlineSb(); }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="pLearning"></param>
        private void ExportPreLearning(PLearningItem_Share pLearning)
        {
            if (App.IsOnline)
            {
                System.Windows.Forms.SaveFileDialog f = new System.Windows.Forms.SaveFileDialog();
                // Overwrite prompting is off because name clashes are settled by the numbering
                // loop below instead.
                f.OverwritePrompt = false;
                f.FileName = FileHelper.FilterTittleErroChar(pLearning.Title);
                f.DefaultExt = ".rar";
                f.Filter = string.Format("学习素材(*{0})|*{0}", f.DefaultExt);

                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The typed name is used only when that file does not exist. Otherwise the
                    // loop tries Title(1).rar, Title(2).rar and so on in the chosen
                    // folder until one is free.
                    int i = 1;
                    while ((System.IO.File.Exists(f.FileName)))
                    {
                        string path = System.IO.Path.GetDirectoryName(f.FileName);
                        f.FileName = System.IO.Path.Combine(path, string.Format("{0}({1})", FileHelper.FilterTittleErroChar(pLearning.Title), i) + ".rar");
                        i++;
                    }
                    // The export URL appends "&type=0" to the configured format before the
                    // guidance id fills its {0} placeholder; the saved title, path and extension
                    // all come from the final file name.
                    var downFile = new DownloadInfo()
                    {
                        Url = string.Format(AppConfig.ExportPreLearning + "&type=0", pLearning.GuidanceId),
                        Title = System.IO.Path.GetFileName(f.FileName),
                        Id = pLearning.GuidanceId,
                        FileName = f.FileName,
                        Ext = System.IO.Path.GetExtension(f.FileName),
                        User = App.User.RealName,
                        CreatedDateTime = DateTime.Now,
                        IsShowMyRecord = true
                    };
                    // Hands the download to the transport service and keeps the returned task on
                    // the item, where the handlers below follow it.
                    pLearning.DownloadNetTask = TransportService.AddToDownload(downFile);
                    pLearning.NormalText = "导出中，请稍候...";
                    pLearning.PauseText = "导出已暂停";
                    pLearning.OkText = "导出成功";
                    pLearning.ErroText = "网络异常，请稍候再试";
                    //开启提示框点击穿透
                    pLearning.IsTipsHitTest = true;
                    pLearning.SbErroShow = false;

                    pLearning.ProgressVis = Visibility.Visible;
                    pLearning.BusyPrompyVis = Visibility.Visible;
                    //禁止页面交互
                    pLearning.RaisePropertyChanged(r => r.IsNotHitTest);
                    // Each handler goes through the dispatcher so the item's bound properties
                    // change on the UI thread. Completion hides only the progress bar, while
                    // cancelling hides both the bar and the busy prompt.
                    pLearning.DownloadNetTask.Completed += (s) =>
                    {
                        //任务下载完毕
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            pLearning.ProgressVis = Visibility.Collapsed;
                        }));
                    };
                    pLearning.DownloadNetTask.StateChanged += (t, s) =>
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { pLearning.ProgressState = s; }));
                    };
                    pLearning.DownloadNetTask.Canceled += (t) =>
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            pLearning.ProgressVis = Visibility.Collapsed;
                            pLearning.BusyPrompyVis = Visibility.Collapsed;
                        }));
                    };
                    // The current state is read once, since StateChanged only reports changes made
                    // after the handler was attached.
                    pLearning.ProgressState = pLearning.DownloadNetTask.State;
                }
            }
            else { App.ShowUnOnlineSb(); }
        }
        #endregion

        /// <summary>
        /// 查询数据
        /// </summary>
        public override void QueryData()
        {

            if (App.IsOnline)
            {
                // Requests the selected chapter's items with the share type, "1", the order key
                // and the current page index and size.
                DoAsyncWithBusy(() => PreLearningManager.Instance.GetMyGuidance(SelectedChapter.ChapterId, ShareType, "1", OrderByItem.Key, PageIndex, PageSize),
                     (e) =>
                     {
                         if (e.Error == null)
                         {
                             // A fresh collection replaces the old one rather than being filled in
                             // place; each item is created with "7" and wired to DropDownCommon
                             // for its menu.
                             var collection = new System.Collections.ObjectModel.ObservableCollection<PLearningItem_Share>();
                             PLearningItem_Share model;
                             for (int i = 0; i < e.Result.DataList.Count; i++)
                             {
                                 model = new PLearningItem_Share(e.Result.DataList[i], "7");
                                 model.ItemAction = DropDownCommon;
                                 collection.Add(model);
                             }
                             CurrentObjectList = collection;
                             // The total is the server's record count, not the page size: 45
                             // records at page size 20 gives TotalCount 45.
                             this.TotalCount = e.Result.PageInfo.RecordCount;
                         }
                         else
                         {
                             // On error the list is emptied and the failure is logged.
                             CurrentObjectList.Clear();
                             Log.Warn("获取共享导学失败！", e.Error);
                         }
                     });
            }
            else
            {
                // Offline, no request is made and the page shows as empty with a zero count and no
                // timeout state.
                IsTimeout = false;
                IsEmpty = true;
                TotalCount = 0;
                CurrentObjectList.Clear();
            }
        }

        public void RefreshView(object o)
        {
            // The argument is ignored; this just reloads the current page.
            QueryData();
        }

        /// <summary>
        /// Left empty, so loading or unloading the page does no work here.
        /// </summary>
        protected override void Load(object sender, RoutedEventArgs e)
        {

        }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Switching to this page only sends a tracking code.
        /// </summary>
        public override void PageSwitch()
        {
            //用户行为埋点
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("KQDX-PC134");
        }
    }
}
