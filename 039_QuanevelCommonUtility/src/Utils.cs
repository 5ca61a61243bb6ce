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
    }
}
