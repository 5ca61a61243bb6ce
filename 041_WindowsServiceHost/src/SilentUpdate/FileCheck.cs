/*
 * Static helpers for the silent update. One confirms that every listed relative file exists under
 * a folder. One copies listed files from one folder tree to another, keeping each copy inside both
 * folders. One removes a directory tree. Each reports failure through its bool result or a log
 * entry instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WindowsServiceHost.SilentUpdate
{
    public class FileCheck
    {
        /// <summary>
        /// 检查文件是否都存在
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CheckFileExist(string path, List<string> fileName)
        {
            try
            {
                foreach (string v in fileName)
                {
                    // The leading '/' is trimmed because Path.Combine returns a rooted second
                    // argument unchanged, so "/bin/a.dll" would otherwise ignore path.
                    string file = Path.Combine(path, v.TrimStart('/'));
                    if (!File.Exists(file))
                    {
                        Log1.Info("文件{0}不存在，无法完成更新", file);
                        // Stops at the first missing file; an empty list returns true.
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // Any exception, such as a null list or a path with invalid characters, is
                // reported as not all present.
                return false;
            }
        }

        /// <summary>
        /// 文件复制
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="descPath"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool FileBackup(string sourcePath, string descPath, List<string> file)
        {
            // Files absent from the source are skipped, and a failure on one file is logged before
            // the loop moves on, so the method returns true whatever was copied.
            foreach (string v in file)
            {
                try
                {
                    string fileSource = Path.Combine(sourcePath, v.TrimStart('/'));
                    string fileDesc = Path.Combine(descPath, v.TrimStart('/'));
                    // Rejects entries such as "../x" that resolve outside either folder after
                    // combining.
                    if (!IsUnderFolder(sourcePath, fileSource) || !IsUnderFolder(descPath, fileDesc))
                    {
                        Log1.Info("文件{0}路径不在目标目录内，已跳过", v);
                        continue;
                    }
                    if (File.Exists(fileSource))
                    {
                        //创建文件夹
                        DirectoryInfo directoryDesc = Directory.GetParent(fileDesc);
                        if (!directoryDesc.Exists)
                            directoryDesc.Create();
                        //拷贝文件
                        File.Copy(fileSource, fileDesc, true);
                    }
                }
                catch (System.Exception ex)
                {
                    Log1.Error("复制文件失败" + v, ex);
                }
            }
            return true;
        }
        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool DeleteDirectory(string path)
        {
            try
            {
                // Recursive delete; a missing folder or a locked file makes it throw, which is
                // reported as false.
                Directory.Delete(path, true);
                return true;
            }
            catch { }
            return false;
        }

        private static bool IsUnderFolder(string basePath, string path)
        {
            // The root gets exactly one trailing separator, so base "C:\app" accepts
            // "C:\app\a.dll" but not "C:\app2\a.dll"; an empty base means the current directory,
            // and case is ignored.
            string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
