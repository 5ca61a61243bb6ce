using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// 压缩类: courseware packages (.edux) and other zips keep their one top folder, e.g. the folder
    /// D:\W\Lesson1 is packed as Lesson1/... and unpacks to targetDir\Lesson1. An empty password packs
    /// and unpacks without one. Internal, seen by the main program (and its test): a public one would
    /// clash in the editor (024) with SaveAndLoad's own Ziplib where both namespaces are imported.
    /// </summary>
    internal static class Ziplib
    {
        /// <summary>
        /// 解压文件. overWrite false keeps files that already exist in the folder. False (logged)
        /// when the zip cannot be read.
        /// </summary>
        public static bool UnZip(string zipFile, string targetDirectory, string password = null, bool overWrite = true)
        {
            try
            {
                var zip = new FastZip { Password = string.IsNullOrEmpty(password) ? null : password };
                zip.ExtractZip(zipFile, targetDirectory, overWrite ? FastZip.Overwrite.Always : FastZip.Overwrite.Never, null, null, null, true);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("解压失败:" + zipFile, ex);
                return false;
            }
        }

        /// <summary>
        /// The top folder the zip unpacks to (the first part of its first entry), or "" when the
        /// entries lie at the top.
        /// </summary>
        public static string GetUnZipTopFolderName(string zipFile, string password = null)
        {
            using (var zip = new ZipFile(zipFile))
            {
                if (!string.IsNullOrEmpty(password)) zip.Password = password;
                foreach (ZipEntry entry in zip)
                {
                    var name = entry.Name.Replace('\\', '/');
                    int slash = name.IndexOf('/');
                    return slash < 0 ? "" : name.Substring(0, slash);
                }
            }
            return "";
        }

        /// <summary>
        /// 压缩文件夹: the folder with everything in it, under its own name. False (logged) when the
        /// folder is missing or a file cannot be read.
        /// </summary>
        public static bool ZipFileDictory(string folderToZip, string zipedFile, string password = null)
        {
            if (!Directory.Exists(folderToZip)) return false;
            try
            {
                var root = Path.GetFullPath(folderToZip).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                var top = Path.GetDirectoryName(root);
                using (var s = new ZipOutputStream(File.Create(zipedFile)))
                {
                    if (!string.IsNullOrEmpty(password)) s.Password = password;
                    AddFolder(s, root, top);
                    s.Finish();
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("压缩失败:" + folderToZip, ex);
                return false;
            }
        }

        private static void AddFolder(ZipOutputStream s, string folder, string top)
        {
            s.PutNextEntry(new ZipEntry(EntryName(folder, top) + "/"));
            foreach (var file in Directory.GetFiles(folder))
            {
                s.PutNextEntry(new ZipEntry(EntryName(file, top)) { DateTime = File.GetLastWriteTime(file) });
                using (var fs = File.OpenRead(file)) fs.CopyTo(s);
            }
            foreach (var dir in Directory.GetDirectories(folder)) AddFolder(s, dir, top);
        }

        private static string EntryName(string path, string top)
        {
            return path.Substring(top.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace('\\', '/');
        }
    }
}
