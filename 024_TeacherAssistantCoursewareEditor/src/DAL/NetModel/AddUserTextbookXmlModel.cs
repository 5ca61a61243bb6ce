/*
 * Parses the netbk/addUserTextbook response into Code and Message, which are read-only. Code comes
 * from the code attribute of the root result element, and Message from its message child.
 */
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class AddUserTextbookXmlModel : ModelBase
    {
        private string code;
        private string message;

        public string Code
        {
            get { return code; }
        }

        public string Message
        {
            get { return message; }
        }

        public AddUserTextbookXmlModel()
        {
            NameSpace = "netbk/addUserTextbook";
        }


        public override void Init(string result)
        {
            XDocument xdoc = XDocument.Parse(result);
            XElement xeResult = xdoc.Element("result");

            // When the root element is not named result, both values keep their earlier contents,
            // which are null on a fresh instance.
            if (xeResult != null)
            {
                code = GetAttributeValue(xeResult, "code");
                message = GetElementValue(xeResult, "message");
            }
        }
    }
}
