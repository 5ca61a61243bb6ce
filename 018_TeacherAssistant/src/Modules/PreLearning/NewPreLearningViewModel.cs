using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Services;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.PreLearning
{
    /// <summary>
    /// 新建/编辑导学 (NewPreLearningView): the guide being made (Model) and the resources of my,
    /// shared or classic library of its chapter (NetResource) that can be dragged onto it.
    /// </summary>
    public class NewPreLearningViewModel : ViewModelBase
    {
        private const int PageSize = 12;

        public NewPreLearningViewModel(TeachingChapter tc)
            : this(new PLearning { Title = tc.ChapterName, NeedAnswer = "0", AnswerType = "0", ChapterId = tc.ChapterId, ChapterName = tc.ChapterName }, tc)
        {
        }

        public NewPreLearningViewModel(PLearning model, TeachingChapter tc)
        {
            Model = model;
            if (Model.ResourceList == null) Model.ResourceList = new ObservableCollection<Resource>();
            CurrentChapter = tc;
            ChapterId = tc.ChapterId;
        }

        public WpfCefBrowser Browser { get; set; }

        public PLearning Model { get; private set; }

        public TeachingChapter CurrentChapter { get; private set; }

        public string ChapterId { get; private set; }

        /// <summary>
        /// 资源格式 (the resource lists' format filter, "0" all)
        /// </summary>
        public string ResFormat { get; set; } = "0";

        private int pageIndex = 1;
        public int PageIndex
        {
            get { return pageIndex; }
            set
            {
                pageIndex = value;
                QueryCurrent("");
            }
        }

        private ObservableCollection<Resource> netResource = new ObservableCollection<Resource>();
        /// <summary>
        /// 资源库 (the library shown)
        /// </summary>
        public ObservableCollection<Resource> NetResource
        {
            get { return netResource; }
            set { netResource = value; this.RaisePropertyChanged(r => r.NetResource); }
        }

        private bool showMyResource, showSharedResource, showClassicResource;

        public bool ShowMyResource
        {
            get { return showMyResource; }
            set { showMyResource = value; this.RaisePropertyChanged(r => r.ShowMyResource); if (value) QuerMyResource(ChapterId, ResFormat, ""); }
        }

        public bool ShowSharedResource
        {
            get { return showSharedResource; }
            set { showSharedResource = value; this.RaisePropertyChanged(r => r.ShowSharedResource); if (value) QuerSharedResource(ChapterId, ResFormat, ""); }
        }

        public bool ShowClassicResource
        {
            get { return showClassicResource; }
            set { showClassicResource = value; this.RaisePropertyChanged(r => r.ShowClassicResource); if (value) QuerClassicResource(ChapterId, ""); }
        }

        private bool isWeikeShow;
        /// <summary>
        /// 微课 shown (a recorded micro-lesson instead of the libraries)
        /// </summary>
        public bool IsWeikeShow
        {
            get { return isWeikeShow; }
            set { isWeikeShow = value; this.RaisePropertyChanged(r => r.IsWeikeShow); }
        }

        private bool isErroShow;
        /// <summary>
        /// 资源已满 (nine resources at most)
        /// </summary>
        public bool IsErroShow
        {
            get { return isErroShow; }
            set { isErroShow = value; this.RaisePropertyChanged(r => r.IsErroShow); }
        }

        /// <summary>
        /// The exercises show when an answer is asked as exercises (answer type "5").
        /// </summary>
        public Visibility CheckVisibility
        {
            get { return Model.NeedAnswer != "0" && Model.AnswerType == "5" ? Visibility.Visible : Visibility.Collapsed; }
        }

        public void SwitchResFormat()
        {
            pageIndex = 1;
            QueryCurrent("");
        }

        private void QueryCurrent(string queryString)
        {
            if (ShowMyResource) QuerMyResource(ChapterId, ResFormat, queryString);
            else if (ShowSharedResource) QuerSharedResource(ChapterId, ResFormat, queryString);
            else if (ShowClassicResource) QuerClassicResource(ChapterId, queryString);
        }

        public void QuerMyResource(string chapterId, string resFormat, string queryString)
        {
            Query(() => PreResourceManager.Instance.GetMyResource(chapterId, null, resFormat, pageIndex, PageSize, queryString).DataList
                .Select(r => new Resource { ResourceId = r.CourseId, ResourceName = r.Title, ResourceSize = r.FileSize, ResourceExt = r.FileExt, ResourceUrl = r.Fid, Fid = r.Fid }));
        }

        public void QuerSharedResource(string chapterId, string resFormat, string queryString)
        {
            Query(() => PreResourceManager.Instance.GetShareResource(chapterId, null, "1", "1", resFormat, pageIndex, PageSize, queryString).DataList
                .Select(r => new Resource { ResourceId = r.CourseId, ResourceName = r.Title, ResourceSize = r.FileSize, ResourceExt = r.FileExt, Fid = r.Fid }));
        }

        public void QuerClassicResource(string chapterId, string queryString)
        {
            Query(() => PreResourceManager.Instance.GetClassicResource(null, chapterId, "5", null, pageIndex, PageSize, queryString).DataList
                .Select(r => new Resource { ResourceId = r.CourseId, ResourceName = r.Title, ResourceSize = r.FileSize, ResourceExt = r.FileExt, Fid = r.Fid }));
        }

        /// <summary>
        /// A page of a library; what is on the guide already is marked added.
        /// </summary>
        private void Query(Func<IEnumerable<Resource>> query)
        {
            AsyncHelper.DoAsync(() => query().ToList(), e =>
            {
                if (e.Error != null)
                {
                    Log.Warn("获取资源失败！", e.Error);
                    NetResource = new ObservableCollection<Resource>();
                    return;
                }
                foreach (var r in e.Result)
                    r.IsAdded = Model.ResourceList.Any(m => m.ResourceId == r.ResourceId);
                NetResource = new ObservableCollection<Resource>(e.Result);
            });
        }

        /// <summary>
        /// 随机取6题 of the chapter for an exercise answer.
        /// </summary>
        public void GetRandomSixQuestions()
        {
            AsyncHelper.DoAsync(() => OnlineTestManager.Instance.RandomSixQuestions("", CurrentChapter), e =>
            {
                if (e.Error == null && e.Result != null)
                {
                    Model.CheckList = e.Result.DataList;
                    this.RaisePropertyChanged(r => r.Model);
                }
                else
                {
                    Log.Warn("随机获取习题失败！", e.Error);
                }
            });
        }
    }
}
