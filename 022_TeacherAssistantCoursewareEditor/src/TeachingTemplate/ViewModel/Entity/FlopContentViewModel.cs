/*
 * Models a flip card. The front is this object's own content and the back is BackImgContent.
 * IsFront says which side shows; FlopCommand flips it, and LoadImage then builds an Image control
 * only for the visible side and releases the other side's. ShowText and ShowImage come from the
 * template type and, for the text-and-image type, from whether the user chose to add text or an
 * image.
 */
using System;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    /// <summary>
    /// 颠倒题项序号&颠倒题素材
    /// </summary>
    [XmlType("FlopContentViewModel")]
    public class FlopContentViewModel : ImageContentViewModel
    {
        private ImageContentViewModel _backImgContent;
        private bool _isFront;
        private bool _isClickAddText;
        private bool _isClickAddImage;
        /// <summary>
        /// 反面素材
        /// </summary>
        [XmlElementAttribute]
        public ImageContentViewModel BackImgContent
        {
            get { return _backImgContent; } 
            set { _backImgContent = value; Notify("BackImgContent"); }
        }

        /// <summary>
        /// 判断卡牌是正面还是反面
        /// </summary>
        [XmlElementAttribute]
        public bool IsFront
        {
            get { return _isFront; }
            set { _isFront = value; Notify("IsFront"); }
        }
        [XmlElementAttribute]
        public override Enum.TeachingTemplateEnum.TemplateType TempType
        {
            get
            {
                return base.TempType;
            }
            set
            {
                // ShowText and ShowImage depend on the type, so both are announced again.
                base.TempType = value;
                Notify("ShowText");
                Notify("ShowImage");
            }
        }

        [XmlIgnore]
        public override bool ShowText
        {
            get
            {
                // The Text type always shows text; TextImage shows it only after text was added,
                // so TextImage with IsClickAddText false gives false.
                if (TempType == TeachingTemplateEnum.TemplateType.Text)
                        return true;
                if (TempType == TeachingTemplateEnum.TemplateType.TextImage&&_isClickAddText)
                        return true;
                return false;
            }
            set
            {
                base.ShowText = value;
            }
        }
        [XmlIgnore]
        public override bool ShowImage
        {
            get
            {
                // The Image type needs a content image name; TextImage needs the add-image choice.
                if (TempType == TeachingTemplateEnum.TemplateType.Image && !string.IsNullOrEmpty(this.ContentImageName))
                return true;
                if (TempType == TeachingTemplateEnum.TemplateType.TextImage && _isClickAddImage)
                    return true;
                return false;
            }
            set
            {
                base.ShowImage = value;
            }
        }
        [XmlElementAttribute]
        public bool IsClickAddText
        {
            get { return _isClickAddText; }
            set
            {

                // No notification is raised here; ShowText is refreshed only when TempType changes
                // or ClearData runs.
                _isClickAddText = value;
            }
        }
        [XmlElementAttribute]
        public bool IsClickAddImage
        {
            get { return _isClickAddImage; }
            set
            {
                _isClickAddImage = value;
            }
        }
        [XmlIgnore]
        public System.Windows.Input.ICommand FlopCommand { get; set; }

        public FlopContentViewModel()
        {
            // Default image size is width 0, height 500.
            ImageSize = new System.Windows.Size(0, 500);
            InitField();
            InitCommand();
        }

        public override void ClearData(TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.TemplateType type)
        {
            this.TempType = type;
            switch (type)
            {
                case TeachingTemplateEnum.TemplateType.TextImage:
                    // Switching to TextImage forgets earlier add-text and add-image choices and
                    // refreshes both visibility properties. Text and Image keep the flags, which
                    // their visibility rules do not read.
                    this._isClickAddText = false;
                    this._isClickAddImage = false;
                    this.Notify("ShowText");
                    this.Notify("ShowImage");
                    break;
                case TeachingTemplateEnum.TemplateType.Text:
                    break;
                case TeachingTemplateEnum.TemplateType.Image:
                    break;
            }
            // Runs for every type after the switch.
            this.SetThumbnailImageState();
        }
        internal void ClearClickState()
        {
            // Only in TextImage mode is a choice dropped when its content is empty, so an empty
            // editor or missing image no longer counts as added; no notification is raised.
            if (TempType == TeachingTemplateEnum.TemplateType.TextImage)
            {
                if (this.RichTextBoxIsEmpty())
                {
                    this._isClickAddText = false;
                }
                if (string.IsNullOrEmpty(this.ContentImageName))
                {
                    this._isClickAddImage = false;
                }
            }
        }
        /// <summary>
        /// Needs BackImgContent set, since both branches read it.
        /// </summary>
        public override void  LoadImage()
        {
           
             //正面图片有值
            if (IsFront)
            {
                //图片存在
                if (base.ContentImgSource != null)
                {
                    // A new Image control is built each time the front is shown, from the cached
                    // source.
                    base.ContentImage = new System.Windows.Controls.Image();
                    base.ContentImage.Stretch = System.Windows.Media.Stretch.Uniform;
                    base.ContentImage.Source = base.ContentImgSource;                 
                }
                else
                {
                    if (base.ContentImage != null)
                    {
                        base.ContentImage.Source = null;
                        base.ContentImage = null;
                    }
                }
                //反面背景图
                if (this.BackImgContent.ContentImage != null)
                {
                    // The hidden back side's control is detached from its source and dropped.
                    this.BackImgContent.ContentImage.Source = null;
                    this.BackImgContent.ContentImage = null;
                }
            }
            //反面图片存在
            else
            {
                if (this.BackImgContent.ContentImgSource != null)
                {
                    this.BackImgContent.ContentImage = new System.Windows.Controls.Image();
                    this.BackImgContent.ContentImage.Stretch = System.Windows.Media.Stretch.Uniform;
                    this.BackImgContent.ContentImage.Source = this.BackImgContent.ContentImgSource;
                }
                else
                {
                    if (this.BackImgContent.ContentImage != null)
                    {
                        this.BackImgContent.ContentImage.Source = null;
                        this.BackImgContent.ContentImage = null;
                    }
                }
                //正面背景图
                if (base.ContentImage != null)
                {
                    // Likewise the hidden front side's control is released.
                    base.ContentImage.Source = null;
                    base.ContentImage = null;
                }
            }      
        }

        private void InitField()
        {
                // Fields are set directly, so a new card starts front side up without
                // notifications.
                this._isFront = true;
                this._isClickAddText = false;
                this._isClickAddImage = false;
        }

        private void InitCommand()
        {
            FlopCommand = new DelegateCommand<object>(FlopCommandExecute);
        }

        private void FlopCommandExecute(object obj)
        {
            // Flip first, because LoadImage reads IsFront to choose the side.
            IsFront = !IsFront;
            LoadImage();
        }
    }
}
