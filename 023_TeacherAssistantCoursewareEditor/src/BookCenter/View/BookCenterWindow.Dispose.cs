using System;

namespace TeacherAssistant.CoursewareEditor.BookReader.BookCenter.View
{
    public partial class BookCenterWindow : IDisposable
    {
        /// <summary>
        /// Closes the book center; closing releases its reader (see the Closed handler).
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
