/*
 * Modal preview window that shows one guidance item in an embedded CefGlue browser, driven by
 * PreviewLearningVM. The constructor gives the id, type and browser to the view model and hooks
 * the browser load, display-settings and Loaded events; Loaded then asks the view model to query
 * the data. Each finished page load scales the browser container from its first measured size and,
 * if the browser still has no document, navigates to the view model's local HTML file. Closing
 * sends a behavior-tracking code chosen by type, unhooks those handlers and disposes the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.CoursewareEditor;
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreLearning;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// PreviewLearningView.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewLearningView : ShellWindow
    {

        /// <summary>
        /// Bound to the XAML through DataContext; it also receives the browser control in the
        /// constructor.
        /// </summary>
        private PreviewLearningVM vm;

        /// <summary>
        /// 导学Id
        /// </summary>
        private string guidanceId;

        /// <summary>
        /// 0：获取他人分享的导学 1：获取我的导学
        /// </summary>
        private string type;

        public string Type
        {
            get { return type; }
        }

        //基本高度
        double baseHeight = 0d;
        //基本宽度
        double baseWidth = 0d;

        /// <summary>
        /// 初始化控件
        /// </summary>
        public PreviewLearningView(string guidanceId, string type)
        {
            InitializeComponent();
            this.guidanceId = guidanceId;
            this.type = type;
            vm = new PreviewLearningVM();
            vm.guidanceId = guidanceId;
            vm.type = type;
            vm.Browser = browser;
            this.DataContext = vm;
            browser.LoadEnd += new Xilium.CefGlue.WPF.LoadEndEventHandler(browser_LoadEnd);  
            //监听显示设置，实时调整主窗体大小，以使浏览器控件正常显示
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Loaded += new System.Windows.RoutedEventHandler(PreviewLearningView_Loaded); 
        }

        /// <summary>
        /// 关闭WINDOW触发
        /// </summary>
        private void cc_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            #region 埋点

            // Only types "0" and "1" send a tracking code; any other value sends none.
            if (type == "0")
            {
                Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("KQDX-PC129");//KQDX-PC129 +查看他人分享的导学： 教学空间 - 我的资源 - 预览按钮 - 查看数
            }
            else if (type == "1")
            {
                Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("KQDX-PC165");//+查看自己分享的导学：教学空间 - 我的资源 - 共享资源（自己分享的）- 预览按钮  - 查看数
            }

            #endregion
            if (browser != null)
            {
                browser.LoadEnd -= new Xilium.CefGlue.WPF.LoadEndEventHandler(browser_LoadEnd);
                browser.Dispose();
            }
            // SystemEvents is static and keeps its subscribers alive, so this removal lets the
            // closed window be released; a new delegate over the same method and target matches
            // the one added.
            SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Loaded -= new System.Windows.RoutedEventHandler(PreviewLearningView_Loaded);
        }


        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops WPF from shifting the whole window when a touch
            // pan reaches the end of the scroll range.
            e.Handled = true;
        }

        void browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // The work goes through the application dispatcher so the layout sizes and browser
            // calls are made on the UI thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // The base size is taken only while either value is still zero; once both are
                    // set, every later load scales from the same base. For example, 800×600 with
                    // App.Rate 1.25 gives 1000×750 on each load instead of growing every time.
                    if (baseHeight == 0d || baseWidth == 0d)
                    {
                        baseHeight = this.browserContainer.ActualHeight;
                        baseWidth = this.browserContainer.ActualWidth;
                    }
                    if (baseHeight != 0d && baseWidth != 0d)
                    {
                        this.browserContainer.Width = baseWidth * App.Rate;
                        this.browserContainer.Height = baseHeight * App.Rate;
                    }
                    // Fallback for a load that ended without a document: navigates to the local
                    // HTML file, doing nothing if the path is empty or the file is missing.
                    if (!this.browser.Browser.HasDocument)
                    {
                        if (vm == null || string.IsNullOrEmpty(vm.localHtmlFile)) return;
                        if (System.IO.File.Exists(vm.localHtmlFile))
                        {
                            this.browser.NavigateTo(vm.localHtmlFile);
                        }
                    }
                }
                catch (Exception err)
                {
                    // Errors are only logged, so a failed resize or navigation leaves the window
                    // open and usable.
                    Log.Error(err);
                }
            }));
        }

        private void browserContainer_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Sends a move to (0,0) so the page no longer sees the pointer at its last position
            // inside the browser once it leaves the container.
            CefMouseEvent cefMouseEvent = new CefMouseEvent();
            cefMouseEvent.X = 0;
            cefMouseEvent.Y = 0;
            this.browser.Browser.GetHost().SendMouseMoveEvent(cefMouseEvent, false);
        }

        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // SystemEvents raises this on its own thread, so the width update is dispatched; the
            // container then takes the main window's width.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.browserContainer.Width = App.Current.MainWindow.Width;
            }));
        }

        private void PreviewLearningView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Data is requested only after the window has loaded, using the id and type given to
            // the constructor.
            vm.QueryData(this.guidanceId,this.type);
        }
    }
}
