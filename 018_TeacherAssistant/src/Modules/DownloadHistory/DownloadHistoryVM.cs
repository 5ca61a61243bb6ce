/*
 * Backs a transfer-history page that lists the current user's download and upload tasks, split
 * into four tabs (downloading, downloaded, uploading, uploaded) and paged. Changing CheckState, or
 * any Added, Ended or Removed event from the download and upload transport managers, leads to
 * InitSource. InitSource rebuilds the toolbar commands, refilters and sorts the full task list,
 * and recomputes the visible page slice. Row commands start, pause, cancel, delete or preview a
 * single task. Preview picks a window based on the concrete TaskInfo type. Register and UnRegister
 * must be called in pairs by the owner so the manager events keep the list current.
 */
namespace TeacherAssistant.Modules.DownloadHistory
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using TeacherAssistant.Beike.ViewModel;
    using TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network;
    using TeacherAssistant.Controls;
    using TeacherAssistant.Controls.ViewModel;
    using TeacherAssistant.Core;
    using TeacherAssistant.Models.Beike;
    using TeacherAssistant.Models.Classroom;
    using TeacherAssistant.Models.PreResource;
    using TeacherAssistant.Modules;
    using TeacherAssistant.Modules.Classroom;
    using TeacherAssistant.Modules.Login;
    using TeacherAssistant.Services;
    using Quanevel.Common.Business;
    using Quanevel.Common.Business.ViewModel;
    using Quanevel.Common.Controls;
    using Quanevel.Common.ManageUserBehavior;
    using Quanevel.Common.NetTask;
    using Quanevel.Common.Tool.Preview;
    using Quanevel.Common.Utility;
    using Quanevel.Common.Utility.Commands;
    using Quanevel.Common.Utility.Logger;
    using TestApp.EduxView.ViewModel;
    using System.IO;
    using System.Reflection;
    using TeacherAssistant.Beike.View;

    /// <summary>
    /// Holds two lists. CurrentAllObjList is every task matching the active tab; the inherited
    /// CurrentObjectList is the page of it that is shown.
    /// </summary>
    public class DownloadHistoryVM : PageListViewModel<INetTask>, IDisposable
    {
        /// <summary>
        /// Starts at Downloading, which is why the constructor loads that tab itself: setting
        /// CheckState to the same value would not trigger a rebuild.
        /// </summary>
        private DownloadCheckStateEnum _CheckState = DownloadCheckStateEnum.Downloading;
        /// <summary>
        /// Full filtered and sorted task list for the active tab, replaced wholesale by InitSource.
        /// PageChanged slices it into CurrentObjectList.
        /// </summary>
        private ObservableCollection<INetTask> CurrentAllObjList = new ObservableCollection<INetTask>();
        public DependencyObject viewObj = null;
        /// <summary>
        /// Guards against opening a second courseware preview. It stays non-null while the window
        /// is open and is reset to null by the window's Closed handler.
        /// </summary>
        private EduxPreviewWindow eduxPreviewWindow = null;

        /// <summary>
        /// Wires the per-row commands, loads the Downloading tab and subscribes to paging.
        /// Transport-manager events are not attached here; that only happens in Register.
        /// </summary>
        public DownloadHistoryVM()
        {
            // Each row command shows a different message code depending on whether the row is a
            // Downloader or any other task (an upload), so both kinds share one command.
            this.StartCommand = new DelegateCommand<INetTask>(delegate (INetTask item) {
                item.Start();
                if (item is Downloader)
                {
                    MessageQueueManage.MessageQueue("GRZX-PC041");
                }
                else
                {
                    MessageQueueManage.MessageQueue("GRZX-PC035");
                }
            });
            // Pauses the single row task and reports it with the download or upload message code,
            // mirroring StartCommand.
            this.PauseCommand = new DelegateCommand<INetTask>(delegate (INetTask item) {
                item.Pause();
                if (item is Downloader)
                {
                    MessageQueueManage.MessageQueue("GRZX-PC040");
                }
                else
                {
                    MessageQueueManage.MessageQueue("GRZX-PC034");
                }
            });
            // Cancelling an upload also undoes its local side effects. The same steps are repeated
            // in the batch cancel built by InitSource, so both places must be changed together.
            this.CancelCommand = new DelegateCommand<INetTask>(delegate (INetTask item) {
                item.Cancel();
                // A cancelled resource upload asks MyResourcesViewModel to refresh and removes the
                // local resource record, but only if one exists for this user, id and platform
                // code.
                if (item.TaskInfo is ResourceAddTaskInfo)
                {
                    if (item is Uploader)
                    {
                        RefreshManager.AddToRefreshOrNow(typeof(TeacherAssistant.Modules.PreResource.MyResourcesViewModel).Name);
                        string id = (item as Uploader).Id;
                        if (PreResourceManager.Instance.ExistLocalRes(App.User.UserId, id, App.User.PlatformData.LoginPlantFormCode))
                        {
                            PreResourceManager.Instance.DeleteLocalRes(new LocalRes { Id = id });
                        }
                    }
                }
                else if (item.TaskInfo is ClassroomTaskInfo2)
                {
                    // Cancelled classroom uploads get the same treatment: the classroom list view
                    // model is queued for refresh and any matching local classroom record is
                    // deleted.
                    RefreshManager.AddToRefreshOrNow(typeof(MyClassroomViewListModel).Name);
                    string classroomId = (item as Uploader).Id;
                    if (ClassroomManager.Instance.ExistLocalClassroom(App.User.UserId, classroomId, App.User.PlatformData.LoginPlantFormCode))
                    {
                        ClassroomManager.Instance.DeleteLocalClassroom(new LocalClassroom
                        {
                            Id = classroomId
                        });
                    }
                }
                // The cancel message is chosen only after the cleanup above has run.
                if (item is Downloader)
                {
                    MessageQueueManage.MessageQueue("GRZX-PC042");
                }
                else
                {
                    MessageQueueManage.MessageQueue("GRZX-PC036");
                }
            });
            // Removes the task from its transport manager and then deletes its serialized task
            // file from disk. The displayed list is not rebuilt by this command itself.
            this.DeleteCommand = new DelegateCommand<INetTask>(delegate (INetTask item) {
                if (item is Downloader)
                {
                    TransportManager<Downloader, DownloadManager>.Instance.Remove(item as Downloader);
                    MessageQueueManage.MessageQueue("GRZX-PC044");
                }
                else
                {
                    MessageQueueManage.MessageQueue("GRZX-PC038");
                    TransportManager<Uploader, UploadManager>.Instance.Remove(item as Uploader);
                }
                // Runs after the manager removal, so the on-disk .dat record does not outlive the
                // task.
                this.DeleteSerializeFile(item);
            });
            // Preview goes through PreviewTask, which requires the app to be online.
            this.PreviewCommand = new DelegateCommand<INetTask>(new Action<INetTask>(this.PreviewTask));
            // Called directly because _CheckState already equals Downloading, so the CheckState
            // setter would not fire.
            this.InitSource(DownloadCheckStateEnum.Downloading);
            // Detached again in Dispose.
            base.PageChangedEvent += new Action<int>(this.DownloadHistoryVM_PageChangedEvent);
        }

        private void DownloadHistoryVM_PageChangedEvent(int obj)
        {
            this.PageChanged();
        }

        /// <summary>
        /// Opens a preview window suited to the task's TaskInfo type, or shows an info message when
        /// the type is not recognised. Because these are sequential is checks, the first matching
        /// branch wins: a TaskInfo type that matches an earlier branch never reaches the generic
        /// DownloadInfo branch near the end.
        /// </summary>
        public void PreviewTask(INetTask task)
        {
            // When offline, nothing is previewed and the app's offline notice is shown instead.
            if (App.IsOnline)
            {
                // Classroom tasks only carry an id; the detail is fetched asynchronously by
                // PreviewClassroom.
                if (task.TaskInfo is ClassroomTaskInfo2)
                {
                    ClassroomTaskInfo2 info = task.TaskInfo as ClassroomTaskInfo2;
                    this.PreviewClassroom(info.ClassRoomId);
                }
                else if (task.TaskInfo is CoursewareAddOrEditTaskInfo)
                {
                    CoursewareAddOrEditTaskInfo info = task.TaskInfo as CoursewareAddOrEditTaskInfo;
                    // Copies the task's size and finish time into the courseware before
                    // previewing, so the preview shows the upload's values rather than whatever
                    // the courseware held before.
                    info.Res.FileSize = task.FileSize;
                    info.Res.UploadTime = task.FinishDateTime;
                    this.PreviewBeKe(info.Res);
                }
                else if (task.TaskInfo is CoursewareDownloadTaskInfo)
                {
                    CoursewareDownloadTaskInfo info = task.TaskInfo as CoursewareDownloadTaskInfo;
                    this.PreviewBeKe(info.Res);
                }
                else if (task.TaskInfo is CoursewareUploadMatchResultTaskInfo)
                {
                    CoursewareUploadMatchResultTaskInfo info = task.TaskInfo as CoursewareUploadMatchResultTaskInfo;
                    this.PreviewBeKe(info.Res);
                }
                else if (task.TaskInfo is CoursewareUploadMatchResultTaskInfoNew)
                {
                    CoursewareUploadMatchResultTaskInfoNew info = task.TaskInfo as CoursewareUploadMatchResultTaskInfoNew;
                    this.PreviewBeKe(info.Res);
                }
                else if (task.TaskInfo is CoursewareDownloadTaskInfoDiff)
                {
                    CoursewareDownloadTaskInfoDiff info = task.TaskInfo as CoursewareDownloadTaskInfoDiff;
                    this.PreviewBeKe(info.Res);
                }
                else if (task.TaskInfo is GRZXCoursewareDownInfo)
                {
                    GRZXCoursewareDownInfo info = task.TaskInfo as GRZXCoursewareDownInfo;
                    this.PreviewBeKe(info.Res);
                }
                else if (task.TaskInfo is ResourceDownloadTaskInfo)
                {
                    ResourceDownloadTaskInfo info = task.TaskInfo as ResourceDownloadTaskInfo;
                    this.PreviewResouse(info.Res);
                }
                else if (task.TaskInfo is ResourceAddTaskInfo)
                {
                    ResourceAddTaskInfo info = task.TaskInfo as ResourceAddTaskInfo;
                    this.PreviewResouse(info.Res);
                }
                else if (task.TaskInfo is PPTCourseDownloadTask)
                {
                    PPTCourseDownloadTask info = task.TaskInfo as PPTCourseDownloadTask;
                    this.PreviewResouse(info.resfile);
                }
                else if (task.TaskInfo is PPTCourseAddTaskInfo)
                {
                    PPTCourseAddTaskInfo info = task.TaskInfo as PPTCourseAddTaskInfo;
                    this.PreviewResouse(info.ResFile);
                }
                else if (task.TaskInfo is ResourceEditTaskInfo)
                {
                    ResourceEditTaskInfo info = task.TaskInfo as ResourceEditTaskInfo;
                    this.PreviewResouse(info.Res);
                }
                else if (task.TaskInfo is GRZXResDownInfo)
                {
                    GRZXResDownInfo info = task.TaskInfo as GRZXResDownInfo;
                    this.PreviewResouse(info.Res);
                }
                else if (task.TaskInfo is DownloadInfo)
                {
                    // The generic DownloadInfo branch catches its own exceptions: any failure is
                    // logged and reported with the same info message as the other unpreviewable
                    // cases.
                    try
                    {
                        DownloadInfo downloadInfo = task.TaskInfo as DownloadInfo;
                        if ((downloadInfo == null) || (downloadInfo.Id == null))
                        {
                            Msg.ShowInfo("无法查看当前的记录！");
                        }
                        else
                        {
                            // Ids of 8 characters or fewer cannot carry the 8-character suffix
                            // checked below, so they go straight to a preview by id and extension.
                            if (downloadInfo.Id.Length <= 8)
                            {
                                new PreviewView(downloadInfo.Id, downloadInfo.Ext).ShowDialog(null, true);
                                return;
                            }
                            // The last 8 characters are compared with "homework". For example, an
                            // id "abc123homework" (14 characters) yields suffix "homework". An id
                            // "abcdefghij" yields "cdefghij" and takes the URL preview below.
                            string suffix = downloadInfo.Id.Substring(downloadInfo.Id.Length - 8);
                            string idWithoutSuffix = downloadInfo.Id.Substring(0, downloadInfo.Id.Length - 8);
                            if (suffix != "homework")
                            {
                                // Non-homework ids are previewed from their URL, with the third
                                // argument false.
                                new PreviewView(downloadInfo.Id, downloadInfo.Url, false).ShowDialog(null, true);
                            }
                            else if (suffix == "homework")
                            {
                                HomeWorkDownloadTaskInfo homeworkInfo = downloadInfo as HomeWorkDownloadTaskInfo;
                                // A homework task with a file id is previewed by that file id.
                                // Otherwise it falls back to its URL, and with neither an info
                                // message is shown.
                                if (((homeworkInfo != null) && (homeworkInfo.Res != null)) && !string.IsNullOrEmpty(homeworkInfo.Res.Fid))
                                {
                                    new PreviewView(homeworkInfo.Res.Fid, downloadInfo.Ext).ShowDialog(null, true);
                                }
                                else if (!string.IsNullOrEmpty(downloadInfo.Url))
                                {
                                    // Strips every dot from the extension. "mp4" becomes ".mp4"
                                    // and then "mp4"; ".mp4" becomes "..mp4", then ".mp4", then
                                    // "mp4". This step writes the normalized value back into the
                                    // task info.
                                    downloadInfo.Ext = ("." + downloadInfo.Ext).Replace("..", ".").Replace(".", "");
                                    // The check is a case-insensitive substring match. MP3 and MP4
                                    // use the URL preview with false, the same call as the
                                    // non-homework branch.
                                    if (downloadInfo.Ext.ToUpper().Contains("MP3") || downloadInfo.Ext.ToUpper().Contains("MP4"))
                                    {
                                        new PreviewView(downloadInfo.Id, downloadInfo.Url, false).ShowDialog(null, true);
                                    }
                                    else if (PreviewType.CheckControlType(PreviewControlType.Video, downloadInfo.Ext))
                                    {
                                        // Other extensions that PreviewType accepts as video use
                                        // the URL preview with true; any remaining extension is
                                        // refused.
                                        new PreviewView(downloadInfo.Id, downloadInfo.Url, true).ShowDialog(null, true);
                                    }
                                    else
                                    {
                                        Msg.ShowInfo("无法查看当前的记录！");
                                    }
                                }
                                else
                                {
                                    Msg.ShowInfo("无法查看当前的记录！");
                                }
                            }
                            else
                            {
                                Msg.ShowInfo("无法查看当前的记录！");
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Logged, then reported to the user like any other unpreviewable record.
                        Log.Error(exception);
                        Msg.ShowInfo("无法查看当前的记录！");
                    }
                }
                else
                {
                    Msg.ShowInfo("无法查看当前的记录！");
                }
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        /// <summary>
        /// Fetches the classroom detail off the UI thread and opens the classroom preview window in
        /// the completion callback. Errors in either stage are only logged; nothing is shown to the
        /// user.
        /// </summary>
        public void PreviewClassroom(string classRoomId)
        {
            try
            {
                // The outer try covers only starting the async call; exceptions thrown inside the
                // callback are handled by the inner try.
                AsyncHelper.DoAsync<ClassRoomEntity>(() => ClassroomManager.Instance.GetClassroomDetail(classRoomId), delegate (AsyncEventArgs<ClassRoomEntity> e)
                {
                    try
                    {
                        if (e.Error == null)
                        {
                            ClassRoomEntity result = e.Result;
                            if (result != null)
                            {
                                // The requested id is written onto the returned entity before it
                                // is shown. The window opens only when the call has no error and
                                // returns a non-null result.
                                result.Id = classRoomId;
                                new MyRecordKeTangPreWindow(result).ShowDialog(null, true);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Log.Error(exception);
                    }
                });
            }
            catch (Exception exception)
            {
                Log.Error(exception);
            }
        }

        /// <summary>
        /// Opens the courseware preview window, at most one at a time. If a window from an earlier
        /// call is still open, the call does nothing at all. Exceptions are logged, not rethrown.
        /// </summary>
        public void PreviewBeKe(Courseware course)
        {
            try
            {
                // All setup happens inside this check, so nothing on the passed courseware is
                // changed while a window is already open.
                if (this.eduxPreviewWindow == null)
                {
                    this.eduxPreviewWindow = new EduxPreviewWindow(true);
                    this.eduxPreviewWindow.Topmost = true;
                    // Clearing the field on close is what allows the next preview to open.
                    this.eduxPreviewWindow.Closed += delegate (object o, EventArgs ev) {
                        this.eduxPreviewWindow = null;
                    };
                    // This changes the caller's courseware object itself, not a copy.
                    course.FileExt = "edux";
                    // The per-courseware cache folder sits under the application base directory,
                    // named by the courseware Id.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempPreview", course.Id);
                    LocalViewModel vm = null;
                    if (Directory.Exists(path))
                    {
                        // A non-empty cache folder selects the local mode: the view model is keyed
                        // by course.Id with the file count passed in. For example, 5 cached files
                        // give a file count of 5.
                        int length = Directory.GetFiles(path).Length;
                        if (length > 0)
                        {
                            vm = new LocalViewModel(course.Id, true, false, null, length);
                        }
                        else
                        {
                            // An empty or missing cache folder falls back to the resource id with
                            // a count of 0.
                            vm = new LocalViewModel(course.ResId, false, false, null, 0);
                        }
                    }
                    else
                    {
                        vm = new LocalViewModel(course.ResId, false, false, null, 0);
                    }
                    vm.Res = course;
                    vm.VisMyBeikeShow = Visibility.Collapsed;
                    vm.VisShareBeikeShow = Visibility.Collapsed;
                    // The window's myRecord element is hidden before the dialog opens.
                    this.eduxPreviewWindow.myRecord.Visibility = Visibility.Hidden;
                    EduxViewModel dataContext = new EduxViewModel();
                    dataContext.View = vm;
                    dataContext.Title = course.Title;
                    this.eduxPreviewWindow.DataContext = dataContext;
                    // Shown modally, so this call returns only after the window closes; the Closed
                    // handler has already cleared the field by then.
                    this.eduxPreviewWindow.ShowDialog(null, true);
                }
            }
            catch (Exception exception)
            {
                Log.Error("预览课件时出错", exception);
            }
        }

        /// <summary>
        /// Opens a modal preview for a resource file by its Fid and extension, with a non-shared
        /// view model and the window's myRecord element hidden. Unlike PreviewBeKe, it has no
        /// single-window guard and no exception handling.
        /// </summary>
        public void PreviewResouse(ResFile resFile)
        {
            ResourcePreviewView view = new ResourcePreviewView(resFile.Fid, resFile.FileExt, true);
            LocalResourceViewModel viewModel = new LocalResourceViewModel();
            viewModel.Res = resFile;
            viewModel.IsShared = false;
            view.myRecord.Visibility = Visibility.Hidden;
            view.DataContext = viewModel;
            view.ShowDialog(null, true);
        }

        private void PageChanged()
        {
            // Paging is 1-based. With PageSize 10 and PageIndex 3 it skips 20 tasks and takes the
            // 21st to 30th; a page past the end yields an empty collection.
            this.CurrentObjectList = new ObservableCollection<INetTask>(this.CurrentAllObjList.Skip<INetTask>(base.PageSize * (base.PageIndex - 1)).Take<INetTask>(base.PageSize));
        }

        /// <summary>
        /// Rebuilds everything that depends on the tab: the toolbar commands, the filtered and
        /// sorted full list, the display titles of courseware tasks, TotalCount, IsEmpty, the
        /// current page and the four counter properties. The steps run in that order, because
        /// paging and counts read the new list.
        /// </summary>
        public void InitSource(DownloadCheckStateEnum cState)
        {
            ObservableCollection<CommandItem> commands = base.Commands;
            commands.Clear();
            // Finished tabs offer only batch delete; running tabs offer batch start, pause and
            // cancel.
            if (((cState == DownloadCheckStateEnum.Downloded) || (cState == DownloadCheckStateEnum.Uploaded)))
            {
                commands.Add(CommandItem.CreateDeleteItem1(new DelegateCommand(new Action(this.DeleteAll)), "删除", "删除"));
            }
            else
            {
                commands.Add(CommandItem.CreateStartItem(new DelegateCommand(delegate {
                    // Copies the selection first, so the loop does not enumerate the live
                    // SelectedItems while task state changes during it.
                    List<INetTask> list = new List<INetTask>(base.SelectedItems);
                    foreach (INetTask task in list)
                    {
                        task.Start();
                    }
                }), "开始", "开始"));
                commands.Add(CommandItem.CreatePauseItem(new DelegateCommand(delegate {
                    List<INetTask> list = new List<INetTask>(base.SelectedItems);
                    foreach (INetTask task in list)
                    {
                        task.Pause();
                    }
                }), "暂停", "暂停"));
                commands.Add(CommandItem.CreateCancelItem(new DelegateCommand(delegate {
                    List<INetTask> list = new List<INetTask>(base.SelectedItems);
                    foreach (INetTask task in list)
                    {
                        // Same cancel cleanup as the CancelCommand row command, applied to each
                        // selected task, but without the per-task message.
                        task.Cancel();
                        if (task.TaskInfo is ResourceAddTaskInfo)
                        {
                            if (task is Uploader)
                            {
                                RefreshManager.AddToRefreshOrNow(typeof(TeacherAssistant.Modules.PreResource.MyResourcesViewModel).Name);
                                string id = (task as Uploader).Id;
                                if (PreResourceManager.Instance.ExistLocalRes(App.User.UserId, id, App.User.PlatformData.LoginPlantFormCode))
                                {
                                    PreResourceManager.Instance.DeleteLocalRes(new LocalRes { Id = id });
                                }
                            }
                        }
                        else if (task.TaskInfo is ClassroomTaskInfo2)
                        {
                            RefreshManager.AddToRefreshOrNow(typeof(MyClassroomViewListModel).Name);
                            string classroomId = (task as Uploader).Id;
                            if (ClassroomManager.Instance.ExistLocalClassroom(App.User.UserId, classroomId, App.User.PlatformData.LoginPlantFormCode))
                            {
                                ClassroomManager.Instance.DeleteLocalClassroom(new LocalClassroom
                                {
                                    Id = classroomId
                                });
                            }
                        }
                    }
                }), "取消", "取消"));
            }
            // Each tab keeps tasks of the current user that are not flagged IsShowMyRecord.
            // Running tabs keep tasks whose state is not Finished and sort them newest-created
            // first. Finished tabs keep only Finished tasks and sort them by most recent finish
            // time.
            if (cState == DownloadCheckStateEnum.Downloading)
            {
                this.CurrentAllObjList = new ObservableCollection<INetTask>(from r in TransportManager<Downloader, DownloadManager>.Instance.TaskList
                    where (r.State != TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord)
                    orderby r.CreatedDateTime descending
                    select r);
                this.CurrentAllObjList = new ObservableCollection<INetTask>(from r in this.CurrentAllObjList
                    orderby r.CreatedDateTime descending
                    select r);
                foreach (INetTask task in this.CurrentAllObjList)
                {
                    if (task.TaskInfo is CoursewareDownloadTaskInfo)
                    {
                        CoursewareDownloadTaskInfo taskInfo = task.TaskInfo as CoursewareDownloadTaskInfo;
                        // Courseware downloads are displayed under the courseware title plus
                        // ".edux", with the courseware's size. For example, a title "Lesson 1"
                        // becomes "Lesson 1.edux". These values are written onto the shared task
                        // info objects.
                        taskInfo.Title = taskInfo.Res.Title + ".edux";
                        taskInfo.FileSize = taskInfo.Res.FileSize;
                        taskInfo.Ext = "edux";
                    }
                    else if (task.TaskInfo is CoursewareDownloadTaskInfoDiff)
                    {
                        CoursewareDownloadTaskInfoDiff diff = task.TaskInfo as CoursewareDownloadTaskInfoDiff;
                        diff.Title = diff.Res.Title + ".edux";
                        diff.FileSize = diff.Res.FileSize;
                        diff.Ext = "edux";
                    }
                }
            }
            else if (cState == DownloadCheckStateEnum.Downloded)
            {
                // Completed downloads, newest finish first.
                this.CurrentAllObjList = new ObservableCollection<INetTask>(from r in TransportManager<Downloader, DownloadManager>.Instance.TaskList
                    where (r.State == TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord)
                    orderby r.FinishDateTime descending
                    select r);
                this.CurrentAllObjList = new ObservableCollection<INetTask>(from r in this.CurrentAllObjList
                    orderby r.FinishDateTime descending
                    select r);
                foreach (INetTask task in this.CurrentAllObjList)
                {
                    if (task.TaskInfo is CoursewareDownloadTaskInfo)
                    {
                        CoursewareDownloadTaskInfo taskInfo = task.TaskInfo as CoursewareDownloadTaskInfo;
                        taskInfo.Title = taskInfo.Res.Title + ".edux";
                        taskInfo.FileSize = taskInfo.Res.FileSize;
                        taskInfo.Ext = "edux";
                    }
                    else if (task.TaskInfo is CoursewareDownloadTaskInfoDiff)
                    {
                        CoursewareDownloadTaskInfoDiff diff = task.TaskInfo as CoursewareDownloadTaskInfoDiff;
                        diff.Title = diff.Res.Title + ".edux";
                        diff.FileSize = diff.Res.FileSize;
                        diff.Ext = "edux";
                    }
                }
            }
            else if (cState == DownloadCheckStateEnum.Uploading)
            {
                // Pending uploads. Only the upload match-result courseware type gets the ".edux"
                // title rewrite here.
                this.CurrentAllObjList = new ObservableCollection<INetTask>(from r in TransportManager<Uploader, UploadManager>.Instance.TaskList
                    where (r.State != TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord)
                    orderby r.CreatedDateTime descending
                    select r);
                foreach (INetTask task in this.CurrentAllObjList)
                {
                    if (task.TaskInfo is CoursewareUploadMatchResultTaskInfo)
                    {
                        CoursewareUploadMatchResultTaskInfo taskInfo = task.TaskInfo as CoursewareUploadMatchResultTaskInfo;
                        taskInfo.Title = taskInfo.Res.Title + ".edux";
                        taskInfo.FileSize = taskInfo.Res.FileSize;
                        taskInfo.Ext = "edux";
                    }
                }
            }
            else if (cState == DownloadCheckStateEnum.Uploaded)
            {
                // Completed uploads, newest finish first, with the same title rewrite as above.
                this.CurrentAllObjList = new ObservableCollection<INetTask>(from r in TransportManager<Uploader, UploadManager>.Instance.TaskList
                    where (r.State == TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord)
                    orderby r.FinishDateTime descending
                    select r);
                foreach (INetTask task in this.CurrentAllObjList)
                {
                    if (task.TaskInfo is CoursewareUploadMatchResultTaskInfo)
                    {
                        CoursewareUploadMatchResultTaskInfo taskInfo = task.TaskInfo as CoursewareUploadMatchResultTaskInfo;
                        taskInfo.Title = taskInfo.Res.Title + ".edux";
                        taskInfo.FileSize = taskInfo.Res.FileSize;
                        taskInfo.Ext = "edux";
                    }
                }
            }
            // Totals are taken from the full list before slicing, so the pager sees every matching
            // task, not just the current page.
            this.TotalCount = this.CurrentAllObjList.Count<INetTask>();
            base.IsEmpty = this.CurrentAllObjList.Count<INetTask>() == 0;
            // Recomputes the slice for the current PageIndex against the new list.
            this.PageChanged();
            this.RaiseChanged();
        }

        private void Instance_AddDownLoader(SimpleDownloader obj)
        {
            if (this.CheckState == DownloadCheckStateEnum.Downloading)
            {
                this.InitSource(this.CheckState);
            }
            this.RaisePropertyChanged("DownlodingCount");
        }

        private void item_Completed(INetTask obj)
        {
            if (obj is SimpleDownloader)
            {
                foreach (INetTask task in this.CurrentAllObjList)
                {
                    if ((task is SimpleDownloader) && ((task as SimpleDownloader).LoaderGuid == (obj as SimpleDownloader).LoaderGuid))
                    {
                        this.CurrentAllObjList.Remove(task);
                        break;
                    }
                }
                App.Current.Dispatcher.BeginInvoke(new Action(delegate {
                    this.InitSource(this.CheckState);
                }), new object[0]);
                this.RaisePropertyChanged("DownlodedCount");
            }
        }

        /// <summary>
        /// Batch delete for the finished tabs. Which manager a selected task is removed from
        /// depends on the active tab, not on the task's own type. The list is rebuilt once at the
        /// end.
        /// </summary>
        private void DeleteAll()
        {
            // Walks the selection from last to first while removing the tasks.
            for (int i = base.SelectedItems.Count - 1; i >= 0; i--)
            {
                if ((this.CheckState == DownloadCheckStateEnum.Downloded) || (this.CheckState == DownloadCheckStateEnum.Downloading))
                {
                    TransportManager<Downloader, DownloadManager>.Instance.Remove(base.SelectedItems[i] as Downloader);
                }
                else if ((this.CheckState == DownloadCheckStateEnum.Uploaded) || (this.CheckState == DownloadCheckStateEnum.Uploading))
                {
                    TransportManager<Uploader, UploadManager>.Instance.Remove(base.SelectedItems[i] as Uploader);
                }
                // Each task's .dat record is deleted right after its manager removal.
                this.DeleteSerializeFile(base.SelectedItems[i]);
            }
            // A single rebuild after the loop refreshes the list, totals and counters.
            this.InitSource(this.CheckState);
        }

        /// <summary>
        /// Deletes the serialized task record kept beside the executable. Uploaders use the Upload
        /// folder; every other task is treated as a Downloader. A missing file is a no-op, and a
        /// failed delete is logged, not thrown.
        /// </summary>
        private void DeleteSerializeFile(INetTask task)
        {
            string path;
            if (task is Uploader)
            {
                Uploader uploader = task as Uploader;
                path = string.Format(@"Users\{0}\Task\Upload\{1}.dat", uploader.UserId, uploader.Id);
                // The relative path is resolved against the folder of the executing assembly, not
                // the current working directory.
                string fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path);
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                        return;
                    }
                    catch (Exception exception)
                    {
                        Log.Error("删除上传记录序列化文件异常：", exception);
                        return;
                    }
                }
                return;
            }
            // Any task that is not an Uploader is cast to Downloader and uses the Download folder.
            Downloader downloader = task as Downloader;
            path = string.Format(@"Users\{0}\Task\Download\{1}.dat", downloader.UserId, downloader.Id);
            string fullPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path);
            if (File.Exists(fullPath))
            {
                try
                {
                    File.Delete(fullPath);
                }
                catch (Exception exception2)
                {
                    Log.Error("删除序下载记录列化文件异常：", exception2);
                }
            }
        }

        /// <summary>
        /// Attaches the same three handlers to both transport managers, so any add, end or remove
        /// from either one rebuilds the active tab. Calling it twice subscribes twice.
        /// </summary>
        public void Register()
        {
            TransportManager<Downloader, DownloadManager>.Instance.Added += new Action<INetTask>(this.Instance_Added);
            TransportManager<Downloader, DownloadManager>.Instance.Ended += new Action<INetTask>(this.Instance_Ended);
            TransportManager<Downloader, DownloadManager>.Instance.Removed += new Action<INetTask>(this.Instance_Removed);
            TransportManager<Uploader, UploadManager>.Instance.Added += new Action<INetTask>(this.Instance_Added);
            TransportManager<Uploader, UploadManager>.Instance.Ended += new Action<INetTask>(this.Instance_Ended);
            TransportManager<Uploader, UploadManager>.Instance.Removed += new Action<INetTask>(this.Instance_Removed);
        }

        /// <summary>
        /// Detaches what Register attached. Removal matches on target and method, so the new
        /// delegate instances still remove the earlier ones.
        /// </summary>
        public void UnRegister()
        {
            TransportManager<Downloader, DownloadManager>.Instance.Added -= new Action<INetTask>(this.Instance_Added);
            TransportManager<Downloader, DownloadManager>.Instance.Ended -= new Action<INetTask>(this.Instance_Ended);
            TransportManager<Downloader, DownloadManager>.Instance.Removed -= new Action<INetTask>(this.Instance_Removed);
            TransportManager<Uploader, UploadManager>.Instance.Added -= new Action<INetTask>(this.Instance_Added);
            TransportManager<Uploader, UploadManager>.Instance.Ended -= new Action<INetTask>(this.Instance_Ended);
            TransportManager<Uploader, UploadManager>.Instance.Removed -= new Action<INetTask>(this.Instance_Removed);
        }

        /// <summary>
        /// Each manager event queues InitSource on the WPF dispatcher, so the rebuild runs on the
        /// UI thread whichever thread raised the event. Several events in a row each queue their
        /// own rebuild.
        /// </summary>
        private void Instance_Ended(INetTask taskItem)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate {
                this.InitSource(this.CheckState);
            }), new object[0]);
        }

        private void Instance_Added(INetTask obj)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate {
                this.InitSource(this.CheckState);
            }), new object[0]);
        }

        private void Instance_Removed(INetTask taskItem)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate {
                this.InitSource(this.CheckState);
            }), new object[0]);
        }

        /// <summary>
        /// Notifies all four counters after every rebuild, since any tab change or task event can
        /// change their values.
        /// </summary>
        private void RaiseChanged()
        {
            this.RaisePropertyChanged<DownloadHistoryVM, int>(r => r.DownlodedCount);
            this.RaisePropertyChanged<DownloadHistoryVM, int>(r => r.DownlodingCount);
            this.RaisePropertyChanged<DownloadHistoryVM, int>(r => r.UploadedCount);
            this.RaisePropertyChanged<DownloadHistoryVM, int>(r => r.UploadingCount);
        }

        /// <summary>
        /// Returns the most recently created task across both managers, or null when both task
        /// lists are empty. Unlike the tabs, it does not filter by user or IsShowMyRecord.
        /// </summary>
        public INetTask GetLastTask()
        {
            List<INetTask> source = new List<INetTask>();
            source.AddRange(TransportManager<Downloader, DownloadManager>.Instance.TaskList);
            source.AddRange(TransportManager<Uploader, UploadManager>.Instance.TaskList);
            return source.OrderByDescending<INetTask, DateTime>(r => r.CreatedDateTime).FirstOrDefault<INetTask>();
        }

        /// <summary>
        /// Detaches paging and empties the full list. It does not detach the transport-manager
        /// handlers, so an owner that called Register must still call UnRegister.
        /// </summary>
        public void Dispose()
        {
            base.PageChangedEvent -= new Action<int>(this.DownloadHistoryVM_PageChangedEvent);
            this.CurrentAllObjList.Clear();
        }

        /// <summary>
        /// Each counter rescans its manager's TaskList on every read, using the same user,
        /// IsShowMyRecord and state filter as the matching tab in InitSource. They therefore match
        /// the tab totals only while those filters stay identical.
        /// </summary>
        public int DownlodedCount =>
            TransportManager<Downloader, DownloadManager>.Instance.TaskList.Count<Downloader>(r => (r.State == TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord));

        public int DownlodingCount =>
            TransportManager<Downloader, DownloadManager>.Instance.TaskList.Count<Downloader>(r => (r.State != TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord));

        public int UploadedCount =>
            TransportManager<Uploader, UploadManager>.Instance.TaskList.Count<Uploader>(r => (r.State == TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord));

        public int UploadingCount =>
            TransportManager<Uploader, UploadManager>.Instance.TaskList.Count<Uploader>(r => (r.State != TaskState.Finished) && ((r.UserId == App.User.UserId) && !r.IsShowMyRecord));

        /// <summary>
        /// Selects the active tab. Setting a new value raises the tab-dependent visibilities and
        /// rebuilds the list; setting the current value does nothing.
        /// </summary>
        public DownloadCheckStateEnum CheckState
        {
            get => 
                this._CheckState;
            set
            {
                // Without this equality check, every binding write would trigger a full rebuild
                // and reset the command list.
                if (this._CheckState != value)
                {
                    this._CheckState = value;
                    this.RaisePropertyChanged<DownloadHistoryVM, DownloadCheckStateEnum>(r => r.CheckState);
                    this.RaisePropertyChanged<DownloadHistoryVM, Visibility>(r => r.VisDown);
                    this.RaisePropertyChanged<DownloadHistoryVM, Visibility>(r => r.VisUpload);
                    this.RaisePropertyChanged<DownloadHistoryVM, Visibility>(r => r.VisComplete);
                    this.RaisePropertyChanged<DownloadHistoryVM, Visibility>(r => r.VisRuning);
                    this.InitSource(value);
                }
            }
        }

        /// <summary>
        /// The download columns are Collapsed, taking no layout space, unless a download tab is
        /// active; VisUpload is the same for the upload tabs.
        /// </summary>
        public Visibility VisDown =>
            ((this.CheckState != DownloadCheckStateEnum.Downloading) && (this.CheckState != DownloadCheckStateEnum.Downloded)) ? Visibility.Collapsed : Visibility.Visible;

        public Visibility VisUpload =>
            ((this.CheckState != DownloadCheckStateEnum.Uploading) && (this.CheckState != DownloadCheckStateEnum.Uploaded)) ? Visibility.Collapsed : Visibility.Visible;

        /// <summary>
        /// The running and completed indicators use Hidden rather than Collapsed, so they keep
        /// their layout space when not shown.
        /// </summary>
        public Visibility VisRuning =>
            ((this.CheckState != DownloadCheckStateEnum.Uploading) && (this.CheckState != DownloadCheckStateEnum.Downloading)) ? Visibility.Hidden : Visibility.Visible;

        public Visibility VisComplete =>
            ((this.CheckState != DownloadCheckStateEnum.Uploaded) && (this.CheckState != DownloadCheckStateEnum.Downloded)) ? Visibility.Hidden : Visibility.Visible;

        /// <summary>
        /// Row command that takes the task of the row it is bound to; it is set up in the
        /// constructor.
        /// </summary>
        public DelegateCommand<INetTask> StartCommand { get; set; }

        public DelegateCommand<INetTask> PauseCommand { get; set; }

        public DelegateCommand<INetTask> CancelCommand { get; set; }

        public DelegateCommand<INetTask> DeleteCommand { get; set; }

        public DelegateCommand<INetTask> PreviewCommand { get; set; }
    }
}
