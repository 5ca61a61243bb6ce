/*
 * Copies a web page shown in an embedded browser into the current courseware page as a locally
 * saved item. The query word is taken from the browser URL between "q=" and "&". That word decides
 * whether the quote button is enabled, and it also names the local folder and HTML file. Quoting
 * downloads an XML response, saves its main_content text and its listed resources, then centres a
 * control showing that file on the current canvas. The htc field must be set before either command
 * runs, because both commands go through its browser and Url; a failed save shows the network tip,
 * whose retry refreshes the browser.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.HaiciTool.ViewModel
{
    public class HaiciToolViewModel : ObservableObject
    {
        private Courseware _course;
        private Visibility _loadingTipVisible;

        private Visibility _netStateTipsVisible = Visibility.Collapsed;

        private bool _isQutoButtonEnable;
        /// <summary>
        /// Assigned from outside after construction and null until then; QuoteWebPage reads its Url
        /// and RefreshRetryExecute refreshes its browser.
        /// </summary>
        public HaiCiTool.View.HaiciToolControl htc;

        public bool IsQutoButtonEnable
        {
            get { return _isQutoButtonEnable; }
            set
            {
                _isQutoButtonEnable = value;
                Notify("IsQutoButtonEnable");
            }
        }


        public Visibility LoadingTipVisible
        {
            get { return _loadingTipVisible; }
            set
            {
                _loadingTipVisible = value;
                Notify("LoadingTipVisible");
            }
        }

        public Visibility NetStateTipsVisible
        {
            get { return _netStateTipsVisible; }
            set
            {
                _netStateTipsVisible = value;
                Notify("NetStateTipsVisible");
            }
        }

        public DelegateCommand<string> QuoteWebPageCommand { get; private set; }

        public DelegateCommand<object> RefreshRetryCommand { get; private set; }


        /// <summary>
        /// Only the courseware is stored here, so the target page is whichever page is current when
        /// a quote runs, not when this is built.
        /// </summary>
        public HaiciToolViewModel(Courseware course)
        {
            _course = course;

            QuoteWebPageCommand = new DelegateCommand<string>(QuoteWebPage);
            RefreshRetryCommand = new DelegateCommand<object>(RefreshRetryExecute);
        }

        /// <summary>
        /// For example, a URL ending "?q=apple&amp;format=x" yields "apple" and enables the button,
        /// while a URL without both "q=" and "&amp;" yields null and disables it.
        /// </summary>
        public void QutoButtonUsageSwitch(string url)
        {
            var word = GetQueryWord(url);
            IsQutoButtonEnable = !string.IsNullOrWhiteSpace(word);
        }

        public void RefreshRetryExecute(object arg)
        {
            NetStateTipsVisible = Visibility.Collapsed;
            htc.browser.Refresh();
        }

        private void QuoteWebPage(string arg)
        {
            var url = htc.Url;
            if (string.IsNullOrEmpty(GetQueryWord(url)))
            {
                return;
            }

            // The word is URL-decoded as UTF-8 and its spaces are turned into hyphens, so
            // "ice%20cream" becomes "ice-cream"; that value is both the folder name and the HTML
            // file name.
            var queryWords = HttpUtility.UrlDecode(GetQueryWord(url), Encoding.UTF8);
            queryWords = queryWords.Replace(' ', '-');
            var localPlaceDir = Path.Combine(RootPathConfig.GetResourcePath(), "haici", queryWords);
            // Quoting the same word again reuses the existing folder and overwrites its files.
            Directory.CreateDirectory(localPlaceDir);
            var sourceHtmlUrl = GetSourceHtmlUrl(url);

            string localPlaceHtmlName;
            // Any download, parse or write failure shows the retry tip and returns before a canvas
            // item is created; files already written stay on disk.
            try
            {
                localPlaceHtmlName = SaveWebPage(sourceHtmlUrl, localPlaceDir, queryWords);
            }
            catch (Exception ex)
            {
                NetStateTipsVisible = Visibility.Visible;
                Log.Error(ex);
                return;
            }

            // At the 1.5 scale applied below, this 656 by 480 control takes up 984 by 720 on the
            // canvas.
            var haiciItemControl = new HaiCiItemControl {Width = 656, Height = 480};
            haiciItemControl.LoadUrl("file:///" + localPlaceHtmlName);

            var currentCanvas = _course.CurrentPage.DesingerCanvas;

            currentCanvas.designerItemType = DesignerItemType.TrHaiCi;
            DesignerItem designerItem = currentCanvas.CreateDesignerItem(haiciItemControl);
            designerItem.LayoutTransform = new ScaleTransform {ScaleX = 1.5, ScaleY = 1.5};
            // This centres the scaled item: with a canvas 1280 wide and an item 656 wide, X is
            // (1280 - 984) / 2 = 148.
            designerItem.ItemArrangementModel.LocationX = (currentCanvas.Width - designerItem.Width*1.5)/2;
            designerItem.ItemArrangementModel.LocationY = (currentCanvas.Height - designerItem.Height*1.5)/2;

            designerItem.Padding = new Thickness(10);
            designerItem.Deleted += item_Deleted;

            var model = new FileModel();
            model.ArrangeVM = designerItem.ItemArrangementModel;

            var contentControl = designerItem.Content as Control;

            if (contentControl != null)
            {
                contentControl.DataContext = model;
            }

            FileControlFactory.SetFileParent(haiciItemControl, designerItem, DesignerItemType.TrHaiCi);

            designerItem.CanResizeHeight = true;
            designerItem.CanResizeWidth = true;
            designerItem.CanCopy = true;
            designerItem.AllowedRotate = false;
            designerItem.ChildTypeExtend = DesignerItemType.TrHaiCi;

            // Removing the handler before adding it keeps it attached only once.
            designerItem.Loaded -= item_Loaded;
            designerItem.Loaded += item_Loaded;
        }

        private void item_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void item_Deleted(object sender, EventArgs e)
        {
        }

        private string GetQueryWord(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            // "q=" is matched at its first occurrence anywhere in the URL.
            var start = url.IndexOf("q=");
            var end = url.IndexOf("&");
            if (start < 0 || end < 0)
            {
                return null;
            }

            // When "&" comes before "q=", as in "s?format=1&q=cat", the rest of the URL after "q="
            // is returned, giving "cat".
            if (start < end)
            {
                return url.Substring(start + 2, end - start - 2);
            }

            return url.Substring(start + 2);
        }


        private string GetSourceHtmlUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            var i = url.IndexOf("format");
            if (i < 0)
            {
                return url;
            }
            var url1 = url.Substring(0, url.IndexOf('?') + 1);
            url1 += "q=" + GetQueryWord(url);
            return url1;
        }

        /// <summary>
        /// The response is parsed as XML with no resolver, so external references are not fetched.
        /// It must contain a main_content element, or an exception reaches the caller. The text of
        /// the first such element is written with a UTF-8 byte order mark.
        /// </summary>
        private string SaveWebPage(string url, string dir, string htmlFileName = "hc.html")
        {
            if (!htmlFileName.EndsWith(".html"))
            {
                htmlFileName += ".html";
            }

            var webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            var htmlText = webClient.DownloadString(url);

            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            StringReader sreader = new StringReader(htmlText);
            xmlDoc.Load(sreader);

            var mainContentNode = xmlDoc.SelectSingleNode("descendant::main_content");
            var mainContent = mainContentNode.InnerText;

            using (FileStream fs = File.Create(GetPathInDirectory(dir, htmlFileName), 1024))
            {
                var saveContent = new UTF8Encoding(true).GetBytes(mainContent);
                fs.Write(saveContent, 0, saveContent.Length);
            }

            //css
            var xmlNodeList = xmlDoc.SelectNodes("descendant::css");
            // Each resource element gives its relative local path as its first attribute and its
            // source URL as its second; attributes are read by position, not by name.
            foreach (XmlNode oneCssNode in xmlNodeList)
            {
                var local_path = oneCssNode.Attributes[0].Value;
                var url_path = oneCssNode.Attributes[1].Value;
                webClient.DownloadFile(url_path, GetPathInDirectory(dir, local_path));
            }

            //js
            xmlNodeList = xmlDoc.SelectNodes("descendant::js");
            foreach (XmlNode onejsNode in xmlNodeList)
            {
                var local_path = onejsNode.Attributes[0].Value;
                var url_path = onejsNode.Attributes[1].Value;
                webClient.DownloadFile(url_path, GetPathInDirectory(dir, local_path));
            }

            //png
            xmlNodeList = xmlDoc.SelectNodes("descendant::png");
            foreach (XmlNode oneFileNode in xmlNodeList)
            {
                var local_path = oneFileNode.Attributes[0].Value;
                var url_path = oneFileNode.Attributes[1].Value;
                webClient.DownloadFile(url_path, GetPathInDirectory(dir, local_path));
            }

            //mp3资源.
            xmlNodeList = xmlDoc.SelectNodes("descendant::mp3");
            foreach (XmlNode mp3Node in xmlNodeList)
            {
                var local_path = mp3Node.Attributes[0].Value;
                var url_path = mp3Node.Attributes[1].Value;
                webClient.DownloadFile(url_path, GetPathInDirectory(dir, local_path));
            }
            return Path.Combine(dir, htmlFileName);
        }

        /// <summary>
        /// Resolves relativePath against dir, using the current directory when dir is empty, and
        /// throws if the result leaves that folder. For dir C:\res\cat, "css\a.css" resolves to
        /// C:\res\cat\css\a.css and is returned, but "..\a.css" resolves to C:\res\a.css and
        /// throws.
        /// </summary>
        private static string GetPathInDirectory(string dir, string relativePath)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // The trailing separator stops a sibling such as C:\res\cat2 from passing as inside
            // C:\res\cat; the comparison ignores case.
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Resource path lies outside the target folder: " + relativePath);
            }
            return fullPath;
        }
    }
}
