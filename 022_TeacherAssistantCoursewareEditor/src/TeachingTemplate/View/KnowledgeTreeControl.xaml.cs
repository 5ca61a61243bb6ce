/*
 * Edits and plays a knowledge-tree teaching page in WPF, keeping all state in a
 * KnowledgeTreeCtrlViewModel that serves as the DataContext. One constructor starts a new element
 * in edit mode with five leaves; the other wraps a model that the static Load deserialized from
 * saved XML. Tree-control events turn a 1-based leaf number into an index into ImgContentList and
 * a two-digit number string, which the two switch methods map to numbered leaf properties. The
 * edit/preview button and Save both store the current leaf's text before the model is serialized.
 * Remove sets IsRemoved, and the next Loaded event reloads the released images and clears the
 * flag.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// KnowledgeTreeControl.xaml 的交互逻辑
    /// </summary>
    public partial class KnowledgeTreeControl : UserControl, IElementControl, IDeleteRelease, IGetResourceXml, IPlayStop, IImageControlLoadRemove, ITeachingTemplate
    {
        /// <summary>
        /// The courseware is passed to both video controls; its static lists are changed by the
        /// delete menu items and by InitVideoControl.
        /// </summary>
        Courseware Course;
        /// <summary>
        /// Raised by TreeControl_SelectTextBox with the course and the font view model of the
        /// selected leaf; when it is null, nothing is raised.
        /// </summary>
        public Action<Courseware, KnowledgeTreeLeafContentViewModel> TreeLeafTextFocus;

        /// <summary>
        /// Used for a newly inserted element: builds an empty model in edit mode with DefaultNum
        /// fixed at 5.
        /// </summary>
        public KnowledgeTreeControl(Courseware course)
        {
            Course = course;
            // InitializeComponent has to run before imageMain and imageMainPreview are handed to
            // the model, or the model would get null grids.
            InitializeComponent();
            var model = new KnowledgeTreeCtrlViewModel();
            model.grid = imageMain;
            model.gridPreview = imageMainPreview;
            model.Course = course;
            model.IsEditedMode = true;
            model.DefaultNum = 5;
            // Init installs the model as DataContext, so from here on VM returns this same model.
            Init(model);
            // Loaded can fire again when the control re-enters the visual tree, which is why the
            // IsRemoved branch is here.
            this.Loaded += (sender, e) =>
            {
                // InitVideoControl reads the parent DesignerItem, and that parent is only in place
                // once the control is loaded.
                InitVideoControl();
                // Expects ImgContentList to hold at least one entry and selects the first one as
                // leaf 1.
                model.SelectedImgContent = model.ImgContentList[0];
                // D2 pads the integer to two digits, so 1 becomes "01", the form the leaf-number
                // switches below match.
                model.SelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", 1);
                // After Remove has released the model's resources, every image content is reloaded
                // so the main and preview images appear again.
                if (IsRemoved)
                {
                    if (VM != null)
                    {
                        if (VM.SelectedImgContent != null)
                        {
                            VM.SelectedImgContent.ReLoadImageSource();
                        }
                        if (VM.PreviewSelectedImgContent != null)
                        {

                            VM.PreviewSelectedImgContent.ReLoadImageSource();
                        }
                        foreach (var i in VM.ImgContentListShow)
                        {
                            if (i != null)
                            {
                                i.ReLoadImageSource();
                            }
                        }
                        foreach (var i in VM.ImgContentList)
                        {
                            if (i != null)
                            {
                                i.ReLoadImageSource();
                            }
                        }
                        // Forces a layout pass so the reloaded image sources are drawn.
                        this.imageMain.UpdateLayout();
                        this.imageMainPreview.UpdateLayout();
                    }
                    IsRemoved = false;
                }
            };
        }
        /// <summary>
        /// Used by the static Load: keeps the deserialized edit flag, sets play mode to its
        /// opposite, and takes the leaf count from the saved ListItemNum.
        /// </summary>
        public KnowledgeTreeControl(Courseware course, KnowledgeTreeCtrlViewModel model)
        {
            Course = course;
            InitializeComponent();
            model.grid = imageMain;
            model.gridPreview = imageMainPreview;
            model.Course = course;
            model.IsPlayMode = !model.IsEditedMode;
            model.DefaultNum = model.ListItemNum;
            Init(model);

            // Both the edit and the preview selection point at the first leaf right away, before
            // the control is loaded.
            model.SelectedImgContent = model.ImgContentList[0];
            model.PreviewSelectedImgContent = model.ImgContentList[0];
            model.SelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", 1);
            // Removing the handler before adding it keeps it subscribed only once.
            this.Loaded -= KnowledgeTreeControl_Loaded;
            this.Loaded += KnowledgeTreeControl_Loaded;
        }

        /// <summary>
        /// Loaded handler for restored controls; after a removal it redraws only the main image of
        /// the selected leaf.
        /// </summary>
        void KnowledgeTreeControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitVideoControl();
            if (IsRemoved)
            {
                VM.ShowMainImage(VM.SelectedImgContent.ContentImageName);
                IsRemoved = false;
            }
        }

        /// <summary>
        /// Wires the video controls to the course, sets TemText as the model's content box and
        /// installs the DataContext; the delete menus are added only outside play mode.
        /// </summary>
        private void Init(KnowledgeTreeCtrlViewModel model)
        {
            this.video.SetCourseware(Course);
            this.videoViewCtrl.SetCourseware(Course);
            model.Content = TemText;
            this.DataContext = model;
            if (!VM.IsPlayMode)
            {
                // Cancels the menu while the control is not in edit mode, so files can be deleted
                // only while editing.
                imageMain.ContextMenuOpening += (sender, e) =>
                {
                    if (!VM.IsEditedMode)
                    {
                        e.Handled = true;
                    }
                };
                imageMain.ContextMenu = CreateContextMune("Image");
                audio.ContextMenuOpening += (sender, e) =>
                {
                    if (!VM.IsEditedMode)
                    {
                        e.Handled = true;
                    }
                };
                audio.ContextMenu = CreateContextMune("Audio");
                video.ContextMenuOpening += (sender, e) =>
                {
                    if (!VM.IsEditedMode)
                    {
                        e.Handled = true;
                    }
                };
                video.ContextMenu = CreateContextMune("Video");
            }
            // Calls GetCanFull for a control that starts in preview, the same call
            // editButton_Click makes when switching to preview.
            if (!model.IsEditedMode)
            {
                model.GetCanFull();
            }
        }
        /// <summary>
        /// 文件右键菜单删除方法
        /// </summary>
        /// <param name="mediaType"></param>
        /// <returns></returns>
        private ContextMenu CreateContextMune(string mediaType)
        {
            // Builds a one-item menu whose click drops the selected leaf's file of the given type
            // from ExistFileList and clears the stored name; any mediaType other than the three
            // handled strings gives an item that does nothing.
            ContextMenu menu = new ContextMenu();
            MenuItem Menuitem0 = new MenuItem();
            Menuitem0.Padding = new Thickness(8, 4, 0, 0);
            Menuitem0.Click += (sender, e) =>
            {
                if (mediaType == "Image")
                {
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
            Menuitem0.Header = "删除文件";
            Image icon = new Image();
            icon.Width = 16;
            // Pack URI pointing at an image resource in the Core assembly.
            icon.Source = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Delete.png", UriKind.RelativeOrAbsolute));
            Menuitem0.Icon = icon;

            menu.Items.Add(Menuitem0);
            return menu;
        }
        void InitVideoControl()
        {
            try
            {
                // If the parent is not a DesignerItem inside a DesignerCanvas, the null access
                // throws and the empty catch swallows it, leaving the canvases unset and the
                // control unregistered.
                var item = this.Parent as DesignerItem;
                var canvas = item.Parent as DesignerCanvas;
                this.video.Canvas = canvas;
                this.videoViewCtrl.Canvas = canvas;
                // Unsubscribing first keeps one Deleted handler across repeated Loaded events.
                item.Deleted -= item_Deleted;
                item.Deleted += item_Deleted;
                if (VM.IsEditedMode)
                {
                    // The key pairs the type name with this instance, so each control is added to
                    // FileList only once, however often it loads.
                    var fileKey = new KeyValuePair<string, UserControl>(this.GetType().ToString(), this);
                    if (!Course.CoursewareStaticList.FileList.ContainsKey(fileKey))
                    {
                        Course.CoursewareStaticList.FileList.Add(fileKey, this.GetType().ToString());
                    }
                    
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Deleting the surrounding designer item closes every player of this control.
        /// </summary>
        void item_Deleted(object sender, EventArgs e)
        {
            ReleaseObject();
        }
        /// <summary>
        /// Markup that Save returns in preview mode when it is not empty; entering edit mode clears
        /// it.
        /// </summary>
        string XML;
        /// <summary>
        /// 编辑/预览按钮的点击响应事件
        /// </summary>
        /// <param name="sender">按钮</param>
        /// <param name="e">事件参数</param>
        private void editButton_Click(object sender, RoutedEventArgs e)
        {
            VM.IsEditedMode = !VM.IsEditedMode;
            // Entering edit mode stops the preview players and redraws the main image of the
            // edited leaf.
            if (VM.IsEditedMode)
            {
                XML = "";
                this.audioViewCtrl.StopPlay();
                this.videoViewCtrl.StopPlay();
                VM.ShowMainImage(VM.SelectedImgContent.ContentImageName);
            }
            else
            {
                // Leaving edit mode saves the leaf text being edited, stops the edit players and
                // copies the edit selection to the preview, so preview opens on the same leaf.
                VM.GetCanFull();
                SaveTreeControlLeafContent();
                audio.StopPlay();
                video.StopPlay();
                VM.PreviewSelectedKnowledgeTreeLeafNum = VM.SelectedKnowledgeTreeLeafNum;
                VM.PreviewSelectedImgContent = VM.SelectedImgContent;
            }
        }


        #region IElementControl 接口方法实现

        /// <summary>
        /// Returns the root element of parsed XML: the stored XML in preview mode when present,
        /// otherwise the freshly serialized model. In edit mode the current leaf text is saved
        /// first.
        /// </summary>
        public XElement Save(XElement rawitem)
        {
            if (VM.IsEditedMode)
            {
                SaveTreeControlLeafContent();
            }
            if (!VM.IsEditedMode && !string.IsNullOrEmpty(XML))
            {
                return XDocument.Parse(XML).Root;
            }
            else
            {
                return XDocument.Parse(VM.SerializeToXml()).Root;
            }
        }

        /// <summary>
        /// Replaces the DataContext with the deserialized model; if the cast gives null, the VM
        /// getter later creates an empty model.
        /// </summary>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Deserializes the whole element markup, as the static Load below does.
            VM = TeachingTemplateBaseViewModel.DeserializeFromXml(item.ToString()) as KnowledgeTreeCtrlViewModel;
            return this;
        }
        public static IElementControl Load(XElement item, Courseware course, bool isEdited = false)
        {
            // Sets the Resources folder under the course root on ImageContentViewModel before any
            // image content is deserialized.
            ImageContentViewModel.SetRootPath(System.IO.Path.Combine(course.RootPath, "Resources"));
            KnowledgeTreeCtrlViewModel model = TeachingTemplateBaseViewModel.DeserializeFromXml(item.ToString()) as KnowledgeTreeCtrlViewModel;
            // The caller's isEdited overrides the saved flag, and the constructor then derives
            // play mode from it.
            model.IsEditedMode = isEdited;
            return new KnowledgeTreeControl(course, model);
        }

        public string ResourceName
        {
            get { return "Resources"; }
        }

        #endregion

        #region IGetResourceXml
        /// <summary>
        /// Collects bare file names, for example "dir\a.png" giving "a.png", for the image, audio
        /// and video of every leaf, skipping empty names and keeping duplicates.
        /// </summary>
        List<string> IGetResourceXml.GetResourceXml()
        {
            List<string> list = new List<string>();
            foreach (var item in VM.ImgContentList)
            {
                if (!string.IsNullOrEmpty(item.ContentImageName))
                {
                    list.Add(Path.GetFileName(item.ContentImageName));
                }
                if (!string.IsNullOrEmpty(item.ContentAudioName))
                {
                    list.Add(Path.GetFileName(item.ContentAudioName));
                }
                if (!string.IsNullOrEmpty(item.ContentVideoName))
                {
                    list.Add(Path.GetFileName(item.ContentVideoName));
                }
            }
            return list;
        }
        #endregion
        /// <summary>
        /// Closes all four players, while StopAtPlayMode below only stops them.
        /// </summary>
        public void ReleaseObject()
        {
            VM.StopAutoPlay();
            this.audio.ClosePlay();
            this.video.ClosePlay();
            this.videoViewCtrl.ClosePlay();
            this.audioViewCtrl.ClosePlay();
        }

        public void StopAtPlayMode()
        {
            VM.StopAutoPlay();
            this.audio.StopPlay();
            this.video.StopPlay();
            this.audioViewCtrl.StopPlay();
            this.videoViewCtrl.StopPlay();
        }
        public bool CanDelete
        {
            get { return true; }
        }
        /// <summary>
        /// Set by Remove and cleared by the Loaded handlers once the images are restored.
        /// </summary>
        bool IsRemoved = false;
        public void Remove()
        {
            // Guard so VM.ReleaseObject runs once per removal even if Remove is called again.
            if (!IsRemoved)
            {
                VM.ReleaseObject();
                IsRemoved = true;
            }
        }

        public void Load()
        {

        }



        /// <summary>
        /// The getter creates an empty model when DataContext is null, so it returns null only when
        /// DataContext holds some other type.
        /// </summary>
        public KnowledgeTreeCtrlViewModel VM
        {
            get
            {
                if (this.DataContext == null)
                {
                    this.DataContext = new KnowledgeTreeCtrlViewModel();
                }
                return this.DataContext as KnowledgeTreeCtrlViewModel;
            }
            set { this.DataContext = value; }
        }

        #region ITeachingTemplate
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
        #endregion

        #region TreeControl

        /// <summary>
        /// The event's source text is a 1-based leaf number, and numbers above DefaultNum are
        /// ignored; for "3" SelectIndex becomes 2. A non-numeric source makes int.Parse throw.
        /// </summary>
        private void TreeControl_SelectLeaf(object sender, RoutedEventArgs e)
        {
            if (int.Parse(e.OriginalSource.ToString()) <= VM.DefaultNum)
            {
                // All leaves are deselected first so only the chosen one ends up with IsSelected
                // set.
                foreach (ImageContentViewModel item in VM.ImgContentList)
                {
                    item.IsSelected = false;
                }
                VM.SelectIndex = int.Parse(e.OriginalSource.ToString()) - 1;
                // Edit mode updates the edit selection and preview mode the preview selection, so
                // each mode keeps its own current leaf.
                if (VM.IsEditedMode)
                {
                    VM.SelectedImgContent = VM.ImgContentList[VM.SelectIndex];
                    VM.SelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", e.OriginalSource);
                    VM.SelectedImgContent.IsSelected = true;
                }
                else
                {
                    VM.PreviewSelectedImgContent = VM.ImgContentList[VM.SelectIndex];
                    VM.PreviewSelectedImgContent.IsSelected = true;
                    VM.PreviewSelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", e.OriginalSource);
                }
            }
        }

        /// <summary>
        /// Works like TreeControl_SelectLeaf but leaves IsSelected alone and always sets the edit
        /// leaf number, which then picks the font model passed to TreeLeafTextFocus.
        /// </summary>
        private void TreeControl_SelectTextBox(object sender, RoutedEventArgs e)
        {
            if (int.Parse(e.OriginalSource.ToString()) <= VM.DefaultNum)
            {
                VM.SelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", e.OriginalSource);
                VM.SelectIndex = int.Parse(e.OriginalSource.ToString()) - 1;
                if (VM.IsEditedMode)
                {
                    VM.SelectedImgContent = VM.ImgContentList[VM.SelectIndex];
                    VM.SelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", e.OriginalSource);
                }
                else
                {
                    VM.PreviewSelectedImgContent = VM.ImgContentList[VM.SelectIndex];
                    VM.PreviewSelectedKnowledgeTreeLeafNum = string.Format("{0:D2}", e.OriginalSource);
                }
                if (TreeLeafTextFocus != null)
                {
                    TreeLeafTextFocus(Course, GetLeafTextVMByNum(VM.SelectedKnowledgeTreeLeafNum));
                }
            }
            
        }

        /// <summary>
        /// Stores the tree control's selected box text in the LeafContent property of the current
        /// edit leaf; it returns early when the tree or box is null, and a number outside "01" to
        /// "10" stores nothing.
        /// </summary>
        private void SaveTreeControlLeafContent()
        {
            if (this.treeCtrl == null || this.treeCtrl.SelectBox == null)
            {
                return;
            }
            switch (VM.SelectedKnowledgeTreeLeafNum)
            {
                case "01":
                    VM.LeafContent01 = this.treeCtrl.SelectBox.Text;
                    break;
                case "02":
                    VM.LeafContent02 = this.treeCtrl.SelectBox.Text;
                    break;
                case "03":
                    VM.LeafContent03 = this.treeCtrl.SelectBox.Text;
                    break;
                case "04":
                    VM.LeafContent04 = this.treeCtrl.SelectBox.Text;
                    break;
                case "05":
                    VM.LeafContent05 = this.treeCtrl.SelectBox.Text;
                    break;
                case "06":
                    VM.LeafContent06 = this.treeCtrl.SelectBox.Text;
                    break;
                case "07":
                    VM.LeafContent07 = this.treeCtrl.SelectBox.Text;
                    break;
                case "08":
                    VM.LeafContent08 = this.treeCtrl.SelectBox.Text;
                    break;
                case "09":
                    VM.LeafContent09 = this.treeCtrl.SelectBox.Text;
                    break;
                case "10":
                    VM.LeafContent10 = this.treeCtrl.SelectBox.Text;
                    break;
            }
        }

        /// <summary>
        /// Maps "01" through "10" to the matching LeafFont property; any other string returns null.
        /// </summary>
        KnowledgeTreeLeafContentViewModel GetLeafTextVMByNum(string num)
        {
            KnowledgeTreeLeafContentViewModel r = null;
            switch (num)
            {
                case "01":
                    r = VM.LeafFont01;
                    break;
                case "02":
                    r = VM.LeafFont02;
                    break;
                case "03":
                    r = VM.LeafFont03;
                    break;
                case "04":
                    r = VM.LeafFont04;
                    break;
                case "05":
                    r = VM.LeafFont05;
                    break;
                case "06":
                    r = VM.LeafFont06;
                    break;
                case "07":
                    r = VM.LeafFont07;
                    break;
                case "08":
                    r = VM.LeafFont08;
                    break;
                case "09":
                    r = VM.LeafFont09;
                    break;
                case "10":
                    r = VM.LeafFont10;
                    break;
            }
            return r;
        }
        #endregion

        #region 例题显示
        /// <summary>
        /// 例题显示按钮触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExampleButton_Click(object sender, RoutedEventArgs e)
        {
            // Makes the example panel visible; nothing in this code hides it again.
            KnowledgeTreeShow.Visibility = Visibility.Visible;
        }

        #endregion

        #region 音频视频图片双击上传

        /// <summary>
        /// Passes the clicked media control to the AddMedia command so the model knows which slot
        /// receives the chosen file.
        /// </summary>
        private void audio_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            VM.AddMedia.Execute(audio);
        }

        private void video_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            VM.AddMedia.Execute(video);
        }

        private void imageMain_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            VM.AddMedia.Execute(imageMain);
        }
        #endregion

        #region 放大
        public string GetInterfaceName()
        {
            return this.GetType().Name;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // GetAllImage fills index through ref, and that value is handed with the image list to
            // the modal ZoomOutNew dialog.
            int index = 0;
            List<ImageText> list = this.VM.GetAllImage(ref index);
            ZoomOutNew r = new ZoomOutNew(list, index, "知识树", true);
            r.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Resizes every FrameworkElement child to the grid's new size; the sender has to be a
        /// Grid, or the cast yields null and the loop throws.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            foreach (var item in (sender as Grid).Children)
            {
                if (item is FrameworkElement)
                {
                    (item as FrameworkElement).Width = e.NewSize.Width;
                    (item as FrameworkElement).Height = e.NewSize.Height;
                }
            }
        }

    }
}
