/*
 * Builds and manages the teacher's own resource list for the selected chapter, merging server
 * records, pending upload tasks and files kept on the local disk. Load starts a background thread
 * that polls local files every 500 ms and posts MD5 checks and uploads to the UI dispatcher, and
 * it subscribes to the upload event that UnLoad later unsubscribes. UploadResource saves a local
 * record for each chosen file, queues its upload and then requeries the first page. QueryData
 * builds the page on a worker and hands a count and a model list back to the UI thread. The move
 * and delete commands act only on selected items whose sync state is Default, and they do their
 * work asynchronously behind a busy prompt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Threading;
using TeacherAssistant.Controls;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Modules.ResBase;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Controls.Converter;
namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// 多媒体资源
    /// </summary>
    public class MyResourcesViewModel : ResourcesListViewModelBase<ResFileModel>
    {
        /// <summary>
        /// Created in InitCommandAndEvent. Its string argument only decides which message code is
        /// queued ("0" and "1" each have one, and any other value queues none). The type-picker
        /// dialog opens only when the app is online.
        /// </summary>
        public DelegateCommand<string> UploadCommand { get; private set; }

        public DelegateCommand GetResourcesCommand
        {
            get
            {
                // This runs on every read of the property, so each binding read queues the message
                // and returns a new command instance.
                MessageQueueManage.MessageQueue("JCZY-PC118");
                return new DelegateCommand(() =>
                {
                    // Executing the command switches the shell to the resource center view,
                    // passing 2 as the second argument.
                    App.Shell.Select(ShellViewEnum.ResourceCenter, 2);
                });
            }
        }
        /// <summary>
        /// Holds the polling thread created in Load. UnLoad aborts it when it is set.
        /// </summary>
        private Thread CheckThead;

        public MyResourcesViewModel()
        {
            // Set before the commands are built, so the base list class knows which kind of list
            // this view model shows.
            MainItemsType = MainItemsType.MyResources;
            InitCommandAndEvent();
        }
        /// <summary>
        /// 页面载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void Load(object sender, RoutedEventArgs e)
        {
            // Each Load creates and starts a new polling thread. IsBackground means this thread
            // alone does not keep the process running after the UI closes.
            CheckThead = new Thread(CheckFileState);
            CheckThead.IsBackground = true;
            CheckThead.Start();
            // Paired with the Unsubscribe in UnLoad, so repeated load and unload cycles do not add
            // duplicate handlers.
            App.GetEvent<UploadResourceEvent>().Subscribe(UploadResource);
        }
        /// <summary>
        /// 页面卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
            App.GetEvent<UploadResourceEvent>().Unsubscribe(UploadResource);
            if (CheckThead != null)
                CheckThead.Abort();
        }

        /// <summary>
        /// Polling loop run on the background thread. The online check happens once, when the
        /// thread starts: if the app is offline then, the method returns at once and nothing is
        /// polled. Otherwise it loops until any exception ends it, including the abort issued by
        /// UnLoad, which leaves through the empty catch.
        /// </summary>
        public void CheckFileState()
        {
            if (App.IsOnline)
            {
                try
                {
                    while (true)
                    {
                        Thread.Sleep(500);
                        // Iterates over a snapshot, because QueryData replaces CurrentObjectList
                        // from the UI thread while this thread is reading it.
                        List<ResFileModel> list = new List<ResFileModel>(CurrentObjectList);
                        foreach (ResFileModel model in list)
                        {
                            if (model.LocalRes != null)
                            {
                                // Reads the file's current write time from disk. OldWriteTime is
                                // the baseline that QueryData sets when it attaches the record.
                                model.LocalRes.LatestWriteTime = File.GetLastWriteTime(model.LocalRes.FilePath);
                                // An item is skipped when its file is unchanged since the
                                // baseline, or when it is syncing, being edited or uploading. Only
                                // a changed, idle local file goes on to the dispatcher work.
                                if (model.LocalRes.OldWriteTime == model.LocalRes.LatestWriteTime || model.ResSyncState == ResSyncState.Syncing || model.ResSyncState == ResSyncState.Editing || model.ProgressState == TaskState.Uploading)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The work is posted to the dispatcher because it changes
                                    // bound model properties. The downloading check is made when
                                    // the posted action runs, so a download that starts between
                                    // this poll and that moment still stops the check.
                                    Action fun = () =>
                                    {
                                        if (model.ResSyncState != ResSyncState.Downdowning)
                                        {
                                            model.CheckMd5AndUpdate();
                                            model.OnRaisePropertyChanged();

                                            // After the MD5 check, only items whose state has
                                            // become LocalNew are uploaded, and only if the file
                                            // still exists at that moment.
                                            if (model.ResFileState == ResFileState.LocalNew)
                                            {
                                                if (File.Exists(model.LocalRes.FilePath))
                                                {
                                                    model.Upload();
                                                }
                                            }
                                        }
                                    };
                                    // BeginInvoke does not wait, so several ticks can queue
                                    // actions for the same item before the first one has run.
                                    Application.Current.Dispatcher.BeginInvoke(fun);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Handler for UploadResourceEvent. In the tuple, Item1 holds the chosen files, Item2 the
        /// resource type and Item3 whether the upload came from editing. Each file is handled on
        /// its own, so one failure is logged and the loop moves on to the next file.
        /// </summary>
        private void UploadResource(Tuple<ObservableCollection<ResourceItem>, String, bool> resources)
        {
            List<LocalRes> ct = new List<LocalRes>();
            foreach (var y in resources.Item1)
            {
                string sourceFilename = y.ResourceNewName;
                string restype = resources.Item2; //调用方传递的资源类型
                bool isFromEdit = resources.Item3;
                bool isReadOnly = y.IsReadOnly;
                try
                {
                    // Every record gets a new GUID id and the currently selected chapter and
                    // textbook. IsUploading is "2" when the item's own IsFromEdit is true and "1"
                    // otherwise, and QueryData reads these two values to list pending new uploads
                    // and edit uploads. ResFormat comes from the upper-cased extension, so
                    // "a.docx" passes ".DOCX" to the converter.
                    LocalRes newLocalRes = new LocalRes
                    {
                        Id = Guid.NewGuid().ToString(),
                        FilePath = sourceFilename,
                        Md5 = sourceFilename.GetMD5HashFromFile(),
                        ChapterId = SelectedChapter.ChapterId,
                        TextbookId = SelectedChapter.TextbookId,
                        UserId = App.User.UserId,
                        UploadTime = DateTime.Now.ToString(),
                        LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                        ResType = restype,
                        ResFormat = Converter.GetResFormatByExt.Convert(Path.GetExtension(sourceFilename).ToUpper()),
                        IsUploading = y.IsFromEdit == true ? "2" : "1",
                        IsJiBeiRes = "0",
                    };
                    // The local record is stored before the task is queued, so a query that runs
                    // during the upload already finds the record and can match it to the task.
                    PreResourceManager.Instance.AddLocalRes(newLocalRes);
                    // The local record's id is passed to the task. QueryData compares upload task
                    // ids with local record ids, so this id ties the placeholder row to the
                    // record.
                    var task = new ResourceAddTaskInfo().Create(sourceFilename, newLocalRes.Id, restype, App.User, SelectedChapter, false, "");
                    // The completion callback uses the values captured for this file. When the
                    // upload came from editing, it deletes the source file and logs a failure to
                    // delete rather than throwing. A file that was read-only has that state set
                    // again.
                    TransportService.AddToUpload(task, s =>
                    {
                        ResourceAddTaskInfo r = s.TaskInfo as ResourceAddTaskInfo;

                        if (isFromEdit)
                        {
                            try
                            {
                                if (File.Exists(sourceFilename))
                                    File.Delete(sourceFilename);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log.Error("删除资源出错", ex);
                            }
                        }
                        if (isReadOnly)
                        {
                            FileHelper.ChangeFileSateToReadOnly(sourceFilename);
                        }
                    });
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("上传资源出错", ex);
                }
            }
            // The list is requeried so the new uploads appear, because pending uploads are only
            // placed on page 1. When another page is showing, the index is reset to 1 instead.
            if (PageIndex == 1)
            {
                QueryData();
            }
            else
            {
                this.PageIndex = 1;
            }
        }

        /// <summary>
        /// 初始化命令和事件
        /// </summary>
        private void InitCommandAndEvent()
        {
            // The command's argument only picks which message code is recorded. When offline, the
            // not-online notice is shown and no dialog opens.
            UploadCommand = new DelegateCommand<string>(source =>
            {
                if (source == "0")
                {
                    MessageQueueManage.MessageQueue("JCZY-PC0119");
                }
                else if (source == "1")
                {
                    MessageQueueManage.MessageQueue("JCZY-PC040");
                }
                if (App.IsOnline)
                {
                    SelectResourceTypeViewNew itm = new SelectResourceTypeViewNew();
                    itm.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });

            // Move command. It needs the app to be online and a non-empty selection. Items that
            // are being synced, downloaded or edited are filtered out, and the remaining titles
            // are listed in the move dialog. The move itself runs only after the dialog closes
            // successfully.
            Commands.Add(CommandItem.CreateMoveItem(new DelegateCommand(() =>
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }

                if (SelectedItems.Count == 0)
                {
                    Msg.ShowInfo("请选择记录后再操作");
                    return;
                }
                // Example: with three items selected and one of them syncing, two are moved. If
                // every selected item is busy, the user is told so and nothing happens.
                var FilteredSelectedItems = new ObservableCollection<ResFileModel>(SelectedItems.Where(o => o.ResSyncState == ResSyncState.Default));
                if (FilteredSelectedItems.Count == 0)
                {
                    Msg.ShowInfo("无法移动正在操作的资源");
                    return;
                }
                MoveView itm = new MoveView();
                itm.TitleContainer.ItemsSource = FilteredSelectedItems.Select(r => r.Res.Title).ToList();
                itm.ClosedSuccessEvent += () =>
                {
                    var chapter = itm.SelectedChapter;
                    try
                    {
                        Msg.ShowBusyPrompt("移动中，请稍候...");
                        Action action = () =>
                        {
                            // Only items that have a server record (state not Local or LocalNew)
                            // are sent to the server move, by CourseId. Purely local items are
                            // handled only by the local loop below.
                            var list = FilteredSelectedItems.Where(o => o.ResFileState != ResFileState.Local && o.ResFileState != ResFileState.LocalNew).Select(r => r.Res.CourseId).ToList();
                            if (list.Count > 0)
                            {
                                PreResourceManager.Instance.MoveResource(list, chapter.ChapterId);
                            }
                            // Every filtered item that has a local record gets its stored chapter
                            // changed in the local store to the chapter picked in the dialog.
                            foreach (var res in FilteredSelectedItems.Where(r => r.LocalRes != null).Select(r => r.LocalRes))
                            {
                                res.ChapterId = this.SelectedChapter.ChapterId;
                                MyResourceManager.UpdateChapterId(res.Id, App.User.UserId, chapter.ChapterId);
                            }
                        };

                        // Runs once the worker has finished. A failure shows an error prompt. On
                        // success the prompt closes as OK and the list is requeried, so moved
                        // items drop out of the current chapter.
                        Action<AsyncCompletedEventArgs> onCompleted = (e) =>
                        {
                            if (e.Error != null)
                            {
                                Logger.Log.Error("移动失败！", e.Error);
                                Msg.CloseBusyPrompt("移动失败", PromptEnum.Error);
                            }
                            else
                            {
                                Msg.CloseBusyPrompt(string.Empty, PromptEnum.OK);
                                QueryData();
                            }
                        };
                        // Exceptions thrown inside the action come back in e.Error. The
                        // surrounding catch only handles failures that happen while starting the
                        // work.
                        AsyncHelper.DoAsync(action, onCompleted);
                    }
                    catch (Exception ex)
                    {
                        Msg.CloseBusyPrompt("移动失败", PromptEnum.Error);
                        Logger.Log.Error("移动资源出错", ex);
                    }
                };
                itm.ShowDialog(null, true);
            }), "移动", "将所选资源移动至其它章节"));
            // Delete command. It follows the move command's checks: online, a non-empty selection,
            // and only items in the Default sync state. The confirmation dialog starts the
            // deletion only when it closes successfully.
            Commands.Add(CommandItem.CreateDeleteItem(new DelegateCommand(() =>
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }

                if (SelectedItems.Count == 0)
                {
                    Msg.ShowInfo("请选择记录后再操作");
                    return;
                }

                var FilteredSelectedItems = new ObservableCollection<ResFileModel>(SelectedItems.Where(o => o.ResSyncState == ResSyncState.Default));
                if (FilteredSelectedItems.Count == 0)
                {
                    Msg.ShowInfo("无法删除正在操作的资源");
                    return;
                }

                DeleteView deleteView = new DeleteView();

                deleteView.ClosedSuccessEvent += () =>
                {
                    try
                    {
                        Msg.ShowBusyPrompt("删除中，请稍候...");
                        Action action = () =>
                        {
                            var list = FilteredSelectedItems.Where(o => o.ResFileState != ResFileState.Local && o.ResFileState != ResFileState.LocalNew).Select(r => r.Res.CourseId).ToList();
                            // Online is checked again here because the worker can run after the
                            // connection has dropped. Offline, server deletion is skipped, but the
                            // local deletion below still runs.
                            if (list.Count > 0 && App.IsOnline)//离线时不允许删除资源
                            {
                                PreResourceManager.Instance.DeleteResource(list);
                            }
                            // The filtered local records are removed from the local store by Id,
                            // and each file is deleted from disk when it exists. The Default-state
                            // check is made again at this point, so an item that started syncing
                            // after the click keeps its local data.
                            foreach (var res in FilteredSelectedItems.Where(r => r.LocalRes != null && r.ResSyncState == ResSyncState.Default).Select(r => r.LocalRes))
                            {
                                MyResourceManager.DeleteResByCourseIdAndUserId(res.Id, App.User.UserId);
                                var path = res.FilePath;
                                if (File.Exists(path))
                                    File.Delete(path);
                            }
                        };

                        Action<AsyncCompletedEventArgs> onCompleted = (e) =>
                        {
                            if (e.Error != null)
                            {
                                Msg.CloseBusyPrompt("删除失败", PromptEnum.Error);

                            }
                            else
                            {
                                Msg.CloseBusyPrompt(string.Empty, PromptEnum.OK);

                                QueryData();
                                // Rows added as upload placeholders carry Source "0". When any
                                // deleted item has a different Source, the share, classic and
                                // cloud resource views are queued to refresh.
                                if (FilteredSelectedItems.Any(o => o.Res.Source != "0"))
                                {
                                    RefreshManager.AddToRefresh(typeof(TeacherAssistant.Modules.PreResource.InnerView.ShareResourcesViewModel));
                                    RefreshManager.AddToRefresh(typeof(TeacherAssistant.Modules.PreResource.ClassicResourcesViewModel));
                                    RefreshManager.AddToRefresh(typeof(TeacherAssistant.Modules.PreResource.EduCloudResourcesViewModel));
                                }
                            }
                        };
                        AsyncHelper.DoAsync(action, onCompleted);
                    }
                    catch (Exception ex)
                    {
                        Msg.CloseBusyPrompt("删除失败", PromptEnum.Error);
                        Logger.Log.Error("删除资源出错", ex);
                    }

                };
                deleteView.ShowDialog(null, true);
            }), "删除", "删除选中的资源"));

        }
        /// <summary>
        /// 查询数据
        /// </summary>
        public override void QueryData()
        {
            // The first delegate runs on a worker and returns the total record count and the row
            // models. The second delegate applies them on completion, or clears the list when
            // there is an error.
            DoAsyncWithBusy(() =>
            {
                var result = new PageListAgent<TeacherAssistant.Models.PreResource.ResFile>();
                result.PageInfo = new PageListAgent<TeacherAssistant.Models.PreResource.ResFile>.PageInfoAgent();
                var localmodels = new Dictionary<string, LocalRes>();
                List<LocalRes> locallist = new List<LocalRes>();
                ObservableCollection<ResFileModel> models = new ObservableCollection<ResFileModel>();
                // This shared placeholder list is cleared on every query and refilled only on page
                // 1 while online. Other pages therefore get no placeholder rows.
                PreResourceManager.Instance.ResFileListForQueryData.Clear();
                try
                {

                    if (App.IsOnline)
                    {
                        if (PageIndex == 1)
                        {
                            // Local records are loaded only on page 1, filtered by user, textbook,
                            // chapter, selected type, selected format and platform code.
                            locallist = PreResourceManager.Instance.GetLocalResList(App.User.UserId, SelectedChapter.TextbookId, SelectedChapter.ChapterId, "",
                            SelectedResType.ResTypeId, SelectedResFormat.Key, App.User.PlatformData.LoginPlantFormCode, "0");
                            locallist.ForEach(o =>
                            {
                                // Both times are set to the same value, so the poller sees a file
                                // as changed only after it is written again.
                                o.OldWriteTime = File.GetLastWriteTime(o.FilePath);
                                o.LatestWriteTime = File.GetLastWriteTime(o.FilePath);
                            });

                            // These id lists split pending local records by the IsUploading value
                            // set in UploadResource: "1" for a new upload and "2" for an edit
                            // upload.
                            var localNewUploadingIdlist = locallist.Where(o => o.IsUploading == "1").Select(r => r.Id).ToList();
                            var localEditUploadingIdlist = locallist.Where(o => o.IsUploading == "2").Select(r => r.Id).ToList();
                            //插入新建未上传的到列表
                            var uploadingList = TransportManager<Uploader, UploadManager>.Instance.TaskList.Where(r =>
                                r.State != TaskState.Disable &&
                                r.TaskInfo is ResourceAddTaskInfo &&
                                localNewUploadingIdlist.Contains(r.Id)).ToList();
                            // Every upload task that is not disabled, carries a
                            // ResourceAddTaskInfo and has an id in the new-upload list becomes a
                            // placeholder row marked IsNewUpload. An id already present is
                            // skipped. When the task has no classification id, the one from its
                            // inner task info is used. Inserting at index 0 lists the rows in
                            // reverse task order.
                            uploadingList.ForEach(item =>
                            {
                                if (!PreResourceManager.Instance.ResFileListForQueryData.Select(o => o.CourseId).Contains(item.Id))
                                {
                                    PreResourceManager.Instance.ResFileListForQueryData.Insert(0, new TeacherAssistant.Models.PreResource.ResFile
                                    {
                                        CourseId = item.Id,
                                        Source = "0",
                                        isShare = 0,
                                        Title = item.Title,
                                        FileExt = item.Ext.TrimStart('.'),
                                        CreateTime = item.CreatedDateTime,
                                        CreatorName = item.CreatorName,
                                        ClassfiitonId = item.ClassfiitonId ?? (item.InnerInfo as ResourceAddTaskInfo).ClassfiitonId,
                                        FileSize = Quanevel.Common.Controls.Converter.ByteConverter.GetSizeText(item.FileSize),
                                        IsNewUpload = true
                                    });
                                }
                            });

                            // Edit uploads become placeholder rows in the same way, but with no
                            // duplicate check, no creator or classification, and IsNewUpload
                            // false.
                            var editinguploadingList = TransportManager<Uploader, UploadManager>.Instance.TaskList.Where(r =>
                                r.State != TaskState.Disable &&
                                r.TaskInfo is ResourceAddTaskInfo &&
                                localEditUploadingIdlist.Contains(r.Id)).ToList();
                            editinguploadingList.ForEach(item =>
                            {
                                PreResourceManager.Instance.ResFileListForQueryData.Insert(0, new TeacherAssistant.Models.PreResource.ResFile
                                {
                                    CourseId = item.Id,
                                    Source = "0",
                                    isShare = 0,
                                    Title = item.Title,
                                    FileExt = item.Ext.TrimStart('.'),
                                    CreateTime = item.CreatedDateTime,
                                    FileSize = Quanevel.Common.Controls.Converter.ByteConverter.GetSizeText(item.FileSize),
                                    IsNewUpload = false
                                });
                            });
                        }


                        // The server page is fetched for every page index. Placeholder rows come
                        // first, then the server rows. Example: two pending uploads and a full
                        // server page of 20 give 22 rows on page 1. The total comes from the
                        // server only when it returns page info; otherwise it stays 0.
                        var resp = PreResourceManager.Instance.GetMyResource(SelectedChapter.ChapterId, SelectedResType.ResTypeId, SelectedResFormat.Key, PageIndex, PageSize, "");
                        result.DataList.AddRange(PreResourceManager.Instance.ResFileListForQueryData);//新上传中和转码中的
                        result.DataList.AddRange(resp.DataList);
                        if (resp.PageInfo != null)
                        {
                            result.PageInfo.RecordCount = resp.PageInfo.RecordCount;
                        }
                        // Offline-stored resources are added only as local records, so that rows
                        // can be matched to local files. A format key of "0" and an empty type id
                        // both become null filters.
                        var offlinchapterRes = MyResourceManager.GetOfflineResource(App.User.UserId, SelectedChapter.ChapterId, App.User.PlatformData.LoginPlantFormCode, SelectedResFormat.Key == "0" ? null : SelectedResFormat.Key, SelectedResType.ResTypeId == "" ? null : SelectedResType.ResTypeId);//修改离线处理
                        offlinchapterRes.ForEach(o =>
                        {
                            locallist.Add(new LocalRes
                            {
                                Id = o.CourseId,
                                FilePath = o.ResFullPath,
                                UploadTime = o.CreateTime.ToString(),
                                Md5 = o.Md5,
                                OldWriteTime = File.GetLastWriteTime(o.ResFullPath),
                                LatestWriteTime = File.GetLastWriteTime(o.ResFullPath)
                            });
                        });
                    }
                    else
                    {
                        //离线模式
                        locallist = new List<LocalRes>();
                        // Offline mode uses the same offline-resource lookup with the same mapping
                        // of "0" and empty filters to null.
                        var offlinchapterRes = MyResourceManager.GetOfflineResource(App.User.UserId, SelectedChapter.ChapterId, App.User.PlatformData.LoginPlantFormCode, SelectedResFormat.Key == "0" ? null : SelectedResFormat.Key, SelectedResType.ResTypeId == "" ? null : SelectedResType.ResTypeId);//修改离线处理                    
                        offlinchapterRes.ForEach(o =>
                        {
                            locallist.Add(new LocalRes
                            {
                                Id = o.CourseId,
                                FilePath = o.ResFullPath,
                                UploadTime = o.CreateTime.ToString()
                            });
                        });

                        // Offline rows are built only on page 1, each inserted at index 0, so they
                        // appear in reverse order. A row whose creation time cannot be converted
                        // is logged and left out, and the total is set to 0.
                        if (PageIndex == 1)
                        {
                            foreach (var o in offlinchapterRes)
                            {
                                try
                                {
                                    result.DataList.Insert(0, new TeacherAssistant.Models.PreResource.ResFile
                                    {
                                        CourseId = o.CourseId,
                                        Source = o.Source,
                                        isShare = 0,
                                        Title = o.Title,
                                        FileExt = o.FileExt,
                                        CreateTime = Convert.ToDateTime(o.CreateTime),
                                        FileSize = o.FileSize,
                                        CreatorName = o.CreatorName,
                                        ClassfiitonId = o.ClassfiitonId,
                                        Md5 = o.Md5,
                                        IsNewUpload = false,
                                    });
                                }
                                catch (Exception ex)
                                {

                                    Logger.Log.Warn("读取我的资源本地数据失败！", ex);
                                }
                            }
                            result.PageInfo.RecordCount = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and then rethrown, so the completion delegate
                    // receives it in e.Error and clears the list.
                    Logger.Log.Warn("读取我的资源本地数据失败！", ex);
                    throw ex;
                }
                finally
                {
                    // The finally block builds the lookup even after a failure. The first record
                    // for an id wins. For example, when the local store and the offline list both
                    // have id X, the entry from GetLocalResList is kept.
                    foreach (var item in locallist)
                    {
                        if (!localmodels.ContainsKey(item.Id))
                            localmodels[item.Id] = item;
                    }
                }

                ObservableCollection<ResFileModel> list = new ObservableCollection<ResFileModel>();
                if (result.DataList != null)
                {
                    foreach (var item in result.DataList)
                    {
                        // Each row is wrapped in a model. A local record is attached only when its
                        // file exists on disk. The MD5 check is skipped while the file is locked.
                        // The file's write time becomes both ModifyTime and the poller's
                        // OldWriteTime baseline.
                        ResFileModel rm = new ResFileModel(item, this);
                        try
                        {
                            if (localmodels.ContainsKey(item.CourseId))
                            {
                                var localModel = localmodels[item.CourseId];
                                if (File.Exists(localModel.FileFullPath))
                                {
                                    rm.LocalRes = localModel;
                                    if (!FileHelper.IsFileLocked(new FileInfo(localModel.FileFullPath)))
                                    {
                                        rm.CheckMd5AndUpdate();//每次更新资源的时候完成md5的校验
                                    }
                                    var mFileProperty = new FileInfo(localModel.FileFullPath);
                                    rm.LocalRes.ModifyTime = mFileProperty.LastWriteTime.ToString();
                                    rm.LocalRes.OldWriteTime = mFileProperty.LastWriteTime;
                                }
                                else
                                {
                                    // A local record whose file is gone is deleted from the local
                                    // store, and the row is shown without local data.
                                    PreResourceManager.Instance.DeleteLocalRes(localModel);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while attaching local data is logged, but the row is still
                            // added.
                            Logger.Log.Warn("读取我的资源本地数据失败！", ex);
                        }
                        list.Add(rm);

                    }
                    models = list;
                    // models and list are the same collection. When a cached model has the same
                    // CourseId as a fresh row, the cached instance takes that row's place at the
                    // same index.
                    if (PreResourceManager.Instance.ResModelsCache != null)
                    {
                        for (int i = 0; i < PreResourceManager.Instance.ResModelsCache.Count; i++)
                        {
                            for (int j = 0; j < list.Count; j++)
                            {
                                if (PreResourceManager.Instance.ResModelsCache[i].Res.CourseId == list[j].Res.CourseId)
                                {
                                    var index = models.IndexOf(list[j]);
                                    models.RemoveAt(index);
                                    models.Insert(index, PreResourceManager.Instance.ResModelsCache[i]);
                                }
                            }
                        }
                    }
                }
                // The tuple carries the record count and the rows, which the completion delegate
                // reads as Item1 and Item2.
                return new Tuple<int, ObservableCollection<ResFileModel>>(result.PageInfo.RecordCount, models);
            }, e =>
            {
                if (e.Error == null)
                {
                    // The whole collection is replaced, and the polling thread copies the new list
                    // on its next tick.
                    CurrentObjectList = e.Result.Item2;
                    this.TotalCount = e.Result.Item1;
                }
                else
                {
                    // On error the count is zeroed and the existing collection is cleared in
                    // place.
                    this.TotalCount = 0;
                    CurrentObjectList.Clear();
                    Logger.Log.Error("获取我的资源失败！", e.Error);
                }
            });
        }

        /// <summary>
        /// 刷新视图
        /// </summary>
        /// <param name="o"></param>
        public void RefreshView(object o)
        {
            // The argument is ignored, and the method simply requeries the current page.
            QueryData();
        }

        public override void PageSwitch()
        {
            // Only queues a message code. The page data is not reloaded here.
            MessageQueueManage.MessageQueue("JCZY-PC052");
        }
    }
}
