/*
 * Adds a node text to the image-content base: a FlowDocument exposed to XML as a XAML string, and
 * a node text style. The overridden InitField creates a centered default style and an empty
 * document whose paragraph is bound to NodeTextStyle. ClearData moves the content from the current
 * template type to a new one, clearing parts according to the old and new type, then clears the
 * video and audio names and stores the new type. HidTextCommand clears the text on a text-only
 * template and hides it otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    /// <summary>
    /// 知识树
    /// </summary>
    [XmlType("KnowledgeTreeContentViewModel")]
    public class KnowledgeTreeContentViewModel : ImageContentViewModel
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
        /// Not serialized directly; NodeDocumentString carries the same content to XML.
        /// </summary>
        [XmlIgnore]
        /// <summary>
        /// 富文本信息
        /// </summary>
        public FlowDocument NodeDocument
        {
            get
            {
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
                // The live document is written out as XAML each time this is read, so the saved
                // text reflects its current state.
                return XamlWriter.Save(_nodeDocument);
            }
            set
            {
                // An empty string, or one that fails to parse into a document, keeps the current
                // document. The notification uses the NodeDocument name so that bindings to the
                // document refresh either way.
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
            }
        }

        /// <summary>
        /// 知识树模板全屏命令
        /// </summary>
        [XmlIgnore]
        public ICommand HidTextCommand { get; set; }
        /// <summary>
        /// 知识树模板全屏具体操作
        /// </summary>
        private void HidTextCommandDo(object obj)
        {
            // A text-only template loses its text content; every other type only hides the text.
            if (TempType == TeachingTemplateEnum.TemplateType.Text)
            {
                ClearContentText();
            }
            else
            {
                ShowText = false;
            }
        }

        /// <summary>
        /// 实例化
        /// </summary>
        public KnowledgeTreeContentViewModel()
        {
            HidTextCommand = new DelegateCommand<object>(HidTextCommandDo);
        }

        /// <summary>
        /// 根据模板设置类型，去除设置正文|消除图片播放音频
        /// </summary>
        /// <param name="type"></param>
        public override void ClearData(TeachingTemplateEnum.TemplateType type)
        {
            // Old Text to Image clears all content. Text to TextImage clears the image name and
            // hides audio, video, text and image. Image to Text clears all content, and Image to
            // TextImage clears only the text. TextImage to Image clears the text, and TextImage to
            // Text clears the image name and shows the text. Any other pair, including the same
            // type, only gets the media clearing below.
            if (TempType == TeachingTemplateEnum.TemplateType.Text)
            {
                if (type == TeachingTemplateEnum.TemplateType.Image)
                {
                    ClearContent();
                }
                else if (type == TeachingTemplateEnum.TemplateType.TextImage)
                {
                    ContentImageName = "";
                    ShowAudio = false;
                    ShowVideo = false;
                    ShowText = false;
                    ShowImage = false;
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
                    ShowText = true;
                }
            }
            ContentVideoName = "";
            ContentAudioName = "";
            // TempType is updated last because every branch above compares against the old type.
            TempType = type;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void InitField()
        {
            // Base fields are set up first, and then this type's own fields.
            base.InitField();
            // The field is set directly, so no change notification is raised during setup.
            _nodeTextStyle = new TextStyleModel() 
            { 
                TextVerticalAlignment=VerticalAlignment.Center, 
                FontAlign=TextAlignment.Center, 
                FontFamily=new FontFamily("微软雅黑"),
                FontSize = 20
            };
            _nodeDocument = new FlowDocument();
            // The paragraph is bound by the path "NodeTextStyle", so replacing the style object
            // through the property is picked up.
            _nodeDocument.Blocks.Add(InitParagraphBinding("NodeTextStyle", ""));
        }
    }
}
