// Stand-in for Xilium.CefGlue.WPF: a plain WpfCefBrowser content control that shows the address it is sent to
// and reports the load as started and ended; scripts are not run.
using System;
using System.Windows.Controls;
using Xilium.CefGlue;

namespace Xilium.CefGlue.WPF
{
    public class LoadStartEventArgs : EventArgs
    {
        public LoadStartEventArgs(CefFrame frame) { Frame = frame; }
        public CefFrame Frame { get; private set; }
    }

    public class LoadEndEventArgs : EventArgs
    {
        public LoadEndEventArgs(CefFrame frame) { Frame = frame; }
        public CefFrame Frame { get; private set; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(CefFrame frame, string errorText) { Frame = frame; ErrorText = errorText; }
        public CefFrame Frame { get; private set; }
        public string ErrorText { get; private set; }
    }

    public delegate void LoadStartEventHandler(object sender, LoadStartEventArgs e);
    public delegate void LoadEndEventHandler(object sender, LoadEndEventArgs e);
    public delegate void LoadErrorEventHandler(object sender, LoadErrorEventArgs e);

    public class WpfCefBrowser : ContentControl, IDisposable
    {
        private readonly CefBrowser browser = new CefBrowser();
        private string lastUrl;

        public event LoadStartEventHandler LoadStart;
        public event LoadEndEventHandler LoadEnd;
        public event LoadErrorEventHandler LoadError;

        public CefBrowser Browser
        {
            get { return browser; }
        }

        /// <summary>
        /// Shows the address and, once the dispatcher is free, reports the load as started and ended.
        /// </summary>
        public void NavigateTo(string url)
        {
            lastUrl = url;
            Content = "CefGlue stand-in: " + url;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                browser.SetLoaded(url);
                if (LoadStart != null) LoadStart(this, new LoadStartEventArgs(browser.GetMainFrame()));
                if (LoadEnd != null) LoadEnd(this, new LoadEndEventArgs(browser.GetMainFrame()));
            }));
        }

        /// <summary>
        /// Loads the current address again.
        /// </summary>
        public void Refresh()
        {
            if (lastUrl != null) NavigateTo(lastUrl);
        }

        public void ExecuteJavaScript(string code) { }

        /// <summary>As CefFrame.ExecuteJavaScript: the script, the address it is said to come from, its first line.</summary>
        public void ExecuteJavaScript(string code, string url, int line) { }

        /// <summary>The window type a page's popup opens in.</summary>
        public Type PopupWindowClass { get; set; }

        public void Dispose()
        {
            Content = null;
        }
    }
}
