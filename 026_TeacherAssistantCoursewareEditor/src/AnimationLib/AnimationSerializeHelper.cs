/*
 * Converts animation objects to and from XML strings with XmlSerializer, using UTF-8 in memory
 * streams in both directions. The type passed or inferred must match the one used for writing,
 * because the serializer maps the root element and members by that type. Malformed or mismatched
 * XML makes Deserialize throw an InvalidOperationException.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib
{
    public class AnimationSerializeHelper
    {
        /// <summary>
        /// 将动画实体对象序列化XML的方法.
        /// </summary>
        /// <param name="aniEntity">实体对象</param>
        /// <returns>XML字符串</returns>
        public static string SerializeDataContractToXml(object aniEntity, System.Type aniType)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                // Indented output, so the returned string spans several lines.
                settings.Indent = true;
                XmlWriter writer = XmlWriter.Create(memoryStream, settings);

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // An empty prefix-to-namespace pair keeps the serializer from adding its default
                // xsi and xsd declarations to the root element.
                ns.Add(string.Empty, string.Empty);

                XmlSerializer xmlSerializer = new XmlSerializer(aniType);
                xmlSerializer.Serialize(writer, aniEntity, ns);

                // The stream is rewound so the reader starts at the first written byte.
                memoryStream.Seek(0, SeekOrigin.Begin);

                using (StreamReader streamReader = new StreamReader(memoryStream))
                {
                    string xml = streamReader.ReadToEnd();
                    streamReader.Close();
                    memoryStream.Close();

                    return xml;
                }
            }
        }

        /// <summary>
        /// 将动画xml实体序列化为实体对象的方法.
        /// </summary>
        /// <typeparam name="T">动画实体类型</typeparam>
        /// <param name="xml">动画XML字符串</param>
        /// <returns>动画实体类</returns>
        public static T DeserializeDataContractFromXml<T>(string xml)
            where T : AnimationBase
        {
            // The string is turned back into UTF-8 bytes, the same encoding the serializer writes
            // and declares.
            using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                XmlReader reader = XmlReader.Create(memoryStream);
                XmlSerializer xmlserializer = new XmlSerializer(typeof(T));
                // The generic form limits T to AnimationBase types and returns the result already
                // typed.
                T xmlentities = xmlserializer.Deserialize(reader) as T;
                reader.Close();
                memoryStream.Close();
                return xmlentities;
            }
        }

        /// <summary>
        /// 将动画xml实体序列化为实体对象的方法.
        /// </summary>
        /// <param name="xml">动画XML字符串</param>
        /// <param name="type">动画实体类型</param>
        /// <returns>动画实体类</returns>
        public static object DeserializeDataContractFromXml(string xml, System.Type type)
        {
            using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                XmlReader reader = XmlReader.Create(memoryStream);
                XmlSerializer xmlserializer = new XmlSerializer(type);
                // Returns object, so callers cast the result to the type they passed in.
                object xmlentities = xmlserializer.Deserialize(reader);
                reader.Close();
                memoryStream.Close();
                return xmlentities;
            }
        }
    }
}
