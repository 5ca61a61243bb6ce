/*
 * Hosts a timeline-style teaching template in the courseware designer. Each entry in the view
 * model's list carries an image, audio, video, title and text, and TimeAxisCtrlViewModel, held as
 * the DataContext, owns the data and playback. One constructor builds a new template in edit mode.
 * The other wraps a view model deserialized by the static Load, and Save turns the view model back
 * into XML. The GLocation dependency property is bound two-way to the view model, and any change
 * rebuilds the layout: everything is collapsed, then one of four placements (Top, Bottom, Left,
 * Right) is applied. Lifecycle hooks (Loaded, the DesignerItem's Deleted event, Remove) stop media
 * and restore the shown image when the control leaves and re-enters the visual tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Linq;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using Newtonsoft.Json;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.Core;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.BasicElements.ShowExamplesControl;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// TimeAxisControl.xaml 的交互逻辑
    /// </summary>
    public partial class TimeAxisControl : UserControl, IElementControl, IDeleteRelease, IGetResourceXml, IPlayStop,IImageControlLoadRemove, ITeachingTemplate
    {
        /// <summary>
        /// Courseware this control belongs to. It is used to set up the video player, to register
        /// the control in the course file list, and to drop deleted media names from ExistFileList.
        /// </summary>
        Courseware Course;
        /// <summary>
        /// Set by Remove after the view model is released, and cleared on the next Loaded (or ok)
        /// once the selected image is shown again. It also keeps Remove from releasing the view
        /// model twice.
        /// </summary>
        bool IsRemoved = false;
        /// <summary>
        /// Snapshot of the serialized view model, taken when edit mode is switched off. While not
        /// editing, Save returns this snapshot instead of live state. An empty string means no
        /// snapshot exists, so Save serializes live.
        /// </summary>
        string XML = "";
        /// <summary>
        /// Lazily creates an empty view model when DataContext is null. If DataContext holds some
        /// other type, the as-cast makes this return null.
        /// </summary>
        public TimeAxisCtrlViewModel VM
        {
            get
            {
                if (this.DataContext == null)
                {
                    this.DataContext = new TimeAxisCtrlViewModel();
                }
                return this.DataContext as TimeAxisCtrlViewModel;
            }
            set { this.DataContext = value; }
        }
        /// <summary>
        /// Defaults to "Bottom". Every change runs GLocationChangedCallBack, which ignores null
        /// values and otherwise rebuilds the layout.
        /// </summary>
        public static readonly DependencyProperty GLocationProperty =
         DependencyProperty.Register("GLocation", typeof(string), typeof(TimeAxisControl), new PropertyMetadata("Bottom", GLocationChangedCallBack));

        public string GLocation
        {
            get { return (string)GetValue(GLocationProperty); }
            set { SetValue(GLocationProperty, value); }
        }
        /// <summary>
        /// Written by each init method: Horizontal for the Top and Bottom layouts, Vertical for
        /// Left and Right.
        /// </summary>
        public static readonly DependencyProperty SpOrientationProperty =
                DependencyProperty.Register("SpOrientation", typeof(Orientation), typeof(TimeAxisControl), new PropertyMetadata(Orientation.Vertical));

        public Orientation SpOrientation
        {
            get { return (Orientation)GetValue(SpOrientationProperty); }
            set { SetValue(SpOrientationProperty, value); }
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
        /// Finds the first selected entry in ImgContentListShow and returns the RichTextBox that
        /// hosts its NodeDocument. It returns null if nothing is selected, if the entry is not a
        /// TimeAxisContentViewModel, or if the document's parent is not a RichTextBox.
        /// </summary>
        public RichTextBox SelectedNodeTextBox
        {
            get {

                var item = VM.ImgContentListShow.FirstOrDefault(t => t.IsSelected) as TimeAxisContentViewModel;
                if (item != null)
                {
                    var t = item.NodeDocument.Parent as RichTextBox;
                    if (t != null)
                        return t;
                    else
                        return null;

                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Constructor for a brand-new template: Left layout, a fresh model in edit mode, and
        /// DefaultNum set to 4. The layout is applied before Init, so the named parts are
        /// positioned before the DataContext and the GLocation binding exist.
        /// </summary>
        public TimeAxisControl(Courseware course)
        {
            Course = course;
            InitializeComponent();

            initUi("Left");

            var model = new TimeAxisCtrlViewModel();
            model.grid = imageMain;
            model.Course = course;
                model.IsEditedMode = true;
model.DefaultNum=4;

            Init(model);
         
            // Loaded fires again each time the control re-enters the visual tree. The handler
            // therefore re-runs the video and Deleted wiring each time, and after a Remove it
            // re-shows the selected entry's image.
            this.Loaded += (sender, e) =>
                {
                    try
                    {
                        InitVideoControl();
                        if (this.IsRemoved)
                        {
                            if (VM.SelectedImgContent != null)
                            {
                                VM.ShowMainImage(VM.SelectedImgContent.ContentImageName);
                            }
                            this.IsRemoved = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error("TimeAxisControl加载失败", ex);
                    }
                };
        }
        /// <summary>
        /// Constructor for a deserialized model. Play mode is the inverse of edit mode, and
        /// DefaultNum comes from the loaded list; for example, 6 saved entries give DefaultNum 6.
        /// initUi runs after Init because it reads GLocation from the view model, which only exists
        /// once DataContext is set.
        /// </summary>
        public TimeAxisControl(Courseware course, TimeAxisCtrlViewModel model)
        {
            Course = course;
            InitializeComponent();

            model.grid = imageMain;
            model.Course = course;
            model.IsPlayMode = !model.IsEditedMode;
  model.DefaultNum=model.ImgContentList.Count;
            Init(model);


            initUi(VM.GLocation);

            this.Loaded += (sender, e) =>
            {
                try
                {
                    InitVideoControl();
                    if (this.IsRemoved)
                    {
                        if (VM.SelectedImgContent != null)
                        {
                            VM.ShowMainImage(VM.SelectedImgContent.ContentImageName);
                        }
                        this.IsRemoved = false;
                    }
                    // IniPlay runs on every Loaded of a control built this way, after the restore
                    // step.
                    model.IniPlay();
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("TimeAxisControl加载失败", ex);
                }
            };
        }
        /// <summary>
        /// Expects Parent to be a DesignerItem whose Parent is a DesignerCanvas. Any exception here
        /// is swallowed, and the remaining steps (the Deleted hook and file-list registration) are
        /// then skipped.
        /// </summary>
        private void InitVideoControl()
        {
            try
            {
                DesignerItem item = this.Parent as DesignerItem;
                DesignerCanvas canvas = item.Parent as DesignerCanvas;
                video.Canvas = canvas;// 播放界面带工具条，所以需要传入这个参数
                // Unsubscribing before subscribing keeps repeated Loaded events from attaching the
                // same handler more than once.
                item.Deleted -= new EventHandler(item_Deleted);
                item.Deleted += new EventHandler(item_Deleted);

                // Only an editable control is registered in FileList, keyed by its type name
                // paired with this instance. The ContainsKey check stops a second Loaded from
                // adding the same pair again.
                if (VM.IsEditedMode)
                {
                    KeyValuePair<string, UserControl> pair = new KeyValuePair<string, UserControl>(this.GetType().ToString(), this);
                    if (!Course.CoursewareStaticList.FileList.ContainsKey(pair))
                    {
                        Course.CoursewareStaticList.FileList.Add(pair, this.GetType().ToString());
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Fires when the hosting DesignerItem is deleted; it stops autoplay and closes both
        /// players.
        /// </summary>
        void item_Deleted(object sender, EventArgs e)
        {
            ReleaseObject();
        }
        /// <summary>
        /// Order matters here. DataContext must be assigned before the binding is built, because
        /// the binding's Source is read through VM. With DataContext still null, the getter would
        /// create a blank model and bind to that instead.
        /// </summary>
        private void Init(TimeAxisCtrlViewModel model)
        {
            video.SetCourseware(Course);

            model.Content = TemText;


            this.DataContext= model;

            // The two-way binding, updated on every property change, keeps the dependency property
            // and VM.GLocation in step. A change on either side ends in GLocationChangedCallBack.
            Binding t = new Binding()
            {
                Source = VM,
                Path = new PropertyPath("GLocation"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, TimeAxisControl.GLocationProperty, t);
            // Delete menus are attached only outside play mode. Because edit mode can be toggled
            // later, each menu's opening is cancelled whenever the control is not in edit mode at
            // that moment.
            if (!VM.IsPlayMode)
            {
                this.imageMain.ContextMenuOpening += (sender, e) =>
                    {
                        if (!VM.IsEditedMode)
                            e.Handled = true;
                    };
                this.imageMain.ContextMenu = CreateContextMune("Image");

                this.audio.ContextMenuOpening += (sender, e) =>
                    {
                        if (!VM.IsEditedMode)
                            e.Handled = true;
                    };
                this.audio.ContextMenu = CreateContextMune("Audio");
                this.video.ContextMenuOpening += (sender, e) =>
                    {
                        if (!VM.IsEditedMode)
                            e.Handled = true;
                    };
                this.video.ContextMenu = CreateContextMune("Video");



            }
        }

        /// <summary>
        /// 序列化接口方法
        /// </summary>
        /// <param name="rawitem"></param>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            // Outside edit mode, a stored snapshot wins, so anything changed during playback is
            // not written out. Otherwise the current view model is serialized.
            if ( !VM.IsEditedMode&& !string.IsNullOrEmpty(XML))
            {
                return XDocument.Parse(XML).Root;
            }
            var Xml = VM.SerializeToXml();

            return XDocument.Parse(Xml).Root;
        }
        /// <summary>
        /// 反序列化接口方法
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Delegates to the static loader using this control's own courseware.
            return Load(item, Course, isEdited);
        }
        public static IElementControl Load(XElement item, Courseware course, bool isEdited = false)
        {
            // Sets the shared resource root before deserializing. For example, a course RootPath
            // of C:\c gives C:\c\Resources.
            ImageContentViewModel.SetRootPath(Path.Combine(course.RootPath, "Resources"));

            // The XML must describe a TimeAxisCtrlViewModel; the as-cast gives null for any other
            // template type.
            var viewModel = TeachingTemplateBaseViewModel.DeserializeFromXml(item.ToString()) as TimeAxisCtrlViewModel;
            viewModel.IsEditedMode = isEdited;
            return new TimeAxisControl(course, viewModel);
        }

        /// <summary>
        /// 获取资源文件路径
        /// </summary>
        public string ResourceName
        {
            get { return "Resources"; }
        }

        /// <summary>
        /// Walks every entry in ImgContentList and adds the file name, without its directory, of
        /// each non-empty image, audio and video name, in that order. Duplicates are kept: two
        /// entries that both use a.png yield a.png twice.
        /// </summary>
        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> list = new List<string>();
            foreach (var item in VM.ImgContentList)
            {
                if (!String.IsNullOrEmpty(item.ContentImageName))
                {
                    list.Add(Path.GetFileName(item.ContentImageName));
                }
                if (!String.IsNullOrEmpty(item.ContentAudioName))
                {
                    list.Add(Path.GetFileName(item.ContentAudioName));
                }
                if (!String.IsNullOrEmpty(item.ContentVideoName))
                {
                    list.Add(Path.GetFileName(item.ContentVideoName));
                }
            }
       

            return list;
        }


        /// <summary>
        /// Closes the players entirely, unlike StopAtPlayMode, which only stops them.
        /// </summary>
        public void ReleaseObject()
        {
            VM.StopAutoPlay();  
            audio.ClosePlay();
            video.ClosePlay();
        }

        public void StopAtPlayMode()
        {
            VM.StopAutoPlay();
            audio.StopPlay();
            video.StopPlay();
        }

        public bool CanDelete
        {
            get { return true; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TimeShow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 位置变化回调
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void GLocationChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;


            TimeAxisControl c = d as TimeAxisControl;

            c.SetAllCollapsed();

            c.initUi(e.NewValue.ToString());
        }
        /// <summary>
        /// Any value outside the four known names falls back to the Bottom layout; for example,
        /// "Center" gives Bottom.
        /// </summary>
        private void initUi(string location = "Left")
        {
            SetAllCollapsed();

            switch (location)
            {
                case "Top":
                    initTop();

                    break;
                case "Bottom":
                    initBottom();
                    break;
                case "Left":
                    initLeft();
                    break;
                case "Right":
                    initRight();
                    break;
                default:
                    initBottom();
                    break;
            }
        }
        /// <summary>
        /// 隐藏所有结构
        /// </summary>
        private void SetAllCollapsed()
        {
            TopCtr.Visibility = System.Windows.Visibility.Collapsed;
            LeftCtr.Visibility = System.Windows.Visibility.Collapsed;
            RightCtr.Visibility = System.Windows.Visibility.Collapsed;
            BottomCtr.Visibility = System.Windows.Visibility.Collapsed;
            imageRight.Visibility = System.Windows.Visibility.Collapsed;
            imageTop.Visibility = System.Windows.Visibility.Collapsed;
            imageBottom.Visibility = System.Windows.Visibility.Collapsed;
            imageLeft.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Bottom layout: a 672-wide description, centred content, and the thumbnail strip in row 2
        /// spanning all three columns.
        /// </summary>
        private void initBottom()
        {
            TopTextBox.Width = 672;
           TopTextBox.Margin = new Thickness(0,10,0,10);
            //初始化内容文本框
            TemText.Margin = new Thickness(5, 35, 5, 5);

            contentGrid.Width = 672;
            contentGrid.HorizontalAlignment = HorizontalAlignment.Center;

            // All four spans and positions are set explicitly, so no value left over from a
            // previous Left or Right layout survives.
            thGrid.SetValue(Grid.RowSpanProperty, 1);
            thGrid.SetValue(Grid.ColumnProperty, 0);
            thGrid.SetValue(Grid.RowProperty, 2);
            thGrid.SetValue(Grid.ColumnSpanProperty, 3);
            thGrid.Margin = new Thickness(0, 0, 0, 10);

            imageBottom.Visibility = Visibility.Visible;
            lbLeft.Tag = "Bottom";
            SpOrientation = Orientation.Horizontal;
        }


        /// <summary>
        /// Top layout: the same as Bottom, except the strip sits in row 0 with a smaller bottom
        /// margin.
        /// </summary>
        private void initTop()
        {
            TopTextBox.Width = 672;
            TopTextBox.Margin = new Thickness(0, 10, 0, 10);
            //初始化内容文本框
            TemText.Margin = new Thickness(5, 35, 5, 5);

            contentGrid.Width = 672;
            contentGrid.HorizontalAlignment = HorizontalAlignment.Center;

            thGrid.SetValue(Grid.RowSpanProperty, 1);
            thGrid.SetValue(Grid.ColumnProperty, 0);
            thGrid.SetValue(Grid.RowProperty, 0);
            thGrid.SetValue(Grid.ColumnSpanProperty, 3);
            thGrid.Margin = new Thickness(0, 0, 0, 5);

            imageTop.Visibility = Visibility.Visible;
            lbLeft.Tag = "Top";
            SpOrientation = Orientation.Horizontal;
        }

        /// <summary>
        /// Left layout: a 792-wide description and 492-wide left-aligned content. The strip
        /// occupies column 0 across three rows, with an 85 left margin.
        /// </summary>
        private void initLeft()
        {
            TopTextBox.Width = 792;
            TopTextBox.Margin = new Thickness(0,40,0,40);
            //初始化内容文本框
            TemText.Margin = new Thickness(25, 35, 25,5 );

            contentGrid.Width = 492;
            contentGrid.HorizontalAlignment = HorizontalAlignment.Left;

            thGrid.SetValue(Grid.RowProperty, 0);
            thGrid.SetValue(Grid.ColumnSpanProperty, 1);
            thGrid.SetValue(Grid.RowSpanProperty, 3);
            thGrid.SetValue(Grid.ColumnProperty, 0);
            thGrid.Margin = new Thickness(85, -3, 25, 63);
            // Forces a synchronous layout pass, so the new sizes take effect before the image
            // variant is switched.
            this.UpdateLayout();

            imageLeft.Visibility = Visibility.Visible;
            // lbLeft.Tag records the current placement name, whatever the layout.
            lbLeft.Tag = "Left";
            SpOrientation = Orientation.Vertical;
        }
        /// <summary>
        /// Mirror of the Left layout: right-aligned content, the strip in column 2, and the 85
        /// margin moved to the right side.
        /// </summary>
        private void initRight()
        {
            TopTextBox.Width = 792 ;
            TopTextBox.Margin = new Thickness(0, 40, 0, 40);
            //初始化内容文本框
            TemText.Margin = new Thickness(25, 35, 25, 5);

            contentGrid.Width = 492;
            contentGrid.HorizontalAlignment = HorizontalAlignment.Right;
            thGrid.SetValue(Grid.RowProperty, 0);
            thGrid.SetValue(Grid.ColumnSpanProperty, 1);
            thGrid.SetValue(Grid.RowSpanProperty, 3);
            thGrid.SetValue(Grid.ColumnProperty, 2);
            thGrid.Margin = new Thickness(25, -3, 85, 63);

            this.UpdateLayout();

            imageRight.Visibility = Visibility.Visible;
            lbLeft.Tag = "Right";
            SpOrientation = Orientation.Vertical;
        }

        /// <summary>
        /// Toggles edit mode. Entering edit mode clears the snapshot, stops autoplay and restores
        /// the selection. Leaving it first takes the snapshot Save will return, then starts
        /// autoplay.
        /// </summary>
        private void editButton_Click(object sender, RoutedEventArgs e)
        {
            VM.IsEditedMode = !VM.IsEditedMode;
            if (VM.IsEditedMode)
            {
                XML = "";
                VM.StopAutoPlay();
                VM.RestoreSelect();
            }
            else
            {
                XML = VM.SerializeToXml();
               VM.StartAutoPlay(false,true);
            }

        }
        #region
        /// <summary>
        /// Builds a single-item menu. Clicking the item removes the selected entry's media name of
        /// the given type from ExistFileList, then blanks that name. mediaType is captured by the
        /// click handler, so each menu only ever clears its own media kind.
        /// </summary>
        ContextMenu CreateContextMune(string mediaType)
        {
            ContextMenu cxtMenu = new ContextMenu();

            MenuItem mi = new MenuItem();


            mi.Padding = new Thickness(8, 4, 0, 0);
            mi.Click += (sender, e) =>
            {
                if (mediaType == "Image") {

                    Course.CoursewareStaticList.ExistFileList.Remove(VM.SelectedImgContent.ContentImageName);
                    VM.SelectedImgContent.ContentImageName = "";
                }
                else if (mediaType == "Audio")
                {
                    Course.CoursewareStaticList.ExistFileList.Remove(VM.SelectedImgContent.ContentAudioName);
                    VM.SelectedImgContent.ContentAudioName = "";

                }
                else if (mediaType == "Video")
                {
                    Course.CoursewareStaticList.ExistFileList.Remove(VM.SelectedImgContent.ContentVideoName);
                    VM.SelectedImgContent.ContentVideoName = "";

                }

            };
            mi.Header = "删除文件";
            Image im = new Image();
            im.Width = 16;
            im.Source = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Delete.png", UriKind.RelativeOrAbsolute));
            mi.Icon = im;

            cxtMenu.Items.Add(mi);

            return cxtMenu;
        }

        #endregion
       
        /// <summary>
        /// Each media area passes itself to AddMedia, which lets the command tell the image, audio
        /// and video areas apart.
        /// </summary>
        private void imageMain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VM.AddMedia.Execute(imageMain);
        }

        private void audio_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VM.AddMedia.Execute(audio);
        }

        private void video_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VM.AddMedia.Execute(video);
        }

        /// <summary>
        /// Focusing an entry's title box makes that entry the selected one, so later edits and menu
        /// actions apply to it.
        /// </summary>
        private void NodeTitleTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var item = sender as RichTextBox;
            if (item != null)
            {
                var model = item.DataContext as TimeAxisContentViewModel;
                if (model != null)
                {
                    VM.SelectedImgContent = model;
                }
            }
        }
        #region IImageControlLoadRemove 成员

        /// <summary>
        /// Releases the view model only once. The next Loaded re-shows the selected image and
        /// clears the flag.
        /// </summary>
        public void Remove()
        {
            if (!this.IsRemoved)
            {
                VM.ReleaseObject();
                this.IsRemoved = true;
            }
        }

        public void Load()
        {
        }

        #endregion

        #region IPreInterface 成员

        /// <summary>
        /// Returns the runtime type's simple name.
        /// </summary>
        public string GetInterfaceName()
        {
            return this.GetType().Name;
        }

        #endregion

        /// <summary>
        /// GetAllImage fills current through ref, and that value is handed to the modal zoom dialog
        /// along with the images.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
                int current=0;
                List<ImageText> lstImagetext = VM.GetAllImage(ref current);
                ZoomOutNew zoomOut = new ZoomOutNew(lstImagetext, current,"时间轴",true);
                zoomOut.ShowDialog();
        }

        /// <summary>
        /// Repeats the restore steps of the first constructor's Loaded handler, without calling
        /// IniPlay.
        /// </summary>
        private void ok(object sender, RoutedEventArgs e)
        {
            try
            {
                InitVideoControl();
                if (this.IsRemoved)
                {
                    if (VM.SelectedImgContent != null)
                    {
                        VM.ShowMainImage(VM.SelectedImgContent.ContentImageName);
                    }
                    this.IsRemoved = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("TimeAxisControl加载失败", ex);
            }
        }
    }
}
