// Stand-in for Xilium.CefGlue.CefRuntime: the process-wide CEF runtime. Plain stand-in: there is no
// Chromium, so shutting it down only marks it shut down.
namespace Xilium.CefGlue
{
    public static class CefRuntime
    {
        public static bool IsShutdown { get; private set; }

        public static void Shutdown()
        {
            IsShutdown = true;
        }
    }
}
