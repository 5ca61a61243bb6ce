/*
 * Adds a timeline node's text to the image-content base: a FlowDocument exposed to XML as a XAML
 * string, a node style, and a default snapshot of that style. InitField assigns the node style
 * through its property, which captures size 20 and its family as the default. It also creates a
 * document whose paragraph is bound to NodeTextStyle. That default size is forced onto the
 * document on every read and on serialization. ClearData moves content between template types and
 * always clears the media names before storing the new type.
 */
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using System.Windows.Documents;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    /// <summary>
    /// 时间轴
    /// </summary>
    [XmlType("TimeAxisContentViewModel")]
    public class TimeAxisContentViewModel : ImageContentViewModel
    {
        /// <summary>
        /// 富文本信息
        /// </summary>
        private FlowDocument _nodeDocument = null;
        /// <summary>
        /// 样式
        /// </summary>
        private TextStyleModel _nodeTextStyle = null;
        /// <summary>
        /// 默认的节点文本样式
        /// </summary>
        private TextStyleModel _nodeTextStyleDefault = null;


        [XmlIgnore]
        /// <summary>
        /// 富文本信息
        /// </summary>
        public FlowDocument NodeDocument
        {
            get
            {
                // Each read overwrites the document's size with the default's size, which is
                // captured only once. A node style assigned later with a different size therefore
                // does not change the document here.
                if (_nodeTextStyleDefault!=null)
                {
                    _nodeDocument.FontSize = _nodeTextStyleDefault.FontSize;
                }
                return _nodeDocument;
            }
            set
            {
                _nodeDocument = value;
                Notify("NodeDocument");
            }
        }

        [XmlElement]
        /// <summary>
        /// 富文本信息
        /// </summary>
        public string NodeDocumentString
        {
            get
            {
                // A XAML round-trip makes a copy, so the size override goes into the saved string
                // and not into the live document.
                FlowDocument doc = XamlReader.Parse(XamlWriter.Save(_nodeDocument)) as FlowDocument;
                if (_nodeTextStyleDefault != null)
                {
                    doc.FontSize = _nodeTextStyleDefault.FontSize;
                }
                return SaveFlowDocument(doc);
            }
            set
            {
                // An empty string, or one that fails to parse, keeps the current document; the
                // NodeDocument notification is raised either way.
                if (!string.IsNullOrEmpty(value))
                {
                    _nodeDocument = Common.XamlContentReader.ParseFlowDocument(value) ?? _nodeDocument;
                }
                Notify("NodeDocument");
            }
        }

        /// <summary>
        /// 样式
        /// </summary>
        [XmlElement]
        public TextStyleModel NodeTextStyle
        {
            get { return _nodeTextStyle; }
            set
            {
                _nodeTextStyle = value;
                Notify("NodeTextStyle");
                // Only the first non-null style becomes the default; later styles leave it as it
                // is.
                SaveDefaultStyle(ref _nodeTextStyleDefault, value);
            }
        }

        /// <summary>
        /// 节点文本的默认样式
        /// </summary>
        [XmlIgnore]
        public TextStyleModel NodeTextStyleDefault
        {
            get { return _nodeTextStyleDefault; }
            set
            {
                _nodeTextStyleDefault = value;
            }
        }

        /// <summary>
        /// 实例化
        /// </summary>
        public TimeAxisContentViewModel()
        {
        }

        /// <summary>
        /// 根据模板设置类型，去除设置正文|消除图片播放音频
        /// </summary>
        /// <param name="type"></param>
        public override void ClearData(TeachingTemplateEnum.TemplateType type)
        {
            // Old Text to Image clears all content, and Text to TextImage clears only the image
            // name. Image to Text clears all content, and Image to TextImage clears the text.
            // TextImage to Image clears the text, and TextImage to Text clears the image name.
            // Unlike the knowledge tree, no show flags are changed.
            if (TempType == TeachingTemplateEnum.TemplateType.Text)
            {
                if (type == TeachingTemplateEnum.TemplateType.Image)
                {
                    ClearContent();
                }
                else if (type == TeachingTemplateEnum.TemplateType.TextImage)
                {
                    ContentImageName = "";
                }
            }
            else if (TempType == TeachingTemplateEnum.TemplateType.Image)
            {
                if (type == TeachingTemplateEnum.TemplateType.Text)
                {
                    ClearContent();
                }
                else if (type == TeachingTemplateEnum.TemplateType.TextImage)
                {
                    ClearContentText();
                }
            }
            else if (TempType == TeachingTemplateEnum.TemplateType.TextImage)
            {
                if (type == TeachingTemplateEnum.TemplateType.Image)
                {
                    ClearContentText();
                }
                else if (type == TeachingTemplateEnum.TemplateType.Text)
                {
                    ContentImageName = "";
                }
            }
            ContentVideoName = "";
            ContentAudioName = "";
            // TempType is updated last because the branches above compare against the old type.
            TempType = type;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void InitField()
        {
            // Base fields are set up first, and then the node style and document.
            base.InitField();
            // Assigned through the property so the default snapshot takes this style's size of 20
            // and its family.
            NodeTextStyle = new TextStyleModel()
            {
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Center,
                FontFamily = new FontFamily("微软雅黑"),
                FontSize = 20
            };
            _nodeDocument = new FlowDocument();
            // The paragraph is bound by the path "NodeTextStyle", so a replaced style object is
            // followed.
            _nodeDocument.Blocks.Add(InitParagraphBinding("NodeTextStyle", ""));
        }
    }
}
