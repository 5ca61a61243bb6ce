/*
 * Shows a preview window for one classroom record. The constructor builds a
 * ClassroomPreviewControlViewModel from the entity, the window's image list and video player, and
 * binds it as the DataContext. Once LastLoadedControl raises Loaded, the first record is selected
 * and thumbnail downloading starts. After that, selection changes in the image list keep the
 * chosen item scrolled into view and show or hide the left and right arrow buttons. Dispose
 * releases the record list held by the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Utility;
using TeacherAssistant.Modules.Classroom;
using System.Windows.Interop;
using TeacherAssistant.Models.Classroom;

namespace TeacherAssistant.Modules.Login
{
    public partial class MyRecordKeTangPreWindow : TWindow, IDisposable
    {
        /// <summary>
        /// Assigned only in the constructor; LastedLoaded and Dispose both read it.
        /// </summary>
        public ClassroomPreviewControlViewModel ViewModel;

        public MyRecordKeTangPreWindow(ClassRoomEntity classroomEntity)
        {
            InitializeComponent();
            try
            {
                // The view model is handed the ImageList and videoPlay controls themselves, not
                // just data.
                ViewModel = new ClassroomPreviewControlViewModel(classroomEntity, ImageList, videoPlay, new MyClassroomViewListModel());
                this.DataContext = ViewModel;
                LastLoadedControl.Loaded += LastedLoaded; // 好绕弯的办法让图片加载完成后显示 第一张图片
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        private void PART_BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        ///  图片加载完成后显示 第一张图片（使用绕弯的方法）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LastedLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                 // Selects a first item only when ResourceCount reports at least one resource, so
                 // RecordList[0] is not read for an empty record.
                 if (ViewModel.ClassRoomRecord.ResourceCount > 0)
                {
                    ViewModel.ClassRoomRecord.CurrentSelectedItem = ViewModel.ClassRoomRecord.RecordList[0];
                }
                // Thumbnail download starts whether or not a first item was selected.
                ViewModel.BlackBoard.StartDownLoadThumbnail();
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>
        /// 图片选项发送变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (SelectedItem null) leaves the buttons as they were.
            if (this.ImageList != null && this.ImageList.Items != null && this.ImageList.SelectedItem != null)
            {
                var count = ImageList.Items.Count;
                // Forces a layout pass first so ScrollIntoView works against the list's current
                // item positions.
                this.ImageList.UpdateLayout();
                this.ImageList.ScrollIntoView(ImageList.SelectedItem);
                // With 5 items, index 0 hides Left and shows Right, index 4 shows Left and hides
                // Right, and index 2 shows both; a single item hides both.
                if (count <= 1)
                {
                    LeftBtn.Visibility = RightBtn.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    if (ImageList.SelectedIndex == 0)
                    {
                        LeftBtn.Visibility = System.Windows.Visibility.Hidden;
                        RightBtn.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (ImageList.SelectedIndex == count - 1)
                    {
                        LeftBtn.Visibility = System.Windows.Visibility.Visible;
                        RightBtn.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        LeftBtn.Visibility = System.Windows.Visibility.Visible;
                        RightBtn.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        #region IDisposable接口

        /// <summary>
        /// IDisposable接口
        /// </summary>
        public void Dispose()
        {
            //调用对象的Dispose方法
            ViewModel.ClassRoomRecord.Dispose();
        }

        #endregion
    }
}
