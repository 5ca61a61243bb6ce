/*
 * Parses the reply to the client-download log request and turns its code into a status text.
 */
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class DownloadClientCountsXmlModel : ModelBase
    {
        public DownloadClientCountsXmlModel()
        {
            NameSpace = "netbk/addClientDownloadLog";
        }

        public bool IsOk { get; set; }

        public string Code { get; set; }


        public override void Init(string result)
        {
            var doc = XDocument.Parse(result);
            var root = doc.Descendants(XName.Get("root"));
            // Takes the first root element anywhere in the document; code 000000 maps to the
            // update-succeeded text, 000001 to the update-failed text, anything else to an empty
            // string.
            string code = root.FirstOrDefault().Element(XName.Get("code")).Value;
            switch (code)
            {
                case "000000":
                    Code = "更新成功";
                    break;
                case "000001":
                    Code = "更新失败";
                    break;
                default:
                    Code = "";
                    break;
            }

            // Set once parsing and mapping finish, whatever the code was.
            IsOk = true;
        }
    }
}
