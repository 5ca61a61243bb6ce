/*
 * Reads the XML reply to a "netbk/messageOperate" request and reports, through Succ, whether the
 * head element's code attribute equals "000000". Nothing else in the reply is read.
 */
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    using System.Linq;
    using System.Xml.Linq;

    internal class MessageOperateXmlModel : ModelBase
    {
        private bool succ;

        public MessageOperateXmlModel()
        {
            base.NameSpace = "netbk/messageOperate";
        }

        public override void Init(string text)
        {
            XDocument xdoc = XDocument.Parse(text);
            // First throws when there is no head element. A missing code attribute gives null,
            // which sets Succ false.
            string retCode = base.GetAttributeValue(xdoc.Descendants(XName.Get("head")).First<XElement>(), XName.Get("code"));
            this.succ = retCode == "000000";
        }

        public bool Succ
        {
            get
            {
                return this.succ;
            }
        }
    }
}
