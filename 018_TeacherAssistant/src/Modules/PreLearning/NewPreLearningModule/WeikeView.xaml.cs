/*
 * Shows one video resource from the view model in a preview player, lets the user trim it, and
 * uploads the result as an edit of that resource. Assigning WeikeViewModel.WeikeRes with a file
 * name fires the view model's action once, which calls SetVideoSource to hook the upload task's
 * state changes and supply the upload command. After a cut, a background thread swaps the trimmed
 * file into place, then CheckMd5AndUpdate queues a new edit upload and moves the handlers to that
 * task. When the upload finishes, NetTask_Completed updates the resource and its local record and
 * calls initVideo to reload the player. The tc field must be set before an edited upload is
 * queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Converter;
using TeacherAssistant.Core;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.PreResource;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.Models.PreLearning;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Controls.VideoPlayer;
using TeacherAssistant.Models;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Business.ViewModel;
using System.Linq.Expressions;


namespace TeacherAssistant.Modules.PreLearning.NewPreLearningModule
{
    public partial class WeikeView : UserControl
    {
        /// <summary>
        /// Called by Back_Click after playback stops; when it is null, going back only stops the
        /// player and hides the tip.
        /// </summary>
        public Action backToResource;//圆点返回页面 
        /// <summary>
        /// Loaded in the constructor from the control's resources; the as-cast leaves it null if
        /// that resource is not a Storyboard, and p_CutErroHandle checks for that.
        /// </summary>
        Storyboard ErroSb;//剪切出错调用
        /// <summary>
        /// Replaced by every initVideo call; stays null until the first call, or when
        /// InitMediaPlayer returns null.
        /// </summary>
        private PlayerNew playerNew = null;

        /// <summary>
        /// Supplies ChapterId and TextbookId to CheckMd5AndUpdate and is passed into the edit task
        /// info.
        /// </summary>
        public TeachingChapter tc;
        public WeikeViewModel vm;

        public WeikeView()
        {
            // Must run first: weikeTitle and the storyboard resource exist only after the XAML has
            // loaded.
            this.InitializeComponent();
            vm = new WeikeViewModel();
            // DataContext follows vm.WeikeRes whenever it is assigned. Bindings to
            // VisProgressBar, NetTask.Progress and UploadCommand resolve against that object.
            this.SetBinding(FrameworkElement.DataContextProperty, new Binding("WeikeRes") { Source = vm });
            // The handler runs on every text change, so typing one character at a time queues the
            // message once per character.
            weikeTitle.TextChanged += new TextChangeRoutedEventHandler(weikeTitle_TextChanged);
            // FindResource looks up the key through the control's resource chain and throws if the
            // key is missing.
            ErroSb = this.FindResource("CutErroStoryboard") as Storyboard;
            // Links the view model to this view, so the first resource assigned with a non-null
            // FileName wires up its upload task.
            vm.action += SetVideoSource;
        }

        /// <summary>
        /// 统计点击名称次数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void weikeTitle_TextChanged(object sender, TextChangeEventArgs e)
        {
            // Queues a fixed message code on each TextChanged event.
            MessageQueueManage.MessageQueue("KQDX-PC096");
        }

        /// <summary>
        /// 注册事件
        /// 添加上传
        /// </summary>
        private void SetVideoSource()
        {
            try
            {
                // Unsubscribes before anything else, so this runs at most once even if a later
                // step throws; later WeikeRes assignments do not rewire the new resource.
                vm.action -= SetVideoSource;
                // Throws if the resource has no NetTask yet; the empty catch swallows that and the
                // command below is then not set.
                vm.WeikeRes.NetTask.StateChanged += NetTask_StateChanged;
                // The command parameter is the resource to restart: it hides the network error tip
                // and starts the same task again.
                vm.WeikeRes.UploadCommand = new DelegateCommand<Resource>((obj) =>
                {
                    errTip2.Visibility = Visibility.Collapsed;
                    obj.NetTask.Start();
                });
            }
            catch (Exception) { }
        }


        /// <summary>
        /// 刚进来时的上传错误状态
        /// </summary>
        /// <param name="task"></param>
        /// <param name="state"></param>
        public void NetTask_StateChanged(INetTask task, TaskState state)
        {
            // Raised by the task on whatever thread it uses, so view-model visibility is set
            // directly while element visibility goes through the dispatcher.
            if (vm.WeikeRes != null)
            {
                // Only Error hides the progress bar; every other state shows it again.
                if (state == TaskState.Error)
                {
                    vm.WeikeRes.VisProgressBar = Visibility.Collapsed;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GridVideoTip.Visibility = Visibility.Visible;
                    }));
                }else
                        vm.WeikeRes.VisProgressBar=Visibility.Visible;
                
            }
            // Checked even when WeikeRes is null; casting a task that is not an Uploader throws
            // inside the dispatched action and is logged.
            if (state == TaskState.Stopped)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Example: an IOException shows only errTip1; a WebException, any other
                        // exception or a null LastError shows only errTip2.
                        Exception ex = ((Uploader)task).LastError;

                        if (ex is IOException)
                        {
                            errTip1.Visibility = Visibility.Visible;
                            errTip2.Visibility = Visibility.Collapsed;
                        }
                        else if (ex is System.Net.WebException)
                        {
                            errTip1.Visibility = Visibility.Collapsed;
                            errTip2.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            errTip1.Visibility = Visibility.Collapsed;
                            errTip2.Visibility = Visibility.Visible;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error(ex);
                    }
                }));
            }
        }

        /// <summary>
        /// 剪辑出现异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void p_CutErroHandle(object sender, EventArgs e)
        {
            // The player passes a boxed bool as sender; true starts the error storyboard and false
            // does nothing.
            if ((bool)sender)
            {
                if (ErroSb != null) ErroSb.Begin();
            }
        }

        /// <summary>
        /// 预览视频失败
        /// </summary>
        void sPlayer_OpenFailed()
        {
            // Rebuilds the player for the same file by running initVideo again.
            this.initVideo();
        }


        /// <summary>
        /// 预览并剪辑视频
        /// </summary>
        public void initVideo()
        {
            // Detaches and stops the previous player first, so its events no longer reach this
            // view.
            DisposePlayer();
            // When this returns null, no handlers are attached and the edit button stays as it
            // was.
            playerNew = previewControl.InitMediaPlayer(vm.WeikeRes.FileName, false);
            if (playerNew != null)
            {
                playerNew.CutOkHandler += playerNew_CutOkHandler;
                playerNew.CutErroHandle += p_CutErroHandle;
                // The edit button becomes usable only after the new player raises Loaded.
                playerNew.Loaded += p_EnableCutBtn;
            }
        }

        /// <summary>
        /// 允许点击编辑按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void p_EnableCutBtn(object sender, RoutedEventArgs e)
        {
            videoCut.IsEnabled = true;
        }


        /// <summary>
        /// 圆点关闭预览播放器
        /// </summary>
        private void DisposePlayer()
        {
            // The whole cleanup depends on videoContainer having children; with an empty container
            // the old player keeps its handlers and keeps running.
            if (videoContainer.Children.Count > 0)
            {
                if (playerNew != null)
                {
                    playerNew.CutOkHandler -= playerNew_CutOkHandler;
                    playerNew.CutErroHandle -= p_CutErroHandle;
                    playerNew.OpenMediaFailed -= sPlayer_OpenFailed;
                    playerNew.Loaded -= p_EnableCutBtn;
                    // sPlayer may be null; it is stopped before it is disposed.
                    if (playerNew.sPlayer != null)
                    {
                        playerNew.sPlayer.Stop();
                        playerNew.sPlayer.Dispose();
                    }
                }
            }
        }

        /// <summary>
        ///编辑视频 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            // When offline, the player is left unchanged and only the offline notice is shown.
            if (App.IsOnline)
            {
                MessageQueueManage.MessageQueue("KQDX-PC097");
                this.GridVideoTip.Visibility = Visibility.Collapsed;
                // Records which file the cut-complete handler must replace.
                playerNew.filePath = vm.WeikeRes.FileName;
                playerNew.SetCanCut(true);
                playerNew.CutTool.Visibility = Visibility.Visible;
                playerNew.PlayTool.Visibility = Visibility.Collapsed;
                previewControl.CloseFullBtn();
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        /// <summary>
        /// 剪辑完成
        /// </summary>

        private void playerNew_CutOkHandler(object sender, EventArgs e)
        {
            try
            {
                // Disables both cut and edit buttons; videoCut is enabled again only by the Loaded
                // handler of the next player, after the upload completes.
                playerNew.CutTool.BtnCut.IsEnabled = false;
                playerNew.sPlayer.Stop();
                this.videoCut.IsEnabled = false;


                // Resets the shared task's progress so the bar starts from zero before the new
                // upload task replaces it.
                vm.WeikeRes.NetTask.Progress = 0;//先把Progress置0
                playerNew.PlayTool.Visibility = Visibility.Visible;
                playerNew.CutTool.Visibility = Visibility.Collapsed;
                playerNew.CacheGrid.Visibility = Visibility.Visible;
                playerNew.PlayTool.SliderCurrent.Value = 0;
                // Both time labels reset to 00:00:00 while the trimmed file is processed.
                playerNew.PlayTool.TbCurrent.Text = new TimeSpan(0, 0, 0, 0, 0).ToString(@"hh\:mm\:ss");
                playerNew.PlayTool.TbDuration.Text = new TimeSpan(0, 0, 0, 0, 0).ToString(@"hh\:mm\:ss");

                // When isCut is false only the UI is reset; no file is replaced and nothing is
                // uploaded.
                if (playerNew.isCut)
                {
                    // Playback is stopped before the background thread starts deleting the file it
                    // was showing.
                    playerNew.sPlayer.StopMedia();

                    new System.Threading.Thread(() =>
                    {
                        // Retries every 100 ms with no limit; each failed delete is logged and
                        // tried again until the file no longer exists.
                        while (File.Exists(playerNew.filePath))
                        {
                            try
                            {
                                System.Threading.Thread.Sleep(100);
                                File.Delete(playerNew.filePath);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log.Error(ex);
                            }
                        }
                        // filePath was set from FileName in Edit_Click, so this is normally the
                        // resource's current path.
                        string oldFilePath = playerNew.filePath;//原来的文件名
                        string dir = Path.GetDirectoryName(vm.WeikeRes.FileName);
                        // Example: FileName C:\r\a.mp4 and ResourceName b.mp4 give C:\r\b.mp4,
                        // which differs, so FileName, Res.Title and filePath all switch to the new
                        // name.
                        string newFilePath = Path.Combine(dir, vm.WeikeRes.ResourceName);//文件重命名后的名字
                        if (newFilePath != vm.WeikeRes.FileName)
                        {
                            vm.WeikeRes.FileName = newFilePath;
                            vm.WeikeRes.Res.Title = vm.WeikeRes.ResourceName;
                            playerNew.filePath = newFilePath;
                        }
                        try
                        {
                            // dstPath holds the cut output; it is copied over the target and then
                            // deleted. An IOException is logged and the upload still goes ahead.
                            var fileInfo = new FileInfo(playerNew.dstPath);
                            if (newFilePath != oldFilePath)
                            {
                                // On a rename, the trimmed output is also written to the old path,
                                // so both names hold the new content.
                                fileInfo.CopyTo(oldFilePath, true);
                            }
                            fileInfo.CopyTo(playerNew.filePath, true);
                            File.Delete(playerNew.dstPath);
                        }
                        catch (IOException ex)
                        {
                            Logger.Log.Error(ex);
                        }

                        // Runs on the background thread, so the MD5 and the upload are queued from
                        // off the UI thread.
                        UploadEditedResource();
                    }).Start();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 上传编辑后的资源
        /// </summary>
        public void UploadEditedResource()
        {
            try
            {
                // The progress bar is shown only if queuing succeeded or failed inside
                // CheckMd5AndUpdate's own catch.
                CheckMd5AndUpdate();
                vm.WeikeRes.VisProgressBar = Visibility.Visible;
            }
            catch (Exception) { }
        }


        /// <summary>
        /// 计算Md5并添加编辑上传任务
        /// </summary>
        public void CheckMd5AndUpdate()//计算Md5后找找生成上传
        {
            try
            {
                // The MD5 is read from the whole file at FileName; IsUploading starts at "0".
                LocalRes localRes = new LocalRes()
                {
                    Id = vm.WeikeRes.ResourceId,
                    FilePath = vm.WeikeRes.FileName,
                    Md5 = SerializableHelper.GetMD5HashFromFile(vm.WeikeRes.FileName),
                    ChapterId = tc.ChapterId,
                    TextbookId = tc.TextbookId,
                    UserId = App.User.UserId,
                    UploadTime = DateTime.Now.ToString(),
                    IsUploading = "0"//表示未上传完,传完后的为"1"
                };
                ResourceEditTaskInfo info = new ResourceEditTaskInfo().Create(localRes.FilePath, vm.WeikeRes.Res, localRes, App.User, tc);
                // The size text comes from the new task, so it reflects the trimmed file.
                INetTask task = TransportService.AddToUpload(info, null);
                vm.WeikeRes.ResourceSize = ByteConverter.GetSizeText(task.FileSize);
                // Moves the Completed handler off the old task before replacing it, so the old
                // task cannot trigger a second reload.
                vm.WeikeRes.NetTask.Completed -= NetTask_Completed;
                vm.WeikeRes.NetTask = task;
                
                task.Completed += NetTask_Completed;
                // The new task also drives the progress bar and error tips through
                // NetTask_StateChanged.
                task.StateChanged += new Action<INetTask, TaskState>(NetTask_StateChanged);
            }
            catch (Exception ex) { Logger.Log.Error(ex); }
        }

        /// <summary>
        /// 上传完成
        /// 再次播放视频
        /// </summary>
        /// <param name="obj"></param>
        public void NetTask_Completed(INetTask obj)
        {
            try
            {
                // Detaches both handlers from the finished task, so its completion is handled
                // once.
                obj.Completed -= NetTask_Completed;
                obj.StateChanged -= NetTask_StateChanged;
                this.GridVideoTip.Visibility = Visibility.Visible;
                // An add task takes the server's ids and the local path into the resource and
                // schedules a refresh of MyResourcesViewModel; an edit task updates the resource
                // and its stored local record.
                if (obj.TaskInfo is ResourceAddTaskInfo)
                {
                    ResourceAddTaskInfo info = obj.TaskInfo as ResourceAddTaskInfo;
                    if (info != null)
                    {
                        vm.WeikeRes.ResourceId = info.Res.CourseId;
                        vm.WeikeRes.Fid = info.Res.Fid;
                        vm.WeikeRes.FileName = info.LocalRes.FileFullPath;
                        vm.WeikeRes.Res = info.Res;
                        RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
                    }
                }
                else if (obj.TaskInfo is ResourceEditTaskInfo)
                {
                    ResourceEditTaskInfo info = obj.TaskInfo as ResourceEditTaskInfo;
                    if (info != null)
                    {
                        vm.WeikeRes.Fid = info.Res.Fid;
                        vm.WeikeRes.Res = info.Res;
                        vm.WeikeRes.ResourceName = info.Title;
                        // Looks up the local record by CourseId and current user; when none is
                        // found, only the view model is updated.
                        MyResourceEx myres = MyResourceManager.GetFullRes(info.Res.CourseId, App.User.UserId);
                        if (myres != null)
                        {
                            string oldFile = myres.ResFullPath;
                            //更新我的资源表中的大小
                            myres.FileSize = info.UploadFileInfo.FileSize;
                            myres.Fid = info.UploadFileInfo.FId;
                            myres.Md5 = info.UploadFileInfo.FileMd5;
                            myres.ModifyTime = DateTime.Now;
                            myres.CurrentUsedTime = DateTime.Now;
                            // Example: ResFullPath D:\res\old.mp4 and new name new.mp4 give
                            // D:\res\new.mp4 as the record's path.
                            if (myres.Title != vm.WeikeRes.ResourceName)
                            {
                                string dir = Path.GetDirectoryName(myres.ResFullPath);
                                string newFilePath = Path.Combine(dir, vm.WeikeRes.ResourceName);//文件重命名后的名字
                                myres.Title = vm.WeikeRes.ResourceName;
                                myres.ResFullPath = newFilePath;
                            }
                            // The old file is deleted only when the update succeeds and the path
                            // really changed; delete failures are ignored.
                            if (MyResourceManager.UpdateRes(myres))
                            {
                                if (oldFile != myres.ResFullPath)
                                {
                                    if (File.Exists(oldFile))
                                    {
                                        try { File.Delete(oldFile); }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reloads the preview from FileName, which may have been renamed above.
                this.initVideo();
            }
            catch (Exception ex)
            {
                Logger.Log.Error("预览视频出错！", ex);
                // A missing file shows the progress bar together with errTip1, the same tip used
                // for IOException.
                if (!File.Exists(vm.WeikeRes.FileName))
                {
                    vm.WeikeRes.VisProgressBar = Visibility.Visible;
                    this.errTip1.Visibility = Visibility.Visible;
                    this.errTip2.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only hides the tip grid; playback and upload are untouched.
            this.GridVideoTip.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 播放页面返回事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If playerNew is null, stopping throws, the error is logged and backToResource is
                // not called.
                videoCut.IsEnabled = false;
                this.GridVideoTip.Visibility = Visibility.Collapsed;
                playerNew.sPlayer.Stop();//先暂停视频播放，才不会返回的时候，继续播放
                if (backToResource != null)
                {
                    backToResource();
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }


        /// <summary>
        /// 设置裁剪范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only becoming visible rebuilds the clip; hiding leaves the last clip in place.
            if ((bool)e.NewValue)
            {
                RectangleGeometry rect = new RectangleGeometry();
                rect.RadiusX = 5;
                rect.RadiusY = 5;
                // Double.Parse throws if the resource's text is not a number.
                double NewPreLearningSecondaryWidth = Double.Parse(App.Current.FindResource("NewPreLearningSecondaryWidth").ToString());
                // Example: a secondary width of 100 gives a clip of 976 by 453 with corner radius
                // 5.
                rect.Rect = new Rect(0, 0, 1176.0 - 2 * NewPreLearningSecondaryWidth, 453);
                gd.Clip = rect;
            }
        }


    }

    /// <summary>
    /// Holds the resource shown by WeikeView and raises property change so the view's DataContext
    /// follows it.
    /// </summary>
    public class WeikeViewModel : ViewModelBase
    {
        /// <summary>
        /// Invoked from the WeikeRes setter; WeikeView subscribes SetVideoSource, which removes
        /// itself after its first run.
        /// </summary>
        public Action action;
        private Resource weikeRes;
        public Resource WeikeRes
        {
            get
            {
                return weikeRes;
            }
            set
            {
                weikeRes = value;
                // Raised before action runs, so the view's DataContext already points at the new
                // resource when the handlers are wired.
                this.RaisePropertyChanged<WeikeViewModel, Resource>(r => r.WeikeRes);
                // Assigning null, or a resource without FileName, only notifies and leaves action
                // subscribed for a later assignment.
                if (weikeRes != null && action != null && weikeRes.FileName != null)
                    action();

            }
        }
    }
}
