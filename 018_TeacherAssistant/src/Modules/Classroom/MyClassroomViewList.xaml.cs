/*
 * Starts NewPreLearning, either immediately when a chapter is already selected or once the first
 * chapter-change event arrives.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// MyClassroomViewList.xaml 的交互逻辑
    /// </summary>
    public partial class MyClassroomViewList : TUserControl, IView
    {
        public MyClassroomViewList()
        {
            InitializeComponent();
            DataContext = new MyClassroomViewListModel();
        }

        public void StartNew()
        {
            // Without a selected chapter the command is deferred, so a handler is attached
            // instead.
            if ((DataContext as MyClassroomViewListModel).SelectedChapter != null)
            {
                (DataContext as MyClassroomViewListModel).NewPreLearning.Execute();
            }
            else
            {
                (DataContext as MyClassroomViewListModel).ChapterChangedEvent -= MyClassroomViewList_ChapterChangedEvent;
                (DataContext as MyClassroomViewListModel).ChapterChangedEvent += MyClassroomViewList_ChapterChangedEvent;
            }
        }

        /// <summary>
        /// Detaching itself first makes the handler run once, so later chapter changes do not start
        /// more entries. Removing before adding in StartNew keeps repeated calls from stacking
        /// handlers.
        /// </summary>
        private void MyClassroomViewList_ChapterChangedEvent(TeachingChapter obj)
        {
            (DataContext as MyClassroomViewListModel).ChapterChangedEvent -= MyClassroomViewList_ChapterChangedEvent;
            (DataContext as MyClassroomViewListModel).NewPreLearning.Execute();
        }
    }
}
