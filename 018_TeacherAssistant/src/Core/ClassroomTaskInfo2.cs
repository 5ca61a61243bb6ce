/*
 * Uploads one recorded interactive class folder as a zip. Create fills the task from the folder
 * path, the user and the chapter. Prepare copies the folder into a per-user local store, zips it
 * into a temp file and records the zip's path and size. CreateTask passes the task and its
 * CoursewareUploadFileInfo to a ClassroomUploader. Completed registers the classroom with the
 * server and renames the local copy from the task id to the returned classroom id. UploadFileInfo2
 * is the record they share: Create fills its user fields, Prepare its size, and Completed reads
 * its fId as the resource id.
 */
using System;
using System.IO;
using System.Linq;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
using System.Reflection;
using Quanevel.Common.Utility;
using System.Collections.Generic;
using Newtonsoft.Json;
using TeacherAssistant.Models.Classroom;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
namespace TeacherAssistant.Core
{
    public class ClassroomTaskInfo2 : BaseUploaderTaskInfo<ClassroomTaskInfo2>
    {
        /// <summary>
        /// 上传的资源信息
        /// </summary>
        public CoursewareUploadFileInfo UploadFileInfo2 { get; set; }

        /// <summary>
        /// 上传课堂模型
        /// </summary>
        public UploadClassroomModel Model { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 班级名字
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 课堂记录ID
        /// </summary>
        public string ClassRoomId { get; set; }

        /// <summary>
        /// 资源上传文件准备好
        /// </summary>
        public bool HasPrepared { get; set; }

        /// <summary>
        /// 是否自动推送
        /// </summary>
        public string IsAutoPush { get; set; }

        /// <summary>
        /// 互动课堂存储本地
        /// </summary>
        public static string TempFolder
        {
            // The path is rebuilt from App.User on every read, so it follows the current login
            // rather than this task's UserId.
            get
            {
                return string.Format("{0}\\Users\\{1}\\ClassRoom\\", System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), App.User.UserId);
            }
        }

        /// <summary>
        /// This is the source recording folder. The zip that is actually uploaded is stored in
        /// base.FileName by Prepare.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Fills the task and returns the same instance for chaining. user and SelectChapter must
        /// be non-null, because their members are read and the chapter is cloned. Ext is forced to
        /// ".zip" because Prepare uploads a zip of the folder, and IsAutoPush is kept as a string
        /// flag that defaults to "0".
        /// </summary>
        public ClassroomTaskInfo2 Create(string filePath, string id, string dispalyName, string classId, string className, Models.User user, TeachingChapter SelectChapter,string IsAutoPush= "0")
        {
            base.Create(filePath, id, user.UserId, "", "", "");
            this.ClassId = classId;
            this.ClassName = className;
            base.UserKey = user.UserId;

            base.Title = dispalyName;
            base.Ext = ".zip";
            this.FilePath = filePath;
            base.CreatedDateTime = System.DateTime.Now;
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            this.RealName = user.RealName;
            // A clone is stored so later changes to the caller's chapter selection do not change
            // what Completed sends.
            this.SelectChapter = SelectChapter.Clone();
            // Only identity fields are set here; fileSize is filled in by Prepare once the zip
            // exists.
            this.UploadFileInfo2 = new CoursewareUploadFileInfo
            {
                creatorId = user.UserId,
                platformCode = user.PlatformCode,
                userSessionId = user.USessionId,
                loginPlatformCode=user.LoginPlatformCode
            };
            this.IsAutoPush = IsAutoPush;
            return this;
        }
        /// <summary>
        /// 创建网络任务
        /// </summary>
        /// <returns></returns>
        public override INetTask CreateTask()
        {

            // The uploader gets this same UploadFileInfo2 instance, which is the object whose fId
            // Completed later reads.
            return new ClassroomUploader(this, this.UploadFileInfo2);
        }
        /// <summary>
        /// Turns the source folder into a single zip file and records it as the upload file.
        /// </summary>
        public override void Prepare()
        {
            // Once a zip has been built, later calls return at once and reuse it.
            if (HasPrepared == false)
            {
              
                Logger.Log.Debug("上传互动课堂-检查路径:" + this.FilePath);
                // A missing folder throws the same "压缩失败" message as a failed zip, so the message
                // alone does not tell the two cases apart.
                if (Directory.Exists(this.FilePath))
                {

                    //转存到本地磁盘，防止用户操作而导致上传失败

                    SaveLocalFile();

                    //压缩文件
                    var tempFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Temp\\classRoom");

                    if (!Directory.Exists(tempFolder))
                        System.IO.Directory.CreateDirectory(tempFolder);
                    // A new Guid name per attempt keeps repeated or parallel tasks from
                    // overwriting each other's zip.
                    var zipFilePath = Path.Combine(tempFolder, Guid.NewGuid().ToString() + ".zip");


                    // The JSON content is logged only when the file exists; its absence does not
                    // stop the zip.
                    if (File.Exists(Path.Combine(FilePath, "IntelligetClass.json")))
                        Logger.Log.Debug("上传互动课堂-JSON:\r\n" + File.ReadAllText(Path.Combine(FilePath, "IntelligetClass.json")));

                    Logger.Log.Debug("上传互动课堂-压缩中");

                    // The zip is built from the original folder at FilePath, not from the copy
                    // that SaveLocalFile made.
                    if (Ziplib.ZipFileDictory(this.FilePath, zipFilePath))
                    {
                        Logger.Log.Debug("上传互动课堂-压缩完成:" + this.FilePath);

                        var fileInfo = new FileInfo(zipFilePath);
                        // The zip path becomes the file to upload, and its length is written to
                        // both base.FileSize and UploadFileInfo2.fileSize. HasPrepared is set only
                        // on this success path.
                        base.FileName = zipFilePath;
                        UploadFileInfo2.fileSize = fileInfo.Length;
                        base.FileSize = fileInfo.Length;
                        HasPrepared = true;
                    }
                    else {

                        // HasPrepared stays false here, so a later Prepare call tries again under
                        // a new Guid name.
                        throw new ApplicationException("压缩失败!" + this.FilePath);
                    }
                   
                   
                }
                else
                {
                    throw new ApplicationException("压缩失败!" + this.FilePath);
                }
            }
            return;

        }

        /// <summary>
        /// 上传成功之后的处理
        /// </summary>
        public override void Completed()
        {
            // Builds the server record from the task's fields. Context is fixed to "1", ClassTime
            // is the creation time set in Create, and ResourceId is the file id that the upload
            // left in UploadFileInfo2.
            this.Model = new UploadClassroomModel()
            {
                ClassId = ClassId,
                ClassName = ClassName,
                ChapterId = SelectChapter.ChapterId,
                ChapterName = SelectChapter.ChapterName,
                Context = "1",
                ClassTime = CreatedDateTime,
                Creator = RealName,
                CreatorId = UserId,
                ResourceId = this.UploadFileInfo2.fId,
                SubjectId = SelectChapter.SubjectId,
                SubjectName = SelectChapter.SubjectName,
                TextbookId = SelectChapter.TextbookId,
                TextbookName = SelectChapter.TextbookName,
                Title = Title,
                IsAutoPush = IsAutoPush
            };

            try
            {
            // The server returns the new classroom id. The local entry stored under this task's Id
            // is deleted only after that call succeeds.
            ClassRoomId=      ClassroomManager.Instance.UploadClassroom(Model);
                ClassroomManager.Instance.DeleteLocalClassroom(new List<string>() { this.Id });
                // For example, Id "a1" and returned id "c9" move "...\ClassRoom\a1\" to
                // "...\ClassRoom\c9\". Directory.Move throws if the source folder does not exist
                // or the target already exists.
                var fromDir = string.Format("{0}{1}\\", TempFolder, this.Id);
                var toDir =  string.Format("{0}{1}\\", TempFolder, this.ClassRoomId);
                System.IO.Directory.Move(fromDir, toDir);
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller still sees Completed fail.
                Logger.Log.Error("上传互动课堂发生异常：",ex);
                throw ex;
            }

           
        }
        /// <summary>
        /// 保存本地
        /// </summary>
        void SaveLocalFile()
        {
            // Copies the BoardWritings and Videos subfolders and IntelligetClass.json into
            // TempFolder\<Id>\. Any exception is logged and swallowed, so Prepare goes on to zip
            // either way.
            try
            {
                // CopyFolder creates the target only when a source subfolder exists. If neither
                // subfolder is present, the JSON copy lands in the catch block.
                var toDir = string.Format("{0}{1}\\",ClassroomTaskInfo2.TempFolder ,Id); 
                CopyFolder(this.FilePath + "\\BoardWritings", toDir + "BoardWritings\\");
                CopyFolder(this.FilePath + "\\Videos", toDir + "Videos\\");
                System.IO.File.Copy(this.FilePath+"\\IntelligetClass.json" , toDir+"IntelligetClass.json");
            }
            catch(Exception ex)
            {
                Logger.Log.Error("转存本地课堂记录文件失败：",ex);
            }
                

        }
        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        static void CopyFolder(string from, string to)
        {
            // A missing source folder is skipped silently. The target path must end with a
            // backslash, because names are appended to it directly.
            if (!Directory.Exists(from))
                return;
            // 如果目标路径不存在,则创建目标路径
            if (!Directory.Exists(to))
            {
                System.IO.Directory.CreateDirectory(to);
            }
            // 得到原文件根目录下的所有文件
            foreach (string sub in Directory.GetDirectories(from))
            {
                // Subfolders are copied depth-first before the files at this level; GetFileName on
                // a folder path gives its last segment, for example "clip1".
                CopyFolder(sub + "\\", to + System.IO.Path.GetFileName(sub) + "\\");
            }
            foreach (string file in Directory.GetFiles(from))
            {
                try
                {
                    var name = System.IO.Path.GetFileName(file);
                    // The ToLower comparison makes the skip of thumbs.db case-insensitive. Every
                    // other file is copied with overwrite, and a failure on one file is logged
                    // without stopping the rest.
                    if (name.ToLower() == "thumbs.db")
                    { 
                        //不要
                    }else
                        System.IO.File.Copy(file, to + name, true);
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("复制文件夹异常：",ex);
                     
                }
            }
        }

        /// <summary>
        /// Writes a zip of dir at compression level 6. Each top-level subfolder is written under
        /// its own name as a prefix, then the top-level files go at the root. Returns false after
        /// logging any exception.
        /// </summary>
        private bool ZipDir(string dir, string zipFilePath)
        {
            bool result = true;
            try
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zipFilePath)))
                {

                    s.SetLevel(6);
                    foreach (var dirPath in Directory.GetDirectories(dir))
                    {
                       
                        var name = new DirectoryInfo(dirPath).Name;
                       
                        ZipFileDirectory(dirPath , s , name);
                    }

                   


                    byte[] buffer = new byte[4096];

                    // Each file is streamed in 4 KB blocks into its own entry, stamped with the
                    // current time rather than the file's time.
                    foreach (string file in Directory.GetFiles(dir))
                    {

                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(file));
                        entry.DateTime = System.DateTime.Now;
                        s.PutNextEntry(entry);

                        using (FileStream fileStream = File.OpenRead(file))
                        {
                            int bytesRead;
                            do
                            {
                                bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, bytesRead);
                            }
                            while (bytesRead > 0);
                        }
                    }

                    s.Finish();
                    s.Close();
                }

            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                result = false;
            }
            finally
            {
                // A garbage collection is forced whether the zip succeeded or failed.
                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }

        /// <summary>
        /// zip压缩文件夹中所有的文件
        /// </summary>
        /// <param name="folderToZip">要压缩的文件夹</param>
        /// <param name="s">压缩输出流</param>
        /// <param name="parentFolderName">相对参照的文件夹路径（指文件夹级别）</param> 
        private static void ZipFileDirectory(string folderToZip, ICSharpCode.SharpZipLib.Zip.ZipOutputStream s, string parentFolderName)
        {
         
            // Adds every file in folderToZip under the given prefix, then recurses into subfolders
            // with a longer prefix.
            byte[] buffer = new byte[4096];
            foreach (string file in Directory.GetFiles(folderToZip))
            {

                // For example, prefix "Videos\\a" and file clip.mp4 give the entry name
                // "Videos\\a\\clip.mp4", so the folder layout is kept inside the zip.
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.Combine(parentFolderName, Path.GetFileName(file)));
                entry.DateTime = System.DateTime.Now;
                s.PutNextEntry(entry);

                using (FileStream fs = File.OpenRead(file))
                {
                    int sourceBytes;
                    do
                    {
                        sourceBytes = fs.Read(buffer, 0, buffer.Length);
                        s.Write(buffer, 0, sourceBytes);
                    } while (sourceBytes > 0);
                }
            }
            foreach (string folder in Directory.GetDirectories(folderToZip))
            {
                ZipFileDirectory(folder, s, Path.Combine(parentFolderName, Path.GetFileName(folder)));
            }
        }

    }
}
