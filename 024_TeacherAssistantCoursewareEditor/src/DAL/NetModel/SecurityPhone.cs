/*
 * Parses a security phone reply by reading the code and message elements directly under the root
 * element named result into Result and Message.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class SecurityPhone : ModelBase
    {
        public SecurityPhone()
        {
            NameSpace = "netbk/securityphone";
        }

        public string Result { get; set; }
        public string Message { get; set; }
        public override void Init(string result)
        {
            XDocument xDoc = XDocument.Parse(result);

            // XDocument.Element returns the root only when it is named result.
            XElement body = xDoc.Element("result");
            Result = GetElementValue(body, "code");
            Message = GetElementValue(body, "message");
        }
    }
}
