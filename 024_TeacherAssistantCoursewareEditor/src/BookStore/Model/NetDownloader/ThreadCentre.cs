/*
 * Shared flags that segments poll: StopLoading ends their read loops, and Status must be Loading
 * for a filled segment to finish.
 */
namespace TeacherAssistant.CoursewareEditor.BookStore.Model.NetDownloader
{
    public class ThreadCentre
    {
        public ThreadCentre()
        {
            Status = Status.Init;
        }

        /// <summary>
        /// 停止下载
        /// </summary>
        public bool StopLoading { get; set; }

        public Status Status { get; set; }

    }
}
