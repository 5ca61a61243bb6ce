/*
 * Routed event arguments that carry a target page number, which is set through PageNo after
 * construction.
 */
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model
{
    class GoToPageEventArgs : RoutedEventArgs
    {
        public GoToPageEventArgs(RoutedEvent r, object o)
            : base(r, o)
        {
        }
        public int PageNo { get; set; }
    }
}
