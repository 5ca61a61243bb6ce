/*
 * Handles adding a new courseware file or replacing the file of an existing one by upload. An
 * empty Res.Id means an add: Prepare first copies the source file into a GUID folder, and
 * Completed later moves it into the courseware's own folder. After the upload, Completed saves the
 * courseware through CoursewareManager and writes or updates the LocalCourseware row. For edux and
 * ppt types it also re-creates the queued upload stored under the older Id. The caller must set
 * coursetype, and PPTMD5 for ppt files, before Completed runs, since both are read there.
 */
using System;
using System.Linq;
using TeacherAssistant.Models;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models.Beike;
using System.IO;
using Quanevel.Common.Utility;
using Quanevel.Common.ManageUserBehavior;
using System.Windows;
using TeacherAssistant.Services;

namespace TeacherAssistant.Core
{
    public class CoursewareAddOrEditTaskInfo : BaseUploaderTaskInfo<CoursewareAddOrEditTaskInfo>, ICoursewareTaskInfo
    {
        CoursewareUploadFileInfo _UploadFileInfo2;//添加课件上传时的实体 
        Courseware _Res;
        LocalCourseware _localRes;
        LocalCourseware _OldLocalRes;
        /// <summary>
        /// File type text; Completed stores it as Res.FileExt and tests it for "ppt" and "edux".
        /// </summary>
        private string _coursetype;
        /// <summary>
        /// Set by Prepare so that the GUID copy is made at most once per task.
        /// </summary>
        private bool _HasPrepared;//标志该上传对应的文件是否提前准备好
        private bool _IsHaveTeacher;
        /// <summary>
        /// Used as the local MD5 for ppt files instead of hashing the saved file.
        /// </summary>
        private string _ppt_md5;//pptMd5
        bool _IsDeleteTemp = false;

        public CoursewareUploadFileInfo UploadFileInfo2
        {
            get { return _UploadFileInfo2; }
            set { _UploadFileInfo2 = value; }
        }

        public Courseware Res
        {
            get { return _Res; }
            set { _Res = value; }
        }

        public LocalCourseware LocalRes
        {
            get { return _localRes; }
            set { _localRes = value; }
        }

        public LocalCourseware OldLocalRes
        {
            get { return _OldLocalRes; }
            set { _OldLocalRes = value; }
        }

        public string coursetype
        {
            get { return _coursetype; }
            set { _coursetype = value; }
        }
        public bool HasPrepared
        {
            get { return _HasPrepared; }
            set { _HasPrepared = value; }
        }

        public bool IsHaveTeacher
        {
            get { return _IsHaveTeacher; }
            set { _IsHaveTeacher = value; }
        }
        public string PPTMD5
        {
            get { return _ppt_md5; }
            set { _ppt_md5 = value; }
        }
        public bool IsDeleteTemp
        {
            get { return _IsDeleteTemp; }
            set { _IsDeleteTemp = value; }
        }
        /// <summary>
        /// The task key is courseware.Id, or oldlocalRes.Id when the courseware has no Id yet, so
        /// oldlocalRes must not be null for a new courseware. UploadFileInfo2 gets no resource id
        /// here.
        /// </summary>
        public CoursewareAddOrEditTaskInfo Create(string fileName, Courseware courseware, LocalCourseware oldlocalRes, User user, TeachingChapter SelectChapter, bool IsHaveTeacher = false)
        {
            base.Create(fileName, string.IsNullOrEmpty(courseware.Id) ? oldlocalRes.Id : courseware.Id, user.UserId, string.Empty);
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();
            UploadFileInfo2 = new CoursewareUploadFileInfo()
            {
                creatorId = user.UserId,
                platformCode = user.PlatformCode,
                userSessionId = user.USessionId,
                loginPlatformCode = user.LoginPlatformCode,
            };
            this.Res = courseware;
            this.OldLocalRes = oldlocalRes;
            this.IsHaveTeacher = IsHaveTeacher;
            IsDeleteTemp = false;
            return this;
        }
        /// <summary>
        /// 打开该上传文件准备
        /// </summary>
        public override void Prepare()
        {
            // For an edit (Res.Id set) only the flag is set, and the original file path is
            // uploaded as it is.
            if (!HasPrepared)
            {
                if (string.IsNullOrEmpty(Res.Id))
                {
                    // A fresh GUID folder for each add keeps two uploads of same-named files from
                    // overwriting each other; Completed deletes this folder after moving the file
                    // out.
                    string appDir = string.Format(@"Users\{0}\Courseware\{1}", this.UserId, Guid.NewGuid().ToString());
                    string saveDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appDir);

                    if (!Directory.Exists(saveDir))
                        Directory.CreateDirectory(saveDir);
                    string fileName = Path.GetFileName(base.FileName);
                    string saveFile = Path.Combine(saveDir, fileName);

                    File.Copy(base.FileName, saveFile, true);
                    // From here on FileName points at the copy, which is the path the upload and
                    // Completed both use.
                    base.FileName = saveFile;
                }
                HasPrepared = true;
            }
        }


        public override INetTask CreateTask()
        {
            //3、构造Uploader
            return new CoursewareUploader(this, UploadFileInfo2);
        }

        public override void Completed()
        {
            // Must be read before AddOrModifyCourseware replaces Res, since the folder and record
            // steps below use the Id of the returned object.
            bool isAdd = string.IsNullOrEmpty(Res.Id);
            Res.FileExt = coursetype;
            Res.FileSize = base.FileSize;
            // When the courseware already points at a server file, that file's stored data is
            // attached to the fid of this upload.
            if (!string.IsNullOrEmpty(Res.ResId))
            {
                ResourceFileMode fileModel = CoursewareManager.Instance.GetTeacherByCourse(Res.ResId);
                if (fileModel != null)
                {
                    bool m_AddSuccess = CoursewareManager.Instance.AddCMSFileToCourse(fileModel.fileName, this.UploadFileInfo2.fId, "1", fileModel.cmsFid, fileModel.md5, fileModel.fileSize, fileModel.fileExt, fileModel.id);
                }
            }
            // The fid of this upload becomes the courseware's server file reference, replacing any
            // earlier ResId.
            Res.ResId = this.UploadFileInfo2.fId;
            // This call runs outside the try below, so an exception here propagates to the caller
            // instead of being logged.
            Res = CoursewareManager.Instance.AddOrModifyCourseware(Res);

            try
            {
                //计算存储目录
                string appDir = string.Format(@"Users\{0}\Courseware\{1}", this.UserId, this.Res.Id);
                string saveDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appDir);
                if (!Directory.Exists(saveDir))
                    Directory.CreateDirectory(saveDir);
                string fileName = Path.GetFileName(base.FileName);
                string saveFile = Path.Combine(saveDir, fileName);

                // In the add case the file is moved and its source directory, the GUID folder made
                // by Prepare, is then removed recursively. In the edit case the file is copied.
                if (base.FileName != saveFile)
                {
                    if (isAdd)
                    {
                        File.Move(base.FileName, saveFile);
                        Directory.Delete(Path.GetDirectoryName(base.FileName), true);
                    }
                    else
                    {
                        File.Copy(base.FileName, saveFile, true);
                    }
                }

                //保存到数据库
                LocalCourseware localCourseware = new LocalCourseware()
                {
                    Id = Res.Id,
                    FilePath = Path.Combine(appDir, fileName),
                    ChapterId = this.SelectChapter.ChapterId,
                    TextbookId = this.SelectChapter.TextbookId,
                    UserId = App.User.UserId,
                    UploadTime = Res.UploadTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                    IsUploading = "0",
                };
                // For ppt types the hash comes from PPTMD5, which this class never sets; other
                // types hash the file at its final path.
                if (coursetype.Contains("ppt"))
                {
                    localCourseware.Md5 = PPTMD5;
                }
                else
                {
                    localCourseware.Md5 = SerializableHelper.GetMD5HashFromFile(saveFile);
                }
                this.LocalRes = localCourseware;

                // The courseware object takes the timestamp and hash of the local record, so both
                // describe the same file.
                Res.Timestamp = this.LocalRes.Timestamp;
                Res.Md5 = this.LocalRes.Md5;
                if (isAdd)
                {
                    // When an add replaces an earlier local record, the old row is deleted, and
                    // for edux and ppt types its queued upload is re-created under the new Id.
                    if (OldLocalRes != null)
                    {
                        CoursewareManager.Instance.DeleteLocalCourseware(OldLocalRes);
                        ChangeMyRecord(OldLocalRes.Id);//没有执行完成就销毁重新开始一个任务
                    }
                    Res.IsShare = "0";
                    Res.Source = "0";
                    CoursewareManager.Instance.InsertLocalCourseware(localCourseware);
                }
                else
                {
                    ChangeMyRecord(Res.Id);
                    // Replaces the "yyyy-MM-dd HH:mm:ss" text set above with the default DateTime
                    // text for the update case.
                    localCourseware.UploadTime = Res.UploadTime.ToString();
                    CoursewareManager.Instance.UpdateLocalCourseware(localCourseware);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("课件写入数据库出错！", ex);
            }
        }

        /// <summary>
        /// Re-queues the stored upload for OriginalID. The stored task info is loaded, its .dat
        /// file deleted and its task removed from the upload manager. Its Id and its Res fields
        /// ResId, FileSize and UploadTime are then taken from this task, and a new uploader built
        /// from it is added. The edux branch is tested first, so a type containing both strings
        /// follows it; types with neither change nothing.
        /// </summary>
        public void ChangeMyRecord(string OriginalID)
        {
            if (this.coursetype.Contains("edux"))
            {
                CoursewareAddOrEditTaskInfo oldeditinfo = NetTaskStore.GetUploaderInfo(this.UserId, OriginalID) as CoursewareAddOrEditTaskInfo;
                UploaderInfo dd = oldeditinfo;
                DeleteSerializeFile(OriginalID);
                TransportManager<Uploader, UploadManager>.Instance.RemoveTask(OriginalID);
                // For edux the re-created task gets the new Id plus "DiffUP", so Id "c42" gives
                // "c42DiffUP"; the ppt branch below uses the bare Id.
                oldeditinfo.Id = this.Res.Id + "DiffUP";
                #region 替换旧课程数据
                oldeditinfo.Res.ResId = this.Res.ResId;
                oldeditinfo.Res.FileSize = this.Res.FileSize;
                oldeditinfo.Res.UploadTime = this.Res.UploadTime;
                #endregion
                Uploader up = oldeditinfo.CreateTask() as Uploader;
                TransportManager<Uploader, UploadManager>.Instance.Add(up, false);
            }
            else if (this.coursetype.Contains("ppt"))
            {
                CoursewareAddOrEditTaskInfo oldeditinfo = NetTaskStore.GetUploaderInfo(this.UserId, OriginalID) as CoursewareAddOrEditTaskInfo;
                UploaderInfo dd = oldeditinfo;
                DeleteSerializeFile(OriginalID);
                TransportManager<Uploader, UploadManager>.Instance.RemoveTask(OriginalID);

                oldeditinfo.Id = this.Res.Id;
                #region 替换旧课程数据
                oldeditinfo.Res.ResId = this.Res.ResId;
                oldeditinfo.Res.FileSize = this.Res.FileSize;
                oldeditinfo.Res.UploadTime = this.Res.UploadTime;
                #endregion

                Uploader up = oldeditinfo.CreateTask() as Uploader;
                TransportManager<Uploader, UploadManager>.Instance.Add(up, false);
            }
        }

        /// <summary>
        /// Deletes the saved upload record Users\{user}\Task\Upload\{id}.dat under the app folder.
        /// The user here comes from App.User, not from this task's UserId. A failed delete is only
        /// logged.
        /// </summary>
        private void DeleteSerializeFile(string oldcourseid)
        {
            string basedir = AppDomain.CurrentDomain.BaseDirectory;
            string appDir = string.Format(@"Users\{0}\Task\Upload\{1}.dat", App.User.UserId, oldcourseid);
            string saveFile = Path.Combine(basedir, appDir);
            if (File.Exists(saveFile))
            {
                try
                {
                    File.Delete(saveFile);
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("删除上传记录序列化文件异常：", ex);
                }
            }
        }
    }
}
