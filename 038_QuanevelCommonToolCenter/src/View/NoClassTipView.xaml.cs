/*
 * Dialog that shows a tip text and, when OK is clicked, opens the stored workspace URL in the
 * browser registered for http, then closes. The browser launch runs on a background task, so the
 * window closes without waiting for it, and any exception from the launch is only logged. Cancel
 * just closes, and the window can be dragged with the left mouse button.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.ToolCenter.View
{
    /// <summary>
    /// NoClassTipView.xaml 的交互逻辑
    /// </summary>
    public partial class NoClassTipView : Window
    {
        public NoClassTipView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Shows the given text in noClassTxt; with a null or empty workspace, OK opens nothing and
        /// only closes.
        /// </summary>
        public NoClassTipView(string text,string workspace)
        {
            InitializeComponent();
            noClassTxt.Text = text;
            this.WorkspaceUrl = workspace;
        }
        public string WorkspaceUrl
        {
            get;
            set;
        }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
             Task.Factory.StartNew(()=>
             {
                 try
                 {
                     if (!string.IsNullOrEmpty(WorkspaceUrl))
                     {
                         OpenBrowser(WorkspaceUrl);
                     }
                 }
                 catch (Exception ex)
                 {
                     Log.Error(ex);
                 }
             });
            Close();
        }

        /// <summary>
        /// 打开浏览器
        /// </summary>
        /// <param name="url">url地址</param>
        /// <returns>操作是否成功</returns>
        public static bool OpenBrowser(string url)
        {
            // Reads the default value of the http open command under HKEY_CLASSES_ROOT and takes
            // the executable path from it. For a command such as "C:\b\x.exe" -1 "%1" this is the
            // text between the first two quotes. An unquoted command gives the text before the
            // first space. The URL is then passed to that program as its only argument.
            var keyValue = Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command\\");
            string strSoft = keyValue.GetValue("").ToString();
            string filePath = null;
            if (strSoft.StartsWith("\""))
            { filePath = strSoft.Substring(1, strSoft.IndexOf('"', 1) - 1); }
            else
            { filePath = strSoft.Substring(0, strSoft.IndexOf(" ")); }
            return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filePath, url) { UseShellExecute = false, CreateNoWindow = true }) != null;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();//拖动
        }
    }
}
