using System;


namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    /// <summary>
    /// Stores informaton about remote file, f.e. MimeType, LastModified, FileSize etc.
    /// </summary>
    public class RemoteFileInfo
    {
        /// <summary>
        /// 资源路径
        /// </summary>
        public string Url
        {
            // The address this information was read for.
            get;
            set;
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string MimeType
        {
            get;
            set;
        }

        /// <summary>
        /// 支持多线程下载，及后续文件大小是否已知
        /// </summary>
        public bool AcceptRanges
        {
            get;
            set;
        }

        /// <summary>
        /// 资源文件大小
        /// </summary>
        public long FileSize
        {
            // Taken from Content-Length, which is -1 when the server does not send a length.
            get;
            set;
        }

        /// <summary>
        /// 服务器资源文件最后更新时间
        /// </summary>
        public DateTime LastModified
        {
            get;
            set;
        }
    }
}
