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
    }
}
