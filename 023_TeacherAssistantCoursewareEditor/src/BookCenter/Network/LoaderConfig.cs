/*
 * Holds the download tuning constants: BuffSize caps each read, RetryDelay gives seconds between
 * retries, and DefaultConnectionLimit sets the process-wide HTTP connection limit.
 */
namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{

    internal class LoaderConfig
    {
        public const long MinSegmentSize = 200000;
        public const int BuffSize = 8 * 1024;
        public const int MinSegmentLeftToStartNewSegment = 30;
        public const int RetryDelay = 5;
        public const int MaxRetries = 10;
        public const int MaxSegments = 5;
        public const int DefaultConnectionLimit = 512;
    }


}
