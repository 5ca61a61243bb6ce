/*
 * Reference-counts a DispatcherTimer: the first Start begins ticking, the matching last Stop halts
 * it, and Drop zeroes the count and stops at once.
 */
using System;
using System.Windows.Threading;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel
{
    public class MediaDownloadTimer
    {
        private int Interval;
        private DispatcherTimer timer = new DispatcherTimer();

        public MediaDownloadTimer(TimeSpan sp,EventHandler tick)
        {
            timer.Interval = sp;
            timer.Tick += tick;
        }

        public void Start()
        {
            if (Interval++ == 0)
                timer.Start();
        }

        public void Stop()
        {
            // Example: Start, Start gives a count of 2; Stop leaves 1 and keeps ticking; a second
            // Stop reaches 0 and stops.
            if (Interval-- == 1)
                timer.Stop();
        }

        public void Drop()
        {
            Interval = 0;
            timer.Stop();
        }
    }
}
