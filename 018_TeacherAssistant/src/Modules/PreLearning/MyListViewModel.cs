/*
 * Shows the teacher's own guidances for the selected chapter and carries out the actions on them.
 * QueryData loads one page for SelectedChapter in the background, wraps each result in a
 * PLearningItem whose ItemAction routes drop-down choices to DropDownCommon, and swaps in a new
 * CurrentObjectList. Most entry points check App.IsOnline first and otherwise call
 * App.ShowUnOnlineSb. Many of them open a dialog and start the PreLearningManager call only from
 * that dialog's ClosedSuccessEvent, through AsyncHelper.DoAsync, which runs the work and then a
 * callback that reads e.Error and e.Result. Most success callbacks end in QueryData, so the list
 * is reloaded rather than edited in place, and some actions also queue a refresh of
 * SharedListViewModel or ClassicListViewModel through RefreshManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.Models.PreLearning;
using Quanevel.Common.Business;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using Quanevel.Common.Network;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// Page view model over PLearningItem rows. The paging values (PageIndex, PageSize,
    /// TotalCount), SelectedItems, SelectedChapter, the toolbar Commands list and CurrentObjectList
    /// all come from NavPageVMBase and are not declared here.
    /// </summary>
    public class MyListViewModel : NavPageVMBase<PLearningItem>
    {
        #region Initialize

        /// <summary>
        /// Lock object used only while GetInstance creates the shared instance. It is static, so
        /// every caller uses the same lock.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Shared instance returned by GetInstance. It is null until the first request, and null
        /// again after ClearInstance.
        /// </summary>
        private static MyListViewModel instance;
        /// <summary>
        /// Row preview. It goes through PreviewLearning, which closes the row's popup before
        /// opening the preview window.
        /// </summary>
        public DelegateCommand<Models.PreLearning.PLearning> Preview { get; private set; }
        /// <summary>
        /// Unlike Preview, this leaves PopupIsOpen as it is and sends a message-queue code before
        /// opening the same preview window.
        /// </summary>
        public DelegateCommand<Models.PreLearning.PLearning> DoubleClickPreview { get; private set; }
        /// <summary>
        /// Single-row delete from the row's popup. It asks for confirmation and then reuses the
        /// batch delete with a one-id list.
        /// </summary>
        public DelegateCommand<Models.PreLearning.PLearning> Delete { get; private set; }
        /// <summary>
        /// Opens the push history of one guidance in a modal window.
        /// </summary>
        public DelegateCommand<Models.PreLearning.PLearning> HistoryPush { get; private set; }

        /// <summary>
        /// The string parameter only chooses which message code is sent: "0" and "1" each send
        /// their own code, and any other value sends none but still goes on to creation.
        /// </summary>
        public DelegateCommand<string> NewPreLearning { get; set; }
        /// <summary>
        /// Declared as ICommand but built as DelegateCommand&lt;PLearningItem&gt;, so its parameter
        /// must be a row item rather than a plain PLearning like the commands above.
        /// </summary>
        public ICommand Rename { get; private set; }

        /// <summary>
        /// Only builds the commands and adds two toolbar items. No data is loaded here, and the
        /// list stays empty until QueryData is called.
        /// </summary>
        public MyListViewModel()
        {
            this.Preview = new DelegateCommand<Models.PreLearning.PLearning>(obj => this.PreviewLearning(obj));
            this.DoubleClickPreview = new DelegateCommand<Models.PreLearning.PLearning>(
                obj =>
                {
                    if (App.IsOnline)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC015");
                        // Both this handler and PreviewLearning pass "0" unchanged as the second
                        // argument of PreviewLearningView.
                        var previewView = new PreviewLearningView(obj.GuidanceId, "0");
                        previewView.ShowDialog();
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }

                });
            Delete = new DelegateCommand<Models.PreLearning.PLearning>(
                obj =>
                {
                    try
                    {
                        // The popup is closed before the online check, so it also closes when the
                        // user is offline.
                        obj.PopupIsOpen = false;
                        if (App.IsOnline)
                        {
                            MessageQueueManage.MessageQueue("KQDX-PC022");
                            var deleteView = new DeleteView();
                            // The delete runs only if the confirmation dialog closes with success.
                            // Cancelling sends nothing to the server.
                            deleteView.ClosedSuccessEvent += () =>
                            {
                                // Putting the single id in a list reuses BatDelPreLearning, so the
                                // user gets the same page-wide busy prompt and reload as with the
                                // toolbar delete.
                                var guideList = new List<string> { obj.GuidanceId };
                                this.BatDelPreLearning(guideList);
                                // For a Source other than "0", the shared list is queued for
                                // refresh. This happens as soon as the delete has been started,
                                // not after it succeeds.
                                if (obj.Source != "0")
                                {
                                    RefreshManager.AddToRefresh(typeof(SharedListViewModel));
                                }
                            };
                            deleteView.ShowDialog();
                        }
                        else
                        {
                            App.ShowUnOnlineSb();
                        }
                    }
                    catch { }
                });
            HistoryPush = new DelegateCommand<Models.PreLearning.PLearning>(obj =>
            {
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC019");
                    // The window receives the whole PLearning and takes its title from the
                    // guidance's chapter name.
                    var win = new HistoryPushView(obj);
                    win.Title = obj.ChapterName;
                    win.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });
            this.Rename = new DelegateCommand<PLearningItem>((PLearningItem obj) =>
            {
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC023");
                    // RenameTitle sends whatever Title the item holds at this moment, so the
                    // edited text must already be on the item when the command runs.
                    this.RenameTitle(obj);
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });
            this.NewPreLearning = new DelegateCommand<string>(source =>
            {
                try
                {
                    if (App.IsOnline)
                    {
                        if (source == "0")
                        {
                            MessageQueueManage.MessageQueue("KQDX-PC031");
                        }
                        else if (source == "1")
                        {
                            MessageQueueManage.MessageQueue("KQDX-PC158");
                        }
                        // Without an organisation id the user only sees a tip to join a school,
                        // and the creation window does not open.
                        if (string.IsNullOrEmpty(App.User.OrgId))
                        {
                            var noClassTip = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                            noClassTip.ShowDialog();
                            return;
                        }

                        // The creation window starts in the currently selected chapter. A
                        // successful add reloads the page through QueryData.
                        var win = new CreatePreLearningVM(SelectedChapter);
                        win.AddWorkSuccess = s => { QueryData(); };
                        win.ShowDialog();
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }
                catch { }
            });
            // Toolbar "move". It needs at least one checked row; the target chapter is then picked
            // in MoveView.
            this.Commands.Add(CommandItem.CreateMoveItem(new DelegateCommand(
                () =>
                {
                    if (App.IsOnline)
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC021");
                        if (this.SelectedItems.Count < 1)
                        {
                            Msg.ShowInfo("请至少勾选一个导学！");
                            return;
                        }
                        var view = new MoveView();
                        view.ClosedSuccessEvent += () =>
                        {
                            // Rows with a visible progress bar (ExportPreLearning sets ProgressVis
                            // to Visible until the export completes or is cancelled) are left out.
                            // For example, with three checked rows and one of them exporting, only
                            // two ids are moved. The target is whatever the tree has selected when
                            // the dialog closes, cast to TeachingChapter.
                            this.BatMovePreLearning(view.treeView.SelectedItem as TeachingChapter,
                                this.SelectedItems.Where(r => r.ProgressVis == Visibility.Collapsed).Select(r => r.GuidanceId).ToList());
                        };
                        view.ShowDialog();
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }), "移动", "将所选导学移动至其它章节"));
            // Toolbar "delete". It runs two checks before asking for confirmation: at least one
            // row must be checked, and none of the checked rows may have a visible push history.
            this.Commands.Add(CommandItem.CreateDeleteItem(new DelegateCommand(
                () =>
                {
                    if (App.IsOnline)
                    {
                        if (this.SelectedItems.Count < 1)
                        {
                            Msg.ShowInfo("请至少勾选一个导学！");
                            return;
                        }
                        // One checked row with a visible push-history marker blocks the whole
                        // batch. The message asks the user to revoke that push in the history
                        // first.
                        if (this.SelectedItems.Any(r => r.PushHisVisibility == Visibility.Visible))
                        {
                            Msg.ShowInfo("已推送的导学不能直接删除，需先在“历史推送”中撤销推送记录");
                            return;
                        }
                        var view = new DeleteView();
                        view.ClosedSuccessEvent += () =>
                        {
                            // SelectedItems is read again when the dialog closes, so the selection
                            // at confirmation time decides what is deleted. Rows that are still
                            // exporting are left out in the same way as for move.
                            this.BatDelPreLearning(this.SelectedItems.Where(r => r.ProgressVis == Visibility.Collapsed).Select(r => r.GuidanceId).ToList());
                            // The shared list is queued for refresh if any checked row has a
                            // Source other than "0". The refresh is queued right after the delete
                            // has been started.
                            if (this.SelectedItems.Any(r => r.Source != "0"))
                            {
                                RefreshManager.AddToRefresh(typeof(SharedListViewModel));
                            }
                        };
                        view.ShowDialog();
                    }
                    else
                    {
                        App.ShowUnOnlineSb();
                    }
                }), "删除", "删除选中的导学"));
        }
        /// <summary>
        /// 预览导学
        /// </summary>
        /// <param name="obj"></param>
        private void PreviewLearning(PLearning obj)
        {
            // The popup closes first, so it also closes when the user is offline and no preview
            // opens.
            obj.PopupIsOpen = false;
            if (App.IsOnline)
            {
                var previewView = new PreviewLearningView(obj.GuidanceId, "0");
                previewView.ShowDialog();
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }
        /// <summary>
        /// Double-checked creation. The outer null test skips the lock once the instance exists.
        /// The inner test stops two threads that both saw null from each building an instance.
        /// </summary>
        public static MyListViewModel GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                        instance = new MyListViewModel();
                }
            }
            return instance;
        }
        /// <summary>
        /// Drops the shared instance. The next GetInstance call builds a new one, with new commands
        /// and an empty list.
        /// </summary>
        public static void ClearInstance()
        {
            if (instance != null)
                instance = null;
        }
        /// <summary>
        /// 打开微课上传窗口
        /// </summary>
        /// <param name="tc"></param>
        public void ShowWeikeLearningView(TeachingChapter tc)
        {
            try
            {
                if (App.IsOnline)
                {
                    if (string.IsNullOrEmpty(App.User.OrgId))
                    {
                        var noClassTip = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                        noClassTip.ShowDialog();
                        return;
                    }

                    var win = new CreatePreLearningVM(tc);
                    win.AddWorkSuccess = s => { QueryData(); };
                    win.ShowDialog();
                    WpfApplication.DoEvents();
                    win.StartWeikeCourse();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
            catch { }
        }

        /// <summary>
        /// 推送微课
        /// </summary>
        /// <param name="p"></param>
        /// <param name="successAction"></param>
        /// <param name="tc"></param>
        public void PushWeike(Models.PreLearning.PLearning p, Action successAction, TeachingChapter tc)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            var view2 = new PushView2();

            view2.ClosedSuccessEvent += () =>
            {
                var stdList = view2.SelectedClassStudent;
                var chapter = tc != null ? tc : SelectedChapter;
                AsyncHelper.DoAsync(() =>
                {
                    // This polls every 200 ms on the background thread until every resource has a
                    // ResourceId. An upload that failed, or was cancelled (taken off the upload list
                    // unfinished), never fills its id, so the push then fails.
                    while (p.ResourceList.Any(r => string.IsNullOrEmpty(r.ResourceId)))
                    {
                        if (UploadFailed(p))
                            throw new Exception("资源上传失败！");
                        System.Threading.Thread.Sleep(200);
                    }
                    // A false result is turned into an exception, so the callback receives it
                    // through e.Error, the same way as an upload failure.
                    if (!PreLearningManager.Instance.AddandPushGuidance(chapter, p, stdList))
                        throw new Exception("添加导学失败！");
                    // The chapter id is returned so that the callback can test e.Result against
                    // chapter.ChapterId as its success check.
                    return chapter.ChapterId;
                }, e =>
                {
                    // Success needs both no error and a result equal to the chapter id. In every
                    // other case an error is logged and no message is shown to the user.
                    if (e.Error == null && e.Result == chapter.ChapterId)
                    {
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("添加导学失败！", e.Error);
                    }
                });
                successAction.Invoke();
            };
            view2.ShowDialog();
        }
        /// <summary>
        /// A resource without its id whose upload failed, or was cancelled (taken off the upload
        /// list unfinished): that id is never filled in.
        /// </summary>
        private static bool UploadFailed(Models.PreLearning.PLearning learning)
        {
            // Takes only resources that still lack an id and have a NetTask. The second test fails
            // a task that is neither Ended nor still in the uploader's TaskList. While a task is
            // in neither Error nor Ended and is still listed, both tests are false and the caller
            // keeps waiting. A resource with no id and a null NetTask never counts here, so its
            // caller keeps polling for as long as the id stays empty.
            return learning.ResourceList.Any(r => string.IsNullOrEmpty(r.ResourceId) && r.NetTask != null && (r.NetTask.State == TaskState.Error
                || r.NetTask.State != TaskState.Ended && !TransportManager<Uploader, UploadManager>.Instance.TaskList.Contains(r.NetTask as Uploader)));
        }
        /// <summary>
        /// 保存微课
        /// </summary>
        /// <param name="tc"></param>
        public void view_SaveEvent(Models.PreLearning.PLearning obj, TeachingChapter tc)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            var chapter = tc != null ? tc : this.SelectedChapter;
            AsyncHelper.DoAsync(() =>
            {
                // This waits the same way as PushWeike before saving, and fails the same way.
                while (obj.ResourceList.Any(r => string.IsNullOrEmpty(r.ResourceId)))
                {
                    if (UploadFailed(obj))
                        throw new Exception("资源上传失败！");
                    System.Threading.Thread.Sleep(200);
                }
                // A false result becomes an exception, as in PushWeike, so the callback logs it
                // through e.Error.
                if (!PreLearningManager.Instance.AddGuidance(chapter, obj))
                    throw new Exception("添加导学失败！");
                return chapter.ChapterId;
            }, e =>
            {
                if (e.Error == null && e.Result == chapter.ChapterId)
                {
                    QueryData();
                }
                else
                {
                    Quanevel.Common.Utility.Logger.Log.Error("添加导学失败！", e.Error);
                }
            });
        }
        /// <summary>
        /// No online check is made here. After targets are picked, an empty GuidanceId means the
        /// guidance does not exist on the server yet, so it is added and pushed under
        /// SelectedChapter; otherwise the existing guidance is updated and pushed. successAction
        /// runs straight after the call has been started.
        /// </summary>
        public void PushClassStudent(Models.PreLearning.PLearning p, Action successAction)
        {
            var view2 = new PushView2();

            view2.ClosedSuccessEvent += () =>
            {
                if (string.IsNullOrEmpty(p.GuidanceId))
                {
                    this.AddPreLearning(p, view2.SelectedClassStudent);
                }
                else
                {
                    this.UpdatePreLearning(p, view2.SelectedClassStudent);
                }
                successAction.Invoke();
            };
            view2.ShowDialog();
        }

        /// <summary>
        /// 添加导学
        /// </summary>
        /// <param name="guidance"></param>
        public void AddPreLearning(Models.PreLearning.PLearning guidance)
        {

            AsyncHelper.DoAsync(() =>
                                    {
                                        return PreLearningManager.Instance.AddGuidance(SelectedChapter, guidance);
                                    }
                , e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("添加导学失败！", e.Error);
                        Msg.ShowPrompt("添加失败", PromptEnum.Error);
                    }
                });
        }

        /// <summary>
        /// One-argument overload that updates without pushing. It follows the same pattern as
        /// AddPreLearning: a reload on success, a log entry and an error prompt on failure.
        /// </summary>
        private void UpdatePreLearning(Models.PreLearning.PLearning guidance)
        {
            AsyncHelper.DoAsync(() =>
                                    {
                                        return PreLearningManager.Instance.UpdateGuidance(guidance);
                                    }
                , e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("更新导学失败！", e.Error);
                        Msg.ShowPrompt("更新失败", PromptEnum.Error);
                    }
                });
        }

        /// <summary>
        /// Overload with a class list that updates and pushes in a single UpdateAndPushGuidance
        /// call. PushClassStudent chooses it when the guidance already has an id.
        /// </summary>
        private void UpdatePreLearning(Models.PreLearning.PLearning guidance, List<Class> classList)
        {
            AsyncHelper.DoAsync(() =>
            {
                return PreLearningManager.Instance.UpdateAndPushGuidance(guidance, classList);
            }
                , e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("更新失败！", e.Error);
                        Msg.ShowPrompt("更新失败", PromptEnum.Error);
                    }
                });
        }

        /// <summary>
        /// Chosen by PushClassStudent when GuidanceId is empty. It adds under SelectedChapter and
        /// pushes to the given classes in one call.
        /// </summary>
        private void AddPreLearning(Models.PreLearning.PLearning guidance, List<Class> classList)
        {

            AsyncHelper.DoAsync(() =>
            {
                return PreLearningManager.Instance.AddandPushGuidance(SelectedChapter, guidance, classList);
            }
                , e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("推送导学失败！", e.Error);
                        Msg.ShowPrompt("推送导学失败", PromptEnum.Error);
                    }
                });
        }

        /// <summary>
        /// 删除导学
        /// </summary>
        /// <param name="pLearning"></param>
        private void DelPreLearning(PLearningItem pLearning)
        {
            if (App.IsOnline)
            {
                var deleteView = new DeleteView();
                deleteView.ClosedSuccessEvent += () =>
                {
                    pLearning.ShowAsyncTipsWorking("删除中，请稍候...");
                    AsyncHelper.DoAsync(() =>
                                        {
                                            return PreLearningManager.Instance.DeleteGuidance(new List<string>() { pLearning.GuidanceId });
                                        }
                        , e =>
                        {
                            if (e.Error == null && e.Result)
                            {
                                pLearning.ShowAsyncTipsCallback("删除成功", true);

                                QueryData();
                            }
                            else
                            {
                                Quanevel.Common.Utility.Logger.Log.Error("删除导学失败！", e.Error);
                                pLearning.ShowAsyncTipsCallback("删除失败", false);
                            }
                        });
                };
                deleteView.ShowDialog();
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        /// <summary>
        /// Drop-down export (key "8"). The user picks a .rar target and the name is made unique. A
        /// download task is queued, and the row shows the task's progress through its ProgressVis,
        /// BusyPrompyVis and ProgressState properties.
        /// </summary>
        private void ExportPreLearning(PLearningItem pLearning)
        {
            if (App.IsOnline)
            {
                var dialog = new System.Windows.Forms.SaveFileDialog();
                // Overwrite prompting is off because the loop below moves to a free file name
                // instead of replacing an existing file.
                dialog.OverwritePrompt = false;
                dialog.FileName = FileHelper.FilterTittleErroChar(pLearning.Title);
                dialog.DefaultExt = ".rar";
                dialog.Filter = "学习素材(*" + dialog.DefaultExt + ")|*" + dialog.DefaultExt;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // i counts the numbered suffix and goes up by one on each clash.
                    var i = 1;
                    while (true)
                    {
                        if (System.IO.File.Exists(dialog.FileName))
                        {
                            string dir = System.IO.Path.GetDirectoryName(dialog.FileName);
                            // Each retry rebuilds the name from the filtered title in the chosen
                            // folder, not from the name the user typed. For example, if
                            // "Unit1.rar" and "Unit1(1).rar" both exist, the first pass gives
                            // "Unit1(1).rar", the second gives "Unit1(2).rar", and the loop stops
                            // there.
                            dialog.FileName = System.IO.Path.Combine(dir, FileHelper.FilterTittleErroChar(pLearning.Title) + "(" + i + ").rar" );
                        }
                        else
                            break;
                        i++;
                    }

                    // The export URL is AppConfig.ExportPreLearning with "&type=0" appended,
                    // formatted with the guidance id as its argument. IsShowMyRecord lists the
                    // download among the user's own downloads.
                    var downloadInfo = new DownloadInfo()
                    {
                        Url = string.Format(AppConfig.ExportPreLearning + "&type=0", pLearning.GuidanceId),
                        Title = System.IO.Path.GetFileName(dialog.FileName),
                        Id = pLearning.GuidanceId,
                        FileName = dialog.FileName,
                        Ext = System.IO.Path.GetExtension(dialog.FileName),
                        User = App.User.RealName,
                        CreatedDateTime = DateTime.Now,
                        IsShowMyRecord = true/*在我的下载中显示*/
                    };
                    // While ProgressVis is Visible, the toolbar move and delete leave this row out
                    // of their id lists.
                    pLearning.DownloadNetTask = TransportService.AddToDownload(downloadInfo);
                    pLearning.NormalText = "导出中，请稍候...";
                    pLearning.PauseText = "导出已暂停";
                    pLearning.OkText = "导出成功";
                    pLearning.ErroText = "网络异常，请稍候再试";
                    pLearning.IsTipsHitTest = true;
                    pLearning.SbErroShow = false;
                    pLearning.ProgressVis = Visibility.Visible;
                    pLearning.BusyPrompyVis = Visibility.Visible;
                    pLearning.RaisePropertyChanged(r => r.IsNotHitTest);

                    // The task events are marshalled with Dispatcher.Invoke, so the bound row
                    // properties change on the UI thread. Completion hides only the progress bar.
                    pLearning.DownloadNetTask.Completed += s =>
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            pLearning.ProgressVis = Visibility.Collapsed;
                        }));
                    };
                    pLearning.DownloadNetTask.StateChanged += (t, s) =>
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            pLearning.ProgressState = s;
                        }));
                    };
                    // Cancelling hides both the progress bar and the busy prompt, so the row no
                    // longer counts as exporting.
                    pLearning.DownloadNetTask.Canceled += t =>
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            pLearning.ProgressVis = Visibility.Collapsed;
                            pLearning.BusyPrompyVis = Visibility.Collapsed;
                        }));
                    };

                    // Sets the row's state right away, so it shows something before the first
                    // StateChanged arrives.
                    pLearning.ProgressState = pLearning.DownloadNetTask.State;
                }
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        /// <summary>
        /// 批量删除导学
        /// </summary>
        /// <param name="guideList"></param>
        private void BatDelPreLearning(List<string> guideList)
        {
            Msg.ShowBusyPrompt("删除中，请稍候...");
            AsyncHelper.DoAsync(() =>
                   {
                       return PreLearningManager.Instance.DeleteGuidance(guideList);
                   }
                , e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        Msg.CloseBusyPrompt(string.Empty);
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("删除导学失败！", e.Error);
                        Msg.CloseBusyPrompt("删除失败", PromptEnum.Error);
                    }
                });
        }

        /// <summary>
        /// 批量移动导学
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="guideList"></param>
        private void BatMovePreLearning(TeachingChapter tc, List<string> guideList)
        {
            Msg.ShowBusyPrompt(string.Format("移动中，请稍候..."));
            AsyncHelper.DoAsync(() =>
                {
                    return PreLearningManager.Instance.MoveGuidance(tc.ChapterId, tc.ChapterName, guideList);
                }
                , e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        Msg.CloseBusyPrompt(string.Empty);
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("移动导学失败！", e.Error);
                        Msg.CloseBusyPrompt("移动失败", PromptEnum.Error);
                    }
                });
        }

        /// <summary>
        /// 推送学习素材
        /// </summary>
        /// <param name="pLearning"></param>
        /// <param name="classList"></param>
        private void PushPreLearning(PLearningItem pLearning, List<Class> classList)
        {
            pLearning.ShowAsyncTipsWorking("推送中，请稍候...");
            AsyncHelper.DoAsync(() =>
                                    {
                                        return PreLearningManager.Instance.PublishGuidance(pLearning.GuidanceId, classList);
                                    }
                                    , e =>
                                    {
                                        if (e.Error == null && e.Result)
                                        {
                                            pLearning.ShowAsyncTipsCallback("推送成功！", true);
                                            pLearning.PushCount = (Convert.ToInt32(pLearning.PushCount) + classList.Count).ToString();
                                        }
                                        else
                                        {
                                            pLearning.ShowAsyncTipsCallback("推送失败！", true);
                                            Quanevel.Common.Utility.Logger.Log.Error("推送导学失败！", e.Error);
                                        }
                                    }
                );
        }

        /// <summary>
        /// 分享学习素材
        /// </summary>
        /// <param name="pLearning"></param>
        /// <param name="guidanceType"></param>
        private void SharePreLearning(PLearningItem pLearning, string guidanceType)
        {
            pLearning.ShowAsyncTipsWorking("分享中，请稍候...");
            AsyncHelper.DoAsync(() =>
                                    {
                                        return PreLearningManager.Instance.ShareGuidance(pLearning.GuidanceId, guidanceType);
                                    }
                                    , e =>
                                    {
                                        if (e.Error == null && e.Result)
                                        {
                                            pLearning.ShowAsyncTipsCallback("分享成功！", true);
                                            if (pLearning.ImageControl != null)
                                                MainWindowSbUtility.Instance.StartSbBySize64(pLearning.ImageControl, AnimationFlyEnum.Tab2);
                                            QueryData();
                                        }
                                        else
                                        {
                                            Quanevel.Common.Utility.Logger.Log.Error("分享失败！", e.Error);
                                            pLearning.ShowAsyncTipsCallback("分享失败！", true);
                                        }
                                    }
                );
        }

        /// <summary>
        /// 导学标题重命名
        /// </summary>
        /// <param name="pLearning"></param>
        private void RenameTitle(PLearningItem pLearning)
        {
            pLearning.ShowAsyncTipsWorking("更新中，请稍候...");
            AsyncHelper.DoAsync(() =>
                {
                    return PreLearningManager.Instance.EditTtitle(pLearning.GuidanceId, pLearning.Title);
                }
                , e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        pLearning.ShowAsyncTipsCallback("更新成功", true);
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("导学标题重命名失败！", e.Error);
                        pLearning.ShowAsyncTipsCallback("更新失败", false);
                    }
                });
        }

        /// <summary>
        /// 更新分享范围
        /// </summary>
        /// <param name="pLearning"></param>
        /// <param name="guidanceType"></param>
        private void UpdateSharePreLearning(PLearningItem pLearning, string guidanceType)
        {
            pLearning.ShowAsyncTipsWorking("范围修改中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return PreLearningManager.Instance.UpdateShareScope(pLearning.GuidanceId, guidanceType);
            }, e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        pLearning.ShowAsyncTipsCallback("分享范围修改成功", true);
                        pLearning.ShareType = guidanceType;
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("分享范围修改失败！", e.Error);
                        pLearning.ShowAsyncTipsCallback("分享范围修改失败", false);
                    }
                }
                );
        }

        /// <summary>
        /// 取消分享
        /// </summary>
        /// <param name="pLearning"></param>
        private void CancelSharePreLearning(PLearningItem pLearning)
        {
            pLearning.ShowAsyncTipsWorking("取消分享中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return PreLearningManager.Instance.CancelMySharedGuidance(AppConfig.CancleMyGuidanceShareUrl,
                    new List<string>() { pLearning.GuidanceId }, "1");
            },
                e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        pLearning.ShowAsyncTipsCallback("取消分享成功", true);
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("取消分享失败！", e.Error);
                        pLearning.ShowAsyncTipsCallback("取消分享失败", false);
                    }
                }
                );
        }

        /// <summary>
        /// 取消收藏
        /// </summary>
        /// <param name="pLearning"></param>
        private void CancelCollectPreLearning(PLearningItem pLearning)
        {
            pLearning.ShowAsyncTipsWorking("取消收藏中，请稍候...");
            AsyncHelper.DoAsync(() =>
            {
                return PreLearningManager.Instance.CancelMyGuidance(AppConfig.CancleMyGuidanceCollectUrl,
                    new List<string>() { pLearning.GuidanceId });
            },
                e =>
                {
                    if (e.Error == null && e.Result)
                    {
                        pLearning.ShowAsyncTipsCallback("取消收藏成功", true);
                        QueryData();
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("取消收藏失败！", e.Error);
                        pLearning.ShowAsyncTipsCallback("取消收藏失败", false);
                    }
                }
                );
        }

        #endregion

        #region 逻辑方法

        /// <summary>
        /// Full single-item delete. It sends a message code, confirms, shows progress on the row,
        /// and reloads on success. Only then, and only for a Source other than "0", does it queue
        /// the shared-list refresh.
        /// </summary>
        private void DeletePrelearning(PLearningItem obj)
        {
            try
            {
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC022");
                    var deleteView = new DeleteView();
                    deleteView.ClosedSuccessEvent += () =>
                    {
                        obj.ShowAsyncTipsWorking("删除中，请稍候...");
                        AsyncHelper.DoAsync(() =>
                        {
                            return PreLearningManager.Instance.DeleteGuidance(new List<string>() { obj.GuidanceId });
                        }
                       , e =>
                       {
                           if (e.Error == null && e.Result)
                           {
                               obj.ShowAsyncTipsCallback("删除成功", true);

                               QueryData();
                               if (obj.Source != "0")
                               {
                                   RefreshManager.AddToRefresh(typeof(SharedListViewModel));
                               }
                           }
                           else
                           {
                               Quanevel.Common.Utility.Logger.Log.Error("删除导学失败！", e.Error);
                               obj.ShowAsyncTipsCallback("删除失败", false);
                           }
                       });
                    };
                    deleteView.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
            catch { }
        }

        /// <summary>
        /// Set as each row's ItemAction by QueryData, so every row's drop-down is routed here. Keys
        /// "0" to "8" each choose one action; any other key does nothing.
        /// </summary>
        private void DropDownCommon(CbxMainItem item, PLearningItem res)
        {
            if (item.Key == "0")
                this.PreviewLearning(res);
            else if (item.Key == "1")
                this.Push(res);
            else if (item.Key == "2")
                this.Edit(res);
            else if (item.Key == "3")
                this.Share(res);
            else if (item.Key == "4")
                this.UpdateShare(res);
            else if (item.Key == "5")
                this.CancelShare(res);
            else if (item.Key == "6")
                this.CancelCollect(res);
            else if (item.Key == "7")
                this.DelPreLearning(res);
            else if (item.Key == "8")
                this.ExportPreLearning(res);
        }
        /// <summary>
        /// Drop-down push (key "1"). The push dialog is told that the request comes from
        /// PushSource.MyDaoXue. After targets are picked, PushPreLearning publishes the guidance
        /// and raises the row's push count.
        /// </summary>
        private void Push(PLearningItem obj)
        {
            try
            {
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC016");
                    var view2 = new PushView2();
                    view2.Model.SourceType = PushSource.MyDaoXue;
                    view2.ClosedSuccessEvent += () =>
                    {
                        PushPreLearning(obj, view2.SelectedClassStudent);
                    };
                    view2.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
            catch { }
        }

        /// <summary>
        /// Drop-down edit (key "2"). It opens the creation window with the existing item in
        /// SelectedChapter and reloads after a successful save.
        /// </summary>
        private void Edit(PLearningItem obj)
        {
            try
            {
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC017");
                    var win = new CreatePreLearningVM(SelectedChapter, obj);
                    win.AddWorkSuccess = s =>
                    {
                        QueryData();
                    };
                    win.ShowDialog();

                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
            catch { }
        }

        /// <summary>
        /// Drop-down share (key "3"). A row whose Source is not "0" is refused with the message
        /// that collected guidances cannot be shared, and users without an organisation id get the
        /// join-school tip.
        /// </summary>
        private void Share(PLearningItem obj)
        {
            try
            {
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC018");
                    if (obj.Source != "0")
                    {
                        obj.ShowAsyncTipsCallback("收藏的导学不能分享！", false);
                        return;
                    }

                    if (string.IsNullOrEmpty(App.User.OrgId))
                    {
                        var noClassTip = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                        noClassTip.ShowDialog();
                        return;
                    }

                    var view = new ShareView();
                    view.ClosedSuccessEvent += () =>
                    {
                        // ShareType "1", "2" and "3" each send their own message code. Any other
                        // value sends none but is still shared with that value. The shared list is
                        // queued for refresh right after the share has been started.
                        if (view.ShareType == "3")
                            MessageQueueManage.MessageQueue("KQDX-PC056");
                        else if (view.ShareType == "2")
                            MessageQueueManage.MessageQueue("KQDX-PC058");
                        else if (view.ShareType == "1")
                            MessageQueueManage.MessageQueue("KQDX-PC057");
                        MessageQueueManage.MessageQueue("KQDX-PC059");
                        SharePreLearning(obj, view.ShareType);

                        RefreshManager.AddToRefresh(typeof(SharedListViewModel));
                    };
                    // Closing the share dialog without success sends its own message code and
                    // changes nothing else.
                    view.CloseCancelEvent += () =>
                    {
                        MessageQueueManage.MessageQueue("KQDX-PC060");
                    };
                    view.ShowDialog();

                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
            catch { }
        }

        /// <summary>
        /// Drop-down change of share scope (key "4"). It opens ShareChangeView with the current
        /// scope and, on success, updates the row and queues a shared-list refresh.
        /// </summary>
        private void UpdateShare(PLearningItem obj)
        {
            try
            {
                if (App.IsOnline)
                {
                    if (string.IsNullOrEmpty(App.User.OrgId))
                    {
                        var noClassTip = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                        noClassTip.ShowDialog();
                        return;
                    }

                    // Empty or null ShareType gives 0, and "2" gives 2. A value that is not a
                    // number makes Int32.Parse throw; the surrounding catch takes the exception
                    // and no dialog opens.
                    int currentRangeToType = string.IsNullOrEmpty(obj.ShareType) ? 0 : Int32.Parse(obj.ShareType);
                    var view = new ShareChangeView(currentRangeToType);
                    view.ClosedSuccessEvent += () =>
                    {
                        //分享范围修改
                        UpdateSharePreLearning(obj, view.ShareType);

                        RefreshManager.AddToRefresh(typeof(SharedListViewModel));
                    };
                    view.ShowDialog();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
            catch { }
        }

        /// <summary>
        /// The shared list is queued for refresh straight after the cancel has been started, before
        /// the server answers.
        /// </summary>
        private void CancelShare(PLearningItem obj)
        {
            if (App.IsOnline)
            {
                CancelSharePreLearning(obj);
                RefreshManager.AddToRefresh(typeof(SharedListViewModel));
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        /// <summary>
        /// Source "1" queues the shared list and "2" queues the classic list, both before the
        /// server answers. Any other Source refreshes neither.
        /// </summary>
        private void CancelCollect(PLearningItem obj)
        {
            if (App.IsOnline)
            {
                CancelCollectPreLearning(obj);
                if (obj.Source == "1")
                {
                    RefreshManager.AddToRefresh(typeof(SharedListViewModel));
                }
                else if (obj.Source == "2")
                {
                    RefreshManager.AddToRefresh(typeof(ClassicListViewModel));
                }
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }
        #endregion

        #region NavPageVMBase Impl
        /// <summary>
        /// Loads the page for SelectedChapter at the current PageIndex and PageSize, through the
        /// base class's DoAsyncWithBusy.
        /// </summary>
        public override void QueryData()
        {
            if (App.IsOnline)
            {
                // With no chapter selected, the method returns without changing the list or the
                // counts.
                if (SelectedChapter == null)
                    return;

                var func = new Func<PageListAgent<Models.PreLearning.PLearning>>(() =>
                {
                    return PreLearningManager.Instance.GetMyGuidance(SelectedChapter.ChapterId, null, "0", null, PageIndex, PageSize);
                });

                var cal = new Action<AsyncEventArgs<PageListAgent<Models.PreLearning.PLearning>>>(e =>
                {
                    if (e.Error == null)
                    {
                        var rList = new ObservableCollection<PLearningItem>();
                        // Every PLearning is wrapped in a new PLearningItem wired to
                        // DropDownCommon, so the drop-downs work on reloaded rows as well.
                        for (int i = 0; i < e.Result.DataList.Count; i++)
                        {
                            var item = new PLearningItem(e.Result.DataList[i]);
                            item.ItemAction = DropDownCommon;
                            rList.Add(item);
                        }
                        // A new collection replaces the old one instead of being filled in place.
                        // TotalCount then comes from the server's record count, not from this
                        // page's size.
                        this.CurrentObjectList = rList;
                        TotalCount = e.Result.PageInfo.RecordCount;
                    }
                    else
                    {
                        // On error the current rows are cleared and a warning is logged.
                        // TotalCount keeps its previous value.
                        CurrentObjectList.Clear();
                        Quanevel.Common.Utility.Logger.Log.Warn("获取我的导学失败！", e.Error);
                    }
                });

                this.DoAsyncWithBusy(func, cal);
            }
            else
            {
                // Offline, the page is reset to an empty state: it is marked empty and not timed
                // out, and both the count and the list are cleared.
                IsTimeout = false;
                IsEmpty = true;
                TotalCount = 0;
                CurrentObjectList.Clear();
            }
        }
        /// <summary>
        /// Only sends a message-queue code. It does not reload the data itself.
        /// </summary>
        public override void PageSwitch()
        {
            MessageQueueManage.MessageQueue("KQDX-PC025");
        }

        /// <summary>
        /// The argument is ignored; the call just reloads the current page.
        /// </summary>
        public void RefreshView(object o)
        {
            QueryData();
        }

        /// <summary>
        /// Does nothing on load, so showing the page does not start a query by itself.
        /// </summary>
        protected override void Load(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing on unload: no state is cleared and no task is stopped.
        /// </summary>
        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
        }
        #endregion

    }
}
