using System;
using System.IO;
using System.Windows.Forms;
using CefSharp;

namespace TeacherAssistant.Browser
{
    /// <summary>
    /// 右键菜单：清空，不显示
    /// </summary>
    public class MenuHandler : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
    }

    /// <summary>
    /// 弹出窗口：不由浏览器打开，交给 OnPopupRequest（在界面线程）
    /// </summary>
    public class WinFromLifeSpanHandler : ILifeSpanHandler
    {
        public Action<string> OnPopupRequest { get; set; }

        public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            newBrowser = null;
            if (OnPopupRequest != null)
            {
                ((Control)chromiumWebBrowser).BeginInvoke(OnPopupRequest, targetUrl);
            }
            return true;
        }

        public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            return false;
        }

        public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }
    }

    /// <summary>
    /// 下载：保存到用户的下载文件夹，完成时触发 DownCompleteAction
    /// </summary>
    public class DownloadHandler : IDownloadHandler
    {
        public event Action DownCompleteAction;

        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    string fileName = Path.GetFileName(downloadItem.SuggestedFileName ?? string.Empty);
                    if (fileName.Length == 0)
                    {
                        return;
                    }
                    string downloadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                    callback.Continue(Path.Combine(downloadFolder, fileName), true);
                }
            }
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            if (downloadItem.IsComplete)
            {
                DownCompleteAction?.Invoke();
            }
        }
    }
}
