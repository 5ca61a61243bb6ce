/*
 * Reads the code attribute from the first head element of the netbk/updatemycourseware response.
 * That code is turned into a message in Code. IsOk becomes false only for code "000001".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class CoursewareChangeMenuXmlModel: ModelBase
    {
        public CoursewareChangeMenuXmlModel()
        {
            NameSpace = "netbk/updatemycourseware";
        }
        public string Code { get; set; }
        public bool IsOk { get; set; }
        public override void Init(string result)
        {
            // IsOk is reset to true at the start, so any code other than "000001", including
            // unknown codes, counts as success.
            IsOk = true;
            XDocument xdoc = XDocument.Parse(result);
            IEnumerable<XElement> headers = xdoc.Descendants(XName.Get("head"));
            // If there is no head element or no code attribute, this line throws
            // NullReferenceException.
            string codeStr = headers.FirstOrDefault().Attribute(XName.Get("code")).Value;
            switch (codeStr)
            {
                case "000000":
                    Code = "移至成功";
                    break;
                case "000001":
                    Code = "不存在该id的课件信息";
                    IsOk = false;
                    break;
                default:
                    Code = "";
                    break;
            }
        }

    }
}
