using System;

namespace Quanevel.Common.Office
{
    /// <summary>
    /// In-place encryption of courseware media files. The product's file cipher is not part of this
    /// source, and no decoder of the project's encoded resources is written here: Decrypt refuses
    /// (callers then insert the file as plain media), and Encrypt has nothing to restore because
    /// Decrypt never changed the file.
    /// </summary>
    public static class FileEncrypt
    {
        public static void Decrypt(string fileName)
        {
            throw new NotSupportedException("The courseware file cipher is not available: " + fileName);
        }

        public static void Encrypt(string fileName)
        {
        }
    }
}
