/*
 * Turns teaching-template models into XML and back with XmlSerializer. Serializing writes indented
 * UTF-8 XML without namespace declarations. It then parses the text again and reorders every
 * element's child elements and attributes by local name, so the output follows names rather than
 * member order. Both directions log any exception and return null instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Linq;

using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    public class TeachingTemplateSerializeHelper
    {
        #region

        /// <summary>
        /// 使用XmlSerializer序列化数据对象为Xml
        /// </summary>
        /// <param name="aniEntity">实体对象</param>
        /// <param name="aniType">实体类型</param>
        /// <returns>序列化后的xml</returns>
        public static string SerializeDataContractToXml(object aniEntity, Type aniType)
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    var settings = new XmlWriterSettings();

                    settings.Encoding = Encoding.UTF8;
                    settings.Indent = true;
                    var writer = XmlWriter.Create(ms, settings);


                    var s = new XmlSerializerNamespaces();
                    // Mapping an empty prefix to an empty namespace stops XmlSerializer from
                    // writing its default xsi and xsd declarations on the root element.
                    s.Add(string.Empty, string.Empty);

                    var serializer = new XmlSerializer(aniType);
                    serializer.Serialize(writer, aniEntity, s);

                    ms.Seek(0, SeekOrigin.Begin);
                    using (var xmlReader = new StreamReader(ms))
                    {
                        string xmlStr = xmlReader.ReadToEnd();

                        XDocument xDoc = XDocument.Parse(xmlStr);

                        // XDocument keeps the XML declaration outside its node list, so the first
                        // node here is the root element.
                        XElementOrderByName((XElement)xDoc.FirstNode);

                        // XDocument.ToString leaves out the XML declaration, so the returned
                        // string starts at the root element.
                        xmlStr = xDoc.ToString();

                        xmlReader.Close(); ms.Close();

                        return xmlStr;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("SerializeDataContractToXml 教学模板序列化失败" + aniType.ToString(), ex);
                return null;
            }
        }

        /// <summary>
        /// Sorts depth-first, children before their parent.
        /// &lt;Model&gt;&lt;Options/&gt;&lt;DisplayMode&gt;Text&lt;/DisplayMode&gt;&lt;/Model&gt;
        /// becomes DisplayMode followed by Options.
        /// </summary>
        private static void XElementOrderByName(XElement xe)
        {
            int i = 0;

            foreach (var xn in xe.Elements())
            {
                XElementOrderByName(xn);
                i++;
            }

            // Elements without child elements return unchanged, which keeps text values such as
            // <Id>3</Id>.
            if (i == 0)
                return;

            var sortedElements = xe.Elements().OrderBy(x => x.Name.LocalName).ToList();
            var sortedAttributes = xe.Attributes().OrderBy(x => x.Name.LocalName).ToList();
            // RemoveAll deletes attributes and all child nodes, including text nodes placed among
            // child elements. Only the sorted elements and attributes are added back.
            xe.RemoveAll();
            foreach (var xn in sortedElements)
            {
                xe.Add(xn);
            }
            foreach (XAttribute attr in sortedAttributes)
            {
                xe.SetAttributeValue(attr.Name, attr.Value);
            }

        }
        /// <summary>
        /// 从Xml反序列化得到实体对象
        /// </summary>
        /// <param name="xml">xml字符串</param>
        /// <param name="type">实体类型</param>
        /// <returns>反序列化得到的实体对象</returns>
        public static object DeserializeDataContractFromXml(string xml, Type type)
        {
            try
            {
                // A null xml makes GetBytes throw; the catch below logs it and returns null.
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    var reader = XmlReader.Create(ms);
                    var serializer = new XmlSerializer(type);

                    var result = serializer.Deserialize(reader);

                    reader.Close(); ms.Close();

                    return result;
                }
            }
            catch (Exception ex)
            {
                Log.Error("DeserializeDataContractFromXml 教学模板反序列化失败", ex);
                return null;
            }
        }
        #endregion
    }
}
