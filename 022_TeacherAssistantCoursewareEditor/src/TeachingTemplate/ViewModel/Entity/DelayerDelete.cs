/*
 * Debounces an action on a RichTextBox. Each Change stores the flag and box and restarts a
 * one-shot timer, so only the last call within DueTime milliseconds counts. When the timer fires,
 * on a thread-pool thread, the action runs with the latest box only if the latest flag was true.
 */
using System;
using System.Threading;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    public class DelayerDelete
    {
        Timer m_Timer;
        private bool Flag;
        private RichTextBox box;
        private int DueTime;
        private Action<RichTextBox> action;

        public DelayerDelete(int dueTime,Action<RichTextBox> action1)
        {
            this.DueTime = dueTime;
            this.action = action1;
            if (m_Timer == null)
            {
                m_Timer = new Timer(OnTimer, null, -1, -1);
            }
        }

        public void Change(bool flag,RichTextBox box)
        {
            this.Flag = flag;
            this.box = box;
            m_Timer.Change(DueTime, -1);
        }

        private void OnTimer(object state)
        {
            if (Flag)
            {
                action(box);
            }
        }
    }
}
