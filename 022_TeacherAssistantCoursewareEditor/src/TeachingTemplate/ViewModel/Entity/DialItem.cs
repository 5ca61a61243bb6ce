/*
 * Models one dialog item: a title, a description and a text block, each a styled document, plus an
 * optional image, audio or video file. Four check flags record which kind of content the item
 * shows, and the commands leave exactly one of them set. Picked media files are copied into the
 * course's Resources folder under a new GUID name, and only their file names are serialized.
 * Assigning DialContent rebuilds full paths from the course root and reloads the image. The
 * FlowDocment properties hand out copies of the edited documents for display.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using System.Windows.Controls;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    /// <summary>
    /// 对话题对话项
    /// </summary>
    public class DialItem : ObservableObject
    {
       
        /// <summary>
        /// The three text parts get separate default styles: a centered 24-point title, a top-left
        /// 20-point description, and a centered 50-point text block colored from the application
        /// resource Color4. TextStyleDefault stays null, so UpdateDefualtSize changes nothing
        /// unless it is set later.
        /// </summary>
        public DialItem()
        {
            _title = new TemplateDescriptionViewModel
            {
                TextStyleDefault = null,
                TextStyle = new TextStyleModel
                  {
                      TextVerticalAlignment = System.Windows.VerticalAlignment.Center,
                      FontAlign = System.Windows.TextAlignment.Center,
                      FontFamily = new System.Windows.Media.FontFamily("微软雅黑"),
                      FontSize = 24
                  }
            };
            _description = new TemplateDescriptionViewModel
            {
                TextStyleDefault = null,
                TextStyle = new TextStyleModel
                {
                    TextVerticalAlignment = System.Windows.VerticalAlignment.Top,
                    FontAlign = System.Windows.TextAlignment.Left,
                    FontFamily = new System.Windows.Media.FontFamily("微软雅黑"),
                    FontSize = 20
                }
            };
            _textInfo = new TemplateDescriptionViewModel
            {
                TextStyleDefault = null,
                TextStyle = new TextStyleModel
                {
                    TextVerticalAlignment = System.Windows.VerticalAlignment.Center,
                    FontAlign = System.Windows.TextAlignment.Center,
                    FontSize = 50,
                    FontForeground = Application.Current.Resources["Color4"] as SolidColorBrush,
                    FontFamily = new System.Windows.Media.FontFamily("微软雅黑")
                }
            };
            BindCommand();
        }

        #region 属性
        [XmlIgnore]
        public DialContentViewModel DialContent
        {
            get
            {
                return _dialContent;
            }
            set
            {
                _dialContent = value;
                // Serialized items hold only file names, so full paths can be rebuilt only once
                // the owning content and its Course are known. Through ImagePath this also loads
                // the bitmap.
                ImagePath = GetCurrentPath(ImageSourcePath);
                AudioSource = GetCurrentPath(AudioSourcePath);
                VideoSource = GetCurrentPath(VideoSourcePath);
            }
        }

        /// <summary>
        /// 内容题名称
        /// </summary>
        [XmlElementAttribute]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Notify("Name");
                }
            }
        }

        /// <summary>
        /// 对话项序号显示
        /// </summary>
        [XmlElementAttribute]
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                if (_caption != value)
                {
                    _caption = value;
                    Notify("Caption");
                }
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        [XmlElementAttribute]
        public TemplateDescriptionViewModel Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    Notify("Title");
                    // TitleFlowDocment copies this object's document, so its binding is refreshed
                    // as well.
                    Notify("TitleFlowDocment");
                }
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [XmlElementAttribute]
        public TemplateDescriptionViewModel Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    // This setter does not raise DescFlowDocument; only Refresh does.
                    Notify("Description");
                }
            }
        }

        /// <summary>
        /// 若为True则只显示效果 禁用内容选项
        /// </summary>
        [XmlIgnore]
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    Notify("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// 文字信息
        /// </summary>
        [XmlElementAttribute]
        public TemplateDescriptionViewModel TextInfo
        {
            get
            {
                return _textInfo;
            }
            set
            {
                if (_textInfo != value)
                {
                    _textInfo = value;
                    Notify("TextInfo");
                    Notify("TextFlowDocment");
                }
            }
        }

     
        /// <summary>
        /// 图片路径
        /// </summary>
        [XmlIgnore]
        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                if (_imagePath != value)
                {

                    _imagePath = value;
                    Notify("ImagePath");
                    // Only an existing file is loaded, and its bare name goes into
                    // ImageSourcePath, which is what gets serialized. A missing file or empty path
                    // clears the bitmap but leaves ImageSourcePath as it was.
                    if (File.Exists(_imagePath))
                    {
                        ImageSourcePath = System.IO.Path.GetFileName(value);
                        // The bytes are read into memory and decoded with OnLoad caching, so the
                        // bitmap is complete before the stream is disposed and the file is not
                        // kept open.
                        using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(_imagePath)))
                        {
                            BitmapImage source = new BitmapImage();
                            source.BeginInit();
                            source.StreamSource = stream;
                            source.CacheOption = BitmapCacheOption.OnLoad;
                            source.EndInit();
                            ImageSource = source;
                        }
                    }
                    else
                    {
                        ImageSource = null;
                    }
                }
            }
        }

        /// <summary>
        /// 图片源
        /// </summary>
        [XmlIgnore]
        public BitmapImage ImageSource
        {
            get
            {
                return _source;
            }
            set
            {
                if (_source != value)
                {
                    _source = value;
                    Notify("ImageSource");
                }
            }
        }

        /// <summary>
        /// 音频路径
        /// </summary>
        [XmlIgnore]
        public string AudioSource
        {
            get
            {
                return _audioSource;
            }
            set
            {
                if (_audioSource != value)
                {
                    // A missing or empty path becomes null with an empty AudioSourcePath. For
                    // example, the empty string GetCurrentPath returns when no course is set ends
                    // here as null.
                    if (File.Exists(value))
                    {
                        _audioSource = value;
                        AudioSourcePath = System.IO.Path.GetFileName(value);
                    }
                    else
                    {
                        _audioSource = null;
                        AudioSourcePath = string.Empty;
                    }
                    Notify("AudioSource");
                }
            }
        }

        /// <summary>
        /// 视频路径
        /// </summary>
        [XmlIgnore]
        public string VideoSource
        {
            get
            {
                return _videoSource;
            }
            set
            {
                if (_videoSource != value)
                {
                    // Same rule as AudioSource: only an existing file is kept, otherwise the path
                    // becomes null and VideoSourcePath empty.
                    if (File.Exists(value))
                    {
                        _videoSource = value;
                        VideoSourcePath = System.IO.Path.GetFileName(value);
                    }
                    else
                    {
                        _videoSource = null;
                        VideoSourcePath = string.Empty;
                    }
                    Notify("VideoSource");
                }
            }
        }

        /// <summary>
        /// 图片路径
        /// </summary>
        [XmlElement]
        public string ImageSourcePath { get; set; }

        /// <summary>
        /// 音频路径
        /// </summary>
        [XmlElement]
        public string AudioSourcePath { get; set; }

        /// <summary>
        /// 视频路径
        /// </summary>
        [XmlElement]
        public string VideoSourcePath { get; set; }

        /// <summary>
        /// 标题转化为流文件
        /// </summary>
        [XmlIgnore]
        public FlowDocument TitleFlowDocment
        {
            get
            {
                // Each read returns a fresh copy of the document, not the instance being edited.
                return GetFlowDocment(Title.Document);
            }
        }

        /// <summary>
        /// 文字信息转化为流文件
        /// </summary>
        [XmlIgnore]
        public FlowDocument TextFlowDocment
        {
            get
            {
                return GetFlowDocment(TextInfo.Document);
            }
        }

        /// <summary>
        /// 描述转化为流文件
        /// </summary>
        [XmlIgnore]
        public FlowDocument DescFlowDocument
        {
            get
            {
                return GetFlowDocment(Description.Document);
            }
        }

        /// <summary>
        /// 命令
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<object> TextCommand { get; set; }

        [XmlIgnore]
        public DelegateCommand<object> ImageCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<object> AudioCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<object> VideoCommand { get; set; }

        /// <summary>
        /// 文本选中
        /// </summary>
        [XmlElement]
        public bool TextChecked
        {
            get
            {
                return _textChecked;
            }
            set
            {
                if (_textChecked != value)
                {
                    _textChecked = value;
                    Notify("TextChecked");
                }
            }
        }

        /// <summary>
        /// 图片选中
        /// </summary>
        [XmlElement]
        public bool ImageCheck
        {
            get
            {
                return _imageCheck;
            }
            set
            {
                if (_imageCheck != value)
                {
                    _imageCheck = value;
                    Notify("ImageCheck");
                }
            }
        }

        /// <summary>
        /// 音频选中
        /// </summary>
        [XmlElement]
        public bool AudioCheck
        {
            get
            {
                return _audioCheck;
            }
            set
            {
                if (_audioCheck != value)
                {
                    _audioCheck = value;
                    Notify("AudioCheck");
                }
            }
        }

        /// <summary>
        /// 视频选中
        /// </summary>
        [XmlElement]
        public bool VideoCheck
        {
            get
            {
                return _videoCheck;
            }
            set
            {
                if (_videoCheck != value)
                {
                    _videoCheck = value;
                    Notify("VideoCheck");
                }
            }
        }

        /// <summary>
        /// 响应选中事件
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // This setter and CanFull notify even when the value does not change.
            set
            {
                _isSelected = value;
                Notify("IsSelected");
            }
        }

        /// <summary>
        /// 是否能最大化
        /// </summary>
        [XmlIgnore]
        public bool CanFull
        {
            get
            {
                return _canFull;
            }
            set
            {
                _canFull = value;
                Notify("CanFull");
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Builds the four content commands. Each leaves exactly one of TextChecked, ImageCheck,
        /// AudioCheck and VideoCheck true. The text command does so at once; the media commands do
        /// so only after SelectFile returns an existing file, so a cancelled dialog keeps the
        /// previous choice.
        /// </summary>
        private void BindCommand()
        {
            //文字
            TextCommand = new DelegateCommand<object>(o =>
            { 
                TextChecked = true;
                ImageCheck = AudioCheck = VideoCheck = false;
            });
            //图片
            ImageCommand = new DelegateCommand<object>(o =>
            {
                // SelectFile has already copied the file into Resources, so ImagePath points at
                // the copy and ImageSourcePath gets its GUID-based name.
                var filePath = SelectFile("图片文件|*.png;*.jpg;*.bmp;*.gif;");
                if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
                {
                    ImagePath = filePath;
                    ImageCheck = true;
                    TextChecked = AudioCheck = VideoCheck = false;
                }
            });
            //音频
            AudioCommand = new DelegateCommand<object>(o =>
            {
                var fileFile = SelectFile("音频文件|*.mp3;*.wav;*.wma;");
                if (!string.IsNullOrWhiteSpace(fileFile) && File.Exists(fileFile))
                {
                    AudioSource = fileFile;
                    AudioCheck = true;
                    TextChecked = ImageCheck = VideoCheck = false;
                }
            });
            //视频
            VideoCommand = new DelegateCommand<object>(o =>
                {
                    var fileFile = SelectFile("视频文件|*.wmv;*.avi;*.mp4;*.mkv;*.mpg;*.3gp;*.flv;*.mov;*.rmvb");
                    if (!string.IsNullOrWhiteSpace(fileFile) && File.Exists(fileFile))
                    {
                        VideoSource = fileFile;
                        VideoCheck = true;
                        TextChecked = AudioCheck = ImageCheck = false;
                    }
                });
        }

        /// <summary>
        /// 查询文件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string SelectFile(string filter)
        {
            // The dialog allows one file, and the filter passed in limits the types shown.
            OpenFileDialog dialog = new OpenFileDialog
            {
                Multiselect = false,
                FileName = "",
                DefaultExt = ".*",
                Filter = filter
            };

            if (dialog.ShowDialog() == true)
            {
                // The copy is named with a new GUID plus the original extension inside
                // RootPath\Resources; picking a.png under root C:\c gives
                // C:\c\Resources\<guid>.png. DialContent and its Course must be set before any
                // media command runs.
                var fileName = string.Format("{0}\\{1}{2}", System.IO.Path.Combine(DialContent.Course.RootPath, "Resources"), Guid.NewGuid().ToString(), System.IO.Path.GetExtension(dialog.FileName));
                File.Copy(dialog.FileName, fileName);
                return fileName;
            }

            // Null when the dialog is cancelled, and the callers then change nothing.
            return null;
        }

        #endregion

        #region 事件 恢复默认大小
        /// <summary>
        /// 恢复默认字体大小
        /// </summary>
        public void UpdateDefualtSize()
        {
            // For each text part that has a default style, the current font size is copied into
            // that default.
            UpdateDocmentSize(Title);
            UpdateDocmentSize(Description);
            UpdateDocmentSize(TextInfo);
        }
        private void UpdateDocmentSize(TemplateDescriptionViewModel vm)
        {
            if (vm.TextStyleDefault != null)
                vm.TextStyleDefault.FontSize = vm.TextStyle.FontSize;
        }

        #endregion
       
        #region 清空
        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Only the content-kind flags are reset; paths, bitmaps and documents are kept.
            TextChecked = ImageCheck = AudioCheck = VideoCheck = false;
        }

        #endregion

        #region 绑定焦点事件
        /// <summary>
        /// Gives all three text parts the same focus command and refreshes their bindings so the
        /// command reaches their editors.
        /// </summary>
        public void SetFocusCmd(DelegateCommand<object> fucusCmd)
        {
            Title.GotFocusCommand = fucusCmd;
            Title.UpdateBinding();
            Description.GotFocusCommand = fucusCmd;
            Description.UpdateBinding();
            TextInfo.GotFocusCommand = fucusCmd;
            TextInfo.UpdateBinding();
        }
            #endregion

        #region 辅助方法

        /// <summary>
        /// 刷新对象
        /// </summary>
        public void Refresh()
        {
            // Raising these makes bound views fetch new copies from the three document properties.
            Notify("TitleFlowDocment");
            Notify("TextFlowDocment");
            Notify("DescFlowDocument");
        }

        /// <summary>
        /// 获取文本
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private FlowDocument GetFlowDocment(FlowDocument doc)
        {
            // Saving to XAML and parsing it back yields an independent FlowDocument with the same
            // content, separate from the edited instance.
            string stream = System.Windows.Markup.XamlWriter.Save(doc);//获取文档的内容
            if (!string.IsNullOrEmpty(stream))
            {
                return System.Windows.Markup.XamlReader.Parse(stream) as FlowDocument;//读入另外一个流文件
            }
            return null;
        }

        /// <summary>
        /// 获取当前素材路径
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string GetCurrentPath(string fileName)
        {
            // Returns null for no file name and an empty string when the course is not known yet.
            // Otherwise it joins the course's Resources folder with the bare file name; stored
            // name x.png under root D:\lesson gives D:\lesson\Resources\x.png.
            if (string.IsNullOrEmpty(fileName)) return null;
            if (DialContent == null || DialContent.Course == null)
            {
                return string.Empty;
            }
            return string.Format("{0}\\{1}", System.IO.Path.Combine(DialContent.Course.RootPath, "Resources"), System.IO.Path.GetFileName(fileName));
        }
        /// <summary>
        /// 读取图片
        /// </summary>
        /// <param name="imageName"></param>
        /// <returns></returns>
        public System.Windows.Media.Imaging.BitmapImage ReadImgFromFile(string imageName)
        {
            // Returns null for an empty name, logs and returns null for a missing file, and logs
            // then rethrows any failure while loading.
            try
            {
                if (string.IsNullOrEmpty(imageName)) return null;
                System.Windows.Media.Imaging.BitmapImage bitmap = null;
                if (File.Exists(imageName))
                    bitmap = CommonUtils.Utils.PathToBitmapImage(imageName);
                else
                    Log.Error("图片文件不存在：" + imageName);
                return bitmap;
            }
            catch (Exception ex)
            {
                Log.Error("读取图片失败：" + imageName, ex);
                throw;
            }
        }

        public bool RichTextBoxIsEmpty()
        {
            TextRange doc = new TextRange(TextInfo.Document.ContentStart, TextInfo.Document.ContentEnd);
            // A document holding one empty paragraph still reads as a line break, which counts as
            // empty, just like a range with no content.
            if (doc.Text == "\r\n")
            {
                return true;
            }

            return doc.IsEmpty;
        }
        /// <summary>
        /// 记录各个模块是否选中
        /// </summary>
        public void Record()
        {
            // Record and Reply copy the four flags to and from a snapshot through the fields
            // directly. Reply therefore raises no change notifications, and bound views keep the
            // old state until refreshed.
            _textrecode = _textChecked;
            _imagerecode = _imageCheck;
            _audiorecode = _audioCheck;
            _videorecode = _videoCheck;
        }
        /// <summary>
        /// 还原
        /// </summary>
        public void Reply()
        {
            _textChecked = _textrecode;
            _imageCheck = _imagerecode;
            _audioCheck = _audiorecode;
            _videoCheck = _videorecode;
        }
        #endregion

        #region 字段

        private bool _textChecked;
        private bool _imageCheck;
        private bool _audioCheck;
        private bool _videoCheck;

        private bool _textrecode;
        private bool _imagerecode;
        private bool _audiorecode;
        private bool _videorecode;

        private string _name;
        private string _audioSource;
        private string _videoSource;
        private TemplateDescriptionViewModel _title;
        private TemplateDescriptionViewModel _description;
        private bool _isReadOnly;
        private TemplateDescriptionViewModel _textInfo;
        private BitmapImage _source;
        private string _imagePath;
        /// <summary>
        /// Caption shown until the item is given its own.
        /// </summary>
        private string _caption = "请先添加标题";
        private bool _isSelected;
        private DialContentViewModel _dialContent;
        private bool _canFull;
        #endregion
    }

    /// <summary>
    /// 绑定文件路径是否存在
    /// </summary>
    public class BoolPathCheckConvert : IValueConverter
    {
        /// <summary>
        /// True only when the bound value is non-null and its string form names an existing file;
        /// conversion works one way.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                return File.Exists(value.ToString());
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
