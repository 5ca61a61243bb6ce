/*
 * Hosts a CEF browser page of exercises inside the list panel's custom content and binds the
 * control to a MyExerciseViewModel that shares the same browser. Checkbox, batch radio and
 * expander events from the list panel keep the view model's selection in step and call script
 * functions in the page. Load events either fall back to a local HTML file or scale the browser
 * container by App.Rate. Type and level filter changes update the view model and run QueryData
 * again. The Browser and BrowserContainer properties walk the panel's children on every access and
 * return null when the layout does not match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.Modules.OnlineTest;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls;
using Quanevel.Common.Utility;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;
using System.IO;

namespace TeacherAssistant.Modules.OnlineTest
{
    public partial class MyExerciseView : TUserControl
    {
        /// <summary>
        /// Container size captured at the first load end. Zero means not yet captured. Because the
        /// size is captured only once, repeated scaling does not compound.
        /// </summary>
        private double baseHeight = 0;
        private double baseWidth = 0;

        MyExerciseViewModel Model;
        public MyExerciseView()
        {
            this.InitializeComponent();
            Model = new MyExerciseViewModel();
            this.DataContext = Model;
            // The view model gets this same browser instance, which is also added to the shared
            // CefBrowserManager list.
            Model.Browser = this.Browser;
            CefBrowserManager.CefBrowsers.Add(Model.Browser);
            list.CheckBoxClickHandler += (s, o) =>
            {
                TCheckBox chk = s as TCheckBox;
                if (chk.IsChecked == true)
                {
                    // Select-all is refused when existing exercises plus the current list exceed
                    // 100. For example, 60 + 41 = 101 unchecks the box, while 60 + 40 = 100 is
                    // allowed. If Model.Model is null, the limit is not checked.
                    if (Model != null && Model.Model != null && Model.Model.ExerciseList.Count + Model.CurrentObjectList.Count > 100)
                    {
                        Msg.ShowInfo("检测中的习题数不能超过100个！");
                        chk.IsChecked = false;
                    }
                    else
                    {
                        // Clearing first makes SelectedItems hold exactly the current list, with
                        // nothing left over from earlier picks.
                        Model.SelectedItems.Clear();
                        foreach (var item in Model.CurrentObjectList)
                        {
                            Model.SelectedItems.Add(item);
                        }
                        this.Browser.ExecuteJavaScript("setAllCheckBox()", null, 0);
                    }
                }
                else
                {
                    this.Model.SelectedItems.Clear();
                    this.Browser.ExecuteJavaScript("clearAllCheckBox()", null, 0);
                }
            };

            // Collapsing always leaves selection mode in the page. Expanding restores it only
            // while the batch radio button is checked.
            this.list.ExpanderFittle.Expanded += ExpanderFittle_Expanded;
            this.list.ExpanderFittle.Collapsed += ExpanderFittle_Collapsed;

            list.RdoBatch.Checked += (s, o) =>
            {
                
                this.Browser.ExecuteJavaScript("SelectState()", null, 0);
            };

            list.RdoBatch.Unchecked += (s, o) =>
            {
                this.Browser.ExecuteJavaScript("noneSelectState()", null, 0);
            };
            Browser.LoadEnd += new LoadEndEventHandler(Browser_LoadEnd);
            Browser.LoadError += new LoadErrorEventHandler(Browser_LoadError);
            Browser.MouseLeftButtonDown += new MouseButtonEventHandler(Browser_MouseLeftButtonDown);
        }
        private void ExpanderFittle_Collapsed(object sender, RoutedEventArgs e)
        {
            Browser.ExecuteJavaScript("noneSelectState()", null, 0);
        }
        private void ExpanderFittle_Expanded(object sender, RoutedEventArgs e)
        {
            if (list.RdoBatch.IsChecked == true)
            {
                Browser.ExecuteJavaScript("SelectState()", null, 0);
                
            }
        }
        /// <summary>
        /// Clears the busy flag, then reloads from the local HTML file when it exists. Any
        /// exception in the handler is swallowed.
        /// </summary>
        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                if (Model != null)
                {
                    Model.IsBusy = false;
                }
                Logger.Log.Error("我的习题加载失败,准备重试...！");

                if (File.Exists(Model.localHtmlFile))
                {
                    Browser.NavigateTo(Model.localHtmlFile);
                }

            }
            catch { }
        }
        private void Browser_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is stored in main-window coordinates, not browser coordinates.
            Point p = e.GetPosition(App.Current.MainWindow);
            Model.Position = new Point(p.X, p.Y);


        }

        private void Browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // Marshals the work onto the WPF dispatcher because it reads and sets sizes on WPF
            // elements.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
                {

                    if (baseHeight == 0 || baseWidth == 0)
                    {
                        baseHeight = BrowserContainer.ActualHeight - 9;
                        baseWidth = BrowserContainer.ActualWidth;
                    }

                    // Reloads the local file only when data is present but the browser reports no
                    // document.
                    if (Model != null && Model.CurrentObjectList != null && Model.CurrentObjectList.Count > 0)
                    {
                        try
                        {
                            if (!Browser.Browser.HasDocument)
                            {
                                if (File.Exists(Model.localHtmlFile))
                                {
                                    Browser.NavigateTo(Model.localHtmlFile);
                                }
                            }
                        }
                        catch (Exception e1)
                        {
                            Logger.Log.Error(e1);
                        }
                    }
                    // For example, a base width of 800 with App.Rate 1.25 gives a width of 1000. A
                    // rate of 1 leaves the layout size untouched.
                    if (baseHeight != 0 && baseWidth != 0 && App.Rate != 1)
                    {
                        BrowserContainer.Width = baseWidth * App.Rate;
                        BrowserContainer.Height = baseHeight * App.Rate;
                    }
                }));
                
           
        }
        /// <summary>
        /// Resolves the browser as list.CustomContent (a Grid), then its first child Grid, then
        /// that Grid's first child. It returns null at any step whose type does not match.
        /// </summary>
        private WpfCefBrowser Browser
        {
            get
            {
                var panel = this.list;
                if (panel == null)
                    return null;
                var box = panel.CustomContent as Grid;
                if (box == null)
                    return null;
                if (box.Children.Count < 1) return null;
                var grid = box.Children[0] as Grid;
                if (grid == null)
                    return null;
                var element = grid.Children[0];
                if (element == null)
                    return null;
                return element as WpfCefBrowser;
            }
        }
        /// <summary>
        /// Follows the same path as Browser, stopping at the inner Grid that wraps the browser.
        /// </summary>
        private Grid BrowserContainer
        {
            get
            {
                var panel = this.list;
                if (panel == null)
                    return null;
                var box = panel.CustomContent as Grid;
                if (box == null)
                    return null;
                if (box.Children.Count < 1) return null;
                return box.Children[0] as Grid;
            }
        }
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The filter value comes from the selected ListBoxItem's Tag. QueryData runs only when
            // the value differs from the current one.
            string tag = ((ListBoxItem)((ListBox)sender).SelectedItem).Tag.ToString();
            if (Model != null && Model.Type != tag)
            {
                Model.Type = tag;
                Model.QueryData();
            }
        }

        private void Level_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The level Tag is converted to Int16 before the comparison, so the Tag must be
            // numeric.
            Int16 tag = Convert.ToInt16(((ListBoxItem)((ListBox)sender).SelectedItem).Tag);
            if (Model != null && Model.Level != tag)
            {
                Model.Level = tag;
                Model.QueryData();
            }
        }

        /// <summary>
        /// Sends a mouse move at (0,0) to the CEF host, so the page's pointer position does not
        /// stay at the point where the mouse left.
        /// </summary>
        private void browserContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            CefMouseEvent cefMouseEvent = new CefMouseEvent();
            cefMouseEvent.X = 0;
            cefMouseEvent.Y = 0;
            Browser.Browser.GetHost().SendMouseMoveEvent(cefMouseEvent, false);
        }
    }
}
