/*
 * Hosts a picture gallery element on a courseware page, backed by a GalleryCtrlViewModel held in
 * DataContext. One constructor builds a new gallery in edit mode, and the other wraps a view model
 * deserialized from XML by the Load overloads. The GLocation dependency property is bound two-way
 * to the view model, and its change callback swaps which of four thumbnail strips (bottom, top,
 * left, right) is shown and filled. Switching out of edit mode snapshots the serialized XML into a
 * field, which Save then returns, while deletion and removal stop auto-play or release the view
 * model.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    ///     <see cref="GalleryControl" />.xaml 的交互逻辑
    /// </summary>
    public partial class GalleryControl : UserControl, IElementControl, IDeleteRelease, IGetResourceXml, IPlayStop,
        IImageControlLoadRemove, ITeachingTemplate
    {
        // 课件
        private Courseware Course;
        /// <summary>
        /// Set by Remove after the view model is released; the next Load re-shows the selected
        /// image and clears it.
        /// </summary>
        private bool IsRemoved;

        // 道具栏或参考路径中加载的XML
        private string XML;

        /// <summary>
        /// Defaults to an empty string; every change runs GLocationChangedCallBack to rebuild the
        /// layout.
        /// </summary>
        public static readonly DependencyProperty GLocationProperty =
            DependencyProperty.Register("GLocation", typeof(string), typeof(GalleryControl),
                new PropertyMetadata("", GLocationChangedCallBack));

        /// <summary>
        /// A freshly placed gallery starts in edit mode with a default count of 4 and auto-play on.
        /// </summary>
        public GalleryControl(Courseware course)
        {
            Course = course;
            // 初始化界面
            InitializeComponent();

            // 初始化ViewModel
            var model = new GalleryCtrlViewModel();
            model.grid = imageMain;
            model.Content = TemText;
            model.Course = course;
            model.IsEditedMode = true;
            model.DefaultNum = 4;
            model.AutoPlay = true;
            Init(model);

            // 加载
            Loaded += (sender, e) => Load();
        }

        /// <summary>
        ///     加载XML使用的构造函数
        /// </summary>
        /// <param name="course"></param>
        /// <param name="model"></param>
        public GalleryControl(Courseware course, GalleryCtrlViewModel model)
        {
            Course = course;
            InitializeComponent();
            model.grid = imageMain;
            model.Content = TemText;
            model.Course = course;
            // IsEditedMode was already set by a Load overload, and IsPlayMode must be set before
            // Init because Init decides from it whether to attach a context menu.
            model.IsPlayMode = !model.IsEditedMode;
            // DefaultNum follows the deserialized list, so a gallery saved with 6 images reports
            // 6.
            model.DefaultNum = model.ImgContentList.Count;
            Init(model);
            // The view model's IniPlay runs after Load on every Loaded event, not once.
            Loaded += (sender, e) =>
            {
                Load();
                model.IniPlay();
            };
        }

        public GalleryCtrlViewModel VM
        {
            get
            {
                // Creates a view model on first access if none is set; the as cast yields null if
                // DataContext holds another type.
                if (DataContext == null)
                {
                    DataContext = new GalleryCtrlViewModel();
                }
                return DataContext as GalleryCtrlViewModel;
            }
            set { DataContext = value; }
        }

        public string GLocation
        {
            get { return (string) GetValue(GLocationProperty); }
            set { SetValue(GLocationProperty, value); }
        }

        public RichTextBox TemplateDescriptionTextBox
        {
            get { return TopTextBox; }
        }

        public RichTextBox SelectedTitleTextBox
        {
            get { return TitleTextBox; }
        }

        public RichTextBox SelectedContentTextBox
        {
            get { return TemText; }
        }

        public RichTextBox SelectedDescriptionTextBox
        {
            get { return DescriptionTextBox; }
        }

        /// <summary>
        /// DataContext must be set first so that VM returns this model as the binding source. The
        /// two-way binding with the PropertyChanged trigger pushes GLocation changes both ways, and
        /// attaching it fires the layout callback with the model's stored value.
        /// </summary>
        private void Init(GalleryCtrlViewModel model)
        {
            DataContext = model;
            var binding = new Binding
            {
                Source = VM,
                Path = new PropertyPath("GLocation"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, GLocationProperty, binding);

            // 阅读模式下无右键菜单
            if (!VM.IsPlayMode)
            {
                // Edit mode can be toggled later by editButton, so the check is made each time the
                // menu would open.
                imageMain.ContextMenuOpening += (sender, e) =>
                {
                    if (!VM.IsEditedMode)
                    {
                        e.Handled = true;
                    }
                };
                imageMain.ContextMenu = VM.CreateContextMune();
            }
        }

        /// <summary>
        ///     加载方法
        /// </summary>
        private void Load()
        {
            // An empty location falls back to the bottom layout.
            if (string.IsNullOrEmpty(VM.GLocation))
            {
                VM.GLocation = "Bottom";
            }

            // If Parent is not a DesignerItem, item is null and the rest of Load is skipped; the
            // empty catch swallows any exception.
            try
            {
                // 判断是否已加载或为预览模式播放时调用（删除后再加载）
                var item = Parent as DesignerItem;
                // Unsubscribing first keeps repeated Loaded events from attaching the handler more
                // than once.
                item.Deleted -= item_Deleted;
                item.Deleted += item_Deleted;

                // 编辑模式下保存信息
                if (VM.IsEditedMode)
                {
                    // 保存静态资源信息
                    var kv = new KeyValuePair<string, UserControl>(GetType().ToString(), this);
                    // The key pairs the type name with this instance, so each control is
                    // registered once however often it loads.
                    if (!Course.CoursewareStaticList.FileList.ContainsKey(kv))
                    {
                        Course.CoursewareStaticList.FileList.Add(kv, GetType().ToString());
                    }
                }

                // After Remove released the view model, reloading re-shows the currently selected
                // image.
                if (IsRemoved)
                {
                    VM.ShowMainImage(VM.SelectedImgContent.ContentImageName);
                    IsRemoved = false;
                }
            }
            catch
            {
            }
        }

        private void item_Deleted(object sender, System.EventArgs e)
        {
            ReleaseObject();
        }

        public XElement Save(XElement rawitem)
        {
            // Outside edit mode, if a snapshot exists, the XML taken when leaving edit mode is
            // returned instead of re-serializing the live view model.
            if (!VM.IsEditedMode && !string.IsNullOrEmpty(XML))
            {
                return XDocument.Parse(XML).Root;
            }
            return XDocument.Parse(VM.SerializeToXml()).Root;
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Uses this control's Course and does not set the resource root path, unlike the
            // static overload.
            GalleryCtrlViewModel model = GalleryCtrlViewModel.DeserializeDataContractFromXml(item.ToString());
            model.IsEditedMode = isEdited;
            return new GalleryControl(Course, model);
        }

        public static IElementControl Load(XElement item, Courseware course, bool isEdited = false)
        {
            // 资源根路径需要
            ImageContentViewModel.SetRootPath(Path.Combine(course.RootPath, "Resources"));
            GalleryCtrlViewModel model = GalleryCtrlViewModel.DeserializeDataContractFromXml(item.ToString());
            model.IsEditedMode = isEdited;
            return new GalleryControl(course, model);
        }

        #region IGetResourceXml 成员 Begin

        // 资源文件
        public string ResourceName
        {
            get { return "Resources"; }
        }

        List<string> IGetResourceXml.GetResourceXml()
        {
            // Pictures are saved first, then only file names are listed, e.g. img\a.png becomes
            // a.png; entries with an empty name are skipped.
            VM.SavePic();
            var list = new List<string>();
            foreach (ImageContentViewModel item in VM.ImgContentList)
            {
                string content = item.ContentImageName;
                if (!string.IsNullOrEmpty(content))
                {
                    list.Add(Path.GetFileName(content)); // 生成后导出使用
                }
            }
            return list;
        }

        #endregion IGetResourceXml 成员 End

        #region IPlayStop 成员 Begin

        // 释放对象
        public void ReleaseObject()
        {
            // Only stops auto-play; item_Deleted calls this when the hosting DesignerItem is
            // deleted.
            VM.StopAutoPlay();
        }

        public void StopAtPlayMode()
        {
            VM.StopAutoPlay();
        }

        #endregion IPlayStop 成员 End

        #region IDeleteRelease 成员 Begin

        // 是否可删除
        public bool CanDelete
        {
            get { return true; }
        }

        // 当控件从画布的子集中移除时触发(由新的课件代替时)
        public void Remove()
        {
            // The guard makes VM.ReleaseObject run once until Load clears the flag.
            if (!IsRemoved)
            {
                VM.ReleaseObject();
                IsRemoved = true;
            }
        }

        #endregion IDeleteRelease 成员 End

        #region IImageControlLoadRemove 成员

        /// <summary>
        /// Intentionally empty explicit implementation.
        /// </summary>
        void IImageControlLoadRemove.Load()
        {
        }

        #endregion IImageControlLoadRemove 成员

        #region IElement 界面响应方法合集

        /// <summary>
        /// A null new value leaves the layout unchanged. Any string other than the four known sides
        /// falls back to the bottom layout, and value is null if d is not a GalleryControl.
        /// </summary>
        private static void GLocationChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            var value = d as GalleryControl;
            value.SetAllCollapsed();
            switch (e.NewValue.ToString())
            {
                case "Top":
                    value.initTop();
                    break;
                case "Bottom":
                    value.initBottom();
                    break;
                case "Left":
                    value.initLeft();
                    break;
                case "Right":
                    value.initRight();
                    break;
                default:
                    value.initBottom();
                    break;
            }
        }

        private void initUi()
        {
            // Resets to the default bottom layout.
            SetAllCollapsed();
            initBottom();
        }

        private void SetAllCollapsed()
        {
            TopCtr.Visibility = Visibility.Collapsed;
            LeftCtr.Visibility = Visibility.Collapsed;
            RightCtr.Visibility = Visibility.Collapsed;
            BottomCtr.Visibility = Visibility.Collapsed;
            // All four lists are detached so that only the strip chosen next is bound to
            // ImgContentListShow.
            leftList.ItemsSource = null;
            rightList.ItemsSource = null;
            topList.ItemsSource = null;
            bottomList.ItemsSource = null;
        }

        private void initBottom()
        {
            BottomCtr.Visibility = Visibility.Visible;
            // Top and bottom layouts use a 670-wide description box and a stretched 680-wide
            // content grid.
            TopTextBox.Width = 670;
            contentGrid.Width = 680;
            contentGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            bottomList.ItemsSource = VM.ImgContentListShow;
        }

        private void initTop()
        {
            TopCtr.Visibility = Visibility.Visible;
            TopTextBox.Width = 670;
            contentGrid.Width = 680;
            contentGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            topList.ItemsSource = VM.ImgContentListShow;
        }

        private void initLeft()
        {
            LeftCtr.Visibility = Visibility.Visible;
            // Side layouts widen the description box to 720 and narrow the content grid to 580,
            // aligned to the left here.
            TopTextBox.Width = 720;
            contentGrid.Width = 580;
            contentGrid.HorizontalAlignment = HorizontalAlignment.Left;
            leftList.ItemsSource = VM.ImgContentListShow;
        }

        private void initRight()
        {
            RightCtr.Visibility = Visibility.Visible;
            TopTextBox.Width = 720;
            contentGrid.Width = 580;
            // The content grid aligns right while the right strip is shown.
            contentGrid.HorizontalAlignment = HorizontalAlignment.Right;
            rightList.ItemsSource = VM.ImgContentListShow;
        }

        private void ListBoxItem_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void RadioButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            // Button content "1" to "4" maps to Bottom, Top, Left and Right; other content leaves
            // GLocation as it is. Setting GLocation updates the view model through the binding and
            // triggers the layout callback.
            switch (button.Content.ToString())
            {
                case "1":
                    GLocation = "Bottom";
                    break;
                case "2":
                    GLocation = "Top";
                    break;
                case "3":
                    GLocation = "Left";
                    break;
                case "4":
                    GLocation = "Right";
                    break;
            }
        }

        // 编辑页面
        private void editButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Entering edit mode clears the XML snapshot, stops auto-play and restores the
            // selection. Leaving it saves pictures, snapshots the XML for Save and starts
            // auto-play.
            VM.IsEditedMode = !VM.IsEditedMode;
            if (VM.IsEditedMode)
            {
                XML = "";
                VM.StopAutoPlay();
                VM.RestoreSelect();
            }
            else
            {
                VM.SavePic();
                XML = VM.SerializeToXml();
                VM.StartAutoPlay(false, false);
            }
        }

        // 添加图片
        private void imageMain_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The AddMedia command receives imageMain as its parameter.
            VM.AddMedia.Execute(imageMain);
        }

        // 图库示例
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GalleryShow.Visibility = Visibility.Visible;
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // page starts at 0, and GetAllImage can change it through ref before it is passed to
            // the viewer.
            int page = 0;
            var val = VM.GetAllImage(ref page);
            var show = new ZoomOutNew(val, page, "画廊", true);
            show.ShowDialog();
        }

        public string GetInterfaceName()
        {
            // Returns the runtime type's short name, so a subclass would report its own name.
            return GetType().Name;
        }

        #endregion IElement 界面响应方法合集
    }
}
