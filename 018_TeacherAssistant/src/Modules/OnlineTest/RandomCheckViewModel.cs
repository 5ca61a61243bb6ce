using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 抽题组成的检测：新建时按章节（或考点）和难度从精品题库随机抽题，编辑时读出已保存的检测；
    /// 题目在窗口的浏览器中显示，页面可再抽题（addQues）。
    /// </summary>
    public class RandomCheckViewModel : NotifyBase
    {
        public readonly TeachingChapter currentChapter;
        public readonly Difficulty level;
        private WpfCefBrowser browser;
        private string pushTitle;
        private string tipContent;
        private bool isErroShow;

        public RandomCheckViewModel(string pushTitle, string questypeId, Difficulty level, TeachingChapter tc, int pageSize, string examPointId)
        {
            this.pushTitle = pushTitle;
            this.level = level;
            currentChapter = tc;
            Load(() =>
            {
                var page = OnlineTestManager.Instance.RandomQueryQuesList(questypeId, level, tc, pageSize, examPointId, "");
                return page.DataList;
            });
        }

        public RandomCheckViewModel(string paperId, string pushTitle, TeachingChapter tc)
        {
            this.pushTitle = pushTitle;
            currentChapter = tc;
            level = new Difficulty();
            Load(() =>
            {
                var check = OnlineTestManager.Instance.EditExamPaper(paperId);
                if (check == null || check.ExerciseAnalysis == null) return null;
                // The saved check's questions come back as exercises; they already belong to it.
                return check.ExerciseAnalysis.Select(r => new ClassicExercise
                {
                    QuesId = r.QuestionId,
                    QuesContent = r.Title,
                    Weight = r.Weight,
                    IsFromCheck = true
                }).ToList();
            });
        }

        public WpfCefBrowser Browser
        {
            get { return browser; }
            set { browser = value; ShowInBrowser(); }
        }

        public string PushTitle
        {
            get { return pushTitle; }
            set { pushTitle = value; RaisePropertyChanged(); }
        }

        public ObservableCollection<ClassicExercise> ExerciseList { get; } = new ObservableCollection<ClassicExercise>();

        public string TipContent
        {
            get { return tipContent; }
            set { tipContent = value; RaisePropertyChanged(); }
        }

        public bool IsErroShow
        {
            get { return isErroShow; }
            set { isErroShow = value; RaisePropertyChanged(); }
        }

        private void Load(Func<System.Collections.Generic.List<ClassicExercise>> query)
        {
            AsyncHelper.DoAsync(query, e =>
            {
                if (e.Error != null || e.Result == null)
                {
                    Logger.Log.Error("抽题失败！", e.Error);
                    TipContent = "抽题失败，请稍候再试";
                    IsErroShow = true;
                    return;
                }
                if (e.Result.Count == 0)
                {
                    TipContent = "没有符合条件的习题";
                    IsErroShow = true;
                }
                foreach (var item in e.Result)
                {
                    ExerciseList.Add(item);
                }
                // Each question gets an equal share of 100, the last one the rest.
                for (int i = 0; i < ExerciseList.Count; i++)
                {
                    ExerciseList[i].ExerciseIndex = i + 1;
                    if (ExerciseList[i].Weight <= 0) ExerciseList[i].Weight = 100 / ExerciseList.Count;
                }
                if (ExerciseList.Count > 0 && ExerciseList.Sum(r => r.Weight) < 100)
                {
                    ExerciseList[ExerciseList.Count - 1].Weight += 100 - ExerciseList.Sum(r => r.Weight);
                }
                ShowInBrowser();
            });
        }

        private void ShowInBrowser()
        {
            if (browser == null) return;
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"/></head><body>");
            foreach (var e in ExerciseList)
            {
                html.Append("<div class=\"ques\" id=\"").Append(e.QuesId).Append("\"><span>").Append(e.ExerciseIndex)
                    .Append(". </span>").Append(e.QuesContent).Append("<span>（").Append(e.Weight).Append("分）</span></div>");
            }
            html.Append("</body></html>");
            string path = Path.Combine(Path.GetTempPath(), "randomCheck.html");
            try
            {
                File.WriteAllText(path, html.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("IO异常", ex);
                return;
            }
            browser.NavigateTo("file:///" + path);
        }
    }
}
