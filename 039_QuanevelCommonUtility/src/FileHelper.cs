using System;
using System.IO;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Utility
{
    public static class FileHelper
    {
        /// <summary>
        /// 改变文件的只读属性（去掉只读），出错只记日志。
        /// </summary>
        public static void ChangeReadOnlyState(string filePath)
        {
            try
            {
                if ((File.GetAttributes(filePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(filePath, FileAttributes.Normal);
                }
            }
            catch (Exception ex)
            {
                Log.Error("改变只读属性报错", ex);
            }
        }

        /// <summary>
        /// 把文件设为只读（上传前只读的文件在上传后恢复），出错只记日志。
        /// </summary>
        public static void ChangeFileSateToReadOnly(string filePath)
        {
            try
            {
                File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.ReadOnly);
            }
            catch (Exception ex)
            {
                Log.Error("改变只读属性报错", ex);
            }
        }

        /// <summary>
        /// 文件是否被占用: true while another process holds the file open (it cannot be opened for
        /// exclusive read/write); a missing file is not locked.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            if (!file.Exists)
                return false;
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// 文件名: the title without the characters a file name cannot hold, plus the extension
        /// (given with or without its dot), e.g. ("第1课: 认识", "edux") gives "第1课 认识.edux".
        /// </summary>
        public static string FileFullName(string title, string ext)
        {
            var name = FilterTittleErroChar(title);
            return string.IsNullOrEmpty(ext) ? name : name + "." + ext.TrimStart('.');
        }

        /// <summary>
        /// 去掉标题中不能作文件名的字符.
        /// </summary>
        public static string FilterTittleErroChar(string title)
        {
            if (string.IsNullOrEmpty(title))
                return title;
            foreach (var c in Path.GetInvalidFileNameChars())
                title = title.Replace(c.ToString(), string.Empty);
            return title;
        }
    }
}
