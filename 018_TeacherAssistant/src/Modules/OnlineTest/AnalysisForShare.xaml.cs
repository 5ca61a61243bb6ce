/*
 * Shows the analysis of one exercise in an embedded CEF browser. The constructor creates the view
 * model, fills an HTML template with the exercise's title, options, analysis and answer, writes
 * the result to a local file and navigates the browser to it. It then passes the chapter, question
 * and business type to the correction control. When a page finishes loading, the browser container
 * is scaled by App.Rate. When the display settings change, its width follows the main window.
 * Closing the window detaches both event handlers and disposes the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Configuration;
using TeacherAssistant.Models.OnlineTest;
using Quanevel.Common.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.OnlineTest.Controls;
using System.IO;
using Xilium.CefGlue.WPF;
using Quanevel.Common.Utility;
using Microsoft.Win32;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// AnalysisForShare.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisForShare : ShellWindow
    {
        public AnalysisForShareViewModel model;


        public AnalysisForShare(Exercise exe, TeachingChapter tc)
        {
            InitializeComponent();
            model = new AnalysisForShareViewModel(exe);
            DataContext = model;
            ShowInBrowser(exe);
            // The correction control gets the chapter, the question id and the business type that
            // the view model derived from the exercise.
            correction.CurrentChapter = tc;
            correction.QuestionId = exe.QuestionId;
            correction.BusinessType = model.BusinessType;
            Browser.LoadEnd += Browser_LoadEnd;
            // SystemEvents is static, so this subscription holds the window until
            // ShellWindow_Closed removes it.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Unscaled container size, captured on the first load that reports a non-zero size and
        /// reused afterwards, so scaling is never applied on top of an already scaled size.
        /// </summary>
        double baseHeight = 0;
        double baseWidth = 0;

        private void Browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // Marshalled to the UI dispatcher because the handler sets sizes on a WPF element.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (baseHeight == 0 || baseWidth == 0)
                {
                    baseHeight = BrowserContainer.ActualHeight;
                    baseWidth = BrowserContainer.ActualWidth;
                }
                // Example: a base size of 800x600 with App.Rate 1.25 becomes 1000x750; if the
                // container had not been measured yet, the size stays unchanged.
                if (baseHeight != 0 && baseWidth != 0)
                {
                    BrowserContainer.Width = baseWidth * App.Rate;
                    BrowserContainer.Height = baseHeight * App.Rate;
                }
            }));
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only the width is recalculated, as the main window width minus a fixed 370; the
                // height keeps its last value.
                BrowserContainer.Width = App.Current.MainWindow.Width - 370;
            }));
        }

        /// <summary>
        /// CEF浏览器展示数据
        /// </summary>
        private void ShowInBrowser(Exercise exe)
        {
           try
           {
               if (Browser == null)
               {
                   Logger.Log.Error("CefBrowser的引用竟然是null。。");
                   return;
               }
               string basePath = AppDomain.CurrentDomain.BaseDirectory;
               string path = System.IO.Path.Combine(basePath, @"data\ExerciseTemplate\template\");
               // Each Replace below swaps every occurrence of a literal $NAME$ placeholder in the
               // template text.
               var Temp = File.ReadAllText(path + @"analysis_template.txt");

               Temp = Temp.Replace("$EDUDOMAIN$", ConfigurationManager.AppSettings["EDUDomain"]);
               Temp = Temp.Replace("$TITLE$", exe.Title);
               var optionHtml = "";
               if (exe.Options != null)
               {
                   //optionHtml已HTML格式输出试题选项
                   foreach (var item in exe.Options)
                   {
                       // Null options are skipped; an option with Number "A" and Content "x"
                       // becomes "<li>A. x</li>".
                       if (item != null)
                           optionHtml += "<li>" + item.Number + ". " + item.Content + "</li>";
                   }
               }
               Temp = Temp.Replace("$OPTION_LIST$", optionHtml);
               Temp = Temp.Replace("$POINT$", "");//知识点从后台返回的的数据中还是没有找到这个来源
               Temp = Temp.Replace("$SPECIAL$", "");//专家评签的也没有找到来源
               Temp = Temp.Replace("$ANALYSIS$", exe.Analysis);
               Temp = Temp.Replace("$EXPLAIN$", ""); // 解释，异同比较时会含有
               if (exe.HasOptions)
               {
                   Temp = Temp.Replace("$ANSWER$", exe.Answer);
               }
               else
               {
                   // "@@" separates the blanks, and "##" separates the accepted answers for one
                   // blank, which are joined with "或". Example: "3##three@@5" gives <p
                   // class="gap">3或three</p><p class="gap">5</p>. Empty pieces are dropped, and a
                   // null Answer ends in the outer catch.
                   string ans = "";
                   var str = exe.Answer.Split(new String[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);//str是答案的数组
                   for (int i = 1; i <= str.Length; i++)
                   {
                       //一小空的可选答案肯定是str[i-1]
                       string onlyone = string.Empty;
                       var items = str[i - 1].Split(new String[] { "##" }, StringSplitOptions.RemoveEmptyEntries);
                       for (int j = 0; j < items.Length; j++)
                       {
                           onlyone += items[j];
                           if (j < items.Length - 1)
                               onlyone += "或";
                       }
                       ans += "<p class=\"gap\">" + onlyone + "</p>";
                   }
                   Temp = Temp.Replace("$ANSWER$", ans);
               }

               Temp = Temp.Replace("$COMMENT$", "");//评语和在涉及到的类里没有找到
               Temp = Temp.Replace("$CLASSIC_VISIBILITY$", "none");
               // The analysis row is hidden when the exercise has no analysis text.
               Temp = Temp.Replace("$ANALYSIS_VISIBILITY$", string.IsNullOrEmpty(exe.Analysis) ? "none" : "table-row");
               Temp = Temp.Replace("$SCALE_RATE$", App.Rate.ToString());
               // The same output file is rewritten every time this window is opened.
               string filePath = System.IO.Path.Combine(basePath, @"data\ExerciseTemplate\", "analysisForShare.html");
               try
               {
                   // OpenWrite does not truncate an existing file, so SetLength(0) is needed to
                   // stop a shorter page from keeping the tail of the previous one.
                   FileStream fs = File.OpenWrite(filePath);//打开文件
                   fs.SetLength(0);//清空文件中的原始数据
                   StreamWriter sw = new StreamWriter(fs);
                   sw.WriteLine(Temp);
                   sw.Close();
                   fs.Close();
               }
               catch (Exception ex)
               {
                   // On a write failure the method returns without navigating.
                   Logger.Log.Error("IO异常", ex);
                   return;
               }
               Browser.NavigateTo("file:///" + filePath);
           }
            catch(Exception ex)
           {
               Logger.Log.Error("我的习题（非精品）、共享习题列表解析界面展示出错",ex);
           }
        }

        private void ShellWindow_Closed(object sender, EventArgs e)
        {
            // Removing the static DisplaySettingsChanged handler here releases the window; the
            // browser is disposed last, after its LoadEnd handler is detached.
            Browser.LoadEnd -= Browser_LoadEnd;
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            Browser.Dispose();
        }

        ///禁止ScorllViewer滚动到边界继续滚动
        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void Collect_Click(object sender, RoutedEventArgs e)
        {
            // Passes the current value of the score control to the view model.
            model.Collect(score.Score);
        }

        private void Correction_Click(object sender, RoutedEventArgs e)
        {
            // Copies the window's own Visibility, which shows the correction control while the
            // window is visible.
            correction.Visibility = this.Visibility;
        }
    }
}
