using System;
using Quanevel.Common.Utility.Logger;

using System.IO;

namespace Quanevel.Common.ManageMyResource
{
    
    public class FileHelperLocal
    {
        /// <summary>
        /// Reports true when the file cannot be opened for exclusive reading. A missing file throws
        /// an IOException subclass and so also reports true; callers then skip the delete.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                // Runs before the open and clears any read-only flag on the file. This is a
                // lasting side effect even when the method returns true.
                FileHelperLocal.ChangeReadOnlyState(file.FullName);
                // FileShare.None makes the open fail whenever any other handle is open on the
                // file, so that failure is what counts as locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:    
                //still being written to    
                //or being processed by another thread    
                //or does not exist (has already been processed)    
                return true;
            }
            finally
            {
                // The handle is closed on every path, so a successful check leaves nothing open.
                if (stream != null)
                    stream.Close();
            }
            //file is not locked    
            return false;
        }

        /// <summary>
        /// 改变文件的只读属性
        /// </summary>
        /// <param name="filePath"></param>
        public static void ChangeReadOnlyState(string filePath)
        {
            // Errors are logged and swallowed, so callers carry on whether or not the attribute
            // changed.
            try
            {
                //判断文件属性  

                if (System.IO.File.GetAttributes(filePath).ToString().IndexOf("ReadOnly", StringComparison.Ordinal) != -1)

                {
                    //设置文件的属性  
                    System.IO.File.SetAttributes(filePath, FileAttributes.Normal);
                }
            }
            catch (System.Exception ex)
            {
                // A missing file also ends up here.
                Log.Error("改变只读属性报错", ex);
            }
        }

        /// <summary>
        /// Deletes a folder with everything in it. A failure, such as a locked file, is logged and
        /// the folder is left in place.
        /// </summary>
        public static void DeleteFolder(string path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception ex)
            {
                Log.Error("资源文件夹删除出错", ex);
            }
        }
    }
}
