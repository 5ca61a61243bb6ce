/*
 * Files a downloaded homework resource locally. When the download finishes, the file is copied
 * into a per-user Homework folder beside the executing assembly, and an Office document also gets
 * an XPS copy next to it. The record, with an MD5 computed from the copied file, is then inserted
 * or updated in the local homework store through HomeworkManager. Create must run first so that
 * Res and the user fields from App.User are set.
 */
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Web.Security;
using TeacherAssistant.Modules.Beike;
using TeacherAssistant.Plugins.Interface;
using TeacherAssistant.Services;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.NetTaskCore;
using TeacherAssistant.Models.Homework;

namespace TeacherAssistant.Core
{
    public class HomeWorkDownloadTaskInfo : BaseDownloadTaskInfo<HomeWorkDownloadTaskInfo>, IHomeWorkTaskInfo
    {
        public ResourceItem Res { get; set; }
        public LocalHomeWork LocalRes { get; set; }
        public HomeWorkDownloadTaskInfo Create(string url, string title, string fileName, ResourceItem res)
        {
            // The task id is the resource id followed by "homework", for example "7" gives
            // "7homework".
            base.Create(url, title, fileName, res.ResourceId + "homework", App.User.UserId, null);
            UserId = App.User.UserId;
            UserName = App.User.UserName;

            this.Res = res;
            return this;
        }

        public override void Completed()
        {
            try
            {
                // Resources with FileType "0" are keyed by ResourceId and every other type by Fid;
                // this id names both the folder and the local record.
                string resFileId = Res.FileType == "0" ? Res.ResourceId : Res.Fid;
                string relatePath = string.Format(@"Users\{0}\Homework\{1}", UserId, resFileId);
                // The base folder is the directory of the executing assembly.
                string basePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), relatePath);
                if (!System.IO.Directory.Exists(basePath)) System.IO.Directory.CreateDirectory(basePath);
                // The name is built by FileHelper.FileFullName from the original name and the
                // lowercased extension, and GetFileName then drops any directory part.
                string fileName = Path.GetFileName(FileHelper.FileFullName(Res.ResourceOldName, Res.ResourceExt.ToLower()));
                string filePath = System.IO.Path.Combine(basePath, fileName);

                // The file is copied only when the download landed elsewhere; an existing copy at
                // the target is overwritten.
                if ((base.FileName != filePath))
                {
                    System.IO.File.Copy(base.FileName, filePath, true);
                }
                var LocalRes = new LocalHomeWork()
                {
                    Id = resFileId,
                    FilePath = System.IO.Path.Combine(relatePath, fileName),
                    Md5 = SerializableHelper.GetMD5HashFromFile(filePath),//插入本地时MD5值为空导致课件状态不对，用本地下载好的计算。
                    FileExt = Res.ResourceExt,
                    UserId = App.User.UserId,
                    LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                    UploadTime = DateTime.Now.ToString()
                };
                // An Office file gets an .xps with the same base name in the same folder, for
                // example a.docx gives a.xps; if the conversion throws, the store write below is
                // skipped.
                if (OfficeToXps.IsOffice(Path.GetExtension(LocalRes.FileFullPath)))
                {
                    var xpsFile = Path.GetDirectoryName(LocalRes.FileFullPath) + "\\" + Path.GetFileNameWithoutExtension(LocalRes.FileFullPath) + ".xps";
                    OfficeToXps.ConvertToXps(LocalRes.FileFullPath, xpsFile, null);
                }
                // The record is inserted or updated, keyed on user, record id and login platform
                // code.
                if (!HomeworkManager.Instance.ExistLocalHomeWork(App.User.UserId, LocalRes.Id, App.User.PlatformData.LoginPlantFormCode))
                {
                    HomeworkManager.Instance.AddLocalHomeWork(LocalRes);
                }
                else
                {
                    HomeworkManager.Instance.UpdateLocalHomeWork(LocalRes);
                }
                this.LocalRes = LocalRes;

              
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, leaving LocalRes unchanged.
                Quanevel.Common.Utility.Logger.Log.Error("课件下载完成时出错！", ex);
            }
        }
    }
}
