/*
 * Shows an exercise's analysis in an embedded Chromium browser, built either from the exercise's
 * own fields or from an analysis fetched from OnlineTestManager. The Exercise constructor renders
 * at once unless Favorite is "2". In that case the Loaded handler calls QueryData2, which stores
 * the result and calls ShowInBrowser2 from its completion callback. Both render methods fill a
 * text template from data\ExerciseRes\template, overwrite data\ExerciseRes\analysis.html and
 * navigate the browser to it. The window disposes its browser on close and can be dragged by its
 * title panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using System.IO;
using Quanevel.Common.Utility;
using System.Configuration;
using TeacherAssistant.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
using Quanevel.Common.Model;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;
using System.Windows.Controls.Primitives;
using Quanevel.Common.Controls;
using Quanevel.Common.Network;
using System.IO;
using Quanevel.Common.Utility;
using System.Drawing.Imaging;
using System.Configuration;
using TeacherAssistant.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
using Quanevel.Common.Model;
using Microsoft.Win32;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// AnalysisWin3.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisWin3 : TWindow
    {
        /// <summary>
        /// Set by QueryData2's completion callback and read only by ShowInBrowser2.
        /// </summary>
        private Analysis analysis;
        /// <summary>
        /// Set by the Exercise constructor and read by the Loaded handler, so the window must be
        /// built through that constructor before it is shown.
        /// </summary>
        private Exercise myExercise;


        public AnalysisWin3() : base()
        {
            InitializeComponent();
            this.Loaded += AnalysisWin3_Loaded;
        }

        /// <summary>
        /// Favourite exercises are fetched once the window has loaded; all others were already
        /// rendered by the constructor.
        /// </summary>
        private void AnalysisWin3_Loaded(object sender, RoutedEventArgs e)
        {
            if (myExercise.Favorite == "2") //如果已收藏，动态获取解析
            {
                this.QueryData2(myExercise);
            }
        }

        public AnalysisWin3(Exercise exe) : this()
        {
            this.myExercise = exe;
            if (myExercise.Favorite != "2") //收藏者自己上传的
            {
                this.ShowInBrowser(myExercise);
            }
        }

        /// <summary>
        /// Stores the analysis and renders it in the completion callback, and only when there is no
        /// error. On failure it logs a warning and the browser shows nothing new.
        /// </summary>
        public void QueryData2(Exercise exe)
        {
            AsyncHelperEx.DoAsyncWithBusy<Analysis>(
                () =>
                {
                    return OnlineTestManager.Instance.GetQuesAnaly(exe.QuestionId);
                },
                e =>
                {
                    if (e.Error != null)
                    {
                        Logger.Log.Warn("获取习题解析失败！", e.Error);
                        return;
                    }
                    else
                    {
                        this.analysis = e.Result;
                        this.ShowInBrowser2(exe);
                    }
                }, null, null);
        }

        /// <summary>
        /// Fills the template from the fetched analysis; QuesAnswer is inserted as it is, with no
        /// gap splitting. If analysis is null, only the domain, title and options are filled. The
        /// analysis row uses display block.
        /// </summary>
        private void ShowInBrowser2(Exercise exercise)
        {
            try
            {
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string templatePath = Path.Combine(baseDirectory, "data\\ExerciseRes\\template\\");
                string html = File.ReadAllText(templatePath + "analysis_template.txt");

                html = html.Replace("$EDUDOMAIN$", ConfigurationManager.AppSettings["EDUDomain"]);
                html = html.Replace("$TITLE$", exercise.Title);
                string options = "";
                if (exercise.Options != null)
                {
                    foreach (ChoiceItem item in exercise.Options)
                    {
                        if (item != null)
                        {
                            options += "<li>" + item.Number + ". " + item.Content + "</li>"; ;
                        }
                    }
                }
                html = html.Replace("$OPTION_LIST$", options);
                string point;
                if (this.analysis != null)
                {
                    point = "";
                    if (this.analysis.PointList != null)
                    {
                        foreach (TeacherAssistant.Models.OnlineTest.QuesPoint qPoint in this.analysis.PointList)
                        {
                            // Point names are joined with full-width semicolons and the trailing
                            // one is trimmed; for example, A and B give A；B.
                            point = point + qPoint.PointName + "；";
                        }

                    }
                    point = point.TrimEnd('；');
                    html = html.Replace("$POINT$", point);
                    html = html.Replace("$SPECIAL$", this.analysis.Topic);
                    html = html.Replace("$ANALYSIS$", this.analysis.Content);
                    html = html.Replace("$EXPLAIN$", this.analysis.Answer);
                    html = html.Replace("$ANSWER$", this.analysis.QuesAnswer);
                    html = html.Replace("$COMMENT$", this.analysis.QuesComment);
                    html = html.Replace("$CLASSIC_VISIBILITY$", "none");
                    html = html.Replace("$ANALYSIS_VISIBILITY$", string.IsNullOrEmpty(this.analysis.Content) ? "none" : "block");
                }
                string strFile = Path.Combine(baseDirectory, "data\\ExerciseRes\\", "analysis.html");
                try
                {
                    FileStream fs = File.OpenWrite(strFile);                          //为写而打开文件
                    // OpenWrite keeps old bytes, so the length is reset before writing.
                    fs.SetLength(0);
                    StreamWriter Sw = new StreamWriter(fs);
                    Sw.WriteLine(html);
                    Sw.Close();
                    fs.Close();

                }
                catch (Exception ex)
                {
                    Logger.Log.Error("IO异常", ex);//日志记录                    
                    // On a write failure it returns without navigating, so the previous page
                    // stays.
                    return;
                }
                this.Browser.NavigateTo("file:///" + strFile);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("个人记录习题解析（精品）界面展示出错", ex);//日志记录                    
            }
        }

        /// <summary>
        /// Renders from the exercise alone. The answer text comes from exe.GetShowAnswer, and
        /// point, topic, explanation and comment are left empty. It returns early with an error log
        /// if the browser reference is null.
        /// </summary>
        private void ShowInBrowser(Exercise exe)
        {
            try
            {
                if (this.Browser == null)
                {
                    Logger.Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string templatePath = Path.Combine(baseDirectory, "data\\ExerciseRes\\template\\");
                string html = File.ReadAllText(templatePath + "analysis_template.txt");
                
                html = html.Replace("$EDUDOMAIN$", ConfigurationManager.AppSettings["EDUDomain"]);
                html = html.Replace("$TITLE$", exe.Title);
                string options = "";
                if (exe.Options != null)
                {
                    foreach (ChoiceItem item in exe.Options)
                    {
                        if (item != null)
                        {
                            options += "<li>" + item.Number + ". " + item.Content+"</li>"; ;
                        }
                    }
                }
                html = html.Replace("$OPTION_LIST$", options);
                    html = html.Replace("$POINT$", "");
                html = html.Replace("$SPECIAL$", "");
                html = html.Replace("$ANALYSIS$", exe.Analysis);
                html = html.Replace("$EXPLAIN$", "");
                html = html.Replace("$ANSWER$", exe.GetShowAnswer());
                html = html.Replace("$COMMENT$", "");
                html = html.Replace("$CLASSIC_VISIBILITY$", "none");
                html = html.Replace("$ANALYSIS_VISIBILITY$", string.IsNullOrEmpty(exe.Analysis)? "none" : "block");
                string strFile = Path.Combine(baseDirectory, "data\\ExerciseRes\\", "analysis.html");
                try
                {
                    FileStream fs = File.OpenWrite(strFile);                          //为写而打开文件
                    fs.SetLength(0);
                    StreamWriter Sw = new StreamWriter(fs);
                    Sw.WriteLine(html);
                    Sw.Close();
                    fs.Close();

                }
                catch (Exception ex)
                {
                    Logger.Log.Error("IO异常", ex);//日志记录                    
                    return;
                }          
                this.Browser.NavigateTo("file:///" + strFile);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("个人记录习题解析（非精品）界面展示出错", ex);//日志记录                    
            }
        }

        /// <summary>
        /// Disposes the browser when the window closes.
        /// </summary>
        private void TWindow_Closed(object sender, EventArgs e)
        {
            this.Browser.Dispose();
        }

        /// <summary>
        /// Runs the base handling first, then DragMove, so the window moves while the left button
        /// is held on the title panel.
        /// </summary>
        protected override void TitlePanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.TitlePanel_MouseLeftButtonDown(sender, e);
            this.DragMove();
        }
    }
}
