using System;
using System.IO;
using System.Net;
using System.Text;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Modules.PreLearning.PreviewLearningModule;
using TeacherAssistant.Services;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 导学预览: reads the guide (PreLearningManager.GetGuidance), writes it as a local page and
    /// shows it in the window's browser; the completion of the students it was pushed to goes to
    /// Completion.
    /// </summary>
    public class PreviewLearningVM : ViewModelBase
    {
        public string guidanceId;

        /// <summary>
        /// "0": my guide, else one shared by others (see PreviewLearningView).
        /// </summary>
        public string type;

        public WpfCefBrowser Browser { get; set; }

        /// <summary>
        /// The page last written; the view loads it again when the browser shows no document.
        /// </summary>
        public string localHtmlFile { get; set; }

        private PLearning model;
        public PLearning Model
        {
            get { return model; }
            set { model = value; this.RaisePropertyChanged(r => r.Model); }
        }

        private LearningCompletionVM completion;
        /// <summary>
        /// 完成度统计 (my guides only)
        /// </summary>
        public LearningCompletionVM Completion
        {
            get { return completion; }
            set { completion = value; this.RaisePropertyChanged(r => r.Completion); }
        }

        public void QueryData(string guidanceId, string type)
        {
            AsyncHelper.DoAsync(() => PreLearningManager.Instance.GetGuidance(guidanceId), e =>
            {
                if (e.Error != null || e.Result == null)
                {
                    Log.Warn("获取导学详情失败！", e.Error);
                    return;
                }
                Model = e.Result;
                if (type == "0")
                {
                    var vm = new LearningCompletionVM();
                    vm.QueryData(Model);
                    Completion = vm;
                }
                ShowPage(Model);
            });
        }

        private void ShowPage(PLearning learning)
        {
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"/></head><body>");
            html.Append("<h2>").Append(WebUtility.HtmlEncode(learning.Title)).Append("</h2>");
            html.Append("<h3>学习任务</h3><p>").Append(WebUtility.HtmlEncode(learning.Content ?? "").Replace("\n", "<br/>")).Append("</p>");
            if (learning.ResourceList != null && learning.ResourceList.Count > 0)
            {
                html.Append("<h3>学习资源</h3><ul>");
                foreach (var res in learning.ResourceList)
                    html.Append("<li>").Append(WebUtility.HtmlEncode(res.ResourceName)).Append("</li>");
                html.Append("</ul>");
            }
            if (learning.CheckList != null && learning.CheckList.Count > 0)
            {
                html.Append("<h3>习题检测</h3><ol>");
                foreach (var ex in learning.CheckList)
                    html.Append("<li>").Append(ex.QuesContent).Append("</li>");
                html.Append("</ol>");
            }
            html.Append("</body></html>");
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "ExerciseTemplate");
                Directory.CreateDirectory(dir);
                localHtmlFile = Path.Combine(dir, "PreviewLearning.html");
                File.WriteAllText(localHtmlFile, html.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log.Error("IO异常", ex);
                return;
            }
            if (Browser != null)
                Browser.NavigateTo("file:///" + localHtmlFile);
        }
    }
}
