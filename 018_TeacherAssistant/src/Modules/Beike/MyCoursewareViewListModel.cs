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
            // A courseware made outside the list (a new PPT courseware, see PPTCourseWareManager and
            // PPTCourseStart): (chapter, file, _, id, _) becomes a local courseware of the chapter.
            App.GetEvent<TeacherAssistant.Events.CreateCoursewareEvent>().Unsubscribe(ImportCreatedCourseware);
            App.GetEvent<TeacherAssistant.Events.CreateCoursewareEvent>().Subscribe(ImportCreatedCourseware);
        }

        private void ImportCreatedCourseware(Tuple<TeachingChapter, string, bool, string, bool> created)
        {
            ImportDemoCourse(created.Item4, created.Item2, created.Item1);
            RefreshManager.AddToRefreshOrNow(GetType().Name);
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
            string textbookId = SelectedChapter.TextbookId;
            // The net list (when online) and the local records of the chapter, each courseware
            // once, with where it stands (Courseware.StateOf); demo copies (IsUploading "2") stay out.
            DoAsyncWithBusy(() => new
            {
                Net = App.IsOnline ? CoursewareManager.Instance.GetCoursewareList(chapterId, null, null, null, PageIndex, PageSize) : null,
                Local = CoursewareManager.Instance.QueryLocalCourseware(App.User.UserId, textbookId, chapterId, App.User.PlatformData.LoginPlantFormCode)
                    .Where(l => l.IsUploading != "2").ToList()
            }, e =>
            {
                var list = new ObservableCollection<CoursewareModel>();
                TotalCount = 0;
                if (e.Error == null && e.Result != null)
                {
                    var net = e.Result.Net == null || e.Result.Net.DataList == null ? new List<Courseware>() : e.Result.Net.DataList.ToList();
                    foreach (var c in net)
                    {
                        var local = e.Result.Local.FirstOrDefault(l => l.Id == c.Id);
                        list.Add(new CoursewareModel(c, this) { LocalRes = local, ResFileState = LocalCourseware.StateOf(c, local) });
                    }
                    foreach (var local in e.Result.Local.Where(l => net.All(c => c.Id != l.Id)))
                    {
                        if (LocalCourseware.StateOf(null, local) != ResFileState.Local)
                            continue;
                        var file = new System.IO.FileInfo(local.FileFullPath);
                        var c = new Courseware
                        {
                            Id = local.Id,
                            Title = System.IO.Path.GetFileNameWithoutExtension(file.Name),
                            FileExt = file.Extension.TrimStart('.'),
                            FileSize = file.Length,
                            ChapterId = local.ChapterId,
                            TextbookId = local.TextbookId,
                            UpdateDate = file.LastWriteTime,
                            ThumbnailId = local.ThumbnailPath
                        };
                        list.Add(new CoursewareModel(c, this) { LocalRes = local, ResFileState = ResFileState.Local });
                    }
                    TotalCount = e.Result.Net == null || e.Result.Net.PageInfo == null ? 1 : e.Result.Net.PageInfo.TotalPage;
                }
                CurrentObjectList = list;
                SendDemoCourse();
            });
        }

        /// <summary>The demo courseware of the chapter's subject, shown above the list (SendDataSourceEvent).</summary>
        public event Action<DemoCourseModel> SendDataSourceEvent;

        private void SendDemoCourse()
        {
            var chapter = SelectedChapter;
            if (chapter == null || !App.IsOnline || SendDataSourceEvent == null)
                return;
            Quanevel.Common.Utility.AsyncHelper.DoAsync(() => CoursewareManager.Instance.GetDemoCoursewareList(chapter.SubjectId, chapter.PeriodId, 1, 1), e =>
            {
                if (e.Error != null || e.Result == null || e.Result.DataList == null || !e.Result.DataList.Any())
                    return;
                var demo = e.Result.DataList.First();
                var model = new DemoCourseModel { Parent = this, SelectedChapter = chapter, DemoCourseware = demo };
                model.Localcourseware = CoursewareManager.Instance.QueryLocalDemoCourseware(demo.Id);
                SendDataSourceEvent?.Invoke(model);
            });
        }

        /// <summary>
        /// Takes a courseware file (the one the editor saved from the demo, or a new one; eduxPath,
        /// in the folder of id) in as the teacher's own local courseware of the chapter.
        /// </summary>
        public void ImportDemoCourse(string id, string eduxPath, TeachingChapter chapter)
        {
            if (string.IsNullOrEmpty(eduxPath) || !System.IO.File.Exists(eduxPath) || chapter == null)
                return;
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string full = System.IO.Path.GetFullPath(eduxPath);
            var local = new LocalCourseware
            {
                Id = id,
                UserId = App.User.UserId,
                TextbookId = chapter.TextbookId,
                ChapterId = chapter.ChapterId,
                FilePath = full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ? full.Substring(baseDir.Length).TrimStart('\\', '/') : full,
                Md5 = Quanevel.Common.Utility.SerializableHelper.GetMD5HashFromFile(full),
                UploadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                IsUploading = "1",
                LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode
            };
            if (CoursewareManager.Instance.ExistLocalRes(local.UserId, id, local.LoginPlantFormCode))
                CoursewareManager.Instance.UpdateLocalCourseware(local);
            else
                CoursewareManager.Instance.InsertLocalCourseware(local);
        }

        public override void PageSwitch()
        {
        }
    }
}
