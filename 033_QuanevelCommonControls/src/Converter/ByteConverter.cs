using System;

namespace Quanevel.Common.Controls.Converter
{
    /// <summary>
    /// 字节数转为显示的大小文本
    /// </summary>
    public static class ByteConverter
    {
        /// <summary>
        /// Example: 1536 gives "1.5KB". A value moves up a unit once it reaches 1024 of the current
        /// unit; two decimals at most.
        /// </summary>
        public static string GetSizeText(long size)
        {
            double fileByte = size;
            if (fileByte < 1024)
                return Math.Round(fileByte, 2) + "B";
            else if ((fileByte / 1024) < 1024)
                return Math.Round(fileByte / 1024, 2) + "KB";
            else if ((fileByte / Math.Pow(1024, 2)) < 1024)
                return Math.Round(fileByte / Math.Pow(1024, 2), 2) + "MB";
            else
                return Math.Round(fileByte / Math.Pow(1024, 3), 2) + "GB";
        }
    }
}
