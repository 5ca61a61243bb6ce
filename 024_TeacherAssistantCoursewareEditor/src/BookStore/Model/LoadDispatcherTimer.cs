/*
 * Counts nested Start calls on one DispatcherTimer: the first Start runs the timer and only the
 * Stop that brings the count back to zero halts it. Drop clears the count and stops at once.
 */
using System;
using System.Windows.Threading;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    /// <summary>
    /// 为下载器统一功能入口的计时器
    /// </summary>
    class LoadDispatcherTimer
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();
        public LoadDispatcherTimer(TimeSpan sp,EventHandler tick)
        {
            timer.Interval = sp;
            timer.Tick += tick;
        }

        int Interval = 0;//发号控制器

        public void Start()
        {
            if (Interval++ == 0)
            {
                timer.Start();
            }
        }

        public void Stop()
        {
            // The count never goes below zero; Start, Start, Stop leaves 1 and the timer still
            // running.
            if (Interval > 0 && Interval-- == 1)
            {
                timer.Stop();
            }
        }

        public void Drop()
        {
            Interval = 0;
            timer.Stop();
        }
    }
}
