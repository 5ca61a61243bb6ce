using System.Collections.Generic;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant
{
    /// <summary>
    /// The browsers the views opened, disposed together when the program ends.
    /// </summary>
    public static class CefBrowserManager
    {
        public static List<WpfCefBrowser> CefBrowsers = new List<WpfCefBrowser>();

        public static void DisposeAllBrowser()
        {
            foreach (var browser in CefBrowsers)
            {
                browser.Dispose();
            }
            CefBrowsers.Clear();
        }
    }

    /// <summary>
    /// Ends the CEF runtime after the last window closed.
    /// </summary>
    public static class CefLoader
    {
        public static void ShutdownCef()
        {
            Xilium.CefGlue.CefRuntime.Shutdown();
        }
    }
}
