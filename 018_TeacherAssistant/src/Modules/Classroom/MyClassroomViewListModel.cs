using System;
using System.Collections.ObjectModel;
using System.Windows;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// 我的课堂列表: the classrooms of the selected chapter, and the start of a new (interactive)
    /// class, with the courseware and owner window Beike hands over through the static fields.
    /// </summary>
    public class MyClassroomViewListModel : NavPageVMBase<Models.Classroom.ClassRoomEntity>
    {
        /// <summary>The courseware a class started from Beike opens with.</summary>
        public static string CoursewarePath;

        /// <summary>The window the start dialog belongs to; null for the main window.</summary>
        public static Window ShowDialogOnwer;

        /// <summary>
        /// What starts the interactive class (ToolCenterView.InitTool sets it once signed in):
        /// chapter, owner, from Beike, from the web start; returns whether the class started.
        /// </summary>
        public static Func<TeachingChapter, Window, bool, bool, bool> InteractiveClassStarter;

        public DelegateCommand NewPreLearning { get; private set; }

        /// <summary>Opens a classroom of the list (record, blackboard, comments) with its details.</summary>
        public DelegateCommand<Models.Classroom.ClassRoomEntity> Preview { get; private set; }

        public MyClassroomViewListModel()
        {
            NewPreLearning = new DelegateCommand(() => StartNewPreLearning(SelectedChapter));
            Preview = new DelegateCommand<Models.Classroom.ClassRoomEntity>(PreviewClassroom);
            RefreshManager.Regester(GetType().Name, this);
            App.GetEvent<RefreshMyClassroomViewListEvent>().Subscribe(o => QueryData());
        }

        /// <summary>Published when a classroom was recorded or pushed elsewhere (the interactive class tool, over the pipe).</summary>
        public class RefreshMyClassroomViewListEvent : Quanevel.Common.Events.CompositePresentationEvent<object>
        {
        }

        public static bool StartNewPreLearning(TeachingChapter chapter, Window owner = null, bool isFromBeike = false, bool isFromWeb = false)
        {
            if (chapter == null)
            {
                Log.Warn("开始上课: 未选择章节");
                return false;
            }
            if (InteractiveClassStarter == null)
            {
                Log.Warn("开始上课: 互动课堂工具未加载");
                return false;
            }
            return InteractiveClassStarter(chapter, owner ?? ShowDialogOnwer, isFromBeike, isFromWeb);
        }

        public override void QueryData()
        {
            if (SelectedChapter == null)
                return;
            string chapterId = SelectedChapter.ChapterId;
            DoAsyncWithBusy(() => ClassroomManager.Instance.GetMyClassroomList(chapterId, App.User.UserId, PageIndex, PageSize), e =>
            {
                if (e.Error == null && e.Result != null && e.Result.DataList != null)
                {
                    CurrentObjectList = new ObservableCollection<Models.Classroom.ClassRoomEntity>(e.Result.DataList);
                    TotalCount = e.Result.PageInfo == null ? 0 : e.Result.PageInfo.TotalPage;
                }
                else
                {
                    CurrentObjectList = new ObservableCollection<Models.Classroom.ClassRoomEntity>();
                    TotalCount = 0;
                }
            });
        }

        private void PreviewClassroom(Models.Classroom.ClassRoomEntity item)
        {
            if (item == null)
                return;
            DoAsyncWithBusy(() => ClassroomManager.Instance.GetClassroomDetail(item.Id), e =>
            {
                if (e.Error != null || e.Result == null)
                {
                    Log.Error("获取课堂详情失败", e.Error);
                    Quanevel.Common.Controls.Msg.ShowPrompt("获取课堂详情失败", Quanevel.Common.Controls.Windows.PromptEnum.Error);
                    return;
                }
                var detail = e.Result;
                detail.Id = item.Id;
                detail.PushStatus = item.PushStatus;
                var window = new ClassroomPreviewControl(new PackClassroomModel(item), detail, this);
                window.Closed += (s, a) => window.Dispose();
                window.ShowDialog(null, true);
            });
        }

        public override void PageSwitch()
        {
        }

        /// <summary>
        /// What the interactive class (a tool of the tool center) is started with: the teacher,
        /// the chapter and books, the classes, and the seats the licence grants (MaxClientCount;
        /// -1 when the licence is not active).
        /// </summary>
        public class InteractiveClassParm
        {
            public string CoursewarePath { get; set; }
            public int MaxClientCount { get; set; }
            public bool IsActive { get; set; }
            public string ChapterName { get; set; }
            public string ChapterId { get; set; }
            public string BookId { get; set; }
            public string BookName { get; set; }
            public string SubjectId { get; set; }
            public string SubjectName { get; set; }
            public User UserInfo { get; set; }
            public System.Collections.Generic.List<Class> ClassList { get; set; }
            public Class VirtualClass { get; set; }
            public System.Collections.Generic.List<Student> StudentList { get; set; }
            public System.Collections.Generic.List<Models.AssociateBook.Book> ListBook { get; set; }
            public System.Collections.Generic.List<TeachingChapter> TChapter { get; set; }
        }
    }
}
