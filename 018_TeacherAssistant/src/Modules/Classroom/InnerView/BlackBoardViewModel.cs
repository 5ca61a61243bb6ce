/*
 * Drives the image preview of a classroom resource set. The constructor keeps only image
 * resources, wraps each one in an ImageItem and works out how many pages of eight thumbnails there
 * are. Two cursors then run side by side: CurrentIndex picks the large image shown through
 * CurrentImage and sets CanPre and CanNext, while CurrentPageIndex tracks which page the passed-in
 * ListBox is scrolled to and sets CanMoveFoward and CanMoveBack. The bound commands call the step
 * methods. StartDownLoadThumbnail queues thumbnail loading on the UI dispatcher, and Dispose
 * releases every item's images.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.Models.Classroom;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Classroom.InnerView
{
    public class BlackBoardViewModel : ViewModelBase
    {
        private string ClassRoomID;
        private bool IsLocal;
        /// <summary>
        /// The thumbnail list from the view. The page moves call ScrollIntoView on it with
        /// ImageList items, so its items must be those same objects.
        /// </summary>
        private ListBox imageListBox;
        private List<ClassRoomResourceItem> resourceList;
        /// <summary>
        /// The number of thumbnails per page. The page count and the scroll targets in
        /// MoveToNextPage and MoveToPrePage are all multiples of it.
        /// </summary>
        private int defaultPictureNumber = 8;
        /// <summary>
        /// 备课资源列表
        /// </summary>
        public List<ClassRoomResourceItem> ResourceList
        {
            get
            {
                return resourceList;
            }
            set
            {
                resourceList = value;
                this.RaisePropertyChanged("ResourceList");
            }
        }
        private ImageItem currentImage;
        /// <summary>
        /// 当前显示的图片
        /// </summary>
        public ImageItem CurrentImage
        {
            get
            {
                return currentImage;
            }
            set
            {
                // RelaseContentImage is called on the outgoing image before the reference is
                // replaced.
                if (currentImage != null)
                    currentImage.RelaseContentImage();
                currentImage = value;
                this.RaisePropertyChanged("CurrentImage");
            }
        }

        private List<ImageItem> imageList = new List<ImageItem>();
        /// <summary>
        /// 图片资源列表
        /// </summary>
        public List<ImageItem> ImageList
        {
            get
            {
                return imageList;
            }
            set
            {
                if (imageList != value)
                {
                    imageList = value;
                    // Count's setter ignores its value and only raises the Count change, because
                    // the getter always reads imageList. Assigning it here just notifies bindings.
                    Count = value != null ? value.Count : 0;
                }

                this.RaisePropertyChanged("ImageList");
            }
        }

        private int currentIndex;
        /// <summary>
        /// 当前图片下标
        /// </summary>
        public int CurrentIndex
        {
            get
            {
                return currentIndex;
            }
            set
            {
                currentIndex = value;
                // The flags are set before the image is shown. For example, with Count 3 and a
                // value of 2, CanPre becomes true and CanNext becomes false.
                CanPre = currentIndex >= 1;
                CanNext = currentIndex < Count - 1;
                if (Count < 0) return;
                // ShowImage clamps the index and swaps CurrentImage, which also releases the
                // previous image.
                ShowImage(currentIndex);
                this.RaisePropertyChanged("CurrentIndex");
            }
        }

        private int pageNumber;
        /// <summary>
        /// 图片总数
        /// </summary>
        public int Count
        {
            get
            {
                // The value is derived from the list, so items added directly to ImageList count
                // at once. Bindings are told of the change only when Count is assigned.
                return imageList != null ? imageList.Count : 0;
            }
            private set
            {
                this.RaisePropertyChanged("Count");
            }
        }
        /// <summary>
        /// 页码总数
        /// </summary>
        public int PageNumber
        {
            get
            {
                return pageNumber;
            }
            set
            {
                pageNumber = value;
                this.RaisePropertyChanged("PageNumber");
            }
        }

        //其中用到的组件是 ListBox，scrollview.scrolltoVerical 方法设置 ListBox的滚动条的位置，从而实现ListBox
        //分页的效果

        /// <summary>
        /// 图片的纵向滚动条处于第几个屏幕中的位置
        /// </summary>
        private int currentPageIndex;

        /// <summary>
        /// The page the thumbnail list is scrolled to, from 0 to PageNumber - 1. The page moves set
        /// it after they scroll.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                return currentPageIndex;
            }
            set
            {
                currentPageIndex = value;      
                // With a single page both page buttons are off. Otherwise, with PageNumber 3,
                // index 0 allows forward only, 1 allows both, and 2 allows back only.
                if (PageNumber - 1 == 0)
                {
                    CanMoveFoward = false;
                }

                else if (currentPageIndex < PageNumber - 1)
                {
                    CanMoveFoward = true;
                }
                else
                {
                    CanMoveFoward = false;
                }

                if (PageNumber - 1 == 0)
                {
                    CanMoveBack = false;
                }
                else if (currentPageIndex > 0)
                {
                    CanMoveBack = true;
                }
                else
                {
                    CanMoveBack = false;
                }
                this.RaisePropertyChanged("CurrentPageIndex");
            }
        }

        private bool canNext;
        /// <summary>
        /// 获取当前是否可以看下一张图片
        /// </summary>
        public bool CanNext
        {
            get
            {
                return canNext;
            }
            set
            {
                if (canNext != value)
                {
                    canNext = value;
                    this.RaisePropertyChanged("CanNext");
                }
            }
        }
        private bool canPre;
        /// <summary>
        /// 获取当前是否可以 看前一张图片
        /// </summary>
        public bool CanPre
        {
            get
            {
                return canPre;
            }
            set
            {
                if (canPre != value)
                {
                    canPre = value;
                    this.RaisePropertyChanged("CanPre");
                }

            }
        }
        private bool canMoveFoward;
        /// <summary>
        /// 获取当前能否向前移动，组件是 ListBox，用scrollviewer 设置它的 滚动条 的位置来实现
        /// </summary>
        public bool CanMoveFoward
        {
            get
            {
                return canMoveFoward;
            }
            set
            {
                canMoveFoward = value;
                this.RaisePropertyChanged("CanMoveFoward");
            }
        }

        private  bool canMoveBack;

        public bool CanMoveBack
        {
            get
            {
                return canMoveBack;
            }
            set
            {
                canMoveBack = value;
                this.RaisePropertyChanged("CanMoveBack");
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="resourceList">资源集合</param>
        /// <param name="imageListBox">视图 用于做分页</param>
        /// <param name="classRoom">当前备课资源entity</param>
        public BlackBoardViewModel(List<ClassRoomResourceItem> resourceList, ListBox imageListBox, ClassRoomEntity classRoom)
        {
            // Null or empty input returns before anything is set. ClassRoomID, Title and every
            // command, DownloadCommand included, stay null.
            if (resourceList == null || resourceList.Count == 0)
            {
                return;
            }
            this.imageListBox = imageListBox;
            ClassRoomID = classRoom.Id;
            IsLocal = classRoom.IsLocal;
            Title = classRoom.Title;
            BindCommand();
            // Only items whose ResourceType is "1" become ImageItems; all other resources are
            // dropped from this view.
            List<ClassRoomResourceItem> imageitems = resourceList.FindAll(item => item.ResourceType == "1");
            int itemsCount = imageitems.Count;
            if (itemsCount > 0)
            {
                foreach (ClassRoomResourceItem imagesItem in imageitems)
                {
                    ImageItem image = new ImageItem(imagesItem);
                    ImageList.Add(image);
                }
                // Assigning Count raises its change notification, because the items above were
                // added through Add rather than the ImageList setter.
                Count = ImageList.Count;
                // CurrentIndex is still 0 here, so the first image is shown.
                CurrentImage = ImageList[CurrentIndex];
                // The page count rounds up. For example, 5 images give 1 page, 16 give 16 / 8 = 2,
                // and 20 give 20 / 8 + 1 = 3.
                if (Count < defaultPictureNumber)
                {
                    PageNumber = 1;
                }

                else if (Count % defaultPictureNumber == 0)
                {
                    PageNumber = Count / defaultPictureNumber;
                }
                else
                {
                    PageNumber = Count / defaultPictureNumber + 1;
                }
                // This is set through the field, so the CurrentPageIndex setter does not run.
                // CanMoveFoward and CanMoveBack keep their default false until a page move sets
                // the property.
                currentPageIndex = 0;
            }
            DownloadCommand = new DelegateCommand<object>(Download);
        }



        /// <summary>
        /// 点击目录的当前图片
        /// </summary>
        /// <param name="pictureIndex"></param>
        public void ShowImage(int pictureIndex)
        {
            try
            {
                // Negative indexes fall back to the first image, and indexes above Count fall back
                // to the last.
                if (pictureIndex < 0)
                    pictureIndex = 0;
                else if (pictureIndex > Count) pictureIndex = Count - 1;
                if (pictureIndex >= 0 && pictureIndex < Count)
                {
                    CurrentImage = ImageList[pictureIndex];
                    this.RaisePropertyChanged("CurrentIndex");
                }
                // The empty tip is visible only when there are no images. Any exception in this
                // method is caught and dropped.
                ShowNoVisibility = Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            // Each item releases all of its images. The preview window calls this from its own
            // Dispose.
            foreach (var image in ImageList)
            {
                image.RelaseAllImage();
            }
        }


        private Visibility showNoVisibility;
        /// <summary>
        /// 为空提示控件的可见性
        /// </summary>
        public Visibility ShowNoVisibility
        {
            get
            {
                return showNoVisibility;
            }
            set
            {
                if (showNoVisibility != value)
                {
                    showNoVisibility = value;
                    this.RaisePropertyChanged("ShowNoVisibility");
                }
            }
        }


        private string url;
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                // Navigate runs only when the value actually changes. No property change is raised
                // for Url.
                if (url != value)
                {
                    url = value;
                    Navigate(url);
                }
            }
        }
        private string noViewTip = "暂无预览";
        /// <summary>
        /// 无预览时的提示
        /// </summary>
        public string NoViewTip
        {
            get
            {
                return noViewTip;
            }
            set
            {
                if (noViewTip != value)
                {
                    noViewTip = value;
                    this.RaisePropertyChanged("NoViewTip");
                }
            }
        }

        /// <summary>
        /// Created at the end of the constructor. It passes the clicked item to Download.
        /// </summary>
        public DelegateCommand<object> DownloadCommand { get; set; }

        #region 命令
        public DelegateCommand<object> NextIamge { get; set; }

        public DelegateCommand<object> PreIamge { get; set; }

        public DelegateCommand<object> PrePage { get; set; }

        public DelegateCommand<object> NextPage { get; set; }

        private void BindCommand()
        {
            // The commands are created only here, and the constructor reaches this call only with
            // a non-empty resource list.
            this.NextIamge = new DelegateCommand<object>(o => NextImage());
            this.PreIamge = new DelegateCommand<object>(o => PerImage());
            this.PrePage = new DelegateCommand<object>(o => MoveToPrePage());
            this.NextPage = new DelegateCommand<object>(o => MoveToNextPage());
        }

        /// <summary>
        /// 中心备课里课件预览--其中用到的组件是 ListBox，scrollview.scrolltoVerical 方法设置 ListBox的滚动条的位置，从而实现ListBox
        ///                  分页的效果
        /// </summary>
        public void MoveToNextPage()
        {
            try
            {
                // The pageNumber field holds the same value that PageNumber returns.
                if (CurrentPageIndex < pageNumber - 1)
                {
                    // The target is the last thumbnail of the next page. From page 0 that is 8 * 2
                    // - 1 = 15, so scrolling it into view brings page 1 into sight. With 20
                    // images, from page 1 the target would be 23, which is clamped to 19.
                    int showIndex = defaultPictureNumber * (CurrentPageIndex + 2) - 1;
                    if(showIndex>=(Count-1))
                    {
                        showIndex = Count - 1;
                    }
                    imageListBox.ScrollIntoView(ImageList[showIndex]);
                    CurrentPageIndex = CurrentPageIndex + 1;
                }
                else if (CurrentPageIndex == pageNumber - 1)
                {
                    // Already on the last page, so it only makes sure the final thumbnail is in
                    // view and leaves the page index unchanged.
                    imageListBox.ScrollIntoView(ImageList[Count - 1]);
                }
            }
            catch (Exception)
            {
                // Exceptions, such as a failed ImageList index, are rethrown unchanged to the
                // command caller.
                throw;
            }
        }
        /// <summary>
        /// 中心备课里--课件预览--翻到前一页--滚动条定位到第一个
        /// </summary>
        public void MoveToPrePage()
        {
            try
            {
                if (CurrentPageIndex > 0)
                {
                    // The target is the first thumbnail of the previous page; from page 2 that is
                    // 8 * 1 = 8.
                    int showIndex = defaultPictureNumber * (CurrentPageIndex - 1);
                    if (showIndex < 0)
                    {
                        showIndex = 0;
                    }
                    imageListBox.ScrollIntoView(ImageList[showIndex]);
                    CurrentPageIndex = CurrentPageIndex - 1;
                }
                else if (CurrentPageIndex == 0)
                {
                    // This check stops an empty list from being indexed on the first page.
                    if (ImageList.Count > 0)
                    {
                        imageListBox.ScrollIntoView(ImageList[0]);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 展现图片
        /// </summary>
        public void ShowImage()
        {
            ShowImage(CurrentIndex);
        }

        /// <summary>
        /// 下一张图片
        /// </summary>
        public void NextImage()
        {
            // Stops at the last image. Moving through the CurrentIndex setter also refreshes the
            // flags and the shown image.
            if (CurrentIndex < Count - 1)
            {
                CurrentIndex = CurrentIndex + 1;
            }
        }


        /// <summary>
        /// 上一张图片 
        /// </summary>
        public void PerImage()
        {
            // Stops at the first image, and the CurrentIndex setter does the rest.
            if (CurrentIndex > 0)
            {
                CurrentIndex = CurrentIndex - 1;
            }
        }
        #endregion



        protected void Navigate(string url)
        {

        }

        public void Download(object obj)
        {
            // The command parameter is expected to be an ImageItem; a null parameter does nothing.
            if (obj == null)
            {
                return;
            }
            try
            {
                ImageItem image = obj as ImageItem;

                string picturePath = image.ImagePath;

                // When the image file is not on disk, the method returns without showing a dialog.
                if (!File.Exists(picturePath)) return;
                var saveFileDialog = new SaveFileDialog();
                // The default name is the title after FileHelper.FilterTittleErroChar, followed by
                // the current time in yyyyMMddhhmmss form.
                saveFileDialog.FileName = FileHelper.FilterTittleErroChar(Title) + DateTime.Now.ToString("yyyyMMddhhmmss");
                saveFileDialog.Filter = "jpg|*.jpg";
                if (saveFileDialog.ShowDialog() == true)
                {
                    string path = saveFileDialog.FileName;
                    // Overwrite is true, so an existing file the user picked in the dialog is
                    // replaced. Copy errors are caught and logged below.
                    File.Copy(picturePath, path, true);
                }
            }
            catch (Exception ex)
            {
                Log.Error("复制图片失败", ex);
            }

        }

        public void StartDownLoadThumbnail()
        {
            //修改为主线程启动下载，然后在具体的类中创建线程
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // This runs asynchronously on the UI thread after the method returns. Each item
                // gets the classroom id and the local flag to fetch its own thumbnail.
                foreach (ImageItem imageItem in ImageList)
                {
                    imageItem.DownLoadThumbnail(ClassRoomID, IsLocal);
                }
            }));
        }
    }
}
