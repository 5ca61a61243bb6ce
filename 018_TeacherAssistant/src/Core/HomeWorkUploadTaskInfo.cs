/*
 * Finishes a homework upload by moving the uploaded file into a folder for that upload under the
 * executable's directory, recording it as a local homework row, and making an XPS copy when the
 * file is an Office document. Create is called first. It fills the base task data with a new GUID
 * and the current user's id and name. Completed then reads UploadFileInfo, FileName and Title from
 * that task to place and name the saved file, and adds or updates the matching database record.
 */
using System;
using Quanevel.Common.NetTask;
using TeacherAssistant.Services;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models.Homework;
using System.IO;
using System.Reflection;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 课后作业上传文件传输任务信息
    /// </summary>
    public class HomeWorkUploadTaskInfo : BaseUploaderTaskInfo<HomeWorkUploadTaskInfo>
    {
        /// <summary>
        /// 创建课后作业文件传输信息对象
        /// </summary>
        /// <param name="filepath">上传文件完全路径</param>
        /// <param name="saveName">保存的文件名称</param>
        /// <returns>返回类的对象实例</returns>
        public HomeWorkUploadTaskInfo Create(string filepath, string saveName)
        {
            // The second argument is a fresh GUID for each call, so two tasks created for the same
            // file still get distinct values. The method returns the same instance, so a call can
            // be chained after construction.
            base.Create(filepath, Guid.NewGuid().ToString(), App.User.UserId, saveName, "", "", null);
            this.UserId = App.User.UserId;
            this.UserName = App.User.UserName;
            return this;
        }
        /// <summary>
        /// 上传课后作业文件完成时执行，建立本地数据
        /// </summary>
        public override void Completed()
        {
            // Any exception from the file moves, MD5, conversion or database calls is logged and
            // stops the remaining steps. Steps already done, such as deleting the old folder or
            // moving the file, are not rolled back.
            try
            {
                //本地路径 \users\userid\homework\{Id}\{filename}.{ext}
                string id = this.UploadFileInfo.FId;
                string ext = this.UploadFileInfo.FileExt;
                string fileName = this.FileName;
                string title = this.Title;

                string tempPath = string.Format("Users\\{0}\\Homework\\{1}", App.User.UserId, id);
                // The folder is anchored to the directory of the running assembly, not to the
                // current working directory.
                string savePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), tempPath);
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                else
                {
                    // An existing folder for the same FId is removed with its contents, so a
                    // repeated upload replaces the earlier file and any XPS copy made from it.
                    // A source file kept inside this folder is moved aside first.
                    if (Path.GetFullPath(fileName).StartsWith(Path.GetFullPath(savePath) + "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        // The parking name has no extension. Its "N" GUID format gives 32 hex
                        // digits with no dashes.
                        string keptFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                        File.Move(fileName, keptFileName);
                        fileName = keptFileName;
                    }
                    // The folder is deleted recursively, so every earlier file in it goes,
                    // including an XPS copy.
                    Directory.Delete(savePath, true);
                    Directory.CreateDirectory(savePath);
                }
                // The saved name comes from Title plus the upload's extension, not from the source
                // file name, so the file is renamed as it is moved.
                string savedFileName = FileHelper.FileFullName(title, ext);
                string savedFilefullPath = Path.Combine(savePath, savedFileName);
                // The comparison is an exact, case-sensitive string match. A source that already
                // sits at the target path is left where it is.
                if (fileName != savedFilefullPath)
                {
                    File.Move(fileName, savedFilefullPath);
                }
                var hw = new LocalHomeWork() 
                { 
                    Id = id,
                    FilePath = Path.Combine(tempPath, savedFileName),
                    Md5 = SerializableHelper.GetMD5HashFromFile(savedFilefullPath),
                    FileExt = ext, 
                    UserId = App.User.UserId, 
                    LoginPlantFormCode=App.User.PlatformData.LoginPlantFormCode,
                    UploadTime=DateTime.Now.ToString()
                };
                if (OfficeToXps.IsOffice(Path.GetExtension(hw.FileFullPath)))
                {
                    // The XPS copy goes next to the saved file with the same base name. For
                    // example, ...\abc\Plan.docx produces ...\abc\Plan.xps.
                    var filetempPath = Path.GetDirectoryName(hw.FileFullPath) + "\\" + Path.GetFileNameWithoutExtension(hw.FileFullPath) + ".xps";
                    OfficeToXps.ConvertToXps(hw.FileFullPath, filetempPath);
                }
                // The lookup is keyed by user id, homework id and platform code, so uploading
                // again with the same FId updates the record instead of adding a second one.
                if (!HomeworkManager.Instance.ExistLocalHomeWork(App.User.UserId,hw.Id,App.User.PlatformData.LoginPlantFormCode))
                {
                    HomeworkManager.Instance.AddLocalHomeWork(hw);//在数据库中添加本地作业记录
                }
                else
                {
                    HomeworkManager.Instance.UpdateLocalHomeWork(hw);//在数据库中更新本地作业记录信息
                }
            }
            catch (Exception ex)
            {
                Log.Error("课后作业文件上传完成时出错！", ex);
            }
        }
    }
}
