/*
 * Extracts a presentation file, read as a zip package, into a folder, and writes base64 data to a
 * temporary file. IsUnpackPptSuccess copies the file to <directory>/<name>.zip, where name is the
 * file name without its extension. Because of &&, it expands that copy into <directory>/<name>
 * only after the copy succeeds, and the copy is left on disk. BuildFile works on its own.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Office
{
    public class ZipFileHelper
    {
        /// <summary>
        /// 通过解压强行将ppt打开(ppt在编辑的时候没有动画的xml,解压放在文件中)
        /// </summary>
        public static bool IsUnpackPptSuccess(string pptPath, string directory)
        {
            //将ppt转化为zip
            return ConvertPPTFileToZipFile(pptPath, directory)
                //解压zip到文件夹下
                && UnpackFiles(pptPath, directory);
        }

        /// <summary>
        /// 已解压的方式获取ppt的zip文件
        /// </summary>
        private static bool UnpackFiles(string pptPath, string directory)
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            var layerName = Path.GetFileNameWithoutExtension(pptPath);
            var zipPath = Path.Combine(directory, layerName + ".zip");
            // The zip is opened before the try, so a missing or unreadable copy throws to the
            // caller instead of returning false. Once the try is entered, the finally closes the
            // stream.
            var z = new ZipInputStream(File.OpenRead(zipPath));
            var isSuccess = false;
            try
            {
                directory = Path.Combine(directory, layerName);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                // The base path ends in exactly one separator, so the prefix check below cannot
                // accept a sibling folder whose name only starts with the same text.
                var baseFullPath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                ZipEntry entry;
                while ((entry = z.GetNextEntry()) != null)
                {
                    var targetPath = Path.GetFullPath(Path.Combine(directory, entry.Name));
                    // Entries whose resolved path lands outside the extraction folder, such as
                    // names with "..", are skipped.
                    if (!targetPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                        continue;

                    var directoryName = Path.GetDirectoryName(entry.Name);
                    var fileName = Path.GetFileName(entry.Name);
                    // A directory entry creates only its folder, and a file's parent folder is
                    // created before the file is written.
                    if (directoryName != string.Empty)
                        Directory.CreateDirectory(Path.Combine(directory, directoryName));

                    if (fileName != string.Empty)
                    {
                        using (FileStream streamWriter = File.Create(targetPath))
                        {
                            // Copies the current entry in 2048-byte chunks. Read returns 0 at the
                            // end of that entry, which ends the loop.
                            int size = 2048;
                            var data = new byte[size];
                            while (true)
                            {
                                size = z.Read(data, 0, data.Length);
                                if (size <= 0)
                                    break;

                                streamWriter.Write(data, 0, size);
                            }
                            streamWriter.Close();
                        }
                    }
                }
                isSuccess = true;
            }
            catch (Exception ex)
            {
                // Any failure during extraction returns false without logging, and the files
                // already written stay on disk.
                isSuccess = false;
            }
            finally
            {
                z.Close();
            }
            return isSuccess;
        }

        /// <summary>
        /// 将ppt转换为zip
        /// </summary>
        private static bool ConvertPPTFileToZipFile(string pptPath, string directory)
        {
            try
            {
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                var fileName = Path.GetFileNameWithoutExtension(pptPath);
                var zipPath = Path.Combine(directory, fileName + ".zip");
                // An existing zip with the same name is overwritten.
                File.Copy(pptPath, zipPath, true);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将二进制文件转存到一个文件中
        /// </summary>
        public static string BuildFile(string fileData, string tempPath)
        {
            try
            {
                // Invalid base64 or a failed write, such as a missing tempPath folder, is logged
                // and gives an empty string. Otherwise the path of a new <guid>.tir file in
                // tempPath is returned.
                byte[] data = Convert.FromBase64String(fileData);
                var guid = Guid.NewGuid().ToString();
                var tempFileName = Path.Combine(tempPath, guid + ".tir");//生成文件名
                using (FileStream fs = new FileStream(tempFileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(data, 0, data.Length);
                }
                return tempFileName;
            }
            catch (Exception ex)
            {
                Log.Error("BuildFile异常", ex);
                return string.Empty;
            }
        }
    }
}
