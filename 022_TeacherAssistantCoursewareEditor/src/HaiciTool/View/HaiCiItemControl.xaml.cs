/*
 * Embeds a Chromium browser as a courseware element that can be saved to and restored from XML.
 * Load reads the text of the first child element as a path relative to the resource root, turns it
 * into an absolute file URI and navigates there. Save reads back the browser's current main-frame
 * URL, decoded and cut to begin at "haici". Each constructed instance adds its browser to a static
 * list shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.Interface;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.IO;
using System.Windows.Threading;
using Xilium.CefGlue.WPF;
using Xilium.CefGlue;
using Microsoft.Win32;
using System.Web;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View
{
    /// <summary>
    /// HaiCiItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class HaiCiItemControl : UserControl, IElementControl, IParentControl
    {
        public static List<WpfCefBrowser> theBrowsers = new List<WpfCefBrowser>();

        public string Url
        {
            get
            {
                string url = "";
                try
                {
                    // Throws if the underlying browser or frame does not exist yet; the catch then
                    // yields an empty string.
                    string currUrl = browser.Browser.GetMainFrame().Url;
                    // Decoding first lets an escaped path still be matched against "haici".
                    string preUrl = HttpUtility.UrlDecode(currUrl, Encoding.UTF8);
                    // For example, ".../resources/haici/a.html" becomes "haici/a.html", the
                    // relative form Load expects; if "haici" is absent, IndexOf gives -1,
                    // Substring throws and the getter returns "".
                    url = preUrl.Substring(preUrl.IndexOf("haici"));
                }
                catch (Exception e)
                {
                    Logger.Log.Error(e);
                    url = "";
                }
                return url;
            }
        }

        public HaiCiItemControl()
        {
            InitializeComponent();
            theBrowsers.Add(browser);
        }

        public void LoadUrl(string url)
        {
            browser.NavigateTo(url);
            browser.LoadEnd += browser_LoadEnd;
        }


        void browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
        }


        #region IElementControl Members

        public IElementControl LoadNew(XElement item, bool isEdited = false)
        {
            return Load(item, isEdited);
        }

        public XElement Save(XElement rawitem)
        {
            // The input element is ignored; the result is
            // <CefGlueBrowser><Url>…</Url></CefGlueBrowser>, whose first child is what Load reads
            // back.
            XElement content = new XElement("CefGlueBrowser");
            content.Add(new XElement("Url", Url));
            return content;
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Only the first child node is used, and it must be an element holding the relative
            // path.
            XElement urlNode = item.FirstNode as XElement;
            string url = urlNode.Value;
            string fullFilePath = System.IO.Path.Combine(RootPathConfig.GetResourcePath(), url);
            LoadUrl(new Uri(fullFilePath).AbsoluteUri);
            return this;
        }

        #endregion

        #region IParentControl Members

        /// <summary>
        /// Set by the hosting designer; this class only stores it.
        /// </summary>
        public FrameworkElement ParentDesignerItem
        {
            get;
            set;
        }

        public FrameworkElement ParentDesignerCanvas
        {
            get;
            set;
        }

        #endregion
    }
}
