/*
 * Backs a paged list of tests (PushedCheck) for the selected chapter, with toolbar move/delete
 * commands and per-item commands that open dialogs. When a dialog closes successfully, an async
 * call goes to OnlineTestManager, and on success QueryData runs again to reload the page.
 * QueryData sets each loaded item's ItemAction to DropDownCommon, which routes its dropdown keys
 * to push, edit, preview or Word export. Most actions first check App.IsOnline and show the
 * offline notice instead. Push, save and republish find the card in CurrentObjectList by PaperId
 * to show progress tips on it.
 */
using System;
using Quanevel.Common.Business;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Windows.Input;
using TeacherAssistant.Core;
using TeacherAssistant.Services;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.Windows;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Models;
using TeacherAssistant.Controls;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.OnlineTest
{
	public class PushedExerciseViewModel : NavPageVMBase<PushedCheck>
	{
		#region 成员/构造

		public int Type
		{
			get { return type; }
			set { type = value; }
		}
		/// <summary>
		/// Starts at -1 and is passed unchanged as the last argument of GetExamPapersList in
		/// QueryData.
		/// </summary>
		private int type = -1;

		public DelegateCommand GoToMyExercise
		{
			get
			{
				// The getter builds a new command on each read; it queues the message code and
				// then switches the shell to MyStudyView with index 1.
				return new DelegateCommand(
					() =>
					{					  
						MessageQueueManage.MessageQueue("STJC-PC151");//跳转到我的检测
						App.Shell.Select(ShellViewEnum.MyStudyView, 1);
					}
					);
			}
		}
		/// <summary>
		/// Stays null until the first successful QueryData, which points it at the same collection
		/// as CurrentObjectList.
		/// </summary>
		public ObservableCollection<PushedCheck> CheckList = null;
		public PushedExerciseViewModel()
		{
			this.MainItemsType = MainItemsType.OnLineCheck;
			
			// The move command needs the app to be online and at least one selected item before it
			// opens MoveView, which lists the names of the selected tests.
			base.Commands.Add(CommandItem.CreateMoveItem(new DelegateCommand(
				() =>
				{
					if (App.IsOnline)
					{
						if (base.SelectedItems.Count < 1)
						{
							Msg.ShowInfo("请至少勾选一道检测！");
							return;
						}
						MoveView view = new MoveView();
                        view.TitleContainer.ItemsSource = SelectedItems.Select(r => r.ExerciseName).ToList();
						// The handler reads SelectedItems when the dialog closes, not when it
						// opens. It skips items whose ProgressVis is Visible; ExportWord sets that
						// while an export runs. The chosen tree node is passed as the target
						// chapter.
						view.ClosedSuccessEvent += (() => MoveExam(SelectedItems.Where(r => r.ProgressVis == System.Windows.Visibility.Collapsed).Select(r => r.PaperId).ToList(), view.treeView.SelectedItem as TeachingChapter));
						view.ShowDialog();
					}
					else
					{
						App.ShowUnOnlineSb();
					}
				}
				)
				, "移动"
				, "将所选习题移动至其它章节"
				));
			base.Commands.Add(CommandItem.CreateDeleteItem(new DelegateCommand(
				() =>
				{
					if (App.IsOnline)
					{
						// Queued before the selection check, so the message is recorded even when
						// nothing is selected.
						MessageQueueManage.MessageQueue("STJC-PC136");//删除习题
						if (base.SelectedItems.Count < 1)
						{
							Msg.ShowInfo("请至少勾选一道检测！");
							return;
						}
						// If any selected item shows push history, the whole delete is refused,
						// not just that item.
						if (SelectedItems.Any(r => r.PushHisVisibility == System.Windows.Visibility.Visible))
						{
							Msg.ShowInfo("已推送的检测不能直接删除，需先在“历史推送”中撤销推送记录");
							return;
						}
						DeleteView del = new DeleteView();
						// Uses the same filter as move: items with a visible export progress are
						// left out of the id list sent to DelExam.
						del.ClosedSuccessEvent += (() => DelExam(SelectedItems.Where(r => r.ProgressVis == System.Windows.Visibility.Collapsed).Select(r => r.PaperId).ToList()));
						del.ShowDialog();
					}
					else
					{
						App.ShowUnOnlineSb();
					}
				}
				)
				, "删除"
				, "删除选中的检测"
				));

			this.CheckPerformance = new DelegateCommand<PushedCheck>(obj =>
			 {
				 if (App.IsOnline)
				 {
					 CheckCompleteStatus crew = new CheckCompleteStatus(obj.PaperId);
					 crew.ShowDialog();
				 }
				 else
				 {
					 App.ShowUnOnlineSb();
				 }
			 });

			this.PreviewCommand = new DelegateCommand<PushedCheck>(obj =>
			  {
				  if (App.IsOnline)
				  {
					  PreviewPushedCheck crew = new PreviewPushedCheck(obj.PaperId);
					  crew.ShowDialog();
				  }
				  else
				  {
					  App.ShowUnOnlineSb();
				  }
			  });
			this.PushCommand = new DelegateCommand<PushedCheck>(obj =>
			  {
				  Push(obj);
			  });
			// Unlike the other item commands, this one opens the history dialog without an online
			// check.
			this.HistoryPushCommand = new DelegateCommand<PushedCheck>(obj =>
			  {
				  HistoryPushView crew = new HistoryPushView(obj);
				  crew.ShowDialog();
			  });
		}
		#endregion

		#region 命令

		public DelegateCommand<PushedCheck> CheckPerformance { get; private set; }

		public DelegateCommand<PushedCheck> PreviewCommand { get; private set; }

		public DelegateCommand<PushedCheck> Delete { get; private set; }

		public DelegateCommand<PushedCheck> PushCommand { get; private set; }

		public DelegateCommand<PushedCheck> HistoryPushCommand { get; private set; }
		#endregion

		#region 方法

		//删除习题
		private void DelExam(List<string> questionIdList)
		{
			// The busy prompt opens before the background call, and the completion callback closes
			// it on both paths.
			Msg.ShowBusyPrompt("删除中，请稍候...");
			AsyncHelper.DoAsync((Func<bool>)(() =>
			{
				return OnlineTestManager.Instance.DelExam(questionIdList);
			}), (e =>
			{
				// A thrown exception and a false result both count as failure; for a false result,
				// e.Error is null when logged.
				if (e.Error != null || e.Result == false)//删除失败
				{
					Logger.Log.Error("删除检测失败！", e.Error);
					Msg.CloseBusyPrompt("删除失败", PromptEnum.Erro);
				}
				else//删除成功
				{
					Msg.CloseBusyPrompt();
					this.QueryData();
				}
			}));
		}
		/// <summary>
		/// 移动检测习题
		/// </summary>
		/// <param name="paperIdList"></param>
		/// <param name="tc"></param>
		private void MoveExam(List<string> paperIdList, TeachingChapter tc)
		{
			Msg.ShowBusyPrompt("移动中，请稍候...");
			AsyncHelper.DoAsync((() =>
			{
				// Sends the chapter's id and name together with every paper id in one batch
				// request.
				return OnlineTestManager.Instance.BatMoveExamPaper(paperIdList, tc.ChapterId, tc.ObjectName);
			}), (e =>
			{
				if (e.Error != null || e.Result == false)//移动失败
				{
					Logger.Log.Error("移动检测失败！", e.Error);
					Msg.CloseBusyPrompt("移动失败", PromptEnum.Erro);
				}
				else//移动成功
				{
					Msg.CloseBusyPrompt();
					this.QueryData();
				}
			}));
		}

		public override void QueryData()
		{
			if (App.IsOnline)
			{
				// Loads page PageIndex of size PageSize for the selected chapter, filtered by the
				// type field, under the base busy indicator.
				this.DoAsyncWithBusy<PageListAgent<PushedCheck>>((() =>
				{
					return OnlineTestManager.Instance.GetExamPapersList(base.SelectedChapter.ChapterId, PageIndex, PageSize, type);
				}), e =>
				{
					if (e.Error == null)
					{
						// Replaces the whole collection instead of merging, and RecordCount sets
						// TotalCount for paging.
						CurrentObjectList = e.Result.DataList.ToObservableCollection<PushedCheck>();
						CheckList = base.CurrentObjectList;
						TotalCount = e.Result.PageInfo.RecordCount;
						foreach (var item in CheckList)
						{
							// Each item's dropdown is routed to DropDownCommon. The width flag is
							// copied from the bound PushedExerciseView, so View must be that type
							// here.
							item.ItemAction = DropDownCommon;
							item.IsWide = (this.View as PushedExerciseView).IsWide;
						}
					}
					else
					{
						// On error the list is emptied, but TotalCount keeps its previous value.
						base.CurrentObjectList.Clear();
						Logger.Log.Warn("获取已推送习题失败！", e.Error);
					}
				}, null);
			}
			else
			{
				// Offline, the page is reset to an empty, non-timeout state with a count of zero.
				base.IsTimeout = false;
				base.IsEmpty = true;
				base.TotalCount = 0;
				base.CurrentObjectList.Clear();
			}
		}

		public override void PageSwitch()
		{
			MessageQueueManage.MessageQueue("STJC-PC137");//切换到已推送检测界面
		}



		/// <summary>
		/// 发布已存在的检测
		/// </summary>
		/// <param name="paperId"></param>
		/// <param name="classList"></param>
		private void PushCheck(string paperId, List<Class> classList)
		{
			// The card is looked up in the current page by PaperId so push progress and results
			// show on it. The later QueryData replaces the collection, so this card object is then
			// no longer in the list.
			var currentCheck = base.CurrentObjectList.FirstOrDefault(r => r.PaperId == paperId);
			currentCheck.ShowAsyncTipsWorking("推送中，请稍候...");

			AsyncHelper.DoAsync(() =>
				{
					return OnlineTestManager.Instance.PublishExamPaperInList(paperId, classList);
				}
				, e =>
				{
					if (e.Error == null && e.Result)//成功
					{
						currentCheck.ShowAsyncTipsCallback("推送成功", true);
						this.QueryData();
					}
					else//失败
					{
						Logger.Log.Error("推送失败！", e.Error);
						currentCheck.ShowAsyncTipsCallback("推送失败", false);
					}
				}
				);
		}

		/// <summary>
		/// 编辑页面特殊使用的推送方法
		/// </summary>
		/// <param name="paperId"></param>
		/// <param name="questionIdType"></param>
		/// <param name="pushTitle"></param>
		/// <param name="questionIdList"></param>
		/// <param name="questionScoreList"></param>
		/// <param name="action">关闭子窗口后对应关闭主界面的操作</param>
		protected void PushCheckInEdit(string paperId, int questionIdType, string pushTitle, List<string> questionIdList, List<int> questionScoreList, Action action)
		{
			PushView2 view2 = new PushView2();
			// Runs after the class/student picker closes successfully. It starts the async push,
			// then calls action right away, before the push finishes.
			view2.ClosedSuccessEvent += (() =>
			{
				this.CallPushInterface(paperId, questionIdType, pushTitle, questionIdList, questionScoreList, view2.SelectedClassStudent);
				if (action!=null)
				{
					action();
				}
			});
			view2.ShowDialog();
		}
		/// <summary>
		/// 编辑页面特殊使用的保存方法
		/// </summary>
		/// <param name="paperId"></param>
		/// <param name="questionIdType"></param>
		/// <param name="pushTitle"></param>
		/// <param name="questionIdList"></param>
		/// <param name="questionScoreList"></param>
		/// <param name="action">关闭子窗口后对应关闭主界面的操作</param>
		private void SaveCheckInEdit(string paperId, int questionIdType, string pushTitle, List<string> questionIdList,List<int> questionScoreList, Action action)
		{
			// No dialog here; the save request starts and action runs right away, without waiting
			// for the server result.
			this.CallSaveInterface(paperId, questionIdType, pushTitle, questionIdList,questionScoreList);
			if (action != null)
			{
				action();
			}
		}

		/// <summary>
		/// 推送/重推已存在的推送数据
		/// </summary>
		/// <param name="paperId"></param>
		/// <param name="questionIdType"></param>
		/// <param name="pushTitle"></param>
		/// <param name="questionIdList"></param>
		/// <param name="questionScoreList"></param>
		/// <param name="classList"></param>
		private void CallPushInterface(string paperId, int questionIdType, string pushTitle, List<string> questionIdList, List<int> questionScoreList, List<Class> classList)
		{
			var currentCheck = base.CurrentObjectList.FirstOrDefault(r => r.PaperId == paperId);
			currentCheck.ShowAsyncTipsWorking("推送中，请稍候...");

			AsyncHelper.DoAsync(() =>
			{
				// Unlike PushCheck, this republishes with the edited title, question ids and
				// scores, plus the current chapter object, as one update.
				return OnlineTestManager.Instance.PublishExamPaperInUpdate(paperId, classList, questionIdType, base.SelectedChapter, pushTitle, questionIdList, questionScoreList);
			}
				, e =>
				{
					if (e.Error == null && e.Result)//成功
					{
						currentCheck.ShowAsyncTipsCallback("推送成功", true);
						this.QueryData();
					}
					else//失败
					{
						Logger.Log.Error("推送失败！", e.Error);
						currentCheck.ShowAsyncTipsCallback("推送失败", false);
					}
				}
				);

		}

		/// <summary>
		/// 编辑页面保存已存在的推送数据
		/// </summary>
		/// <param name="paperId"></param>
		/// <param name="questionIdType"></param>
		/// <param name="pushTitle"></param>
		/// <param name="questionIdList"></param>
		/// <param name="questionScoreList"></param>
		private void CallSaveInterface(string paperId, int questionIdType, string pushTitle, List<string> questionIdList, List<int> questionScoreList)
		{
			var currentCheck = base.CurrentObjectList.FirstOrDefault(r => r.PaperId == paperId);
			currentCheck.ShowAsyncTipsWorking("保存中，请稍候...");

			AsyncHelper.DoAsync(() =>
			{
				// Same flow as CallPushInterface, but it saves the paper without sending it to any
				// classes.
				return OnlineTestManager.Instance.SaveExamPaperInUpdate(paperId, questionIdType, base.SelectedChapter, pushTitle, questionIdList, questionScoreList);
			}
				, e =>
				{
					if (e.Error == null && e.Result)//成功
					{
						currentCheck.ShowAsyncTipsCallback("保存成功", true);
						this.QueryData();
					}
					else//失败
					{
						Logger.Log.Error("保存失败！", e.Error);
						currentCheck.ShowAsyncTipsCallback("保存失败", false);
					}
				}
				);

		}

		#endregion

		#region 按钮操作

		/// <summary>
		/// 已创建检测右上角操作命令
		/// </summary>
		/// <param name="item"></param>
		/// <param name="res"></param>
		private void DropDownCommon(CbxMainItem item, PushedCheck res)
		{
			// Keys "0" to "3" pick push, edit, preview and Word export; any other key does
			// nothing.
			switch (item.Key)
			{
				case "0":
					Push(res);
					break;
				case "1":
					Edit(res);
					break;
				case "2":
					Preview(res);
					break;
				case "3":
					ExportWord(res);
					break;
			}
		}

		/// <summary>
		/// 导出word
		/// </summary>
		/// <param name="check"></param>
		private void ExportWord(PushedCheck check)
		{
			//网络不在线按钮失效
			if (!App.IsOnline)
			{
				App.ShowUnOnlineSb();
				return;
			}
			var save = new System.Windows.Forms.SaveFileDialog();
			// The dialog's overwrite prompt is turned off, so the loop below picks a free numbered
			// name instead of replacing a file.
			save.OverwritePrompt = false;
			save.FileName = FileHelper.FilterTittleErroChar(check.ExerciseName);
			save.DefaultExt = ".doc";
			save.Filter = "学习素材(*." + save.DefaultExt + ")|*." + save.DefaultExt;

			if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Example: if Quiz.doc exists, it tries Quiz(1).doc, then Quiz(2).doc, stopping at
				// the first name that does not exist. Numbered names are built from the filtered
				// test name and .doc, not from the name typed in the dialog.
				int j = 1;
				while (true)
				{
					if (File.Exists(save.FileName))
					{
						var dir = Path.GetDirectoryName(save.FileName);
						save.FileName = Path.Combine(dir, FileHelper.FilterTittleErroChar(check.ExerciseName) + "(" + (j) + ").doc");
					}
					else
					{
						break;
					}
					j++;
				}


				// The export URL is AppConfig.ExportCheckToWord formatted with the paper id; the
				// final chosen path gives the title and extension.
				var info = new DownloadInfo()
				{
					Url = string.Format(AppConfig.ExportCheckToWord, check.PaperId),
					Title = Path.GetFileName(save.FileName),
					Id = check.PaperId,
					FileName = save.FileName,
					Ext = Path.GetExtension(save.FileName),
					User = App.User.UserId,
					CreatedDateTime = DateTime.Now,
					IsShowMyRecord = true//在我的云盘的文件传输列表显示
				};

				// After the download is queued, the card's tip texts and flags are set so it shows
				// export progress. A visible ProgressVis also keeps the item out of move and
				// delete until the download completes.
				check.ExportTask = TransportService.AddToDownload(info);
				check.NormalText = "导出中，请稍候...";
				check.PauseText = "导出已暂停";
				check.OkText = "导出成功";
				check.ErroText = "网络异常，请稍候再试";
				check.IsTipsHitTest = true;
				check.SbErroShow = false;
				check.ProgressVis = Visibility.Visible;
				check.BusyPrompyVis = Visibility.Visible;
				check.ProgressState = TaskState.Ready;
				// Raised by hand so bindings on IsNotHitTest re-read it after the flags above
				// change.
				check.RaisePropertyChanged("IsNotHitTest");
				// On completion the progress bar is hidden and the state set to OK. StateChanged
				// copies every intermediate state (such as paused or error) onto the card.
				check.ExportTask.Completed += (s =>
				{
					check.ProgressVis = Visibility.Collapsed;
					check.ProgressState = TaskState.OK;
				});
				check.ExportTask.StateChanged += ((i, s) =>
				{
					check.ProgressState = s;
				});
			}
		}

		/// <summary>
		/// 推送，已发布的检测推送方法经过修改执行新的推送方法
		/// </summary>
		/// <param name="check"></param>
		private void Push(PushedCheck check)
		{
			//网络不在线按钮失效
			if (!App.IsOnline)
			{
				App.ShowUnOnlineSb();
				return;
			}

			PushView2 view = new PushView2();
			// A successful close pushes the existing paper unchanged to the classes and students
			// picked in the dialog.
			view.ClosedSuccessEvent += (() => this.PushCheck(check.PaperId, view.SelectedClassStudent));
			view.ShowDialog();
		}



		/// <summary>
		/// 进入编辑
		/// </summary>
		/// <param name="check"></param>
		private void Edit(PushedCheck check)
		{
			//网络不在线按钮失效
			if (!App.IsOnline)
			{
				App.ShowUnOnlineSb();
				return;
			}
			// The edit window's push and save events go to PushCheckInEdit and SaveCheckInEdit,
			// whose parameter lists must match those events.
			EditCheckWin win = new EditCheckWin(check);
			win.Edit_PushEvent += this.PushCheckInEdit;
			win.Edit_SaveEvent += this.SaveCheckInEdit;
			win.ShowDialog();
		}
		/// <summary>
		/// 预览PreviewCheck页面中的已推送检测的预览方法
		/// </summary>
		/// <param name="check"></param>
		private void Preview(PushedCheck check)
		{
			//网络不在线按钮失效
			if (!App.IsOnline)
			{
				App.ShowUnOnlineSb();
				return;
			}
			// Opens the same preview dialog as PreviewCommand, reached from the item dropdown
			// instead.
			var pre = new PreviewPushedCheck(check.PaperId);
			pre.ShowDialog();
		}
		#endregion
	}
}
