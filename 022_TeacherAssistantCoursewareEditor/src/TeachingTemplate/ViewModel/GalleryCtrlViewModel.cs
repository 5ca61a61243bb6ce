/*
 * Backs a gallery control that holds a list of pages and shows them through a sliding window of at
 * most ShowCount (four) entries. Each page is an ImageContentViewModel holding an image, rich
 * text, audio or video. _imgContentList holds every page and _imgContentListShow holds the visible
 * window starting at IndexBegin; SelectIndex is the position inside that window, so the absolute
 * page index is IndexBegin + SelectIndex. Changing DefaultNum runs SetOptions, which adds or
 * removes pages and rebuilds the window, while every selection change goes through the
 * SelectedImgContent setter, which first stores the outgoing text page as an image via SavePic.
 * Auto play advances through NextCommand from a DispatcherTimer, and SerializeToXml saves the
 * current text snapshot before writing the model out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using Newtonsoft.Json;


namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    public class GalleryCtrlViewModel : TeachingTemplateBaseViewModel
    {
        #region field
        /// <summary>
        /// Moved between Edit and Preview by EditCommandExecute and PreviewCommandExecute;
        /// InitField starts it at Edit.
        /// </summary>
        protected TeachingTemplateEnum.GalleryState _ctrlState;
        /// <summary>
        /// Backing field for the selection; the setter reads it as the outgoing page before
        /// replacing it, to decide whether that page must be saved.
        /// </summary>
        protected ImageContentViewModel _selectedImgContent;
        [XmlIgnore()]
        public Grid grid;
        /// <summary>
        /// Canvas and bitmap of the image currently in grid; ReleaseObject drops both, and
        /// ShowMainImage creates both anew.
        /// </summary>
        private Canvas ImgCanvas;
        protected ImageSource Img;
        protected ObservableCollection<ImageContentViewModel> _imgContentList = new ObservableCollection<ImageContentViewModel>();
        /// <summary>
        /// Count limits for DefaultNum: the add and reduce commands test against them, and
        /// SetOptions derives CanAddNum and CanSubNum from them.
        /// </summary>
        private int _minCount = 2;
        private int _maxCount = 40;
        [XmlIgnore()]
        public int MinCount { get { return _minCount; } set { _minCount = value; Notify("MinCount"); } }
        [XmlIgnore()]
        public int MaxCount { get { return _maxCount; } set { _maxCount = value; Notify("MaxCount"); } }
        private bool _isLeft;
        /// <summary>
        /// Setting any of the four position flags to true clears the other three, so at most one is
        /// true at a time. Setting a flag to false only clears that flag and can leave all four
        /// false.
        /// </summary>
        [XmlElement]
        public bool IsLeft
        {
            get
            {
                return this._isLeft;
            }
            set
            {
                this._isLeft = value;
                Notify("IsLeft");
                // Only a true value propagates; the nested setters receive false, so they notify
                // but skip this branch and the calls stop there.
                if (value)
                {
                    IsRight = !value;
                    IsTop = !value;
                    IsBottom = !value;
                }
            }
        }

        private bool _isRight;
        [XmlElement]
        public bool IsRight
        {
            get
            {
                return this._isRight;
            }
            set
            {
                this._isRight = value;
                Notify("IsRight");
                if (value)
                {
                    IsLeft = !value;
                    IsTop = !value;
                    IsBottom = !value;
                }
            }
        }

        private bool _isTop;
        [XmlElement]
        public bool IsTop
        {
            get
            {
                return this._isTop;
            }
            set
            {
                this._isTop = value;
                Notify("IsTop");
                if (value)
                {
                    IsLeft = !value;
                    IsRight = !value;
                    IsBottom = !value;
                }
            }
        }

        private bool _isBottom;
        [XmlElement]
        public bool IsBottom
        {
            get
            {
                return this._isBottom;
            }
            set
            {
                this._isBottom = value;
                Notify("IsBottom");
                if (value)
                {
                    IsLeft = !value;
                    IsRight = !value;
                    IsTop = !value;
                }
            }
        }

        private bool _isPreBtnEnable;
        /// <summary>
        /// Set by the selection setter and SetOptions from the absolute index, never by the view.
        /// </summary>
        [XmlIgnore()]
        public bool IsPreBtnEnable { get { return _isPreBtnEnable; } set { _isPreBtnEnable = value; Notify("IsPreBtnEnable"); } }

        private bool _isNextBtnEnable;
        [XmlIgnore()]
        public bool IsNextBtnEnable { get { return _isNextBtnEnable; } set { _isNextBtnEnable = value; Notify("IsNextBtnEnable"); } }

        private bool _isPreBtnVisible;
        /// <summary>
        /// The visibility flags are only set in SetOptions, true when there are more pages than
        /// window slots.
        /// </summary>
        [XmlIgnore()]
        public bool IsPreBtnVisible { get { return _isPreBtnVisible; } set { _isPreBtnVisible = value; Notify("IsPreBtnVisible"); } }

        private bool _isNextBtnVisible;
        [XmlIgnore()]
        public bool IsNextBtnVisible { get { return _isNextBtnVisible; } set { _isNextBtnVisible = value; Notify("IsNextBtnVisible"); } }
        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        [XmlIgnore()]
        public TeachingTemplateEnum.GalleryState CtrlState { get { return _ctrlState; } set { _ctrlState = value; } }
        /// <summary>
        /// Holds every page in order. Replacing the whole collection leaves _imgContentListShow
        /// holding the old items until RestoreSelect with reload or SetOptions rebuilds it.
        /// </summary>
        public ObservableCollection<ImageContentViewModel> ImgContentList { get { return _imgContentList; } set { _imgContentList = value; Notify("ImgContentList"); } }

        protected ObservableCollection<ImageContentViewModel> _imgContentListShow = new ObservableCollection<ImageContentViewModel>();
        [XmlIgnore()]
        public ObservableCollection<ImageContentViewModel> ImgContentListShow { get { return _imgContentListShow; } set { _imgContentListShow = value; Notify("ImgContentListShow"); } }

        private int _listItemNum = 4;
        /// <summary>
        /// Starts at 4 and is set to the number of pages at the end of every SetOptions call.
        /// </summary>
        public int ListItemNum { get { return _listItemNum; } set { _listItemNum = value; Notify("ListItemNum"); } }


        /// <summary>
        /// Builds a flat list of the pages that have something to show. Audio and video pages are
        /// skipped and marked CanFull = false. An image-only page counts only if it has a file
        /// name. Any other page counts only if its rich text is non-empty, in which case it is
        /// stored as a serialized FlowDocument plus text style. index receives the 1-based position
        /// of the selected page among the collected entries and stays unchanged if that page was
        /// skipped. Example: pages [audio, image, text (selected)] give two entries and index 2.
        /// </summary>
        public virtual List<ImageText> GetAllImage(ref int index)
        {
            List<ImageText> imgTxts = new List<ImageText>();
            foreach (var item in ImgContentList)
            {
                if (item.ShowAudio || item.ShowVideo)
                    item.CanFull = false;
                else
                {
                    ImageText img = new ImageText();
                    if (!item.GetShowText() && item.GetShowImage())
                    {
                        if (string.IsNullOrEmpty(item.ContentImageName))
                            continue;
                        img.ContentImageName = item.ContentImageName;
                        img.ShowImage = true;
                    }
                    else
                    {
                        if (item.RichTextBoxIsEmpty())
                            continue;
                        img.ContentDocumentString = ImageContentViewModel.SaveFlowDocument(item.ContentDocument);
                        img.ContentTextStyle = item.ContentTextStyle;
                    }
                    imgTxts.Add(img);
                    // GetSelectModel is evaluated again for each page and compared by reference.
                    if (item == GetSelectModel())
                    {
                        index = imgTxts.Count;
                    }
                }
            }
            return imgTxts;
        }

        public virtual ImageContentViewModel GetSelectModel()
        {
            // Indexes the full list with the absolute position, that is, window start plus
            // position in the window.
            return this._imgContentList[this.SelectIndexAll];
        }
        
        /// <summary>
        /// 设置每个图片的显示，解决Json中造成的显示错误问题
        /// </summary>
        public virtual void GetCanFull()
        {
            // Applies the same filter as GetAllImage: false for audio or video, true for
            // image-only pages only when a file name is set, and true for other pages only when
            // their text is non-empty.
            foreach (var item in ImgContentList)
            {
                if (item.ShowAudio || item.ShowVideo)
                    item.CanFull = false;
                else if (!item.GetShowText() && item.GetShowImage())
                {
                    item.CanFull = !string.IsNullOrEmpty(item.ContentImageName);
                }
                else
                {
                    item.CanFull = !item.RichTextBoxIsEmpty();
                }
            }
        }

        /// <summary>
        /// The setter's order matters. It unhooks TextChanged, persists the outgoing page, shows
        /// the new page's image, moves the IsSelected flag, syncs SelectIndex with the window and
        /// refreshes the navigation buttons. Only then does it rehook TextChanged and reset
        /// isChanged. A null value is ignored entirely, with no side effects.
        /// </summary>
        [XmlIgnore()]
        public virtual ImageContentViewModel SelectedImgContent { get {
            return this._selectedImgContent;
        } set {

            //选择的模型不存在时 不修改
            if (value == null)
                return;

            //取消事件
            if (this.Content != null)
                this.Content.TextChanged -= new TextChangedEventHandler(GalleryCtrlViewModel_TextChanged);
            //资源改变 且模式为文图模式 先保存图片
            if (_selectedImgContent != null && _selectedImgContent.GetShowText() && IsEditedMode)
                SavePic();
            else if (isChanged)
            {
                //清除图片资源 原因是若该图片显示的是图片 修改时未更改图片显示为文本 则重新加载图片为原本的图片
                _selectedImgContent.ContentImageName = null;
                // Reached when the outgoing page was not saved as a text page but the editor still
                // reported changes; the page loses its image name and its image is unloaded.
                LoadImage(_selectedImgContent, true);
            }

            //图片存在 主视图显示图片
            if (value != null && value.GetShowImage()) {
                ShowMainImage(value.ContentImageName);
            }
            
            //修改选中状态
            foreach (ImageContentViewModel item in this._imgContentList) {
                // Every page loses its selection and its live editor brush, so afterwards only the
                // new page can carry a VisualBrush of Content.
                item.IsSelected = false;
                item.ContentBrush = null;
            }
            value.IsSelected = true;
            this._selectedImgContent = value;

            //选择该项在显示列表中
            if (_imgContentListShow.Count == 0) {
                // An empty window is first filled from IndexBegin by RestoreSelect with reload.
                // That call re-enters this setter, so when it returns, _selectedImgContent is the
                // page chosen by the inner call.
                RestoreSelect(SelectIndex, IndexBegin, true);
            }
            // IndexOf yields -1 when the page is not inside the current window, and SelectIndex
            // then holds -1.
            this.SelectIndex = _imgContentListShow.IndexOf(_selectedImgContent);
            SelectedImgContent.TempType = DisplayMode;
            this.SelectedImgContent.SetShowText();
            //文图模式 使UIElment可视化
            if (SelectedImgContent.ShowText && IsEditedMode)
                _selectedImgContent.ContentBrush = new VisualBrush(Content);
            //设置左右键是否可用
            this.Notify("SelectedImgContent");
            // Both flags use the absolute index. Example: with DefaultNum 6, absolute index 0
            // disables previous and absolute index 5 disables next.
            this.IsPreBtnEnable = SelectIndexAll > 0;
            this.IsNextBtnEnable = SelectIndexAll < DefaultNum - 1;
            //加载文本事件
            if (Content != null)
            {
                // Removing before adding keeps repeated selections from stacking a second handler
                // on the same editor.
                Content.TextChanged -= new TextChangedEventHandler(GalleryCtrlViewModel_TextChanged);
                Content.TextChanged += new TextChangedEventHandler(GalleryCtrlViewModel_TextChanged);
                //设置为未更改
                isChanged = false;
            }
        } }

        /// <summary>
        /// Replaces the main view with a new canvas whose background is the image scaled uniformly.
        /// An empty name only releases the previous canvas and adds nothing.
        /// </summary>
        public virtual void ShowMainImage(string imageName)
        {
            //释放资源
            ReleaseObject();
            if (!string.IsNullOrEmpty(imageName))
            {
                ImgCanvas = new System.Windows.Controls.Canvas();
                Img = Utils.PathToBitmapImage(imageName);
                ImgCanvas.Background = new ImageBrush(Img) { Stretch = System.Windows.Media.Stretch.Uniform };
                //加载图片
                grid.Children.Clear();
                grid.Children.Add(ImgCanvas);
            }

        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void ReleaseObject()
        {
            // grid is only cleared while a canvas is held; releasing the references leaves the
            // bitmap collectable once nothing else points to it.
            if (ImgCanvas != null)
            {
                grid.Children.Clear();
                ImgCanvas.Background = null;
                ImgCanvas = null;
            }
            if (Img != null)
            {
                Img = null;
            }
        }
        /// <summary>
        /// 是否被修改
        /// </summary>
        private bool isChanged;

        /// <summary>
        /// Marks the editor text as changed on any edit. SavePic and the selection setter read the
        /// flag, and both reset it to false after a save or a selection.
        /// </summary>
        protected void GalleryCtrlViewModel_TextChanged(object sender, TextChangedEventArgs e)
        {
            //资源产生变化
            if (e.Changes.Count > 0)
                isChanged = true;
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        /// <exception cref="Exception">保存图片时遇到错误，可能为文件夹不存在，没有权限，图片没有被锁定</exception>
        public void SavePic()
        {
            // Stores the selected page's text as an image file under the course's Resources
            // folder. A page with an image name that is not showing text is not rendered: it is
            // only cleared and unloaded if the editor changed. For a text page, an existing file
            // is kept when nothing was edited and is deleted and replaced by a new file when
            // edited. A recorded name whose file is missing is reused as the target path.
            if (_selectedImgContent == null)
                return;
            string fileName = _selectedImgContent.ContentImageName;
            //文本改变且对象的图像源为文件 且
            if (!string.IsNullOrEmpty(fileName) && !_selectedImgContent.GetShowText())
            {
                if (isChanged)
                {
                    _selectedImgContent.ContentImageName = null;
                    LoadImage(_selectedImgContent, true);
                }
                return;
            }
            // Default target is <RootPath>\Resources\<new GUID>.jpg, so every save with no
            // reusable path writes a different file name.
            string path = string.Format(@"{0}\{1}.jpg", Path.Combine(Course.RootPath, "Resources"), Guid.NewGuid().ToString());
            // Errors from the existence check or the delete are swallowed, and the render below
            // still runs.
            try{
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    //内容没有被修改
                    if (!isChanged)
                        return;
                    File.Delete(fileName);
                }
                else if (!string.IsNullOrEmpty(fileName))
                {
                    //文件不存在则沿用原路径
                    path = fileName;
                }
            }catch{}
            //当所选的点的文本不为空时 保存图片
            if (!_selectedImgContent.RichTextBoxIsEmpty())
            {
                // Only a non-empty editor is rendered; the page then points at the new file, is
                // marked as a text page and has its image reloaded.
                SaveToImage(path);
                _selectedImgContent.ContentImageName = path;
                _selectedImgContent.ShowText = true;
                LoadImage(_selectedImgContent, false);
            }
            else//否则说明里面文本和图片都没有值
            {
                _selectedImgContent.ContentImageName = "";
                _selectedImgContent.ContentImage = null;
            }
            //保存完图片后变为未修改状态
            isChanged = false;
        }

        /// <summary>
        /// The shared rich text editor: its rendering serves both as the live brush of the selected
        /// text page and as the source for SaveToImage.
        /// </summary>
        [XmlIgnore()]
        public BasicControl.BasicRichTextBox Content { get; set; }

        /// <summary>
        /// Read-only count of all pages; it raises no notification of its own when the list
        /// changes.
        /// </summary>
        public int ImgContentCount { get { return _imgContentList.Count; } }
        protected int _defaultNum;
        /// <summary>
        /// Changing the count first resizes the list through SetOptions, then notifies, then
        /// recomputes GLocationNew, whose second digit depends on the count. Setting the same value
        /// does nothing.
        /// </summary>
        [XmlIgnore()]
        public virtual int DefaultNum
        {
            get { return _defaultNum; }
            set
            {
                if (_defaultNum != value)
                {
                    _defaultNum = value;
                    SetOptions(_defaultNum);
                    Notify("DefaultNum");
                    SetGLocationNew();
                }
            }
        }


        /// <summary>
        /// Starts as TextImage. ChangeDisplayMode switches it to Image or Text, and each new page
        /// and each selection copies it into the page's TempType.
        /// </summary>
        private TeachingTemplateEnum.TemplateType _displayMode = TeachingTemplateEnum.TemplateType.TextImage;
        public virtual TeachingTemplateEnum.TemplateType DisplayMode
        {
            get { return _displayMode; }
            set
            {
                if (_displayMode != value)
                {
                    _displayMode = value;
                    Notify("DisplayMode");
                }
            }
        }

        /// <summary>
        /// Holds the tag passed to SetAlignment. Every set, even to the same value, notifies and
        /// recomputes GLocationNew.
        /// </summary>
        private string _gLocation;
        public string GLocation
        {
            get { return _gLocation; }
            set
            {
                _gLocation = value;
                Notify("GLocation");
                SetGLocationNew();
            }
        }

        /// <summary>
        /// Regex used by CheckDefaultNum; InitField sets it so that only 2 through 10 match.
        /// </summary>
        protected string _defaultNumRegularString;
        private string _gLocationNew;
        public string GLocationNew
        {
            get { return _gLocationNew; }
            set
            {
                if (_gLocationNew != value)
                {
                    _gLocationNew = value;
                    Notify("GLocationNew");
                }
            }
        }

        /// <summary>
        /// Encodes the layout as two characters. The first is "0" for Left or Right and "1"
        /// otherwise; the second is "0" for fewer than four pages and "1" otherwise. Example: Top
        /// with DefaultNum 6 gives "11", and Left with 3 gives "00". A null or unknown GLocation
        /// counts as not Left or Right.
        /// </summary>
        private void SetGLocationNew()
        {
            string w = GLocation == "Left" || GLocation == "Right" ? "0" : "1";
            string h = DefaultNum < 4 ? "0" : "1";
            GLocationNew = w + h;
        }

        /// <summary>
        /// Position of the selection inside the visible window, not in the full list. Navigation
        /// and RestoreSelect change it without notification.
        /// </summary>
        public int SelectIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Absolute page index. Example: IndexBegin 3 and SelectIndex 1 address _imgContentList[4].
        /// </summary>
        [XmlIgnore()]
        protected int SelectIndexAll
        {
            get { return SelectIndex + IndexBegin; }
        }
        /// <summary>
        /// Index in _imgContentList of the first page in the window; NextCommand and PreCommand
        /// shift it by one when the window slides.
        /// </summary>
        public int IndexBegin
        {
            get;
            set;
        }
        /// <summary>
        /// Window position recorded by StartAutoPlay, so that the parameterless RestoreSelect can
        /// return to it after playing.
        /// </summary>
        private int IndexBeginBackup;
        private int SelectIndexBackup;

        /// <summary>
        /// Entering edit mode stops auto play. The flag also decides whether the selection setter
        /// saves text snapshots and attaches the live editor brush.
        /// </summary>
        [XmlIgnore()]
        public virtual bool IsEditedMode
        {
            get { return _isEditedMode; }
            set
            {
                if (_isEditedMode != value)
                {
                    _isEditedMode = value;
                    Notify("IsEditedMode");
                    if (_isEditedMode)
                    {
                        StopAutoPlay();
                    }
                }
            }
        }

        protected bool _isEditedMode;
        /// <summary>
        /// Turning this off stops the timer at once; turning it on does not start anything, since
        /// only StartAutoPlay starts the timer.
        /// </summary>
        private bool _autoPlay;
        public bool AutoPlay
        {
            get { return _autoPlay; }
            set
            {
                if (_autoPlay != value)
                {
                    _autoPlay = value;
                    Notify("AutoPlay");
                    if (!_autoPlay)
                    {
                        timerPlay.Stop();
                    }
                }
            }
        }
        /// <summary>
        /// Inverse of AutoPlay; it has no notification of its own.
        /// </summary>
        public bool MouseClick
        {
            get { return !_autoPlay; }
        }
        /// <summary>
        /// Seconds between auto-advances, read only when StartAutoPlay starts the timer, so a
        /// change takes effect on the next start. The setter notifies even when the value is
        /// unchanged.
        /// </summary>
        protected int _autoPlayInterval = 10;
        public int AutoPlayInterval
        {
            get { return _autoPlayInterval; }
            set
            {
                if (_autoPlayInterval != value)
                {
                    _autoPlayInterval = value;
                }
                Notify("AutoPlayInterval");
            }
        }

        private bool _isPlayMode;
        [XmlIgnore()]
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

        private bool _canSubNum;
        [XmlIgnore()]
        public virtual bool CanSubNum
        {
            get { return _canSubNum; }
            set { _canSubNum = value; Notify("CanSubNum"); }
        }
        private bool _canAddNum;
        [XmlIgnore()]
        public virtual bool CanAddNum
        {
            get { return _canAddNum; }
            set
            {
                _canAddNum = value; Notify("CanAddNum");
            }
        }
        #endregion

        #region command

        /// <summary>
        /// Commands are created in InitCommand, except ChangeDisplayMode, which only the
        /// parameterless constructor assigns.
        /// </summary>
        [XmlIgnore()]
        public ICommand SelectedContentChangedCommand { get; set; }

        [XmlIgnore()]
        public ICommand ChangeDisplayMode { get; set; }

        #endregion

        #region command for btn
        [XmlIgnore()]
        public ICommand PreCommand { get; set; }

        [XmlIgnore()]
        public ICommand NextCommand { get; set; }

        [XmlIgnore()]
        public ICommand AddMedia { get; set; }

        [XmlIgnore()]
        public ICommand AddImageContentCommand { get; set; }
        [XmlIgnore()]
        public ICommand ReduceImageContentCommand { get; set; }
        #endregion

        #region event
        /// <summary>
        /// AddImageContentEvent is raised once per page created by SetOptions, with that page as
        /// sender.
        /// </summary>
        public event EventHandler<EventArgs> AddImageContentEvent;
        public event EventHandler<EventArgs> SelectedContentChangedEvent;

        #endregion

        #region constructor

        /// <summary>
        /// Chains to the course constructor with null and then adds the display-mode command and
        /// the timer tick handler. Building through the Courseware constructor gets neither of
        /// these from this class.
        /// </summary>
        public GalleryCtrlViewModel()
            : this(null)
        {
            // Clears every page's data for the current mode. A ListBox parameter then switches to
            // Image mode and runs the selected page's AddMultiMediaCommand, and a RichTextBox
            // switches to Text mode and takes focus. Finally the window entry at SelectIndex is
            // reselected, so the selection setter runs again.
            ChangeDisplayMode = new DelegateCommand<object>((object p) =>
                {
                    ClearList();
                    if (p is ListBox)
                    {
                        DisplayMode = TeachingTemplateEnum.TemplateType.Image;
                        SelectedImgContent.AddMultiMediaCommand.Execute(p);
                    }
                    else if (p as RichTextBox != null)
                    {
                        DisplayMode = TeachingTemplateEnum.TemplateType.Text;
                        (p as RichTextBox).Focus();
                    }

                    SelectedImgContent = _imgContentListShow[SelectIndex];
                });
            // Each tick advances one page. Play stops once the absolute index reaches DefaultNum -
            // 1, and any exception also stops it. The end check applies only when the runtime type
            // is exactly this class or TimeAxisCtrlViewModel.
            timerPlay.Tick += ((sender, e) =>
            {
                try
                {
                    Next();
                    if (GetType() == typeof(GalleryCtrlViewModel) && SelectIndexAll >= DefaultNum - 1)
                        StopAutoPlay();
                    else if (GetType() == typeof(TimeAxisCtrlViewModel) && SelectIndexAll >= DefaultNum - 1)
                        StopAutoPlay();
                }
                catch { this.StopAutoPlay(); }
            });
        }
        public GalleryCtrlViewModel(Courseware course)
            : base(course)
        {

        }
        #endregion

        #region Method

        /// <summary>
        /// Routing through NextCommand gives timer advances and button presses the same path,
        /// including sliding the window.
        /// </summary>
        protected virtual void Next()
        {
            NextCommand.Execute(null);
        }


        /// <summary>
        /// Pending text edits of the selected page are written to its image file first, so the
        /// serialized page refers to the current snapshot.
        /// </summary>
        public override string SerializeToXml()
        {
            this.SavePic();
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(GalleryCtrlViewModel));
        }

        public static GalleryCtrlViewModel DeserializeDataContractFromXml(string xml)
        {
            return TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, typeof(GalleryCtrlViewModel)) as GalleryCtrlViewModel;
        }


        /// <summary>
        /// 设置样式
        /// </summary>
        /// <param name="tag"></param>
        public void SetAlignment(string tag)
        {
            // A recognised tag sets the matching exclusive flag; any other tag leaves the flags as
            // they are but is still stored in GLocation.
            switch (tag)
            {
                case "Left": IsLeft = true; break;
                case "Right": IsRight = true; break;
                case "Top": IsTop = true; break;
                case "Bottom": IsBottom = true; break;
                default:
                    break;
            }
            GLocation = tag;
        }

        public void IniPlay()
        {
            // Always reselects with a reload, even when AutoPlay is off.
            this.StartAutoPlay(true, true);
        }

        public void ClearList()
        {
            for (int i = 0; i < _imgContentList.Count; i++)
            {
                _imgContentList[i].ClearData(DisplayMode);
            }
            SelectedImgContent = _imgContentListShow[SelectIndex];
        }

        /// <summary>
        /// The current window position is always recorded for the parameterless RestoreSelect, and
        /// CanFull flags are refreshed outside edit mode. With AutoPlay on and not editing, play
        /// jumps to the first page, reloading the window when reLoad is set, and starts the timer.
        /// Otherwise reSelect reloads the window at the current position.
        /// </summary>
        public void StartAutoPlay(bool reSelect = false, bool reLoad = true)
        {
            if (!IsEditedMode)
                GetCanFull();
            IndexBeginBackup = this.IndexBegin;
            SelectIndexBackup = SelectIndex;
            if (_autoPlay && !IsEditedMode)
            {
                RestoreSelect(0, 0, reLoad);
                timerPlay.Interval = TimeSpan.FromSeconds(AutoPlayInterval);
                timerPlay.Start();
            }
            else if (reSelect)
                RestoreSelect(SelectIndex, IndexBegin, true);
        }
        
        public void StopAutoPlay()
        {
            // Only the timer is stopped; AutoPlay stays on, so a later StartAutoPlay resumes
            // playing.
            if (AutoPlay)
            {
                timerPlay.Stop();
            }
        }

        /// <summary>
        /// 恢复选中状态
        /// </summary>
        public void RestoreSelect()
        {
            // Returns to the position saved by StartAutoPlay, without forcing a reload. For the
            // base gallery type in edit mode, a text page then drops its image name and shows the
            // live editor brush again.
            RestoreSelect(SelectIndexBackup, IndexBeginBackup);
            if (this.GetType() == typeof(GalleryCtrlViewModel) && SelectedImgContent.ShowText && IsEditedMode)
            {
                _selectedImgContent.ContentImageName = "";
                _selectedImgContent.ContentBrush = new VisualBrush(Content);
            }
        }

        /// <summary>
        /// Rebuilds the window when reload is set or the start moves, taking up to ShowCount pages
        /// from indexBegin; it then selects and loads the window's images and unloads the rest. If
        /// only the in-window index differs, it just reselects. Same start and index without reload
        /// does nothing, and an empty list returns at once. Example: with 10 pages, indexBegin 6
        /// fills the window with pages 6 to 9.
        /// </summary>
        protected virtual void RestoreSelect(int selectIndex, int indexBegin, bool reload = false)
        {
            if (_imgContentList.Count == 0)
                return;
            if (reload || IndexBegin != indexBegin)
            {
                this.IndexBegin = indexBegin;
                _imgContentListShow.Clear();
                //添加数据
                for (int i = IndexBegin; i < _imgContentList.Count; i++)
                {
                    if (_imgContentListShow.Count >= ShowCount)
                        break;
                    _imgContentListShow.Add(_imgContentList[i]);
                }

                SelectIndex = selectIndex;
                SelectedImgContent = _imgContentListShow[SelectIndex];
                LoadImage();
            }
            else if (SelectIndex != selectIndex)
            {
                SelectIndex = selectIndex;
                SelectedImgContent = _imgContentListShow[SelectIndex];
            }
        }

        /// <summary>
        /// 根据配置文件校验输入的默认个数是否符合规范
        /// </summary>
        /// <param name="newDefaultNumString"></param>
        /// <returns></returns>
        public bool CheckDefaultNum(string newDefaultNumString)
        {
            // Example with the base pattern: "7" and "10" match, while "1", "11" and "05" do not.
            Regex regex = new Regex(_defaultNumRegularString);
            return regex.IsMatch(newDefaultNumString);
        }

        public ContextMenu CreateContextMune()
        {
            ContextMenu myContextMune = new ContextMenu();


            MenuItem deleteBtn = new MenuItem();
            deleteBtn.Padding = new Thickness(8, 4, 0, 0);

            // Removes the selected page's name from the course's existing-file list, clears the
            // name, empties the main view and unloads the page's image. The file on disk is not
            // touched by this handler.
            deleteBtn.Click += (sender, e) =>
            {
                //删除文件
                Course.CoursewareStaticList.ExistFileList.Remove(SelectedImgContent.ContentImageName);
                SelectedImgContent.ContentImageName = "";
                ReleaseObject();
                LoadImage(SelectedImgContent, true);
            };

            deleteBtn.Header = "删除文件";

            System.Windows.Controls.Image deleteImg = new System.Windows.Controls.Image();
            deleteImg.Width = 16;
            deleteImg.Source = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Delete.png", UriKind.RelativeOrAbsolute));
            deleteBtn.Icon = deleteImg;

            myContextMune.Items.Add(deleteBtn);

            return myContextMune;
        }


        /// <summary>
        /// Setting IsBottom here also clears the other three position flags. The page list starts
        /// empty, and the limits are 2 to 40.
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            this.IsBottom = true;
            _ctrlState = TeachingTemplateEnum.GalleryState.Edit;
            _imgContentList = new ObservableCollection<ImageContentViewModel>();
            _typeName = typeof(GalleryCtrlViewModel).ToString();
            _defaultNumRegularString = @"^([2-9]|10)$";
            MinCount = 2;
            MaxCount = 40;
        }
        protected override void InitCommand()
        {
            base.InitCommand();
            this.SelectedContentChangedCommand = new DelegateCommand<object>(SelectedContentChangedCommandExecute);
            this.AddImageContentCommand = new DelegateCommand<object>(AddImageContentCommandExecute);
            this.ReduceImageContentCommand = new DelegateCommand<object>(ReduceImageContentCommandExecute);
            // Dispatches on the clicked placeholder. For a rich text box, the page is marked as
            // text, and the editor is focused and rescaled; a left click is simulated when
            // SetControlScale returns false. The page then drops its image name and shows the live
            // editor brush, even if the cast to BasicRichTextBox failed. A Grid runs the page's
            // AddMultiMediaCommand and then shows and loads its image. Audio and video controls
            // call OpenAudio or OpenVideo.
            this.AddMedia = new DelegateCommand<object>((object p) =>
            {
                //空文字被点击后设置该画面的显示状态为文本显示状态
                if (p is RichTextBox)
                {
                    BasicControl.BasicRichTextBox textBox = p as BasicControl.BasicRichTextBox;
                    if (textBox != null)
                    {
                        SelectedImgContent.ShowText = true;
                        textBox.Focus();
                        if (!RichTextBoxUtils.SetControlScale(textBox, textBox.RTBScale))
                        {
                            SimulationMouse.Click(MouseButton.Left);
                        }
                    }
                    _selectedImgContent.ContentImageName = "";
                    _selectedImgContent.ContentBrush = new VisualBrush(Content);
                    return;
                }
                //空图片被点击后设置该画面的显示状态为图片显示状态
                if (p is Grid)
                {
                    SelectedImgContent.AddMultiMediaCommand.Execute(null);
                    //图片存在 主视图显示图片
                    ShowMainImage(SelectedImgContent.ContentImageName);
                    LoadImage(SelectedImgContent, false);
                    return;
                }
                if (p is AudioControl)
                {
                    SelectedImgContent.OpenAudio();
                    return;
                }
                if (p is VideoControl)
                {
                    SelectedImgContent.OpenVideo();
                    return;
                }
            });
            // Inside the window, this only moves SelectIndex. At the last slot it slides the
            // window right: the first entry is unloaded and dropped, IndexBegin is incremented and
            // the next page is appended, while SelectIndex stays on the last slot. Example: 6
            // pages, IndexBegin 0, SelectIndex 3 removes page 0, sets IndexBegin 1 and appends
            // page 1 + 3 = 4, which becomes selected.
            this.NextCommand = new DelegateCommand<object>((object p) =>
                {
                    if (SelectIndexAll < DefaultNum - 1)
                    {
                        //在显示列表的最后一个
                        if (SelectIndex >= _imgContentListShow.Count - 1)
                        {
                            //删除第一个元素
                            LoadImage(_imgContentListShow[0], true);
                            _imgContentListShow.RemoveAt(0);
                            //插入后的第一个元素
                            ImageContentViewModel model = _imgContentList[++IndexBegin + _imgContentListShow.Count];
                            LoadImage(model, false);
                            _imgContentListShow.Add(model);
                            //修改选中状态
                            SelectedImgContent = _imgContentListShow[SelectIndex];
                        }
                        else
                        {
                            //更改选中元素选择状态
                            SelectedImgContent = _imgContentListShow[++SelectIndex];
                        }
                    }
                    else
                    {
                        IsNextBtnEnable = false;
                    }
                });
            // Mirrors NextCommand. At slot 0 the window slides left: the last entry is unloaded
            // and dropped, IndexBegin is decremented and that page is inserted at the front and
            // selected. Example: IndexBegin 2 and SelectIndex 0 insert page 1.
            this.PreCommand = new DelegateCommand<object>((object p) =>
            {
                if (SelectIndexAll > 0)
                {
                    if (SelectIndex == 0)
                    {
                        //删除最后一个元素
                        LoadImage(_imgContentListShow[_imgContentListShow.Count - 1], true);
                        _imgContentListShow.RemoveAt(_imgContentListShow.Count - 1);
                        //插入后的第一个元素
                        ImageContentViewModel model = _imgContentList[--IndexBegin];
                        LoadImage(model, false);
                        _imgContentListShow.Insert(0, model);
                        //修改选中状态
                        SelectedImgContent = _imgContentListShow[0];
                    }
                    else
                    {
                        //更改选中元素选择状态
                        SelectedImgContent = _imgContentListShow[--SelectIndex];
                    }
                }
                else
                {
                    IsPreBtnEnable = false;
                }
            });
        }

        /// <summary>
        /// Only Edit moves to Preview, and EditCommandExecute below only moves Preview back to
        /// Edit; any other state is left unchanged.
        /// </summary>
        protected override void PreviewCommandExecute(object obj)
        {
            base.PreviewCommandExecute(obj);
            //修改元素状态为预览状态
            if (_ctrlState == TeachingTemplateEnum.GalleryState.Edit)
                _ctrlState = TeachingTemplateEnum.GalleryState.Preview;
        }
        protected override void EditCommandExecute(object obj)
        {
            base.EditCommandExecute(obj);
            //修改元素状态为编辑状态
            if (_ctrlState == TeachingTemplateEnum.GalleryState.Preview)
                _ctrlState = TeachingTemplateEnum.GalleryState.Edit;
        }
        protected virtual void SelectedContentChangedCommandExecute(object obj)
        {
            DoSelectedContentChangedEvent(this);
        }
        /// <summary>
        /// The bounds test the count before the step; the DefaultNum setter then resizes the list
        /// through SetOptions and refreshes the layout code.
        /// </summary>
        protected virtual void AddImageContentCommandExecute(object obj)
        {
            //添加元素
            if (_defaultNum >= MinCount && _defaultNum <= MaxCount)
            {
                ++DefaultNum;
            }
        }

        #region 具体业务 

        protected virtual void ReduceImageContentCommandExecute(object obj)
        {
            //减少元素
            if (_defaultNum >= MinCount && _defaultNum <= MaxCount)
            {
                --DefaultNum;
            }
        }
        #endregion

        /// <summary>
        /// New pages take the gallery's course and mode and a label numbered from the current
        /// count. Example: with four pages, the new one is labelled 画5.
        /// </summary>
        protected virtual ImageContentViewModel InitContent()
        {
            return new ImageContentViewModel()
            {
                Course = Course,
                ImageName = string.Format("画{0}", _imgContentList.Count + 1),
                TempType = DisplayMode,
            };
        }

        protected void DoSelectedContentChangedEvent(object sender)
        {
            if (this.SelectedContentChangedEvent != null)
            {
                this.SelectedContentChangedEvent(sender, new System.EventArgs());
            }
        }

        protected void DoAddImageContentEvent(object sender)
        {
            if (this.AddImageContentEvent != null)
            {
                this.AddImageContentEvent(sender, new System.EventArgs());
            }
        }


        /// <summary>
        /// Propagates the course to every existing page; pages created later receive it in
        /// InitContent.
        /// </summary>
        protected override void InitCourse(Courseware course)
        {
            foreach (var item in _imgContentList)
            {
                item.Course = course;
            }
        }

        /// <summary>
        /// Draws the editor through a VisualBrush into a fixed 90x70 pixel bitmap at 96 DPI and
        /// writes it with a PNG encoder to the given path.
        /// </summary>
        private void SaveToImage(string path)
        {
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawRectangle(new VisualBrush(Content), null, new Rect(new Point(), new Size(90, 70)));
            }
            RenderTargetBitmap bmp = new RenderTargetBitmap(90, 70, 96d, 96d, PixelFormats.Pbgra32);
            bmp.Render(dv);
            using (var fstream = new FileStream(path, FileMode.OpenOrCreate))
            {
                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(bmp));
                pngEncoder.Save(fstream);
            }
        }

        public void SetOptions()
        {
            SetOptions(_defaultNum);
        }

        /// <summary>
        /// Resizes the list to num. Growing appends pages, also filling the window while it has
        /// room, and selects the first window entry if the selection is not visible. Shrinking
        /// unloads and removes pages from the end and repositions the window; if the selection
        /// disappeared, it falls back to the window's last entry. Both paths then refresh the
        /// count, the navigation flags and the add and remove flags.
        /// </summary>
        public virtual void SetOptions(int num)
        {
            int i = 0;
            int count = _imgContentList.Count;

            if (num > count) //增加
            {
                for (i = 0; i < num - count; i++)
                {
                    ImageContentViewModel imgContentsModel = InitContent();
                    _imgContentList.Add(imgContentsModel);
                    if (_imgContentListShow.Count < ShowCount)
                        _imgContentListShow.Add(imgContentsModel);
                    DoAddImageContentEvent(_imgContentList[_imgContentList.Count - 1]);
                }
                if (!_imgContentListShow.Contains(SelectedImgContent))
                {
                    SelectedImgContent = _imgContentListShow[0];
                }
            }
            else if (num < count)// 减少
            {
                //清空
                int j;
                for (j = 0; j < count - num; j++)
                {
                    // Removal runs from the end. Example: count 6 and num 4 unload and remove
                    // index 5 and then index 4.
                    LoadImage(_imgContentList[count - j - 1], true);
                    _imgContentList.RemoveAt(count - j - 1);
                }
                if (num <= ShowCount)
                {
                    _imgContentListShow.Clear();
                    // The remaining pages all fit in the window, so the window becomes the whole
                    // list from index 0.
                    _imgContentList.ToList().ForEach(m =>
                    {
                        _imgContentListShow.Add(m);
                    });

                    IndexBegin = 0;
                }
                else
                {
                    // The window is pulled back only when its last entry was removed. Example: 10
                    // pages shrink to 6 with IndexBegin 5 and a full window; the last shown index
                    // 8 is greater than 5, so IndexBegin becomes 6 - 4 = 2 and the window holds
                    // pages 2 to 5.
                    int lastShownIndex = IndexBegin + _imgContentListShow.Count - 1;
                    if (lastShownIndex > num - 1)
                    {
                        _imgContentListShow.Clear();
                        IndexBegin = num - ShowCount;
                        //添加数据
                        for (int k = IndexBegin; k < _imgContentList.Count; k++)
                        {
                            if (_imgContentListShow.Count >= ShowCount)
                                break;
                            _imgContentListShow.Add(_imgContentList[k]);
                        }
                    }
                }
                if (!_imgContentListShow.Contains(SelectedImgContent))
                {
                    SelectedImgContent = _imgContentListShow.Last();
                }
                SelectIndex = _imgContentListShow.IndexOf(_selectedImgContent);
                LoadImage();
            }

            ListItemNum = _imgContentList.Count;
            this.IsPreBtnEnable = SelectIndexAll > 0;
            this.IsNextBtnEnable = SelectIndexAll < DefaultNum - 1;
            // Navigation buttons show only when the pages outnumber the window slots, for example
            // 5 pages with ShowCount 4.
            this.IsPreBtnVisible = this.IsNextBtnVisible = DefaultNum > ShowCount;

            // Example: num 40 disables adding and num 2 disables removing.
            this.CanAddNum = num < MaxCount;
            this.CanSubNum = num > MinCount;
        }

        /// <summary>
        /// Window size used for filling and sliding the visible list; derived types may override
        /// it.
        /// </summary>
        protected virtual int ShowCount { get { return 4; } }

        #endregion

        #region 加载

        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher thread, so the tick handler can touch the
        /// collections and bound properties directly.
        /// </summary>
        private DispatcherTimer timerPlay = new DispatcherTimer();

        /// <summary>
        /// Loads every page that is in the window and unloads every other page.
        /// </summary>
        public void LoadImage()
        {
            foreach (var imgContentModel in ImgContentList)
            {
                LoadImage(imgContentModel, !ImgContentListShow.Contains(imgContentModel));
            }
        }

        /// <summary>
        /// unLoad chooses between the page's UnLoadImage and LoadImage. Callers unload pages that
        /// leave the window and load pages that enter it.
        /// </summary>
        public void LoadImage(ImageContentViewModel model, bool unLoad = false)
        {
            if (unLoad)
            {
                model.UnLoadImage();
            }
            else
            {
                //强制图片填充，忽略控件的大小判断
                model.ImageStretch = Stretch.Fill;
                model.LoadImage();
            }
        }

        #endregion
    }
}
