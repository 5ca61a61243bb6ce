/*
 * Holds the version and added-file list for one silent update and runs it through
 * FileUpdateSlient. When the worker reports success, it records the version in
 * silentUpdate/versionNow.text under the application base directory. CopyFiles starts the run, and
 * the outcome arrives later through the UpdateCompleted handler on the worker thread.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WindowsServiceHost.SilentUpdate
{
    public class UpdateMain
    {
        private FileUpdateSlient fileUpdate; // 静默升级文件

        public string Version { get; private set; }  // 升级版本号
        public List<string> FileAdd { get; private set; }  // 新增文件列表  
        /// <summary>
        /// 静默升级类
        /// </summary>
        /// <param name="version"></param>
        /// <param name="fileAdd"></param>
        public UpdateMain(string version, List<string> fileAdd)
        {
            this.Version = version;
            this.FileAdd = fileAdd;
            if (fileUpdate == null)
            {
                fileUpdate = new FileUpdateSlient();
                // Subscribed here so the run's result reaches fileUpdate_UpdateCompleted.
                fileUpdate.UpdateCompleted += fileUpdate_UpdateCompleted;
            }
        }

        /// <summary>
        /// 文件更新完成
        /// </summary>
        /// <param name="obj"></param>
        private void fileUpdate_UpdateCompleted(bool obj)
        {
            if (obj)
            {
                // The updater reference is dropped after a successful run; on failure it is kept.
                this.fileUpdate = null;
                WriteVersion();
                Log1.Error("静默升级完成");
            }
            else
            {
                Log1.Error("文件下载已完成，文件覆盖出现异常。");
            }
        }

        /// <summary>
        /// 写入最新的更新版本号
        /// </summary>
        private void WriteVersion()
        {
            try
            {
                string fileStr = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate"), "versionNow.text");
                if (!Directory.Exists(Path.GetDirectoryName(fileStr)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileStr));
                }
                // Opening with append set to false overwrites the file, so it holds only the
                // latest version line.
                using (StreamWriter streamWriter = new StreamWriter(fileStr, false))
                {
                    streamWriter.WriteLine(this.Version);
                }
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "写入更新后的版本号出现异常。");
            }
        }

        /// <summary>
        /// 文件复制，将update下的文件复制到主目录下更新。
        /// </summary>
        public void CopyFiles()
        {
            Log1.Info("开始文件复制操作：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            try
            {
                // Passes an empty delete list, so no files are deleted on this path; Update
                // returns once the thread starts, so this catch covers only starting it.
                fileUpdate.Update(AppDomain.CurrentDomain.BaseDirectory, this.Version, this.FileAdd, new List<string>());
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "文件下载已完成，文件覆盖出现异常。");
            }
        }
    }
}
