/*
 * Parses the help-center reply into its code, help-center address and password-recovery address.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class HelpCenterAddress : ModelBase
    {
        public HelpCenterAddress()
        {
            NameSpace = "netbk/helpCenter";
        }

        public string ServiceAddress { get; set; }

        public string FindPasswordAddress { get; set; }

        public string Result { get; set; }

        public override void Init(string result)
        {
            // XElement.Parse returns the document element whatever its name, so the three values
            // are read from its direct children.
            var root = XElement.Parse(result);
            Result = GetElementValue(root, "code");
            ServiceAddress = GetElementValue(root, "helpcenter");
            FindPasswordAddress = GetElementValue(root, "findpassword");
        }
    }
}
