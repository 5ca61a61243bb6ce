/*
 * Shows the shared resources for the selected chapter and handles the actions a teacher can take
 * on each one: collect, download, cancel a share, preview and upload. QueryData builds the list on
 * a background task and wraps every entry in a ShareResFile whose ItemAction is DropDownCommon.
 * DropDownCommon routes each dropdown choice to ActionToCollectResource, OnDownLoaded or
 * CancelShare. Collecting and downloading both write a my-resources record and a local file, and
 * both mark MyResourcesViewModel for refresh through RefreshManager. Uploads arrive through
 * UploadResourceEvent, which is subscribed only between Load and UnLoad; each upload is stored as
 * a local record before it is queued, so QueryData can show it as in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using Microsoft.Win32;
using System.IO;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Controls;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models.Homework;
using Quanevel.Common.NetTask;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.Controls.Converter;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.PreResource.InnerView
{
    /// <summary>
    /// Builds each query from inherited paging and filter state: PageIndex, PageSize,
    /// SelectedChapter, SelectedResType, SelectedResFormat and OrderByItem.
    /// </summary>
    public class JiBeiResourcesViewModel : ResourcesListViewModelBase<ShareResFile>
    {
        /// <summary>
        /// Assigned once in InitCommandAndEvent; the private setter keeps other code from replacing
        /// it.
        /// </summary>
        public DelegateCommand<ShareResFile> Preview { get; private set; }
        /// <summary>
        /// The string argument ("0" or "1") only chooses which tracking message is queued; any
        /// other value queues none, and the upload flow still runs.
        /// </summary>
        public DelegateCommand<string> UploadCommand { get; private set; }

        public DelegateCommand GetResourcesCommand
        {
            // The tracking message is queued and a new command is created every time this property
            // is read, not when the command executes.
            get
            {
                #region 埋点
                MessageQueueManage.MessageQueue("JCZY-PC120");
                #endregion
                return new DelegateCommand(() =>
                {
                    // Switches the shell to the GetMyResources view, passing 0.
                    App.Shell.Select(Quanevel.Common.Controls.ShellViewEnum.GetMyResources, 0);
                });
            }
        }

        public string ShareType = "6";

        public JiBeiResourcesViewModel()
        {
            // MainItemsType is set before the commands are wired.
            MainItemsType = Controls.MainItemsType.JiBeiResources;
            InitCommandAndEvent();
        }

        #region 下拉菜单点击事件

        /// <summary>
        /// Called through each item's ItemAction, which QueryData assigns. Key "1" collects, "2"
        /// downloads with the fly animation, and "3" cancels the share; any other key does nothing.
        /// </summary>
        private void DropDownCommon(CbxMainItem item, ShareResFile res)
        {
            if (item.Key == "1")
            {
                #region 埋点
                MessageQueueManage.MessageQueue("JCZY-PC064");
                #endregion
                ActionToCollectResource(res);
            }
            else if (item.Key == "2")
            {
                OnDownLoaded(res, true);
            }
            else if (item.Key == "3")
            {
                CancelShare(res);
            }
        }

        #endregion

        #region 命令响应事件
        /// <summary>
        /// Used as the preview dialog's DownloadCommand, so downloads started from a preview never
        /// run the fly animation.
        /// </summary>
        private void OnDownLoaded(ShareResFile rf)
        {
            OnDownLoaded(rf, false);
        }

        /// <summary>
        /// Saves the file where the user chooses, then tells the server the download happened. For
        /// another user's resource, it also records a collection and stores a second copy under my
        /// resources.
        /// </summary>
        private void OnDownLoaded(ShareResFile rf, bool beginStoryboard)
        {
            #region 埋点
            // When offline, the code shows the offline tip and returns before any dialog opens, so
            // nothing is downloaded or counted.
            if (App.IsOnline)
                MessageQueueManage.MessageQueue("JCZY-PC121");
            else
            {
                App.ShowUnOnlineSb();
                return;
            }

            #endregion

            // The chapter is captured before the modal dialog, so every later callback uses the
            // chapter that was selected when the action began.
            TeachingChapter sChapter = SelectedChapter;
            var dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.FileName = FileHelper.FilterTittleErroChar(rf.Title);
            // The filter shows only the resource's own extension; for example, FileExt "pptx"
            // gives "pptx|*.pptx".
            dialog.Filter = rf.FileExt + "|*." + rf.FileExt;
            if (dialog.ShowDialog() == true)
            {
                //是否新收藏资源
                bool isNewCollect = true;
                //收藏类型
                string cType = "1";
                // For the user's own resource, no new collection is counted and cType "0" is sent
                // instead of "1".
                if (rf.CreatorId == App.User.UserId)
                {
                    isNewCollect = false;
                    cType = "0";
                }

                //调用下载方法 
                rf.ActionToDownload(sChapter, dialog.FileName, "0", () =>
                {
                    // The download count is raised locally as soon as the download finishes,
                    // before the server reply and whatever that reply is.
                    rf.DownCount += 1;
                    AsyncHelper.DoAsync(() =>
                        {
                            return PreResourceManager.Instance.CollectionResDown(sChapter.ChapterId, sChapter.ChapterName, rf.SharedId, rf.CreatorName, cType);
                        },
                        e =>
                        {
                            if (e.Error == null)
                            {
                                if (e.Result != "000001" && e.Result != "000002")
                                {
                                    #region 增加下载数

                                    // Only for resources the user did not create: the count shown
                                    // on the first dropdown item is updated, the item is marked
                                    // collected, and the local copy is made.
                                    if (isNewCollect)
                                    {
                                        rf.CollectedCount += 1;
                                        rf.CbxSource[0].AppendValue = rf.CollectedCount.ToString();
                                        rf.IsCollected = true;
                                        // The animation runs only when the download started from
                                        // the dropdown (beginStoryboard) and the item has an image
                                        // control.
                                        if (beginStoryboard && rf.ImageControl != null) MainWindowSbUtility.Instance.StartSbBySize64(rf.ImageControl, AnimationFlyEnum.Tab1);
                                        #region 保存到我的资源
                                        rf.CourseIdForMy = e.Result;
                                        string fileFullPath = "";
                                        // A result of "0" means a new record is created through
                                        // SaveRes; any other result is used as the existing file
                                        // path.
                                        var filePath = MyResourceManager.CheckRes(rf.CourseIdForMy, App.User.UserId);
                                        if (filePath == "0")
                                        {
                                            var mRf = rf;
                                            mRf.CourseId = rf.CourseIdForMy;
                                            fileFullPath = MyResourceManager.SaveRes(rf.CloneToMyResourceEx(sChapter.ChapterId, mRf), false);
                                            string fileDirectory = Path.GetDirectoryName(fileFullPath);
                                            // The folder is created so the following File.Copy has
                                            // a target directory.
                                            if (!Directory.Exists(fileDirectory)) Directory.CreateDirectory(fileDirectory);
                                        }
                                        else
                                        {
                                            fileFullPath = filePath;
                                        }
                                        //复制文件到指定路径
                                        File.Copy(dialog.FileName, fileFullPath, true);
                                        // An Office file also gets an .xps beside it with the same
                                        // base name; for example, "D:\res\a.docx" gives
                                        // "D:\res//a.xps".
                                        if (OfficeToXps.IsOffice(Path.GetExtension(fileFullPath)))
                                        {
                                            string xpsPath = Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps";
                                            OfficeToXps.ConvertToXps(fileFullPath, xpsPath);
                                        }

                                        #endregion
                                        //收藏下载回调
                                        RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
                                    }

                                    #endregion
                                }
                            }
                            else
                            {
                                // Server errors here are only logged; the user sees no tip.
                                Logger.Log.Error("收藏失败！", e.Error);
                            }
                        });
                });
            }
        }



        /// <summary>
        /// Called once from the constructor, so both commands exist before the view binds to them.
        /// </summary>
        private void InitCommandAndEvent()
        {
            UploadCommand = new DelegateCommand<string>(source =>
            {
                #region 埋点
                if (source == "0")
                {
                    MessageQueueManage.MessageQueue("JCZY-PC0119");

                }
                else if (source == "1")
                {
                    MessageQueueManage.MessageQueue("JCZY-PC040");
                }

                #endregion
                // The missing-school check comes before the online check, so a user without an
                // OrgId gets the bind tip even when offline.
                if (string.IsNullOrEmpty(App.User.OrgId))
                {
                    var view = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                    view.ShowDialog();
                    return;
                }

                if (App.IsOnline)
                {
                    // The upload itself is handled in UploadResource when an UploadResourceEvent
                    // arrives while this view is loaded.
                    var view = new SelectResourceTypeViewNew();
                    view.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });

            Preview = new DelegateCommand<ShareResFile>(obj =>
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }

                var sChapter = SelectedChapter;
                // The dialog receives the chapter captured at click time. Its DownloadCommand is
                // bound to the single-argument OnDownLoaded.
                var scoreQusView = new PreResourceCommentScoreVMForShare(obj, "1", sChapter) { DownloadCommand = new DelegateCommand<ShareResFile>(OnDownLoaded) };
                // ShowDialog is modal, so the view count and tracking below run only after the
                // preview closes.
                scoreQusView.ShowDialog();

                #region 增加预览次数

                // Only resources with a ResId are counted. The local count is raised first, and a
                // failed server call is only logged, without undoing it.
                if (!string.IsNullOrEmpty(obj.ResId))
                {
                    obj.ViewCount += 1;
                    AsyncHelper.DoAsync(() => PreResourceManager.Instance.AddResourceViewCount(obj.ResId), e =>
                    {
                        if (e.Error != null)
                        {
                            Logger.Log.Error("增加资源预览次数出错", e.Error);
                        }
                    });
                }

                #endregion

                #region 埋点
                // Queued after the dialog closes, so it is also queued when there is no ResId.
                MessageQueueManage.MessageQueue("JCZY-PC063");
                #endregion
            });
        }

        #endregion

        #region 收藏相关方法
        /// <summary>
        /// 收藏实现
        /// </summary>
        /// <param name="obj"></param>
        private void ActionToCollectResource(ShareResFile obj)
        {
            // Refuses to run offline, and refuses to collect the user's own shared resource,
            // showing a tip on the item in each case.
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            if (obj.CreatorId == App.User.UserId)
            {
                obj.ShowAsyncTipsCallback("不能收藏自己分享的资源！", false);
                return;
            }

            // The refresh of my resources is requested as soon as the request starts, not after it
            // succeeds.
            CollectResource(obj, "");
            RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
        }

        /// <summary>
        /// 收藏静备资源
        /// </summary>
        /// <param name="rfile"></param>
        /// <param name="collectionScore"></param>
        private void CollectResource(ShareResFile rfile, string collectionScore)
        {
            // The chapter is captured once, so the server call and the local save use the same
            // chapter even if the selection changes meanwhile.
            TeachingChapter sChapter = SelectedChapter;
            try
            {
                // The working tip stays until one of the callback tips below replaces it.
                rfile.ShowAsyncTipsWorking("收藏中，请稍候...");
                AsyncHelper.DoAsync(() =>
                    {
                        return PreResourceManager.Instance.CollectResource(rfile.CourseId, sChapter.ChapterId, rfile.SharedId, collectionScore, rfile.CreatorName);
                    },
                    e =>
                    {
                        if (e.Error == null)
                        {
                            // "000001" is shown as failure and "000002" as already collected; any
                            // other result is treated as success and used as the my-resources
                            // course id.
                            if (e.Result == "000001")
                            {
                                Logger.Log.Error("收藏失败！", e.Error);
                                rfile.ShowAsyncTipsCallback("收藏失败！", false);
                            }

                            else if (e.Result == "000002")
                            {
                                Logger.Log.Error("该资源已收藏过！", e.Error);
                                rfile.ShowAsyncTipsCallback("该资源已收藏过！", false);
                            }
                            else
                            {
                                // The count is raised only on success, and the first dropdown
                                // item's label shows the new value.
                                rfile.CollectedCount += 1;
                                rfile.CbxSource[0].AppendValue = rfile.CollectedCount.ToString();
                                rfile.ShowAsyncTipsCallback("收藏成功", true);
                                if (rfile.ImageControl != null) MainWindowSbUtility.Instance.StartSbBySize64(rfile.ImageControl, AnimationFlyEnum.Tab1);

                                #region 保存到我的资源

                                // A separate ShareResFile is built from rfile for the my-resources
                                // record, and CourseId is set on that object rather than on rfile.
                                var mRf = new ShareResFile(rfile, true);
                                mRf.CourseIdForMy = e.Result;
                                string fileFullPath = "";
                                var filePath = MyResourceManager.CheckRes(mRf.CourseIdForMy, App.User.UserId);
                                if (filePath == "0")
                                {
                                    mRf.CourseId = mRf.CourseIdForMy;
                                    fileFullPath = MyResourceManager.SaveRes(mRf.CloneToMyResourceEx(sChapter.ChapterId, mRf), false);
                                    string fileDirectory = Path.GetDirectoryName(fileFullPath);
                                    if (!Directory.Exists(fileDirectory)) Directory.CreateDirectory(fileDirectory);
                                }
                                else
                                {
                                    fileFullPath = filePath;
                                }
                                // Unlike OnDownLoaded, which copies a file the user has already
                                // saved, this downloads straight to the my-resources path. The XPS
                                // conversion runs in the completion callback, after the file
                                // exists.
                                mRf.ActionToDownload(sChapter, fileFullPath, "0", () =>
                                {
                                    if (OfficeToXps.IsOffice(Path.GetExtension(fileFullPath)))
                                    {
                                        string xpsPath = Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps";
                                        OfficeToXps.ConvertToXps(fileFullPath, xpsPath);
                                    }
                                }, true);
                                #endregion
                            }
                        }
                        else
                        {
                            // Transport errors show the same failure tip as the "000001" result.
                            Logger.Log.Error("收藏失败！", e.Error);
                            rfile.ShowAsyncTipsCallback("收藏失败！", false);
                        }
                    });
            }
            catch (Exception ex)
            {
                // Catches exceptions raised while the request is being started; the tip and the
                // log then report the failure.
                rfile.ShowAsyncTipsCallback("收藏失败！", false);
                Logger.Log.Error("收藏资源出错", ex);
            }
        }
        #endregion

        #region 取消分享
        /// <summary>
        /// Sends the request only if the confirmation dialog reports success. The handler is
        /// attached before ShowDialog, so it is in place when the modal dialog closes.
        /// </summary>
        private void CancelShare(ShareResFile rfile)
        {
            try
            {
                //确认对话框
                var deleteTipView = new DeleteView();
                deleteTipView.ClosedSuccessEvent += () =>
                {
                    AsyncHelper.DoAsync(() =>
                    {
                        // Identifies the share by the resource's CourseId and SharedId, together
                        // with the user id and session id.
                        return PreResourceManager.Instance.CancelMySaredResource(AppConfig.CancleMyCloudShareUrl, App.User.UserId, App.User.USessionId, rfile.CourseId, rfile.SharedId);
                    },
                    e =>
                    {
                        try
                        {
                            if (e.Error == null)
                            {
                                // On a true result, this list is reloaded and my resources are
                                // marked for refresh; on a false result, the code only logs.
                                if (e.Result)
                                {
                                    this.QueryData();
                                    RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
                                }
                                else
                                {
                                    Logger.Log.Error("取消分享失败！", e.Error);
                                }
                            }
                            else
                            {
                                Logger.Log.Error("取消分享失败！", e.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions inside the callback are logged here, so a failure while
                            // reloading does not escape the callback.
                            Logger.Log.Error(ex);
                        }
                    });
                };
                deleteTipView.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }
        #endregion

        #region 上传资源
        protected override void Load(object sender, RoutedEventArgs e)
        {
            // The subscription lasts only while the view is loaded; UnLoad removes the same
            // handler, so uploads sent while this view is unloaded are not handled here.
            App.GetEvent<UploadResourceEvent>().Subscribe(this.UploadResource);
        }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
            App.GetEvent<UploadResourceEvent>().Unsubscribe(this.UploadResource);
        }

        /// <summary>
        /// Item1 holds the chosen files, Item2 the resource type used for every file, and Item3
        /// whether the files came from editing.
        /// </summary>
        private void UploadResource(Tuple<ObservableCollection<ResourceItem>, string, bool> resources)
        {
            foreach (ResourceItem item in resources.Item1)
            {
                #region 将资源添加到本地数据库，由Handle中心实现上传
                string sourceFilename = item.ResourceNewName;
                string resType = resources.Item2;
                // The tuple-wide isFromEdit decides whether the source file is deleted after
                // upload, while the per-item IsFromEdit below sets the upload state ("2" for
                // edited, "1" otherwise).
                bool isFromEdit = resources.Item3;
                bool isReadOnly = item.IsReadOnly;
                try
                {
                    //本地数据库保存记录
                    var localRes = new Models.PreResource.LocalRes
                    {
                        Id = System.Guid.NewGuid().ToString(),
                        FilePath = sourceFilename,
                        Md5 = SerializableHelper.GetMD5HashFromFile(sourceFilename),
                        ChapterId = SelectedChapter.ChapterId,
                        TextbookId = SelectedChapter.TextbookId,
                        UserId = App.User.UserId,
                        UploadTime = System.DateTime.Now.ToString(),
                        LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                        ResType = resType,
                        ResFormat = TeacherAssistant.Converter.GetResFormatByExt.Convert(Path.GetExtension(sourceFilename).ToUpper()),

                        //上传中状态
                        IsUploading = item.IsFromEdit ? "2" : "1",
                        IsJiBeiRes = "1"
                    };


                    // The local record is written before the upload starts. QueryData reads
                    // records in state "1" and matches uploader Ids against their Ids to show
                    // in-progress items.
                    PreResourceManager.Instance.AddLocalRes(localRes);


                    //启动上传
                    var resourceAddTaskInfo = new ResourceAddTaskInfo().Create(sourceFilename, localRes.Id, resType, App.User, SelectedChapter, true, "");
                    // Runs after the upload task finishes: it deletes an edited source file (a
                    // failure is only logged), makes a read-only source read-only again, and
                    // reloads the list.
                    TransportService.AddToUpload(resourceAddTaskInfo, r =>
                    {
                        var addUploader = r.TaskInfo as ResourceAddTaskInfo;//新增附件上传
                        if (isFromEdit)
                        {
                            try
                            {
                                if (File.Exists(sourceFilename)) File.Delete(sourceFilename);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log.Error("删除资源出错", ex);
                            }
                        }
                        if (isReadOnly)//取消附件资源编辑权限
                        {
                            FileHelper.ChangeFileSateToReadOnly(sourceFilename);
                        }
                        this.QueryData();
                    });
                }
                catch (Exception ex)
                {
                    // A failure on one file is logged, and the loop goes on with the next file.
                    Logger.Log.Error("上传集备资源出错", ex);
                }

                #endregion
            }

            // Once all files are queued, the first page is wanted. If it is already showing, it is
            // reloaded; otherwise only PageIndex is set to 1, and QueryData is not called here.
            if (this.PageIndex == 1)
            {
                this.QueryData();
            }
            else
            {
                this.PageIndex = 1;
            }
        }
        #endregion

        #region 加载数据

        /// <summary>
        /// Runs on a background task with the busy indicator. It returns the record count and the
        /// wrapped list, which the callback stores in TotalCount and CurrentObjectList.
        /// </summary>
        public override void QueryData()
        {
            this.DoAsyncWithBusy(() =>
            {
                PageListAgent<ResFile> resPageList = new PageListAgent<ResFile>(); ;
                resPageList.PageInfo = new PageListAgent<ResFile>.PageInfoAgent() { };
                // Maps a local record Id to its record. It is filled in the finally block and used
                // to attach local files to listed items.
                var localMyIdList = new Dictionary<string, Models.PreResource.LocalRes>();

                #region 读取本地数据

                #region 本地数据库
                List<Models.PreResource.LocalRes> locallist = new List<Models.PreResource.LocalRes>();
                #endregion
                ObservableCollection<ShareResFile> shareResFile = new ObservableCollection<ShareResFile>();
                // The shared placeholder list is cleared on every query, so placeholders from an
                // earlier page or filter do not carry over.
                PreResourceManager.Instance.ResFileListForQueryData.Clear();
                try
                {
                    if (App.IsOnline)
                    {
                        // In-progress uploads appear only on the first page, ahead of the network
                        // results.
                        if (this.PageIndex == 1)
                        {
                            //上传中的资源
                            locallist = PreResourceManager.Instance.GetLocalResList(App.User.UserId, SelectedChapter.TextbookId, SelectedChapter.ChapterId, "", SelectedResType.ResTypeId, SelectedResFormat.Key, App.User.PlatformData.LoginPlantFormCode, "1");
                            // Only records in state "1" are kept, so uploads started from editing
                            // (state "2") get no placeholder.
                            var localNewUploadingIdlist = locallist.Where(o => o.IsUploading == "1").Select(r => r.Id);

                            // Keeps upload tasks that have not yet succeeded, are resource-add
                            // tasks and whose Id matches one of those local records.
                            var uploadingList = new List<Uploader>(TransportManager<Uploader, Quanevel.Common.NetTask.UploadManager>.Instance.TaskList.Where(r => r.State != TaskState.Success && r.TaskInfo is ResourceAddTaskInfo && localNewUploadingIdlist.Contains(r.Id)));
                            uploadingList.ForEach(item =>
                            {

                                // A task whose Id is already in the list is skipped. Each insert
                                // goes to index 0, so the list ends up in reverse task order.
                                if (!PreResourceManager.Instance.ResFileListForQueryData.Select(o => o.CourseId).Contains(item.Id))
                                {
                                    PreResourceManager.Instance.ResFileListForQueryData.Insert(0, new ResFile
                                    {
                                        CourseId = item.Id,
                                        Source = "0",
                                        isShare = 0,
                                        Title = item.Title,
                                        FileExt = item.Ext.TrimStart(new char[] { '.' }),
                                        CreateTime = item.CreatedDateTime,
                                        CreatorName = item.CreatorName,
                                        ClassfiitonId = item.ClassfiitonId,
                                        FileSize = ByteConverter.GetSizeText(item.FileSize),
                                        QuoteCount = "0",
                                        IsNewUpload = true,
                                    });
                                }
                            });

                        }
                        //网络中的资源
                        PageListAgent<ResFile> netResList = PreResourceManager.Instance.GetShareResource(SelectedChapter.ChapterId, SelectedResType.ResTypeId, "1", this.OrderByItem.Key, SelectedResFormat.Key, this.PageIndex, this.PageSize, "");

                        // Placeholders come first, then the network page. RecordCount comes only
                        // from the network, so placeholders do not count toward paging.
                        resPageList.DataList.AddRange(PreResourceManager.Instance.ResFileListForQueryData);
                        resPageList.DataList.AddRange(netResList.DataList);
                        if (netResList.PageInfo != null)
                        {
                            resPageList.PageInfo.RecordCount = netResList.PageInfo.RecordCount;
                        }

                        //离线备课资源
                        List<MyResourceEx> morelist = MyResourceManager.GetOfflineResource(App.User.UserId, SelectedChapter.ChapterId, App.User.PlatformData.LoginPlantFormCode, SelectedResFormat.Key == "0" ? null : SelectedResFormat.Key, SelectedResType.ResTypeId == "" ? null : SelectedResType.ResTypeId, null);
                        morelist.ForEach(o => locallist.Add(new Models.PreResource.LocalRes() { Id = o.CourseId, FilePath = o.ResFullPath, UploadTime = o.CreateTime.ToString(), Md5 = o.Md5 }));
                    }
                    else
                    {
                        //离线备课资源
                        List<MyResourceEx> morelist = MyResourceManager.GetOfflineResource(App.User.UserId, SelectedChapter.ChapterId, App.User.PlatformData.LoginPlantFormCode, SelectedResFormat.Key == "0" ? null : SelectedResFormat.Key, SelectedResType.ResTypeId == "" ? null : SelectedResType.ResTypeId, null);
                        // Offline, the same resources are loaded without Md5 and also become the
                        // listed items on page 1.
                        morelist.ForEach(o => locallist.Add(new Models.PreResource.LocalRes() { Id = o.CourseId, FilePath = o.ResFullPath, UploadTime = o.CreateTime.ToString() }));
                        if (this.PageIndex == 1)
                        {
                            // Each offline resource is inserted at index 0, so the list is in
                            // reverse order. A failed date conversion skips only that item, with a
                            // warning.
                            foreach (MyResourceEx item in morelist)
                            {
                                try
                                {
                                    resPageList.DataList.Insert(0, new ResFile
                                    {
                                        CourseId = item.CourseId,
                                        Source = item.Source,
                                        isShare = 0,
                                        Title = item.Title,
                                        FileExt = item.FileExt,
                                        CreateTime = Convert.ToDateTime(item.CreateTime),
                                        FileSize = item.FileSize,
                                        CreatorName = item.CreatorName,
                                        ClassfiitonId = item.ClassfiitonId,
                                        Md5 = item.Md5,
                                        IsNewUpload = false,
                                    });
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log.Warn("读取我的资源本地数据失败！", ex);
                                }
                            }

                            // RecordCount is 0 offline; pages after the first get an empty list.
                            resPageList.PageInfo.RecordCount = 0;
                        }
                    }
                }
                catch (Exception argex)
                {
                    Logger.Log.Warn("读取我的资源本地数据失败！", argex);
                    // After logging, the exception is rethrown, so the completion callback
                    // receives it as e.Error. The finally block still runs first.
                    throw argex;
                }
                finally
                {
                    foreach (var ltitem in locallist)
                    {
                        // For duplicate Ids, the first record wins and later ones are ignored.
                        if (!localMyIdList.ContainsKey(ltitem.Id)) localMyIdList[ltitem.Id] = ltitem;
                    }
                }
                #endregion

                ObservableCollection<ShareResFile> shareList = new ObservableCollection<ShareResFile>();
                if (resPageList.DataList != null)
                {
                    foreach (var trif in resPageList.DataList)
                    {
                        ShareResFile sharecloudRf = new ShareResFile(trif, true);
                        try
                        {
                            if (localMyIdList.ContainsKey(trif.CourseId))
                            {
                                var ltitem = localMyIdList[trif.CourseId];
                                // The local record is attached only if its file still exists on
                                // disk; otherwise the stale record is deleted from the local
                                // database.
                                if (System.IO.File.Exists(ltitem.FileFullPath))
                                {
                                    sharecloudRf.LocalRes = ltitem;
                                }
                                else
                                {
                                    PreResourceManager.Instance.DeleteLocalRes(ltitem);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Warn("读取我的资源本地数据失败！", ex);
                        }
                        // Every item gets the dropdown handler and hides the need tab, the score
                        // area and the space link.
                        sharecloudRf.ItemAction = DropDownCommon;
                        sharecloudRf.VisYourNeedTab = Visibility.Collapsed;
                        sharecloudRf.VisScoreArea = Visibility.Collapsed;
                        sharecloudRf.ShowSpaceUrl = null;
                        shareList.Add(sharecloudRf);
                    }
                    shareResFile = shareList;
                }

                return new Tuple<int, ObservableCollection<ShareResFile>>(resPageList.PageInfo.RecordCount, shareResFile);

            }, e =>
            {
                if (e.Error == null)
                {
                    this.CurrentObjectList = e.Result.Item2;
                    this.TotalCount = e.Result.Item1;
                }
                else
                {
                    // On error, the count is reset and the current list is emptied in place rather
                    // than replaced.
                    TotalCount = 0;
                    CurrentObjectList.Clear();
                    Logger.Log.Error("获取我的资源失败！", e.Error);
                }
            }, null);
        }

        /// <summary>
        /// Ignores its argument and always reloads the current page.
        /// </summary>
        public void RefreshView(object o)
        {
            this.QueryData();
        }

        public override void PageSwitch()
        {
            #region 埋点
            // Only queues the tracking message; this override does not reload data itself.
            MessageQueueManage.MessageQueue("JCZY-PC068");
            #endregion
        }
        #endregion

    }
}
