/*
 * Records a finished classroom video download. Create sets the task up with the user, the resource
 * id and the chosen chapter. When Completed runs, it copies the downloaded file into a per-user
 * classroom folder and adds or updates a LocalClassroom row. Completed reads Res, UserId and
 * SelectChapter, so Res must be assigned before the download finishes. The row it builds is kept
 * in LocalRes.
 */
using System;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models.Beike;
using System.IO;
using System.Reflection;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.Classroom;
using TeacherAssistant.Modules.Classroom.InnerView;

namespace TeacherAssistant.Core
{
    public class ClassroomDownloadTaskInfo : BaseDownloadTaskInfo<ClassroomDownloadTaskInfo>, IClassroomTaskInfo
    {
        /// <summary>
        /// Resource record; its ResourceId names the save folder and the row key, and its Title
        /// names the saved video.
        /// </summary>
        private ClassRoomRecordModel _res;
        private LocalClassroom _localRes;
        private string _ClassfiitonId;
        public ClassRoomRecordModel Res
        {
            get { return _res; }
            set { _res = value; }
        }

        public LocalClassroom LocalRes
        {
            get { return _localRes; }
            set { _localRes = value; }
        }

        public string ClassfiitonId
        {
            get { return _ClassfiitonId; }
            set { _ClassfiitonId = value; }
        }


        /// <summary>
        /// Only res.ResourceId is read here, as the base download key with the user id; the Res
        /// property is left as it was.
        /// </summary>
        public ClassroomDownloadTaskInfo Create(string url, string title, string fileName, ClassRoomRecordModel res, User user, TeachingChapter SelectChapter)
        {
            base.Create(url, title, fileName, res.ResourceId, user.UserId);
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();
            return this;
        }

        public override void Completed()
        {
            try
            {
                //计算存储目录
                string appDir = string.Format(@"Users\{0}\Classroom\{1}", this.UserId, Res.ResourceId);
                string saveDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), appDir);
                if (!Directory.Exists(saveDir))
                    Directory.CreateDirectory(saveDir);


                //保存视频文件
                string fileName = FileHelper.FileFullName(Res.Title, "mp4");
                string saveFile = Path.Combine(saveDir, fileName);
                // The copy is skipped when the download already sits at the target path; otherwise
                // it overwrites any earlier copy with the same name.
                if (base.FileName != saveFile)
                {
                    File.Copy(base.FileName, saveFile, true);
                }

                //保存到数据库
                LocalClassroom localStudyMedia = new LocalClassroom()
                {
                    Id = Res.ResourceId,
                    FilePath = Path.Combine(appDir, fileName),
                    Md5 = SerializableHelper.GetMD5HashFromFile(base.FileName),
                    ChapterId = SelectChapter.ChapterId,
                    TextbookId = SelectChapter.TextbookId,
                    UserId = this.UserId,
                    UploadTime = DateTime.Now.ToString(),
                    LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                };
                // A row counts as existing per user, resource id and login platform code, so
                // downloading the same resource again updates the row rather than adding a second
                // one.
                if (!ClassroomManager.Instance.ExistLocalClassroom(this.UserId, localStudyMedia.Id, App.User.PlatformData.LoginPlantFormCode))
                {
                    ClassroomManager.Instance.AddLocalClassroom(localStudyMedia);
                }
                else
                {
                    ClassroomManager.Instance.UpdateLocalClassroom(localStudyMedia);
                }
                this.LocalRes = localStudyMedia;
               
            }
            catch (Exception ex)
            {
                // Any failure above is logged and swallowed, so LocalRes keeps its earlier value.
                Logger.Log.Error("课堂下载完成时出错！", ex);
            }

        }
    }
}
