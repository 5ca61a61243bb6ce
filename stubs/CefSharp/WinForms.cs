// Stand-in for CefSharp.WinForms.ChromiumWebBrowser: a plain control that shows its address and keeps a simple
// back/forward history. Once its handle exists it raises the load events a real browser raises for each page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly List<string> history = new List<string>();
        private readonly StandInBrowser browser = new StandInBrowser();
        private int index = -1;

        public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
        {
            Address = address;
        }

        public string Address { get; private set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();
        public bool CanGoBack => index > 0;
        public bool CanGoForward => index >= 0 && index < history.Count - 1;

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public IBrowser GetBrowser() => browser;

        public void Load(string url)
        {
            history.RemoveRange(index + 1, history.Count - index - 1);
            history.Add(url);
            index++;
            Navigate();
        }

        public void Back()
        {
            if (CanGoBack) { index--; Navigate(); }
        }

        public void Forward()
        {
            if (CanGoForward) { index++; Navigate(); }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (index < 0) BeginInvoke((Action)(() => Load(Address)));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, "CefSharp stand-in: " + Address, Font, ClientRectangle, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }

        private void Navigate()
        {
            Address = history[index];
            Invalidate();
            var frame = new StandInFrame(Address);
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(browser, CanGoBack, CanGoForward, true));
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(browser, frame));
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(browser, frame, 200));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(browser, CanGoBack, CanGoForward, false));
        }
    }
}
