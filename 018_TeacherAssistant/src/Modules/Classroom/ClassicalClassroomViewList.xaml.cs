/*
 * Shows the current user's classrooms for the selected chapter, with a view model that the view
 * creates as its own DataContext. QueryData calls ClassroomManager through DoAsyncWithBusy. On
 * success it replaces CurrentObjectList and TotalCount; on error it empties the list and zeroes
 * the count. The Collect command opens a CollectView dialog, while Preview and PageSwitch do
 * nothing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Services;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// ClassicalClassroomViewList.xaml 的交互逻辑
    /// </summary>
    public partial class ClassicalClassroomViewList : TUserControl, IView
    {
        public ClassicalClassroomViewList()
        {
            InitializeComponent();
            DataContext = new ClassicalClassroomViewListModel();
        }
    }

    public class ClassicalClassroomViewListModel : NavPageVMBase<Models.Classroom.ClassRoomEntity>
    {
        public DelegateCommand<Models.Classroom.ClassRoomEntity> Preview { get; private set; }
        public DelegateCommand<Models.Classroom.ClassRoomEntity> Collect { get; private set; }

        private List<Models.Classroom.ClassRoomEntity> TotleList = new List<Models.Classroom.ClassRoomEntity>();

        public ClassicalClassroomViewListModel()
            : base()
        {
            Preview = new DelegateCommand<Models.Classroom.ClassRoomEntity>(obj =>
            {
            });
            Collect = new DelegateCommand<Models.Classroom.ClassRoomEntity>(obj =>
            {
                TeacherAssistant.Controls.CollectView collectView = new Controls.CollectView();
                collectView.ShowDialog(null, true);
            });
        }

        public override void QueryData()
        {
            // This requires SelectedChapter and App.User to be set, because their ids are read
            // inside the query lambda.
            DoAsyncWithBusy(() => ClassroomManager.Instance.GetMyClassroomList(SelectedChapter.ChapterId, App.User.UserId, 1, 0), e =>
            {
                if (e.Error == null)
                {
                    // The whole collection is replaced with a new one built from DataList rather
                    // than filled item by item.
                    CurrentObjectList = new System.Collections.ObjectModel.ObservableCollection<Models.Classroom.ClassRoomEntity>(e.Result.DataList);
                    // TotalCount receives the page count from PageInfo.TotalPage, not the number
                    // of items.
                    TotalCount = e.Result.PageInfo.TotalPage;

                }
                else
                {
                    // On error the old rows are cleared, so stale results from a previous chapter
                    // are not left on screen.
                    CurrentObjectList.Clear();
                    TotalCount = 0;
                }
            }
            );

        }

        public override void PageSwitch()
        {
        }
    }
}
