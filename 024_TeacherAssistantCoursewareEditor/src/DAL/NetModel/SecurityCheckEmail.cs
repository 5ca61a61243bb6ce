/*
 * Parses a security e-mail check reply. Code and message come from directly under a root element
 * named result, and the e-mail address comes from body/userinfo when a body element exists.
 */
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class SecurityCheckEmail : ModelBase
    {
        public SecurityCheckEmail()
        {
            NameSpace = "netbk/securitycheckemail";
        }


        public string Result { get; set; }
        public string Message { get; set; }
        public string Email { get; set; }

        public override void Init(string result)
        {
            XDocument xDoc = XDocument.Parse(result);

            XElement head = xDoc.Element("result");
            Result = GetElementValue(head, "code");
            Message = GetElementValue(head, "message");

            XElement body = xDoc.Descendants(XName.Get("body")).FirstOrDefault();
            // Without a body element, Email is not assigned and keeps its previous value.
            if (body != null)
            {
                XElement userinfo = body.Element("userinfo");
                Email = GetElementValue(userinfo, "email");
            }
        }
    }
}
