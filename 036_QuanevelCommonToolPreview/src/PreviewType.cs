using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quanevel.Common.Tool.Preview
{
    /// <summary>
    /// 预览控件类型：which viewer shows a file.
    /// </summary>
    public enum PreviewControlType
    {
        Word,
        Ppt,
        Excel,
        Pdf,
        Txt,
        Gif,
        Image,
        Music,
        Video,
        Swf,
        /// <summary>
        /// An extension no viewer takes.
        /// </summary>
        Other
    }

    /// <summary>
    /// 预览方式：在线/本地/离线
    /// </summary>
    public enum PreviewPlayType
    {
        Online,
        H5Online,
        OneDriveOnline,
        Localline,
        Offline
    }

    /// <summary>
    /// Maps file extensions to viewers and chooses how a file is previewed.
    /// </summary>
    public static class PreviewType
    {
        private static readonly Dictionary<PreviewControlType, string[]> Extensions = new Dictionary<PreviewControlType, string[]>
        {
            { PreviewControlType.Word, new[] { "doc", "docx", "wps", "rtf" } },
            { PreviewControlType.Ppt, new[] { "ppt", "pptx", "pps", "ppsx" } },
            { PreviewControlType.Excel, new[] { "xls", "xlsx", "et" } },
            { PreviewControlType.Pdf, new[] { "pdf" } },
            { PreviewControlType.Txt, new[] { "txt" } },
            { PreviewControlType.Gif, new[] { "gif" } },
            { PreviewControlType.Image, new[] { "jpg", "jpeg", "png", "bmp" } },
            { PreviewControlType.Music, new[] { "mp3", "wav", "wma", "aac", "m4a", "ogg" } },
            { PreviewControlType.Video, new[] { "mp4", "avi", "wmv", "flv", "mov", "mkv", "mpg", "mpeg", "rmvb", "rm", "3gp", "m4v" } },
            { PreviewControlType.Swf, new[] { "swf" } },
        };

        /// <summary>
        /// Whether the extension (with or without the dot, any case) is shown by that viewer.
        /// </summary>
        public static bool CheckControlType(PreviewControlType controlType, string fileExt)
        {
            string[] exts;
            return Extensions.TryGetValue(controlType, out exts) && exts.Contains(Normalize(fileExt));
        }

        /// <summary>
        /// The viewer for the extension; Other when none takes it.
        /// </summary>
        public static PreviewControlType GetPreviewType(string fileExt)
        {
            string ext = Normalize(fileExt);
            foreach (var pair in Extensions)
            {
                if (pair.Value.Contains(ext))
                {
                    return pair.Key;
                }
            }
            return PreviewControlType.Other;
        }

        /// <summary>
        /// A local file that exists is shown locally (Localline when online, Offline when not);
        /// otherwise an online preview, through OneDrive when a share link is used.
        /// </summary>
        public static PreviewPlayType CheckPlayType(bool isOnline, string localPath, bool isOneDrive)
        {
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
            {
                return isOnline ? PreviewPlayType.Localline : PreviewPlayType.Offline;
            }
            if (!isOnline)
            {
                return PreviewPlayType.Offline;
            }
            return isOneDrive ? PreviewPlayType.OneDriveOnline : PreviewPlayType.Online;
        }

        /// <summary>
        /// The factor the H5 player's size is given in for fileExt: the screen's scale (rate) for
        /// video and sound, which the page plays at device pixels; 1 for the rest.
        /// </summary>
        public static double GetFormatUrlRate(string fileExt, double rate)
        {
            var type = GetPreviewType(fileExt);
            return type == PreviewControlType.Video || type == PreviewControlType.Music ? rate : 1;
        }

        private static string Normalize(string fileExt)
        {
            return string.IsNullOrEmpty(fileExt) ? string.Empty : fileExt.Trim().Trim('.').ToLowerInvariant();
        }
    }
}
