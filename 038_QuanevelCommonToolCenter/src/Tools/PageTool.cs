/*
 * Opens a tool's introduction URL in the browser registered as the http handler, after ignoring a
 * null tool or an empty URL.
 */
using System;
 
using System.Diagnostics;
using Microsoft.Win32;
using Quanevel.Common.ToolCenter.Models;
using Quanevel.Common.Controls;

namespace Quanevel.Common.ToolCenter.Tools
{
    /// <summary>
    /// 页面工具
    /// </summary>
    public class PageTool : ITool
    {

        #region ITool 成员

        public void Show(ToolInfo toolInfo, ToolConfig toolConfig, ShellWindow hostWindow, string messageContent)
        {
            if (toolInfo == null)
            {
                return;
            }
            OpenBrowser(toolInfo.Url);
        }

        private void OpenBrowser(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            // The default value of HKCR\http\shell\open\command holds the handler's command line,
            // and only its executable part is kept. For "\"C:\B\b.exe\" -- \"%1\"" the quoted
            // branch yields C:\B\b.exe; for an unquoted "C:\B\b.exe %1" the text before the first
            // space is used.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\");
            var value = key.GetValue("").ToString();
            string executePath = null;
            if (value.StartsWith("\""))
            {
                executePath = value.Substring(1, value.IndexOf('"', 1) - 1);
            }
            else
            {
                executePath = value.Substring(0, value.IndexOf(" "));
            }

            ProcessStartInfo info = new ProcessStartInfo(executePath, url);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            Process.Start(info);
        }
        #endregion
    }
}
