/*
 * Runs the upload of a new resource file and, once it finishes, registers the file on the server
 * and in the local My Resources store. Create stores the user, a clone of the chapter, the
 * classification, the JiBei flag and the initial id, which is kept as TempLocalResId. Completed
 * relies on that state and on UploadFileInfo being populated. It builds a ResFile from the upload
 * metadata and sends it through one of two PreResourceManager calls. It then copies the file into
 * My Resources, builds a LocalRes, writes an XPS copy of Office files and drops records under the
 * temporary id. Last, it saves the task on the UI thread.
 */
using System;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using Quanevel.Common.ManageMyResource;
using System.IO;
using Quanevel.Common.Utility;
using System.Windows;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 资源文件上传任务都使用此类型参数
    /// </summary>
    public class ResourceAddTaskInfo : BaseUploaderTaskInfo<ResourceAddTaskInfo>, IResourceTaskInfo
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
        /// 文件归类
        /// </summary>
        private string _classfiitonId;

        /// <summary>
        /// 开始加上课件时使用的本地id，完成后删除
        /// </summary>
        private string _tempLocalResId;

        /// <summary>
        /// 表示是上传对象是否是集备模块的资源
        /// </summary>
        private bool _isJiBeiUpload;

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
        /// 文件归类
        /// </summary>
        public string ClassfiitonId
        {
            get { return _classfiitonId; }
            set { _classfiitonId = value; }
        }

        /// <summary>
        /// 开始加上课件时使用的本地id，完成后删除
        /// </summary>
        public string TempLocalResId
        {
            get { return _tempLocalResId; }
            set { _tempLocalResId = value; }
        }

        /// <summary>
        /// 表示是上传对象是否是集备模块的资源
        /// </summary>
        public bool IsJiBeiUpload
        {
            get { return _isJiBeiUpload; }
            set { _isJiBeiUpload = value; }
        }

        /// <summary>
        /// 创建一个添加资源任务
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ResourceAddTaskInfo Create(string fileName, string id, string classfiitonId, User user, TeachingChapter SelectChapter, bool isJiBeiUpload = false, string saveName = "")
        {
            // The id passed in becomes the task id and is also kept as TempLocalResId, so
            // Completed can later delete any local record filed under it.
            base.Create(fileName, id, user.UserId, saveName, classfiitonId, user.RealName);

            UserId = user.UserId;
            UserName = user.UserName;
            // The task keeps the result of Clone() rather than the caller's chapter reference;
            // Completed reads ChapterId and TextbookId from it.
            this.SelectChapter = SelectChapter.Clone();
            ClassfiitonId = classfiitonId;
            TempLocalResId = id;
            IsJiBeiUpload = isJiBeiUpload;
            return this;
        }

        //上传完成后，1、保存到服务器，2、保存到本地我的资源并记录本地资源
        /// <summary>
        /// 上传完毕
        /// </summary>
        public override void Completed()
        {
            var info = this;
            // Res is rebuilt here, replacing any earlier value. Size, fid, extension and MD5 come
            // from the uploaded file; intro is empty, Source is "0" and isShare is 0.
            Res = new ResFile();
            Res.Title = Title;
            Res.Intro = "";
            Res.FileLength = info.UploadFileInfo.FileLength;
            Res.FileSize = info.UploadFileInfo.FileSize;
            Res.Fid = info.UploadFileInfo.FId;
            Res.FileExt = info.UploadFileInfo.FileExt;
            Res.Md5 = info.UploadFileInfo.FileMd5;
            Res.ClassfiitonId = ClassfiitonId;
            Res.Source = "0";
            Res.isShare = 0;
            Res.CreateTime = DateTime.Now;
            Res.CreatorName = App.User.RealName;

            ResFile resFile;
            // The JiBei flag picks which server call registers the resource. These calls sit
            // outside the try below, so an exception from them leaves Completed unlogged here.
            if (IsJiBeiUpload)
            {
                resFile = PreResourceManager.Instance.UploadJiBeiResource(Res, SelectChapter);
            }
            else
            {
                resFile = PreResourceManager.Instance.UploadResource(Res, SelectChapter);
            }
            // The server's CourseId and ResId are copied back so the local copy and the LocalRes
            // record use the server identity.
            Res.CourseId = resFile.CourseId;
            Res.ResId = resFile.ResId;

            // From here on, any failure is logged and swallowed, so the server record stays even
            // if local saving fails.
            try
            {
                //上传完成后保存到我的资源
                var fileFullPath = MyResourceManager.SaveRes(Res.CloneToMyResourceEx(SelectChapter.ChapterId, Res), false);
                var dir = Path.GetDirectoryName(fileFullPath);
                // SaveRes only returns the target path, so its folder may not exist yet and is
                // created before the copy.
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

                // UnLockFile is called with the task Id before File.Copy reads FileName. The true
                // flag overwrites any existing file at the target.
                Quanevel.Common.NetTask.Upload.FileLockManage.UnLockFile(Id);
                File.Copy(FileName, fileFullPath,true);

                //保存到本地数据库，存储资源实体位置
                var localRes = new LocalRes()
                {
                    Id = resFile.CourseId,
                    FilePath = fileFullPath,
                    Md5 = SerializableHelper.GetMD5HashFromFile(fileFullPath),
                    ChapterId = SelectChapter.ChapterId,
                    TextbookId = SelectChapter.TextbookId,
                    UserId = UserId,
                    UploadTime = DateTime.Now.ToString(),
                    IsUploading = "0",
                    ResType = Res.ClassfiitonId,
                    ResFormat = Converter.GetResFormatByExt.Convert(System.IO.Path.GetExtension(fileFullPath).ToUpper())
                };

                // For Office extensions an XPS file with the same base name is written in the same
                // folder, e.g. lesson.pptx gives lesson.xps.
                if (Quanevel.Common.Utility.OfficeToXps.IsOffice(System.IO.Path.GetExtension(localRes.FileFullPath)))
                {
                    var xpsPath = System.IO.Path.GetDirectoryName(localRes.FileFullPath) + "//" + System.IO.Path.GetFileNameWithoutExtension(localRes.FileFullPath) + ".xps";
                    Quanevel.Common.Utility.OfficeToXps.ConvertToXps(localRes.FileFullPath, xpsPath);
                }

                //如果是添加了一个本地不存在的资源，则需要将上一个随机的id对应的相关资源数据都删除掉
                if (PreResourceManager.Instance.ExistLocalRes(App.User.UserId,TempLocalResId,App.User.PlatformData.LoginPlantFormCode))
                {
                    PreResourceManager.Instance.DeleteLocalRes(new LocalRes()
                    {
                        Id = TempLocalResId
                    });

                    if (PreResourceManager.Instance.ResFileListForQueryData.Exists(o => o.CourseId == TempLocalResId))
                    {
                        PreResourceManager.Instance.ResFileListForQueryData.RemoveAll(o => o.CourseId == TempLocalResId);
                    }
                }

                LocalRes = localRes;
                Res = Res;

                // Dispatcher.Invoke runs the save on the WPF UI thread and blocks until it
                // returns; info is this task, so the whole task object is stored.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    //插入到下载数据库
                    NetTaskStore.SaveSingleUpload(UserId, Id, info);
                }));
            }
            catch (Exception ex)
            {
                Logger.Log.Error("资源插入数据库出错！", ex);
            }
        }
    }
}
