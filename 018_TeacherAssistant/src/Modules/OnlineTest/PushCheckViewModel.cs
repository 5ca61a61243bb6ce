/*
 * Backs a check-preview screen: it holds an ordered list of exercises, renders them into an HTML
 * page shown in an embedded Chromium browser, and applies the edits that page sends back.
 * QueryData loads a paper's exercises in the background, marks the first and last items and
 * renders the page. The page then reports weight changes, moves and removals through a CefXHRAgent
 * created with "1005", the same source id written into the page. Those edits change the shared
 * ExerciseList in place, keep each ExerciseIndex equal to list position plus one, and raise change
 * notifications for the derived counts and weight totals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
using Quanevel.Common.Utility;
using System.IO;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.OnlineTest
{
    public class PushCheckViewModel : Quanevel.Common.Business.ViewModel.NotifyBase
    {
        #region private members
        /// <summary>
        /// Starts as an empty collection, so the counts and weight totals can be read before any
        /// data is loaded.
        /// </summary>
        private ObservableCollection<Exercise> exerciseList = new ObservableCollection<Exercise>();
        #endregion

        #region construct
        public PushCheckViewModel()
        {
            // The agent id matches the "1005" written into the page as $QUESTION_SRC$; every
            // request the page sends runs OnQuestionPopError.
            _pushCheckXhrAgent = new CefXHRAgent("1005");
            _pushCheckXhrAgent.OnDataChanged = OnQuestionPopError;

            RemoveExercise = new DelegateCommand<Exercise>(OnRemoveExercise);

            // Swaps the exercise with the one above it. ExerciseIndex is 1-based, so position is
            // ExerciseIndex - 1. Example: the exercise with index 3 sits at position 2; it is
            // removed and reinserted at position 1, and the neighbour that was at position 1 moves
            // to position 2.
            MoveUp = new DelegateCommand<Exercise>((obj) =>
            {
                try
                {
                    // Queues the tracking code for a move up before the list changes.
                    Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("STJC-PC021");
                    ExerciseList.Remove(obj);
                    ExerciseList.Insert(obj.ExerciseIndex - 2, obj);
                    // After the insert, the neighbour now occupies the moved exercise's old
                    // position, so it takes over that index (2 becomes 3 in the example). The
                    // moved exercise is decremented only afterwards, because both lines read its
                    // old index.
                    ExerciseList[obj.ExerciseIndex - 1].ExerciseIndex = obj.ExerciseIndex;

                    obj.ExerciseIndex = obj.ExerciseIndex - 1;
                    FirstOrLast();
                }
                catch (Exception)
                {
                }
            });

            // Mirror of MoveUp. Example: index 2 at position 1 is reinserted at position 2. The
            // following exercise slides back to position 1 and takes index 2, then the moved
            // exercise becomes 3.
            MoveDown = new DelegateCommand<Exercise>((obj) =>
            {
                try
                {
                    Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("STJC-PC022");
                    ExerciseList.Remove(obj);
                    ExerciseList.Insert(obj.ExerciseIndex, obj);
                    ExerciseList[obj.ExerciseIndex - 1].ExerciseIndex = obj.ExerciseIndex;

                    obj.ExerciseIndex = obj.ExerciseIndex + 1;
                    FirstOrLast();
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Uses the caller's collection directly rather than a copy, so edits made here are visible
        /// to whoever passed it in.
        /// </summary>
        public PushCheckViewModel(ObservableCollection<Exercise> exerciseList, string pushTitle)
            : this()
        {
            ExerciseList = exerciseList;
            PushTitle = pushTitle;
        }

        /// <summary>
        /// Only the title comes from the check; the exercises arrive later through QueryData.
        /// </summary>
        public PushCheckViewModel(PushedCheck check)
            : this()
        {
            PushTitle = check.ExerciseName;
        }
        #endregion

        /// <summary>
        /// Renumbers from a 0-based position to the end, giving each exercise its position plus
        /// one. Items before that position are left as they are.
        /// </summary>
        public void UpdateExerciseIndex(int index)
        {
            for (int i = index; i < ExerciseList.Count; i++)
            {
                ExerciseList[i].ExerciseIndex = i + 1;
            }
        }

        public ObservableCollection<Exercise> ExerciseList
        {
            get { return exerciseList; }
            // Replacing the whole list notifies every derived property. Edits made in place do not
            // pass through this setter, so those code paths raise the notifications themselves.
            set
            {
                exerciseList = value;
                this.RaisePropertyChanged(r => r.ExerciseList);
                this.RaisePropertyChanged(r => r.SingleChoiceCount);
                this.RaisePropertyChanged(r => r.MultiChoiceCount);
                this.RaisePropertyChanged(r => r.JudgeCount);
                this.RaisePropertyChanged(r => r.BlankCount);
                this.RaisePropertyChanged(r => r.EasyCount);
                this.RaisePropertyChanged(r => r.RelativeEasyCount);
                this.RaisePropertyChanged(r => r.GeneralCount);
                this.RaisePropertyChanged(r => r.RelativeDifficultCount);
                this.RaisePropertyChanged(r => r.DifficultCount);
                this.RaisePropertyChanged(r => r.TotalWeight);
                this.RaisePropertyChanged(r => r.RemainWeight);
                this.RaisePropertyChanged(r => r.IsWeightOK);
            }
        }

        //标题
        private string pushTitle;
        /// <summary>
        /// Set only through the constructor here, and raises no change notification.
        /// </summary>
        public string PushTitle
        {
            get
            {
                return this.pushTitle;
            }
            set
            {
                this.pushTitle = value;
            }
        }

        /// <summary>
        /// 指定各个题目的权重
        /// </summary>
        public void AssignWeight()
        {
            //默认均分
            foreach (Exercise exercise in ExerciseList)
            {
                // Integer division spreads 100 evenly. With 3 exercises each gets 33, for a total
                // of 99. With more than 100 exercises each gets 0.
                exercise.Weight = 100 / ExerciseList.Count;
            }
            if (ExerciseList.Sum(r => r.Weight) < 100)
            {
                // The rounding shortfall goes to the last exercise: 3 exercises become 33, 33 and
                // 34. With 101 exercises the last one gets all 100.
                ExerciseList[ExerciseList.Count - 1].Weight += 100 - ExerciseList.Sum(r => r.Weight);
            }
        }

        public int TotalWeight
        {
            get { return this.ExerciseList.Sum(r => r.Weight); }
        }

        public int RemainWeight
        {
            get { return 100 - TotalWeight; }
        }
        /// <summary>
        /// The weights must add up to exactly 100. Both a shortfall and an excess count as not OK.
        /// </summary>
        public bool IsWeightOK
        {
            get { if (TotalWeight == 100) return true; else return false; }
        }

        private Xilium.CefGlue.WPF.WpfCefBrowser browser;
        /// <summary>
        /// Must be assigned before ShowExercisesInBrowser or a weight edit from the page. Rendering
        /// logs an error and returns while it is null.
        /// </summary>
        public Xilium.CefGlue.WPF.WpfCefBrowser Browser
        {
            get { return browser; }
            set { browser = value; }
        }

        /// <summary>
        /// Sets the first item's IsFirst and the last item's IsLast, then clears the flags on every
        /// other item. A single exercise is both first and last, because both loops skip it. The
        /// rendered page uses these flags to disable the move buttons.
        /// </summary>
        public void FirstOrLast()
        {
            if (ExerciseList.Count < 1)
                return;
            ExerciseList[0].IsFirst = true;
            ExerciseList[ExerciseList.Count - 1].IsLast = true;
            for (int i = 1; i < ExerciseList.Count; i++)
            {
                ExerciseList[i].IsFirst = false;
            }
            for (int i = 0; i < ExerciseList.Count - 1; i++)
            {
                ExerciseList[i].IsLast = false;
            }
        }

        /// <summary>
        /// Each count is recomputed from the list on every read, and only refreshes in the view
        /// when a notification is raised.
        /// </summary>
        public int SingleChoiceCount
        {
            get
            {
                return ExerciseList.Where(r => r.QuestionType == QuestionType.单选题).Count();
            }
        }
        public int MultiChoiceCount
        {
            get
            {
                return ExerciseList.Where(r => r.QuestionType == QuestionType.多选题).Count();
            }
        }
        public int JudgeCount
        {
            get
            {
                return ExerciseList.Where(r => r.QuestionType == QuestionType.判断题).Count();
            }
        }
        public int BlankCount
        {
            get
            {
                return ExerciseList.Where(r => r.QuestionType == QuestionType.填空题).Count();
            }
        }

        public int EasyCount
        {
            get
            {
                return ExerciseList.Where(r => r.Level == ExerciseLevel.容易).Count();
            }
        }
        public int RelativeEasyCount
        {
            get
            {
                return ExerciseList.Where(r => r.Level == ExerciseLevel.较易).Count();
            }
        }
        public int GeneralCount
        {
            get
            {
                return ExerciseList.Where(r => r.Level == ExerciseLevel.一般).Count();
            }
        }
        public int RelativeDifficultCount
        {
            get
            {
                return ExerciseList.Where(r => r.Level == ExerciseLevel.较难).Count();
            }
        }
        public int DifficultCount
        {
            get
            {
                return ExerciseList.Where(r => r.Level == ExerciseLevel.困难).Count();
            }
        }

        public void ShowExercisesInBrowser()
        {
            try
            {
                if (Browser == null)
                {
                    Quanevel.Common.Utility.Logger.Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }
                //获取页面资源目录地址
                string fullLoadPath = AppDomain.CurrentDomain.BaseDirectory;
                // Keeps the trailing separator because the template file names are appended with
                // plain string concatenation.
                string templatePath = Path.Combine(fullLoadPath, @"data\ExerciseTemplate\template\");

                string secondaryPage = File.ReadAllText(templatePath + "secondaryPage_template.txt");
                string checkItem = File.ReadAllText(templatePath + "myCheckItem_template.txt");
                // With no exercises, nothing is written and the browser keeps whatever page it
                // already shows.
                if (this.ExerciseList != null && this.ExerciseList.Count > 0)
                {
                    string checkItems = "";
                    foreach (var e in this.ExerciseList)
                    {
                        // Each exercise starts from a fresh copy of the item template, so
                        // placeholders replaced for one exercise do not leak into the next.
                        string evalItem = checkItem;
                        //难度
                        switch (e.Level)
                        {
                            case ExerciseLevel.容易:
                                evalItem = evalItem.Replace("$HARD_LEVEL$", "<span class=\"exeHard l1\">容易</span>");
                                break;
                            case ExerciseLevel.较易:
                                evalItem = evalItem.Replace("$HARD_LEVEL$", "<span class=\"exeHard l2\">较易</span>");
                                break;
                            case ExerciseLevel.一般:
                                evalItem = evalItem.Replace("$HARD_LEVEL$", "<span class=\"exeHard l3\">一般</span>");
                                break;
                            case ExerciseLevel.较难:
                                evalItem = evalItem.Replace("$HARD_LEVEL$", "<span class=\"exeHard l4\">较难</span>");
                                break;
                            case ExerciseLevel.困难:
                                evalItem = evalItem.Replace("$HARD_LEVEL$", "<span class=\"exeHard l5\">困难</span>");
                                break;
                        }
                        //题型
                        switch (e.QuestionType)
                        {
                            case QuestionType.单选题:
                                evalItem = evalItem.Replace("$QUESTION_TYPE$", "单选");
                                break;
                            case QuestionType.多选题:
                                evalItem = evalItem.Replace("$QUESTION_TYPE$", "多选");
                                break;
                            case QuestionType.判断题:
                                evalItem = evalItem.Replace("$QUESTION_TYPE$", "判断");
                                break;
                            case QuestionType.填空题:
                                evalItem = evalItem.Replace("$QUESTION_TYPE$", "填空");
                                break;
                        }

                        evalItem = evalItem.Replace("$EXERCISE_INDEX$", e.ExerciseIndex.ToString());
                        // The ". " prefix follows the index placeholder, so an item reads like "3.
                        // title".
                        evalItem = evalItem.Replace("$TITLE$", ". " + e.Title);
                        evalItem = evalItem.Replace("$QUESTION_ID$", e.QuestionId);
                        evalItem = evalItem.Replace("$WEIGHT$", e.Weight.ToString());

                        // Leaves the move buttons enabled except on the first item (no move up)
                        // and the last item (no move down).
                        evalItem = evalItem.Replace("$MOVE_UP_ENABLE$", e.IsFirst ? "disabled" : "enable");
                        evalItem = evalItem.Replace("$MOVE_DOWN_ENABLE$", e.IsLast ? "disabled" : "enable");

                        string optionList = "";
                        if (e.Options != null)
                        {
                            foreach (var option in e.Options)
                            {
                                if (option != null)
                                {
                                    // Null options are skipped. Each remaining option becomes a
                                    // div holding its number and its content, concatenated
                                    // unescaped.
                                    optionList += "<div class=\"optItem\"><var class=\"optNum\">" + option.Number + ". </var>" + option.Content + "</div>";
                                }
                            }
                        }

                        evalItem = evalItem.Replace("$OPTION_LIST$", optionList);

                        checkItems += evalItem;
                    }

                    secondaryPage = secondaryPage.Replace("$ITEMS$", checkItems);
                    // Tells the page which agent id to send its requests to.
                    secondaryPage = secondaryPage.Replace("$QUESTION_SRC$", "1005");
                    secondaryPage = secondaryPage.Replace("$SCALE_RATE$", (App.Rate).ToString());

                    string resultString = secondaryPage;

                    String htmlPath =
                        System.IO.Path.Combine(fullLoadPath, @"data\ExerciseTemplate\",
                                                "MyCheckPreview.html");

                    try
                    {
                        //创建、写入文件
                        FileStream fileStream = System.IO.File.OpenWrite(htmlPath);
                        // OpenWrite does not truncate an existing file, so the length is reset
                        // first. Otherwise a shorter page would leave the tail of the previous one
                        // behind.
                        fileStream.SetLength(0);
                        StreamWriter streamWriter = new StreamWriter(fileStream);
                        streamWriter.WriteLine(resultString);
                        streamWriter.Close();
                        fileStream.Close();
                    }
                    catch (Exception ex)
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("IO异常", ex);
                        return;
                    }

                    // Navigates only after the file was written successfully; a write failure is
                    // logged and returns early.
                    Browser.NavigateTo(@"file:///" + htmlPath);
                }
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error("推送检测预览界面展示出错", ex);
            }
        }

        /// <summary>
        /// Runs EditExamPaper in the background and handles the result in the completion callback.
        /// A failure only logs a warning and leaves the current list untouched.
        /// </summary>
        public void QueryData(string paperId)
        {
            AsyncHelperEx.DoAsyncWithBusy(() =>
            {
                return OnlineTestManager.Instance.EditExamPaper(paperId);
            }, e =>
            {
                if (e.Error == null)
                {
                    if (e.Result != null)
                    {
                        //标志为推送粒度
                        if (e.Result.ExerciseAnalysis != null)
                        {
                            // Every loaded exercise is flagged IsFromCheck before it enters the
                            // list.
                            e.Result.ExerciseAnalysis.ForEach(r => r.IsFromCheck = true);
                        }
                        // Replacing the list through the setter notifies all the counts. A null
                        // analysis becomes an empty list, which ShowExercisesInBrowser then leaves
                        // unrendered.
                        this.ExerciseList = new ObservableCollection<Exercise>(e.Result.ExerciseAnalysis ?? Enumerable.Empty<Exercise>());
                        this.FirstOrLast();
                        ShowExercisesInBrowser();
                    }
                }
                else
                {
                    Quanevel.Common.Utility.Logger.Log.Warn("获取检测编辑数据失败！", e.Error);
                }
            }, null, null);
        }

        public DelegateCommand<Exercise> RemoveExercise { get; private set; }
        public DelegateCommand<Exercise> MoveUp { get; private set; }
        public DelegateCommand<Exercise> MoveDown { get; private set; }

        #region 试题预览界面与程序的交互
        private CefXHRAgent _pushCheckXhrAgent;
        private void OnQuestionPopError()
        {
            // The page sends question_id, op and para. The meaning of para depends on op; it is
            // used only as the weight for op "1".
            string ques_id = _pushCheckXhrAgent.Data.GetParameter("question_id");
            string op = _pushCheckXhrAgent.Data.GetParameter("op");

            string para = _pushCheckXhrAgent.Data.GetParameter("para");
            // An id that is no longer in the list means the page is out of date, so the page is
            // rebuilt on the UI dispatcher instead of being edited.
            Exercise targetExercise = ExerciseList.FirstOrDefault( arg=>arg.QuestionId==ques_id);
            if (targetExercise == null)
            {
                Quanevel.Common.Utility.Logger.Log.Error("检测预览中未找到该习题,习题ID: " + ques_id + ",准备重新加载html界面...");
                //重新加载预览界面
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    ShowExercisesInBrowser();
                }));
                return;
            }
            switch (op)
            {
                // The weight is clamped to 1..100. For example, "150" becomes 100 and "0" becomes
                // 1. Text that does not parse leaves the current weight, because the exception
                // skips the reassignment.
                case "1"://设置权重
                    int weight = targetExercise.Weight;
                    try
                    {
                        weight = int.Parse(para);
                        if (weight < 1)
                            weight = 1;
                        if (weight > 100)
                            weight = 100;
                    }
                    catch { }
                    finally
                    {
                        // Runs whether or not parsing succeeded. It stores the weight, refreshes
                        // the totals, and pushes the final value back to the page so its input
                        // shows the clamped number.
                        targetExercise.Weight = weight;
                        targetExercise.RaisePropertyChanged(r => r.Weight);
                        this.RaisePropertyChanged(r => r.TotalWeight);
                        this.RaisePropertyChanged(r => r.RemainWeight);
                        this.RaisePropertyChanged(r => r.IsWeightOK);
                        Browser.ExecuteJavaScript("updateInterfaceWeight('" + targetExercise.QuestionId + "'," + weight + ")", null, 0);
                    }
                    break;
                case "2"://上移
                    try
                    {
                        //摘除
                        ExerciseList.Remove(targetExercise);

                        //在指定位置插入
                        ExerciseList.Insert(targetExercise.ExerciseIndex - 2, targetExercise);

                        //另一道题的index+1
                        ExerciseList[targetExercise.ExerciseIndex - 1].ExerciseIndex = targetExercise.ExerciseIndex;

                        targetExercise.ExerciseIndex = targetExercise.ExerciseIndex - 1;
                        FirstOrLast();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "3"://下移
                    try
                    {
                        // Same swap as the MoveDown command, but without the tracking call.
                        ExerciseList.Remove(targetExercise);
                        ExerciseList.Insert(targetExercise.ExerciseIndex, targetExercise);
                        ExerciseList[targetExercise.ExerciseIndex - 1].ExerciseIndex = targetExercise.ExerciseIndex;

                        targetExercise.ExerciseIndex = targetExercise.ExerciseIndex + 1;
                        FirstOrLast();
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "4"://删除
                    // Goes through the command so page-driven removal shares the tracking call,
                    // renumbering and notifications.
                    RemoveExercise.Execute(targetExercise);
                    break;
                default:
                    Quanevel.Common.Utility.Logger.Log.Error("CefBrowser交互的操作未定义,交互来源: 1000(随堂检测), 操作代码: " + op);
                    break;
            }
        }
        #endregion

        #region 局部方法
        //页面交互移除
        private void OnRemoveExercise(Exercise obj)
        {
            //埋点：页面交互移除
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("STJC-PC023");

            //从预览界面删除
            ExerciseList.Remove(obj);

            // Clears the flag on the removed exercise so it is no longer shown as selected
            // elsewhere.
            obj.IsInBasket = false;
            // The removed exercise's old position is ExerciseIndex - 1, and the next item now sits
            // there. Example: removing index 3 of 5 renumbers positions 2 and 3 to 3 and 4.
            UpdateExerciseIndex(obj.ExerciseIndex - 1);
            FirstOrLast();
            // The collection reference is unchanged, so every derived property is notified
            // explicitly.
            this.RaisePropertyChanged(r => r.ExerciseList);
            this.RaisePropertyChanged(r => r.TotalWeight);
            this.RaisePropertyChanged(r => r.RemainWeight);
            this.RaisePropertyChanged(r => r.IsWeightOK);
            this.RaisePropertyChanged(r => r.SingleChoiceCount);
            this.RaisePropertyChanged(r => r.MultiChoiceCount);
            this.RaisePropertyChanged(r => r.JudgeCount);
            this.RaisePropertyChanged(r => r.BlankCount);
            this.RaisePropertyChanged(r => r.EasyCount);
            this.RaisePropertyChanged(r => r.RelativeEasyCount);
            this.RaisePropertyChanged(r => r.GeneralCount);
            this.RaisePropertyChanged(r => r.RelativeDifficultCount);
            this.RaisePropertyChanged(r => r.DifficultCount);
        }
        /// <summary>
        /// Re-renders the preview page from the current list.
        /// </summary>
        private void BrowserOperate()
        {
            ShowExercisesInBrowser();
        }
        #endregion
    }
}
