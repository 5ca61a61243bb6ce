using System;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 共享习题的解析窗口：习题，纠错时报给平台的业务类型，收藏后把收藏数和评分交回列表
    /// </summary>
    public class AnalysisForShareViewModel : NotifyBase
    {
        public AnalysisForShareViewModel(Exercise exercise)
        {
            Exercise = exercise;
        }

        public Exercise Exercise { get; private set; }

        /// <summary>
        /// 纠错的业务类型：1 共享习题（精品习题为 2）
        /// </summary>
        public string BusinessType
        {
            get { return "1"; }
        }

        /// <summary>
        /// 题目Id、收藏数、评分
        /// </summary>
        public Action<string, int, double> CollectionAction { get; set; }

        private string collectText = "收藏";

        public string CollectText
        {
            get { return collectText; }
            set { collectText = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// 评分收藏这道共享习题；成功后把收藏数和评分交给 CollectionAction
        /// </summary>
        public void Collect(double score)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            CollectText = "收藏中...";
            AsyncHelper.DoAsync<JsonResultAgent>(() => OnlineTestManager.Instance.CollectExercise(Exercise.QuestionId, score.ToString(), "1"), e =>
            {
                if (e.Error == null && e.Result != null && e.Result.IsSucceed)
                {
                    CollectText = "已收藏";
                    FavInfo fav = e.Result.GetData<FavInfo>();
                    if (fav != null && CollectionAction != null)
                    {
                        CollectionAction(Exercise.QuestionId, fav.FavNum, fav.Score);
                    }
                }
                else
                {
                    Logger.Log.Error("收藏失败！", e.Error);
                    CollectText = e.Result != null && e.Result.Result == "000002" ? "已收藏过" : "收藏失败";
                }
            });
        }
    }
}
