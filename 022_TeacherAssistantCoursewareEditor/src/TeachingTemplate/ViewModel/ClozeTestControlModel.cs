/*
 * Holds the content of one cloze option as a FlowDocument and exposes it to XML serialization as a
 * XAML string, along with the font settings used to display it. Only IsSelectAnswer and
 * ChoiceDocumentString are written as elements. The designer item, courseware reference and font
 * model are ignored, so after deserialization they come back from constructor defaults. The
 * document's font size is forced to DefaultFontSize both when it is read for display and when it
 * is saved, so the stored string and the on-screen text share one size.
 */
using System.Xml.Serialization;
using System.Windows.Documents;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    [XmlType("ClozeTestControlModel")]
    public class ClozeTestControlModel : ObservableObject
    {
        /// <summary>
        /// Font size applied by the ChoiceDocument getter, to the saved copy of the document, and
        /// to the default font model.
        /// </summary>
        private const int DefaultFontSize = 20;

        /// <summary>
        /// 控件文档
        /// </summary>
        FlowDocument _choiceDocument = new FlowDocument();
        /// <summary>
        /// 提示文档容器的相关变量
        /// </summary>
        FontModel _choiceModel = new FontModel();
        DesignerItem _curDesItem;

        /// <summary>
        /// 当前控件设计器
        /// </summary>
        [XmlIgnore]
        public DesignerItem CurDesItem
        {
            get { return _curDesItem; }
            set { _curDesItem = value; }
        }

        /// <summary>
        /// 是否选中答案
        /// </summary>
        bool _isSelectAnswer = false;
        [XmlElement]
        public bool IsSelectAnswer
        {
            get
            {
                return _isSelectAnswer;
            }
            set
            {
                _isSelectAnswer = value;
                Notify("IsSelectAnswer");
            }
        }

        [XmlElement]
        public string ChoiceDocumentString
        {
            set
            {
                // A null or empty string leaves the current document in place, and so does a parse
                // that returns null, so a blank or unparseable value never clears existing
                // content.
                if (!string.IsNullOrEmpty(value))
                {
                    this._choiceDocument = Common.XamlContentReader.ParseFlowDocument(value) ?? this._choiceDocument;
                }
                Notify("TitleDocument");
            }

            get
            {
                // Round-tripping through XamlWriter and XamlReader yields a separate copy, so
                // setting its font size here does not change the live document bound to the
                // editor.
                FlowDocument fd = XamlReader.Parse(XamlWriter.Save(_choiceDocument)) as FlowDocument;
                fd.FontSize = DefaultFontSize;
                Notify("Text");
                return ImageContentViewModel.SaveFlowDocument(fd);
            }
        }

        [XmlIgnore]
        public string Text
        {
            get
            {
                TextRange range = new TextRange(_choiceDocument.ContentStart, _choiceDocument.ContentEnd);
                return RichTextBoxUtils.ReplaceFirstStr(range.Text, "\r\n");
            }
        }

        [XmlIgnore]
        public FlowDocument ChoiceDocument
        {
            get
            {
                // Each read resets the font size to 20, so a document assigned with another size
                // is shown at the default.
                _choiceDocument.FontSize = DefaultFontSize;
                return _choiceDocument;
            }
            set
            {
                this._choiceDocument = value;
                Notify("ChoiceDocument");
            }
        }

        [XmlIgnore]
        public FontModel ChoiceModel
        {
            get
            {
                return _choiceModel;
            }
            set
            {
                this._choiceModel = value;
                Notify("ChoiceModel");
            }
        }

        PageManager.Courseware _course;
        [XmlIgnore]
        public PageManager.Courseware Course
        {
            get { return _course; }
            set { _course = value; }
        }

        public ClozeTestControlModel()
        {
            // Assigning through the property replaces the field's initial FontModel and raises a
            // ChoiceModel change notification.
            ChoiceModel = new FontModel()
            {
                FontSize = DefaultFontSize,
                FontFamily = new System.Windows.Media.FontFamily("微软雅黑"),
                TextVerticalAlignment = VerticalAlignment.Center,
                FontAlign = TextAlignment.Left
            };
        }
    }
}
