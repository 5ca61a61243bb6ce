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
        /// What starts the interactive class (the tool center sets it): chapter, owner, from Beike,
        /// from the web start; returns whether the class started.
        /// </summary>
        public static Func<TeachingChapter, Window, bool, bool, bool> InteractiveClassStarter;

        public DelegateCommand NewPreLearning { get; private set; }

        public MyClassroomViewListModel()
        {
            NewPreLearning = new DelegateCommand(() => StartNewPreLearning(SelectedChapter));
            RefreshManager.Regester(GetType().Name, this);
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

        public override void PageSwitch()
        {
        }
    }
}
