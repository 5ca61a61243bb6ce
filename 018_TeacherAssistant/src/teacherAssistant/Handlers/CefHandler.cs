using teacherAssistant.Views;

namespace teacherAssistant.Handlers
{
    /// <summary>
    /// The owner of an open CefWindow (its TheHandler), which the window lets go of once closed. The command
    /// handler that opened pages in it was never shipped.
    /// </summary>
    public class CefHandler
    {
        public CefWindow cefWindow;
    }
}
