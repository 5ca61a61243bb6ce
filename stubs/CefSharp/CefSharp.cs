// Stand-in for CefSharp (namespace CefSharp): the handler interfaces, event arguments and settings the callers use. No Chromium runs.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public interface IWebBrowser
    {
        string Address { get; }
    }

    public interface IBrowser
    {
        void CloseBrowser(bool forceClose);
    }

    public interface IFrame
    {
        string Url { get; }
    }

    public interface IRequestContext { }
    public interface IContextMenuParams { }
    public interface IRunContextMenuCallback { }
    public interface IDownloadItemCallback { }
    public interface IPopupFeatures { }
    public interface IWindowInfo { }
    public interface IBrowserSettings { }

    public interface IMenuModel
    {
        bool Clear();
    }

    public enum CefMenuCommand { NotFound = -1 }

    [Flags]
    public enum CefEventFlags { None = 0 }

    public enum CefState { Default, Enabled, Disabled }

    public enum WindowOpenDisposition { Unknown, CurrentTab, SingletonTab, NewForegroundTab, NewBackgroundTab, NewPopup, NewWindow, SaveToDisk, OffTheRecord, IgnoreAction }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);
        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);
        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
        public string FullPath { get; set; }
        public bool IsComplete { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public interface ILifeSpanHandler
    {
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
        void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser);
        bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser);
        void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(IBrowser browser, IFrame frame) { Browser = browser; Frame = frame; }
        public IBrowser Browser { get; }
        public IFrame Frame { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame, int httpStatusCode) { Browser = browser; Frame = frame; HttpStatusCode = httpStatusCode; }
        public IBrowser Browser { get; }
        public IFrame Frame { get; }
        public int HttpStatusCode { get; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(IBrowser browser, bool canGoBack, bool canGoForward, bool isLoading) { Browser = browser; CanGoBack = canGoBack; CanGoForward = canGoForward; IsLoading = isLoading; }
        public IBrowser Browser { get; }
        public bool CanGoBack { get; }
        public bool CanGoForward { get; }
        public bool IsLoading { get; }
    }

    public class BindingOptions
    {
        public bool CamelCaseJavascriptNames { get; set; } = true;
    }

    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null);
    }

    /// <summary>Keeps the objects bound for pages; the stand-in has no pages that call them.</summary>
    public class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            if (objects.ContainsKey(name)) throw new ArgumentException("Object already bound with name: " + name, nameof(name));
            objects[name] = objectToBind;
        }
    }

    public class BrowserSettings : IBrowserSettings
    {
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState UniversalAccessFromFileUrls { get; set; }
    }

    public abstract class CefSettingsBase
    {
        public string Locale { get; set; } = "en-US";
    }

    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettingsBase settings)
        {
            if (IsInitialized) throw new Exception("Cef can only be initialized once per process.");
            return IsInitialized = true;
        }

        public static void Shutdown() => IsInitialized = false;
    }

    /// <summary>The frame of a stand-in browser: only its address.</summary>
    internal class StandInFrame : IFrame
    {
        public StandInFrame(string url) { Url = url; }
        public string Url { get; }
    }

    /// <summary>The browser behind a stand-in control: closing only marks it closed.</summary>
    internal class StandInBrowser : IBrowser
    {
        public bool IsClosed { get; private set; }
        public void CloseBrowser(bool forceClose) => IsClosed = true;
    }
}
