/*
 * Backs one template item that has title, content and description rich-text documents, each with a
 * style model, plus a content image, audio and video file and a thumbnail image. The constructor
 * runs the virtual `InitField`, which builds the styles and empty documents; each document's
 * paragraph alignment is bound two-way to its style's `FontAlign`. The documents persist as XAML
 * strings through the `*DocumentString` properties. Media files are picked through a dialog,
 * copied into the course's Resources folder, and resolved by `GetCurrentPath` when assigned, which
 * loads the bitmaps. The four `Show*` flags are kept mutually exclusive, and `GetShowFlag` derives
 * them from `TempType` and the current content.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.Media3D;
    using System.Xml.Serialization;
    using TeacherAssistant.CoursewareEditor.BasicElements;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate;
    using TeacherAssistant.CoursewareEditor.CommonUtils;
    using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
    using TeacherAssistant.CoursewareEditor.Core;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using TemplateType = TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.TemplateType;

    /// <summary>
    /// `XmlInclude` lets `XmlSerializer` write and read the three listed derived types wherever
    /// this base type is declared.
    /// </summary>
    [XmlInclude(typeof(TimeAxisContentViewModel)), XmlInclude(typeof(KnowledgeTreeContentViewModel)), XmlInclude(typeof(FlopContentViewModel)), XmlType("ImageContentViewModel")]
    public class ImageContentViewModel : ObservableObject
    {
        /// <summary>
        /// Stays collapsed until a content image actually loads.
        /// </summary>
        private Visibility _contentImageVis = Visibility.Collapsed;
        private TemplateType _tempType;
        private FlowDocument _titleDocument;
        private TextStyleModel _titleTextStyle;
        private FlowDocument _contentDocument;
        private TextStyleModel _contentTextStyle;
        private string _contentImageName;
        private ImageSource _contentImgSource;
        protected string _thumbnailImageName;
        protected ImageSource _thumbnailImageSource;
        private FlowDocument _descriptionDocument;
        private TextStyleModel _descriptionTextStyle;
        private bool _isSelected;
        /// <summary>
        /// Static, so it is shared by all instances. `GetCurrentPath` uses it only when `Course` is
        /// null; it is set through `SetRootPath`.
        /// </summary>
        private static string RootPath = "";
        private DesignerItem _curDesItem;
        /// <summary>
        /// The three `*Default` styles capture the first non-null style's `FontSize` and
        /// `FontFamily`. The document getters and serializers then force the document `FontSize` to
        /// that captured size.
        /// </summary>
        private TextStyleModel _titleTextStyleDefault;
        private TextStyleModel _contentTextStyleDefault;
        private TextStyleModel _descriptionTextStyleDefault;
        private Image _contentImage;
        private string _contentAudioName;
        private string _contentVideoName;
        private VisualBrush contentBrush;
        private bool _show;
        private bool _showText;
        private bool _showImage;
        private bool _showAudio;
        private bool _showVideo;
        private string _imageName;
        private bool _canFull;
        /// <summary>
        /// Passed to `Utils.PathToBitmapImage` on every image read. It is protected, so derived
        /// models may change it before loading.
        /// </summary>
        protected Size ImageSize = new Size(100.0, 70.0);

        /// <summary>
        /// `InitField` is virtual and runs first, so a derived override executes before the derived
        /// class's constructor body.
        /// </summary>
        public ImageContentViewModel()
        {
            this.InitField();
            // When the command parameter is a `ListBox`, this item is selected in it before the
            // image dialog opens; any other parameter just opens the dialog.
            this.AddMultiMediaCommand = new DelegateCommand<object>(delegate (object p) {
                ListBox box1 = p as ListBox;
                if (box1 != null)
                {
                    box1.SelectedItem = this;
                }
                this.OpenImage();
            });
            this.ChangeImageCommand = new DelegateCommand<object>(delegate (object p) {
                this.SelectFile("Image");
            });
        }

        /// <summary>
        /// Keeps only the file name and rebases it. With `Course.RootPath` "C:\c" and input
        /// "D:\x\a.png" the result is "C:\c\Resources\a.png". Without a course, the static
        /// `RootPath` is used, or the input is returned unchanged when that is empty. Null or empty
        /// input yields null.
        /// </summary>
        private string GetCurrentPath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            if (this.Course != null)
            {
                return $"{Path.Combine(this.Course.RootPath, "Resources")}\\{Path.GetFileName(fileName)}";
            }
            if (string.IsNullOrEmpty(RootPath))
            {
                return fileName;
            }
            return $"{RootPath}\\{Path.GetFileName(fileName)}";
        }

        /// <summary>
        /// For text: always true for Text templates, and true for TextImage only when the content
        /// document is non-empty. For image: always true for Image templates, and true for
        /// TextImage only when an image name is set. Audio and video are true only in TextImage
        /// with a name set. Any other type string gives false.
        /// </summary>
        private bool GetShowFlag(string type)
        {
            switch (type)
            {
                case "text":
                    if (this.TempType == TemplateType.Text)
                    {
                        return true;
                    }
                    if (this.TempType == TemplateType.TextImage)
                    {
                        return !this.RichTextBoxIsEmpty();
                    }
                    return false;
                case "image":
                    if (this.TempType == TemplateType.Image)
                    {
                        return true;
                    }
                    if (this.TempType == TemplateType.TextImage)
                    {
                        return !string.IsNullOrEmpty(this.ContentImageName);
                    }
                    return false;
                case "audio":
                    if (this.TempType == TemplateType.TextImage)
                    {
                        return !string.IsNullOrEmpty(this.ContentAudioName);
                    }
                    return false;
                case "video":
                    if (this.TempType == TemplateType.TextImage)
                    {
                        return !string.IsNullOrEmpty(this.ContentVideoName);
                    }
                    return false;
                default:
                    return false;
            }
        }

        public bool GetShowImage()
        {
            return this.GetShowFlag("image");
        }

        public bool GetShowText()
        {
            return this.GetShowFlag("text");
        }

        /// <summary>
        /// Drops the cached sources but keeps the file names, so `ReLoadImageSource` can read them
        /// again. `ContentImageVis` is left unchanged.
        /// </summary>
        public void RemoveImageSource()
        {
            this._contentImgSource = null;
            this._thumbnailImageSource = null;
            this.Notify("ContentImgSource");
            this.Notify("ThumbnailImageSource");
        }

        public void HideImageSource()
        {
            this.ContentImageVis = Visibility.Collapsed;
        }

        /// <summary>
        /// Each style is created only when still null, so a subclass that sets one first keeps its
        /// own. The three documents are always rebuilt, each with one empty bound paragraph.
        /// Content text is size 50, title 24 and description 20. Reading "Color4" needs
        /// `Application.Current`, and the `as` cast gives null if the resource is not a
        /// `SolidColorBrush`.
        /// </summary>
        protected virtual void InitField()
        {
            if (this.ContentTextStyle == null)
            {
                this.ContentTextStyle = new TextStyleModel { 
                    TextVerticalAlignment = VerticalAlignment.Center,
                    FontAlign = TextAlignment.Center,
                    FontSize = 50,
                    FontForeground = Application.Current.Resources["Color4"] as SolidColorBrush,
                    FontFamily = new FontFamily("微软雅黑")
                };
            }
            this._contentDocument = new FlowDocument();
            this._contentDocument.Blocks.Add(this.InitParagraphBinding("ContentTextStyle", ""));
            if (this.TitleTextStyle == null)
            {
                this.TitleTextStyle = new TextStyleModel { 
                    TextVerticalAlignment = VerticalAlignment.Center,
                    FontAlign = TextAlignment.Center,
                    FontFamily = new FontFamily("微软雅黑"),
                    FontSize = 0x18
                };
            }
            this._titleDocument = new FlowDocument();
            this._titleDocument.Blocks.Add(this.InitParagraphBinding("TitleTextStyle", ""));
            if (this.DescriptionTextStyle == null)
            {
                this.DescriptionTextStyle = new TextStyleModel { 
                    TextVerticalAlignment = VerticalAlignment.Top,
                    FontAlign = TextAlignment.Left,
                    FontFamily = new FontFamily("微软雅黑"),
                    FontSize = 0x14
                };
            }
            this._descriptionDocument = new FlowDocument();
            this._descriptionDocument.Blocks.Add(this.InitParagraphBinding("DescriptionTextStyle", ""));
        }

        /// <summary>
        /// Binds the paragraph's `TextAlignment` to the path "&lt;style property&gt;.FontAlign" on
        /// this model in both directions. Changing either the style or the paragraph alignment
        /// updates the other. A `Run` is added only for non-empty default text.
        /// </summary>
        protected Paragraph InitParagraphBinding(string bingdingString, string defaultText = "")
        {
            Paragraph paragraph = new Paragraph();
            Binding binding = new Binding(bingdingString + ".FontAlign");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            paragraph.SetBinding(Block.TextAlignmentProperty, binding);
            if (!string.IsNullOrEmpty(defaultText))
            {
                Run item = new Run {
                    Text = defaultText
                };
                paragraph.Inlines.Add(item);
            }
            return paragraph;
        }

        /// <summary>
        /// `ImageStretch` is read at load time, so later changes to it apply only after another
        /// `LoadImage`. Without a source, any existing `Image` is unloaded instead.
        /// </summary>
        public virtual void LoadImage()
        {
            if (this.ContentImgSource != null)
            {
                this.ContentImage = new Image {
                    Stretch = this.ImageStretch,
                    Source = this.ContentImgSource
                };
            }
            else
            {
                this.UnLoadImage();
            }
        }

        public bool OpenAudio()
        {
            return this.SelectFile("Audio");
        }

        public bool OpenImage()
        {
            return this.SelectFile("Image");
        }

        public bool OpenVideo()
        {
            return this.SelectFile("Video");
        }

        /// <summary>
        /// Returns null for an empty name or a missing file; a missing file is also logged. Errors
        /// while loading are logged and rethrown, and the name setters catch them.
        /// </summary>
        protected BitmapImage ReadImgFromFile(string imageName)
        {
            try
            {
                if (string.IsNullOrEmpty(imageName))
                {
                    return null;
                }
                BitmapImage image = null;
                if (File.Exists(imageName))
                {
                    image = Utils.PathToBitmapImage(imageName, this.ImageSize);
                }
                else
                {
                    Log.Error("图片文件不存在：" + imageName);
                }
                return image;
            }
            catch (Exception exception)
            {
                Log.Error("读取图片失败：" + imageName, exception);
                throw;
            }
        }

        /// <summary>
        /// Reads only the sources that are currently null, and makes the content image visible once
        /// it loads. Both change notifications are raised even when nothing was reloaded.
        /// </summary>
        public void ReLoadImageSource()
        {
            if (this._contentImgSource == null)
            {
                this._contentImgSource = this.ReadImgFromFile(this._contentImageName);
                if (this._contentImgSource != null)
                {
                    this.ContentImageVis = Visibility.Visible;
                }
            }
            if (this._thumbnailImageSource == null)
            {
                this._thumbnailImageSource = this.ReadImgFromFile(this._thumbnailImageName);
            }
            this.Notify("ContentImgSource");
            this.Notify("ThumbnailImageSource");
        }

        public bool RichTextBoxIsEmpty()
        {
            return this.RichTextBoxIsEmpty(this.ContentDocument);
        }

        /// <summary>
        /// A document holding just one empty paragraph yields the text "\r\n", so that case counts
        /// as empty as well as a truly empty range.
        /// </summary>
        public bool RichTextBoxIsEmpty(FlowDocument document)
        {
            TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
            if (range.Text == "\r\n")
            {
                return true;
            }
            return range.IsEmpty;
        }

        /// <summary>
        /// Removes these two attribute strings only when they appear with exactly these values,
        /// spacing and trailing space.
        /// </summary>
        public static string SaveFlowDocument(FlowDocument doc)
        {
            string text = XamlWriter.Save(doc);
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace("PagePadding=\"5,0,5,0\" ", "");
                text = text.Replace("AllowDrop=\"False\" ", "");
            }
            return text;
        }

        /// <summary>
        /// Copies the chosen file into "&lt;Course.RootPath&gt;\Resources" under a new GUID name
        /// that keeps the original extension. For example, "photo.JPG" becomes "&lt;guid&gt;.JPG",
        /// and the source file is left as it is. The matching name property is then assigned, and
        /// `GetCurrentPath` maps that path onto itself. A cancelled dialog returns false. A failed
        /// copy or other exception is logged and also returns false.
        /// </summary>
        private bool SelectFile(string mediaType)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog {
                    Multiselect = false,
                    FileName = "",
                    DefaultExt = ".*"
                };
                if (mediaType == "Image")
                {
                    dialog.Filter = "图片文件|*.png;*.jpg;*.bmp;*.gif;";
                }
                else if (mediaType == "Audio")
                {
                    dialog.Filter = "音频文件|*.mp3;*.wav;*.wma;";
                }
                else if (mediaType == "Video")
                {
                    dialog.Filter = "视频文件|*.wmv;*.avi;*.mp4;*.mkv;*.mpg;*.3gp;*.flv;*.mov;*.rmvb";
                }
                bool? nullable = dialog.ShowDialog();
                // True only when the dialog returned true; false or null means the user cancelled.
                if ((nullable.GetValueOrDefault() == true) && nullable.HasValue)
                {
                    string fileName = dialog.FileName;
                    string destFileName = $"{Path.Combine(this.Course.RootPath, "Resources")}\\{Guid.NewGuid().ToString()}{Path.GetExtension(dialog.FileName)}";
                    File.Copy(fileName, destFileName);
                    if (mediaType == "Image")
                    {
                        this.ContentImageName = destFileName;
                    }
                    else if (mediaType == "Audio")
                    {
                        this.ContentAudioName = destFileName;
                    }
                    else if (mediaType == "Video")
                    {
                        this.ContentVideoName = destFileName;
                    }
                    return true;
                }
            }
            catch (Exception exception)
            {
                Log.Error("执行ImageContentViewModel.SelectFile(string)方法失败！", exception);
            }
            return false;
        }

        internal void SetThumbnailImageState()
        {
            this.Notify("IsThumbnailImageShow");
        }

        public static void SetRootPath(string rootPath)
        {
            RootPath = rootPath;
        }

        /// <summary>
        /// Tries text, then image, then audio, then video, and stops at the first flag that
        /// `GetShowFlag` allows. Because a true flag clears the others through its setter, at most
        /// one flag ends up true.
        /// </summary>
        public void SetShowText()
        {
            this.ShowText = this.GetShowFlag("text");
            if (!this.ShowText)
            {
                this.ShowImage = this.GetShowFlag("image");
                if (!this.ShowImage)
                {
                    this.ShowAudio = this.GetShowFlag("audio");
                    if (!this.ShowAudio)
                    {
                        this.ShowVideo = this.GetShowFlag("video");
                    }
                }
            }
        }

        /// <summary>
        /// Captures only the first non-null style, and copies just `FontSize` and `FontFamily` into
        /// a new model. Later edits to the live style object therefore do not move the default.
        /// </summary>
        protected void SaveDefaultStyle(ref TextStyleModel styleDefault, TextStyleModel value)
        {
            if ((styleDefault == null) && (value != null))
            {
                styleDefault = new TextStyleModel {
                    FontSize = value.FontSize,
                    FontFamily = value.FontFamily
                };
            }
        }

        /// <summary>
        /// The `Source` is cleared before the reference is dropped, so the bitmap is detached from
        /// the `Image` control.
        /// </summary>
        public virtual void UnLoadImage()
        {
            if (this.ContentImage != null)
            {
                this.ContentImage.Source = null;
                this.ContentImage = null;
            }
        }

        public virtual void UpdateBinding()
        {
            this.Notify("GotFocusCommand");
        }

        internal void UpdateThumbnailImageSource()
        {
            this.Notify("ThumbnailImageSource");
        }

        internal void UpdateDocumentString()
        {
            this.Notify("TitleDocumentString");
            this.Notify("ContentDocumentString");
            this.Notify("DescriptionDocumentString");
        }

        /// <summary>
        /// Assigning "" passes through the setter: `GetCurrentPath` turns it into null, the source
        /// is cleared and unloaded, the image is collapsed, and `ShowImage` becomes false.
        /// </summary>
        protected void ClearContent()
        {
            this.ContentImageName = "";
            this.ClearContentText();
        }

        /// <summary>
        /// Replaces all blocks with one empty paragraph that carries the alignment binding, so
        /// styling keeps working after the clear.
        /// </summary>
        protected void ClearContentText()
        {
            this.ContentDocument.Blocks.Clear();
            this._contentDocument.Blocks.Add(this.InitParagraphBinding("ContentTextStyle", ""));
        }

        /// <summary>
        /// Switching between Text and Image clears the content. Going from Text to TextImage drops
        /// the image only when the text is empty. Leaving TextImage clears the content when moving
        /// to Image while text is shown, or to Text while no text is shown. `TempType` is assigned
        /// last because `GetShowText` must see the old type.
        /// </summary>
        public virtual void ClearData(TemplateType type)
        {
            if (((this.TempType == TemplateType.Text) && (type == TemplateType.Image)) || ((this.TempType == TemplateType.Image) && (type == TemplateType.Text)))
            {
                this.ClearContent();
            }
            if (((this.TempType == TemplateType.Text) && (type == TemplateType.TextImage)) && this.RichTextBoxIsEmpty())
            {
                this.ContentImageName = "";
            }
            if (this.TempType == TemplateType.TextImage)
            {
                if ((this.GetShowText() && (type == TemplateType.Image)) || (!this.GetShowText() && (type == TemplateType.Text)))
                {
                    this.ClearContent();
                }
            }
            this.TempType = type;
        }

        [XmlIgnore]
        public FlowDocument ContentDocument
        {
            // Reading has a side effect: the live document's `FontSize` is reset to the captured
            // default each time.
            get
            {
                if (this._contentTextStyleDefault != null)
                {
                    this._contentDocument.FontSize = this._contentTextStyleDefault.FontSize;
                }
                return this._contentDocument;
            }
            set
            {
                this._contentDocument = value;
                this.Notify("ContentDocument");
            }
        }

        [XmlElement]
        public string ContentDocumentString
        {
            get
            {
                // Round-trips through XAML to get a separate copy, so setting `FontSize` for
                // output does not touch the live document.
                FlowDocument doc = XamlReader.Parse(XamlWriter.Save(this._contentDocument)) as FlowDocument;
                if (this._contentTextStyleDefault != null)
                {
                    doc.FontSize = this._contentTextStyleDefault.FontSize;
                }
                return SaveFlowDocument(doc);
            }
            set
            {
                // Null or empty input keeps the current document, as does a parse that returns
                // null. The notification is raised in every case.
                if (!string.IsNullOrEmpty(value))
                {
                    this._contentDocument = Common.XamlContentReader.ParseFlowDocument(value) ?? this._contentDocument;
                }
                this.Notify("ContentDocument");
            }
        }

        [XmlElement]
        public string ContentImageName
        {
            get
            {
                return this._contentImageName;
            }
            set
            {
                // Comparing the normalized path makes reassigning the same file a no-op, with no
                // reload and no notifications.
                string currentPath = this.GetCurrentPath(value);
                if (this._contentImageName != currentPath)
                {
                    this._contentImageName = currentPath;
                    if (string.IsNullOrEmpty(value))
                    {
                        this._contentImgSource = null;
                        this.ContentImageVis = Visibility.Collapsed;
                        this.UnLoadImage();
                    }
                    else
                    {
                        // Load errors are swallowed here; the name stays stored but the image is
                        // collapsed with no source.
                        try
                        {
                            this._contentImgSource = this.ReadImgFromFile(this._contentImageName);
                            this.ContentImageVis = (this._contentImgSource != null) ? Visibility.Visible : Visibility.Collapsed;
                        }
                        catch
                        {
                            this._contentImgSource = null;
                            this.ContentImageVis = Visibility.Collapsed;
                        }
                    }
                    this.Notify("ContentImgSource");
                    this.Notify("ThumbnailImageSource");
                    // Follows the given value, not whether loading succeeded. Setting it true also
                    // clears the text, audio and video flags.
                    this.ShowImage = !string.IsNullOrEmpty(value);
                    this.SetThumbnailImageState();
                }
            }
        }

        [XmlElement]
        public string ContentAudioName
        {
            get
            {
                return this._contentAudioName;
            }
            set
            {
                // Unlike the image name, there is no equality check, so every assignment notifies
                // and resets `ShowAudio`.
                this._contentAudioName = this.GetCurrentPath(value);
                this.Notify("ContentAudioName");
                this.ShowAudio = !string.IsNullOrEmpty(value);
            }
        }

        [XmlElement]
        public string ContentVideoName
        {
            get
            {
                return this._contentVideoName;
            }
            set
            {
                // Every assignment notifies and sets `ShowVideo`; a true value clears the other
                // three flags.
                this._contentVideoName = this.GetCurrentPath(value);
                this.Notify("ContentVideoName");
                this.ShowVideo = !string.IsNullOrEmpty(value);
            }
        }

        [XmlElement]
        public TextStyleModel ContentTextStyle
        {
            get
            {
                return this._contentTextStyle;
            }
            set
            {
                this._contentTextStyle = value;
                this.Notify("ContentTextStyle");
                this.SaveDefaultStyle(ref this._contentTextStyleDefault, value);
            }
        }

        [XmlIgnore]
        public FlowDocument DescriptionDocument
        {
            get
            {
                if (this._descriptionTextStyleDefault != null)
                {
                    this._descriptionDocument.FontSize = this._descriptionTextStyleDefault.FontSize;
                }
                return this._descriptionDocument;
            }
            set
            {
                this._descriptionDocument = value;
                this.Notify("DescriptionDocument");
            }
        }

        [XmlElement]
        public string DescriptionDocumentString
        {
            get
            {
                FlowDocument doc = XamlReader.Parse(XamlWriter.Save(this._descriptionDocument)) as FlowDocument;
                if (this._descriptionTextStyleDefault != null)
                {
                    doc.FontSize = this._descriptionTextStyleDefault.FontSize;
                }
                return SaveFlowDocument(doc);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this._descriptionDocument = Common.XamlContentReader.ParseFlowDocument(value) ?? this._descriptionDocument;
                }
                this.Notify("DescriptionDocument");
            }
        }

        [XmlElement]
        public TextStyleModel DescriptionTextStyle
        {
            get
            {
                return this._descriptionTextStyle;
            }
            set
            {
                this._descriptionTextStyle = value;
                this.Notify("DescriptionTextStyle");
                this.SaveDefaultStyle(ref this._descriptionTextStyleDefault, value);
            }
        }

        [XmlElement]
        public string ImageName
        {
            get
            {
                return this._imageName;
            }
            set
            {
                this._imageName = value;
                this.Notify("ImageName");
            }
        }

        public Visibility ContentImageVis
        {
            get
            {
                return this._contentImageVis;
            }
            set
            {
                this._contentImageVis = value;
                this.Notify("ContentImageVis");
            }
        }

        /// <summary>
        /// Read-only; it changes only through `ContentImageName`, `ReLoadImageSource` and
        /// `RemoveImageSource`, which raise its notification by hand.
        /// </summary>
        public ImageSource ContentImgSource
        {
            get
            {
                return this._contentImgSource;
            }
        }

        [XmlIgnore]
        public FlowDocument TitleDocument
        {
            get
            {
                if (this._titleTextStyleDefault != null)
                {
                    this._titleDocument.FontSize = this._titleTextStyleDefault.FontSize;
                }
                return this._titleDocument;
            }
            set
            {
                this._titleDocument = value;
                this.Notify("TitleDocument");
            }
        }

        [XmlElement]
        public string TitleDocumentString
        {
            // Same serialization pattern as the content string; `ClassificationItemModel.Clone`
            // relies on the getter and setter pairing.
            get
            {
                FlowDocument doc = XamlReader.Parse(XamlWriter.Save(this._titleDocument)) as FlowDocument;
                if (this._titleTextStyleDefault != null)
                {
                    doc.FontSize = this._titleTextStyleDefault.FontSize;
                }
                return SaveFlowDocument(doc);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this._titleDocument = Common.XamlContentReader.ParseFlowDocument(value) ?? this._titleDocument;
                }
                this.Notify("TitleDocument");
            }
        }

        [XmlElement]
        public TextStyleModel TitleTextStyle
        {
            get
            {
                return this._titleTextStyle;
            }
            set
            {
                this._titleTextStyle = value;
                this.Notify("TitleTextStyle");
                this.SaveDefaultStyle(ref this._titleTextStyleDefault, value);
            }
        }

        [XmlElement]
        public virtual TemplateType TempType
        {
            get
            {
                return this._tempType;
            }
            // Assigns without any change notification.
            set
            {
                this._tempType = value;
            }
        }

        [XmlElement]
        public string ThumbnailImageName
        {
            get
            {
                return this._thumbnailImageName;
            }
            // Same path handling as `ContentImageName`, but it does not touch visibility or the
            // show flags.
            set
            {
                string currentPath = this.GetCurrentPath(value);
                if (this._thumbnailImageName != currentPath)
                {
                    this._thumbnailImageName = currentPath;
                    if (string.IsNullOrEmpty(value))
                    {
                        this._thumbnailImageSource = null;
                    }
                    else
                    {
                        try
                        {
                            this._thumbnailImageSource = this.ReadImgFromFile(this._thumbnailImageName);
                        }
                        catch
                        {
                            this._thumbnailImageSource = null;
                        }
                    }
                    this.Notify("ThumbnailImageSource");
                }
            }
        }

        /// <summary>
        /// While `ShowImage` is true, the content image is returned in place of the stored
        /// thumbnail.
        /// </summary>
        public ImageSource ThumbnailImageSource
        {
            get
            {
                if (this.ShowImage)
                {
                    return this._contentImgSource;
                }
                return this._thumbnailImageSource;
            }
        }

        /// <summary>
        /// Text templates need `ShowText` and an unselected item. Image templates need `ShowImage`.
        /// TextImage templates need either flag. This value is computed on read and refreshed only
        /// through `SetThumbnailImageState`.
        /// </summary>
        public bool IsThumbnailImageShow
        {
            get
            {
                if ((this._tempType == TemplateType.Text) && (this.ShowText && !this.IsSelected))
                {
                    return true;
                }
                if ((this._tempType == TemplateType.Image) && this.ShowImage)
                {
                    return true;
                }
                if (this._tempType == TemplateType.TextImage)
                {
                    return (this.ShowText || this.ShowImage);
                }
                return false;
            }
        }

        [XmlIgnore]
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            // Does not notify `IsThumbnailImageShow`, even though that value depends on selection.
            set
            {
                this._isSelected = value;
                this.Notify("IsSelected");
            }
        }

        [XmlIgnore]
        public VisualBrush ContentBrush
        {
            get
            {
                return this.contentBrush;
            }
            set
            {
                this.contentBrush = value;
                this.Notify("ContentBrush");
            }
        }

        [XmlIgnore]
        public Courseware Course { get; set; }

        [XmlIgnore]
        public DesignerItem CurDesItem
        {
            get
            {
                return this._curDesItem;
            }
            set
            {
                this._curDesItem = value;
            }
        }

        /// <summary>
        /// Independent of the four mutually exclusive media flags.
        /// </summary>
        public bool Show
        {
            get
            {
                return this._show;
            }
            set
            {
                this._show = value;
                this.Notify("Show");
            }
        }

        public virtual bool ShowText
        {
            get
            {
                return this._showText;
            }
            // Setting true clears the other three flags. Those flags are set to false, which does
            // not cascade back, so the setter chain ends. The setter is virtual, so overrides may
            // change this.
            set
            {
                this._showText = value;
                this.Notify("ShowText");
                if (value)
                {
                    this.ShowImage = false;
                    this.ShowAudio = false;
                    this.ShowVideo = false;
                }
            }
        }

        public virtual bool ShowImage
        {
            get
            {
                return this._showImage;
            }
            set
            {
                this._showImage = value;
                this.Notify("ShowImage");
                if (value)
                {
                    this.ShowText = false;
                    this.ShowAudio = false;
                    this.ShowVideo = false;
                }
            }
        }

        public bool ShowAudio
        {
            get
            {
                return this._showAudio;
            }
            set
            {
                this._showAudio = value;
                this.Notify("ShowAudio");
                if (value)
                {
                    this.ShowText = false;
                    this.ShowImage = false;
                    this.ShowVideo = false;
                }
            }
        }

        public bool ShowVideo
        {
            get
            {
                return this._showVideo;
            }
            set
            {
                this._showVideo = value;
                this.Notify("ShowVideo");
                if (value)
                {
                    this.ShowText = false;
                    this.ShowImage = false;
                    this.ShowAudio = false;
                }
            }
        }

        [XmlIgnore]
        public TextStyleModel TitleTextStyleDefault
        {
            get
            {
                return this._titleTextStyleDefault;
            }
            // These default setters assign directly and skip `SaveDefaultStyle`. Setting null lets
            // the next style assignment capture a fresh default.
            set
            {
                this._titleTextStyleDefault = value;
            }
        }

        [XmlIgnore]
        public TextStyleModel ContentTextStyleDefault
        {
            get
            {
                return this._contentTextStyleDefault;
            }
            set
            {
                this._contentTextStyleDefault = value;
            }
        }

        [XmlIgnore]
        public TextStyleModel DescriptionTextStyleDefault
        {
            get
            {
                return this._descriptionTextStyleDefault;
            }
            set
            {
                this._descriptionTextStyleDefault = value;
            }
        }

        [XmlIgnore]
        public bool CanFull
		{
			get
			{
				return this._canFull;
			}
			set
			{
				this._canFull = value;
				this.Notify("CanFull");
			}
		}
        [XmlIgnore]
        public ICommand AddMultiMediaCommand { get; set; }

        /// <summary>
        /// Not assigned in this class; `UpdateBinding` re-notifies it so that a command assigned
        /// later is picked up by bindings.
        /// </summary>
        [XmlIgnore]
        public ICommand GotFocusCommand { get; set; }

        [XmlIgnore]
        public ICommand ChangeImageCommand { get; set; }

        [XmlIgnore]
        public Image ContentImage
        {
            get
            {
                return this._contentImage;
            }
            set
            {
                this._contentImage = value;
                this.Notify("ContentImage");
            }
        }

        /// <summary>
        /// A public field rather than a property, so changes raise no notification; `LoadImage`
        /// reads it when it builds the `Image`.
        /// </summary>
        [XmlIgnore]
        public Stretch ImageStretch = Stretch.Uniform;
    }
}
