/*
 * Holds a template's title text as a FlowDocument, with a text style, an optional symbol image,
 * and a focus command set by its owner. The constructor calls InitField, which assigns TextStyle
 * through its property so that the first style's size and family are also kept as the default. It
 * then creates a document whose paragraph alignment is bound two-way to TextStyle.FontAlign. That
 * default size is forced onto the document whenever the document is read or serialized.
 * DialContentViewModel sets GotFocusCommand and then calls UpdateBinding to announce it.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    public class TemplateDescriptionViewModel : ObservableObject
    {
        /// <summary>
        /// 类型
        /// </summary>
        private TeachingTemplateEnum.TemplateType _desType;

        /// <summary>
        /// 富文本编辑框内容
        /// </summary>
        private FlowDocument _document = null;
        /// <summary>
        /// 样式
        /// </summary>
        private TextStyleModel _textStyle = null;
        /// <summary>
        /// 符号名称
        /// </summary>
        private string _imageName;
        /// <summary>
        /// 符号
        /// </summary>
        private ImageSource _imgSource;
        /// <summary>
        /// 默认的文本样式
        /// </summary>
        private TextStyleModel _textStyleDefault = null;

        [XmlElement]
        /// <summary>
        /// 模板类型
        /// </summary>
        public TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.TemplateType DesType
        {
            get
            {
                return _desType;
            }
            set
            {
                // No notification is raised, so bindings do not see a new DesType until something
                // else refreshes them.
                _desType = value;
            }
        }

        [XmlIgnore]
        /// <summary>
        /// 富文本编辑框信息
        /// </summary>
        public FlowDocument Document
        {
            get
            {
                // Each read overwrites the document's font size with the default's size. Because
                // the default is captured only once, a style assigned later with size 40 still
                // leaves the document at the first size, for example 28.
                if (_textStyleDefault != null)
                {
                    _document.FontSize = _textStyleDefault.FontSize;
                }
                return _document;
            }
            set
            {
                _document = value;
                Notify("Document");
            }
        }

        [XmlElement]
        /// <summary>
        /// 富文本编辑框信息
        /// </summary>
        public string DocumentString
        {
            get
            {
                // A XAML round-trip makes a copy, so the size override applies to the saved copy
                // and not to the live document.
                FlowDocument doc = XamlReader.Parse(XamlWriter.Save(_document)) as FlowDocument;
                if (_textStyleDefault != null)
                {
                    doc.FontSize = _textStyleDefault.FontSize;
                }
                return ImageContentViewModel.SaveFlowDocument(doc);
            }
            set
            {
                // An empty string, or one that fails to parse, keeps the current document; the
                // Document notification is raised either way.
                if (!string.IsNullOrEmpty(value))
                {
                    _document = Common.XamlContentReader.ParseFlowDocument(value) ?? _document;
                }
                Notify("Document");
            }
        }

        /// <summary>
        /// 样式
        /// </summary>
        [XmlElement]
        public TextStyleModel TextStyle
        {
            get { return _textStyle; }
            set
            {
                _textStyle = value;
                Notify("TextStyle");
                // Only the first non-null style becomes the default; later assignments leave the
                // default as it is.
                SaveDefaultStyle(ref _textStyleDefault, value);
            }
        }

        [XmlElement]
        /// <summary>
        /// 符号名称
        /// </summary>
        public string ImageName
        {
            get
            {
                return _imageName;
            }
            set
            {
                _imageName = value;
                // The name is used as a URI string for a new BitmapImage. Only ImgSource is
                // announced, not ImageName.
                _imgSource = new BitmapImage(new Uri(_imageName));
                Notify("ImgSource");
            }
        }

        /// <summary>
        /// 符号
        /// </summary>
        public ImageSource ImgSource
        {
            get
            {
                return _imgSource;
            }
        }

        /// <summary>
        /// 默认的文本样式
        /// </summary>
        [XmlIgnore]
        public TextStyleModel TextStyleDefault
        {
            get { return _textStyleDefault; }
            set
            {
                _textStyleDefault = value;
            }
        }

        /// <summary>
        /// 添加图片命令
        /// </summary>
        [XmlIgnore]
        public ICommand AddImageCommand { get; set; }

        /// <summary>
        /// gotfocus命令
        /// </summary>
        [XmlIgnore]
        public ICommand GotFocusCommand { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TemplateDescriptionViewModel()
        {
            // Fields are initialised before the command so the style and document exist first.
            InitField();
            AddImageCommand = new DelegateCommand<object>(AddImageCommandExecute);
        }

        #region//根据ppt数据，知识树分支提供

        /// <summary>
        /// 通知绑定
        /// </summary>
        public virtual void UpdateBinding()
        {
            // GotFocusCommand is an auto-property that raises nothing, so owners call this after
            // setting it.
            Notify("GotFocusCommand");
        }

        #endregion

        /// <summary>
        /// 初始化字段和设置
        /// </summary>
        private void InitField()
        {
            _desType = TeachingTemplateEnum.TemplateType.Text;
            // Going through the property captures the default snapshot with size 28 and the same
            // family.
            TextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Center,
                FontSize = 28,
                FontFamily = new FontFamily("微软雅黑"),
            };
            _document = new FlowDocument();
            Paragraph paragraph = new Paragraph();

            // The binding source is this object and the path is TextStyle.FontAlign. Assigning a
            // new TextStyle re-targets the binding, and two-way mode writes paragraph alignment
            // changes back into the style.
            System.Windows.Data.Binding bindAlignment = new System.Windows.Data.Binding("TextStyle.FontAlign");
            bindAlignment.Source = this;
            bindAlignment.Mode = System.Windows.Data.BindingMode.TwoWay;
            paragraph.SetBinding(Block.TextAlignmentProperty, bindAlignment);
            _document.Blocks.Add(paragraph);
        }

        /// <summary>
        /// 添加图片
        /// </summary>
        /// <param name="obj"></param>
        private void AddImageCommandExecute(object obj)
        {
            
        }

        /// <summary>
        /// 保存模板默认样式
        /// </summary>
        /// <param name="styleDefault">默认样式</param>
        /// <param name="value">样式</param>
        private void SaveDefaultStyle(ref TextStyleModel styleDefault, TextStyleModel value)
        {
            // Copies only the font size and family, and only when no default exists yet.
            if (styleDefault == null && value != null)
            {
                styleDefault = new TextStyleModel();
                styleDefault.FontSize = value.FontSize;
                styleDefault.FontFamily = value.FontFamily;
            }
        }
    }
}
