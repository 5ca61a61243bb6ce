/*
 * Shared control object for segments: StopLoading pauses them on mEvent, IsCancel stops them, and
 * Status gates their completion.
 */
namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.Network
{
    using System.Threading;

    internal class ThreadCentre
    {
 
        /// <summary>
        /// Starts signalled, so a segment waits only after it resets the event itself.
        /// </summary>
        public ManualResetEvent mEvent = new ManualResetEvent(true);       

        public ThreadCentre()
        {
            this.Status = Status.Init;
        }

        public bool StopLoading { get; set; }

        public Status Status { get; set; }

        public bool IsCancel { get; set; }
    }
}
