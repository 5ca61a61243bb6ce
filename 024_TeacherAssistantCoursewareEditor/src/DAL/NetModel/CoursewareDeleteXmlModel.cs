/*
 * Reads the code attribute from the first head element of the netbk/deletemycourseware response
 * and turns it into a message in Code. IsOk is set to true whenever parsing reaches the switch,
 * even for code "000001", so only Code tells the outcomes apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 课件删除
    /// </summary>
    internal class  CoursewareDeleteXmlModel: ModelBase
    {
        public CoursewareDeleteXmlModel()
        {
            NameSpace = "netbk/deletemycourseware";
        }
        public bool IsOk { get; set; }
        public string Code { get; set; }

        public override void Init(string result)
        {
            IsOk = true;
            XDocument xdoc = XDocument.Parse(result);
            IEnumerable<XElement> headers = xdoc.Descendants(XName.Get("head"));
            // If there is no head element or no code attribute, this line throws
            // NullReferenceException.
            string codeStr = headers.FirstOrDefault().Attribute(XName.Get("code")).Value;
            switch (codeStr)
            {
                case "000000":
                    Code = "删除成功";
                    break;
                case "000001":
                    Code = "不存在该id的课件信息";
                    break;
                default:
                    Code = "";
                    break;
            }
        }
    }
}
