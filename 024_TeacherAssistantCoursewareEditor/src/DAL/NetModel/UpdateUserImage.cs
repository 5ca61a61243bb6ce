/*
 * Reads the code child of the response's result element into Result. The document root itself must
 * be named result, because Element looks only at the document's direct child.
 */
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 更改头像Api
    /// </summary>
    public class UpdateUserImage : ModelBase
    {
        public UpdateUserImage()
        {
            NameSpace = "netbk/updateUserImage";
        }

        public string Result { get; set; }
        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            XElement xe = doc.Element(XName.Get("result"));
            Result = GetElementValue(xe, "code");
        }
    }
}
