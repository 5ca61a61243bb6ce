/*
 * Defines task infos and uploader tasks that move courseware and courseware difference packages
 * between this client and the server. A full download task waits until its file arrives. It then
 * checks the file against an expected MD5, copies it into the per-user courseware folder and
 * inserts or updates the record in the local courseware store through CoursewareManager. The
 * difference download and difference upload infos build their ids from the courseware id plus a
 * suffix, and each hands itself to its own downloader or uploader through CreateTask. The newer
 * upload task first fetches the server manifest and matches it against the local file through
 * CoursewareSyncWorker. It then uploads only the resulting package and stores the descriptor it
 * built back on its task info, so CreateTask can pass it to the next uploader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quanevel.Common.NetTask;
using System.Net;
using System.IO;
using System.Threading;
using System.Security.AccessControl;
using TeacherAssistant.Services;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Models;
using Quanevel.Common.Utility;
using TeacherAssistant.Modules.Beike;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows;
using System.Web.Security;
using TeacherAssistant.Plugins.Interface;
using System.Windows.Threading;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Model;
using Newtonsoft.Json;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// Task info for a full courseware download; Create must run before the task does, because
    /// Completed reads Res, SelectChapter and UserId set there.
    /// </summary>
    public class CoursewareDownloadTaskInfo : BaseDownloadTaskInfo<CoursewareDownloadTaskInfo>, ICoursewareTaskInfo
    {
        public TeacherAssistant.Models.Beike.Courseware Res { get; set; }

        public TeacherAssistant.Models.Beike.LocalCourseware LocalRes { get; set; }

        /// <summary>
        /// 差异化文件的名称
        /// </summary>
        public string DiffTempFileName { get; set; }

        /// <summary>
        /// 差异化文件 下载成功后 复制的目标文件名称
        /// </summary>
        public string DiffSaveFileName { get; set; }

        /// <summary>
        /// 是否是演示课件
        /// </summary>
        public bool IsDemoCourseWare { get; set; }

        /// <summary>
        /// Expected MD5 of the downloaded file; when empty, Completed skips the check, and when
        /// set, a mismatch stops Completed before any copy or store write.
        /// </summary>
        public string CourseMd5 { get; set; }

        /// <summary>
        /// 课件类型
        /// </summary>
        public string coursetype { get; set; }

        public CoursewareSyncWorker csw { get; set; }

        public CoursewareDownloadTaskInfo Create(string url, string title, string fileName, TeacherAssistant.Models.Beike.Courseware res, User user, TeachingChapter SelectChapter, object tag = null)
        {
            // The task id is CourseIdForMy when the courseware has one and Id otherwise, the same
            // choice Completed makes for the folder and record id; for example Id "A" with
            // CourseIdForMy "B" gives "B".
            base.Create(url, title, fileName, string.IsNullOrEmpty(res.CourseIdForMy) ? res.Id : res.CourseIdForMy, user.UserId, null);
            UserId = user.UserId;
            UserName = user.UserName;
            // Completed takes ChapterId and TextbookId for the local record from this chapter.
            this.SelectChapter = SelectChapter.Clone();
            this.Res = res;
            this.Tag = tag;


            IsDemoCourseWare = false;

            return this;
        }
        /// <summary>
        /// Same as the first Create, except that the caller supplies the task id instead of having
        /// it derived from the courseware.
        /// </summary>
        public CoursewareDownloadTaskInfo Create(string url, string title, string fileName, string id, TeacherAssistant.Models.Beike.Courseware res, User user, TeachingChapter SelectChapter, object tag = null)
        {
            base.Create(url, title, fileName, id, user.UserId, null);
            UserId = user.UserId;
            UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();
            this.Tag = tag;

            IsDemoCourseWare = false;

            this.Res = res;
            return this;
        }

        /// <summary>
        /// Runs after the download finishes and files the courseware locally; any exception is
        /// logged and swallowed, so a failure leaves LocalRes as it was.
        /// </summary>
        public override void Completed()
        {
            try
            {
                // A file whose path does not contain "edux" is left where it is and gets no local
                // record; the test is a substring match on the whole path.
                if (!base.FileName.Contains("edux"))
                {
                    return;
                }
                bool isFormy = !string.IsNullOrEmpty(this.Res.CourseIdForMy);
                // For example UserId 42 with CourseIdForMy "B" gives Users\42\Courseware\B under
                // the application base directory.
                string relatePath = string.Format(@"Users\{0}\Courseware\{1}", UserId, isFormy ? this.Res.CourseIdForMy : this.Res.Id);
                string basePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, relatePath);
                if (!System.IO.Directory.Exists(basePath)) System.IO.Directory.CreateDirectory(basePath);
                // The title is trimmed, and GetFileName then drops any directory part, so a title
                // "a\b" yields "b.edux".
                string fileName = System.IO.Path.GetFileName(this.Res.Title.Trim()) + ".edux";
                string filePath = System.IO.Path.Combine(basePath, fileName);
                if (!string.IsNullOrEmpty(CourseMd5))
                {
                    // The hash is taken from the downloaded file at its current path, before any
                    // copy is made.
                    string fileMd5 = SerializableHelper.GetMD5HashFromFile(base.FileName);
                    if (fileMd5 != CourseMd5)
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("课件" + base.FileName + "MD5不一致：接口返回MD5:" + CourseMd5 + " 实际下载后MD5：" + fileMd5);
                        // Returning here means the courseware gets no local record for this
                        // download.
                        return;
                    }
                }
                // The file is copied only when the download landed somewhere other than the
                // target; overwrite is true, so an older copy at the target is replaced, and the
                // downloaded file stays where it was.
                if ((base.FileName != filePath))
                {
                    Quanevel.Common.Utility.Logger.Log.Error("课件路径校对：filename  " + base.FileName + "  fileFullPath" + filePath + "  courseformy" + this.Res.CourseIdForMy);
                    System.IO.File.Copy(base.FileName, filePath, true);
                }

                if (!string.IsNullOrEmpty(Res.CourseIdForMy))
                {
                    // For personal copies the timestamp is fetched from CoursewareManager and
                    // becomes the record's UploadTime below.
                    Res.Timestamp = CoursewareManager.Instance.GetCoursewareCreateTime(Res.CourseIdForMy);
                }

                var LocalRes = new LocalCourseware()
                {

                    Id = isFormy ? this.Res.CourseIdForMy : this.Res.Id,
                    FilePath = System.IO.Path.Combine(relatePath, fileName),
                    ChapterId = SelectChapter.ChapterId,
                    TextbookId = SelectChapter.TextbookId,
                    UserId = UserId,
                    UploadTime = Res.Timestamp.ToString(),
                    LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                    IsUploading = "0",
                };

                // This is the courseware's own Md5 field, not the CourseMd5 value checked above.
                LocalRes.Md5 = this.Res.Md5;//本地设置为服务器的Md5，只有下载了才会有，导致经常显示为未下载，所以设置为服务器的

                if (IsDemoCourseWare)
                {
                    // Demo courseware is stored with IsUploading "2" instead of "0".
                    LocalRes.IsUploading = "2";
                }
                // The record is inserted or updated, keyed on user, record id and login platform
                // code, so downloading the same courseware again refreshes the existing row.
                if (!CoursewareManager.Instance.ExistLocalRes(UserId, LocalRes.Id, App.User.PlatformData.LoginPlantFormCode))
                {
                    CoursewareManager.Instance.InsertLocalCourseware(LocalRes);
                }
                else
                {
                    CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                }
                // LocalRes is set only after the store write has returned.
                this.LocalRes = LocalRes;
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error("课件下载完成时出错！", ex);
            }
        }
    }

    /// <summary>
    /// Task info for a difference download; its task is a CoursewareDiffDownloader, and its Prepare
    /// and Completed do nothing.
    /// </summary>
    public class CoursewareDownloadTaskInfoDiff : BaseDownloadTaskInfo<CoursewareDownloadTaskInfoDiff>, ICoursewareTaskInfo
    {
        public TeacherAssistant.Models.Beike.Courseware Res { get; set; }

        public TeacherAssistant.Models.Beike.LocalCourseware LocalRes { get; set; }

        /// <summary>
        /// 差异化文件的名称
        /// </summary>
        public string DiffTempFileName { get; set; }
        /// <summary>
        /// 差异化文件 下载成功后 复制的目标文件名称
        /// </summary>
        public string DiffSaveFileName { get; set; }

        public string CourseMd5 { get; set; }

        public CoursewareSyncWorker csw { get; set; }

        /// <summary>
        /// Sets the base fields directly instead of calling base.Create; the id is the courseware
        /// Id followed by "DiffDown", for example "A" gives "ADiffDown".
        /// </summary>
        public CoursewareDownloadTaskInfoDiff Create(string url, string title, string fileName, string id, TeacherAssistant.Models.Beike.Courseware res, TeacherAssistant.Models.Beike.LocalCourseware localres, User user, TeachingChapter SelectChapter, object tag = null)
        {
            this.UserId = user.UserId;

            this.UserId = user.UserId;
            this.User = user.UserId;
            this.Id = res.Id + "DiffDown";
            this.CreatedDateTime = DateTime.Now;
            this.Id = res.Id + "DiffDown";
            UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();
            this.Tag = tag;
            this.Res = res;
            this.LocalRes = localres;
            return this;
        }

        public override INetTask CreateTask()
        {
            return new CoursewareDiffDownloader(this);
        }
        public override void Prepare()
        {
        }
        public override void Completed()
        {

        }
    }

    /// <summary>
    /// Task info for the older difference upload; the file to send and its upload descriptor are
    /// both fixed when Create runs.
    /// </summary>
    public class CoursewareUploadMatchResultTaskInfo : BaseUploaderTaskInfo<CoursewareUploadMatchResultTaskInfo>, ICoursewareTaskInfo
    {
        public CoursewareUploadFileInfo UploadFileInfo2 { get; set; }

        public TeacherAssistant.Models.Beike.Courseware Res { get; set; }

        public TeacherAssistant.Models.Beike.LocalCourseware LocalRes { get; set; }

        public CoursewareSyncWorker csw { get; set; }

        public CoursewareUploadMatchResultTaskInfo Create(string fileName, TeacherAssistant.Models.Beike.Courseware courseware, TeacherAssistant.Models.Beike.LocalCourseware localres, string tempFileName, User user)
        {
            // The task id is the courseware Id followed by "DiffUP"; the base receives empty
            // strings for its remaining text arguments.
            base.Create(fileName, courseware.Id + "DiffUP", user.UserId, "", "", "", null);
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            // The descriptor is built once here, and fileSize is read from disk at this point, so
            // fileName must already exist or FileInfo.Length throws; FilePos 0 starts at the
            // beginning of the file, md5 comes from the local record and fId from the courseware's
            // ResId.
            UploadFileInfo2 = new CoursewareUploadFileInfo()
            {
                Id = courseware.Id,
                creatorId = user.UserId,
                fileSize = new FileInfo(fileName).Length,
                fileName = System.IO.Path.GetFileName(fileName),
                perresId = courseware.PerresId,
                isSync = "1",
                tempFileName = tempFileName,
                platformCode = user.PlatformCode,
                userSessionId = user.USessionId,
                loginPlatformCode = user.LoginPlatformCode,
                FilePos = 0,
                md5 = localres.Md5,
                fId = courseware.ResId,
            };
            this.Res = courseware;
            this.LocalRes = localres;
            return this;
        }

        public override INetTask CreateTask()
        {
            // Passes the descriptor built in Create, so every uploader made from this info shares
            // that one object.
            return new CoursewareUploadMatchResult(this, UploadFileInfo2);
        }

        public override void Completed()
        {

        }

    }
    /// <summary>
    /// 这是差异化上传任务
    /// </summary>
    public class CoursewareUploadMatchResult : CoursewareUploader
    {

        #region 上传前 隔离判断

        /// <summary>
        /// 课件信息
        /// </summary>
        private CoursewareUploadFileInfo CoursewareFileInfo;

        /// <summary>
        /// Replaces the base uploader's resume URL with the sync preparation endpoint for this
        /// task.
        /// </summary>
        protected override string FileResumeUrl
        {
            get { return AppConfig.UpwardSyncPreparationUrlNew; }
        }

        #endregion

        /// <summary>
        /// Runs Prepare on the info, then the resumable HTTP upload, then the completion steps, all
        /// on the task's own thread.
        /// </summary>
        protected override void Upload()
        {
            string tempSessionId = string.Empty;
            try
            {
                this.State = TaskState.Running;
                this.InnerInfo.Prepare();

                if (System.IO.File.Exists(FileName))
                {
                    RaiseChanged();

                    if (!HttpResumeUpload())
                    {
                        this.State = TaskState.Error;
                        return;
                    }

                    // A suspended task returns here without completing, so a paused upload is not
                    // marked done.
                    if (State == TaskState.Suspended)
                        return;

                    // Progress, the info's Completed and OnCompleted run before State becomes
                    // Completed; the save is queued last through BeginInvoke on the WPF
                    // dispatcher, so this worker does not wait for it.
                    Progress = 100;
                    this.InnerInfo.Completed();
                    OnCompleted();
                    this.FinishDateTime = DateTime.Now;
                    this.State = TaskState.Completed;
                    this.InnerInfo.IsFinished = true;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        NetTaskStore.SaveSingleUpload(this.UserId, this.Id, this.InnerInfo);
                    }));
                }
                else
                {
                    Quanevel.Common.Utility.Logger.Log.Warn("上传失败!文件不存在!" + FileName);
                    this.State = TaskState.Error;
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception, including a failed HTTP request, is logged and ends the
                // task in Error.
                Quanevel.Common.Utility.Logger.Log.Warn("上传失败!", ex);
                this.State = TaskState.Error;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CoursewareUploadMatchResult(UploaderInfo uploaderItem, CoursewareUploadFileInfo item)
            : base(uploaderItem, item)
        {
            this.CoursewareFileInfo = item;
        }
    }
    /// <summary>
    /// 这是新版本的差异化上传任务
    /// </summary>
    public class CoursewareUploadMatchResultTaskInfoNew : BaseUploaderTaskInfo<CoursewareUploadMatchResultTaskInfoNew>, ICoursewareTaskInfo
    {
        /// <summary>
        /// Create leaves this unset; CoursePrepare fills it once the package is built, and
        /// CreateTask passes its current value to each new uploader.
        /// </summary>
        public CoursewareUploadFileInfo UploadFileInfo2 { get; set; }

        public TeacherAssistant.Models.Beike.Courseware Res { get; set; }

        public TeacherAssistant.Models.Beike.LocalCourseware LocalRes { get; set; }

        public CoursewareSyncWorker csw { get; set; }

        /// <summary>
        /// UserId is first taken from user and then replaced by App.User.UserId, which also becomes
        /// UserKey; the file to upload is chosen later, by CoursePrepare.
        /// </summary>
        public CoursewareUploadMatchResultTaskInfoNew Create(string fileName, TeacherAssistant.Models.Beike.Courseware courseware, TeacherAssistant.Models.Beike.LocalCourseware localres, string tempFileName, User user)
        {
            UserId = user.UserId;
            UserName = user.UserName;
            this.Id = courseware.Id + "DiffUP";
            this.UserId = App.User.UserId;
            this.UserKey = App.User.UserId;
            this.Res = courseware;
            this.LocalRes = localres;
            return this;
        }

        public override INetTask CreateTask()
        {
            // Until CoursePrepare has run once, UploadFileInfo2 is still unset and null is passed
            // to the uploader.
            return new CoursewareUploadMatchResultNew(this, UploadFileInfo2);
        }

        public override void Completed()
        {

        }

    }
    /// <summary>
    /// 这是新版本的差异化上传任务
    /// </summary>
    public class CoursewareUploadMatchResultNew : CoursewareUploader
    {

        #region 上传前 隔离判断

        /// <summary>
        /// 课件信息
        /// </summary>
        public CoursewareUploadFileInfo CoursewareFileInfo;

        /// <summary>
        /// Replaces the base uploader's resume URL for this task.
        /// </summary>
        protected override string FileResumeUrl
        {
            get { return AppConfig.UpwardSyncPreparationUrlNewAsyn; }
        }

        /// <summary>
        /// 上传前 下载服务器清单并与本地课件比对，生成差异上传包
        /// </summary>
        /// <returns></returns>
        private bool CoursePrepare()
        {
            // The info must be a CoursewareUploadMatchResultTaskInfoNew, as its CreateTask
            // provides, with Res and LocalRes set.
            var taskInfo = base.InnerInfo as CoursewareUploadMatchResultTaskInfoNew;
            // The manifest is requested by the courseware's ResId, together with the current
            // session id and platform code.
            string manifestUrl = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}", AppConfig.SyncDownLoadManiFestUrlNew, taskInfo.Res.ResId, App.User.USessionId, App.User.PlatformCode);
            // The working folder is keyed by ResId, for example Users\42\Courseware\R1.
            string relatePath = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, taskInfo.Res.ResId);
            string basePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, relatePath);
            if (!System.IO.Directory.Exists(basePath)) System.IO.Directory.CreateDirectory(basePath);
            string manifestName = "dst-etadata.manifest";
            // The manifest name is fixed, so each run overwrites the previous manifest in this
            // folder.
            string manifestPath = System.IO.Path.Combine(basePath, manifestName);
            string tempFileName = string.Empty;

            // FileMode.Create truncates any existing file and the body is copied in 8 KB chunks;
            // an HTTP error status makes GetResponse throw a WebException, which reaches Upload's
            // catch and sets Error.
            using (var fileStream = new FileStream(manifestPath, FileMode.Create))
            {
                var request = (HttpWebRequest)WebRequest.Create(manifestUrl);
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var responseStream = response.GetResponseStream())
                {
                    responseStream.CopyTo(fileStream, 8192);
                }
            }

            var syncWorker = new CoursewareSyncWorker();
            // The local .edux file is analysed first and then matched against the server manifest;
            // a failed match or an empty package makes CoursePrepare return false.
            syncWorker.PrepareSyncFromClient(taskInfo.LocalRes.FileFullPath);
            if (!syncWorker.MatchFromClient(manifestPath))
            {
                return false;
            }

            string uploadPackage = syncWorker.GetUploadPackage();
            if (string.IsNullOrEmpty(uploadPackage))
            {
                return false;
            }

            // From here on the task uploads the generated package, while FileSize records the
            // length of the full local courseware rather than the package.
            base.InnerInfo.FileName = uploadPackage;
            base.InnerInfo.FileSize = new FileInfo(taskInfo.LocalRes.FileFullPath).Length;
            base.InnerInfo.CreatedDateTime = DateTime.Now;
            // For example the title "Lesson 1" gives "Lesson 1.edux".
            base.InnerInfo.Title = System.IO.Path.GetFileName(taskInfo.Res.Title) + ".edux";
            if (!string.IsNullOrEmpty(taskInfo.ClassfiitonId))
            {
                base.InnerInfo.ClassfiitonId = taskInfo.ClassfiitonId;
            }
            base.InnerInfo.CreatorName = taskInfo.CreatorName;
            base.InnerInfo.Ext = ".edux";
            // A new descriptor starts at position 0 with an empty tempFileName; storing it on the
            // task info lets later CreateTask calls hand it to a new uploader.
            base.CoursewareFileInfo = new CoursewareUploadFileInfo()
            {
                creatorId = App.User.UserId,
                fileSize = new FileInfo(uploadPackage).Length,
                fileName = System.IO.Path.GetFileName(uploadPackage),
                isSync = "1",
                tempFileName = tempFileName,
                platformCode = App.User.PlatformCode,
                userSessionId = App.User.USessionId,
                loginPlatformCode = App.User.LoginPlatformCode,
                FilePos = 0,
            };
            base.CoursewareFileInfo.Id = taskInfo.Res.Id;
            base.CoursewareFileInfo.perresId = taskInfo.Res.PerresId;
            base.CoursewareFileInfo.md5 = taskInfo.LocalRes.Md5;
            base.CoursewareFileInfo.fId = taskInfo.Res.ResId;
            taskInfo.UploadFileInfo2 = base.CoursewareFileInfo;
            return true;
        }

        #endregion

        /// <summary>
        /// Unlike the older task, this one builds the difference package before uploading whenever
        /// no upload is already under way.
        /// </summary>
        protected override void Upload()
        {
            string tempSessionId = string.Empty;
            try
            {
                this.State = TaskState.Running;

                // With no descriptor, or with a position of zero, the package is built again from
                // the local file and the server manifest.
                if (base.CoursewareFileInfo == null || base.CoursewareFileInfo.FilePos == 0)
                {
                    bool canPrepare = CoursePrepare();
                    if (!canPrepare)
                    {
                        // When there is nothing to send, the task is reported as Completed rather
                        // than Error, its info is saved and OnCourseExchanged is raised; an
                        // exception in CoursePrepare goes to the catch below instead and sets
                        // Error.
                        State = TaskState.Completed;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            NetTaskStore.SaveSingleUpload(this.UserId, this.Id, this.InnerInfo);
                        }));
                        OnCourseExchanged();
                        return;
                    }
                }

                // Prepare runs only after the package exists, because FileName now points to it.
                this.InnerInfo.Prepare();

                if (System.IO.File.Exists(FileName))
                {
                    RaiseChanged();

                    if (!HttpResumeUpload())
                    {
                        this.State = TaskState.Error;
                        return;
                    }

                    // A suspended task returns here without running the completion steps.
                    if (State == TaskState.Suspended)
                        return;

                    Progress = 100;
                    this.InnerInfo.Completed();
                    OnCompleted();
                    this.FinishDateTime = DateTime.Now;
                    this.State = TaskState.Completed;
                    this.InnerInfo.IsFinished = true;
                    // As in the older task, the info is saved last, through BeginInvoke on the WPF
                    // dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        NetTaskStore.SaveSingleUpload(this.UserId, this.Id, this.InnerInfo);
                    }));
                }
                else
                {
                    Quanevel.Common.Utility.Logger.Log.Warn("上传失败!文件不存在!" + FileName);
                    this.State = TaskState.Error;
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception, including one from CoursePrepare, is logged and ends the
                // task in Error.
                Quanevel.Common.Utility.Logger.Log.Warn("上传失败!", ex);
                this.State = TaskState.Error;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CoursewareUploadMatchResultNew(UploaderInfo uploaderItem, CoursewareUploadFileInfo item)
            : base(uploaderItem, item)
        {
            this.CoursewareFileInfo = item;
        }
    }


    public class CoursewareDownloadMatchResultTaskInfo : BaseDownloadTaskInfo<CoursewareDownloadMatchResultTaskInfo>
    {
        public CoursewareDownloadTaskInfo DownloadFileInfo2 { get; set; }
        public TeacherAssistant.Models.Beike.Courseware Res { get; set; }
        public CoursewareDownloadMatchResultTaskInfo Create(string url, string title, string fileName, TeacherAssistant.Models.Beike.Courseware res, User user, TeachingChapter SelectChapter, object tag = null)
        {
            return null;
        }

    }
}
