/*
 * Uploads a replacement file for an existing resource and pushes the new file metadata to the
 * server. Create returns null when the resource, user or chapter is missing. Otherwise it uses the
 * resource's CourseId as the task id and keeps the given LocalRes as is. Completed writes the
 * upload metadata into that same Res object, calls EditResource, and adopts the returned ResId
 * only when one comes back. Then it calls UnLockFile with the task Id.
 */
using Quanevel.Common.NetTask;
using Quanevel.Common.NetTask.Upload;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Services;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 编辑资源文件
    /// </summary>
    public class ResourceEditTaskInfo : BaseUploaderTaskInfo<ResourceAddTaskInfo>, IResourceTaskInfo
    {
        /// <summary>
        /// 资源文件
        /// </summary>
        private ResFile _res;
        /// <summary>
        /// 本地资源
        /// </summary>
        private LocalRes _localRes;

        /// <summary>
        /// 资源文件
        /// </summary>
        public ResFile Res
        {
            get { return _res; }
            set { _res = value; }
        }

        /// <summary>
        /// 本地资源
        /// </summary>
        public LocalRes LocalRes
        {
            get { return _localRes; }
            set { _localRes = value; }
        }

        /// <summary>
        /// 创建一个编辑资源任务
        /// </summary>
        /// <param name="fileName">上传的文件路径</param>
        /// <param name="res">资源原始数据</param>
        /// <param name="user">用户</param>
        /// <param name="SelectChapter"></param>
        /// <returns></returns>
        public ResourceEditTaskInfo Create(string fileName, ResFile res, LocalRes localRes, User user, TeachingChapter SelectChapter)
        {
            // Callers must check for null, since no task is set up in that case.
            if (res == null || user == null||SelectChapter==null) return null;

            base.Create(fileName, res.CourseId, user.UserId);

            //记录当前是哪个用户的上传任务
            UserId = user.UserId;
            UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();

            Res = res;
            LocalRes = localRes;           

            return this;
        }

        /// <summary>
        /// 上传完毕
        /// </summary>
        public override void Completed()
        {
            var info = this;
            Res.FileLength = info.UploadFileInfo.FileLength;
            Res.FileSize = info.UploadFileInfo.FileSize;
            Res.Fid = info.UploadFileInfo.FId;
            Res.FileExt = info.UploadFileInfo.FileExt;
            Res.Md5 = info.UploadFileInfo.FileMd5;

            var resFileReturn =PreResourceManager.Instance.EditResource(Res,SelectChapter);
            // With a null response or null ResId, Res keeps its old ResId but still holds the new
            // file metadata.
            if (resFileReturn != null && resFileReturn.ResId != null)
            {
                Res.ResId = resFileReturn.ResId;
            }

            // This runs only after EditResource returns; an exception there skips it.
            FileLockManage.UnLockFile(Id);
        }
    }
}
