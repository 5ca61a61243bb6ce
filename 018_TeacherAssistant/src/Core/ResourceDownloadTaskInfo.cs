/*
 * Describes a download of a resource file and, on completion, records it in the user's My
 * Resources store. Create takes the task id from the resource's private id when it has one, else
 * from CourseId. It also keeps a chapter clone, the resource, a tag and the flags that control
 * completion. Completed does nothing unless IsNeedInsertDatabase is set. Otherwise it asks
 * MyResourceManager whether the resource is already stored, creating an entry and folder if not.
 * It copies the downloaded file into place under different rules for cloud and non-cloud
 * resources. Only when the file ends up in place does it build a LocalRes with the file's
 * timestamps.
 */
using System;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models;
using Quanevel.Common.ManageMyResource;
using System.IO;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 资源任务下载参数定义
    /// </summary>
    public class ResourceDownloadTaskInfo : BaseDownloadTaskInfo<ResourceDownloadTaskInfo>, IResourceTaskInfo
    {
        /// <summary>
        /// 资源
        /// </summary>
        private ResFile _res;
        /// <summary>
        /// 本地文件
        /// </summary>
        private LocalRes _localRes;

        /// <summary>
        /// 文件归类
        /// </summary>
        private string _classfiitonId;

        /// <summary>
        /// 资源
        /// </summary>
        public ResFile Res
        {
            get { return _res; }
            set { _res = value; }
        }

        /// <summary>
        /// 本地文件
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
        /// 表示是否将文件下载到我的资源中，区分是学校预置资源，还是最近打开资源
        /// </summary>
        public bool IsMyRes { get; set; }

        /// <summary>
        /// 表示是否需要进行数据库的增加操作，用于点击下载按钮和打开按钮不同的行为
        /// </summary>
        public bool IsNeedInsertDatabase { get; set; }

        /// <summary>
        /// 初始化下载任务
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        /// <param name="fileName"></param>
        /// <param name="user"></param>
        /// <param name="SelectChapter"></param>
        /// <param name="tag"></param>
        /// <param name="isNeedInsertDatabase">是否需要插入数据库，默认为TRUE，为资源列表的直接下载</param>
        /// <param name="isMyRes">是否为我的资源或者校园资源列表的插入操作</param>
        /// <returns></returns>
        public ResourceDownloadTaskInfo Create(string url, string title, string fileName, ResFile res, User user, TeachingChapter SelectChapter, object tag = null, bool isNeedInsertDatabase = true, bool isMyRes = true)
        {             
            // res must not be null, since it is read here. Example: CourseIdForMy "" and CourseId
            // "c1" give task id "c1"; CourseIdForMy "m1" gives "m1".
            base.Create(url, title, fileName, string.IsNullOrEmpty(res.CourseIdForMy)?res.CourseId:res.CourseIdForMy, user.UserId);

            UserId = user.UserId;
            UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();

            Res = res;
            Tag = tag;
            IsNeedInsertDatabase = isNeedInsertDatabase;
            IsMyRes = isMyRes;
            // The expected size comes from the resource's FileLength, not from the server
            // response.
            FileSize = res.FileLength;
            
            return this;
        }

        //下载完毕后，复制到我的资源文件夹，并且记录本地资源
        /// <summary>
        /// 下载完毕
        /// </summary>
        public override void Completed()
        {
            // On the open path (false), completion records nothing and LocalRes is left unchanged.
            if (!IsNeedInsertDatabase) return;

            //插入到数据库
            try
            {
                var isSuccessFileCopy = false;

                // A non-empty CourseIdForMy marks a cloud resource. That id is then used for the
                // lookup and for the record id instead of CourseId.
                var isCloud = !string.IsNullOrEmpty(Res.CourseIdForMy);
                var fileFullPath = "";//用来进行文件的拷贝地址
                
                //先检测是否存在此课件资源，是则返回，不是则加入资源记录到我的资源中
                var checkRes = MyResourceManager.CheckRes(isCloud?Res.CourseIdForMy:Res.CourseId,UserId);
                if (checkRes == "0")
                {
                    if (isCloud)
                    {
                        // Res.CourseId is overwritten before saving, so CloneToMyResourceEx files
                        // the new entry under the private id.
                        Res.CourseId = Res.CourseIdForMy;//如果在我的资源中不存在这个资源，则使用私人id作为新增
                    }

                    //需要进行插入数据库操作，记录资源属性数据
                    fileFullPath = MyResourceManager.SaveRes(Res.CloneToMyResourceEx(SelectChapter.ChapterId, Res), false);
                    var dir = Path.GetDirectoryName(fileFullPath);
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                }
                else
                {
                    fileFullPath = checkRes;
                }

                //资源拷贝操作
                if (FileName != fileFullPath)
                {
                    if (!isCloud)
                    {
                        isSuccessFileCopy = true;
                        // No overwrite flag, so File.Copy throws if the target exists. The catch
                        // below then logs it and LocalRes is not set.
                        File.Copy(FileName, fileFullPath);
                    }
                    else//如果为云端资源，则校验文件夹是否为空
                    {
                        // For cloud resources, the copy happens only when the target folder has no
                        // files and no subfolders. Otherwise the existing content is kept, the
                        // flag stays false and no LocalRes is built.
                        if (Directory.GetDirectories(Path.GetDirectoryName(fileFullPath)).Length == 0 && Directory.GetFiles(Path.GetDirectoryName(fileFullPath)).Length == 0)
                        {
                            //如果不相同则覆盖我的资源
                            isSuccessFileCopy = true;
                            File.Copy(FileName, fileFullPath,true);
                        }
                    }
                }
                else
                {
                    isSuccessFileCopy = true;
                }

                //记录本地资源
                if (isSuccessFileCopy)
                {
                    var localRes = new LocalRes()
                    {
                        Id = isCloud?Res.CourseIdForMy:Res.CourseId,
                        FilePath = fileFullPath,
                        Md5 = SerializableHelper.GetMD5HashFromFile(FileName),
                        ChapterId = SelectChapter.ChapterId,
                        TextbookId = SelectChapter.TextbookId,
                        UserId = UserId,
                        UploadTime = DateTime.Now.ToString(),
                        IsUploading = "0",
                        ResType = Res.ClassfiitonId,
                        ResFormat = Converter.GetResFormatByExt.Convert(System.IO.Path.GetExtension(fileFullPath).ToUpper())
                    };

                    // Timestamps are set only if the file exists. LatestWriteTime and OldWriteTime
                    // start equal to the last write time.
                    var fileInfo = new FileInfo(localRes.FileFullPath);
                    if (fileInfo.Exists)
                    {
                        localRes.ModifyTime = fileInfo.LastWriteTime.ToString();
                        localRes.LatestWriteTime = localRes.OldWriteTime = fileInfo.LastWriteTime;
                    }
                    LocalRes = localRes;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so callers see a completed task with
                // LocalRes possibly unset.
                Logger.Log.Error("资源列表下载完成时出错！", ex);
            }
        }
    }
}
