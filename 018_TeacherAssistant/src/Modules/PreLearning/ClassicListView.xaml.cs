/*
 * View model for a paged list of shared guidance items. QueryData loads them from
 * PreLearningManager.GetClassicGuidance using the selected chapter, the sort key, the page index
 * and the page size. Each loaded item gets DropDownCommon as its drop-down action, so key "1"
 * leads to Collect. Collect opens CollectView and, once it closes successfully, sends the score
 * through CollectGuidance on a background call and reloads the list. Preview, Collect and
 * QueryData check App.IsOnline first and show an offline notice when it is false. Sort changes and
 * page switches only send tracking codes.
 */
using Quanevel.Common.Business;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using System;
using System.Linq;
using System.Windows.Input;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.PreLearning
{
    public class ClassicListViewModel : NavPageVMBase<PLearningItem_Share>
    {
        #region Property

        public ClassicListViewModel()
        {
            // Sort-key changes raised by the base class are routed to the tracking handler below.
            OrderByChangedEvent += ClassicListViewModel_OrderByChangedEvent;
            Preview = new DelegateCommand<PLearningItem_Share>(obj =>
            {
                if (App.IsOnline)
                {
                    MessageQueueManage.MessageQueue("KQDX-PC149");//点击

					new PreviewLearningView(obj.GuidanceId, "2") { Title = obj.Title }.ShowDialog();
                    // ShowDialog blocks until the preview closes, so the count is raised locally
                    // afterwards; the list is not reloaded.
                    obj.ViewCount += 1;
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            });
        }

        public ICommand Preview { get; private set; }

        #endregion

        #region Public Method

        /// <summary>
        /// Sends a tracking code only for sort keys "1" to "3"; a null item or any other key does
        /// nothing here.
        /// </summary>
        void ClassicListViewModel_OrderByChangedEvent(IOrderByItem obj)
        {
            if (obj != null)
                switch (obj.Key)
                {
                    case "1":
                        MessageQueueManage.MessageQueue("KQDX-PC152");//发布时间
                        break;
                    case "2":
                        MessageQueueManage.MessageQueue("KQDX-PC151");//课程
                        break;
                    case "3":
                        MessageQueueManage.MessageQueue("KQDX-PC153");//得分
                        break;
                    default:
                        break;
                }
        }

        #region 收藏导学

        /// <summary>
        /// Runs the collect request off the UI thread and handles it in the callback. "000000" with
        /// no error is success: it plays a fly animation from the item's image when there is one
        /// and reloads the list. "000002" is reported as already collected, and any other outcome
        /// as failure. collectionScore and source are passed through unchanged.
        /// </summary>
        void CollectGuidance(PLearningItem_Share guidance, String collectionScore, String source)
        {
			guidance.ShowAsyncTipsWorking("收藏中，请稍候...");
            AsyncHelper.DoAsync(() => PreLearningManager.Instance.CollectGuidance(guidance, collectionScore, source), e =>
            {
                if (e.Error == null && e.Result == "000000")
                {
					guidance.ShowAsyncTipsCallback("收藏成功！", true);
                    if (guidance.ImageControl != null)
                        MainWindowSbUtility.Instance.StartSbBySize64(guidance.ImageControl, AnimationFlyEnum.Tab1);
                    QueryData();
                }
                else
                {
                    if (e.Result == "000002")
                    {
                        Log.Error("该导学已收藏过！", e.Error);
						guidance.ShowAsyncTipsCallback("该导学已收藏过！", false);
                    }
                    else
                    {
                        Log.Error("收藏失败！", e.Error);
						guidance.ShowAsyncTipsCallback("收藏失败！", false);
                    }
                }
            });
        } 
        #endregion

        /// <summary>
        /// Drop-down callback attached to each item in QueryData; only key "1" acts, by calling
        /// Collect.
        /// </summary>
        private void DropDownCommon(CbxMainItem item, PLearningItem_Share res)
        {
            if (item.Key == "1")
                Collect(res);
        }

        void Collect(PLearningItem_Share obj)
        {
			if (App.IsOnline)
			{
				MessageQueueManage.MessageQueue("KQDX-PC150");//收藏
				
				// Items owned by the current user cannot be collected; only a tip is shown.
				if (obj.UserId == App.User.UserId)
				{
					obj.ShowAsyncTipsCallback("不能收藏自己的导学！", false);
				}
				else
				{
					// Chapter and subject are copied here and again in the close handler, so the
					// values sent match SelectedChapter at the moment of confirmation.
					obj.ChapterName = SelectedChapter.ObjectName;
					obj.SubjectId = SelectedChapter.SubjectId;
					obj.SubjectName = SelectedChapter.SubjectName;
					var view = new CollectView();
					view.ClosedSuccessEvent += () =>
					{
						obj.ChapterName = SelectedChapter.ObjectName;
						obj.SubjectId = SelectedChapter.SubjectId;
						obj.SubjectName = SelectedChapter.SubjectName;
						// The score comes from the dialog's score control. The RefreshManager
						// entry below is queued as soon as the request starts, before it
						// completes.
						CollectGuidance(obj, view.score.Score.ToString(), "2");
						RefreshManager.AddToRefresh(typeof(MyListViewModel));
					};
					view.ShowDialog();
				}
			}
			else
			{
				App.ShowUnOnlineSb();
			}
        }

        #endregion

        #region Override

        /// <summary>
        /// Offline, no request is made: the list is reset to an empty, non-timed-out state with a
        /// total of zero.
        /// </summary>
        public override void QueryData()
        {
            if (App.IsOnline)
            {
                this.DoAsyncWithBusy(() =>
                     PreLearningManager.Instance.GetClassicGuidance(
                         SelectedChapter.ChapterId, OrderByItem.Key, PageIndex, PageSize),
                     (e) =>
                     {
                         if (e.Error == null)
                         {
                             var obj = new System.Collections.ObjectModel.ObservableCollection<PLearningItem_Share>();
                             // A fresh ObservableCollection replaces CurrentObjectList instead of
                             // being updated in place; each row is wrapped with the code "8" and
                             // DropDownCommon as its action.
                             for (int i = 0; i < e.Result.DataList.Count; i++)
                             {
                                 var lamboItem = new PLearningItem_Share(e.Result.DataList[i], "8")
                                 {
                                     ItemAction = DropDownCommon
                                 };
                                 obj.Add(lamboItem);
                             }
                             CurrentObjectList = obj;
                             // TotalCount takes the server's record count for paging, not
                             // DataList.Count. After this, items without a chapter name get the
                             // selected chapter's name.
                             this.TotalCount = e.Result.PageInfo.RecordCount;

                             //章节名称
                             CurrentObjectList.Where(r => r.ChapterName == null).ToList().ForEach(n => n.ChapterName = SelectedChapter.ObjectName);
                         }
                         else
                         {
                             // On error the list is emptied and a warning logged, while TotalCount
                             // keeps its previous value.
                             CurrentObjectList.Clear();
                             Log.Warn("获取精品导学失败！", e.Error);
                         }
                     });
            }
            else
            {
                IsTimeout = false;
                IsEmpty = true;
                this.TotalCount = 0;
                CurrentObjectList.Clear();
            }
        }

        /// <summary>
        /// Ignores its argument and just reloads.
        /// </summary>
        public void RefreshView(object o)
        {
            QueryData();
        }

        protected override void Load(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        protected override void UnLoad(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Switching to this page only sends a tracking code; it does not reload data.
        /// </summary>
        public override void PageSwitch()
        {
            MessageQueueManage.MessageQueue("KQDX-PC148");//激活次数
        }

        #endregion
    }
}
