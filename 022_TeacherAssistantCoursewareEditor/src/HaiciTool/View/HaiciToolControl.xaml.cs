/*
 * Hosts a browser panel for a dictionary lookup tool and wires its events to a view model. The
 * constructor publishes the browser in a static field, subscribes to load events and navigates to
 * a fixed start address. Load end passes the current URL to the view model to switch the quote
 * button, load start hides the loading tip, and load error shows the network tip. The handlers
 * reach the view model through hcvm, which LoadVM creates once and sets as DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.HaiciTool.ViewModel;
using TeacherAssistant.CoursewareEditor.PageManager;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View
{
    /// <summary>
    /// HaiciToolControl.xaml 的交互逻辑
    /// </summary>
    public partial class HaiciToolControl : UserControl
    {
        /// <summary>
        /// Overwritten by each constructor, so it refers to the most recently created instance's
        /// browser.
        /// </summary>
        public static Xilium.CefGlue.WPF.WpfCefBrowser theBrowser;
        /// <summary>
        /// 辞海控件的init文件url
        /// </summary>
        public string Url
        {
            get
            {
                string url = "";
                try
                {
                    // Unlike the item control, the full URL is returned without decoding or
                    // trimming.
                    string currUrl = browser.Browser.GetMainFrame().Url;
                    url = currUrl;
                }
                catch (Exception e)
                {
                    Logger.Log.Error(e);
                    url = "";
                }
                return url;
            }
        }

        /// <summary>
        /// 辞海控件的初始url
        /// </summary>
        public string HaiciBaseUrl
        {
            get { return "http://api.dict.cn/partners/zaldara.php?q=&format=html"; }
        }

        public HaiciToolControl()
        {
            InitializeComponent();
            theBrowser = browser;
            browser.LoadEnd += (s, e) =>
                {
                    hcvm.QutoButtonUsageSwitch(this.Url);
                };
            browser.LoadStart += (s, e) => hcvm.LoadingTipVisible = Visibility.Collapsed;
            browser.LoadError += (s, e) => hcvm.NetStateTipsVisible = Visibility.Visible;
            browser.NavigateTo(HaiciBaseUrl);
        }

        public HaiciToolViewModel hcvm;
        public void LoadVM(Courseware Course)
        {
            // Only the first call creates the view model; a later call with another course changes
            // nothing.
            if (hcvm == null)
            {
                hcvm = new HaiciToolViewModel(Course);
                // Gives the view model a reference back to this control.
                hcvm.htc = this;
                DataContext = hcvm;
            }
        }
        /// <summary>
        /// Relies on LoadVM having set DataContext, and passes null as the command parameter.
        /// </summary>
        public void RefreshRetryExecute()
        {
            (DataContext as HaiciToolViewModel).RefreshRetryExecute(null);
        }
    }
}
