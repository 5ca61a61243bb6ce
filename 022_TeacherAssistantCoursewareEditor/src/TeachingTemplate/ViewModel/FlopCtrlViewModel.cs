/*
 * Drives a flip-card teaching control where each card is a front FlopContentViewModel plus a back
 * one held in BackImgContent, extending the gallery view model. In edit mode it pages through a
 * sliding window of cards (_imgContentListShow, offset by IndexBegin) and draws the selected
 * card's front and back images. In preview mode it shows at most two cards at a time in
 * PreviewFlopContentList and pages by two. The preview command toggles between the modes.
 * GetAllImage and GetCanFull turn the cards' text or image content into ImageText items and
 * full-screen flags.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Input;

    using System.Xml.Linq;

    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
    using TeacherAssistant.CoursewareEditor.CommonUtils;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using System.Xml.Serialization;
    using System.Windows.Media.Imaging;
    using System.Drawing;
    using System.Windows.Interactivity;
    using System.Linq.Expressions;
    using BasicElements.BasicControl;
    using Newtonsoft.Json;

    /// <summary>
    /// Gallery view model whose items are two-sided cards; every item in ImgContentList is cast to
    /// FlopContentViewModel throughout, so items of any other type would fail those casts.
    /// </summary>
    [Serializable]
    public class FlopCtrlViewModel : GalleryCtrlViewModel
    {
        #region  私有成员变量

        //预览翻卡的内容
        private ObservableCollection<FlopContentViewModel> _previewFlopContentList= null;

        //当前预览的翻卡内容
        private FlopContentViewModel _selectedPreviewFlopContent = null;

        #endregion

        #region  视图组件

        [XmlIgnore]// 右边的图片Grid  用来显示图片
        public Grid imageRight;
        /// <summary>
        /// 右边的画布部件
        /// </summary>
        Canvas ImgCanvasRight;

        /// <summary>
        /// 右边的图片。如果图片尺寸大于播放器大小的话，就把图片显示成播放器的大小
        /// </summary>
        ImageSource ImgPreview;

        #endregion

        #region  构造方法

        /// <summary>
        /// Passes a null course to the base constructor.
        /// </summary>
        public FlopCtrlViewModel():this(null)
        {
          

        }

        public FlopCtrlViewModel(Courseware course):base(course)
        { 
        
        }

        #endregion

        #region 属性

        [XmlIgnore]//文本与图片切换
        public override ImageContentViewModel SelectedImgContent
        {
            get { return base.SelectedImgContent; }
            // Null is ignored, so the current selection is kept. Any other value must be a
            // FlopContentViewModel with a BackImgContent, because the image branch casts it and
            // reads the back image name.
            set
            {

                if(value == null)
                {
                    return;
                }

                //卸载原来的事件
                if (this.Content != null)
                {
                    // Unhooks the text handler before the selection changes, so edits made while
                    // switching do not reach the old card.
                    this.Content.TextChanged -= this.GalleryCtrlViewModel_TextChanged;
                }

                if (value != null && value.GetShowImage())
                {
                    // Draws the front and back images only when the card is in an image-showing
                    // state; ShowMainImage and ShowBackImage draw nothing outside edit mode.
                    ShowMainImage(value.ContentImageName);
                    FlopContentViewModel flop = value as FlopContentViewModel;
                    ShowBackImage(flop.BackImgContent.ContentImageName);
                }

                //先把所有的已选属性都取消，然后再加上
                foreach (ImageContentViewModel item in this.ImgContentList)
                {
                    // Clears the selected flag and the live thumbnail brush on every card, so only
                    // the new card keeps either.
                    item.IsSelected = false;
                    item.ContentBrush = null;
                }
                value.IsSelected = true;
                _selectedImgContent = value;

                //如果画布项为空了，那么就重新加入筛选后的结果
                if (_imgContentListShow.Count == 0)
                {
                    // An empty visible window is rebuilt first, so the IndexOf below can find the
                    // new card.
                    RestoreSelect(SelectIndex, IndexBegin, true);
                }

                SelectIndex = this._imgContentListShow.IndexOf(_selectedImgContent);
                SelectedImgContent.TempType = this.DisplayMode;
                SelectedImgContent.SetShowText();
                if (SelectedImgContent.ShowText && IsEditedMode)
                {
                    // In edit mode a text card's thumbnail is a VisualBrush of the live editor
                    // Content, so the thumbnail follows typing.
                    _selectedImgContent.ContentBrush = new VisualBrush(this.Content);
                }
                Notify("SelectedImgContent");
                // Example: with DefaultNum 5 and SelectIndexAll 4, Prev is enabled and Next is
                // disabled.
                IsPreBtnEnable = SelectIndexAll > 0;
                IsNextBtnEnable = SelectIndexAll < DefaultNum - 1;

                if (this.Content != null)
                {
                    // Removing before adding leaves exactly one subscription, even when the
                    // handler was already attached.
                    this.Content.TextChanged -= this.GalleryCtrlViewModel_TextChanged;
                    this.Content.TextChanged += this.GalleryCtrlViewModel_TextChanged;
                }
            }
        }

        [XmlIgnore]
        public FlopContentViewModel SelectedFlopContent
        {
            get { return SelectedImgContent as FlopContentViewModel; }
            set 
            {
                // Keeps the previous card so its thumbnail can be refreshed after the switch.
                ImageContentViewModel item = SelectedImgContent;

                //解决多个翻卡控件之间有同时选中的状态
                if (this.SelectedImgContent != null && this.SelectedImgContent != value)
                {
                    (this.SelectedImgContent as FlopContentViewModel).ClearClickState();
                    ((this.SelectedImgContent as FlopContentViewModel).BackImgContent as FlopContentViewModel).ClearClickState();
                }

                // Goes through the SelectedImgContent setter, which handles images, the selected
                // flags and the button state.
                SelectedImgContent = value;
                
                //解决多个翻卡控件之间有同时选中的状态
                if (this.SelectedImgContent != null && item != null)
                {
                    // Refreshes the thumbnails of both the previous and the new card once the
                    // selection has moved.
                    item.SetThumbnailImageState();
                    this.SelectedImgContent.SetThumbnailImageState();
                }
                Notify("SelectedFlopContent");
            }
        }

        /// <summary>
        /// 编辑模式/预览模式
        /// </summary>
        [XmlIgnore]
        public override bool IsEditedMode
        {
            get 
            {
                // True only for the Edit state; any other GalleryState counts as preview.
                if (this._ctrlState == TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.GalleryState.Edit)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            set 
            {
                if (value)
                {
                    _ctrlState = TeachingTemplateEnum.GalleryState.Edit;
                }
                else
                {
                    _ctrlState = TeachingTemplateEnum.GalleryState.Preview;
                }
                Notify("IsEditedMode");
            }
        }

        [XmlIgnore]
        public override int DefaultNum
        {
            get
            {
                return base.DefaultNum;
            }
            set
            {
                // The preview buttons' visibility depends on ImgContentList.Count, so it is
                // re-raised whenever the count setting changes.
                base.DefaultNum = value;
                Notify("DefaultNumString");
                Notify("IsPreviewNextVisible");
                Notify("IsPreviewPreVisible");
            }
        }

        [XmlIgnore]
        public override bool CanAddNum
        {
            get
            {
                // Worked from _defaultNum, so the setter below cannot change what the getter
                // returns. Example: 9 gives true, 10 gives false.
                return this._defaultNum < 10;
            }
            set
            {
                base.CanAddNum = value;
            }
        }

        [XmlIgnore]
        public override bool CanSubNum
        {
            get 
            {
                // True for counts of 2 and above, so the count cannot be reduced below one.
                return this._defaultNum > 1;
            }
            set
            {
                base.CanSubNum = value;
            }
        }

        [XmlElement]
        public override TeachingTemplateEnum.TemplateType DisplayMode
        {
            get { return base.DisplayMode; }
            set
            {
                // Nothing runs when the mode is unchanged, but the three style flags below are
                // still raised.
                if (DisplayMode != value)
                {
                    base.DisplayMode = value;
                    for (int i = 0; i < this._imgContentList.Count; i++)
                    {
                        // Both sides of every card drop the data that does not fit the new mode.
                        this._imgContentList[i].ClearData(this.DisplayMode);
                        (this._imgContentList[i] as FlopContentViewModel).BackImgContent.ClearData(this.DisplayMode);

                        if (value == TeachingTemplateEnum.TemplateType.Image)
                        {
                            // Image and Text modes rebuild the thumbnail source, and Text also
                            // resets the thumbnail state; TextImage does neither.
                            this._imgContentList[i].UpdateThumbnailImageSource();
                        }
                        else if (value == TeachingTemplateEnum.TemplateType.Text)
                        {
                            this._imgContentList[i].UpdateThumbnailImageSource();
                            this._imgContentList[i].SetThumbnailImageState();
                        }
                    }
                 
                    if (SelectedImgContent != null && SelectedImgContent.ShowText && IsEditedMode)
                    {
                        _selectedImgContent.ContentBrush = new VisualBrush(Content);
                    }
                }
                Notify("IsTextStyleSelected");
                Notify("IsImageStyleSelected");
                Notify("IsMixedStyleSelected");
            }
        }

        [XmlElement]
        public bool IsTextStyleSelected
        {
            get
            {
                if (this.DisplayMode == TeachingTemplateEnum.TemplateType.Text)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Works like a radio button: only true switches the mode, and a false value is
                // ignored, since the newly chosen option sets the mode.
                if (value)
                {
                    this.DisplayMode = TeachingTemplateEnum.TemplateType.Text;
                }
            }
        }

        [XmlElement]
        public bool IsImageStyleSelected
        {
            get
            {
                if (this.DisplayMode == TeachingTemplateEnum.TemplateType.Image)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    this.DisplayMode = TeachingTemplateEnum.TemplateType.Image;
                }
            }
        }

        [XmlElement]
        public bool IsMixedStyleSelected
        {
            get
            {
                if (this.DisplayMode == TeachingTemplateEnum.TemplateType.TextImage)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    this.DisplayMode = TeachingTemplateEnum.TemplateType.TextImage;
                }
            }
        }

        [XmlIgnore]
        public ObservableCollection<FlopContentViewModel> PreviewFlopContentList
        {
            get { return this._previewFlopContentList; }
            set
            {
                this._previewFlopContentList = value;
                Notify("PreviewFlopContentList");
            }
        }

        [XmlIgnore]
        public FlopContentViewModel SelectedPreviewFlopContent
        {
            get { return this._selectedPreviewFlopContent; }
            set
            {
                this._selectedPreviewFlopContent = value;
                Notify("SelectedPreviewFlopContent");
            }
        }

        /// <summary>
        /// 预览模式下下个按钮可用
        /// </summary>
        public bool IsPreviewNextEnable
        {
            get
            { 
                // Next is disabled when nothing is shown, or when the last shown card is the last
                // card in ImgContentList. Example: with 5 cards and cards 3 and 4 shown, the
                // result is false.
                if(this.PreviewFlopContentList.LastOrDefault()!=null)
                {
                    int index = ImgContentList.IndexOf(this.PreviewFlopContentList.LastOrDefault());
                    if (index == ImgContentList.Count-1)
                    {
                        //如果索引超出或则小于0的话说明已经到达或则翻到最前面或者最后面 ，翻到最前面其索引为负数
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
            
        }

        /// <summary>
        /// 预览模式下上个按钮可用
        /// </summary>
        public bool IsPreviewPreEnable
        {
            get 
            {
                if(this.PreviewFlopContentList.FirstOrDefault() != null)
                {
                    // Prev is disabled when nothing is shown, or when the first shown card is card
                    // 0.
                    int index = ImgContentList.IndexOf(this.PreviewFlopContentList.FirstOrDefault());
                    if (index == 0)
                    {
                        //如果索引超出或则小于0的话说明已经到达或则翻到最前面或者最后面 ，翻到最前面其索引为负数
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            
            }
        }

        /// <summary>
        /// 预览模式下向后按钮是否可见
        /// </summary>
        public bool IsPreviewNextVisible
        {
            get
            {
               // Both preview arrows appear only for three or more cards, because a preview page
               // holds two cards.
               if (this.ImgContentList.Count > 2)
               {
                   return true;
               }
               return false;
            }
        }

        /// <summary>
        /// 预览模式下向前按钮是否可见
        /// </summary>
        public bool IsPreviewPreVisible
        {
            get 
            {
                if (this.ImgContentList.Count > 2)
                {
                    return true;
                }
                return false;
            
            }
        }

        #endregion

        #region 命令属性
        [XmlIgnore]
        public ICommand AddBackMediaCommand { get; set; }

        [XmlIgnore]
        public ICommand PreviewNextCommand { get; set; }

        [XmlIgnore]
        public ICommand PreviewPreCommand { get; set; }

        #endregion

        #region  序列化与反序列化

        public override string SerializeToXml()
        {
            // Serializes with SelectIndex set to 0. The finally block restores the caller's
            // selection even when serialization throws.
            int index = this.SelectIndex;//保存当前序列化结果

            this.SelectIndex = 0;
            try
            {
                return TeachingTemplateSerializeHelper.SerializeDataContractToXml(this, typeof(FlopCtrlViewModel));
            }
            finally
            {
                this.SelectIndex = index;//赋值给控件
            }
        }

        public static FlopCtrlViewModel DeserializeDataContractFromXml(string xml)
        {
            XElement element = XElement.Parse(xml);

            // The TypeName element names the concrete type. Only a resolved type that is neither
            // FlopCtrlViewModel nor a subclass is rejected with null.
            Type type = Type.GetType(element.Element("TypeName").Value);
            if (type != null && !typeof(FlopCtrlViewModel).IsAssignableFrom(type))
            {
                return null;
            }
            return  TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, type) as FlopCtrlViewModel;
        }

        #endregion

        #region  公共方法

        /// <summary>
        /// 进入预览模式时
        /// </summary>
        public void EnterPreviewModel()
        {
            // Refreshes each card's full-screen flag before the preview pages are built.
            GetCanFull();
            // Starts at -1, so the check below admits the first two cards (-1 and 0) and only they
            // load their front images. Every card is still reset to its front face.
            int index = -1;
            foreach (ImageContentViewModel item in ImgContentList)
            {
                FlopContentViewModel flop = item as FlopContentViewModel;
                flop.IsFront = true;

                if (index < 1)
                {
                    this.PreviewFlopContentList.Add(flop);// 加载图片  正面
                    flop.LoadImage();
                }
                index++;
            }
            if (this.PreviewFlopContentList.Count > 0)
            {
                // The first preview card is selected when at least one card exists.
                this.SelectedPreviewFlopContent = this.PreviewFlopContentList[0];
            }
            Notify("IsPreviewNextEnable");
            Notify("IsPreviewPreEnable");
		}

        /// <summary>
        /// Builds a one-item context menu for the back side whose handler acts on the card selected
        /// at the moment of the click.
        /// </summary>
        public ContextMenu CreateBackContextMune()
        {
            ContextMenu cm = new ContextMenu(); 
            MenuItem menuItem = new MenuItem();
            menuItem.Padding = new Thickness(8, 4, 0, 0);
            menuItem.Click += (sender, e) =>
            {
                // Removes the back image name from the course's list of existing files, then
                // blanks the name on the card.
                Course.CoursewareStaticList.ExistFileList.Remove(this.SelectedFlopContent.BackImgContent.ContentImageName);
                SelectedFlopContent.BackImgContent.ContentImageName = "";
            };
            menuItem.Header = "删除文件";
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Width = 16;
            // The icon is loaded from a pack resource in the Core assembly.
            image.Source = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Delete.png", UriKind.RelativeOrAbsolute));
            menuItem.Icon = image;
            cm.Items.Add(menuItem);
            return cm;
        }

        #endregion


        #region  重写抽象方法

        protected override void InitField()
        {
            base.InitField();
            // _typeName holds the full name of this type.
            this._typeName = typeof(FlopCtrlViewModel).ToString();
            // Only all-digit counts such as "12" match; "", "-1" and "1.5" do not.
            _defaultNumRegularString = @"^\d+$";//数量的正则表达式
            this._ctrlState = TeachingTemplateEnum.GalleryState.Edit;//编辑状态
            // Goes through the DisplayMode property, so the mode-change steps and notifications
            // run during initialization.
            this.DisplayMode = TeachingTemplateEnum.TemplateType.TextImage;
            // Created here so that EnterPreviewModel and the preview paging can add to it without
            // a null check.
            this._previewFlopContentList = new ObservableCollection<FlopContentViewModel>();
            // The add and reduce commands check the current count against this 1 to 40 range.
            this.MinCount = 1;
            this.MaxCount = 40;
        }

        protected override void InitCommand()
        {
            // Runs after base.InitCommand, so the flip-card handlers for AddMedia, Next and Pre
            // replace whatever the base assigned.
            base.InitCommand();

            this.AddMedia = new DelegateCommand<object>(this.AddMediaExecute);
            this.NextCommand = new DelegateCommand<object>(this.NextCommandExecute);
            this.PreCommand = new DelegateCommand<object>(this.PreCommandExecute);

            this.AddBackMediaCommand = new DelegateCommand<object>(this.AddBackMediaCommandExecute);
            this.PreviewNextCommand = new DelegateCommand<object>(this.PreviewNextCommandExecute);
            this.PreviewPreCommand = new DelegateCommand<object>(this.PreviewPreCommandExecute);
        }


        #region  重写命令方法

        protected override void AddImageContentCommandExecute(object obj)
        {
            // The range is checked on the current count, before the increment.
            if (_defaultNum >= this.MinCount && _defaultNum <= this.MaxCount)
            {
                DefaultNum = DefaultNum + 1;
            }
        }

        protected override void ReduceImageContentCommandExecute(object obj)
        {
            if (_defaultNum >= this.MinCount && _defaultNum <= this.MaxCount)
            {
                DefaultNum = DefaultNum - 1;
            }
        }

        /// <summary>
        /// 翻开页的正面，添加内容
        /// </summary>
        /// <param name="obj"></param>
        protected void AddMediaExecute(object obj)
        {
            // The matched object is then cast to BasicRichTextBox; a RichTextBox of another type
            // gets null and skips to the brush step.
            if (obj is RichTextBox)
            {
                BasicRichTextBox rtb = obj as BasicRichTextBox;
                if (rtb != null)
                {
                    (this.SelectedImgContent as FlopContentViewModel).IsClickAddText = true;
                    SelectedImgContent.ShowText = true;
                    rtb.Focus();
                    // When SetControlScale returns false, a simulated left click is sent to the
                    // focused editor.
                    if (!RichTextBoxUtils.SetControlScale(rtb, rtb.RTBScale))
                    {
                        SimulationMouse.Click(System.Windows.Input.MouseButton.Left );
                    }
                }

                // Points the front thumbnail at the live editor content.
                this._selectedImgContent.ContentBrush = new VisualBrush(Content);
            }
            else if (obj is Grid)
            {
                ((this.SelectedImgContent as FlopContentViewModel)).IsClickAddImage = true;
                // Runs the card's own media command, then redraws the front image from the name
                // that command may have set.
                SelectedImgContent.AddMultiMediaCommand.Execute(null);

                ShowMainImage(SelectedImgContent.ContentImageName);
            }
        }

        protected void NextCommandExecute(object obj)
        {
            // Example of the forward shift: with a 5-item window at IndexBegin 0 (cards 0 to 4)
            // and SelectIndex 4, card 0 is dropped, IndexBegin becomes 1, and card 1+4=5 is
            // appended. The window then shows 1 to 5, and position 4 selects card 5.
            if (SelectIndexAll < DefaultNum - 1)
            {

                //要往后翻
                if (SelectIndex >= this._imgContentListShow.Count- 1)
                {
                    this._imgContentListShow.RemoveAt(0);
                    IndexBegin++;
                    // RemoveAt has already cut Count by one, so IndexBegin + Count is the card
                    // just after the new window.
                    this._imgContentListShow.Add(_imgContentList[IndexBegin + _imgContentListShow.Count]);
                    SelectedFlopContent = _imgContentListShow[SelectIndex] as FlopContentViewModel;
                }
                else
                {
                    ++SelectIndex;
                    SelectedFlopContent = _imgContentListShow[SelectIndex] as FlopContentViewModel;
                }
            }
            else
            {
                IsNextBtnEnable = false;
            }
        }

        protected void PreCommandExecute(object obj)
        {
            if (this.SelectIndexAll > 0)
            {
                // At the window's first slot the window shifts back one: the last item is dropped
                // and card IndexBegin-1 is inserted at the front. Example: IndexBegin 3 (cards 3
                // to 7) becomes 2 (cards 2 to 6).
                if (SelectIndex == 0)
                {//要向前翻
                    this._imgContentListShow.RemoveAt(this._imgContentListShow.Count - 1);
                    --IndexBegin;
                    this._imgContentListShow.Insert(0, this._imgContentList[IndexBegin]);
                    SelectedFlopContent = _imgContentListShow[0] as FlopContentViewModel;
                }
                else
                {
                    --SelectIndex;
                    SelectedFlopContent = _imgContentListShow[SelectIndex] as FlopContentViewModel;
                }
            }
            else
            {
                IsPreBtnEnable = false;
            }
        }

        protected override ImageContentViewModel InitContent()
        {
            // Card names take the next number. Example: with 3 cards already, the format string
            // gets 4. The back card shares the course and the current display mode.
            return new FlopContentViewModel()
            {
                Course = Course,
                ImageName = string.Format("卡片{0}", _imgContentList.Count + 1),
                TempType = DisplayMode,
                BackImgContent = new FlopContentViewModel(){Course = Course,TempType=this.DisplayMode}
            };

        }

        protected override void PreviewCommandExecute(object obj)
        {
            // Toggles the mode. Entering edit drops the preview page and every loaded image;
            // entering preview builds the first page.
            IsEditedMode = !IsEditedMode;
            if (IsEditedMode)
            {
                _previewFlopContentList.Clear();
                //清除图片
                ClearImage();

            }
            else//如果不是编辑模式的话，那么选中集合的第一个发放加入至显示的集合
            {
                EnterPreviewModel();
            }
            // In preview mode these calls only release the drawn images, because drawing happens
            // only in edit mode.
            ShowMainImage(SelectedImgContent.ContentImageName);
            ShowBackImage((SelectedImgContent as FlopContentViewModel).BackImgContent.ContentImageName);
        }


        #endregion

        private void AddBackMediaCommandExecute(object obj)
        {
            // Works on the back card of the current selection; otherwise it mirrors
            // AddMediaExecute.
            FlopContentViewModel backFlopModel = (this.SelectedImgContent as FlopContentViewModel).BackImgContent as FlopContentViewModel;
            if (obj is RichTextBox)
            {
                BasicRichTextBox rtb = obj as BasicRichTextBox;
                if (rtb != null)
                {
                    backFlopModel.IsClickAddText = true;
                    backFlopModel.ShowText = true;
                    rtb.Focus();
                    if (!RichTextBoxUtils.SetControlScale(rtb, rtb.RTBScale))
                    {
                        SimulationMouse.Click(System.Windows.Input.MouseButton.Left);
                    }
                }
            }
            else if (obj is Grid)
            {
               backFlopModel.IsClickAddImage = true;
                // Opens an image on the back card, then draws it in the right-hand grid.
                backFlopModel.OpenImage();
                ShowBackImage(backFlopModel.ContentImageName);
            }
        }

        /// <summary>
        /// 预览模式下的向后按钮命令
        /// </summary>
        /// <param name="obj"></param>
        private void PreviewNextCommandExecute(object obj)
        {
            if (this.PreviewFlopContentList.LastOrDefault()!=null)
            {
                // Pages forward by two from the last shown card. Example: with 5 cards and cards 0
                // and 1 shown, index 1 gives cards 2 and 3; next time, index 3 gives only card 4.
                int index = ImgContentList.IndexOf(this.PreviewFlopContentList.LastOrDefault());
                this.PreviewFlopContentList.Clear();
                // Unloads every card's images, so only the cards on the new page hold loaded
                // images.
                ClearImage();

                for (int i = 1; i <= 2; i++)
                {
                    if (index + i < ImgContentList.Count)
                    {
                        this.PreviewFlopContentList.Add(ImgContentList[index + i] as FlopContentViewModel);
                        (ImgContentList[index + i] as FlopContentViewModel).LoadImage();
                    }
                }
            }
                Notify("IsPreviewNextEnable");
                Notify("IsPreviewPreEnable");
        }

        /// <summary>
        /// 预览模式下的向前按钮命令
        /// </summary>
        /// <param name="obj"></param>
        private void PreviewPreCommandExecute(object obj)
        {
            if (this.PreviewFlopContentList.FirstOrDefault() != null)
            {

                // Pages back by two from the first shown card, adding them in ascending order.
                // Example: with card 4 shown, cards 2 and 3 are added; with card 1 first, only
                // card 0 is added.
                int index = ImgContentList.IndexOf(this.PreviewFlopContentList.FirstOrDefault());
                this.PreviewFlopContentList.Clear();
                ClearImage();
                for (int i = 2; i > 0; i--)
                {
                    if (index - i > -1)
                    {
                        this.PreviewFlopContentList.Add(ImgContentList[index - i] as FlopContentViewModel);
                        (ImgContentList[index - i] as FlopContentViewModel).LoadImage();
                    }
                }
            }
            
           
                
            
            Notify("IsPreviewNextEnable");
            Notify("IsPreviewPreEnable");
        }

        /// <summary>
        /// 清除本身的图片显示
        /// </summary>
        void ClearImage()
        {
            foreach(ImageContentViewModel item in ImgContentList)
            {
                // Clears the loaded image on both faces of every card; LoadImage reloads a card's
                // image when its page is shown.
                item.ContentImage = null;
                ((item as FlopContentViewModel).BackImgContent as FlopContentViewModel).ContentImage = null;
            }
        }

        public void ShowBackImage(string imageName)
        {
            // Always releases the previous back image first, so a hidden or empty back leaves the
            // right-hand grid empty.
            ReleaseObjectBack();
          
            if (IsEditedMode)
            {
                if (!string.IsNullOrEmpty(imageName))
                {

                    ImgCanvasRight = new Canvas();

                    // imageRight must already be assigned before an image is drawn. The bitmap
                    // fills a new Canvas with Uniform stretch, keeping its aspect ratio.
                    ImgPreview = Utils.PathToBitmapImage(imageName);

                    ImgCanvasRight.Background = new ImageBrush(ImgPreview) { Stretch = System.Windows.Media.Stretch.Uniform };

                    imageRight.Children.Clear();
                    imageRight.Children.Add(ImgCanvasRight);
                }

            }
        }

        /// <summary>
        /// 释放右边的资源
        /// </summary>
        public void ReleaseObjectBack()
        {
            //首先清空Canvas中的所有控件，这一步在释放图片资源的时候是必须的。
            if (ImgCanvasRight != null)
            {
                // The grid is cleared only when a canvas was drawn.
                imageRight.Children.Clear();
                ImgCanvasRight.Background = null;
                ImgCanvasRight = null;
            }

            if (ImgPreview != null)
            {
                ImgPreview = null;
            }

        }

        public override void ShowMainImage(string imageName)
        {
            // Releases the previous main image before the base class draws the new one, and draws
            // only in edit mode.
            ReleaseObject();
            if (IsEditedMode)
            {
                base.ShowMainImage(imageName);
            }


        }

        /// <summary>
        /// 获取所有的ImageText的列表
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public List<ImageText> GetAllImage(ref int index, FlopContentViewModel current)
        {
            // Cards whose two sides are both empty are skipped. A card with only back content is
            // added as that back item, and a card with both sides becomes a front item marked
            // CanFlop with its back attached.
            List<ImageText> list = new List<ImageText>();
            foreach (ImageContentViewModel ImageModel in this.ImgContentList)
            {
                ImageText imageText = GetContent(ImageModel);
                ImageText imageBackText = GetBackContent(ImageModel);
                if (imageText != null || imageBackText != null)
                {
                    ImageText itemText = new ImageText();
                    if (imageText == null)
                    {
                        itemText = imageBackText;
                    }
                    else
                    {
                        itemText = imageText;
                        if (imageBackText != null)
                        {
                            itemText.CanFlop = true;
                            itemText.BackContent = imageBackText;
                            itemText.BackContent.CanFlop = true;
                        }
                    }
                    list.Add(itemText);
                    if (ImageModel == current)
                    {
                        // Sets index to the 1-based position of current in the result. Example: if
                        // card 0 is empty and card 1 is current, index becomes 1. If current is
                        // skipped, index keeps its incoming value.
                        index = list.Count;
                    }
                }
            }
            return list;
        }


        public ImageText GetContent(ImageContentViewModel model)
        {
            ImageText text = new ImageText();

            // Image mode is when text is off and an image is shown; it yields null without an
            // image name. Any other state is treated as text, which yields null for an empty
            // editor and otherwise the serialized FlowDocument with its style.
            if (!model.GetShowText() && model.GetShowImage())
            {
                if (string.IsNullOrEmpty(model.ContentImageName))
                {
                    return null;
                }
                text.ContentImageName = model.ContentImageName;
                text.ShowImage = true;
            }
            else
            {
                if (model.RichTextBoxIsEmpty())
                {
                    return null;
                }

                text.ContentDocumentString = ImageContentViewModel.SaveFlowDocument(model.ContentDocument);
                text.ContentTextStyle = model.ContentTextStyle;
            }

            return text;
        }

        public ImageText GetBackContent(ImageContentViewModel model)
        {
            FlopContentViewModel flopItem = model as FlopContentViewModel;
            if (flopItem == null)
            {
                return null;
            }
            ImageContentViewModel BackImgModel = flopItem.BackImgContent;
            if (BackImgModel == null)
            {
                return null;
            }
            // Returns null for a non-flip card or a card without a back side; otherwise it applies
            // the same rules as GetContent.
            return GetContent(BackImgModel);
        }

        public override void GetCanFull()
        {
            foreach (ImageContentViewModel ImageModel in this.ImgContentList)
            {
                // Audio or video cards can never go full screen, and continue skips their back
                // side, leaving its flag as it was.
                if (ImageModel.ShowAudio || ImageModel.ShowVideo)
                {
                    ImageModel.CanFull = false;
                    continue;
                }
                if (!ImageModel.GetShowText() && ImageModel.GetShowImage())
                {
                    // Mirrors GetContent: a side can go full screen exactly when GetContent would
                    // return content for it.
                    ImageModel.CanFull = !string.IsNullOrEmpty(ImageModel.ContentImageName);
                }
                else
                {
                    ImageModel.CanFull = !ImageModel.RichTextBoxIsEmpty();
                }
                
                FlopContentViewModel flopItem = ImageModel as FlopContentViewModel;
                if (flopItem != null)
                {
                    ImageContentViewModel backImg = flopItem.BackImgContent;
                    if ( backImg != null)
                    {
                        if (!backImg.GetShowText() && backImg.GetShowImage())
                        {
                            backImg.CanFull = !string.IsNullOrEmpty(backImg.ContentImageName);
                        }
                        else
                        {
                            backImg.CanFull = !backImg.RichTextBoxIsEmpty();
                        }
                    }
                }
            }
		}
        #endregion
    }
}
