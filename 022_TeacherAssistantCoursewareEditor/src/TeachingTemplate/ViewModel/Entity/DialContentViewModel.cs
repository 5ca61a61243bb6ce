/*
 * Keeps the state of a dial template: a title, a list of DialItem entries, the selected item, edit
 * and play flags, and autoplay settings, with XmlSerializer attributes choosing what is saved. The
 * constructor creates an empty list and the commands. InitItems fills the list with five numbered
 * items and selects the first. Selecting an item hands it the focus command and draws its image
 * into the attached Grid through ShowMainImage, which first releases the previous canvas. The
 * preview and edit commands switch IsEditedMode, and that switch sets every item's read-only flag;
 * GetCanFull and GetAllImage decide which items can be shown full screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
   public   class DialContentViewModel : ObservableObject
    {
        private bool _autoPlay;
        private bool _continuPaly;
        private int _count;
        private bool _isPlayMode;
        private TemplateDescriptionViewModel _title;
        /// <summary>
        /// Selected item; its setter also drives which image is shown in the grid.
        /// </summary>
        private DialItem _currentItem;
        private ObservableCollection<DialItem> _itemsSource;

        /// <summary>
        /// 获取文本
        /// </summary>
        private DelegateCommand<object> _fucusCmd;
        /// <summary>
        /// 承载渲染图
        /// </summary>
        [XmlIgnore]
        public Grid grid;

        [XmlIgnore]
        /// <summary>
        /// 后台画布
        /// </summary>
        private Canvas ImgCanvas;

        [XmlIgnore]
        /// <summary>
        /// 后台图片
        /// </summary>
        protected ImageSource Img;

        /// <summary>
        /// 转盘模板的自动播放间隔时间，默认十秒
        /// </summary>
        private int _autoPlayInterval = 10;
        /// <summary>
        /// 默认为编辑模式
        /// </summary>
        private bool _isEditedMode = true;

        /// <summary>
        /// Title is created before BindCommand. The list starts empty and Count stays 0 until
        /// InitItems or SetItemsCount adds items.
        /// </summary>
        public DialContentViewModel()
        {
            Title = new TemplateDescriptionViewModel();
            _itemsSource = new ObservableCollection<DialItem>();
            BindCommand();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitItems()
        {
            //绑定集合变化事件
            ItemsSource.CollectionChanged += (s, e) =>
            {
                // Count follows the list on every add or remove, so the serialized Count stays
                // equal to the number of items.
                Count = ItemsSource != null ? ItemsSource.Count : 0;

            };
            // Names are zero-padded to two digits: i = 0 gives "01" and i = 8 gives "09", and from
            // i = 9 on the pad is dropped, giving "10". This loop produces "01" to "05".
            for (int i = 0; i < 5; i++)
            {
                ItemsSource.Add(new DialItem()
                {
                    DialContent = this,
                    Name = string.Format("{0}{1}", i >= 9 ? "" : "0", i + 1),
                });
            }
            // Going through the CurrentItem setter attaches the focus command and shows the first
            // item's image.
            CurrentItem = ItemsSource[0];
            
        }

        [XmlIgnore]
        /// <summary>
        /// 课件对象
        /// </summary>
        public Courseware Course { get; set; }
        [XmlIgnore]
        /// <summary>
        /// 控件
        /// </summary>
        public DesignerItem DesignerItem { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [XmlElement]
        public TemplateDescriptionViewModel Title
        {
            get { return _title; }

            set
            {
                if (_title != value)
                {
                    _title = value;
                    Notify("Title");
                }
            }
        }

        [XmlIgnore]
        /// <summary>
        /// 编辑模式
        /// </summary>
        public bool IsEditedMode
        {
            get { return _isEditedMode; }
            set
            {
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    Notify("IsEditedMode");
                    UpdateStatus();
                }
            }
        }
        [XmlIgnore]
        /// <summary>
        /// 播放模式
        /// </summary>
        public bool IsPlayMode
        {
            get { return _isPlayMode; }
            set
            {
                if (_isPlayMode != value)
                {
                    _isPlayMode = value;
                    Notify("IsPlayMode");
                }
            }
        }
        [XmlIgnore]
        /// <summary>
        /// 当前的按钮
        /// </summary>
        public DialItem CurrentItem
        {
            get { return _currentItem; }
            set
            {
                if (_currentItem != value)
                {
                    // The previous item gets Record before the change is announced and Reply after
                    // it; keep this order when editing the setter.
                    var old = _currentItem;
                    if (old != null)
                    {
                        old.Record();
                    }
                    _currentItem = value;
                    Notify("CurrentItem");
                    if(old!=null)
                    {
                        old.Reply();
                    }
                    if (_currentItem != null)
                    {
                        _currentItem.SetFocusCmd(_fucusCmd);
                    }
                }
                // This runs even when the same item is assigned again, so reassigning redraws its
                // image, and null clears the grid.
                ShowMainImage(value != null ? value.ImagePath : null);
            }
        }

        /// <summary>
        /// 按钮的数据源
        /// </summary>
        [XmlArray]
        public ObservableCollection<DialItem> ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource != value)
                {
                    _itemsSource = value;
                    Notify("ItemsSource");
                    // A replacement list resets Count from its size, and a null list gives 0.
                    Count = _itemsSource != null ? _itemsSource.Count : 0;
                }

            }
        }
        [XmlIgnore]
        /// <summary>
        /// 连续播放
        /// </summary>
        public bool ContinuPaly
        {
            get { return _continuPaly; }
            set
            {
                if (_continuPaly != value)
                {
                    _continuPaly = value;
                    Notify("ContinuPaly");
                }
            }
        }

        [XmlElement]
        /// <summary>
        /// 按钮数
        /// </summary>
        public int Count
        {
            get { return _count; }
            set
            {
                if (_count != value)
                {
                    _count = value;
                    Notify("Count");
                }
            }
        }

        /// <summary>
        /// 设置转盘的个数
        /// </summary>
        /// <param name="index"></param>
        public void SetItemsCount(int index)
        {
            // Starts from the stored Count, not from the list size. Growing appends items named by
            // position, so 5 going to 8 adds "06", "07" and "08". Shrinking removes items from the
            // end and then repairs the selection. Equal sizes only reassign Count.
            int itemCour = Count;
            if (itemCour < index)
            {
                for (int j = itemCour; j < index; j++)
                {
                    ItemsSource.Add(new DialItem()
                    {
                        DialContent = this,
                        Name = string.Format("{0}{1}", j >= 9 ? "" : "0", j + 1),
                    });
                }
            }
            else if (itemCour > index)
            {
                //移除部分
                while (ItemsSource.Count > index)
                {
                    ItemsSource.RemoveAt(ItemsSource.Count - 1);
                }
                // The selected item may have been among those removed.
                SetCurrentItems(index);
            }
            Count = index;
        }

        private void SetCurrentItems(int index)
        {
            if (ItemsSource.Count > 0)
            {
                int from;
                // A numeric name above the new size means the selected item was removed. For
                // example, with "07" selected and the size cut to 5, ItemsSource[4] is selected. A
                // non-numeric name keeps the current selection.
                if (CurrentItem == null || (int.TryParse(CurrentItem.Name, out from) && from > index))
                {
                    CurrentItem = ItemsSource[(index > 0 && index <= ItemsSource.Count ? index : ItemsSource.Count) - 1];
                }
            }
            else
            {
                // An empty list clears the selection, which also clears the displayed image.
                CurrentItem = null;
            }
        }

        /// <summary>
        /// 自动播放
        /// </summary>
        [XmlElement]
        public bool AutoPlay
        {
            get { return _autoPlay; }
            set
            {
                if (_autoPlay != value)
                {
                    _autoPlay = value;
                    Notify("AutoPlay");
                }
            }
        }

        /// <summary>
        /// 转盘模板的自动播放间隔时间，默认十秒
        /// </summary>
        [XmlElement]
        public int AutoPlayInterval
        {
            get { return _autoPlayInterval; }
            set
            {
                if (_autoPlayInterval != value)
                {
                    _autoPlayInterval = value;
                    Notify("AutoPlayInterval");
                }
            }
        }

        [XmlIgnore]
        /// <summary>
        /// 播放命令
        /// </summary>
        public DelegateCommand<TurntableControl> PreviewCommand { get; set; }
        [XmlIgnore]
        /// <summary>
        /// 修改命令
        /// </summary>
        public DelegateCommand<TurntableControl> EidtorCommand { get; set; }
        [XmlIgnore]
        /// <summary>
        /// 选择状态修改命令
        /// </summary>
        public DelegateCommand<TurntableControl> ListSelectionChangedCommand { get; set; }

        /// <summary>
        /// 添加媒资命令
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<object> AddMedia { get; set; }

        private void BindCommand()
        {
            // CanFull is computed for every item before edit mode is left. The control then gets
            // the AutoPlay setting, and the current item is refreshed.
            PreviewCommand = new DelegateCommand<TurntableControl>(o =>
            {
                GetCanFull();
                IsEditedMode = false;
                if (o!=null)
                {
                    o.IsAutoPlayEnable = AutoPlay;
                    if (CurrentItem!=null)
                    {
                        //避免全屏时，图片变小
                        CurrentItem.Refresh();
                    }                    
                }
            });
            ///编辑命令
            EidtorCommand = new DelegateCommand<TurntableControl>(o =>
                {
                    // Returning to edit mode always turns autoplay off on the control.
                    IsEditedMode = true;
                    if (o!=null)
                    {
                        o.IsAutoPlayEnable = false;
                    }
                   
                });
            //选项改变后
            ListSelectionChangedCommand = new DelegateCommand<TurntableControl>(o =>
                {
                    if (o != null)
                    {
                        // IndexOf returns -1 when nothing is selected or the selected item is not
                        // in the list.
                        o.RotateSector(ItemsSource.IndexOf(CurrentItem));
                    }
                });
            //添加资源
            AddMedia = new DelegateCommand<object>(p =>
           {
               // Runs the selected item's own image command and then redraws from its image path,
               // so a selection must exist.
               CurrentItem.ImageCommand.Execute(null);
               ShowMainImage(CurrentItem.ImagePath);
           });
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        private void UpdateStatus()
        {
            // Items are read-only exactly when the view model is not in edit mode.
            ItemsSource.ToList().ForEach(x => x.IsReadOnly = !IsEditedMode);
        }

        /// <summary>
        /// 设置获取文本
        /// </summary>
        /// <param name="fucusCmd"></param>
        public void SetFocusCmd(DelegateCommand<object> fucusCmd)
        {
            // The command is stored so that items selected later receive it through the
            // CurrentItem setter. UpdateBinding re-announces it to the title's bindings.
            _fucusCmd = fucusCmd;
            Title.GotFocusCommand = _fucusCmd;
            Title.UpdateBinding();
            if (CurrentItem != null)
            {
                CurrentItem.SetFocusCmd(_fucusCmd);
            }
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void ShowMainImage(string imageName)
        {
            //清除引用的后台图片
            ReleaseObject();
            // The previous canvas was already released, so an empty name leaves nothing shown.
            // Otherwise a new canvas with a uniformly stretched image brush replaces the grid's
            // children. Without a grid, the canvas is built but never attached.
            if (!string.IsNullOrEmpty(imageName))
            {
                //新建后台画布
                ImgCanvas = new Canvas();
                //新建后台图像
                Img = Utils.PathToBitmapImage(imageName);
                //新建后台画刷
                ImageBrush ib = new ImageBrush(Img);
                ib.Stretch = Stretch.Uniform;
                //设置后台画布的背景
                ImgCanvas.Background = ib;

                if (grid != null)
                {
                    //清除界面容器内的消息
                    grid.Children.Clear();
                    //放入新的后台画布
                    grid.Children.Add(ImgCanvas);
                }
            }
        }

        /// <summary>
        /// 清除引用的后台图片
        /// </summary>
        public void ReleaseObject()
        {
            // The grid is cleared only when a canvas exists. The brush and the references are
            // dropped so the old image is no longer held.
            if (ImgCanvas!=null)
            {
                if (grid != null)
                {
                    grid.Children.Clear();
                }
                ImgCanvas.Background = null;
                ImgCanvas = null;
            }
            if (Img!=null)
            {
                Img = null;
            }
        }

                /// <summary>
        /// 获取播放全屏
        /// </summary>
        public void GetCanFull()
        {
            // Rules: any item with audio or video cannot go full screen. An image item can when it
            // has a path. Any other item can when its rich text is not empty.
            foreach (var item in ItemsSource)
            {
                if (item.AudioCheck || item.VideoCheck)
                {
                    item.CanFull = false;
                }
                else if (item.ImageCheck)
                {
                    item.CanFull = !string.IsNullOrEmpty(item.ImagePath);
                }
                else
                {
                    item.CanFull = !item.RichTextBoxIsEmpty();
                }

            }
        }

        /// <summary>
        /// 获取转盘的不为空的图文资源
        /// </summary>
        /// <returns></returns>
        public List<ImageText> GetAllImage(ref int index)
        {
            // Returns an entry for each image or text item that has content. Audio and video items
            // are skipped and marked not full-screen. index is set to the 1-based position of the
            // selected item in the result. For example, with an empty text item, an image item
            // with a path, and a selected non-empty text item, the list has 2 entries and index is
            // 2. If the selected item is skipped, index keeps the caller's value.
            List<ImageText> list = new List<ImageText>();
            ImageText image = null;
            foreach (var t in ItemsSource)
            {
                if ( t.AudioCheck || t.VideoCheck)
                {
                    //有音频和视频不能全屏
                    t.CanFull = false;
                    continue;
                }
                // Created before the checks; when an item is skipped, this instance is simply
                // discarded.
                image = new ImageText();
                //依次判断图  文
                if (t.ImageCheck)
                {
                    if (string.IsNullOrEmpty(t.ImagePath))
                    {
                        continue;
                    }
                    image.ContentImageName = t.ImagePath;
                    image.ShowImage = true;
                }
                else
                {
                    if (t.RichTextBoxIsEmpty())
                    {
                        continue;
                    }
                    // Text is stored as serialized FlowDocument markup together with the item's
                    // text style.
                    image.ContentDocumentString = ImageContentViewModel.SaveFlowDocument(t.TextFlowDocment);
                    image.ContentTextStyle = t.TextInfo.TextStyle;
                }
                list.Add(image);
                if (t == CurrentItem)
                {
                    index = list.Count;
                }
            }
            return list;
        }
    }
}
