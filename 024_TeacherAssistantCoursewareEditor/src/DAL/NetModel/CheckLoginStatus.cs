/*
 * Reads the netbk/checkLoginStatus response from the root element. The code value goes to Result
 * and guid goes to Guid. When a systemTime value is present, it is parsed into SystemTime.
 */
using System;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class CheckLoginStatus : ModelBase
    {
        public CheckLoginStatus()
        {
            NameSpace = "netbk/checkLoginStatus";
        }

        /// <summary>
        /// 调用登录接口的返回结果
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Guid
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// 系统当前时间
        /// </summary>
        public DateTime SystemTime { get; set; }

        public override void Init(string result)
        {
            XDocument xdoc = XDocument.Parse(result);
            XElement xmlRoot = xdoc.Element("root");

            Result = GetElementValue(xmlRoot, "code");
            Guid = GetElementValue(xmlRoot, "guid");
            // Without systemTime, SystemTime keeps its previous value; text that cannot be parsed
            // makes DateTime.Parse throw FormatException.
            if (GetElementValue(xmlRoot, "systemTime") != null)
            {
                SystemTime = DateTime.Parse(GetElementValue(xmlRoot, "systemTime"));
            }
        }
    }
}
