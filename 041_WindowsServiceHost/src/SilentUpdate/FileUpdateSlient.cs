/*
 * Applies a staged update on a background thread and reports the result through UpdateCompleted.
 * The caller passes the program folder, a version and relative file lists to add and delete. The
 * worker ends the named browser processes and checks that every added file is staged under
 * silentUpdate/update/<version>. It backs up the current copies to silentUpdate/backup/<version>,
 * overwrites program files one by one with retry and rollback, deletes the listed files, then
 * clears the staging, backup and Zip folders. Update passes state to the worker only through
 * instance fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace WindowsServiceHost.SilentUpdate
{
    /// <summary>
    /// 自动更新文件
    /// </summary>
    public class FileUpdateSlient
    {
        private List<string> fileAddList;    // 新增文件列表
        private List<string> fileDelList;    // 删除文件列表
        public string versionNew = "";
        private string mainPath = "";
        /// <summary>
        /// Pause in milliseconds after each copied or deleted file.
        /// </summary>
        private int delayTime = 1;

        /// <summary>
        /// 初始化
        /// </summary>
        public FileUpdateSlient()
        {

        }

        /// <summary>
        /// 更新文件
        /// </summary>
        /// <param name="mainpath">目标文件夹</param>
        /// <param name="version">版本号</param>
        /// <param name="fileAdd">新增文件列表</param>
        /// <param name="fileDel">删除文件列表</param>
        public void Update(string mainpath, string version, List<string> fileAdd, List<string> fileDel)
        {
            // The fields are set before the thread starts because FileCopy reads them instead of
            // taking parameters.
            this.mainPath = mainpath;
            this.versionNew = version;
            this.fileAddList = fileAdd;
            this.fileDelList = fileDel;
            // A background thread does not keep the process alive; Update returns at once and
            // UpdateCompleted is raised on this worker thread.
            new Thread(() =>
            {
                try
                {
                    if (FileCopy())
                    {
                        if (null != UpdateCompleted)
                            UpdateCompleted(true);
                    }
                    else
                    {
                        if (null != UpdateCompleted)
                            UpdateCompleted(false);
                    }
                }
                catch (Exception ex)
                {
                    // Also catches exceptions thrown by UpdateCompleted handlers, which are only
                    // logged.
                    Log1.Error(ex);
                }
            })
            { IsBackground = true }.Start();
        }
        public event Action<bool> UpdateCompleted;

        /// <summary>
        /// 更新文件
        /// </summary>
        /// <returns></returns>
        private bool FileCopy()
        {
            #region 如果ta在用进程将其杀掉才可以
            // A failure to end a process is logged and the update goes on, so a file still held
            // open may fail in the copy loop below.
            try
            {
                //杀死任务中浏览器所有进程
                foreach (var pro in Process.GetProcessesByName("TeacherAssistant.Browser"))
                {
                    pro.Kill();
                }
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "关闭进程异常");
            }
            #endregion
            string message = "";
            try
            {
                //源文件
                string sourcePath = Path.Combine(this.mainPath, "silentUpdate", "Zip");
                // This local mainPath is the staged folder for the version and hides the field;
                // this.mainPath stays the program folder.
                string mainPath = Path.Combine(this.mainPath, "silentUpdate", "update", this.versionNew);
                string backPath = Path.Combine(this.mainPath, "silentUpdate", "backup", this.versionNew);
                //路径有问题
                if (!Directory.Exists(mainPath))
                {
                    message = "没有需要更新的文件";
                    // A missing update folder or an empty list pair
                    // return true, so UpdateCompleted(true) fires and the caller records the new
                    // version even though nothing was copied.
                    return true;
                }
                //文件格式有问题
                if (this.fileAddList.Count + this.fileDelList.Count == 0)
                {
                    message = "没有需要更新的文件";
                    return true;
                }
                //文件不完整
                if (!FileCheck.CheckFileExist(mainPath, this.fileAddList))
                {
                    message = "更新文件不完整，无法更新";
                    return false;
                }
                //复制文件到暂存区
                FileCheck.DeleteDirectory(backPath);
                FileCheck.FileBackup(this.mainPath, backPath, this.fileAddList);
                // retry counts failures across the whole loop, not per file: the first two
                // failures retry the same index after one second, and the third failure at any
                // file triggers rollback.
                int retry = 0;
                //将已经更新的文件存放到数组中
                List<string> fileUpdateTemp = new List<string>();
                // i advances only after a successful copy or a skip, so a retry repeats the same
                // file.
                int i = 0;
                //遍历要更新的文件写入到指定文件夹中
                while (i < this.fileAddList.Count)
                {
                    //在使用开发版覆盖的过程中是有问题的，必须将WindowsServiceHost除外
                    string relativePath = this.fileAddList[i].TrimStart('/');
                    try
                    {
                        // Exact, case-sensitive match on the trimmed relative path, so this name
                        // is skipped only at the top of the program folder.
                        if (relativePath == "WindowsServiceHost.exe")
                        {
                            i++;
                            continue;
                        }
                        string fileSource = Path.Combine(mainPath, relativePath);
                        string fileNow = Path.Combine(this.mainPath, relativePath);
                        if (!IsUnderFolder(mainPath, fileSource) || !IsUnderFolder(this.mainPath, fileNow))
                        {
                            Log1.Info("文件{0}路径不在程序目录内，已跳过！", relativePath);
                            i++;
                            continue;
                        }
                        //创建文件夹
                        DirectoryInfo directoryNow = Directory.GetParent(fileNow);
                        if (!directoryNow.Exists)
                            directoryNow.Create();
                        //覆盖文件
                        File.Copy(fileSource, fileNow, true);
                        // Records the file so a rollback restores only files this run overwrote.
                        fileUpdateTemp.Add(relativePath);
                        Thread.Sleep(this.delayTime);
                        i++;
                        Log1.Info("文件{0}更新成功！", relativePath);
                    }
                    catch
                    {
                        //首次出异常，不进行回滚，进行文件重新复制
                        if (retry++ < 2)
                        {
                            Log1.Info("文件{0}更新失败，不提示重试！", relativePath);
                            Thread.Sleep(1000);
                            continue;
                        }
                        //出异常进行回滚
                        Log1.Info("文件{0}更新失败，执行回滚！", relativePath);
                        // Copies the backed-up versions of the recorded files back into the
                        // program folder; the staged and backup folders are left in place.
                        FileCheck.FileBackup(backPath, this.mainPath, fileUpdateTemp);
                        message = "更新回滚完成";
                        return false;
                    }
                }
                // Deletion failures are logged and never fail the update; File.Delete does nothing
                // for a file that does not exist.
                foreach (string v in this.fileDelList)
                {
                    string filepath = Path.Combine(this.mainPath, v.TrimStart('/'));
                    try
                    {
                        if (!IsUnderFolder(this.mainPath, filepath))
                        {
                            Log1.Info("文件{0}路径不在程序目录内，已跳过！", v);
                            continue;
                        }
                        File.Delete(filepath);
                        Log1.Info("文件{0}删除成功！", v);
                    }
                    catch
                    {
                        Log1.Info("文件{0}删除失败！", v);
                    }
                    Thread.Sleep(this.delayTime);
                }
                try
                {
                    //清理目录
                    FileCheck.DeleteDirectory(sourcePath);
                    FileCheck.DeleteDirectory(mainPath);
                    FileCheck.DeleteDirectory(backPath);
                }
                catch (Exception ex)
                {
                    Log1.Error(ex, "下载目录删除失败！");
                }
                message = "更新文件成功";
                return true;
            }
            catch (Exception ex)
            {
                // An unexpected exception leaves message empty, so finally logs nothing more and
                // the result is false.
                Log1.Error("", ex);
                return false;
            }
            finally
            {
                if (!string.IsNullOrEmpty(message))
                    Log1.Info(message);
            }
        }

        private static bool IsUnderFolder(string basePath, string path)
        {
            // Same containment test as in FileCheck: a trailing separator on the root stops a
            // sibling folder with a longer name from matching.
            string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
