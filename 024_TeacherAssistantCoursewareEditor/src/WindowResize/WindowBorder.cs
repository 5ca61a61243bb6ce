/*
 * Pairs a FrameworkElement with the BorderPosition it resizes. Both are fixed at construction, and
 * a null element is rejected with ArgumentNullException.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.WindowResize
{
    /// <summary>
    /// Represents a border to be resized.
    /// </summary>
    public class WindowBorder
    {
        public System.Windows.FrameworkElement Element { get; private set; }

        public BorderPosition Position { get; private set; }

        public WindowBorder(BorderPosition position, System.Windows.FrameworkElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            this.Position = position;
            this.Element = element;
        }
    }
}
