// Stand-in for Xilium.CefGlue: the browser, its host and main frame, and mouse events, as the callers use them.
// There is no Chromium behind it: input sent to the host goes nowhere.
namespace Xilium.CefGlue
{
    public enum CefMouseButtonType
    {
        Left,
        Middle,
        Right,
    }

    public struct CefMouseEvent
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    public sealed class CefFrame
    {
        public string Url { get; internal set; }

        public CefFrame(string url)
        {
            Url = url;
        }
    }

    public sealed class CefBrowserHost
    {
        public double ZoomLevel { get; private set; }

        public void SendMouseClickEvent(CefMouseEvent mouseEvent, CefMouseButtonType type, bool mouseUp, int clickCount) { }

        public void SendMouseMoveEvent(CefMouseEvent mouseEvent, bool mouseLeave) { }

        public void SetZoomLevel(double level)
        {
            ZoomLevel = level;
        }
    }

    public sealed class CefBrowser
    {
        private readonly CefBrowserHost host = new CefBrowserHost();
        private readonly CefFrame mainFrame = new CefFrame(string.Empty);

        public bool HasDocument { get; private set; }

        public CefBrowserHost GetHost()
        {
            return host;
        }

        public CefFrame GetMainFrame()
        {
            return mainFrame;
        }

        /// <summary>Set by the WPF control when it "loads" an address.</summary>
        public void SetLoaded(string url)
        {
            mainFrame.Url = url;
            HasDocument = true;
        }
    }
}
