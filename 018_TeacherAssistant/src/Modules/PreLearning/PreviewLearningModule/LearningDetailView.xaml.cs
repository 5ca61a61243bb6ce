/*
 * Hosts the CefGlue browser for a learning record's details and sizes its container. After a page
 * load, the width becomes the first measured width times App.Rate. After a display settings
 * change, it follows the main window width less 80.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;
using Microsoft.Win32;
using TeacherAssistant.Models.PreLearning;

namespace TeacherAssistant.Modules.PreLearning.PreviewLearningModule
{
    /// <summary>
    /// 学案详情 界面
    /// </summary>
    public partial class LearningDetailView : UserControl
    {
        /// <summary>
        /// Holds the first non-zero container size, captured once so later loads scale from it
        /// rather than from an already scaled width. For example, 800 with App.Rate 1.25 gives
        /// 1000.
        /// </summary>
        double baseHeight = 0;
        double baseWidth = 0;

        public LearningDetailView()
        {
            InitializeComponent();
            browser.LoadEnd += new LoadEndEventHandler(browser_LoadEnd);
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // SystemEvents is static and holds on to the handler. Removing it before adding keeps
            // exactly one subscription across repeated loads, and Unloaded drops it.
            Loaded += (s, args) =>
            {
                SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            };
            Unloaded += (s, args) => SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        void browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // The work goes through the Dispatcher so sizes are read and set on the UI thread.
            App.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    if (baseHeight == 0 || baseWidth == 0)
                    {
                        baseHeight = browserContainer.ActualHeight;
                        baseWidth = browserContainer.ActualWidth;
                    }

                    if (baseHeight != 0 && baseWidth != 0)
                        browserContainer.Width = baseWidth * App.Rate;
                })
                );
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    browserContainer.Width = App.Current.MainWindow.Width - 80;
                })
                );
        }
        
    }
}
