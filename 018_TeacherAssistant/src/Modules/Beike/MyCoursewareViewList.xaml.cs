using System.Linq;
using System.Windows;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// MyCoursewareViewList.xaml 的交互逻辑
    /// </summary>
    public partial class MyCoursewareViewList : TUserControl, IView
    {
        public MyCoursewareViewList()
        {
            InitializeComponent();
            this.DataContext = MyCoursewareViewListModel.Instance;
            // The shared model holds this handler, so every constructed view subscribes again and
            // stays referenced.
            MyCoursewareViewListModel.Instance.SendDataSourceEvent += Instance_SendDataSource;
        }

        private void Instance_SendDataSource(DemoCourseModel obj)
        {
            // The event may arrive off the UI thread, so the assignment is queued to the
            // dispatcher.
            Dispatcher.BeginInvoke((System.Action)(() =>
            {
                this.DemoCourseGrid.DataContext = obj;
            }));
        }

        private void TUserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UploadBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC025");
        }

        private void CreateBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC026");
            ShowAddBeiKeView();
        }

        /// <summary>
        /// This button appears only when the list is empty, and logs its own code apart from
        /// CreateBtn; both open AddBeiKeView.
        /// </summary>
        private void CreateBtnWhenNull_Click(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC071");
            ShowAddBeiKeView();
        }

        /// <summary>
        /// Opens the new-courseware window (AddBeiKeView) for the list's selected chapter, with
        /// the chapters of its textbook, as the web start does.
        /// </summary>
        private void ShowAddBeiKeView()
        {
            var chapter = MyCoursewareViewListModel.Instance.SelectedChapter;
            if (chapter == null)
                return;
            var chapters = UserManager.Instance.GetTeachingChapterByRootId(chapter.TextbookId).ToList();
            new AddBeiKeView(chapters, chapter).ShowDialog();
        }

        private void GetBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("TBBK-PC070");
        }

        private void CourseListViewControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
