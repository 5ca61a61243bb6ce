/*
 * Reads the customer-service reply: the code and url elements directly under the top-level element
 * named root, stored as Result and ServiceAddress.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class CustomerServiceAddress : ModelBase
    {
        public CustomerServiceAddress()
        {
            NameSpace = "netbk/customerServiceAddress";
        }

        public string ServiceAddress { get; set; }

        public string Result { get; set; }

        public override void Init(string result)
        {
            var doc = XDocument.Parse(result);
            // Element matches only a top-level element literally named root.
            var root = doc.Element("root");
            Result = GetElementValue(root, "code");
            ServiceAddress = GetElementValue(root, "url");
        }
    }
}
