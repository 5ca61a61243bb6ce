/*
 * Shows a teacher's own exercises for the selected teaching chapter and lets the teacher act on
 * them. It fetches a page of exercises from OnlineTestManager, fills text templates into an HTML
 * file, and shows that file in an embedded Chromium browser. The page reports user actions back
 * through a CefXHRAgent as an op code plus a question_id. Each op either changes local state
 * (selection, the test basket) or opens a dialog whose success callback starts an asynchronous
 * server call; that call's result updates the page through ExecuteJavaScript and often re-runs
 * QueryData. A dictionary of exercise collections keyed by chapter id serves as the test basket,
 * and QueryData creates the selected chapter's entry and wraps it in the PushCheckViewModel held
 * in Model. Most basket code indexes that dictionary with SelectedChapter.ChapterId, so QueryData
 * must have run for the selected chapter first.
 */
using System;
using System.Windows;
using Quanevel.Common.Business;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Core;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using System.Collections.Generic;
using TeacherAssistant.Controls;
using TeacherAssistant.Models.OnlineTest;
using System.Linq;
using TeacherAssistant.Core.Utility;
using Xilium.CefGlue.WPF;
using System.IO;
using TeacherAssistant.Models;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using TeacherAssistant.Services;
using System.Collections.ObjectModel;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// Builds on a paging base over Exercise items and uses its inherited PageIndex, PageSize,
    /// TotalCount, CurrentObjectList, SelectedItems and SelectedChapter. The page, basket and
    /// commands below read and write these as shared state.
    /// </summary>
    public class MyExerciseViewModel : NavPageVMBase<Exercise>
    {
        /// <summary>
        /// QueryData passes this question-type filter unchanged to GetmyQuesList; it defaults to
        /// "0,1,2" from its backing field. The setter raises no change notification and does not
        /// reload, so a caller must run QueryData after changing it.
        /// </summary>
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        /// <summary>
        /// QueryData passes this filter to GetmyQuesList next to Type; it defaults to -1. As with
        /// Type, setting it alone does not trigger a new query.
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }
        /// <summary>
        /// Basket wrapper for the selected chapter, bound by the view. LookBasket replaces it with
        /// a new PushCheckViewModel on every QueryData, so anything that holds the old instance
        /// stops seeing basket changes; the change notification here lets bindings follow.
        /// </summary>
        public PushCheckViewModel Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
                this.RaisePropertyChanged(r => r.Model);
            }
        }

        /// <summary>
        /// The agent is created with "1000", the same value ShowExercisesInBrowser writes into the
        /// page's $QUESTION_SRC$ placeholder. Its Data holds the last request the page sent, which
        /// the constructor's OnDataChanged callback parses.
        /// </summary>
        private CefXHRAgent _myExerciseXhrAgent;
        /// <summary>
        /// Assigned from outside. ShowExercisesInBrowser logs and returns when it is null, but
        /// ShowTip, CheckIsInBasket and the share callbacks call ExecuteJavaScript on it directly.
        /// </summary>
        public WpfCefBrowser Browser { get; set; }
        public double PageHeight
        {
            get
            {
                return pageHeight;
            }
            set
            {
                pageHeight = value;
                this.RaisePropertyChanged(r => r.PageHeight);
            }
        }
        public ListContentType ListContentType
        {
            get
            {
                return _listContentType;
            }
            set
            {
                _listContentType = value;
                this.RaisePropertyChanged(p => p.ListContentType);
            }
        }
        public MainContentType MainContentType
        {
            get
            {
                return _mainContentType;
            }
            set
            {
                _mainContentType = value;
                this.RaisePropertyChanged(p => p.MainContentType);
            }
        }
        public ListViewType ListViewType
        {
            get
            {
                return _listViewType;
            }
            set
            {
                _listViewType = value;
                this.RaisePropertyChanged(p => p.ListViewType);
            }
        }
        public bool BatchIsChecked
        {
            get
            {
                return _batchIsChecked;
            }
            set
            {
                _batchIsChecked = value;
                this.RaisePropertyChanged(p => p.BatchIsChecked);
            }
        }
        /// <summary>
        /// Fixed screen point used by the animations. FlyToBasket aims 40 units right of and below
        /// it, and the push and save success animations start from it.
        /// </summary>
        public Point Point0_0
        {
            get
            {
                return _Point0_0;
            }
            set
            {
                _Point0_0 = value;
                this.RaisePropertyChanged(p => p.Point0_0);
            }
        }

        /// <summary>
        /// HTML模板文件地址
        /// </summary>
        public string localHtmlFile { get; set; }
        private string type = "0,1,2";
        private int level = -1;
        private PushCheckViewModel model;
        /// <summary>
        /// One basket per chapter id. Only LookBasket adds keys and nothing removes them;
        /// ClearBasket empties every collection but keeps the keys. An exercise is identified in a
        /// basket by QuestionId, not by object identity.
        /// </summary>
        private Dictionary<string, ObservableCollection<Exercise>> ExerciseBaskets = new Dictionary<string, ObservableCollection<Exercise>>();
        private ListContentType _listContentType = ListContentType.ContentControl;
        private MainContentType _mainContentType = MainContentType.ContentControl;
        private ListViewType _listViewType = ListViewType.CheckCommand;
        private bool _batchIsChecked = false;
        /// <summary>
        /// Computed once when the object is built, so App.Current.MainWindow must already exist.
        /// For example, with a window 1366 wide and 768 high and App.Rate 1.25, the point is (1266
        /// / 1.25, 683 / 1.25) = (1012.8, 546.4). A later window resize does not move it unless the
        /// property is set again.
        /// </summary>
        private Point _Point0_0 = new Point((App.Current.MainWindow.Width - 100) / App.Rate, (App.Current.MainWindow.Height - 85) / App.Rate);
        /// <summary>
        /// Start point of the animation played after a successful share; this class only reads it.
        /// </summary>
        public Point Position { get; set; }
        private double pageHeight;
        /// <summary>
        /// Wires the page callback and every command; no data is loaded here, so QueryData has to
        /// run before the basket or the page can be used.
        /// </summary>
        public MyExerciseViewModel()
        {
            MainItemsType = MainItemsType.OnlineTest;

            // OnDataChanged fires each time the page sends a request. Every field is read from the
            // agent's Data at the moment the callback runs, including offsetX and offsetY, which
            // the op "7" handler reads later from inside a queued action.
            _myExerciseXhrAgent = new CefXHRAgent("1000");
            _myExerciseXhrAgent.OnDataChanged = () =>
            {
                //这里定义js与c#的交互协议
                string ques_id = CefBrowserHelper.GetParameter(_myExerciseXhrAgent.Data, "question_id");
                // op is compared as a string: "0" is page navigation and needs no exercise; the
                // other codes need an exercise from the current page.
                string op = CefBrowserHelper.GetParameter(_myExerciseXhrAgent.Data, "op");

                // int.Parse throws when pageNum is missing or not a number, and nothing in this
                // callback catches that. A valid value is simply assigned to PageIndex.
                if (op == "0")//翻页
                {
                    var pageNum = CefBrowserHelper.GetParameter(_myExerciseXhrAgent.Data, "pageNum");
                    PageIndex = int.Parse(pageNum);
                }
                else
                {
                    // Looks up the exercise only among the currently loaded page
                    // (CurrentObjectList), matching by QuestionId.
                    var exercise = CurrentObjectList.FirstOrDefault(arg => arg.QuestionId == ques_id);
                    // An unknown id means the page shows items the list no longer holds. The op is
                    // dropped and the page is rebuilt from the current list on the dispatcher, so
                    // the next click refers to items that exist.
                    if (exercise == null)
                    {
                        Logger.Log.Error("我的习题列表中未找到该习题,习题ID: " + ques_id + ",准备重新加载html界面...");
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ShowExercisesInBrowser(CurrentObjectList.ToList());
                        }));
                    }
                    else
                    {
                        // For most ops the UI work is queued with BeginInvoke. Ops "7" and "8" set
                        // IsInBasket before queuing, and ops "9" and "10" change SelectedItems
                        // directly in the callback.
                        switch (op)
                        {
                            // Analysis opens modally only when online, with the collect panel
                            // collapsed; offline shows the standard offline notice.
                            case "1"://分析
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (App.IsOnline)
                                    {
                                        new AnalysisWin2(exercise) { CollectPanel = { Visibility = Visibility.Collapsed } }.ShowDialog();
                                    }
                                    else
                                    {
                                        App.ShowUnOnlineSb();
                                    }
                                }));

                                break;
                            // Sharing is refused for a favorite (Favorite other than "0") and for
                            // an exercise that is already shared. A user with no OrgId gets the
                            // join-a-school tip instead. Only then does ShareView open.
                            case "2"://分享
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        if (App.IsOnline)
                                        {
                                            if (exercise.Favorite != "0")
                                            {
                                                Msg.ShowInfo("收藏的习题不能分享！");
                                                return;
                                            }
                                            if (exercise.IsShared)
                                            {
                                                Msg.ShowInfo("本习题已被分享！");
                                                return;
                                            }
                                            if (string.IsNullOrEmpty(App.User.OrgId))
                                            {
                                                var windows = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                                                windows.ShowDialog();
                                            }
                                            else
                                            {
                                                var view = new ShareView();
                                                // Runs after ShareView closes successfully.
                                                // ShareExercise only starts the request, so the
                                                // shared-exercise page is marked for refresh before
                                                // the server has answered.
                                                view.ClosedSuccessEvent += () =>
                                                {
                                                    ShareExercise(exercise, view.ShareType);
                                                    RefreshManager.AddToRefresh(typeof(SharedExerciseViewModel));
                                                };
                                                view.ShowDialog();
                                            }
                                        }
                                        else
                                        {
                                            App.ShowUnOnlineSb();
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }));
                                break;
                            // Edit opens AddExercise2 pre-filled with the exercise.
                            case "3"://修改
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        if (App.IsOnline)
                                        {
                                            var view = new AddExercise2(exercise);
                                            view.ClosedSuccessEvent += () =>
                                            {
                                                // Copies the original QuestionId onto the edited
                                                // object, so UpdateExercise targets the same record
                                                // and can find the matching basket entry.
                                                view.Model.Exercise.QuestionId = exercise.QuestionId;
                                                UpdateExercise(view.Model.Exercise);
                                            };
                                            view.ShowDialog();
                                        }
                                        else
                                        {
                                            App.ShowUnOnlineSb();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }));

                                break;
                            // Delete asks for confirmation through DeleteView and then removes the
                            // single exercise with DelExercise.
                            case "4"://删除

                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        if (App.IsOnline)
                                        {
                                            var view = new DeleteView();
                                            view.ClosedSuccessEvent += () =>
                                            {
                                                DelExercise(exercise);
                                                // The Favorite value checked here is the one the
                                                // exercise had before the delete was started. Any
                                                // value other than "0" also marks the
                                                // shared-exercise page for refresh.
                                                if (exercise.Favorite != "0")
                                                {
                                                    RefreshManager.AddToRefresh(typeof(SharedExerciseViewModel));
                                                }
                                            };
                                            view.ShowDialog();
                                        }
                                        else
                                        {
                                            App.ShowUnOnlineSb();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }));

                                break;
                            // Changing the share scope needs the user to belong to a school
                            // (non-empty OrgId).
                            case "5"://修改分享范围
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        if (App.IsOnline)
                                        {
                                            if (string.IsNullOrEmpty(App.User.OrgId))
                                            {
                                                var windows = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                                                windows.ShowDialog();
                                            }
                                            else
                                            {
                                                // The stored ShareType string seeds the dialog:
                                                // empty becomes 0 and "2" becomes 2. A non-numeric
                                                // value throws and the empty catch swallows it, so
                                                // no dialog opens.
                                                int shareType = string.IsNullOrEmpty(exercise.ShareType) ? 0 : int.Parse(exercise.ShareType);
                                                var view = new ShareChangeView(shareType);
                                                view.ClosedSuccessEvent += () =>
                                                {
                                                    UpdateShareScope(exercise, view.ShareType);
                                                    RefreshManager.AddToRefresh(typeof(SharedExerciseViewModel));
                                                };
                                                view.ShowDialog();
                                            }
                                        }
                                        else
                                        {
                                            App.ShowUnOnlineSb();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }));

                                break;
                            // Cancelling a share needs no confirmation; the request and the
                            // refresh mark are issued together when online.
                            case "6"://取消分享
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (App.IsOnline)
                                    {
                                        CancelShareExercise(exercise);
                                        RefreshManager.AddToRefresh(typeof(SharedExerciseViewModel));
                                    }
                                    else
                                    {
                                        App.ShowUnOnlineSb();
                                    }
                                }));

                                break;
                            // The flag is set before queuing so FlyToBasket's completion sees it.
                            // If an op "8" arrives while the animation is still running, that op
                            // clears the flag and the completion then adds nothing.
                            case "7"://放进检测
                                exercise.IsInBasket = true;
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        // The current chapter's basket may hold at most 100
                                        // exercises. With 100 already present the request is
                                        // refused and the flag is reset, so the page and the model
                                        // agree that the exercise is not in the basket.
                                        if (ExerciseBaskets[SelectedChapter.ChapterId].Count >= 100)
                                        {
                                            exercise.IsInBasket = false;
                                            Msg.ShowInfo("检测中的习题数不能超过100个！");
                                            return;
                                        }
                                        // addToTest2 switches this item's button on the page to
                                        // the in-basket state. The basket itself changes only when
                                        // the animation finishes.
                                        Browser.ExecuteJavaScript("addToTest2(\"" + exercise.QuestionId + "\")", null, 0);
                                        string offsetX = CefBrowserHelper.GetParameter(_myExerciseXhrAgent.Data, "offsetX");
                                        string offsetY = CefBrowserHelper.GetParameter(_myExerciseXhrAgent.Data, "offsetY");
                                        // When the page reports "NaN" for either offset,
                                        // FlyToBasket uses its default offsets of 0. Otherwise
                                        // both strings are parsed as doubles and passed to the
                                        // animation.
                                        if (offsetX == "NaN" || offsetY == "NaN")
                                        {
                                            FlyToBasket(exercise, SelectedChapter.ChapterId);
                                        }
                                        else
                                        {
                                            FlyToBasket(exercise, SelectedChapter.ChapterId, double.Parse(offsetX), double.Parse(offsetY));
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }));

                                break;
                            // Clearing the flag first also cancels an add still waiting for its
                            // animation to finish. The matching basket entry, if present, is
                            // removed, and Model.ExerciseList is reassigned so the basket view
                            // updates.
                            case "8"://移出检测
                                exercise.IsInBasket = false;
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(exercise.QuestionId))
                                        {
                                            var item = ExerciseBaskets[SelectedChapter.ChapterId].Where(r => r.QuestionId == exercise.QuestionId).FirstOrDefault();
                                            ExerciseBaskets[SelectedChapter.ChapterId].Remove(item);
                                            Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }));
                                break;
                            // Ticking an item adds it to SelectedItems once; a repeated tick for
                            // the same exercise does not duplicate it.
                            case "9"://选中
                                try
                                {
                                    if (!SelectedItems.Contains(exercise))
                                    {
                                        SelectedItems.Add(exercise);
                                    }
                                }
                                catch
                                {
                                }
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    // Compares counts, not contents: with 10 items on the page and
                                    // 10 selected, the header checkbox becomes ticked. Selections
                                    // left over from another page also count toward this total.
                                    if (SelectedItems.Count == CurrentObjectList.Count)
                                    {
                                        ((MyExerciseView)this.View).list.SetTCheckBoxSelect(true);
                                    }
                                }));
                                break;
                            // Unticking any item always clears the header checkbox, whatever else
                            // stays selected.
                            case "10":
                                SelectedItems.Remove(exercise);
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    ((MyExerciseView)this.View).list.SetTCheckBoxSelect(false);
                                }));
                                break;
                            // The exercise's Favorite value decides which other page is marked for
                            // refresh: "1" marks the shared-exercise page and "2" marks the
                            // classic-exercise page. Both marks are set right after the request
                            // starts.
                            case "11"://取消收藏
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if (App.IsOnline)
                                    {
                                        CancelCollectExercise(exercise);
                                        if (exercise.Favorite == "1")
                                        {
                                            RefreshManager.AddToRefresh(typeof(SharedExerciseViewModel));
                                        }
                                        else if (exercise.Favorite == "2")
                                        {
                                            RefreshManager.AddToRefresh(typeof(ClassicExerciseViewModel));
                                        }
                                    }
                                    else
                                    {
                                        App.ShowUnOnlineSb();
                                    }
                                }));
                                break;
                            // Any other op code is only logged.
                            default:
                                Logger.Log.Error("CefBrowser交互的操作未定义,交互来源: 1000(随堂检测), 操作代码: " + op);
                                break;
                        }
                    }
                }
            };
            // Batch move needs at least one selected item. The dialog lists the selected titles
            // and, on success, moves their ids to the chapter chosen in its tree.
            Commands.Add(CommandItem.CreateMoveItem(new DelegateCommand(() =>
            {
                try
                {
                    if (App.IsOnline)
                    {
                        if (SelectedItems.Count < 1)
                        {
                            Msg.ShowInfo("请至少勾选一道习题！");
                            return;
                        }
                        MoveView view = new MoveView();
                        view.TitleContainer.ItemsSource = SelectedItems.Select(r => r.Title).ToList();
                        view.ClosedSuccessEvent += () =>
                        {
                            // SelectedItems is read when the dialog closes, not when it opened.
                            // The tree's selected item is cast to TeachingChapter, and an invalid
                            // cast ends up in the empty catch around the command.
                            MoveExercise(SelectedItems.Select(r => r.QuestionId).ToList(), (TeachingChapter)view.treeView.SelectedItem);
                        };
                        view.ShowDialog();
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch
                {

                }
            }), "移动", "将所选习题移动至其它章节"));

            // Batch delete also needs a selection and a DeleteView confirmation before any request
            // is sent.
            Commands.Add(CommandItem.CreateDeleteItem(new DelegateCommand(() =>
            {
                try
                {
                    if (App.IsOnline)
                    {
                        if (SelectedItems.Count < 1)
                        {
                            Msg.ShowInfo("请至少勾选一道习题！");
                            return;
                        }
                        var view = new DeleteView();
                        view.ClosedSuccessEvent += () =>
                        {
                            BatDelExercise(SelectedItems.Select(r => r.QuestionId).ToList());
                            // Checked after the delete request has started but before QueryData
                            // reloads. If any selected item is a favorite, the shared-exercise
                            // page is marked for refresh.
                            if (SelectedItems.Any(r => r.Favorite != "0"))
                            {
                                RefreshManager.AddToRefresh(typeof(SharedExerciseViewModel));
                            }
                        };
                        view.ShowDialog();
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch
                {
                }
            }), "删除", "删除选中的习题"));

            // Creates a new exercise in SelectedChapter. Success makes AddExercise show a busy
            // prompt and reload the list.
            Add = new DelegateCommand(() =>
            {
                if (App.IsOnline)
                {
                    AddExercise2 view = new AddExercise2();
                    view.Title = "新建习题";
                    view.ClosedSuccessEvent += () =>
                    {
                        AddExercise(SelectedChapter, view.Model.Exercise);
                    };
                    view.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });
            // Import targets SelectedChapter and reloads the list only when the import window
            // reports success through ImportOk.
            Import = new DelegateCommand(() =>
            {
                if (App.IsOnline)
                {
                    ImportExerciseView importView = new ImportExerciseView(SelectedChapter);
                    importView.ImportOk = () =>
                    {
                        QueryData();
                    };
                    importView.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });

            // Switches the list into checkbox-selection mode: the list view type changes,
            // BatchIsChecked is set, and the page's SelectState() script runs.
            TipsClick = new DelegateCommand(() =>
            {
                ListViewType = ListViewType.UnCheckCommand;
                BatchIsChecked = true;
                Browser.ExecuteJavaScript("SelectState()", null, 0);
            });

            // Pushes the whole current basket. AssignWeight runs first because PushExercise reads
            // each exercise's Weight when building the score list.
            DirectPush = new DelegateCommand(() =>
            {
                try
                {
                    if (App.IsOnline)
                    {
                        if (Model.ExerciseList.Count < 1)
                        {
                            Msg.ShowInfo("请至少选择一道习题加入检测！");
                            return;
                        }

                        Model.AssignWeight();
                        PushExercise(Model.PushTitle, Model.ExerciseList, null);
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch
                {

                }
            });

            // Opens a preview of the basket in a separate window that shares the same Model
            // instance. The model's index, first/last state and weights are set up before its
            // browser is assigned and rendered.
            PreviewCheck = new DelegateCommand(() =>
            {
                try
                {
                    if (Model.ExerciseList.Count < 1)
                    {
                        Msg.ShowInfo("请至少选择一道习题加入检测！");
                        return;
                    }

                    PushCheckWin win = new PushCheckWin();
                    Model.UpdateExerciseIndex(0);
                    Model.FirstOrLast();
                    Model.AssignWeight();
                    win.ViewModel = Model;
                    win.ViewModel.Browser = win.browser;
                    win.DataContext = Model;
                    win.ViewModel.ShowExercisesInBrowser();
                    // These delegates let the preview window's buttons reuse this class's push and
                    // save logic on whatever list the window passes back.
                    win.PushEvent = new Action<string, ObservableCollection<Exercise>, Action>(PushExercise);
                    win.SaveEvent = new Action<string, ObservableCollection<Exercise>, Action>(SaveCheck);
                    // The preview can change the shared basket, so when the window closes every
                    // item on the page is synced back to the basket state.
                    win.Closed += (ss, dd) =>
                    {
                        CheckIsInBasket();
                    };
                    win.ShowDialog();
                }
                catch
                {

                }
            });
            // Same checks as DirectPush, but the basket is saved with SaveCheck instead of being
            // pushed to classes.
            SaveCheckCommand = new DelegateCommand(() =>
            {
                if (App.IsOnline)
                {
                    if (Model.ExerciseList.Count < 1)
                    {
                        Msg.ShowInfo("请至少选择一道习题加入检测！");
                        return;
                    }

                    Model.AssignWeight();
                    SaveCheck(Model.PushTitle, Model.ExerciseList, null);
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });
            // Clears only the selected chapter's basket; baskets of other chapters are untouched.
            // Reassigning Model.ExerciseList refreshes the basket view.
            ClearCheck = new DelegateCommand(() =>
            {
                try
                {
                    ExerciseBaskets[SelectedChapter.ChapterId].Clear();
                    Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
                }
                catch
                {

                }
            });
        }

        public DelegateCommand<Exercise> Edit { get; private set; }
        public DelegateCommand<Exercise> Share { get; private set; }
        public DelegateCommand<Exercise> UpdateShare { get; private set; }
        public DelegateCommand Add { get; private set; }
        public DelegateCommand Import { get; private set; }
        public DelegateCommand<Exercise> Delete { get; private set; }
        public DelegateCommand<Exercise> PutIntoBasket { get; private set; }
        public DelegateCommand<Exercise> TakeOutBasket { get; private set; }
        public DelegateCommand DirectPush { get; private set; }
        public DelegateCommand PreviewCheck { get; private set; }
        public DelegateCommand SaveCheckCommand { get; private set; }
        public DelegateCommand ClearCheck { get; private set; }
        public DelegateCommand TipsClick { get; private set; }
        /// <summary>
        /// A new command instance is created on each read of this property.
        /// </summary>
        public DelegateCommand GotoClassicExercise
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    App.Shell.Select(ShellViewEnum.ClassicalContentArea, 3);
                });
            }
        }

        /// <summary>
        /// 执行习题的飞行动画
        /// </summary>
        /// <param name="exercise"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        private void FlyToBasket(Exercise exercise, string currentChapterId, double offsetX = 0, double offsetY = 0)
        {
            // Plays the fly animation from the mouse to Point0_0 offset by 40, using an image
            // chosen by the exercise's QuestionType name. The basket is updated only in the
            // completion callback. currentChapterId is captured when the call is made, so a
            // chapter switch during the flight still adds the exercise to the chapter it was
            // picked from.
            MainWindowSbUtility.Instance.StartSbByMouseToPoint(new Point(Point0_0.X + 40, Point0_0.Y + 40), new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Images/OnlineTest/" + exercise.QuestionType + ".png", UriKind.Relative)), 0, offsetX, offsetY, () =>
            {
                // Re-checks the flag because op "8" may have cleared it during the animation, and
                // skips ids already in that basket so repeated clicks add the exercise once.
                if (exercise.IsInBasket)
                {
                    var basket = ExerciseBaskets[currentChapterId];
                    if (!basket.Select(r => r.QuestionId).Contains(exercise.QuestionId))
                    {
                        ExerciseBaskets[currentChapterId].Add(exercise);
                        // The visible Model follows only if the user is still on the same chapter.
                        // Otherwise the add lands silently in the other chapter's basket.
                        if (SelectedChapter.ChapterId == currentChapterId)
                        {
                            Model.ExerciseList = ExerciseBaskets[currentChapterId];
                        }
                    }
                }
            }, 0.9, 0.8);
        }

        /// <summary>
        /// Empties every chapter's basket while keeping the keys, then points Model at the selected
        /// chapter's now-empty collection. When no basket exists for the selected chapter yet, the
        /// lookup throws and the empty catch swallows it.
        /// </summary>
        public void ClearBasket()
        {
            try
            {
                foreach (var key in ExerciseBaskets.Keys)
                {
                    ExerciseBaskets[key].Clear();
                }
                Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
            }
            catch
            {

            }
        }

        /// <summary>
        /// 查看检测
        /// </summary>
        /// <param name="chapterId"></param>
        private void LookBasket(string chapterId)
        {
            // Creates an empty basket the first time a chapter is shown; this is the only place
            // keys are added to ExerciseBaskets.
            if (!ExerciseBaskets.ContainsKey(chapterId))
            {
                ExerciseBaskets.Add(chapterId, new ObservableCollection<Exercise>());
            }
            // Each call builds a new PushCheckViewModel around the chapter's existing collection,
            // titled with the chapter name plus the test suffix. The basket contents survive
            // chapter switches, but the Model object does not.
            Model = new PushCheckViewModel(ExerciseBaskets[chapterId], SelectedChapter.ObjectName + "-检测");
        }

        /// <summary>
        /// 检查检测状态
        /// </summary>
        public void CheckIsInBasket()
        {
            // Makes every loaded exercise's IsInBasket, and the page's add/remove buttons, match
            // the current chapter's basket by QuestionId. It is called before rendering in
            // QueryData, and again after the preview window closes.
            foreach (var item in CurrentObjectList)
            {
                if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(item.QuestionId))
                {
                    item.IsInBasket = true;
                    Browser.ExecuteJavaScript("addToTest2(\"" + item.QuestionId + "\")", null, 0);
                }
                else
                {
                    item.IsInBasket = false;
                    Browser.ExecuteJavaScript("removeFromTest2(\"" + item.QuestionId + "\")", null, 0);
                }
            }
        }
        /// <summary>
        /// Rebuilds SelectedItems from the basket: an exercise is selected exactly when it is in
        /// the current chapter's basket. The header checkbox is ticked only when every loaded item
        /// ended up selected.
        /// </summary>
        public void syncSelectedItem()
        {
            SelectedItems.Clear();
            foreach (var item in CurrentObjectList)
            {
                if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(item.QuestionId))
                {
                    item.IsInBasket = true;
                    SelectedItems.Add(item);
                }
            }
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (SelectedItems.Count == CurrentObjectList.Count)
                {
                    ((MyExerciseView)this.View).list.SetTCheckBoxSelect(true);
                }
                else
                {
                    ((MyExerciseView)this.View).list.SetTCheckBoxSelect(false);
                }
            }));
        }

        #region 接口调用
        /// <summary>
        /// 添加习题
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="ex"></param>
        private void AddExercise(TeachingChapter tc, Exercise ex)
        {
            // Shows a global busy prompt, runs the add on a background task, and on success closes
            // the prompt and reloads. Success requires both no error and a true result; anything
            // else is logged and reported as a failure.
            Msg.ShowBusyPrompt("添加中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.AddExercise(tc, ex);
            }, (e) =>
            {
                if (e.Error == null && e.Result)//保存成功
                {
                    Msg.CloseBusyPrompt();
                    QueryData();
                }
                else
                {
                    //保存失败
                    Logger.Log.Error("添加习题失败！", e.Error);
                    Msg.CloseBusyPrompt("添加习题失败", PromptEnum.Error);
                }
            });
        }

        /// <summary>
        /// 修改习题
        /// </summary>
        /// <param name="ex"></param>
        private void UpdateExercise(Exercise ex)
        {
            // Status for one item goes through ShowTip: "2" with the pending text, "3" with empty
            // text when the call returns, then "4" with the success text or "1" with the failure
            // text.
            ShowTip(ex.QuestionId, "更新中，请稍候...", "2");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.UpdateExercise(ex);
            }, (e) =>
            {
                ShowTip(ex.QuestionId, "", "3");
                if (e.Error == null && e.Result)//修改成功
                {
                    ShowTip(ex.QuestionId, "修改成功！", "4");
                    QueryData();
                    // A basket entry is replaced in place so its position in the test is kept. For
                    // example, a basket of [A, B, C] with B edited becomes [A, B', C]: B is
                    // removed at index 1 and the edited object is inserted at index 1.
                    if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(ex.QuestionId))
                    {
                        var item = ExerciseBaskets[SelectedChapter.ChapterId].Where(r => r.QuestionId == ex.QuestionId).FirstOrDefault();
                        var index = ExerciseBaskets[SelectedChapter.ChapterId].IndexOf(item);
                        ExerciseBaskets[SelectedChapter.ChapterId].Remove(item);
                        ExerciseBaskets[SelectedChapter.ChapterId].Insert(index, ex);
                    }
                    Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
                }
                else
                {
                    //修改失败
                    Logger.Log.Error("修改习题失败！", e.Error);
                    ShowTip(ex.QuestionId, "修改习题失败！", "1");
                }
            });
        }

        /// <summary>
        /// 删除习题
        /// </summary>
        /// <param name="exercise"></param>
        private void DelExercise(Exercise exercise)
        {
            // A single delete goes through BatDelExercise with a one-id list, then drops the
            // exercise from the current chapter's basket and reloads the page.
            ShowTip(exercise.QuestionId, "删除中，请稍候...", "2");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.BatDelExercise(new List<string>() { exercise.QuestionId });
            }, (e) =>
            {
                ShowTip(exercise.QuestionId, "", "3");
                if (e.Error == null && e.Result)//删除成功
                {
                    ShowTip(exercise.QuestionId, "删除成功！", "4");
                    QueryData();
                    if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(exercise.QuestionId))
                    {
                        var item = ExerciseBaskets[SelectedChapter.ChapterId].Where(r => r.QuestionId == exercise.QuestionId).FirstOrDefault();
                        var index = ExerciseBaskets[SelectedChapter.ChapterId].IndexOf(item);
                        ExerciseBaskets[SelectedChapter.ChapterId].Remove(item);
                    }
                    Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
                }
                else
                {
                    //删除失败
                    Logger.Log.Error("删除习题失败！", e.Error);
                    ShowTip(exercise.QuestionId, "删除习题失败！", "1");
                }
            });
        }
        /// <summary>
        /// 批量删除习题
        /// </summary>
        /// <param name="questionIdList"></param>
        private void BatDelExercise(List<string> questionIdList)
        {
            // Batch delete uses the global busy prompt instead of per-item tips. On success it
            // reloads and removes each deleted id from the current chapter's basket.
            Msg.ShowBusyPrompt("删除中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.BatDelExercise(questionIdList);
            }, (e) =>
            {
                if (e.Error == null && e.Result)//删除成功
                {
                    Msg.CloseBusyPrompt();
                    QueryData();
                    // Ids not in the basket are skipped. Deleted items that sit in other chapters'
                    // baskets are not touched here.
                    foreach (var questionId in questionIdList)
                    {
                        if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(questionId))
                        {
                            var item = ExerciseBaskets[SelectedChapter.ChapterId].Where(r => r.QuestionId == questionId).FirstOrDefault();
                            var index = ExerciseBaskets[SelectedChapter.ChapterId].IndexOf(item);
                            ExerciseBaskets[SelectedChapter.ChapterId].Remove(item);
                        }
                    }
                    Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
                }
                else
                {
                    //删除失败
                    Logger.Log.Error("删除习题失败！", e.Error);
                    Msg.CloseBusyPrompt("删除失败", PromptEnum.Error);
                }
            });
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="questionIdList"></param>
        /// <param name="tc"></param>
        private void MoveExercise(List<string> questionIdList, TeachingChapter tc)
        {
            // Moves the listed ids to the target chapter on the server and then reloads the page.
            Msg.ShowBusyPrompt("移动中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.BatMoveExercise(questionIdList, tc.ChapterId, tc.ObjectName);
            }, (e) =>
            {
                if (e.Error == null && e.Result)//移动成功
                {
                    Msg.CloseBusyPrompt();
                    QueryData();
                    // Moving within the same chapter leaves the basket as it is. Moving elsewhere
                    // removes the moved items from the current chapter's basket, because the list
                    // for this chapter no longer contains them.
                    if (SelectedChapter.ChapterId != tc.ChapterId)
                    {
                        foreach (var questionId in questionIdList)
                        {
                            if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(questionId))
                            {
                                var item = ExerciseBaskets[SelectedChapter.ChapterId].Where(r => r.QuestionId == questionId).FirstOrDefault();
                                var index = ExerciseBaskets[SelectedChapter.ChapterId].IndexOf(item);
                                ExerciseBaskets[SelectedChapter.ChapterId].Remove(item);
                            }
                        }
                        Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
                    }
                }
                else
                {
                    //移动失败
                    Logger.Log.Error("移动习题失败！", e.Error);
                    Msg.CloseBusyPrompt("移动失败", PromptEnum.Error);
                }
            });
        }

        /// <summary>
        /// 分享习题
        /// </summary>
        /// <param name="exercise"></param>
        /// <param name="shareType"></param>
        private void ShareExercise(Exercise exercise, string shareType)
        {
            // Shares one exercise with the chosen share type, showing progress on that item
            // through ShowTip.
            ShowTip(exercise.QuestionId, "分享中，请稍候...", "2");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.ShareExercise(exercise.QuestionId, shareType);
            }, (e) =>
            {
                ShowTip(exercise.QuestionId, "", "3");
                if (e.Error == null && e.Result)
                {
                    ShowTip(exercise.QuestionId, "分享成功！", "4");
                    // Plays the success animation from Position and stores the new share type on
                    // the exercise. The page's share state is then set to "1" together with
                    // SharEnableText, without reloading the page.
                    MainWindowSbUtility.Instance.StartSbByPoint(Position, new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Images/ImgMain/YellowRating.png", UriKind.Relative)), AnimationFlyEnum.Tab3);
                    exercise.ShareType = shareType;
                    Browser.ExecuteJavaScript("UpdateShareStatus(\"" + exercise.QuestionId + "\",\"1\",\"" + exercise.SharEnableText + "\")", null, 0);
                }
                else
                {
                    Logger.Log.Error("分享失败！", e.Error);
                    ShowTip(exercise.QuestionId, "分享失败！", "1");
                }
            });
        }

        /// <summary>
        /// 修改分享范围
        /// </summary>
        /// <param name="exercise"></param>
        private void UpdateShareScope(Exercise exercise, string shareType)
        {
            // Changes the scope of an existing share. On success only ShareType on the exercise
            // changes; no script updates the page.
            ShowTip(exercise.QuestionId, "分享范围修改中，请稍候...", "2");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.UpdateShareScope(exercise.QuestionId, shareType);
            }, (e) =>
            {
                ShowTip(exercise.QuestionId, "", "3");
                if (e.Error == null && e.Result)
                {
                    ShowTip(exercise.QuestionId, "分享范围修改成功！", "4");
                    exercise.ShareType = shareType;
                }
                else
                {
                    Logger.Log.Error("分享范围修改失败！", e.Error);
                    ShowTip(exercise.QuestionId, "分享范围修改失败！", "1");
                }
            });
        }

        /// <summary>
        /// 取消分享
        /// </summary>
        /// <param name="exercise"></param>
        private void CancelShareExercise(Exercise exercise)
        {
            // Cancels the share through CancelmyQuestion with the configured cancel URL. On
            // success ShareType becomes "0" and the page's share state is set to "0".
            ShowTip(exercise.QuestionId, "取消分享中，请稍候...", "2");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.CancelmyQuestion(new List<string>() { exercise.QuestionId }, AppConfig.CancelShareExseciseUrl);
            }, (e) =>
            {
                ShowTip(exercise.QuestionId, "", "3");
                if (e.Error == null && e.Result)
                {
                    ShowTip(exercise.QuestionId, "取消分享成功！", "4");
                    exercise.ShareType = "0";
                    Browser.ExecuteJavaScript("UpdateShareStatus(\"" + exercise.QuestionId + "\",\"0\",\"" + exercise.SharEnableText + "\")", null, 0);
                }
                else
                {
                    Logger.Log.Error("取消分享失败！", e.Error);
                    ShowTip(exercise.QuestionId, "取消分享失败！", "1");
                }
            });
        }

        /// <summary>
        /// 取消收藏习题
        /// </summary>
        /// <param name="exercise"></param>
        private void CancelCollectExercise(Exercise exercise)
        {
            // Cancelling a favorite issues the same BatDelExercise request used for deleting. On
            // success it reloads the page and removes the exercise from the current chapter's
            // basket.
            ShowTip(exercise.QuestionId, "取消收藏中，请稍候...", "2");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.BatDelExercise(new List<string>() { exercise.QuestionId });
            }, (e) =>
            {
                ShowTip(exercise.QuestionId, "", "3");
                if (e.Error == null && e.Result)//取消成功
                {
                    ShowTip(exercise.QuestionId, "取消收藏成功！", "4");
                    QueryData();
                    if (ExerciseBaskets[SelectedChapter.ChapterId].Select(r => r.QuestionId).Contains(exercise.QuestionId))
                    {
                        var item = ExerciseBaskets[SelectedChapter.ChapterId].Where(r => r.QuestionId == exercise.QuestionId).FirstOrDefault();
                        var index = ExerciseBaskets[SelectedChapter.ChapterId].IndexOf(item);
                        ExerciseBaskets[SelectedChapter.ChapterId].Remove(item);
                    }
                    Model.ExerciseList = ExerciseBaskets[SelectedChapter.ChapterId];
                }
                else
                {
                    //取消失败
                    Logger.Log.Error("取消收藏失败！", e.Error);
                    ShowTip(exercise.QuestionId, "取消收藏失败！", "1");
                }
            });
        }

        /// <summary>
        /// 推送习题
        /// </summary>
        /// <param name="pushTitle"></param>
        /// <param name="classList"></param>
        private void PushExercise(TeachingChapter tc, List<string> questionIdList, List<int> questionScoreList, string pushTitle, List<Class> classList)
        {
            // The server call behind the push dialog. questionIdList and questionScoreList are
            // matched by position, and the animation from Point0_0 plays only on success.
            Msg.ShowBusyPrompt("推送中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.PushExercise(tc, questionIdList, questionScoreList, pushTitle, classList, 0);
            }, (e) =>
            {

                if (e.Error == null && e.Result)//推送成功
                {
                    Msg.CloseBusyPrompt();
                    MainWindowSbUtility.Instance.StartSbByPoint(Point0_0, new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Images/ImgMain/YellowRating.png", UriKind.Relative)), AnimationFlyEnum.Tab1);
                }
                else
                {
                    //推送失败
                    Logger.Log.Error("推送失败！", e.Error);
                    Msg.CloseBusyPrompt("推送失败", PromptEnum.Error);
                }
            });
        }

        /// <summary>
        /// Calls the page's ShowCollectTip for one item. In this class status "2" goes with pending
        /// texts, "3" with an empty text, "4" with success texts and "1" with failure texts.
        /// </summary>
        private void ShowTip(string questionId, string content, string status)
        {
            Browser.ExecuteJavaScript("ShowCollectTip(\"" + questionId + "\",\"" + content + "\",\"" + status + "\")", null, 0);
        }

        #region
        /// <summary>
        /// Reloads the current page for SelectedChapter. It resets the empty and timeout flags and
        /// prepares the chapter's basket before any network work, so basket lookups are valid even
        /// when the fetch fails or the app is offline.
        /// </summary>
        public override void QueryData()
        {
            try
            {
                IsEmpty = false;
                IsTimeout = false;
                LookBasket(SelectedChapter.ChapterId);
                if (App.IsOnline)
                {
                    IsBusy = true;
                    AsyncHelper.DoAsync(() =>
                    {
                        // Inside the background task the list is fetched and assigned to
                        // CurrentObjectList, the basket state is synced and the HTML is rendered,
                        // all before the completion callback runs.
                        IsExpandedFittle = false;
                        var list = OnlineTestManager.Instance.GetmyQuesList(SelectedChapter.ChapterId, 0, Level, Type, PageIndex, PageSize);
                        TotalCount = list.PageInfo.RecordCount;
                        if (list != null && list.DataList.Count > 0)
                        {
                            CurrentObjectList = new ObservableCollection<Exercise>(list.DataList);
                            // Runs before rendering because the templates read IsInBasket to
                            // choose between the add and remove buttons.
                            CheckIsInBasket();
                            ShowExercisesInBrowser(CurrentObjectList.ToList());
                        }
                        return list;
                    }, (e) =>
                    {
                        IsBusy = false;
                        // The completion callback only sets view state: content is shown when
                        // items came back; otherwise the list is cleared and the page is flagged
                        // as empty.
                        if (e.Error == null)//取数据成功
                        {
                            if (e.Result != null && e.Result.DataList != null && e.Result.DataList.Count > 0)
                            {
                                MainContentType = MainContentType.ContentControl;
                            }
                            else
                            {
                                IsBusy = false;
                                MainContentType = MainContentType.None;
                                IsEmpty = true;
                                CurrentObjectList.Clear();
                            }
                        }
                        else
                        {
                            IsBusy = false;
                            CurrentObjectList.Clear();
                            MainContentType = MainContentType.None;
                            //取数据异常
                            Logger.Log.Warn("获取我的习题失败！", e.Error);
                            // Only a WebException sets IsTimeout; other errors just clear the list
                            // and log a warning.
                            if (e.Error is System.Net.WebException)
                                IsTimeout = true;
                        }
                    });
                }
                else
                {
                    // Offline, the page is reset to an empty state with a zero count and no server
                    // call is made.
                    IsBusy = false;
                    IsTimeout = false;
                    IsEmpty = true;
                    TotalCount = 0;
                    MainContentType = MainContentType.None;
                    CurrentObjectList.Clear();
                }
            }
            catch
            {
                // An exception thrown while starting the query only clears the busy flag.
                IsBusy = false;
            }
        }
        #endregion

        /// <summary>
        /// Opens the class picker and pushes only after it closes successfully. Ids and weights are
        /// both projected from exerciseList in the same order, so each score stays paired with its
        /// question. The optional action runs after the push has started.
        /// </summary>
        protected void PushExercise(string pushTitle, ObservableCollection<Exercise> exerciseList, Action action)
        {
            PushView2 view2 = new TeacherAssistant.Controls.PushView2();
            view2.ClosedSuccessEvent += () =>
            {
                PushExercise(SelectedChapter, exerciseList.Select(r => r.QuestionId).ToList(), exerciseList.Select(r => r.Weight).ToList(), pushTitle, view2.SelectedClassStudent);
                RefreshManager.AddToRefresh(typeof(PushedExerciseViewModel));
                if (action != null)
                {
                    action();
                }
            };
            view2.ShowDialog();
        }

        /// <summary>
        /// Saves the list as a paper for SelectedChapter with ids and weights paired by position;
        /// only the success path plays the animation.
        /// </summary>
        private void SaveCheck(string pushTitle, ObservableCollection<Exercise> exerciseList, Action action)
        {
            Msg.ShowBusyPrompt("保存中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return OnlineTestManager.Instance.SaveExamPaper(0, SelectedChapter, pushTitle, exerciseList.Select(r => r.QuestionId).ToList(), exerciseList.Select(r => r.Weight).ToList());
            }, (e) =>
            {
                if (e.Error == null && e.Result)//保存成功
                {
                    Msg.CloseBusyPrompt();
                    MainWindowSbUtility.Instance.StartSbByPoint(Point0_0, new System.Windows.Media.Imaging.BitmapImage(new Uri("../../Images/ImgMain/YellowRating.png", UriKind.Relative)), AnimationFlyEnum.Tab1);
                }
                else
                {
                    //保存失败
                    Logger.Log.Error("保存失败！", e.Error);
                    Msg.CloseBusyPrompt("保存失败", PromptEnum.Error);
                }
            });
            // These lines run as soon as the save request is started, not when it completes, so
            // the pushed page is marked and action runs whatever the result is.
            RefreshManager.AddToRefresh(typeof(PushedExerciseViewModel));
            if (action != null)
            {
                action();
            }
        }
        #endregion
        protected override void Load(object sender, RoutedEventArgs e)
        {
        }
        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Any refresh request simply reruns QueryData; its argument is ignored.
        /// </summary>
        public void RefreshView(object o)
        {
            QueryData();
        }


        public override void PageSwitch()
        {
        }

        /// <summary>
        /// HTML模块的值
        /// </summary>
        private void ShowExercisesInBrowser(List<Exercise> exerciseList)
        {
            // Renders the given exercises into myExercises.html and navigates the browser to it.
            // Template and write failures are logged and leave the previous page on screen.
            try
            {
                if (Browser == null)
                {
                    Logger.Log.Error("CefBrowser的引用竟然是null。。");
                    return;
                }
                string appDir = AppDomain.CurrentDomain.BaseDirectory;
                // Both templates are read from data\ExerciseTemplate\template under the app's base
                // directory on every render.
                string templatePath = Path.Combine(appDir, @"data\ExerciseTemplate\template\");

                //主界面的模板内容
                var mainTemplate = File.ReadAllText(templatePath + "mainPage_template.txt");

                //列表项的模板内容
                var childTemplate = File.ReadAllText(templatePath + "myExercise_template.txt");

                // With a null or empty list nothing is written and the browser is not navigated,
                // so the previous page stays visible.
                if (exerciseList != null && exerciseList.Count > 0)
                {
                    string exerciseListHtml = "";
                    foreach (Exercise ex in exerciseList)
                    {
                        // Each exercise starts from a fresh copy of the item template;
                        // string.Replace returns new strings, so childTemplate itself never
                        // changes.
                        var exTemplate = childTemplate;

                        // Each level maps to a label and a CSS class l1 to l5. A level or question
                        // type outside these cases leaves its placeholder text in the item.
                        switch (ex.Level)
                        {
                            case ExerciseLevel.容易:
                                exTemplate = exTemplate.Replace("$HARD_LEVEL$", "<span class=\"exeHard l1\">容易</span>");
                                break;
                            case ExerciseLevel.较易:
                                exTemplate = exTemplate.Replace("$HARD_LEVEL$", "<span class=\"exeHard l2\">较易</span>");
                                break;
                            case ExerciseLevel.一般:
                                exTemplate = exTemplate.Replace("$HARD_LEVEL$", "<span class=\"exeHard l3\">一般</span>");
                                break;
                            case ExerciseLevel.较难:
                                exTemplate = exTemplate.Replace("$HARD_LEVEL$", "<span class=\"exeHard l4\">较难</span>");
                                break;
                            case ExerciseLevel.困难:
                                exTemplate = exTemplate.Replace("$HARD_LEVEL$", "<span class=\"exeHard l5\">困难</span>");
                                break;
                            default:
                                break;
                        }
                        switch (ex.QuestionType)
                        {
                            case QuestionType.单选题:
                                exTemplate = exTemplate.Replace("$QUESTION_TYPE$", "单选");
                                break;
                            case QuestionType.多选题:
                                exTemplate = exTemplate.Replace("$QUESTION_TYPE$", "多选");
                                break;
                            case QuestionType.判断题:
                                exTemplate = exTemplate.Replace("$QUESTION_TYPE$", "判断");
                                break;
                            case QuestionType.填空题:
                                exTemplate = exTemplate.Replace("$QUESTION_TYPE$", "填空");
                                break;
                            default:
                                break;
                        }
                        // In this page every item starts with its checkbox hidden, its operation
                        // bar shown and its check state set to unChecked.
                        exTemplate = exTemplate.Replace("$CHECKBOX_VISIBILITY$", "none");
                        exTemplate = exTemplate.Replace("$OPERATE_VISIBILITY$", "flex");

                        exTemplate = exTemplate.Replace("$ISCHECKED$", "unChecked");

                        //添加课本来源信息
                        exTemplate = exTemplate.Replace("$SOURCE_VISIBILITY$", ex.VisUserName == 0 ? "inline-block" : "none");
                        exTemplate = exTemplate.Replace("$SOURCE$", ex.FromInfo);

                        //答案
                        exTemplate = exTemplate.Replace("$ANSWER$", ex.GetShowAnswer());
                        // The two basket buttons are complementary, so exactly one of them is
                        // visible depending on IsInBasket.
                        exTemplate = exTemplate.Replace("$REMOVE_FROM_TEST$", ex.IsInBasket ? "inline-block" : "none");
                        exTemplate = exTemplate.Replace("$ADD_TO_TEST$", ex.IsInBasket ? "none" : "inline-block");

                        //习题文字内容
                        exTemplate = exTemplate.Replace("$TITLE$", ex.Title);
                        //习题ID
                        exTemplate = exTemplate.Replace("$QUESTION_ID$", ex.QuestionId);

                        //是否显示分享按钮
                        exTemplate = exTemplate.Replace("$SHARE_VISIBILITY$", ex.SharEnableVis == 0 ? "none" : "block");

                        //是否显示编辑按钮
                        exTemplate = exTemplate.Replace("$EDIT_VISIBILITY$", ex.Favorite == "2" ? "none" : "block");

                        // 更改分享范围 和取消分享的显示
                        exTemplate = exTemplate.Replace("$SHARED_VISIBILITY$", ex.UpdateShareEnableVis == 0 ? "inline-block" : "none");
                        //区域信息
                        exTemplate = exTemplate.Replace("$SHARE_AREA$", ex.SharEnableText);
                        // 取消收藏的显示
                        exTemplate = exTemplate.Replace("$COLLECTED_VISIBILITY$", ex.VisUserName == 0 ? "inline-block" : "none");
                        // Item values such as Title, FromInfo and option Content are inserted into
                        // the HTML as they are.
                        exTemplate = exTemplate.Replace("$CANCEL_COLLECT_VISIBILITY$", ex.VisUserName == 0 ? "block" : "none");

                        // Options become numbered divs in list order; null entries are skipped,
                        // and a null Options list produces no options.
                        var optionsHtml = "";
                        if (ex.Options != null)
                        {
                            foreach (var item in ex.Options)
                            {
                                if (item == null)
                                    continue;
                                optionsHtml += "<div class=\"optItem\"><var class=\"optNum\">" + item.Number + ". </var>" + item.Content + "</div>";
                            }
                        }
                        exTemplate = exTemplate.Replace("$OPTION_LIST$", optionsHtml);
                        exerciseListHtml += exTemplate;
                    }

                    //页数统计
                    mainTemplate = mainTemplate.Replace("$TOTALCOUNT$", TotalCount.ToString());
                    // Ceiling division: with 23 records and PageSize 10 the remainder 3 gives 2 +
                    // 1 = 3 pages, while 20 records give exactly 2. A PageSize of 0 would throw
                    // here.
                    int PageTotal = TotalCount % PageSize > 0 ? (TotalCount / PageSize + 1) : (TotalCount / PageSize);
                    mainTemplate = mainTemplate.Replace("$PAGETOTAL$", PageTotal.ToString());
                    mainTemplate = mainTemplate.Replace("$PAGEINDEX$", PageIndex.ToString());

                    //添加内容
                    mainTemplate = mainTemplate.Replace("$ITEMS$", exerciseListHtml);
                    // Uses the same "1000" as the agent created in the constructor, so requests
                    // from this page reach that agent's callback.
                    mainTemplate = mainTemplate.Replace("$QUESTION_SRC$", "1000");

                    // App.Rate is passed to the page as $SCALE_RATE$, the same rate that divides
                    // Point0_0.
                    mainTemplate = mainTemplate.Replace("$SCALE_RATE$", App.Rate.ToString());
                    var result = mainTemplate;

                    //写到html文件中
                    localHtmlFile = Path.Combine(appDir, @"data\ExerciseTemplate\", "myExercises.html");
                    try
                    {
                        // File.OpenWrite does not truncate an existing file, so SetLength(0) is
                        // needed to keep the tail of a longer previous page from staying after the
                        // new content.
                        FileStream fs = File.OpenWrite(localHtmlFile);
                        fs.SetLength(0);
                        StreamWriter sw = new StreamWriter(fs);
                        sw.WriteLine(result);
                        sw.Close();
                        fs.Close();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error("IO异常", ex);
                        return;
                    }
                    // Navigates only after a successful write, to the file URL built from the
                    // absolute path.
                    Browser.NavigateTo("file:///" + localHtmlFile);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("我的习题界面展示出错", ex);
            }
        }
    }
}
