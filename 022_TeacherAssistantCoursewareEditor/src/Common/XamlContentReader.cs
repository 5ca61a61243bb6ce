using System;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Common
{
    /// <summary>
    /// 读取课件中保存的XAML（流文档，以及旧格式的字体、样式、对齐、边距等值）：
    /// 只允许编辑器写出的元素类型与命名空间，属性值中除{x:Null}外不允许标记扩展；不符合时返回null
    /// </summary>
    public static class XamlContentReader
    {
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] AllowedPresentationTypes = new string[] {
            "FlowDocument", "Section", "Paragraph", "List", "ListItem", "Table", "TableColumn", "TableRowGroup", "TableRow", "TableCell",
            "BlockUIContainer", "InlineUIContainer", "Figure", "Floater", "Run", "Span", "Bold", "Italic", "Underline", "Hyperlink", "LineBreak",
            "Image", "BitmapImage", "SolidColorBrush", "LinearGradientBrush", "RadialGradientBrush", "GradientStop", "GradientStopCollection",
            "TextDecoration", "TextDecorationCollection", "Pen", "DashStyle", "DoubleCollection", "Typography", "Thickness", "HorizontalAlignment", "Grid"
        };

        /// <summary>
        /// XamlWriter以clr-namespace写出的编辑器类型：字体、样式模型，题目文档，连词成句的分隔符及其字体
        /// </summary>
        private static readonly Type[] AllowedModelTypes = new Type[] {
            typeof(FontModel), typeof(StylesItemModel), typeof(MyFlowDocument), typeof(SepControl), typeof(FontStyleAttribute)
        };

        public static FlowDocument ParseFlowDocument(string xaml)
        {
            return Load(xaml) as FlowDocument;
        }

        public static object Load(string xaml)
        {
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xaml), settings))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        string typeName = reader.LocalName.Split('.')[0];
                        if (reader.NamespaceURI == PresentationNamespace ? Array.IndexOf(AllowedPresentationTypes, typeName) < 0
                            : !AllowedModelTypes.Any(t => t.Name == typeName && ClrNamespace(t) == reader.NamespaceURI))
                        {
                            return null;
                        }
                        while (reader.MoveToNextAttribute())
                        {
                            string ns = reader.NamespaceURI;
                            string value = reader.Value.TrimStart();
                            if (ns == "http://www.w3.org/2000/xmlns/")
                            {
                                if (value != PresentationNamespace && value != XamlNamespace && !AllowedModelTypes.Any(t => ClrNamespace(t) == value))
                                {
                                    return null;
                                }
                                continue;
                            }
                            if ((ns.Length != 0 && ns != "http://www.w3.org/XML/1998/namespace") || (value.StartsWith("{") && !value.StartsWith("{}")
                                && !(value == "{x:Null}" && reader.LookupNamespace("x") == XamlNamespace)))
                            {
                                return null;
                            }
                        }
                        reader.MoveToElement();
                    }
                }
            }
            catch (XmlException)
            {
                return null;
            }
            return XamlReader.Parse(xaml);
        }

        private static string ClrNamespace(Type type)
        {
            return "clr-namespace:" + type.Namespace + ";assembly=" + type.Assembly.GetName().Name;
        }
    }
}
