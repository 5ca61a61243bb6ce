/*
 * A WPF window for drawing a random test or editing a saved one, showing the exercises in a hosted
 * CefGlue browser bound to a RandomCheckViewModel. The constructor used sets isNewCheck, which
 * sends the Push and Save clicks either to PushEvent/SaveEvent with the live exercise collection,
 * or to Edit_PushEvent/Edit_SaveEvent with the stored paperId, encoded question ids and weights.
 * Each delegate receives a callback that sets DialogResult to true and closes the window, so the
 * window stays open until the handler calls it. Adding a question builds a JSON query and passes
 * it to the page's addQues script function. Both constructors subscribe to the browser's load
 * event and the display-settings event; the Closed handler removes both and disposes the browser.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using Quanevel.Common.Controls;

using TeacherAssistant.Core;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Models;
using Quanevel.Common.Utility;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.OnlineTest
{
    //抽题
    public partial class RandomCheckWin : ShellWindow
    {
        /// <summary>
        /// Raised by Push_Click in new-test mode; if it is null the click does nothing, and the
        /// Action argument is the close callback.
        /// </summary>
        public Action<string, ObservableCollection<ClassicExercise>, Action> PushEvent;
        public Action<string, ObservableCollection<ClassicExercise>, Action> SaveEvent;
        /// <summary>
        /// Edit-mode delegates: paperId, a constant 0, the title, "QuesId:flag" strings, the
        /// weights in the same list order, and the close callback.
        /// </summary>
        public Action<string, int, string, List<string>, List<int>, Action> Edit_PushEvent;
        public Action<string, int, string, List<string>, List<int>, Action> Edit_SaveEvent;
        public RandomCheckViewModel ViewModel;

        /// <summary>
        /// Set only by the constructors; it picks which delegate pair Push_Click and Save_Click
        /// use.
        /// </summary>
        private bool isNewCheck;

        // 浏览器容器原始高度
        private double baseHeight=0;
        /// <summary>
        /// Zero means not yet measured; once both are set on a browser load, they stay fixed.
        /// </summary>
        private double baseWidth=0;
        /// <summary>
        /// 记录上一次添加按钮的点击时间 
        /// </summary>
        private DateTime lastAddMoment=new DateTime();
        /// <summary>
        /// 编辑的paperId
        /// </summary>
        private string paperId=null;
        /// <summary>
        /// 新建检测
        /// </summary>
        public RandomCheckWin(string pushTitle, string questypeId, Difficulty level, TeachingChapter tc, int pageSize,string examPointId=null)
        {
            isNewCheck = true;
            InitializeComponent();

            this.ViewModel = new RandomCheckViewModel(pushTitle, questypeId, level, tc, pageSize, examPointId);
            this.DataContext = ViewModel;
            // The browser element exists only after InitializeComponent, so the ViewModel gets it
            // afterwards.
            ViewModel.Browser = browser;
            browser.LoadEnd += new Xilium.CefGlue.WPF.LoadEndEventHandler(browser_LoadEnd);
            // A static event keeps this window reachable until ShellWindow_Closed removes the
            // handler.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// 编辑检测
        /// </summary>
        public RandomCheckWin(string paperId,string pushTitle,TeachingChapter tc )
        {


            isNewCheck = false;
            this.paperId = paperId;
            InitializeComponent();

            this.ViewModel = new RandomCheckViewModel(paperId, pushTitle, tc);
            this.DataContext = ViewModel;
            ViewModel.Browser = browser;
            browser.LoadEnd += new Xilium.CefGlue.WPF.LoadEndEventHandler(browser_LoadEnd);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
       
        
        }


        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // The update is queued on the application dispatcher, so the element is touched only
            // on the UI thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {

                // Only the width follows the main window; the height keeps its last scaled value.
                this.BrowserContainer.Width = App.Current.MainWindow.Width;
            }));
        }

        void browser_LoadEnd(object sender, Xilium.CefGlue.WPF.LoadEndEventArgs e)
        {
            
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Measuring only while a base is zero keeps repeated loads from compounding:
                // 800x600 with App.Rate 1.25 gives 1000x750, and a later load still scales from
                // 800x600.
                if (baseHeight == 0||baseWidth==0)
                {
                    baseHeight = this.BrowserContainer.ActualHeight;
                    baseWidth = this.BrowserContainer.ActualWidth;
                }
                // If layout has not run and ActualHeight is still 0, nothing is applied and the
                // next load tries again.
                if (baseHeight != 0 && baseWidth != 0)
                {
                    this.BrowserContainer.Width = baseWidth * App.Rate;
                    this.BrowserContainer.Height = baseHeight * App.Rate;
                }
              
            }));
        }

        private void Push_Click(object sender, RoutedEventArgs e)
        {
            if (App.IsOnline)
            {
                if (isNewCheck)
                {
                    if (PushEvent != null)
                    {
                        PushEvent(this.ViewModel.PushTitle, this.ViewModel.ExerciseList, new Action(() =>
                        {
                            this.DialogResult = true;
                            this.Close();
                        }));
                    }
                }
                else
                {
                    if (Edit_PushEvent != null)
                    {
                        List<string> queIds = new List<string>();
                        foreach (ClassicExercise ce in ViewModel.ExerciseList)
                        {
                            // The flag records IsFromCheck, e.g. QuesId "q7" with IsFromCheck true
                            // becomes "q7:1".
                            string id = ce.QuesId + ":" + (ce.IsFromCheck ? "1" : "0");
                            queIds.Add(id);

                        }
                        // Ids and weights both come from ExerciseList in one order, so index i in
                        // each list describes the same exercise.
                        Edit_PushEvent(paperId, 0, this.ViewModel.PushTitle, queIds, this.ViewModel.ExerciseList.Select(r => r.Weight).ToList(), new Action(() =>
                        {
                            this.DialogResult = true;
                            this.Close();
                        }));

                    }
                    
                      
                }
              
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            
            if (App.IsOnline)
            {
                if (isNewCheck)
                {
                    if (SaveEvent != null)
                    {
                        SaveEvent(this.ViewModel.PushTitle, this.ViewModel.ExerciseList, new Action(() =>
                        {
                            this.DialogResult = true;
                            this.Close();
                        }));
                    }
                }
                else
                {
                    if (Edit_SaveEvent != null)
                    {
                        // Same id encoding as in Push_Click; only the delegate called differs.
                        List<string> queIds = new List<string>();
                        foreach (ClassicExercise ce in ViewModel.ExerciseList)
                        {
                            string id = ce.QuesId + ":" + (ce.IsFromCheck ? "1" : "0");
                            queIds.Add(id);
                        }
                        Edit_SaveEvent(paperId, 0, this.ViewModel.PushTitle, queIds, this.ViewModel.ExerciseList.Select(r => r.Weight).ToList(), new Action(() =>
                        {
                            this.DialogResult = true;
                            this.Close();
                        }));
                    
                    }

               
                }
              
            }
            else
            {
                App.ShowUnOnlineSb();
            } 
        }
        /// <summary>
        /// 添加
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                if (App.IsOnline)
                {
                    DateTime dt = DateTime.Now;
                    // A click within 0.5s of the last accepted one is dropped, and lastAddMoment
                    // is updated only for accepted clicks.
                    if ((dt - lastAddMoment).TotalSeconds < 0.5) // 两次请求添加之间，间隔必须超过0.5s
                    {
                        return;
                    }
                    lastAddMoment = dt;
                    if (this.ViewModel != null)
                    {
                        // At 100 exercises no request is made and the view model shows the error
                        // tip instead.
                        if (this.ViewModel.ExerciseList.Count < 100)
                        {
                            // Ids already in the test are joined with commas so the query can
                            // exclude them, e.g. ids 3 and 5 give "3,5" after the trailing comma
                            // is trimmed.
                            string notIncludeIds = "";
                            foreach (ClassicExercise ce in ViewModel.ExerciseList)
                            {
                                notIncludeIds += ce.QuesId + ",";
                            }
                            notIncludeIds = notIncludeIds.TrimEnd(',');

                            // The request, including the AppConfig.RandomQuery url, is handed to
                            // the page script rather than sent from C#; pageSize "1" asks for one
                            // question per click.
                            JObject o = new JObject(
                                       new JProperty("pageSize", "1"),
                                       new JProperty("url", AppConfig.RandomQuery),
                                       new JProperty("questypeId", "t0,t1"),
                                       new JProperty("periodId", this.ViewModel.currentChapter.PeriodId),
                                       new JProperty("subjectId", this.ViewModel.currentChapter.SubjectId),
                                       new JProperty("minDegree", this.ViewModel.level.MinDegree),
                                       new JProperty("maxDegree", this.ViewModel.level.MaxDegree),
                                       new JProperty("treeType", "2"),
                                       new JProperty("chapterId", this.ViewModel.currentChapter.ChapterId),
                                       new JProperty("notIncludeQuesIds", notIncludeIds));
                            string str = JsonConvert.SerializeObject(o);
                            // The serialized JObject is inserted as a JavaScript object literal
                            // argument.
                            browser.ExecuteJavaScript("addQues(" + str + ")", null, 0);
                        }
                        else
                        {
                            this.ViewModel.TipContent = "检测中的习题数不能超过100个！";
                            this.ViewModel.IsErroShow = true;
                        }
                    }
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
                

            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failed add leaves the window open
                // and unchanged.
                Logger.Log.Error(ex);
            }
        }

        private void ShellWindow_Closed(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("STJC-PC026");
            // A new delegate instance still removes the handler because delegates compare by
            // target and method.
            browser.LoadEnd -= new Xilium.CefGlue.WPF.LoadEndEventHandler(browser_LoadEnd);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            // The browser is disposed after the handlers are removed, so no later event reaches a
            // disposed control.
            browser.Dispose();
        }



   
    }
}
