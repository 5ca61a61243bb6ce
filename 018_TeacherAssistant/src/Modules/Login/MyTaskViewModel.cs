using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// 我的任务: the user's tasks with their state, the total points, and claiming the points of
    /// a finished task.
    /// </summary>
    public class MyTaskViewModel : ViewModelBase
    {
        private string _totalScore;
        private bool _isLoading;

        public MyTaskViewModel()
        {
            TaskList = new ObservableCollection<MyTaskInfo>();
            QueryData();
        }

        public ObservableCollection<MyTaskInfo> TaskList { get; private set; }

        public string TotalScore
        {
            get { return _totalScore; }
            set { _totalScore = value; RaisePropertyChanged(); }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Fetches the tasks and the total points in the background.
        /// </summary>
        public void QueryData()
        {
            IsLoading = true;
            AsyncHelper.DoAsync(() => new Tuple<List<MyTaskInfo>, string>(ScoreTaskManager.Instance.GetTaskList(), ScoreTaskManager.Instance.GetScore()), e =>
            {
                IsLoading = false;
                if (e.Error != null)
                {
                    Log.Error("获取任务列表失败", e.Error);
                    return;
                }
                TaskList.Clear();
                foreach (var task in e.Result.Item1 ?? new List<MyTaskInfo>())
                {
                    SetTaskState(task);
                    task.GetScoreCommand = new DelegateCommand<MyTaskInfo>(GetScore);
                    TaskList.Add(task);
                }
                TotalScore = e.Result.Item2;
            });
        }

        /// <summary>
        /// The platform's task status: "1" done and its points not yet claimed, "2" still to do,
        /// "3" done and claimed.
        /// </summary>
        public static void SetTaskState(MyTaskInfo task)
        {
            task.IsToGetScore = task.Status == "1";
            task.IsToDoTask = task.Status == "2";
            task.IsTaskCompleted = task.Status == "3";
        }

        /// <summary>
        /// Claims the points of a finished task; on success the task is completed and the points
        /// are fetched again.
        /// </summary>
        private void GetScore(MyTaskInfo task)
        {
            if (task == null || task.IsGetScoreIng) return;
            task.IsGetScoreIng = true;
            task.IsGetScoreFail = false;
            AsyncHelper.DoAsync(() => ScoreTaskManager.Instance.GetReward(task.TaskId), e =>
            {
                task.IsGetScoreIng = false;
                if (e.Error != null || e.Result == null || e.Result.Result != "000000")
                {
                    Log.Error("领取积分失败", e.Error);
                    task.IsGetScoreFail = true;
                    return;
                }
                task.Status = "3";
                SetTaskState(task);
                App.GetEvent<UpdateTotalScoreEvent>().Publish(null);
                QueryData();
            });
        }
    }
}
