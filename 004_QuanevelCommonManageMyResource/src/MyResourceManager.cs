/*
 * Manages locally saved teaching resources and their folder settings in a SQLite database: one
 * MyResource row per saved file, plus per-user rows in MyResourcePath, SetMyResourcePath and
 * UserClassManagementMove. Reads format SELECT text with caller values passed through EscapeSql,
 * run it with SqlLiteHelper.ExecuteDataTable, and turn the table into records with
 * OrmSys.Serialize; writes go through OrmSys.Add, Update and Delete. Saving runs SaveRes, then
 * GetFullResPath, GetMyResPath and FormatFileName to choose folder\CourseId\Title. CheckRes gates
 * the single-record updates and also drops records whose file is gone. The bulk deletes remove the
 * file, its folder and the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.ManageMyResource
{
    public class MyResourceManager
    {

        /// <summary>
        /// These extension lists are used by Convert, which upper-cases its input before the
        /// lookup, so entries must stay upper-case and without the dot. An extension found in none
        /// of the lists gets a null FileType. Exts_Video and Exts_Audio are public, so other code
        /// can change them and thereby change what Convert returns.
        /// </summary>
        private static string[] Exts_Image = new string[] { "JPG", "BMP", "PNG", "GIF" };

        private static string[] Exts_Doc = new string[] { "DOC", "DOCX", "XLS", "XLSX", "PPT", "PPTX", "TXT", "PDF" };

        public static string[] Exts_Video = new string[] { "FLV", "AVI", "WMV", "MP4", "ASF" };

        public static string[] Exts_Audio = new string[] { "MP3", "WMA", "WAV", "M4A" };

        private static string[] Exts_SWF = new string[] { "SWF" };

        private static string[] Exts_HDST = new string[] { "TIR" };

        static MyResourceManager()
        {
            // The tables are created by the record types' static constructors; run them before the
            // first query, which would otherwise meet a missing table in a new database.
            foreach (var type in new[] { typeof(MyResourceEx), typeof(MyResourcePathEx), typeof(SetMyResourcePathEx), typeof(UserClassManagementMoveEx) })
            {
                // RunClassConstructor runs each static constructor at most once. If one of them
                // throws, this call throws TypeInitializationException, MyResourceManager itself
                // fails to initialize, and every later call to any of its methods throws as well.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
        }



        /// <summary>
        /// 检查课件是否存在
        /// </summary>
        /// <param name="CourseId"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static string CheckRes(string CourseId, string UserId)
        {
            // Returns the stored ResFullPath of the first row for this course and user. It returns
            // the string "0" when there is no row, when the stored path is "0", or when the file
            // is no longer on disk.
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE CourseId='{0}' AND UserId='{1}'", EscapeSql(CourseId), EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            MyResourceEx mr = list.FirstOrDefault();
            if (mr != null)
            {
                string resPath = mr.ResFullPath;
                if (resPath != "0" && File.Exists(resPath))
                {
                    return resPath;
                }

                // This is a cleanup side effect: a record whose file has vanished is deleted here.
                // For example, if C:\R\c1\a.pdf was removed by hand, the first call deletes its
                // row and returns "0", and a second call finds no row at all.
                OrmSys.Delete(mr);
                return "0";
            }
            return "0";
        }


        /// <summary>
        /// 查找离线资源,并返回资源
        /// </summary>
        /// <param name="CourseId"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static List<MyResourceEx> GetOfflineResource(string UserId, string ChapterId, string PlatformCode, string FileType = null,
            string ClassfitonId = null, string Keyword = null)
        {
            //查资源数据库，检测资源是否存在
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("PRAGMA case_sensitive_like=ON; SElECT * FROM MyResource WHERE ChapterId='{0}' AND UserId='{1}' AND FileType LIKE '%{2}' AND ClassfiitonId LIKE '%{3}' AND Title LIKE '%{4}%' AND PlatformCode='{5}'"
                , EscapeSql(ChapterId), EscapeSql(UserId), EscapeSql(FileType == null ? "" : FileType), EscapeSql(ClassfitonId == null ? "" : ClassfitonId), EscapeSql(Keyword == null ? "" : Keyword), EscapeSql(PlatformCode == null ? "" : PlatformCode)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            List<MyResourceEx> listnew = new List<MyResourceEx>();
            foreach (var res in list)
            {
                string resPath = res.ResFullPath;
                // Rows whose path is "0" or whose file is missing are left out of the result but,
                // unlike in CheckRes, are kept in the database.
                if (resPath != "0" && File.Exists(resPath))
                {
                    listnew.Add(res);
                    continue;
                }
            }
            return listnew;
        }

        /// <summary>
        /// 设置资源库资源保存路径
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="Path"></param>
        public static void BuildMyResourcePath(string UserId, string JxzsPath, string LpwjPath)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("PRAGMA case_sensitive_like=ON; SElECT * FROM SetMyResourcePath WHERE UserId='{0}'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<SetMyResourcePathEx>(r);
            // A row is inserted only the first time for a user; when one already exists, the given
            // paths are ignored. Later changes must go through UpdateJxzsResPath or
            // UpdateLpwjResPath. A new row starts with IsClearAll set to "0".
            if (list.Count == 0)
            {
                OrmSys.Add(new SetMyResourcePathEx { UserId = UserId, JxzsResPath = JxzsPath, LpwjResPath = LpwjPath, IsClearAll = "0" });
            }
        }
        /// <summary>
        /// 获取资源库资源保存路径
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="Path"></param>
        public static List<SetMyResourcePathEx> GetMyResourcePath(string UserId)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("PRAGMA case_sensitive_like=ON; SElECT * FROM SetMyResourcePath WHERE UserId='{0}'", EscapeSql(UserId)));
            return OrmSys.Serialize<SetMyResourcePathEx>(r);
        }

        /// <summary>
        /// 修改资源库教学助手资源保存路径
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="Path"></param>
        public static void UpdateJxzsResPath(string UserId, string JxzsResPath)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM SetMyResourcePath WHERE UserId='{0}'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<SetMyResourcePathEx>(r);
            // Each matching row is rewritten. When the user has no row, nothing is saved and no
            // row is created, so BuildMyResourcePath or GetMyResPath must have inserted one first.
            // The same holds for UpdateLpwjResPath and UpdateIsClearAll below.
            foreach (var res in list)
            {
                res.JxzsResPath = JxzsResPath;
                OrmSys.Update(res);
            }
        }

        /// <summary>
        /// 修改资源库乐评网精资源保存路径
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="Path"></param>
        public static void UpdateLpwjResPath(string UserId, string LpwjResPath)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM SetMyResourcePath WHERE UserId='{0}'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<SetMyResourcePathEx>(r);
            foreach (var res in list)
            {
                res.LpwjResPath = LpwjResPath;
                OrmSys.Update(res);
            }
        }

        /// <summary>
        /// 修改资源库是否一键清除
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="IsClearAll"></param>
        public static void UpdateIsClearAll(string UserId, string IsClearAll)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM SetMyResourcePath WHERE UserId='{0}'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<SetMyResourcePathEx>(r);
            foreach (var res in list)
            {
                res.IsClearAll = IsClearAll;
                OrmSys.Update(res);
            }
        }

        /// <summary>
        /// 写入用户资源是否批量上传(为了解决关注班级只走一次接口获取用户资源的安排)
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="PlatformCode"></param>
        /// <param name="SchoolId"></param>
        public static void BuildUserClassManagementMove(string UserId, string PlatformCode,string SchoolId)
        {
            // There is one flag row per UserId, PlatformCode and SchoolId triple. It is inserted
            // with IsMoved "0" only when that triple has no row yet, so repeated calls keep any
            // IsMoved value already set by UpdateIsMoved.
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("PRAGMA case_sensitive_like=ON; SElECT * FROM UserClassManagementMove WHERE UserId='{0}'and PlatformCode='{1}' and SchoolId='{2}'", EscapeSql(UserId), EscapeSql(PlatformCode), EscapeSql(SchoolId)));
            var list = OrmSys.Serialize<UserClassManagementMoveEx>(r);
            if (list.Count == 0)
            {
                OrmSys.Add(new UserClassManagementMoveEx { UserId = UserId, PlatformCode = PlatformCode, SchoolId = SchoolId, IsMoved = "0" });
            }
        }
        /// <summary>
        /// 获取基本信息中的关注班级是否已经上传资源
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="Path"></param>
        public static List<UserClassManagementMoveEx> GetUserClassManagementMove(string UserId,string PlatformCode,string SchoolId)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("PRAGMA case_sensitive_like=ON; SElECT * FROM UserClassManagementMove WHERE UserId='{0}' and PlatformCode='{1}' and SchoolId='{2}'", EscapeSql(UserId), EscapeSql(PlatformCode), EscapeSql(SchoolId)));
            return OrmSys.Serialize<UserClassManagementMoveEx>(r);
        }

        /// <summary>
        /// 基本信息中的管理班级是否已经修改（修改过就不执行批量上传了）
        /// </summary>
        /// <param name="UserId"></param>

        public static void UpdateIsMoved(string UserId, string PlatformCode,string SchoolId,string IsMoved)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM UserClassManagementMove WHERE UserId='{0}'and PlatformCode='{1}' and SchoolId='{2}'", EscapeSql(UserId), EscapeSql(PlatformCode), EscapeSql(SchoolId)));
            var list = OrmSys.Serialize<UserClassManagementMoveEx>(r);
            // Changes IsMoved on every row of the triple. With no row this does nothing, so
            // BuildUserClassManagementMove has to run first.
            foreach (var res in list)
            {
                res.IsMoved = IsMoved;
                OrmSys.Update(res);
            }
        }


        /// <summary>
        /// 清除资源库用户资源
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static bool DeleteUserResource(string UserId)
        {
            // Selects the user's rows that were not auto-downloaded and whose FileExt is not
            // 'mp4'; DeleteUserVideo takes the 'mp4' rows. The comparison is exact, so 'MP4'
            // counts as a non-video here, and rows with a NULL FileExt match neither query. The
            // method returns false only when nothing matched; true does not mean every file was
            // removed.
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE UserId='{0}' AND IsAutoDownloaded = '0' AND FileExt !='mp4'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            if (list.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var mr in list)
                {

                    // A locked or missing file is skipped, but its record is still removed below.
                    // A folder that cannot be deleted is logged and left in place.
                    if (!FileHelperLocal.IsFileLocked(new FileInfo(mr.ResFullPath)))
                    {
                        // IsFileLocked clears a read-only attribute before its test, so
                        // File.Delete is not stopped by that attribute. An exception thrown here
                        // ends the loop, with the earlier records already deleted.
                        File.Delete(mr.ResFullPath);
                    }
                    var path = mr.ResFullPath;
                    // Cuts at the last backslash to get the containing folder. For example,
                    // C:\R\Users\c1\a.pdf gives C:\R\Users\c1, the CourseId folder that
                    // GetFullResPath builds, so any other files in it are removed too. ResFullPath
                    // must contain a backslash: with none, LastIndexOf gives -1 and Substring
                    // throws.
                    path = path.Substring(0, path.LastIndexOf("\\"));//得到文件路径
                    var dir = new DirectoryInfo(path);//资源文件夹信息
                    if (dir.Exists)
                    {
                        FileHelperLocal.DeleteFolder(path);
                    }
                    // The record is removed even when the file or folder stayed on disk, so such
                    // leftovers are no longer tracked.
                    OrmSys.Delete(mr);
                }
            }
            return true;
        }


        /// <summary>
        /// 清除所有资源库用户资源
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static bool DeleteAllUserResource()
        {
            // Runs the same steps as DeleteUserResource on the non-auto-downloaded, non-'mp4' rows
            // of every user.
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE IsAutoDownloaded = '0' AND FileExt !='mp4'"));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            if (list.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var mr in list)
                {

                    if (!FileHelperLocal.IsFileLocked(new FileInfo(mr.ResFullPath)))
                    {
                        File.Delete(mr.ResFullPath);
                    }
                    var path = mr.ResFullPath;
                    path = path.Substring(0, path.LastIndexOf("\\"));//得到文件路径
                    var dir = new DirectoryInfo(path);//资源文件夹信息
                    if (dir.Exists)
                    {
                        FileHelperLocal.DeleteFolder(path);
                    }
                    OrmSys.Delete(mr);
                }
            }
            return true;
        }


        /// <summary>
        /// 清除资源库用户视频
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static bool DeleteUserVideo(string UserId)
        {
            // Counterpart of DeleteUserResource for rows whose FileExt is exactly 'mp4', with the
            // same file, folder and record steps.
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE UserId='{0}' AND IsAutoDownloaded = '0' AND FileExt ='mp4'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            if (list.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var mr in list)
                {

                    if (!FileHelperLocal.IsFileLocked(new FileInfo(mr.ResFullPath)))
                    {
                        File.Delete(mr.ResFullPath);
                    }
                    var path = mr.ResFullPath;
                    path = path.Substring(0, path.LastIndexOf("\\"));//得到文件路径
                    var dir = new DirectoryInfo(path);//资源文件夹信息
                    if (dir.Exists)
                    {
                        FileHelperLocal.DeleteFolder(path);
                    }
                    OrmSys.Delete(mr);
                }
            }
            return true;
        }


        /// <summary>
        /// 清除资源库所有用户视频
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static bool DeleteAllUserVideo()
        {
            // Runs the same steps as DeleteUserVideo for all users.
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE IsAutoDownloaded = '0' AND FileExt ='mp4'"));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            if (list.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var mr in list)
                {

                    if (!FileHelperLocal.IsFileLocked(new FileInfo(mr.ResFullPath)))
                    {
                        File.Delete(mr.ResFullPath);
                    }
                    var path = mr.ResFullPath;
                    path = path.Substring(0, path.LastIndexOf("\\"));//得到文件路径
                    var dir = new DirectoryInfo(path);//资源文件夹信息
                    if (dir.Exists)
                    {
                        FileHelperLocal.DeleteFolder(path);
                    }
                    OrmSys.Delete(mr);
                }
            }
            return true;
        }

        /// <summary>
        /// 查找资源的路径
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static string GetResPath(string UserId, string UesrName)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResourcePath WHERE UserId='{0}'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourcePathEx>(r);
            MyResourcePathEx mr = list.FirstOrDefault();
            // The first row's ResPath is used when it is non-empty. Otherwise the fallback is the
            // executable's folder plus \Users; for example, an assembly in C:\App gives
            // C:\App\Users.
            if (mr != null)
            {
                if (!string.IsNullOrEmpty(mr.ResPath))
                {
                    return mr.ResPath;
                }
            }
            ///默认找不到就是本地exe目录下面
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Users";//Eexe目录
            try
            {
                // The fallback is stored so that later calls find it. If the insert throws, for
                // instance because the user already has a row with an empty ResPath, the error is
                // logged and the fallback is still returned.
                OrmSys.Add<MyResourcePathEx>(new MyResourcePathEx { UserId = UserId, UserName = UesrName, ResPath = path });//存入数据库临时路径
            }
            catch (Exception ex)
            {
                Log.Error("本地资源存放路径数据库插入出错", ex);
            }
            return path;
        }


        /// <summary>
        /// 查找离线资源,并返回资源
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public static List<MyResourceEx> GetOfflineResourceByFid(string fid, string UserId, string PlatformCode, string FileType = null,
            string ClassfitonId = null, string Keyword = null)
        {
            //查资源数据库，检测资源是否存在
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("PRAGMA case_sensitive_like=ON; SElECT * FROM MyResource WHERE Fid='{0}' AND UserId='{1}' AND  PlatformCode='{2}'", EscapeSql(fid), EscapeSql(UserId), EscapeSql(PlatformCode == null ? "" : PlatformCode)));
            // Matches Fid, UserId and PlatformCode exactly. As in GetOfflineResource, rows without
            // a file on disk are left out of the result but kept in the database.
            var list = OrmSys.Serialize<MyResourceEx>(r);
            List<MyResourceEx> listnew = new List<MyResourceEx>();
            foreach (var res in list)
            {
                string resPath = res.ResFullPath;
                if (resPath != "0" && File.Exists(resPath))
                {
                    listnew.Add(res);
                    continue;
                }
            }
            return listnew;
        }

        /// <summary>
        /// 依据FileExt获取对应资源文件存放路径
        /// </summary>
        /// <param name="FileExt"></param>
        /// <returns></returns>
        public static string GetMyResPath(string UserId, string FileExt)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM SetMyResourcePath WHERE UserId='{0}'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<SetMyResourcePathEx>(r);
            SetMyResourcePathEx mr = list.FirstOrDefault();
            if (mr != null)
            {
                // Both folders must be set for the stored settings to be used; if either is empty,
                // the executable's Users folder is returned for every extension. FileExt is
                // compared exactly, so only "mp4" selects LpwjResPath, while "MP4", null or any
                // other value selects JxzsResPath.
                if (!string.IsNullOrEmpty(mr.JxzsResPath) && !string.IsNullOrEmpty(mr.LpwjResPath))
                {
                    if (FileExt == "mp4")
                    {
                        return mr.LpwjResPath;
                    }
                    else
                    {
                        return mr.JxzsResPath;
                    }
                }
            }
            ///默认找不到就是本地exe目录下面
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Users";//Eexe目录
            try
            {
                // The default row is written with IsClearAll left null, unlike the "0" that
                // BuildMyResourcePath writes. If the insert throws, it is only logged and the
                // fallback path is returned.
                OrmSys.Add<SetMyResourcePathEx>(new SetMyResourcePathEx { UserId = UserId, JxzsResPath = path, LpwjResPath = path });//存入数据库临时路径
            }
            catch (Exception ex)
            {
                Log.Error("本地资源存放路径数据库插入出错", ex);
            }
            return path;
        }


        /// <summary>
        /// 获取资源文件保存路径
        /// </summary>
        /// <param name="mr"></param>
        /// <returns></returns>
        public static string GetFullResPath(MyResourceEx mr)
        {
            // GetMyResPath is called before a null FileExt is filled in from Title. Such a record
            // is therefore placed under JxzsResPath even when its Title ends in .mp4.
            string path = GetMyResPath(mr.UserId, mr.FileExt);
            string FullPath = path + "\\" + mr.CourseId + "\\" + mr.Title;
            if (mr.FileExt == null)
            {
                // This writes back into the caller's record, and SaveRes and UpdateRes rely on it
                // so that Convert sees the derived extension. A Title without an extension gives
                // an empty FileExt.
                mr.FileExt = Path.GetExtension(mr.Title).TrimStart('.');
            }
            // Traces: Title "lesson" with FileExt "pdf" gives lesson.pdf. Title "lesson.PDF" fails
            // the case-sensitive suffix test and gives lesson.PDF.pdf. Title "a.tir" gives
            // a.tir.tir, because tir is always appended. An empty FileExt appends a lone dot.
            if (mr.FileExt.ToLower() == "tir" || !FullPath.EndsWith("." + mr.FileExt.ToLower()))
            {
                FullPath += "." + mr.FileExt.ToLower();
            }
            return FullPath;
        }


        /// <summary>
        /// 保存资源
        /// </summary>
        /// <param name="mr"></param>
        /// <returns></returns>
        public static string SaveRes(MyResourceEx mr, bool IsAutoDownloaded = false)
        {
            // Builds the path and stores the record but writes no file; the caller saves the
            // content at the returned path. FileType comes from FileExt after GetFullResPath may
            // have derived it from Title.
            string FullPath = GetFullResPath(mr);
            FullPath = FormatFileName(FullPath);
            mr.ResFullPath = FullPath;
            mr.FileType = Convert(mr.FileExt);
            mr.CurrentUsedTime = DateTime.Now;
            mr.IsAutoDownloaded = IsAutoDownloaded;

            OrmSys.Add<MyResourceEx>(mr);
            return FullPath;
        }

        /// <summary>
        /// 格式化文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string FormatFileName(string fileName)
        {
            Regex reg = new Regex(@"[/\\"":*?<>|]");
            // Only the part after the last backslash is cleaned; the folder part, including
            // CourseId, is kept as it is. For example, C:\R\c1\a:b?.pdf becomes C:\R\c1\ab.pdf.
            // With no backslash, the folder part is empty and the whole string is cleaned.
            string path = fileName.Substring(0, fileName.LastIndexOf('\\') + 1);
            string name = fileName.Substring(fileName.LastIndexOf('\\') + 1, fileName.Length - fileName.LastIndexOf('\\') - 1);
            name = path + reg.Replace(name, "");
            return name;
        }
        /// <summary>
        /// 根据courseId和userid删除资源
        /// </summary>
        /// <param name="CourseId"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static bool DeleteResByCourseIdAndUserId(string CourseId, string UserId)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE CourseId='{0}'AND UserId='{1}'", EscapeSql(CourseId), EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            MyResourceEx mr = list.FirstOrDefault();
            if (mr != null)
            {
                // The record is removed first and the file afterwards. A locked or missing file
                // stays on disk, and true is still returned. Unlike the bulk deletes, the folder
                // is kept, and only the first matching row is handled.
                OrmSys.Delete<MyResourceEx>(mr);

                if (!FileHelperLocal.IsFileLocked(new FileInfo(mr.ResFullPath)))
                {
                    File.Delete(mr.ResFullPath);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据userid删除资源
        /// </summary>
        ///  <param name="UserId"></param>
        /// <returns></returns>
        public static bool DeleteResByUserId(string UserId)
        {
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE UserId='{0}'", EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            if (list.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var mr in list)
                {
                    // Removes records only; the users' files and folders stay on disk.
                    OrmSys.Delete<MyResourceEx>(mr);
                }
            }
            return true;
        }




        public static bool UpdateResCurrentUsedTime(string CourseId, string UserId, DateTime CurrentUsedTime)
        {

            // CheckRes also deletes a record whose file is gone, so in that case this returns
            // false and the row no longer exists afterwards. Once the check passes, the row is
            // read again and assumed to be still present.
            if (CheckRes(CourseId, UserId) == "0")
            {
                return false;
            }
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE CourseId='{0}'AND UserId='{1}'", EscapeSql(CourseId), EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            var mr = list.FirstOrDefault();
            mr.CurrentUsedTime = CurrentUsedTime;
            OrmSys.Update<MyResourceEx>(mr);
            return true;
        }

        /// <summary>
        /// 更新资源章节号
        /// </summary>
        /// <param name="CourseId"></param>
        /// <param name="UserId"></param>
        /// <param name="ChapterId"></param>
        /// <returns></returns>
        public static bool UpdateChapterId(string CourseId, string UserId, string ChapterId)
        {
            if (CheckRes(CourseId, UserId) == "0")
            {
                return false;
            }
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE CourseId='{0}'AND UserId='{1}'", EscapeSql(CourseId), EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            var mr = list.FirstOrDefault();
            mr.ChapterId = ChapterId;
            OrmSys.Update<MyResourceEx>(mr);
            return true;
        }

        public static bool UpdateResFileFullPath(string CourseId, string UserId, string newPath)
        {
            // The gate checks that the old path still exists. newPath is stored as given, with no
            // existence check and no FormatFileName.
            if (CheckRes(CourseId, UserId) == "0")
            {
                return false;
            }
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE CourseId='{0}'AND UserId='{1}'", EscapeSql(CourseId), EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            MyResourceEx mr = list.FirstOrDefault();
            mr.ResFullPath = newPath;
            OrmSys.Update<MyResourceEx>(mr);
            return true;
        }

        public static MyResourceEx GetFullRes(string CourseId, string UserId)
        {
            if (CheckRes(CourseId, UserId) == "0")
            {
                // Null means there was no row, or the file was gone and CheckRes has already
                // removed the row.
                return null;
            }
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE CourseId='{0}'AND UserId='{1}'", EscapeSql(CourseId), EscapeSql(UserId)));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 更新资源数据库
        /// </summary>
        /// <param name="MRE"></param>
        /// <returns></returns>
        public static bool UpdateRes(MyResourceEx MRE)
        {
            // The record to update is identified by MRE's CourseId and UserId, and CheckRes must
            // still find the old file on disk.
            string CourseId = MRE.CourseId;
            string UserId = MRE.UserId;

            if (CheckRes(CourseId, UserId) == "0")
            {
                return false;
            }
            // The path is rebuilt from the current folder settings, Title and FileExt. It is
            // passed through FormatFileName, as in SaveRes.
            string FullPath = FormatFileName(GetFullResPath(MRE));

            // Only the record changes; the file is not moved. If Title, FileExt or the folder
            // settings changed since saving, the stored path may name a place where no file
            // exists.
            MRE.ResFullPath = FullPath;
            MRE.FileType = Convert(MRE.FileExt);
            MRE.CurrentUsedTime = DateTime.Now;

            OrmSys.Update<MyResourceEx>(MRE);

            return true;
        }


        /// <summary>
        /// 修改文件类型
        /// </summary>
        /// <returns></returns>
        public static bool UpdateResFileType()
        {
            // Rewrites FileType "6" to "7" on every row of every user. Convert never returns "6".
            // The method returns true whether or not any row changed.
            var r = SqlLiteHelper.ExecuteDataTable(string.Format("SElECT * FROM MyResource WHERE FileType='{0}'", "6"));
            var list = OrmSys.Serialize<MyResourceEx>(r);
            foreach (var res in list)
            {
                res.FileType = "7";
                OrmSys.Update(res);

            }
            return true;
        }
        /// <summary>
        /// 更新资源保存路径
        /// </summary>
        /// <returns></returns>
        public static bool UpdateResPath(string UserId, string UserName, string Path)
        {
            // GetResPath runs first so that the user has a row, inserting the default folder when
            // none exists. Update then replaces that row with the given Path.
            var p = GetResPath(UserId, UserName);
            OrmSys.Update<MyResourcePathEx>(new MyResourcePathEx { UserId = UserId, UserName = UserName, ResPath = Path });
            return true;
        }

        /// <summary>
        /// 转换文件类型
        /// </summary>
        /// <param name="fileExt"></param>
        /// <returns></returns>
        private static string Convert(string fileExt)
        {
            // A null extension passes through, matches no list and yields null. For example, "mp4"
            // becomes "MP4", is found in Exts_Video and gives "3"; "tir" gives "7"; "html" is in
            // no list and gives null.
            fileExt = fileExt == null ? fileExt : fileExt.ToUpper();
            if (Exts_Image.Contains(fileExt))
            {
                return "1";
            }
            else if (Exts_Doc.Contains(fileExt))
            {
                return "2";
            }
            else if (Exts_Video.Contains(fileExt))
            {
                return "3";
            }
            else if (Exts_Audio.Contains(fileExt))
            {
                return "4";
            }
            else if (Exts_SWF.Contains(fileExt))
            {
                return "5";
            }
            else if (Exts_HDST.Contains(fileExt))
            {
                return "7";
            }
            return null;
            //【1】图片、【2】文档、【3】视频、【4】音频、【5】Flash、【6】HTML，【7】高清互动
        }




        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so that a value stays inside its quoted literal; for example,
            // it's becomes it''s. Null is returned unchanged, and string.Format renders it as an
            // empty string, so a null UserId is matched as ''.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
