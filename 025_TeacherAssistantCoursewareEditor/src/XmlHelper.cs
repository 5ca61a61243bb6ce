using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// XML text to and from objects (XmlSerializer).
    /// </summary>
    public static class XmlHelper
    {
        public static string Serialize(object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T DeSerialize<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(XmlReader.Create(reader));
            }
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}
