/*
 * View model for editing a check's exercise list. It keeps the list in step between WPF command
 * bindings and a CEF browser preview. Scoring, reordering and deletion can arrive either as
 * commands or as parameter strings from the page, read through a CefXHRAgent. Both paths edit the
 * shared ExerciseList, keep each Exercise's 1-based ExerciseIndex and IsFirst/IsLast flags in
 * step, and raise change notifications for the derived totals and counts. ShowExercisesInBrowser
 * renders the list into HTML templates, writes the result to a file and navigates Browser to it.
 * Browser must therefore be set before any rendering or weight update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.Models.OnlineTest;
using System.Collections.ObjectModel;
using System.IO;
using TeacherAssistant.Services;
using Quanevel.Common.Utility.Commands;

using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Core;

using Quanevel.Common.Utility;
using Quanevel.Common.ManageUserBehavior;
using System.Windows;
using System.Xml.Serialization;
using Xilium.CefGlue.WPF;
using Xilium.CefGlue;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// The weight totals assume a full score of 100, so RemainWeight and IsWeightOK are measured
    /// against that constant. The count properties are computed fresh from ExerciseList on each
    /// read, so only the notifications need to be raised when the list changes.
    /// </summary>
    public class EditCheckViewModel : Quanevel.Common.Business.ViewModel.NotifyBase
    {
        #region xhr
        /// <summary>
        /// The XHR agent is created with the key "1013". ShowExercisesInBrowser writes the same
        /// literal into the page's $QUESTION_SRC$ placeholder, so the two values must stay equal.
        /// </summary>
        private CefXHRAgent _editCheckXhrAgent;
        #endregion

        /// <summary>
        /// Wires the XHR data handler and the three commands. The other constructors chain to this
        /// one, so these handlers exist before any list is assigned.
        /// </summary>
        public EditCheckViewModel()
        {
            //初始化watchXhr
            _editCheckXhrAgent = new CefXHRAgent("1013") { OnDataChanged = () =>
                {
                    //监听checkXhrAgent.Data的值
                    //获取Xhr中传来的搏击操作数据
                    var ques_id = CefBrowserHelper.GetParameter(_editCheckXhrAgent.Data, "question_id");
                    // The page sends three parameters: question_id picks the exercise, op picks
                    // the action ("1" weight, "2" up, "3" down, "4" delete), and para carries the
                    // value for the weight action.
                    var op = CefBrowserHelper.GetParameter(_editCheckXhrAgent.Data, "op");
                    var para = CefBrowserHelper.GetParameter(_editCheckXhrAgent.Data, "para");

                    // The lookup goes by QuestionId, so a page rendered from an older list can
                    // send an id that no longer exists in ExerciseList.
                    var ex = ExerciseList.FirstOrDefault(arg => arg.QuestionId == ques_id);
                    if (ex == null)
                    {
                        Logger.Log.Error("检测预览中未找到该习题,习题ID: " + ques_id+",准备重新加载html界面...");
                        // When the id is unknown, the page is rebuilt from the current list
                        // instead of applying the action. The rebuild is queued on the application
                        // dispatcher rather than run inline in this handler.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowExercisesInBrowser();
                        }));
                        return;
                    }
                    
                    switch (op)
                    {
                        case "1"://填写习题的分值
                            // Starts from the current weight, so an unparsable para such as "abc"
                            // makes int.Parse throw into the empty catch, and the old weight is
                            // written back unchanged.
                            int weight = ex.Weight;
                            try
                            {
                                weight = int.Parse(para);

                                // Clamps the weight to 1..100. For example, "0" becomes 1, "150"
                                // becomes 100, and "40" stays 40.
                                if (weight < 1) weight = 1;
                                if (weight > 100) weight = 100;
                            }
                            catch
                            { }
                            finally
                            {
                                // Runs whether or not parsing succeeded. It raises the totals and
                                // the IsWeightOK flag, then pushes the final, possibly clamped
                                // value back to the page so the page shows what was stored.
                                ex.Weight = weight;
                                ex.RaisePropertyChanged<Exercise, int>(r => r.Weight);
                                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.TotalWeight);
                                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RemainWeight);
                                this.RaisePropertyChanged<EditCheckViewModel, bool>(r => r.IsWeightOK);
                                Browser.ExecuteJavaScript("updateInterfaceWeight('" + ex.QuestionId + "'," + weight + ")");
                            }
                            break;
                        // Move up, done the same way as the MoveUp command. The list is changed in
                        // place, but the preview is not re-rendered here.
                        case "2":
                            //上移
                            try
                            {
                                this.ExerciseList.Remove(ex);
                                // ExerciseIndex is 1-based, so an item at index k sits at position
                                // k-1 and is inserted at position k-2. For example, with k=3 it is
                                // removed from position 2 and inserted at position 1.
                                this.ExerciseList.Insert(ex.ExerciseIndex - 2, ex);
                                // After the insert, position k-1 holds the neighbour that was
                                // pushed down, and that neighbour takes index k. This has to run
                                // before ex's own index is decremented, because the position is
                                // computed from ex's old index.
                                this.ExerciseList[ex.ExerciseIndex - 1].ExerciseIndex = ex.ExerciseIndex;
                                ex.ExerciseIndex = ex.ExerciseIndex - 1;
                                FirstOrLast();
                            }
                            catch (Exception e)
                            { }
                            break;
                        // Move down. After Remove, the next item slides up into ex's old position,
                        // so inserting at position k puts ex just after it.
                        case "3":
                            //下移
                            try
                            {
                                this.ExerciseList.Remove(ex);
                                this.ExerciseList.Insert(ex.ExerciseIndex, ex);
                                // For example, with k=2: ex leaves position 1, the neighbour
                                // shifts into position 1 and gets index 2, and ex is inserted at
                                // position 2 and becomes index 3.
                                this.ExerciseList[ex.ExerciseIndex - 1].ExerciseIndex = ex.ExerciseIndex;
                                ex.ExerciseIndex = ex.ExerciseIndex + 1;
                                FirstOrLast();
                            }
                            catch (Exception e)
                            { }
                            break;
                        // Delete, the same steps as the RemoveExercise command but without the
                        // behaviour code.
                        case "4":
                            //删除
                            this.ExerciseList.Remove(ex);
                            // Clears IsInBasket on the removed Exercise, since that object is no
                            // longer part of this list.
                            ex.IsInBasket = false;
                            // The removed item's old position is ExerciseIndex - 1, so only the
                            // items from there to the end are renumbered. For example, deleting
                            // index 2 of 4 turns the old indices 3 and 4 into 2 and 3.
                            this.UpdateExerciseIndex(ex.ExerciseIndex - 1);
                            FirstOrLast();
                            // Removal changes the weight total and every type and level count, so
                            // each derived property is notified.
                            this.RaisePropertyChanged<EditCheckViewModel, ObservableCollection<Exercise>>(r => r.ExerciseList);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.TotalWeight);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RemainWeight);
                            this.RaisePropertyChanged<EditCheckViewModel, bool>(r => r.IsWeightOK);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.SingleChoiceCount);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.MultiChoiceCount);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.JudgeCount);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.BlankCount);

                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.EasyCount);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RelativeEasyCount);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.GeneralCount);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RelativeDifficultCount);
                            this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.DifficultCount);
                            break;
                        // Any other op value is logged and otherwise ignored.
                        default:
                            Logger.Log.Error("CefBrowser交互的操作未定义,交互来源: 1000(随堂检测), 操作代码: " + op);
                            break;
                    }
                }
            };


            // Removes the given exercise from ExerciseList and renumbers the items after it, in
            // the same sequence as op "4". It does not re-render the browser page.
            RemoveExercise = new DelegateCommand<Exercise>((obj) =>
            {

                // Posts a behaviour code through MessageQueueManage before the list is touched.
                // Each command sends its own code.
                MessageQueueManage.MessageQueue("STJC-PC023");


                this.ExerciseList.Remove(obj);
                obj.IsInBasket = false;

                this.UpdateExerciseIndex(obj.ExerciseIndex - 1);
                FirstOrLast();
                this.RaisePropertyChanged<EditCheckViewModel, ObservableCollection<Exercise>>(r => r.ExerciseList);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.TotalWeight);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RemainWeight);
                this.RaisePropertyChanged<EditCheckViewModel, bool>(r => r.IsWeightOK);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.SingleChoiceCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.MultiChoiceCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.JudgeCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.BlankCount);

                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.EasyCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RelativeEasyCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.GeneralCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RelativeDifficultCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.DifficultCount);

            });

            // Same index arithmetic as op "2". It relies on FirstOrLast having marked the first
            // item, because a first item (k=1) would give an insert position of -1.
            MoveUp = new DelegateCommand<Exercise>((obj) =>
            {
                try
                {
                    MessageQueueManage.MessageQueue("STJC-PC021");

                    this.ExerciseList.Remove(obj);
                    this.ExerciseList.Insert(obj.ExerciseIndex - 2, obj);
                    this.ExerciseList[obj.ExerciseIndex - 1].ExerciseIndex = obj.ExerciseIndex;
                    obj.ExerciseIndex = obj.ExerciseIndex - 1;
                    FirstOrLast();
                }
                catch (Exception e)
                { }
            });

            // Same index arithmetic as op "3". The last item is marked IsLast, which disables its
            // move-down button in the rendered template.
            MoveDown = new DelegateCommand<Exercise>((obj) =>
            {
                try
                {
                    MessageQueueManage.MessageQueue("STJC-PC022");


                    this.ExerciseList.Remove(obj);
                    // Inserting at the item's own 1-based index places it one position lower,
                    // because Remove has already shifted every later item up by one.
                    this.ExerciseList.Insert(obj.ExerciseIndex, obj);
                    this.ExerciseList[obj.ExerciseIndex - 1].ExerciseIndex = obj.ExerciseIndex;
                    obj.ExerciseIndex = obj.ExerciseIndex + 1;
                    FirstOrLast();
                }
                catch (Exception e)
                { }
            });
        }

        /// <summary>
        /// Uses the given collection as the list itself, and the setter raises every derived
        /// notification. The collection is assigned as is, so changes made through this view model
        /// are visible to whoever passed it in.
        /// </summary>
        public EditCheckViewModel(ObservableCollection<Exercise> exerciseList, string pushTitle)
            : this()
        {
            this.ExerciseList = exerciseList;
            this.PushTitle = pushTitle;
        }

        /// <summary>
        /// Only the title is taken from the check. ExerciseList stays as the empty collection the
        /// field starts with until QueryData replaces it.
        /// </summary>
        public EditCheckViewModel(PushedCheck check)
            : this()
        {
            this.PushTitle = check.ExerciseName;
        }

        /// <summary>
        /// Renumbers every item from the given 0-based position to the end, so that each item's
        /// 1-based ExerciseIndex equals its position + 1.
        /// </summary>
        public void UpdateExerciseIndex(int index)
        {
            for (int i = index; i < this.ExerciseList.Count; i++)
            {
                this.ExerciseList[i].ExerciseIndex = i + 1;
            }
        }

        //平均分配分数
        public void AssignWeight()
        {
            // With no exercises there is nothing to divide, and the return also avoids a division
            // by zero.
            if (this.ExerciseList.Count < 1) return;
            foreach (var exer in this.ExerciseList)
            {
                // Integer division, so the shares can add up to less than 100. For example, 3
                // items get 33 each, a sum of 99.
                exer.Weight = 100 / this.ExerciseList.Count;

            }
            // Gives the whole remainder to the last item. With 3 items it becomes 34, and with 7
            // items each gets 14 (98 in total) and the last becomes 16. No change notification is
            // raised here.
            if (this.ExerciseList.Sum(r => r.Weight) < 100)
            {
                this.ExerciseList[this.ExerciseList.Count - 1].Weight += 100 - this.ExerciseList.Sum(r => r.Weight);
            }
        }

        //第一个上移按钮和最后一个下移按钮Disable
        public void FirstOrLast()
        {
            // An empty list has no first or last item, so the method returns before indexing.
            if (this.ExerciseList.Count < 1) return;
            // The first and last items are flagged before the clearing loops run. Those loops skip
            // index 0 and index Count-1 respectively, so they never undo these flags. A single
            // item ends up both first and last.
            this.ExerciseList[0].IsFirst = true;
            this.ExerciseList[this.ExerciseList.Count - 1].IsLast = true;

            for (int i = 1; i < this.ExerciseList.Count; i++)
            {
                this.ExerciseList[i].IsFirst = false;
            }
            for (int i = 0; i < this.ExerciseList.Count - 1; i++)
            {
                this.ExerciseList[i].IsLast = false;
            }
        }

        /// <summary>
        /// Re-renders the preview by calling ShowExercisesInBrowser.
        /// </summary>
        private void OnRefreshExercisesOnPreview()
        {
            ShowExercisesInBrowser();
        }

        /// <summary>
        /// Builds the full preview page from the two templates, saves it as MyCheckPreview.html and
        /// navigates Browser to that file. Nothing is written or navigated while the list is empty.
        /// </summary>
        public void ShowExercisesInBrowser()
        {
            try
            {
                // Browser must be assigned from outside before any render. Without it, the method
                // logs and returns.
                if (this.Browser == null)
                {
                    Logger.Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }

                //拼接自定义习题的html代码={

                var appPath = AppDomain.CurrentDomain.BaseDirectory;
                // The template folder is resolved under the application base directory. The
                // trailing separator matters because the file names are appended with plain string
                // concatenation.
                var myCheckUrl = Path.Combine(appPath, @"data\ExerciseTemplate\template\");

                //初始化页面模板防止模板被修改====开始
                string tHtml = File.ReadAllText(myCheckUrl+"secondaryPage_template.txt");
                // Both templates are reread on every render. Each exercise copies the item
                // template into itemTmp, so filling one exercise never leaves values in the next
                // one's copy.
                string tItem = File.ReadAllText(myCheckUrl+"myCheckItem_template.txt");
                //初始化页面模板防止模板被修改====结束
                   
                if (ExerciseList != null && ExerciseList.Count > 0)
                {
                    // Accumulates one filled item template per exercise, in list order, which is
                    // the order shown on the page.
                    string exeHtmlResult = "";
                    //题目类型 0 单选 1 多选 2判断 3 填空
                    //hardleve 0 容易 1 较易 2一般 3较难 4困难 
                    foreach (var current in this.ExerciseList)
                    {
                        var itemTmp = tItem;

                        // If Level matches none of the five cases, $HARD_LEVEL$ is left in the
                        // output as is. The same applies to $QUESTION_TYPE$ in the next switch.
                        switch (current.Level)
                        {
                            case ExerciseLevel.容易:
                                itemTmp = itemTmp.Replace("$HARD_LEVEL$", "<span class=\"exeHard l1\">容易</span>");
                                break;
                            case ExerciseLevel.较易:
                                itemTmp = itemTmp.Replace("$HARD_LEVEL$", "<span class=\"exeHard l2\">较易</span>");
                                break;
                            case ExerciseLevel.一般:
                                itemTmp = itemTmp.Replace("$HARD_LEVEL$", "<span class=\"exeHard l3\">一般</span>");
                                break;
                            case ExerciseLevel.较难:
                                itemTmp = itemTmp.Replace("$HARD_LEVEL$", "<span class=\"exeHard l4\">较难</span>");
                                break;
                            case ExerciseLevel.困难:
                                itemTmp = itemTmp.Replace("$HARD_LEVEL$", "<span class=\"exeHard l5\">困难</span>");
                                break;
                        }

                        switch (current.QuestionType)
                        {
                            case QuestionType.单选题:
                                //单选
                                itemTmp = itemTmp.Replace("$QUESTION_TYPE$", "单选");
                                break;
                            case QuestionType.多选题:
                                //多选
                                itemTmp = itemTmp.Replace("$QUESTION_TYPE$", "多选");
                                break;
                            case QuestionType.判断题:
                                //判断
                                itemTmp = itemTmp.Replace("$QUESTION_TYPE$", "判断");
                                break;
                            case QuestionType.填空题:
                                //填空
                                itemTmp = itemTmp.Replace("$QUESTION_TYPE$", "填空");
                                break;
                        }

                        // The index and id written here are what the page sends back as
                        // question_id, and the handler uses that id to find the exercise again.
                        itemTmp = itemTmp.Replace("$EXERCISE_INDEX$", current.ExerciseIndex.ToString());
                        itemTmp = itemTmp.Replace("$TITLE$", ". " + current.Title);
                        itemTmp = itemTmp.Replace("$QUESTION_ID$", current.QuestionId);
                        itemTmp = itemTmp.Replace("$WEIGHT$", current.Weight.ToString());

                        // IsFirst and IsLast must be current before rendering, which is why
                        // callers run FirstOrLast first.
                        itemTmp = itemTmp.Replace("$MOVE_UP_ENABLE$", current.IsFirst ? "disabled" : "enable");
                        itemTmp = itemTmp.Replace("$MOVE_DOWN_ENABLE$", current.IsLast ? "disabled" : "enable");

                        var optionList = "";

                        // Options may be null or contain null entries. Both are skipped, so an
                        // exercise without options renders an empty $OPTION_LIST$.
                        if (current.Options != null)
                        {
                            foreach (var item in current.Options)
                            {
                                if (item != null)
                                {
                                    //<div class="optItem"><var class="optNum">A. </var>这就是初始化的值408</div>
                                    optionList = optionList + "<div class=\"optItem\"><var class=\"optNum\">" + item.Number + ". </var>" + item.Content + "</div>";
                                }
                            }
                        }
                        // Each option becomes one optItem div made of its Number followed by ". "
                        // and its Content. Content is inserted as is, without encoding.
                        itemTmp = itemTmp.Replace("$OPTION_LIST$", optionList);
                        exeHtmlResult += itemTmp;
                    }

                    // All filled items replace the single $ITEMS$ placeholder in the page
                    // template.
                    tHtml = tHtml.Replace("$ITEMS$", exeHtmlResult);

                    // This literal must match the key given to _editCheckXhrAgent in the
                    // constructor.
                    tHtml = tHtml.Replace("$QUESTION_SRC$", "1013");
                    tHtml = tHtml.Replace("$SCALE_RATE$", App.Rate.ToString());
                    var html = tHtml;
                    //拼接自定义习题的html代码=}

                    //先生成静态页面在展示
                    var htmlPageToShow =  Path.Combine(appPath, @"data\ExerciseTemplate\" ,"MyCheckPreview.html");
                    // An IO failure is logged, and the method returns before navigating, so the
                    // browser keeps showing the previous page.
                    try
                    {
                        FileStream fs = File.OpenWrite(htmlPageToShow);
                        // Truncates the file, because OpenWrite keeps existing content, and a
                        // shorter page would otherwise leave the old page's trailing bytes behind.
                        fs.SetLength(0);
                        StreamWriter writer = new StreamWriter(fs);
                        writer.WriteLine(html);
                        writer.Close();
                        fs.Close();
                    }
                    catch (Exception e)
                    {
                        Logger.Log.Error("IO异常",e);
                        return;
                    }

                    // Navigates with a file URL built from the absolute path of the page just
                    // written.
                    Browser.NavigateTo("file:///" + htmlPageToShow);

                }

            }
            catch (Exception e)
            {
                //每个ascx 必须捕获全部异常,以免导致整个“教学系统”关闭
                Logger.Log.Error("推送检测预览界面展示出错",e);
            }
        }

        /// <summary>
        /// Starts as an empty collection, so the count and weight properties can be read before any
        /// list is assigned.
        /// </summary>
        private ObservableCollection<Exercise> exerciseList = new ObservableCollection<Exercise>();



        /// <summary>
        /// The three command fields are set only by the parameterless constructor, through their
        /// private setters.
        /// </summary>
        private DelegateCommand<Exercise> removeExercise;
        /// <summary>
        /// 删除某题
        /// </summary>
        public DelegateCommand<Exercise> RemoveExercise
        {
            get { return removeExercise; }
            private set { removeExercise = value; }
        }

        private DelegateCommand<Exercise> moveUp;
        /// <summary>
        /// 上移
        /// </summary>
        public DelegateCommand<Exercise> MoveUp
        {
            get { return moveUp; }
            private set { moveUp = value; }
        }

        private DelegateCommand<Exercise> moveDown;
        /// <summary>
        /// 下移
        /// </summary>
        public DelegateCommand<Exercise> MoveDown
        {
            get { return moveDown; }
            private set { moveDown = value; }
        }

        private WpfCefBrowser browser;
        /// <summary>
        /// Set by the hosting view. Every render and every weight update from the page goes through
        /// this reference.
        /// </summary>
        public WpfCefBrowser Browser
        {
            get { return browser; }
            set { browser = value; }
        }

        /// <summary>
        /// 绑定习题列表数据源
        /// </summary>
        public ObservableCollection<Exercise> ExerciseList
        {
            get { return exerciseList; }
            // Replacing the collection raises every derived property, because those properties all
            // read from the new list.
            set
            {
                exerciseList = value;
                this.RaisePropertyChanged<EditCheckViewModel, ObservableCollection<TeacherAssistant.Models.OnlineTest.Exercise>>(r => r.ExerciseList);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.SingleChoiceCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.MultiChoiceCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.JudgeCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.BlankCount);

                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.EasyCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RelativeEasyCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.GeneralCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RelativeDifficultCount);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.DifficultCount);
                
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.TotalWeight);
                this.RaisePropertyChanged<EditCheckViewModel, int>(r => r.RemainWeight);
                this.RaisePropertyChanged<EditCheckViewModel, bool>(r => r.IsWeightOK);
            }
        }

        private string pushTitle;
        /// <summary>
        /// 推送题目的标题
        /// </summary>
        public string PushTitle
        {
            get { return pushTitle; }
            set { pushTitle = value; }
        }

        /// <summary>
        /// 检测总分
        /// </summary>
        public int TotalWeight
        {
            get
            {
                // Recomputed on each read. With no exercises it is 0.
                return this.ExerciseList.Sum(r => r.Weight);
            }
        }

        public int RemainWeight
        {
            get
            {
                // Goes negative when the weights add up to more than 100. For example, a total of
                // 120 gives -20.
                return 100 - TotalWeight;
            }
        }

        public bool IsWeightOK
        {
            get
            {
                // True only for an exact total of 100. A total of 99 or 101 is not OK.
                if (TotalWeight == 100) return true;
                else return false;
            }
        }

        /// <summary>
        /// 单选题数
        /// </summary>
        public int SingleChoiceCount
        {
            get
            {
                
                // Counts by a LINQ scan on each read, so the value is always computed from the
                // current list.
                return this.ExerciseList.Where(r => r.QuestionType == QuestionType.单选题).Count();
            }
        }

        /// <summary>
        /// 多选题数
        /// </summary>
        public int MultiChoiceCount
        {
            get
            {
                
                return this.ExerciseList.Where(r => r.QuestionType == QuestionType.多选题).Count();
            }
        }

        /// <summary>
        /// 判断题数
        /// </summary>
        public int JudgeCount
        {
            get
            {
                
                return this.ExerciseList.Where(r => r.QuestionType == QuestionType.判断题).Count();
            }
        }

        /// <summary>
        /// 填空题数
        /// </summary>
        public int BlankCount
        {
            get
            {
                
                return this.ExerciseList.Where(r => r.QuestionType == QuestionType.填空题).Count();
            }
        }

        /// <summary>
        /// 简单类型数
        /// </summary>
        public int EasyCount
        {
            get
            {
                
                return this.ExerciseList.Where(r => r.Level == ExerciseLevel.容易).Count();
            }
        }

        /// <summary>
        /// 较易类型数
        /// </summary>
        public int RelativeEasyCount
        {
            get
            {
                
                return this.ExerciseList.Where(r => r.Level == ExerciseLevel.较易).Count();
            }
        }

        public int GeneralCount
        {
            get
            {
                
                return this.ExerciseList.Where(r => r.Level == ExerciseLevel.一般).Count();
            }
        }

        /// <summary>
        /// 较难类型数
        /// </summary>
        public int RelativeDifficultCount
        {
            get
            {
               
                return this.ExerciseList.Where(r => r.Level == ExerciseLevel.较难).Count();
            }
        }

        /// <summary>
        /// 难的类型数
        /// </summary>
        public int DifficultCount
        {
            get
            {
                return this.ExerciseList.Where(r => r.Level == ExerciseLevel.困难).Count();
            }
        }

        /// <summary>
        /// 通过服务加载数据
        /// </summary>
        /// <param name="paperId">试卷ID</param>
        public void QueryData(string paperId)
        {
            // Loads the paper in the background through OnlineTestManager, then handles the result
            // in the completion callback.
            AsyncHelperEx.DoAsyncWithBusy(() =>
            {
                return OnlineTestManager.Instance.EditExamPaper(paperId);

            },
                 (e) =>
                 {
                     // An error is only logged as a warning. A null Result with no error leaves
                     // the current list and page as they are.
                     if (e.Error == null)
                     {
                         if (e.Result != null)
                         {
                             //编辑的状态下预览 显示习题只有收藏习题按钮
                             if (e.Result.ExerciseAnalysis != null)
                             {
                                 //通过服务加载的试卷中修改来自检测 2014.10.13
                                 e.Result.ExerciseAnalysis.ForEach(r => r.IsFromCheck = true);
                             }
                             // A null analysis list becomes an empty collection. Assigning through
                             // the setter raises all derived notifications.
                             ExerciseList = e.Result.ExerciseAnalysis != null ? new ObservableCollection<Exercise>(e.Result.ExerciseAnalysis) : new ObservableCollection<Exercise>();
                             // Flags must be set before rendering so the first and last move
                             // buttons come out disabled.
                             FirstOrLast();
                             ShowExercisesInBrowser();
                         }
                     }
                     else
                     {
                         // The error object is passed to the logger along with the message.
                         Logger.Log.Warn("获取检测编辑数据失败！", e.Error);
                     }
                 });
        }
    }
}
