namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    /// <summary>
    /// 静态配置
    /// </summary>
    class LoaderConfig
    {
        /// <summary>
        /// 每段的最小大小 200k
        /// </summary>
        public const long MinSegmentSize = 200000;

        /// <summary>
        /// 每次向服务器请求数据的大小
        /// </summary>
        public const int BuffSize = 1024*8;//8k

        /// <summary>
        /// 是否允许当前段启动新的段
        /// </summary>
        public const int MinSegmentLeftToStartNewSegment = 30;

        /// <summary>
        /// 重连间隔时间
        /// </summary>
        public const int RetryDelay = 5;

        /// <summary>
        /// 最大重连次数
        /// </summary>
        public const int MaxRetries = 10;

        /// <summary>
        /// 想同时下载最大文件段个数
        /// </summary>
        public const int MaxSegments = 5;
    }
}
