/*
 * Runs the sync side of one courseware item: export, import copy, upload and download, plus the
 * handlers that fire when those transfers end. Sync and PPTSync choose an action from the user's
 * organisation binding, the course type and ResFileState. For PPT courses, CreatePPTCourse packs
 * an .edux on a pool thread, using GetPicThumbnail for the server images, and the result goes to
 * CreatePPTNetDiskTask. Each completion or cancel handler first unsubscribes from DownloadNetTask
 * or SyncNetTask and takes LocalRes and Res from the task info. It then builds thumbnails or
 * unpacks previews and resets ProgressState and ResSyncState through OnRaisePropertyChanged. Every
 * path is built from the application base directory and Res.Id, so when Res is replaced matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;

using Quanevel.Common.Business;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;

using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Beike.InnerView;
using TeacherAssistant.Modules.Classroom;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Services;
using BusyPromptControl = TeacherAssistant.Controls.BusyPromptControl;
using ProgressBarWithButton = TeacherAssistant.Controls.ProgressBarWithButton;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// 课件领域模型
    /// </summary>
    public partial class CoursewareModel : TransportViewModel
    {
        /// <summary>
        /// 打包课件资源并导出
        /// </summary>
        /// <param name="Netask"></param>
        private void ResPPTSyncNetTaskCompleted(INetTask Netask)
        {
            // Reads the name of the top-level folder inside the local package so the matching
            // extracted folder can be found; the same second argument is passed when the folder is
            // zipped again below.
            string topFolder = Ziplib.GetUnZipTopFolderName(this.LocalRes.FileFullPath, "ZIP_PASSWORD_PLACEHOLDER");
            // The extracted folder is Users\Courseware\<Res.Id>Res\<topFolder>, with no user id in
            // the path, unlike the temporary file below. Example: Res.Id "42" and top folder "A"
            // give <base>\Users\Courseware\42Res\A.
            string resFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Users\Courseware\" + this.Res.Id + "Res", topFolder);
            // If that folder does not exist, nothing is exported and neither ResSyncState nor
            // IsFileExport is changed.
            if (Directory.Exists(resFolder))
            {
                this.ResSyncState = ResSyncState.Export;
                // Every export of this resource writes the same temporary name, tempresfile.edux,
                // in the user's courseware folder for Res.Id, and that file is then copied to
                // ExportFilePath.
                string tempFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}\tempresfile.edux", App.User.UserId, this.Res.Id));
                Ziplib.ZipFileDictory(resFolder, tempFile, "ZIP_PASSWORD_PLACEHOLDER");
                // IsFileExport is set before the copy thread starts, so it is already true when
                // the copy begins; the copy runs on its own thread and this handler returns at
                // once.
                this.IsFileExport = true;
                CopyFileState.ExcuteCopyThread(tempFile, ExportFilePath);
            }
        }

        /// <summary>
        /// 编辑课件上传
        /// </summary>
        /// <param name="fileOldPath"></param>
        /// <param name="fileNewPath"></param>
        public void CopyFileForUpload(string fileOldPath,string fileNewPath,bool isFromCreateCourseware, bool IsRreshData = false)
        {
            // The progress fields are reset first, so the bar starts at zero with a cancel option,
            // in the import state and showing upload text, whichever branch follows.
            ProgressValue = 0;
            ProgressState = TaskState.DisPlayWithCancel;
            ResSyncState = ResSyncState.Import;
            ProgressType = ProgressBarWithButton.ProgressType.Bar_Value;
            ProgressTextType = ProgressBarWithButton.ProgressTextType.Upload;

            // From course creation, a success text is set only when IsRreshData is true (it
            // depends on App.IsOnline) and is otherwise cleared; a plain import always gets an
            // online-dependent success text.
            if (isFromCreateCourseware)
            {
                this.NormalText = "课件保存中，请稍候...";
                if (IsRreshData)
                {
                    this.OkText = App.IsOnline ? "课件保存成功，可上传至云端" : "课件保存成功，联网后可下载";
                }
                else
                {
                    this.OkText = "";
                }
               
            }
            else
            {
                this.NormalText = "课件导入中，请稍候...";
                this.OkText = App.IsOnline ? "课件导入成功，可上传至云端" : "课件导入成功，联网后可下载";
            }


            if (isFromCreateCourseware&&IsRreshData)
            {
                this.CopyFileState.IsRefreshData = IsRreshData;
            }
            else
            {
                this.CopyFileState.IsRefreshData = true;
            }
            
          
            // Flags the course as copying in the parent list, keyed by Res.Id, before the copy
            // thread starts.
            Parent.SetCourseCopyStatus(this.Res.Id, true);
            CopyFileState.ExcuteCopyThread(fileOldPath, fileNewPath);	//开启线程copy课件文件
        }

        #region 右键

        /// <summary>
        /// Context-menu sync entry point. Without an organisation id it shows a modal tip and
        /// stops. PPT courses go straight to PPTSync and skip CheckResSyncState. Other types go on
        /// only when CheckResSyncState returns true, and the action then depends on ResFileState.
        /// </summary>
        protected virtual void Sync()
        {
            if (string.IsNullOrEmpty( App.User.OrgId))
            {
                TeacherAssistant.Controls.NoClassTipView noclassview = new Controls.NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                noclassview.ShowDialog(null);
                return ;
            }
            if (this.coursetype == CourseTypeStatus.ppt)
            {
                PPTSync();
                return;
            }
          

            // The four ResFileState tests are separate ifs, not else-ifs, so each one reads the
            // current value of ResFileState when it is reached.
            if (CheckResSyncState())
            {
                //如果资源在本地但是不在服务器中，上传到服务器
                if (ResFileState == ResFileState.Local)
                {

                    // Uploading a local-only course needs both the local record and a selected
                    // chapter; if either is null, a retry prompt is shown and nothing is created.
                    TeachingChapter teachingchapter = this.Parent.SelectedChapter;
                    if (this.LocalRes ==null||teachingchapter==null)
                    {
                        ShowSbErooInfo(BusyPromptControl.BusyPromptState.CustomErro,"暂无法上传，请稍候重试！");
                        return;
                    }
                    this.ActionToCreateCourseware(this.LocalRes.FileFullPath, teachingchapter, this.LocalRes);
                }
                if (this.ResFileState == ResFileState.LocalNew)
                {
                    ActionToUpSyncNew();
                }
                //如果资源在在服务器中但是本地没有，从服务器下载到本地
                if (ResFileState == ResFileState.Net)
                {
                    DownloadForSync();
                }
                //如果资源在在服务器中但是比本地大，从服务器下载到本地
                if (ResFileState == ResFileState.NetNew)
                {
                    ActionToDownDiffNew();
                }
            }
        }

   

        public void PPTSync()
        {
            // CourseCount is compared as a string; "0" blocks both directions, and the message
            // depends on whether the file is local (upload) or on the network (download).
            if (this.CourseCount == "0")
            {
                if (ResFileState == ResFileState.Local || ResFileState == ResFileState.LocalNew)
                {
                    Quanevel.Common.Controls.Msg.ShowInfo("不能上传空文件!");
                    return;
                }
                Quanevel.Common.Controls.Msg.ShowInfo("不能下载空文件!");
                return;
            }
            //资源在本地
            if (this.ResFileState == ResFileState.Local || this.ResFileState == ResFileState.LocalNew)
            {
                // If another process holds the PPT file locked, nothing happens and no message is
                // shown; only an unlocked file starts the packaging task.
                if (!FileHelper.IsFileLocked(new System.IO.FileInfo(this.LocalRes.FileFullPath)))
                {
                    this.ProgressValue = 0;
                    this.ProgressState = TaskState.DisPlayWithCancel;
                    this.ResSyncState = ResSyncState.UpLoading;
                    this.ProgressType = ProgressBarWithButton.ProgressType.Bar_Value_Button;
                    this.ProgressTextType = ProgressBarWithButton.ProgressTextType.Upload;

                    // The scheduler is captured from the calling thread, so PPTSync must be called
                    // on the UI thread for the continuation to run there. CreatePPTCourse itself
                    // runs on a pool thread. The continuation runs whatever the outcome: if
                    // CreatePPTCourse threw, or the token was cancelled before it started,
                    // the error is logged and the progress state is reset.
                    System.Threading.Tasks.TaskScheduler uiTaskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
                    // tokenSource is stored on the instance, so a later PPTSync replaces it; the
                    // same token is handed to CreatePPTNetDiskTask.
                    this.tokenSource = new System.Threading.CancellationTokenSource();
                    System.Threading.CancellationToken token = this.tokenSource.Token;
                    System.Threading.Tasks.Task<string>.Factory.StartNew(CreatePPTCourse, token).ContinueWith(p =>
                    {
                        if (p.IsFaulted || p.IsCanceled)
                        {
                            if (p.Exception != null)
                            {
                                Quanevel.Common.Utility.Logger.Log.Warn(p.Exception.GetBaseException().Message + " CreatePPTCourse");
                            }
                            this.ProgressState = TaskState.None;
                            this.ResSyncState = ResSyncState.Default;
                            this.OnRaisePropertyChanged();
                            return;
                        }
                        // On success, the .edux path returned by CreatePPTCourse becomes the input
                        // of the upload task.
                        CreatePPTNetDiskTask(p.Result, token);

                    }, uiTaskScheduler);
                }
            }
            else
                //资源在网上
                if (this.ResFileState == ResFileState.Net || this.ResFileState == ResFileState.NetNew)
            {
                DownloadForSync();
            }

        }

        /// <summary>
        /// 根据课件得到ppt课件建立备课网盘文件任务
        /// </summary>
        public string CreatePPTCourse()
        {

            #region edu

            // Builds a staging folder Users\Courseware\<Res.Id> under the base directory, with no
            // user id. It copies the PPT in, refreshes Thumbnails from TempPreview\<LocalRes.Id>,
            // renders three server thumbnails from page_1.jpg, then zips the whole folder to
            // Users\<UserId>\Courseware\<Res.Id>\<Res.Title>.edux and returns that path.
            string path = string.Format(@"Users\Courseware\{0}", this.Res.Id);
            string destfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            if (!Directory.Exists(destfile))
            {
                Directory.CreateDirectory(destfile);
            }
            // This is a case-sensitive substring test on the full path, so "ppt" anywhere in it,
            // folder names included, selects this branch. Otherwise the first *.ppt found under
            // the file's folder, searching subfolders too, is copied; on Windows a three-letter
            // extension pattern also matches longer extensions such as .pptx.
            if (this.LocalRes.FileFullPath.Contains("ppt"))
            {
                // Overwrite is true, so repeated syncs replace the copy in the staging folder.
                File.Copy(this.LocalRes.FileFullPath, System.IO.Path.Combine(destfile, System.IO.Path.GetFileName(this.LocalRes.FileFullPath)), true);
            }
            else
            {
                string dictoryPath = System.IO.Path.GetDirectoryName(this.LocalRes.FileFullPath);
                string[] pptfile = System.IO.Directory.GetFiles(dictoryPath, "*.ppt", System.IO.SearchOption.AllDirectories);            
                File.Copy(pptfile[0], System.IO.Path.Combine(destfile, System.IO.Path.GetFileName(pptfile[0])), true);
            }  
            

            // Page images come from TempPreview\<LocalRes.Id>; if that folder is missing, GetFiles
            // throws, the task faults, and PPTSync's continuation logs the error and resets the
            // progress state.
            string pptsrcfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"TempPreview\" + this.LocalRes.Id);
            string thfile = System.IO.Path.Combine(destfile, @"Thumbnails");
            if (!Directory.Exists(thfile))
            {
                Directory.CreateDirectory(thfile);
            }
            else
            {
                // Old thumbnails are deleted first, so pages left over from a longer earlier deck
                // do not stay beside the new ones.
                string[] files1 = Directory.GetFiles(thfile);
                foreach (string file in files1)
                {
                    System.IO.File.Delete(file);
                }
            }
            string[] files = Directory.GetFiles(pptsrcfile);
            foreach (string file in files)
            {
                File.Copy(file, System.IO.Path.Combine(thfile, System.IO.Path.GetFileName(file)), true);
            }
            string serverthfile = System.IO.Path.Combine(destfile, @"ShowInServerThumbnails");
            if (!Directory.Exists(serverthfile))
            {
                Directory.CreateDirectory(serverthfile);
            }

            // All three server images come from page_1.jpg, and each file name carries its size,
            // e.g. page_1_12090 is 120x90. They are written as JPEG whenever a JPEG encoder is
            // found, despite the .png name.
            string source = System.IO.Path.Combine(thfile, "page_1.jpg");
            GetPicThumbnail(source, System.IO.Path.Combine(serverthfile, @"page_1_12090.png"), 120, 90, 100);
            GetPicThumbnail(source, System.IO.Path.Combine(serverthfile, @"page_1_160120.png"), 160, 120, 100);
            GetPicThumbnail(source, System.IO.Path.Combine(serverthfile, @"page_1_320240.png"), 320, 240, 100);


            string newPath = string.Format(@"Users\{0}\Courseware\{1}\{2}.edux", App.User.UserId, Res.Id, Res.Title);
            string newFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, newPath);

            // The archive holds the whole staging folder, including Thumbnails and
            // ShowInServerThumbnails.
            Ziplib.ZipFileDictory(destfile, newFile, "ZIP_PASSWORD_PLACEHOLDER");

            return newFile;
            #endregion
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="sFile">原图路径（绝对路径）</param>
        /// <param name="dFile">缩略图路径（绝对路径）</param>
        /// <param name="dHeight">缩略图高度</param>
        /// <param name="dWidth">缩略图宽度</param>
        /// <param name="flag">压缩质量1-100</param>
        /// <returns></returns>
        public bool GetPicThumbnail(string sFile, string dFile, int dWidth, int dHeight, int flag = 100)
        {
            // Fits the source into a canvas of exactly dWidth x dHeight, keeping the aspect ratio,
            // centred on WhiteSmoke; images that already fit are not enlarged. FromFile runs
            // before the try, so a missing or unreadable source throws to the caller instead of
            // returning false.
            System.Drawing.Image iSource = System.Drawing.Image.FromFile(sFile);
            System.Drawing.Imaging.ImageFormat tFormat = iSource.RawFormat;
            int sW = 0, sH = 0;
            // Make a bitmap for the result       
            //按比例缩放           
            System.Drawing.Size tem_size = new System.Drawing.Size(iSource.Width, iSource.Height);


            if (tem_size.Height > dHeight || tem_size.Width > dWidth)
            {
                // Aspect ratios are compared by cross-multiplying, which avoids fractions.
                // Example: 1280x720 into 160x120 gives 153600 > 115200, so sW = 160 and sH =
                // 160*720/1280 = 90. Example: 1024x768 into 120x90 gives 92160 = 92160, so the
                // height branch gives sH = 90 and sW = 120.
                if ((tem_size.Width * dHeight) > (tem_size.Height * dWidth))
                {
                    sW = dWidth;
                    sH = (dWidth * tem_size.Height) / tem_size.Width;
                }
                else
                {
                    sH = dHeight;
                    sW = (tem_size.Width * dHeight) / tem_size.Height;
                }
            }
            else
            {
                // An image that fits is drawn at its native size, leaving a WhiteSmoke border
                // around it.
                sW = tem_size.Width;
                sH = tem_size.Height;
            }

            System.Drawing.Bitmap ob = new System.Drawing.Bitmap(dWidth, dHeight);

            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ob);

            g.Clear(System.Drawing.Color.WhiteSmoke);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // The offsets use integer division, so an odd gap rounds down; a 91-wide image on a
            // 120-wide canvas is drawn at x = 14.
            g.DrawImage(iSource, new System.Drawing.Rectangle((dWidth - sW) / 2, (dHeight - sH) / 2, sW, sH), 0, 0, iSource.Width, iSource.Height, System.Drawing.GraphicsUnit.Pixel);
            g.Dispose();

            //以下代码为保存图片时，设置压缩质量     
            System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
            // The quality value goes in as a one-element long array; it only affects the JPEG
            // encoder path.
            long[] qy = new long[1];
            qy[0] = flag;//设置压缩的比例1-100     
            System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eParam;

            try
            {
                System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    // The encoder is matched by FormatDescription "JPEG"; if none is found, the
                    // bitmap is saved in the source image's own raw format instead.
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (jpegICIinfo != null)
                {
                    ob.Save(dFile, jpegICIinfo, ep);//dFile是完整的文件名（绝对路径）
                }
                else
                {
                    ob.Save(dFile, tFormat);
                }

                return true;
            }
            catch
            {
                // Any failure while looking up the encoder or saving returns false instead of
                // throwing.
                return false;
            }
            finally
            {
                // Disposing in finally releases the file lock that Image.FromFile keeps on sFile,
                // so the source folder can later be cleared or deleted.
                iSource.Dispose();
                ob.Dispose();
            }
        }
        #endregion
        /// <summary>
        /// 处理自动同步的实体刷新
        /// </summary>
        public void OnRaisePropertyChanged()
        {
            // Sends change notifications for the properties that show sync status, so bindings
            // re-read them after the state fields change.
            this.RaisePropertyChanged(r => r.ResFileState);
            this.RaisePropertyChanged(r => r.SyncUpVis);
            this.RaisePropertyChanged(r => r.SyncEnableVis);
            this.RaisePropertyChanged(r => r.SyncEnableTP);
            this.RaisePropertyChanged(r => r.CourseActionDes);
            this.RaisePropertyChanged(r => r.CourseActionDesToolTip);
            this.RaisePropertyChanged(r => r.Res.TeacherName);
            // CourseCount is announced only when it is neither empty nor "0".
            if (!string.IsNullOrEmpty(this.CourseCount) && this.CourseCount != "0")
            {
                this.RaisePropertyChanged(r => r.CourseCount);
            } 
        }

        #region 下载
        void DownloadNetTaskCanceled(INetTask Netask)
        {
            // Unsubscribing all four handlers stops this task from calling back into the model
            // again.
            if (DownloadNetTask != null)
            {
                DownloadNetTask.Canceled -= DownloadNetTaskCanceled;
                DownloadNetTask.Completed -= DownloadNetTaskCompleted;
                DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                DownloadNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }

            App.Current.Dispatcher.Invoke(new Action(() =>
            {
            }));
        }

        /// <summary>
        /// 刷新ppt和讲义需要生成缩略图问题，将其改成异步生成缩略图
        /// </summary>
        /// <param name="Netask"></param>
        public void DownloadPPTTaskCompleted(INetTask Netask)
        {

            // The PPT download was subscribed with DownloadPPTTaskCompleted, so that is the
            // Completed handler removed here.
            if (this.DownloadNetTask != null)
            {
                this.DownloadNetTask.Canceled -= DownloadNetTaskCanceled;
                this.DownloadNetTask.Completed -= DownloadPPTTaskCompleted;
                this.DownloadNetTask.Completed -= DownloadPPTTaskCompleted;
                this.DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                this.DownloadNetTask.StateChanged -= DownloadNetTask_StateChanged;

            }
            // Only a PPTCourseDownloadTask carrying a non-empty local path is handled; anything
            // else leaves the progress and sync state untouched.
            PPTCourseDownloadTask info = Netask.TaskInfo as PPTCourseDownloadTask;
            if (info == null || info.LocalRes == null || string.IsNullOrEmpty(info.LocalRes.FileFullPath))
            {
            }
            else
            {
                // The local record and classroom path are set, and the busy state is cleared
                // before the thumbnail work starts, so the item is usable at once and the
                // thumbnail shows up later.
                this.LocalRes = info.LocalRes;

                MyClassroomViewListModel.CoursewarePath = LocalRes.FileFullPath;
                MyClassroomViewListModel.ShowDialogOnwer = null;
                this.ProgressState = TaskState.None;
                this.ResSyncState = ResSyncState.Default;
                this.OnRaisePropertyChanged();
                this.RaisePropertyChanged(r => r.ProgressVis);
                // The work delegate catches its own exceptions, so a failed thumbnail is only
                // logged; the second delegate then points Res.ThumbnailId at
                // Users\<UserId>\Courseware\<Res.Id>\Thumbnail.jpg and calls ShowThumbnailId.
                AsyncHelper.DoAsync(new Action(() =>
                {
                    try
                    {
                        CreatePPTThumbnail(LocalRes.FileFullPath, false);
                    }
                    catch (Exception e)
                    {
                        Quanevel.Common.Utility.Logger.Log.Warn(e.Message + "CreatePPTThumbnail");
                    }
                }), (p) =>
                {
                    string CoursePathLoc = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        @"Users\" + App.User.UserId + @"\Courseware\" + Res.Id);
                    Res.ThumbnailId = System.IO.Path.Combine(CoursePathLoc, "Thumbnail.jpg");
                    Res.ShowThumbnailId();
                });
            }



        }

        /// <summary>
        /// 刷新ppt和讲义需要生成缩略图问题，将其改成异步生成缩略图
        /// </summary>
        /// <param name="Netask"></param>
        public void DownloadNetTaskCompleted(INetTask Netask)
        {
            if (DownloadNetTask != null)
            {
                DownloadNetTask.Canceled -= DownloadNetTaskCanceled;
                DownloadNetTask.Completed -= DownloadNetTaskCompleted;
                DownloadNetTask.Completed -= DownloadNetTaskCompleted;
                DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                DownloadNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }
            // Without a usable local file, only a CoursewareDownloadTaskInfo resets the progress
            // and sync state; other task types leave them as they are.
            ICoursewareTaskInfo info = Netask.TaskInfo as ICoursewareTaskInfo;
            if (info == null || info.LocalRes == null || string.IsNullOrEmpty(info.LocalRes.FileFullPath))
            {
                CoursewareDownloadTaskInfo TaskInfo = Netask.TaskInfo as CoursewareDownloadTaskInfo;
                if (TaskInfo != null)
                {
                    this.ProgressState = TaskState.None;
                    this.ResSyncState = ResSyncState.Default;
                    this.OnRaisePropertyChanged();
                }
            }
            else
            {
                Downloader TempNetask = Netask as Downloader;
                // Downloads flagged IsShowMyRecord return before touching this model, so LocalRes
                // and the progress state stay unchanged.
                if (TempNetask != null && TempNetask.IsShowMyRecord)
                {
                    return;
                }
                else
                {
                    LocalRes = info.LocalRes;

                    MyClassroomViewListModel.CoursewarePath = LocalRes.FileFullPath;
                    MyClassroomViewListModel.ShowDialogOnwer = null;

                    // edux packages are unpacked and their preview image copied. Other types get a
                    // thumbnail from PPTManager, whose md5 output is stored on the local record
                    // and saved through CoursewareManager.
                    if (this.coursetype == CourseTypeStatus.edux)
                    {
                        this.UnzipCoursewareCopyPreviewImage();
                    }
                    else
                    {
                        PPTManager.CourseID = info.LocalRes.Id;
                        string md5 = string.Empty;
                        // objLock makes thumbnail creation run one at a time among callers that
                        // take the same lock.
                        lock (objLock)
                        {
                            PPTManager.CreatePPTThumbnail(info.LocalRes.FileFullPath, ref md5, true);
                        }

                        info.LocalRes.Md5 = md5;
                        CoursewareManager.Instance.UpdateLocalCourseware(info.LocalRes);
                    }


                    // The state reset is marshalled to the UI thread with Invoke, which waits
                    // until the reset has run.
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.ProgressState = TaskState.None;
                        this.ResSyncState = ResSyncState.Default;
                        this.OnRaisePropertyChanged();
                    }));
                }
            }
        }

        #endregion

        #region 右键上传
        void SyncNetTaskCanceled(INetTask Netask)
        {
            // Both Completed handlers an upload may carry are removed, SyncNetTaskCompleted and
            // DifferenceSyncUploadCompleteHandler, before the UI state is reset on the dispatcher.
            if (SyncNetTask != null)
            {
                SyncNetTask.Canceled -= SyncNetTaskCanceled;
                SyncNetTask.Completed -= SyncNetTaskCompleted;
                SyncNetTask.Completed -= DifferenceSyncUploadCompleteHandler;
                SyncNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                SyncNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.ProgressState = TaskState.None;
                this.ResSyncState = ResSyncState.Default;
                this.OnRaisePropertyChanged();
            }));
        }

        /// <summary>
        /// 对备课的同步做处理
        /// </summary>
        /// <param name="Netask"></param>
        private void PPTSyncNetTaskCompleted(INetTask Netask)
        {
            if (SyncNetTask != null)
            {
                SyncNetTask.Canceled -= SyncNetTaskCanceled;
                SyncNetTask.Completed -= PPTSyncNetTaskCompleted;
                SyncNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                SyncNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }
            // Only a PPTCourseAddTaskInfo with a local record goes on; otherwise the handler only
            // detaches.
            PPTCourseAddTaskInfo info = Netask.TaskInfo as PPTCourseAddTaskInfo;
            if (info == null || info.LocalRes == null)
            {
            }
            else
            {
                // Both folders are computed from Res.Id before Res is replaced by info.Res, so
                // they point at the id that was used to build the preview and course folders.
                string pptsrcfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"TempPreview\" + this.Res.Id);

                string destfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Users\" + App.User.UserId + @"\Courseware\" + this.Res.Id);

                this.LocalRes = info.LocalRes;
                this.Res = info.Res;

                // The state fields are reset here without OnRaisePropertyChanged.
                this.ResSyncState = ResSyncState.Default;

                this.ProgressState = TaskState.None;


                //同步完成后生成缩略图
                AsyncHelper.DoAsync(() =>
                {
                    try
                    {

                        List<string> pictureNames = new List<string>();
                        foreach (string file in Directory.GetFiles(pptsrcfile))
                        {
                            pictureNames.Add(Path.GetFileName(file));
                        }

                        List<PicInfo> piclist = new List<PicInfo>();
                        // Only the Thumbnails and ShowInServerThumbnails subfolders of the course
                        // folder are emptied; other subfolders stay. If destfile is missing,
                        // GetDirectories throws, and the error is caught and logged.
                        foreach (string file in Directory.GetDirectories(destfile))
                        {
                            if (Path.GetFileName(file) == "ShowInServerThumbnails")
                            {
                                string[] files1 = Directory.GetFiles(file);
                                foreach (string file1 in files1)
                                {
                                    System.IO.File.Delete(file1);
                                }
                            }
                            else if (Path.GetFileName(file) == "Thumbnails")
                            {
                                string[] files1 = Directory.GetFiles(file);
                                foreach (string file1 in files1)
                                {
                                    System.IO.File.Delete(file1);
                                }
                            }

                        }

                        // Each preview image becomes a PicInfo whose OldUrl points into
                        // TempPreview; PicInfoCreater writes its results under the course folder.
                        foreach (string pic in pictureNames)
                        {
                            string pptFile = System.IO.Path.Combine(pptsrcfile, pic);
                            PicInfo info1 = new PicInfo();
                            info1.OldUrl = pptFile;
                            piclist.Add(info1);
                        }

                        //生成预览图
                        PicInfoCreater creater = new PicInfoCreater();
                        creater.CreatePicToLocal(piclist, destfile);

                    }
                    catch (Exception e)
                    {
                        Quanevel.Common.Utility.Logger.Log.Warn(e.Message + " 同步讲义生成缩略图");
                    }
                }, p =>
                {
                    //同步完成后删除临时预览图
                    try
                    {
                        // The temporary preview folder is removed only in the follow-up delegate,
                        // after the preview images have been read, and any delete error is
                        // ignored.
                        Directory.Delete(pptsrcfile, true);
                    }
                    catch (Exception)
                    {
                    }
                });
            }

        }

        /// <summary>
        /// 刷新ppt和讲义需要生成缩略图问题，将其改成异步生成缩略图
        /// </summary>
        /// <param name="Netask"></param>
        private void SyncNetTaskCompleted(INetTask Netask)
        {
            if (SyncNetTask != null)
            {
                SyncNetTask.Canceled -= SyncNetTaskCanceled;
                SyncNetTask.Completed -= SyncNetTaskCompleted;
                SyncNetTask.Completed -= SyncNetTaskCompleted;
                SyncNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                SyncNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }

            ICoursewareTaskInfo info = Netask.TaskInfo as ICoursewareTaskInfo;
            if (info == null || info.LocalRes == null)
            {
            }
            else
            {
                //开始第一次同步工作
                Downloader TempNetask = Netask as Downloader;
                if (TempNetask != null && TempNetask.IsShowMyRecord)
                {
                    return;
                }
                else
                {
                    // OldId is captured before Res is replaced, because info.Res may carry a new
                    // id; it still locates the old course folder and its TeacherResFile folder.
                    string OldId = Res.Id;
                    //课件
                    string pptsrcfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"TempPreview\" + this.Res.Id);

                    this.LocalRes = info.LocalRes;
                    this.Res = info.Res;

                    this.ResSyncState = ResSyncState.Default;
                    try
                    {

                        // edux: unpack, copy the preview, delete TempPreview, and, when there is
                        // no teacher document, delete the old course folder if the task sets
                        // IsDeleteTemp. ppt: build the thumbnail and point Res at Thumbnail.jpg
                        // under the new Res.Id.
                        if (this.coursetype == CourseTypeStatus.edux)
                        {
                            this.UnzipCoursewareCopyPreviewImage();

                            //同步完成后删除临时预览图
                            if (Directory.Exists(pptsrcfile))
                            {
                                Directory.Delete(pptsrcfile, true);
                            }
                            // With TeacherPath set, the old folder is kept here because
                            // MoveTeacherDocToNewCourse still reads TeacherResFile from it; it is
                            // removed after the move below.
                            if (string.IsNullOrEmpty(TeacherPath))
                            {
                                CoursewareAddOrEditTaskInfo EditInfo = Netask.TaskInfo as CoursewareAddOrEditTaskInfo;
                                string CoursePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                    @"Users\" + App.User.UserId + @"\Courseware\" + OldId);
                                if (EditInfo != null && EditInfo.IsDeleteTemp && System.IO.Directory.Exists(CoursePath))
                                {
                                    try
                                    {
                                        System.IO.Directory.Delete(CoursePath, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        Quanevel.Common.Utility.Logger.Log.Error(ex.Message);
                                    }
                                }
                            }
                        }
                        else if (this.coursetype == CourseTypeStatus.ppt)
                        {
                            CreatePPTThumbnail(this.LocalRes.FileFullPath, true);
                            string CoursePathLoc = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                            @"Users\" + App.User.UserId + @"\Courseware\" + Res.Id);
                            Res.ThumbnailId = System.IO.Path.Combine(CoursePathLoc, "Thumbnail.jpg");
                            Res.ShowThumbnailId();
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure in this block is only logged; the state reset below runs
                        // either way.
                        Quanevel.Common.Utility.Logger.Log.Warn(e.Message + "  第一次同步删除缩略图失败");
                    }
                    OnRaisePropertyChanged();
                    this.ProgressState = TaskState.None;
                    this.ResSyncState = ResSyncState.Default;

                    this.RaisePropertyChanged(r => r.ProgressVis);
                    this.RaisePropertyChanged(r => r.ResFileState);

                    // Teacher documents are moved from OldId to the new id, and the old folder is
                    // deleted if IsDeleteTemp is set. Then UploadTeacherDocEvent is raised if it
                    // has subscribers; otherwise the document is uploaded directly, and
                    // TeacherPath is cleared only on that direct path.
                    if (!string.IsNullOrEmpty(TeacherPath))
                    {
                        MoveTeacherDocToNewCourse(OldId);
                        CoursewareAddOrEditTaskInfo EditInfo = Netask.TaskInfo as CoursewareAddOrEditTaskInfo;
                        string CoursePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                            @"Users\" + App.User.UserId + @"\Courseware\" + OldId);
                        if (EditInfo != null && EditInfo.IsDeleteTemp && System.IO.Directory.Exists(CoursePath))
                        {
                            System.IO.Directory.Delete(CoursePath, true);
                        }

                        if (UploadTeacherDocEvent != null)
                        {
                            UploadTeacherDocEvent(this, TeacherPath);
                        }
                        else
                        {
                            UploadTeacherDoc(TeacherPath);
                            TeacherPath = String.Empty;
                        }
                    }
                }
            }
        }
        #region 课件加载完成

        private void SyncNetTaskCompletedLoad(INetTask Netask)
        {
            // A lighter completion handler for loading: it adopts the task's records, always
            // unpacks the package and refreshes bindings, with no folder cleanup and no
            // teacher-document step.
            if (SyncNetTask != null)
            {
                SyncNetTask.Canceled -= SyncNetTaskCanceled;
                SyncNetTask.Completed -= SyncNetTaskCompletedLoad;
                SyncNetTask.ProgressChanged -= DownloadNetTask_ProgressChanged;
                SyncNetTask.StateChanged -= DownloadNetTask_StateChanged;
            }

            ICoursewareTaskInfo info = Netask.TaskInfo as ICoursewareTaskInfo;
            if (info == null || info.LocalRes == null)
            {
            }
            else
            {
                // As in the other handlers, IsShowMyRecord downloads leave this model unchanged.
                Downloader TempNetask = Netask as Downloader;
                if (TempNetask != null && TempNetask.IsShowMyRecord)
                {
                    return;
                }
                else
                {
                    string OldId = Res.Id;
                    //课件
                    string pptsrcfile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"TempPreview\" + this.Res.Id);

                    this.LocalRes = info.LocalRes;
                    this.Res = info.Res;

                    this.ResSyncState = ResSyncState.Default;
                    // This unpack runs whatever the course type, unlike SyncNetTaskCompleted,
                    // which branches on coursetype.
                    this.UnzipCoursewareCopyPreviewImage();
                    OnRaisePropertyChanged();
                    this.ProgressState = TaskState.None;

                    this.RaisePropertyChanged(r => r.ProgressVis);
                    this.RaisePropertyChanged(r => r.ResFileState);

                }
            }
        }
        #endregion
        public void MoveTeacherDocToNewCourse(string OldCourseID)
        {

            string upath = "";   //上传的临时课件目录
            try
            {
                // First tries to move the whole TeacherResFile folder from the old course id to
                // the new one; Directory.Move fails if the destination already exists or the
                // source is missing.
                upath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}\TeacherResFile", App.User.UserId, Res.Id));
                //移动临时课件到新的课件目录
                string tpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}\TeacherResFile", App.User.UserId, OldCourseID));
                System.IO.Directory.Move(tpath, upath);

            }
            catch (Exception ex)
            {
                //老师的文档有时候会后缀名不是.doc,会导致移动目录失败
                Quanevel.Common.Utility.Logger.Log.Error("MoveTeacherDocToNewCourse:" + ex.Message);
                string tpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}\TeacherResFile", App.User.UserId, OldCourseID));
                // The fallback copies only the first *.doc file it finds, which on Windows also
                // matches .docx. GetFiles throws if the old folder is missing, and File.Copy
                // without overwrite throws if the target exists; exceptions here are not caught.
                var filelist = System.IO.Directory.GetFiles(tpath, "*.doc");
                if (filelist.Length > 0)
                {
                    string newfileroot = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}\TeacherResFile", App.User.UserId, Res.Id));
                    if (!System.IO.Directory.Exists(newfileroot))
                        System.IO.Directory.CreateDirectory(newfileroot);
                    upath = System.IO.Path.Combine(newfileroot, System.IO.Path.GetFileName(filelist[0]));
                    System.IO.File.Copy(filelist[0], upath);
                }
            }
        }

        /// <summary>
        /// 上传老师的资源文件文件
        /// </summary>
        /// <param name="teacherdoc"></param>
        public void UploadTeacherDoc(string teacherdoc)
        {

            // Builds an add task for the teacher document against the current Res, LocalRes and
            // selected chapter, and stores the queued upload in SyncNetTask; no completion
            // handlers are attached to it here.
            PPTCourseAddTaskInfo PPTinfo = new PPTCourseAddTaskInfo().Create(teacherdoc, Res,
                 LocalRes, "jl01", App.User, Parent.SelectedChapter, "");
            SyncNetTask = TransportService.AddToUpload(PPTinfo);
        }
        #endregion
    }
}
