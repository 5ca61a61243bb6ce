/*
 * Parses the user-feedback reply, keeping the code element under the top-level root element as
 * Result.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class Feedback : ModelBase
    {
        public Feedback()
        {
            NameSpace = "netbk/userFeedback";
        }

        public string Result { get; set; }

        public override void Init(string result)
        {
            var doc = XDocument.Parse(result);
            var root = doc.Element("root");
            Result = GetElementValue(root, "code");
        }
    }
}
