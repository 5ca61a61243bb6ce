/*
 * Lists resources that teachers have shared for the selected chapter and lets the user preview,
 * download or collect them. The list is filtered by sharing area, type and format, and can be
 * sorted. QueryData runs the paged server query in the background through DoAsyncWithBusy, then
 * replaces CurrentObjectList and TotalCount. Picking a sharing area goes back to page 1 and
 * queries again. Downloading and collecting both register the item on the server, then create or
 * reuse a local my-resource entry and put the file there. For Office files they also build an XPS
 * copy in advance, then queue a refresh of MyResourcesViewModel.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Services;
using Quanevel.Common.Authorization;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.PreResource.InnerView
{
    /// <summary>
    /// 共享资源
    /// </summary>
    public class ShareResourcesViewModel : ResourcesListViewModelBase<ShareResFile>
    {

        #region Fields

        /// <summary>
        /// Options for the sharing-area picker, rebuilt by RefreshResArea; the chosen entry's Key
        /// is sent to GetShareResource.
        /// </summary>
        private ObservableCollection<KeyNameItem> _ResAreaList;
        /// <summary>
        /// Current sharing area; QueryData passes its Key as the area argument, so it must not be
        /// null when a query runs.
        /// </summary>
        private KeyNameItem _SelectedResArea;
        #endregion

        public ObservableCollection<KeyNameItem> ResAreaList
        {
            get { return _ResAreaList; }
            // Change notification is raised only when a different collection instance is assigned.
            set { if (_ResAreaList != value) { _ResAreaList = value; RaisePropertyChanged("ResAreaList"); } }
        }


        public KeyNameItem SelectedResArea
        {
            get
            {
                return _SelectedResArea;
            }

            set
            {
                // _SelectedResArea赋值前就要判断是否选中的章节，否则查询当前资源类型结果为空
                _SelectedResArea = value;
                // QueryData reads SelectedChapter.ChapterId, so with no chapter the setter only
                // stores the new area and does not query.
                if (SelectedChapter != null)
                {
                    // Moves back to page 1 before the query, so a new area always starts on its
                    // first page.
                    NotFireToSetPageIndex(1);
                    QueryData();
                }
                RaisePropertyChanged("SelectedResArea");
            }
        }

        public DelegateCommand<ShareResFile> Preview { get; private set; }

        /// <summary>
        /// Each read of this property posts the statistics message and builds a new command, which
        /// switches the shell to the ShareResource view at index 0.
        /// </summary>
        public DelegateCommand GetResourcesCommand
        {
            get
            {
                MessageQueueManage.MessageQueue("JCZY-PC120");//统计：点击分享本课资源
                return new DelegateCommand(() => { App.Shell.Select(ShellViewEnum.ShareResource, 0); });
            }
        }

        public ShareResourcesViewModel()
        {
            MainItemsType = MainItemsType.ShareResource;
            // Fills the area list before commands are created; the default area is set through the
            // backing field, so construction never runs the setter's query.
            RefreshResArea();
            InitCommandAndEvent();
        }

        // 行资源菜单事件
        private void DropDownCommon(CbxMainItem item, ShareResFile res)
        {
            // The key comes from the row menu item that was picked; any key other than "1" or "2"
            // does nothing.
            if (item.Key == "1") // 收藏
            {
                MessageQueueManage.MessageQueue("JCZY-PC064");//统计：收藏资源
                ActionToCollectResource(res);
            }
            else if (item.Key == "2") // 下载
            {
                // Passing true lets the fly-to-tab animation run once the collection succeeds; the
                // preview dialog's download uses the one-argument overload, which passes false.
                OnDownLoaded(res,true);
            }
        }

        // 刷新资源范围
        private void RefreshResArea()
        {
            // The "7" entry is listed first, so it becomes the default area.
            ResAreaList = new ObservableCollection<KeyNameItem>
            {
                new KeyNameItem{Key="7",Name="所有老师"},
                new KeyNameItem{Key="0",Name="我的分享"}
            };
            // Written through the field to skip the setter's query, then notified explicitly so
            // the bound picker shows the default.
            _SelectedResArea = ResAreaList.FirstOrDefault();
            RaisePropertyChanged("SelectedResArea");
        }
        
        // 下载资源
        private void OnDownLoaded(ShareResFile rf)
        {
            // One-argument form whose signature fits DelegateCommand<ShareResFile>, used by the
            // preview dialog's download button.
            OnDownLoaded(rf, false);
        }
        private void OnDownLoaded(ShareResFile rf,bool beginStoryboard)
        {
            // When offline, the offline hint is shown and the method returns before any save
            // dialog opens.
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            MessageQueueManage.MessageQueue("JCZY-PC121");//统计：共享资源下载
            // Captured now so the async callbacks use the chapter selected when the download
            // began, even if the selection changes later.
            TeachingChapter sChapter = SelectedChapter;
            var dialog = new SaveFileDialog
            {
                FileName = FileHelper.FilterTittleErroChar(rf.Title),
                Filter = rf.FileExt + "|*." + rf.FileExt
            };
            var result = dialog.ShowDialog();
            // ShowDialog returns bool?; null or false means the user cancelled, and nothing
            // further happens.
            if (result ?? false)
            {
                // 如果资源id为空则是新收藏资源，并且收藏中心表中增加一条记录，如果不为空则说明资源已经收藏过，并不需要更新收藏表
                bool isNewCollect = true;
                string cType = "1";
                // Downloading your own share does not count as a new collection, and the server
                // call gets type "0" instead of "1".
                if (rf.CreatorId == App.User.UserId)
                {
                    isNewCollect = false;
                    cType = "0";
                }
                // The action passed to ActionToDownload raises the local download count and
                // reports the download to the server in the background.
                rf.ActionToDownload(sChapter, dialog.FileName, "0",()=>
                {
                    rf.DownCount += 1;
                    AsyncHelper.DoAsync(() =>
                    {
                        return PreResourceManager.Instance.CollectionResDown(sChapter.ChapterId, sChapter.ChapterName, rf.SharedId, rf.CreatorName, cType);
                    }, e =>
                    {
                        if (e.Error == null)
                        {
                            // "000001" and "000002" mean no new collection; any other result is
                            // taken as the id of the new my-resource record and stored in
                            // CourseIdForMy.
                            if (e.Result != "000001" && e.Result != "000002") // 此判断为了兼容老师端旧版本行为
                            {
                                if (isNewCollect)
                                {
                                    rf.CollectedCount += 1;
                                    // Keeps the count shown on the first row-menu entry in step
                                    // with CollectedCount.
                                    rf.CbxSource[0].AppendValue = rf.CollectedCount.ToString();
                                    rf.IsCollected = true;
                                    if (beginStoryboard&&rf.ImageControl != null) MainWindowSbUtility.Instance.StartSbBySize64(rf.ImageControl, AnimationFlyEnum.Tab1);
                                    rf.CourseIdForMy = e.Result;

                                    string fileFullPath = "";
                                    // CheckRes returns "0" when this user has no local entry for
                                    // the id; otherwise the returned existing path becomes the
                                    // target.
                                    string strExist = Quanevel.Common.ManageMyResource.MyResourceManager.CheckRes(rf.CourseIdForMy, App.User.UserId);
                                    if (strExist == "0")
                                    {
                                        // shareResMyClone is the same object as rf, so rf's own
                                        // CourseId is set to the new my-resource id here.
                                        ShareResFile shareResMyClone = rf;
                                        shareResMyClone.CourseId = rf.CourseIdForMy;
                                        fileFullPath = Quanevel.Common.ManageMyResource.MyResourceManager.SaveRes(rf.CloneToMyResourceEx(sChapter.ChapterId, shareResMyClone), false);

                                        string directory = Path.GetDirectoryName(fileFullPath);
                                        // The save path's folder may not exist yet, and File.Copy
                                        // below needs it.
                                        if (!Directory.Exists(directory))
                                            Directory.CreateDirectory(directory);
                                    }
                                    else
                                    {
                                        fileFullPath = strExist;
                                    }

                                    // Copies the file the user just saved into the my-resource
                                    // location, replacing any file already there.
                                    File.Copy(dialog.FileName, fileFullPath, true);
                                    if (OfficeToXps.IsOffice(Path.GetExtension(fileFullPath)))
                                    {
                                        //提前生成xps
                                        string strXps = Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps";
                                        OfficeToXps.ConvertToXps(fileFullPath, strXps);
                                    }

                                    // Refreshes the my-resources list, or queues the refresh, so
                                    // the new entry appears there.
                                    RefreshManager.AddToRefreshOrNow("MyResourcesViewModel");
                                }
                            }
                        }
                        else
                        {
                            Logger.Log.Error("收藏失败！", e.Error);
                        }
                    });
                });
            }
        }

        private void InitCommandAndEvent()
        {
            // Preview opens the comment and score dialog modally; its download button reuses
            // OnDownLoaded without the animation.
            Preview = new DelegateCommand<ShareResFile>((obj) =>
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                TeachingChapter sChapter = SelectedChapter;
                var winCommentScore = new PreResourceCommentScoreVMForShare(obj, "1", sChapter)
                {
                    DownloadCommand = new DelegateCommand<ShareResFile>(OnDownLoaded)
                };
                // ShowDialog blocks, so the view count below is updated only after the dialog
                // closes.
                winCommentScore.ShowDialog();

                // Items without a ResId skip the view count; otherwise the local count rises at
                // once and the server call runs in the background, where failures are only logged.
                if (!string.IsNullOrEmpty(obj.ResId))
                {
                    obj.ViewCount += 1;
                    AsyncHelper.DoAsync(()=>
                    {
                        return PreResourceManager.Instance.AddResourceViewCount(obj.ResId);
                    }, e =>
                    {
                        if (e.Error != null)
                        {
                            Logger.Log.Error("增加资源预览次数出错", e.Error);
                        }
                    });
                }
                MessageQueueManage.MessageQueue("JCZY-PC063");//统计：预览资源
            });
        }

        private void ActionToCollectResource(ShareResFile obj)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            // Users cannot collect their own shares; a tip is shown and nothing is sent.
            if(obj.CreatorId == App.User.UserId)
            {
                obj.ShowAsyncTipsCallback("不能收藏自己分享的资源！", false);
                return;
            }
            // An empty score is sent; the my-resources refresh is queued right away, while the
            // collect request may still be running.
            this.CollectResource(obj, "");
            RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
        }

        private void CollectResource(ShareResFile rfile, string collectionScore)
        {
            // Captured before the async work, as in OnDownLoaded, so the callback uses the chapter
            // in effect at the click.
            TeachingChapter sChapter = SelectedChapter;
            try
            {
                // Shows a working tip on the item; each branch below replaces it with a success or
                // failure tip.
                rfile.ShowAsyncTipsWorking("收藏中，请稍候...");
                AsyncHelper.DoAsync(() =>
                {
                    return PreResourceManager.Instance.CollectResource(rfile.CourseId, sChapter.ChapterId, rfile.SharedId, collectionScore, rfile.CreatorName);
                }, e =>
                {
                    if (e.Error == null)
                    {
                        if (e.Result == "000001") // 收藏失败
                        {
                            Logger.Log.Error("收藏失败！", e.Error);
                            rfile.ShowAsyncTipsCallback("收藏失败！", false);
                        }
                        else if (e.Result == "000002") // 此判断为了兼容老师端旧版本行为，收藏过了
                        {
                            Logger.Log.Error("该资源已收藏过！", e.Error);
                            rfile.ShowAsyncTipsCallback("该资源已收藏过！", false);
                        }
                        else // 收藏成功
                        {
                            rfile.CollectedCount += 1;
                            rfile.CbxSource[0].AppendValue = rfile.CollectedCount.ToString();
                            rfile.ShowAsyncTipsCallback("收藏成功", true);

                            if (rfile.ImageControl != null) MainWindowSbUtility.Instance.StartSbBySize64(rfile.ImageControl, AnimationFlyEnum.Tab1);

                            string fileFullPath = "";
                            // A separate ShareResFile is built from rfile to carry the returned
                            // my-resource id.
                            ShareResFile sharedFile = new ShareResFile(rfile, true);
                            sharedFile.CourseIdForMy = e.Result;
                            string strExist = Quanevel.Common.ManageMyResource.MyResourceManager.CheckRes(sharedFile.CourseIdForMy, App.User.UserId);
                            // Same create-or-reuse rule as in OnDownLoaded: "0" means no local
                            // entry yet, so one is saved and its folder created.
                            if (strExist == "0")
                            {
                                ShareResFile shareResMyClone = sharedFile;
                                shareResMyClone.CourseId = sharedFile.CourseIdForMy;
                                fileFullPath = Quanevel.Common.ManageMyResource.MyResourceManager.SaveRes(sharedFile.CloneToMyResourceEx(sChapter.ChapterId, shareResMyClone), false);
                                string directory = Path.GetDirectoryName(fileFullPath);
                                if (!Directory.Exists(directory))
                                    Directory.CreateDirectory(directory);
                            }
                            else
                            {
                                fileFullPath = strExist;
                            }

                            // Downloads straight into the my-resource path; the action passed
                            // along builds the XPS copy for Office files.
                            sharedFile.ActionToDownload(sChapter, fileFullPath, "0", () =>
                            {
                                if (OfficeToXps.IsOffice(Path.GetExtension(fileFullPath)))
                                {
                                    //提前生成xps
                                    string strXps = Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps";
                                    OfficeToXps.ConvertToXps(fileFullPath, strXps);
                                }
                            }, true);
                        }
                    }
                    else
                    {
                        Logger.Log.Error("收藏失败！", e.Error);
                        rfile.ShowAsyncTipsCallback("收藏失败！", false);
                    }
                });
            }
            catch(Exception ex)
            {
                // Covers exceptions raised in this block, such as from ShowAsyncTipsWorking or
                // starting the async call; server errors arrive through e.Error above.
                rfile.ShowAsyncTipsCallback("收藏失败！", false);
                Logger.Log.Error("收藏资源出错",ex);
            }
        }

        /// <summary>
        /// Load and UnLoad are overridden with empty bodies and do not call the base class, so
        /// loading the view starts no query here.
        /// </summary>
        protected override void Load(object sender, RoutedEventArgs e)
        {
        }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
        }

        public override void QueryData()
        {
            this.DoAsyncWithBusy(() =>
            {
                // When offline, or when the result lacks DataList or PageInfo, an empty page with
                // count 0 is returned.
                if (App.IsOnline)
                {
                    var result = PreResourceManager.Instance.GetShareResource(SelectedChapter.ChapterId, SelectedResType.ResTypeId, SelectedResArea.Key, OrderByItem.Key, SelectedResFormat.Key, PageIndex, PageSize,"");
                    var list = new ObservableCollection<ShareResFile>();
                    if (result.DataList != null && result.PageInfo != null)
                    {
                        foreach (var item in result.DataList)
                        {
                            var res = new ShareResFile(item, true);
                            // Every row sends its menu picks to DropDownCommon.
                            res.ItemAction = DropDownCommon;
                            list.Add(res);
                        }
                        return Tuple.Create(result.PageInfo.RecordCount, list);
                    }
                }
                return Tuple.Create(0, new ObservableCollection<ShareResFile>());
            }, e =>
            {
                if (e.Error == null)
                {
                    // The returned collection replaces the current list, so the binding sees a new
                    // instance each page.
                    CurrentObjectList = e.Result.Item2;
                    TotalCount = e.Result.Item1;
                }
                else
                {
                    TotalCount = 0;
                    // On error the existing list is cleared in place rather than replaced.
                    CurrentObjectList.Clear();
                    Logger.Log.Error("获取共享资源失败！", e.Error);
                }
            });
            // The sort statistic is posted as soon as the query starts, not when it finishes;
            // other keys post nothing.
            switch (OrderByItem.Key)
            {
                case "1":
                    MessageQueueManage.MessageQueue("JCZY-PC066");//统计：共享资源排序--时间倒序
                    break;
                case "2":
                    MessageQueueManage.MessageQueue("JCZY-PC065");//统计：共享资源排序--热度倒序（下载量倒序）
                    break;
                case "3":
                    MessageQueueManage.MessageQueue("JCZY-PC125");//统计：共享资源排序--评价分值倒序
                    break;
                case "4":
                    MessageQueueManage.MessageQueue("JCZY-PC126");//统计：共享资源排序--收藏量倒序
                    break;
            }

        }



        /// <summary>
        /// Queries again with the current filters and page; the argument is not used.
        /// </summary>
        public void RefreshView(object o)
        {
            QueryData();
        }

        public override void PageSwitch()
        {
            // Only posts the paging statistic; no query is started here.
            MessageQueueManage.MessageQueue("JCZY-PC068");//统计：共享资源分页查看
        }



    }
}
