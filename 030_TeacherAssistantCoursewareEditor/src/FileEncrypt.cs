using System;
using System.IO;

namespace TeacherAssistant.CoursewareEditor.SaveAndLoad
{
    /// <summary>
    /// In-place encryption of courseware resource files. The product's file cipher is not part of
    /// this source, and no decoder of the project's encoded resources is written here (same as
    /// Quanevel.Common.Office.FileEncrypt): Decrypt refuses, the folder calls leave every file as
    /// it is stored, so plain media saved by this build loads as it is.
    /// </summary>
    public static class FileEncrypt
    {
        public static void Decrypt(string fileName)
        {
            throw new NotSupportedException("The courseware file cipher is not available: " + fileName);
        }

        /// <summary>
        /// Each file is handed to Decrypt; a file that cannot be decrypted stays as stored and is logged.
        /// </summary>
        public static void DecryptDir(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                try
                {
                    Decrypt(file);
                }
                catch (NotSupportedException ex)
                {
                    CommonUtils.Logger.Log.Info("资源文件未解密：" + file, ex);
                }
            }
        }

        /// <summary>
        /// Nothing to do: no cipher is available and DecryptDir never changed the files.
        /// </summary>
        public static void EncryptDir(string dir)
        {
        }
    }
}
