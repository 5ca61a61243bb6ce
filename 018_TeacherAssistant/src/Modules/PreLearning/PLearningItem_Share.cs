/*
 * Wraps a pre-learning record for a shared-resource listing. The constructor copies the record's
 * fields, including ShowSpaceUrl, and keeps the caller's business type in bType. Like the main
 * list item, it looks up an unfinished download task whose Id matches GuidanceId and ties the
 * progress display to that task's events. The action menu has a single collect entry keyed "1"
 * whose AppendValue shows Favtimes. InitCbxOpend refreshes that count, and CbxChange hands the
 * chosen entry and this item to ItemAction.
 */
using System;
using System.Linq;
using System.Windows;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreLearning;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 预习学案显示项
    /// </summary>
    public class PLearningItem_Share : TeacherAssistant.Models.PreLearning.PLearning
    {
        private string bType;
        /// <summary>
        /// The owner sets this to act on menu choices; CbxChange calls it with no null check, so it
        /// must be assigned before an entry is chosen.
        /// </summary>
        public Action<Models.CbxMainItem, PLearningItem_Share> ItemAction;
        /// <summary>
        /// Fields are copied before InitCbxSource runs at the end because the collect entry reads
        /// Favtimes when it is created.
        /// </summary>
        public PLearningItem_Share(TeacherAssistant.Models.PreLearning.PLearning item, string businessType)
        {
            this.bType = businessType;
            #region 数据解析
            // 获取模版列表
            AnswerList = item.AnswerList;
            // 获取模版列表2
            AnswerList2 = item.AnswerList2;
            //1=文本回答，2=文件夹上交
            AnswerType = item.AnswerType;
            ChapterId = item.ChapterId;
            ChapterName = item.ChapterName;
            CollectTime = item.CollectTime;
            CompleteStatusList = item.CompleteStatusList;
            //学案大纲
            Content = item.Content;
            CreateDate = item.CreateDate;
            //学案内容
            DetailContent = item.DetailContent;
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
            ResourceList = item.ResourceList;
            Score = item.Score;
            ScoreCount = item.ScoreCount;
            SectionId = item.SectionId;
            ShareTime = item.ShareTime;
            // 分享类型
            ShareType = item.ShareType;
            Source = item.Source;
            StudentList = item.StudentList;
            SubjectId = item.SubjectId;
            SubjectName = item.SubjectName;
            TeacherId = item.TeacherId;
            TeacherName = item.TeacherName;
            TextbookId = item.TextbookId;
            TextbookName = item.TextbookName;
            TipContent = item.TipContent;
            Title = item.Title;
            UpdateDate = item.UpdateDate;
            UserId = item.UserId;
            UserName = item.UserName;
            ViewCount = item.ViewCount;
            ResourceExts = item.ResourceExts;
            // ShowSpaceUrl is copied here only; PLearningItem does not carry it over.
            ShowSpaceUrl = item.ShowSpaceUrl;
            #endregion

            #region 下载状态显示
            var downloadTask = TransportManager<Downloader, DownloadManager>.Instance.TaskList;
            // This matches any task for this GuidanceId that is not Completed. If there is none,
            // the progress texts and event hooks are skipped and the item shows no export state.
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

                // The filter runs again to fetch the task itself, and its current State seeds
                // ProgressState until later changes arrive through StateChanged.
                this.DownloadNetTask = TransportManager<Downloader, DownloadManager>.Instance.TaskList.Where(r => r.Id == item.GuidanceId && r.State != TaskState.Completed).FirstOrDefault();
                this.ProgressVis = Visibility.Visible;
                this.ProgressState = this.DownloadNetTask.State;
                this.BusyPrompyVis = Visibility.Visible;
                // Each handler goes through Application.Current.Dispatcher so bound properties
                // change on the UI thread. Completed hides only the progress bar, while Canceled
                // also hides the busy prompt.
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
            // Favtimes can change after construction, so the count beside the collect entry is
            // copied again whenever this override runs. For example, a value of 3 at creation that
            // later becomes 4 shows 4 on the next run.
            this.Cbx_Collect.AppendValue = this.Favtimes;
        }

        /// <summary>
        /// Kept as a field so InitCbxOpend can update its AppendValue.
        /// </summary>
        Models.CbxMainItem Cbx_Collect = null;

        /// <summary>
        /// 子类初始化状态栏
        /// </summary>
        protected override void InitCbxSource()
        {
            Cbx_Collect = new Models.CbxMainItem
            {
                Name = "收藏",
                AppendValue = Favtimes,
                Key = "1"
            };

            // CbxSource is not cleared first, so each call adds another collect entry; the
            // constructor calls it once.
            CbxSource.Add(Cbx_Collect);
        }
    }
}
