/*
 * Reads the result of publishing a courseware. Init takes the code attribute of the first head
 * element and turns it into a display message in Code and a success flag in IsOk.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class PublishMyCoursewareInfoXmlModel : ModelBase
    {
        public PublishMyCoursewareInfoXmlModel()
        {
            NameSpace = "netbk/releaseCourseware";
            IsOk = false;
        }

        public string Code { get; set; }
        public bool IsOk { get; set; }
        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            var headElement = doc.Descendants(XName.Get("head"));
            // Requires a head element that carries a code attribute; without either, this line
            // throws a NullReferenceException.
            string rescode = headElement.FirstOrDefault().Attribute(XName.Get("code")).Value;
            switch (rescode)
            {
                // Only "000000" counts as success. Every other code, listed or not, produces the
                // same failure text and leaves IsOk unchanged.
                case "000000":
                    Code = "分享成功";
                    IsOk = true;
                    break;
                case "999904":
                    Code = "分享失败";
                    break;
                case "999905":
                    Code = "分享失败";
                    break;
                case "999906":
                    Code = "分享失败";
                    break;
                case "999907":
                    Code = "分享失败";
                    break;
                default:
                    Code = "分享失败";
                    break;
            }
        }
    }
}
