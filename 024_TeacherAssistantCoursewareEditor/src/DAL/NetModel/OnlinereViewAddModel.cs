/*
 * Reads code and message from the result root of the reply to adding a review. If the root has
 * another name, both stay null and Init does nothing else.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class OnlinereViewAddModel : ModelBase
    {
        public OnlinereViewAddModel()
        {
            NameSpace = "netbk/onlinereviewadd";
        }

        public string Code { get; private set; }
        public string Message { get; private set; }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            XElement ele = doc.Element("result");
            if (ele != null)
            {
                Code = GetElementValue(ele, "code");
                Message = GetElementValue(ele, "message");
            }
        }
    }
}
