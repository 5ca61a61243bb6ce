/*
 * Wraps a pre-learning record as a list item. The constructor copies the record's fields. It then
 * checks the shared download manager for an unfinished task with the same GuidanceId and, if one
 * exists, shows that task's progress and follows its events. InitCbxSource builds seven
 * action-menu entries, and InitCbxOpend sets which of them are visible from the share and source
 * state. CbxChange passes the chosen entry and this item to ItemAction, which the owner must set
 * first because it is called without a check.
 */
using System;
using System.Linq;
using System.Windows;
using Quanevel.Common.NetTask;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 预习学案显示项
    /// </summary>
    public class PLearningItem : TeacherAssistant.Models.PreLearning.PLearning
    {
        /// <summary>
        /// Callback for a chosen menu entry; it receives the entry, whose Key tells which action
        /// was picked, together with this item.
        /// </summary>
        public Action<Models.CbxMainItem, PLearningItem> ItemAction;
        /// <summary>
        /// All properties are copied before InitCbxSource runs at the end, so menu setup sees the
        /// filled-in data.
        /// </summary>
        public PLearningItem(TeacherAssistant.Models.PreLearning.PLearning item)
        {
            #region 数据解析
            // 获取模版列表
            AnswerList = item.AnswerList; 
            // 获取模版列表2
            AnswerList2 = item.AnswerList2;
            //1=文本回答，2=文件夹上交
            AnswerType = item.AnswerType;
            ChapterId = item.ChapterId;
            //章节名称
            ChapterName = item.ChapterName;
            CollectTime = item.CollectTime;
            CompleteStatusList = item.CompleteStatusList;
            //学案大纲
            Content = item.Content;
            CreateDate = item.CreateDate;
            //学案内容
            DetailContent = item.DetailContent;
            //收藏次数
            Favtimes = item.Favtimes;
            FileExt = item.FileExt;
            FileSize = item.FileSize;
            // 学案Id
            GuidanceId = item.GuidanceId;
            HistoryId = item.HistoryId;
            IsChecked = item.IsChecked;
            IsCollect = item.IsCollect;
            IsContentEmpty = item.IsContentEmpty;
            IsContentTooLong = item.IsContentTooLong;
            IsNeedAnswer = item.IsNeedAnswer;
            IsShare = item.IsShare;
            JoinList = item.JoinList;
            NeedAnswer = item.NeedAnswer;
            OrgName = item.OrgName;
            PreviewTimes = item.PreviewTimes;
            //推送次数
            PushCount = item.PushCount;
            // 推送日期
            PushDate = item.PushDate;
            PushedClass = item.PushedClass;
            ResourceCount = item.ResourceCount;
            //资源列表
            ResourceList = item.ResourceList;
            //分享得分
            Score = item.Score;
            ScoreCount = item.ScoreCount;
            SectionId = item.SectionId;
            //分享时间
            ShareTime = item.ShareTime;
            // 分享类型
            ShareType = item.ShareType;
            //学案来源
            Source = item.Source;
            //学生列表
            StudentList = item.StudentList;
            // 学科Id
            SubjectId = item.SubjectId;
            //学科名称
            SubjectName = item.SubjectName;
            TeacherId = item.TeacherId;
            //老师姓名
            TeacherName = item.TeacherName;
            // 教材Id
            TextbookId = item.TextbookId;
            //教材名称
            TextbookName = item.TextbookName;
            TipContent = item.TipContent;
            // 学案名称
            Title = item.Title;
            UpdateDate = item.UpdateDate;
            UserId = item.UserId;
            UserName = item.UserName;
            ViewCount = item.ViewCount;
            ResourceExts = item.ResourceExts;
            #endregion

            #region 下载状态显示
            // TaskList belongs to the singleton download manager, so an export already started for
            // this record is picked up whenever a new item is built for it.
            var downloadTask = TransportManager<Downloader, DownloadManager>.Instance.TaskList;
            // A task matches when its Id equals this record's GuidanceId and its state is anything
            // other than Completed.
            if (downloadTask.Where(r => r.Id == item.GuidanceId && r.State != TaskState.Completed).Count() > 0)
            {
                // 正常状态的文字
                this.NormalText = "导出中，请稍候...";
                // 下载暂停文字
                this.PauseText = "导出已暂停";
                // 下载结束文字
                this.OkText = "导出成功";
                // 下载出错文字
                this.ErroText = "网络异常，请稍候再试";

                // The same filter runs again to fetch the first matching task, and its current
                // State seeds ProgressState before any event handlers are attached.
                this.DownloadNetTask = TransportManager<Downloader, DownloadManager>.Instance.TaskList.Where(r => r.Id == item.GuidanceId && r.State != TaskState.Completed).FirstOrDefault();
                this.ProgressVis = Visibility.Visible;
                this.ProgressState = this.DownloadNetTask.State;
                this.BusyPrompyVis = Visibility.Visible;
                // Each handler marshals its change through the application Dispatcher so bound
                // properties are set on the UI thread whatever thread raises the event. Completed
                // hides only the progress bar and leaves BusyPrompyVis as it was, while Canceled
                // hides both.
                this.DownloadNetTask.Completed += (INetTask s) =>
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                          {
                              this.ProgressVis = Visibility.Collapsed;
                          }));
                    };
                this.DownloadNetTask.StateChanged += (INetTask i, TaskState s) =>
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                      {
                          this.ProgressState = s;
                      }));
                    };
                this.DownloadNetTask.Canceled += (INetTask t) =>
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.ProgressVis = Visibility.Collapsed;
                            this.BusyPrompyVis = Visibility.Collapsed;
                        }));
                    };
            }
            #endregion
            InitCbxSource();
        }

        /// <summary>
        /// 子类实现事件
        /// </summary>
        protected override void CbxChange(Models.CbxMainItem item)
        {
            ItemAction(item, this);
        }

        /// <summary>
        /// 子类实现初始化
        /// </summary>
        protected override void InitCbxOpend()
        {
            // A fixed code is queued through MessageQueueManage each time this override runs,
            // before visibility is worked out.
            MessageQueueManage.MessageQueue("KQDX-PC020");
            Cbx_Preview.IsVisibile = PushHisVisibility;
            // Share shows only for an item that is not IsShared and whose Source is "0".
            // CancelShare shows for a shared item with Source "0", and CancelCollect shows for any
            // Source other than "0". For example, IsShared false with Source "0" shows Share and
            // hides both cancel entries.
            Cbx_Share.IsVisibile = (IsShared || Source != "0") ? Visibility.Collapsed : Visibility.Visible;
            Cbx_CancelShare.IsVisibile = (IsShared && Source == "0") ? Visibility.Visible : Visibility.Collapsed;
            Cbx_CancelCollect.IsVisibile = Source != "0" ? Visibility.Visible : Visibility.Collapsed;
        }

        #region 状态栏项
        /// <summary>
        /// Entries are kept as fields so InitCbxOpend can change their visibility after they are
        /// added to CbxSource.
        /// </summary>
        Models.CbxMainItem Cbx_Preview = null;
        Models.CbxMainItem Cbx_Push = null;
        Models.CbxMainItem Cbx_Edit = null;
        Models.CbxMainItem Cbx_Share = null;
        Models.CbxMainItem Cbx_CancelShare = null;
        Models.CbxMainItem Cbx_CancelCollect = null;
        Models.CbxMainItem Cbx_Delete = null;

        /// <summary>
        /// 子类初始化状态栏
        /// </summary>
        protected override void InitCbxSource()
        {
            Cbx_Preview = new Models.CbxMainItem
            {
                Name = "预览",
                Key = "0"
            };
            Cbx_Push = new Models.CbxMainItem
            {
                Name = "推送",
                Key = "1"
            };
            Cbx_Edit = new Models.CbxMainItem
            {
                Name = "编辑",
                Key = "2"
            };
            Cbx_Share = new Models.CbxMainItem
            {
                Name = "分享",
                NameEnable = "分享中",
                Key = "3"
            };
            Cbx_CancelShare = new Models.CbxMainItem
            {
                Name = "取消分享",
                NameEnable = "取消收藏中",
                Key = "5"
            };
            Cbx_CancelCollect = new Models.CbxMainItem
            {
                Name = "取消收藏",
                Key = "6"
            };
            // Delete starts collapsed, and nothing in this class sets its visibility afterwards.
            Cbx_Delete = new Models.CbxMainItem
            {
                Name = "删除",
                Key = "7",
                IsVisibile = Visibility.Collapsed
            };

            // Entries are appended in display order to CbxSource without clearing it first, so
            // each call adds another seven entries; the constructor calls it once.
            CbxSource.Add(Cbx_Preview);
            CbxSource.Add(Cbx_Push);
            CbxSource.Add(Cbx_Edit);
            CbxSource.Add(Cbx_Share);
            CbxSource.Add(Cbx_CancelShare);
            CbxSource.Add(Cbx_CancelCollect);
            CbxSource.Add(Cbx_Delete);
        }
        #endregion
    }
}
