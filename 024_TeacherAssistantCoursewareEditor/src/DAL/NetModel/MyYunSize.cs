/*
 * Parses a storage-usage reply. Init reads the totalsize and used elements under the root element
 * and stores each raw text twice, once in the Value properties and once in TotalSize and Used.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class MyYunSize : ModelBase
    {
        public MyYunSize()
        {
            NameSpace = "netbk/myYun";
        }

        public string TotalSize { get; set; }
        public string Used { get; set; }
        public string TotalSizeValue { get; set; }
        public string UsedValue { get; set; }


        public override void Init(string result)
        {
            XDocument xDoc = XDocument.Parse(result);
            // XDocument.Element returns the root only if it is named root; otherwise body is null.
            XElement body = xDoc.Element("root");

            TotalSizeValue = GetElementValue(body, "totalsize");
            UsedValue = GetElementValue(body, "used");

            TotalSize = GetElementValue(body, "totalsize");
            Used = GetElementValue(body, "used");
        }
    }
}
