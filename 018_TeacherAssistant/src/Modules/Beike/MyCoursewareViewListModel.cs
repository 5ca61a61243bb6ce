using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// 我的课件列表: the teacher's courseware of the selected chapter, one CoursewareModel each,
    /// with the copy and diff-sync state the items share.
    /// </summary>
    public class MyCoursewareViewListModel : NavPageVMBase<CoursewareModel>
    {
        private static MyCoursewareViewListModel _instance;
        public static MyCoursewareViewListModel Instance
        {
            get { return _instance ?? (_instance = new MyCoursewareViewListModel()); }
        }

        private readonly ConcurrentDictionary<string, bool> _copying = new ConcurrentDictionary<string, bool>();

        /// <summary>Sync workers by courseware id + "DiffUP" / "DiffDown1".</summary>
        public Dictionary<string, CoursewareSyncWorker> CourseManagerState { get; } = new Dictionary<string, CoursewareSyncWorker>();

        public event Action CloseCoursewareShellWindow;

        public string CoursewareThemeId { get; set; }

        /// <summary>The chapter and title AddBeiKeView chose for the new courseware.</summary>
        public TeachingChapter AddChapter { get; set; }

        public string CoursewareTitle { get; set; }

        /// <summary>
        /// Asks the editor plug-in to create a courseware under AddChapter with CoursewareTitle and
        /// CoursewareThemeId, then closes the dialog.
        /// </summary>
        public void CreateCoursewareInstance()
        {
            if (AddChapter == null || string.IsNullOrWhiteSpace(CoursewareTitle))
                return;
            dynamic param = new ExpandoObject();
            param.exePath = System.Reflection.Assembly.GetEntryAssembly()?.Location ?? string.Empty;
            param.Id = Guid.NewGuid().ToString();
            param.Title = CoursewareTitle.Trim();
            param.ThemeId = CoursewareThemeId;
            param.CourseWareVersion = string.Empty;
            param.ChapterTree = UserManager.Instance.GetTeachingChapterByRootId(App.CurrentTeachingChapterId).OfType<ITeachingChapter>().ToList();
            param.SelectedChapter = AddChapter;
            param.User = App.User;
            param.AuthorisedModelList = CustomConfiguration.AuthorisedModelList;
            param.XueyouCoursePack = null;
            App.Current.EventFacade.Action("CoursewareEditor_Func_CreateNewCourseware", (object)param);
            CloseShellWindow();
        }

        public MyCoursewareViewListModel()
        {
            RefreshManager.Regester(GetType().Name, this);
        }

        public void InitalImportEvent()
        {
            RefreshManager.Regester(GetType().Name, this);
        }

        public void SetCourseCopyStatus(string id, bool copying)
        {
            if (copying)
                _copying[id] = true;
            else
                _copying.TryRemove(id, out _);
        }

        public bool CheckCourseIsCopying(string id)
        {
            return _copying.ContainsKey(id);
        }

        public void DeleteCourseware(List<string> ids)
        {
            foreach (var id in ids)
            {
                if (!CoursewareManager.Instance.DeleteCourseware(id))
                    Log.Warn("删除课件失败: " + id);
            }
        }

        public void CloseShellWindow()
        {
            CloseCoursewareShellWindow?.Invoke();
        }

        public override void QueryData()
        {
            if (SelectedChapter == null)
                return;
            string chapterId = SelectedChapter.ChapterId;
            DoAsyncWithBusy(() => CoursewareManager.Instance.GetCoursewareList(chapterId, null, null, null, PageIndex, PageSize), e =>
            {
                if (e.Error == null && e.Result != null && e.Result.DataList != null)
                {
                    CurrentObjectList = new ObservableCollection<CoursewareModel>(e.Result.DataList.Select(c => new CoursewareModel(c, this)));
                    TotalCount = e.Result.PageInfo == null ? 0 : e.Result.PageInfo.TotalPage;
                }
                else
                {
                    CurrentObjectList = new ObservableCollection<CoursewareModel>();
                    TotalCount = 0;
                }
            });
        }

        public override void PageSwitch()
        {
        }
    }
}
