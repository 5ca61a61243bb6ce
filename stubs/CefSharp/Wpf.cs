// Stand-in for CefSharp.Wpf: the settings and a plain ChromiumWebBrowser content control that shows its address.
using System;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase { }

    public class ChromiumWebBrowser : ContentControl, IWebBrowser, IDisposable
    {
        private string address;

        public string Address
        {
            get => address;
            set { address = value; Content = "CefSharp stand-in: " + value; }
        }

        public BrowserSettings BrowserSettings { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public void Dispose() { }
    }
}
