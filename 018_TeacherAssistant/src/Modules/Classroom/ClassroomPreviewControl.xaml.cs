/*
 * Code-behind for the classroom preview window. Each constructor builds a
 * ClassroomPreviewControlViewModel, hands it the ImageList and videoPlay elements from the XAML,
 * and makes it the DataContext. InitData then selects the first record, starts thumbnail downloads
 * and loads comments, so the view model must already exist. Dispose releases the record and
 * blackboard view models.
 */
using System;
using System.Windows.Controls;
using TeacherAssistant.Models.Classroom;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// ClassroomPreviewControl.xaml 的交互逻辑
    /// </summary>
    public partial class ClassroomPreviewControl :ShellWindow, IDisposable
    {
        public ClassroomPreviewControlViewModel ViewModel;
        /// <summary>
        /// 备课预览控件的构造函数
        /// </summary>
        /// <param name="model">视图传入的model</param>
        /// <param name="classRoomEntity">视图传入的ClassRoomEntity</param>
        /// <param name="parent">工具集合的viewmodel</param>
        public ClassroomPreviewControl(PackClassroomModel model, ClassRoomEntity classRoomEntity, MyClassroomViewListModel parent)
        {
            InitializeComponent();
            // InitializeComponent must run first, because it creates the ImageList and videoPlay
            // elements that the view model receives.
            ViewModel = new ClassroomPreviewControlViewModel(model, classRoomEntity, ImageList,videoPlay, parent);
            DataContext = ViewModel;
        }

        public ClassroomPreviewControl(ClassRoomEntity classRoomEntity, MyClassroomViewListModel parent)
        {
            InitializeComponent();
            ViewModel = new ClassroomPreviewControlViewModel(classRoomEntity, ImageList, videoPlay, parent);
            DataContext = ViewModel;
        }

        public override void InitData()
        {
            // A first item is selected only when the record list is not empty.
            if (ViewModel.ClassRoomRecord.ResourceCount>0)
            {
                ViewModel.ClassRoomRecord.CurrentSelectedItem = ViewModel.ClassRoomRecord.RecordList[0];
            }     
            // CommentVM is optional and is skipped when null.
            ViewModel.BlackBoard.StartDownLoadThumbnail();
            if (ViewModel.CommentVM!=null)
            {
                ViewModel.CommentVM.QueryItemList();
            }                    
        }


        /// <summary>
        /// 滚动到选中项 用于键盘 上下键切换文件 使滚动条能够跟着用内容滑动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ImageList != null && ImageList.Items != null && ImageList.SelectedItem != null)
            {
                // UpdateLayout runs first so the newly selected item's container is laid out
                // before ScrollIntoView moves to it.
                ImageList.UpdateLayout();
                ImageList.ScrollIntoView(ImageList.SelectedItem);
            }
        }

        #region override

        public void Dispose()
        {
            ViewModel.ClassRoomRecord.Dispose();
            ViewModel.BlackBoard.Dispose();
        }

        #endregion

        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the whole window when a touch pan
            // reaches the scroll limit.
            e.Handled = true;
        }
    }
}
