/*
 * Exercise editor window that hosts a CEF browser showing a local HTML editing page, with an
 * AddExerciseViewModel2 as its data context. CommonInit wires up the model, registers an XHR agent
 * for messages from the page and navigates to addExercise.html. When loading ends, the browser
 * area is scaled by App.Rate. For an existing exercise, the exercise is then flattened once per
 * window into a query-string payload and passed to the page's editQuestion function. Save asks the
 * page to run saveDataToLocal(); DoSaveWork, assigned to the model's OnExerciseChanged, checks
 * Model.Exercise and either shows a tip or closes with DialogResult true. GenerateHtmlPage
 * separately writes an edit page from per-type templates.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Models.OnlineTest;
using Xilium.CefGlue.WPF;
using Quanevel.Common.Utility.Logger;
using System.Web;
using Quanevel.Common.Utility;
using Newtonsoft.Json;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 组卷具体细化：选择题、是非题页面
    /// </summary>
    public partial class AddExercise2 : ShellWindow
    {

        /// <summary>
        /// 窗体的ViewModel
        /// </summary>
        public AddExerciseViewModel2 Model { get; private set; }

        /// <summary>
        /// Receives messages posted by the page; it is created in InitCefXhrAgent and held for the
        /// window's lifetime, and its OnDataChanged callback reads its own Data.
        /// </summary>
        private CefXHRAgent _cefXhrAgent4Alert = null;

        /// <summary>
        /// 是否新建（没有提供待编辑项）
        /// </summary>
        public bool IsNew {
            get
            {
                // Read only by MainContent_LoadEnd on the first completed load, so changing it
                // after that has no effect on the page.
                return _isNew;
            }
            set 
            {
                _isNew = value;
            }
        }

        /// <summary>
        /// Stays true for the parameterless constructor; the editing constructor clears it.
        /// </summary>
        private bool _isNew = true;

        /// <summary>
        /// Set on the first LoadEnd. Later LoadEnd calls still resize the browser but skip enabling
        /// save and sending the edit payload.
        /// </summary>
        private bool _isPageReady = false;

        /// <summary>
        /// Exercise being edited; it is null when creating and is read only when _isNew is false.
        /// </summary>
        private Exercise _exercise = null;

        /// <summary>
        /// Browser size measured on the first load and used as the base for scaling; 0 means it has
        /// not been measured yet.
        /// </summary>
        private double basicHeight = default(double); //默认窗体打开为主屏幕，
        private double basicWidth = default(double);

       
        /// <summary>
        /// 实例化控件
        /// </summary>
        /// <param name="ex">待编辑的习题项</param>
        public AddExercise2(Exercise ex)
        {
            // Both fields are set before CommonInit because navigation starts there and LoadEnd
            // reads them.
            _isNew = false;
            _exercise = ex;
            CommonInit();            
        }

        public AddExercise2()
        {
            CommonInit();
        }

        #region 构造方法公共

        /// <summary>
        /// 构造方法的公共初始化
        /// </summary>
        private void CommonInit()
        {
            InitializeComponent();
            // The model gets a back-reference to this window and becomes the data context for the
            // XAML bindings.
            this.Model = new AddExerciseViewModel2();
            this.Model.AddExerciseWindow = this;
            this.DataContext = Model;

            // The agent is set up before navigation, so messages from the page have a receiver
            // from the start.
            this.InitCefXhrAgent();
            
            //面向ViewModel的编程变成MVVM架构：命令绑定
            this.Model.OnExerciseChanged = DoSaveWork;

            //设置组卷编辑的页面地址
            string url = "file:///" + System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data\\ExerciseRes", "addExercise.html");
            //初始化组卷编辑页面
            MainContent.LoadEnd += new LoadEndEventHandler(MainContent_LoadEnd);
            // LoadEnd is hooked and the popup window class is set before NavigateTo, so both apply
            // to this first load.
            MainContent.PopupWindowClass = typeof(CkeFormulaWindow);
            MainContent.NavigateTo(url);
        }

        #endregion

        private string GenerateHtmlPage(Exercise exercise)
        {
            // A null exercise is logged and yields null instead of a path.
            if (exercise == null)
            {
                Log.Error("GenerateHtmlPage(Exercise exercise)中exercise=null");
                return null;
            }
            string tempHtmlPath = null;
            string htmlModelContent = null;
            string resDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data\\ExerciseRes");
            // Any earlier edtExercise.html is deleted first. For a type other than 0 to 3 nothing
            // is written afterwards, yet the path is still returned.
            tempHtmlPath = System.IO.Path.Combine(resDir, "edtExercise.html");
            //每次生成之前先删除原来的html
            if (System.IO.File.Exists(tempHtmlPath))
            {
                System.IO.File.Delete(tempHtmlPath);
            }
            int type = exercise.QuestionType;
            // Generated rows start at option 3, so counts of 2 or less, and -1 for missing
            // options, just empty the placeholder.
            int choiceCount = exercise.Options == null ? -1 : exercise.Options.Count;
            //生成编辑习题的页面
            if (type == 0)
            {
                htmlModelContent = System.IO.File.ReadAllText(System.IO.Path.Combine(resDir, "template\\edt_single_choice_template.txt"));
                //生成选项html
                if (choiceCount <= 2)
                {
                    htmlModelContent = htmlModelContent.Replace("$SINGLE_OPTION_IN_EDIT$", "");
                }
                else
                {
                    string sOpt1 = "<tr><td class=\"col1\"><div class=\"editArea\"> <div class=\"maskCommon optionMaskSize\" id=\"singleChoice";
                    string sOpt2 = "Mask\"><img src=\"images/wait.gif\" /></div> <div id=\"singleChoice";
                    string sOpt3 = "\" contenteditable=\"true\" class=\"single_opt\" onpaste=\"return false;\"></div>  </div></td><td class=\"col2 type1\" attr=\"v2{pvalue}\"><label><input type=\"radio\" name=\"r3\" attr=\"v2{pvalue}\"/><span>选项";
                    string sOpt4 = "</span></label></td><td class=\"col3\"><i class=\"icons i6\" name=\"delete\"></i></td></tr>";
                    string sOpts = "";
                    // Builds one row for each option from the third on. With 4 options, i runs
                    // over 3 and 4, giving ids singleChoice3 and singleChoice4, each with a Mask
                    // twin, and labels C and D from character codes 67 and 68; {pvalue} is
                    // replaced by the zero-based indexes 2 and 3.
                    for (int i = 3; i <= choiceCount; i++)
                    {
                        sOpts = sOpts + sOpt1 + i + sOpt2 + i + sOpt3.Replace("{pvalue}", (i-1).ToString()) + Convert.ToChar(67 + (i - 3)) + sOpt4;
                    }
                    htmlModelContent = htmlModelContent.Replace("$SINGLE_OPTION_IN_EDIT$", sOpts);
                }
                System.IO.File.WriteAllText(tempHtmlPath, htmlModelContent, Encoding.UTF8);
            }
            if (type == 1)
            {
                htmlModelContent = System.IO.File.ReadAllText(System.IO.Path.Combine(resDir, "template\\edt_multi_choice_template.txt"));
                //生成选项html
                if (choiceCount <= 2)
                {
                    htmlModelContent = htmlModelContent.Replace("$MULTI_OPTION_IN_EDIT$", "");
                }
                else
                {
                    string sOpt1 = "<tr><td class=\"col1\"><div class=\"editArea\"><div class=\"maskCommon optionMaskSize\" id=\"multiChoice";
                    string sOpt2 = "Mask\"><img src=\"images/wait.gif\" /></div><div id=\"multiChoice";
                    string sOpt3 = "\" contenteditable=\"true\" class=\"multi_opt\" onpaste=\"return false;\"></div> </div></td><td class=\"col2\"><label><input type=\"checkbox\" class=\"ck1\" /><span>选项";
                    string sOpt4 = "</span></label></td><td class=\"col3\"><i class=\"icons i6\" name=\"delete\"></i></td></tr>";
                    string sOpts = "";
                    for (int i = 3; i <= choiceCount; i++)
                    {
                        // Builds the same rows as the single-choice case, but with checkbox inputs
                        // and no {pvalue} attribute.
                        sOpts = sOpts + sOpt1 + i + sOpt2 + i + sOpt3 + Convert.ToChar(67 + (i - 3))  + sOpt4;
                    }
                    htmlModelContent = htmlModelContent.Replace("$MULTI_OPTION_IN_EDIT$", sOpts);
                }
                System.IO.File.WriteAllText(tempHtmlPath, htmlModelContent, Encoding.UTF8);
            }

            if (type == 2)
            {
                // Types 2 and 3 copy their template unchanged.
                htmlModelContent = System.IO.File.ReadAllText(System.IO.Path.Combine(resDir, "template\\edt_tof_template.txt"));
                System.IO.File.WriteAllText(tempHtmlPath, htmlModelContent, Encoding.UTF8);
            }

            if (type == 3)
            {
                htmlModelContent = System.IO.File.ReadAllText(System.IO.Path.Combine(resDir, "template\\edt_blank_template.html"));
                System.IO.File.WriteAllText(tempHtmlPath, htmlModelContent, Encoding.UTF8);
            }
            return tempHtmlPath;
        }

        #region CEF事件处理

     
        double defaultHeight = 504;//因为窗口的高度没有保存到本地，导致每次load页面的时候都会重新配置一遍高度，所以重新制定个窗体的初始宽度和高度。
        double defaultWidth = 980;
        /// <summary>
        /// 刚开始时Browser.IsDisposed为true，当LoadEnd的时候为false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MainContent_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // The work is posted to the application dispatcher, so the window and browser host are
            // touched on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The base size is captured once, at the first load, so repeated loads scale from
                // the same base rather than from an already scaled size.
                if (basicHeight == default(double) || basicWidth == default(double))
                {
                    basicWidth = this.MainContent.ActualWidth;
                    basicHeight = this.MainContent.ActualHeight;
                }

                if (App.Rate != 1 )
                {
                    // If the browser had no measured size yet, the fixed 980 x 504 defaults are
                    // scaled instead: at a Rate of 1.25 the container becomes 1225 x 630.
                    if (basicHeight > 0 && basicWidth > 0)
                    {
                        this.BrowserContainer.Width = basicWidth * App.Rate;
                        this.BrowserContainer.Height = basicHeight * App.Rate;
                    }
                    else
                    {
                        this.BrowserContainer.Width = defaultWidth * App.Rate;
                        this.BrowserContainer.Height = defaultHeight * App.Rate;
                    }

                    this.MainContent.Browser.GetHost().SetZoomLevel(App.Rate);

                }

                if (_isPageReady)
                {
                    return;
                }

                _isPageReady = true;
                // Saving is enabled only once the page has finished loading.
                this.Model.CanSave = true;

                //编辑的时候要生成组卷特有格式的问题字符串
                if (!_isNew)
                {
                    try
                    {
                        StringBuilder sb = new StringBuilder();
                        //对标题进行处理
                        string title = this.Model.ReplaceBackSlantInText(_exercise.Title);
                        string analyses = this.Model.ReplaceBackSlantInText(_exercise.Analysis);
                        string strChoice = null;
                        string strShow = "";
                        // The payload reads like a query string, for example
                        // quesType=0&quesLevel=1&quesTitle=...&quesAnalysis=..., followed by
                        // either choice data or &answerList= for exercises without options.
                        sb.Append("quesType=").Append(_exercise.QuestionType).Append("&quesLevel=").Append(_exercise.Level).Append("&quesTitle=").Append(title).Append("&quesAnalysis=").Append(analyses);
                        //是否为选择题或是非题
                        if (_exercise.HasOptions == true)
                        {
                            sb.Append("&quesChoices=");
                            string answer = "";
                            // Choice questions list every option followed by @CHOICE@ and collect
                            // the zero-based indexes of the right options: with options 0 and 2
                            // right, answer becomes "0,2" once the trailing comma is cut.
                            if (_exercise.QuestionType != QuestionType.判断题)
                            {//选择题
                                for (int i = 0; i < _exercise.Options.Count; i++)
                                {
                                    strChoice = this.Model.ReplaceBackSlantInText(_exercise.Options[i].Content);
                                    // Apostrophes in options become &#39; here, and any left
                                    // anywhere in the payload become @APOS@ below. This is needed
                                    // because the payload sits inside a single-quoted JavaScript
                                    // literal.
                                    strChoice = strChoice.Replace("'", "&#39;");
                                    sb.Append(strChoice).Append("@CHOICE@");
                                    if (_exercise.Options[i].IsRight)
                                    {
                                        answer = answer + i.ToString() + ",";
                                    }
                                }
                                //去掉最后面的逗号
                                if (answer.EndsWith(","))
                                {
                                    answer = answer.Substring(0, answer.Length - 1);
                                }
                            }
                            else
                            {//是非题
                                // A true/false answer of A (any case, surrounding spaces ignored)
                                // maps to 0, and anything else maps to 1; a null Answer throws and
                                // ends in the catch below.
                                if (_exercise.Answer.Trim().ToUpper().Equals("A"))
                                {
                                    answer = "0";
                                }
                                else
                                {
                                    answer = "1";
                                }
                            }
                            sb.Append("&quesAnswer=").Append(answer);
                            //去掉回车键
                            strShow = sb.ToString();
                            // Line breaks are removed from the whole payload because it is placed
                            // inside a single-quoted JavaScript literal, where a raw newline is a
                            // syntax error.
                            while (strShow.IndexOf("\n") >= 0)
                            {
                                strShow = strShow.Replace("\n","");
                            }
                        }
                        else
                        {
                            sb.Append("&answerList=").Append(_exercise.Answer);
                            strShow = sb.ToString().Replace("\n", "");
                        }
                        strShow = strShow.Replace("'", "@APOS@");
                        MainContent.ExecuteJavaScript("editQuestion('" + strShow + "')");

                    }
                    catch (Exception ex)
                    {
                        // Any exception while building or sending the payload is logged, and the
                        // page keeps whatever it loaded.
                        Log.Error("编辑习题时出错，习题可能为空！");
                        Log.Error(ex);
                    }
                }
            }));
        }
        #endregion

        #region 窗体级事件处理

        #region 窗体级命令event(Command),新版本把之前的binding Command的方式换成了event(Command)方式

        /// <summary>
        /// 保存习题操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // When offline, nothing is sent to the page. DoSaveWork is the handler assigned to
            // Model.OnExerciseChanged in CommonInit.
            if (App.IsOnline)
            {
                MainContent.ExecuteJavaScript("saveDataToLocal()");
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        #endregion

        /// <summary>
        /// 处理数据保存过程 将数据回调给上层，关闭
        /// </summary>
        private void DoSaveWork()
        {
            // Checks run in a fixed order: title, title length, then either each option's content
            // and length plus at least one right option, or, for exercises without options, the
            // blank count and answer, and finally the analysis length. The first failure sets
            // TipContent, shows the tip and returns with the window still open.
            bool bEmpty = false;
            string preText,tempText;

            // Markup that renders as nothing is stripped before the emptiness test, so a title of
            // "<p>&nbsp;</p>" counts as empty.
            string[] arrText = new string [6]{"&nbsp;","<br/>","<br />","\n","<p>","</p>"};
            if (this.Model.Exercise == null)
            {
                bEmpty = true;

            }else if (string.IsNullOrEmpty(this.Model.Exercise.Title) )
            {
                bEmpty = true;
            }
            else
            {

                tempText = this.Model.Exercise.Title.Trim();
                if (string.IsNullOrEmpty(tempText))
                {
                    bEmpty = true;
                }
                else
                {

                    // Only these exact forms are removed, so a tag with attributes such as <p
                    // class=...> survives and the title counts as not empty.
                    foreach (string p in arrText)
                    {
                        preText = p;
                        tempText = tempText.Replace(preText, "");
                    }

                    if (string.IsNullOrEmpty(tempText.Trim())) bEmpty = true;

                }
            }

            if (bEmpty)
            {
                this.Model.TipContent = "题目不能为空！";
                this.Model.IsTipShow = true;
                return;
            }

            // Length limits use the model's pure-text lengths, not the length of the Title markup.
            if (this.Model.Exercise.TitleLengthInPureTxt > 2000)
            {
                this.Model.TipContent = "题目长度过长！题目长度应不大于2000个字符。";
                this.Model.IsTipShow = true;
                return;
            }

            if (this.Model.Exercise.Options != null)
            {
                //conntent长度检查和选项是否为空检查
                foreach (ChoiceItem ci in this.Model.Exercise.Options)
                {
                    // bEmpty is reset for each option. Unlike the title, an option's content is
                    // stripped first and only trimmed at the emptiness test.
                    bEmpty = false;
                    if (string.IsNullOrEmpty(ci.Content))
                    {
                        bEmpty = true;
                    }
                    else
                    {
                        tempText = ci.Content;
                        foreach (string p in arrText)
                        {
                            preText = p;
                            tempText = tempText.Replace(preText, "");
                        }

                        if (string.IsNullOrEmpty(tempText.Trim())) bEmpty = true;
                    }
                    if (bEmpty)
                    {
                        this.Model.TipContent = "选项不能为空！";
                        this.Model.IsTipShow = true;
                        return;
                    }
                    if (ci.ContentLengthInPureTxt > 500)
                    {
                        this.Model.TipContent = "选项长度过长！选项长度应不大于500个字符。";
                        this.Model.IsTipShow = true;
                        return;
                    }
                }

                //检查是否有正确选项
                if (!(this.Model.Exercise.Options.Any(r => r.IsRight)))
                {
                    this.Model.TipContent = "请选择正确答案！";
                    this.Model.IsTipShow = true;
                    return;
                }
            }
            else
            {//填空题的检查

                //必须有一个空
                if (this.Model.Exercise.BlankNum <= 0)
                {
                    this.Model.TipContent = "请至少插入一个答题横线！";
                    this.Model.IsTipShow = true;
                    return;
                }
                //每个空必须有答案，如果答案为空则不能提交
                string answer = this.Model.Exercise.GetShowAnswer();
                if (string.IsNullOrEmpty(answer))
                {
                    this.Model.TipContent = "请输入正确答案！";
                    this.Model.IsTipShow = true;
                    return;
                }
                //填空空数和答案数需要匹配，不需要继续做个检查
            }

            //解析长度检查
            if (!string.IsNullOrEmpty(this.Model.Exercise.Analysis) && this.Model.Exercise.AnalysisLengthInPureTxt > 2000)
            {
                this.Model.TipContent = "解析内容长度过长！";
                this.Model.IsTipShow = true;
                return;
            }

            //关闭编辑对话框
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Msg.CloseBusyPrompt();
                    this.DialogResult = true;
                    this.Close();
                }));
        }
     
        #endregion

       

        #region cefxhr回调

        private void InitCefXhrAgent()
        {
            // The agent is created with the value "2000"; its OnDataChanged callback parses msg
            // and op from the received data.
            _cefXhrAgent4Alert = new CefXHRAgent("2000");
            _cefXhrAgent4Alert.OnDataChanged = new Action(() => {

                string msg = CefBrowserHelper.GetParameter(_cefXhrAgent4Alert.Data, "msg");
                string op = CefBrowserHelper.GetParameter(_cefXhrAgent4Alert.Data, "op");
                // Parsing happens on the callback's thread, and UI changes are posted to this
                // window's dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // op 0 shows msg in an info box, op 1 shows it in the tips area when it is not
                    // empty, op 2 hides the tips area, and any other op is ignored.
                    if (op == "0")
                    {
                        Msg.ShowInfo(msg);
                    }
                    if (op == "1")
                    {
                        if (!string.IsNullOrEmpty(msg))
                        {
                            this.Model.TipsContainerVisible = Visibility.Visible;
                            this.Model.TipsText = msg;
                        }

                    }
                    if (op == "2")
                    {
                        this.Model.TipsContainerVisible = Visibility.Collapsed;
                    }
                }));
            });
        }
        #endregion

        private void window_Closed(object sender, EventArgs e)
        {
            // Disposes the browser once the window has closed, whether through saving or
            // otherwise.
            this.MainContent.Dispose();
        }
    }
}
