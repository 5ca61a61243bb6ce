/*
 * Edits and plays a flip-card teaching template whose cards each have a front and a back image
 * with text. The constructor ties the FlopCtrlViewModel to this control's grids and text box and
 * picks a window of up to four visible cards. In editing it adds context menus; in play mode it
 * enters preview. Save and Load convert the whole view model to and from XML. Remove releases both
 * images and sets IsRemoved, and the next Loaded event shows the selected card's images again and
 * clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    /// <summary>
    /// FlopControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlopControl : UserControl, IElementControl, IGetResourceXml, IImageControlLoadRemove, ITeachingTemplate
    {
        /// <summary>
        /// Set by Remove and cleared in FlopControl_Loaded after the images are shown again; it
        /// keeps the release from running twice.
        /// </summary>
        private bool IsRemoved = false;

        #region 属性

        /// <summary>
        /// 组件data context
        /// </summary>
        public FlopCtrlViewModel VM
        {
            get { return this.DataContext as FlopCtrlViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// 组件简介rich text控件
        /// </summary>
        public RichTextBox TemplateDescriptionTextBox
        {
            get
            {
                return this.TopTextBox;
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public RichTextBox SelectedTitleTextBox
        {
            get
            {
                return this.TitleTextBox;
            }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public RichTextBox SelectedContentTextBox
        {
            get
            {
                return this.TemText;
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public RichTextBox SelectedDescriptionTextBox
        {
            get
            {
                return this.DescriptionTextBox;
            }
        }

        /// <summary>
        /// 翻牌背标题
        /// </summary>
        public RichTextBox SelectedBackTitleTextBox
        {
            get
            {
                return this.TitleTextBox_Right;
            }
        }

        /// <summary>
        /// 翻牌背内容
        /// </summary>
        public RichTextBox SelectedBackContentTextBox
        {
            get
            {
                return this.TemText_Right;
            }
        }

        /// <summary>
        /// 翻牌背描述
        /// </summary>
        public RichTextBox SelectedBackDescriptionTextBox
        {
            get
            {
                return this.DescriptionTextBox_Right;
            }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// Passes a new view model to the two-argument constructor, which then sets DefaultNum to
        /// ImgContentList.Count, so the 4 given here is replaced.
        /// </summary>
        public FlopControl(Courseware course)
            : this(course, new FlopCtrlViewModel(course) { DefaultNum = 4 })
        {
            InitializeComponent();
        }

        public FlopControl(Courseware course, FlopCtrlViewModel model)
        {
            InitializeComponent();
            model.grid = this.imageMain;
            model.imageRight = this.imageMain_Right;
            model.Course = course;
            model.Content = this.TemText;
            // Play mode is simply the opposite of edit mode at construction time.
            model.IsPlayMode = !model.IsEditedMode;
            model.DefaultNum = model.ImgContentList.Count;
            model.ImgContentListShow.Clear();
            model.Course = course;
            int index = -1;
            foreach (ImageContentViewModel img in model.ImgContentList)
            {
                index++;
                // Keeps cards whose position is from IndexBegin up to but not including IndexBegin
                // + 4. For example, with 10 cards and IndexBegin 4, cards 4 to 7 are shown.
                if (index < model.ImgContentList.Count && (index >= model.IndexBegin && index < model.IndexBegin + 4))
                {
                    model.ImgContentListShow.Add(img);
                }
                // Every card gets the course, including cards outside the visible window. The cast
                // below expects every item to be a FlopContentViewModel.
                img.Course = course;
                (img as FlopContentViewModel).BackImgContent.Course = course;
            }
            if (model.ImgContentListShow.Count > 0)
            {
                // The first visible card becomes the selection. When no card is visible, the
                // deserialized selection, if any, is kept.
                model.SelectedFlopContent = model.ImgContentListShow[0] as FlopContentViewModel;
            }
            if (model.SelectedFlopContent != null)
            {
                model.SelectedFlopContent.IsSelected = true;
            }
            this.DataContext = model;
            if (this.VM.IsPlayMode == false)
            {
                this.imageMain.ContextMenuOpening += (sender, e) =>
                {
                    // Edit mode is checked again each time the menu opens, so the menu stays
                    // blocked whenever the view model is not in edit mode at that moment.
                    if (!this.VM.IsEditedMode)
                    {
                        e.Handled = true;
                    }
                };
                this.imageMain.ContextMenu = VM.CreateContextMune();
                this.imageMain_Right.ContextMenu = VM.CreateBackContextMune();
            }
            this.Loaded += this.FlopControl_Loaded;
            if (model.IsPlayMode)
            {
                model.EnterPreviewModel();
            }
        }
        #endregion

        #region 接口实现

        public XElement Save(XElement rawitem)
        {
            // rawitem is not used; the result is the root element of the view model's own
            // serialized XML.
            return XDocument.Parse(this.VM.SerializeToXml()).Root;
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            FlopCtrlViewModel dc = FlopCtrlViewModel.DeserializeDataContractFromXml(item.ToString());
            dc.IsEditedMode = isEdited;
            // Builds a new control with this control's course. Unlike the static overload, it does
            // not set the image root path first.
            return new FlopControl(this.VM.Course, dc);
        }


        public static IElementControl Load(XElement item, Courseware course, bool isEdited=false)
        {
            // Points the image content class at the course's Resources folder. This happens before
            // deserializing and constructing the control.
            ImageContentViewModel.SetRootPath(System.IO.Path.Combine(course.RootPath, "Resources"));
            FlopCtrlViewModel dc = FlopCtrlViewModel.DeserializeDataContractFromXml(item.ToString());
            dc.IsEditedMode = isEdited;
            return new FlopControl(course, dc);
        }
        #endregion

        #region IGetResourceXml 成员

        public string ResourceName
        {
            get { return "Resources"; }
        }

        public List<string> GetResourceXml()
        {
            List<string> list = new List<string>();
            // Goes through all cards, not only the visible four, and collects both front and back
            // image names.
            foreach (ImageContentViewModel imgContent in this.VM.ImgContentList)
            {
                string name = imgContent.ContentImageName;
                if (!string.IsNullOrEmpty(name))
                {
                    // Only the file name is kept; the directory is dropped, to match ResourceName
                    // "Resources". Empty names are skipped, and duplicate names are not removed.
                    list.Add(System.IO.Path.GetFileName(name));
                }
                if ((imgContent as FlopContentViewModel).BackImgContent != null)
                {
                    string backImageName = (imgContent as FlopContentViewModel).BackImgContent.ContentImageName;
                    if (!string.IsNullOrEmpty(backImageName))
                    {
                        list.Add(System.IO.Path.GetFileName(backImageName));
                    }
                }
            }
            return list;
        }

        #endregion

        private void FlopControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsRemoved)
                {
                    // Undoes Remove by loading the selected card's front and back images again.
                    // This needs a selected card that has back content.
                    VM.ShowMainImage(VM.SelectedFlopContent.ContentImageName);
                    VM.ShowBackImage(VM.SelectedFlopContent.BackImgContent.ContentImageName);
                    IsRemoved = false;
                }
                if (VM.IsEditedMode)
                {
                    // The key pairs the full type name with this instance. The ContainsKey check
                    // stops repeated Loaded events from adding the control twice.
                    KeyValuePair<string, UserControl> key = new KeyValuePair<string, UserControl>(this.GetType().ToString(), this);
                    if (!VM.Course.CoursewareStaticList.FileList.ContainsKey(key))
                        VM.Course.CoursewareStaticList.FileList.Add(key, this.GetType().ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed load leaves the control on the
                // page.
                Logger.Log.Error("FlopControl_Loaded:翻牌控件加载失败," + ex.Message + "!");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            FlopShow.Visibility = Visibility.Visible;
        }

        public void Remove()
        {
            // Releases the front and back images once. FlopControl_Loaded shows them again when
            // the control is loaded next.
            if (!IsRemoved)
            {
                VM.ReleaseObject();
                VM.ReleaseObjectBack();
                IsRemoved = true;
            }
        }

        public void Load()
        {
        }

        private void Front_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void Back_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void FanPaiAnimation(Grid gd)
        {
        }

        public string GetInterfaceName()
        {
            // Returns the short type name, while FlopControl_Loaded registers the full name from
            // ToString.
            return this.GetType().Name;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The clicked button's DataContext is the card it belongs to.
            FlopContentViewModel fp = btn.DataContext as FlopContentViewModel;
            int index = 0;
            // GetAllImage returns the image list and writes the starting position into index
            // through ref. That index, together with the card's front or back state, is passed to
            // the modal ZoomOutNew dialog.
            List<ImageText> listAllImage = VM.GetAllImage(ref index, fp);
            ZoomOutNew info = new ZoomOutNew(listAllImage, index, "翻牌", fp.IsFront);
            info.ShowDialog();
        }
    }
}
