using System.IO;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// File and picture helpers shared by the parts.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Deletes everything under the folder (read-only files included); with isDeleteSelf the
        /// folder itself goes too. A missing folder is left alone; failures throw to the caller.
        /// </summary>
        public static void RemovePath(string path, bool isDeleteSelf)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(path))
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            foreach (string dir in Directory.GetDirectories(path))
            {
                RemovePath(dir, true);
            }
            if (isDeleteSelf)
            {
                Directory.Delete(path);
            }
        }

        /// <summary>
        /// Pixel size of a picture file; an empty size when it cannot be read.
        /// </summary>
        public static System.Windows.Size GetImgSize(string filePath)
        {
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(filePath))
                {
                    return new System.Windows.Size(image.Width, image.Height);
                }
            }
            catch
            {
                return default(System.Windows.Size);
            }
        }

        /// <summary>
        /// The extension as the preview compares it: no dot, lower case; "" for none.
        /// </summary>
        public static string GetFormatFileType(string fileExt)
        {
            return string.IsNullOrEmpty(fileExt) ? string.Empty : fileExt.Trim().Trim('.').ToLowerInvariant();
        }

        /// <summary>
        /// Class given to the H5 preview page's root element, so the page styles itself by type.
        /// </summary>
        public static string GetH5PreviewClass(string fileExt)
        {
            return "preview-" + GetFormatFileType(fileExt);
        }

        /// <summary>
        /// Script that scales the H5 preview page to the width of the browser area.
        /// </summary>
        public static string GetScaleCode(string fileExt)
        {
            return "document.body.style['zoom']=document.documentElement.clientWidth/document.body.scrollWidth;";
        }

        /// <summary>
        /// The encoding of a text file that a browser reads as is: UTF-8 (with or without BOM) or
        /// Unicode (by its BOM); null for any other encoding (e.g. GB18030).
        /// </summary>
        public static System.Text.Encoding GetTextFileEncoding(string filePath)
        {
            byte[] bytes = File.ReadAllBytes(filePath);
            if (bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
            {
                return System.Text.Encoding.UTF8;
            }
            if (bytes.Length >= 2 && bytes[0] == 0xFF && bytes[1] == 0xFE)
            {
                return System.Text.Encoding.Unicode;
            }
            if (bytes.Length >= 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
            {
                return System.Text.Encoding.BigEndianUnicode;
            }
            try
            {
                new System.Text.UTF8Encoding(false, true).GetString(bytes);
                return System.Text.Encoding.UTF8;
            }
            catch (System.ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads a picture file without keeping it open (see ImageHelper.PathToBitmapImage).
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage PathToBitmapImage(string filePath)
        {
            return ImageHelper.PathToBitmapImage(filePath);
        }
    }
}
