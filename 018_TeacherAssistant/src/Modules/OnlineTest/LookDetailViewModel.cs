using System;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Services;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 一个学生的答题详情：向平台要这个学生答卷的页面，在窗口的浏览器中打开
    /// </summary>
    public class LookDetailViewModel : NotifyBase
    {
        private readonly string memberId;
        private string tipContent;

        public LookDetailViewModel(string memberId, string studentName)
        {
            this.memberId = memberId;
            StudentName = studentName;
        }

        public string StudentName { get; private set; }

        public WpfCefBrowser Browser { get; set; }

        public string TipContent
        {
            get { return tipContent; }
            set { tipContent = value; RaisePropertyChanged(); }
        }

        public void QueryDetail()
        {
            TipContent = "加载中，请稍候...";
            AsyncHelper.DoAsync(() => OnlineTestManager.Instance.AnalyzeDatail(memberId), e =>
            {
                if (e.Error == null && e.Result != null && !string.IsNullOrEmpty(e.Result.DetailUrl))
                {
                    TipContent = string.Empty;
                    if (Browser != null) Browser.NavigateTo(e.Result.DetailUrl);
                }
                else
                {
                    Logger.Log.Error("获取学生答题详情失败！", e.Error);
                    TipContent = "获取答题详情失败，请稍候再试";
                }
            });
        }
    }
}
