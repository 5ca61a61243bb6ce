/*
 * Keeps the code child of the response's first result element in RequestCode; the constructor only
 * sets NameSpace.
 */
using System.Linq;
using System.Xml.Linq;
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class UserChangePasswordXmlModel : ModelBase
    {
        #region [ Private Fields ]


        private string _requestCode;

        public string RequestCode
        {
            get { return _requestCode; }
            set { _requestCode = value; }
        }

        #endregion
        public UserChangePasswordXmlModel()
        {
            NameSpace = "netbk/setPassword";
        }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            var bodys = doc.Descendants(XName.Get("result"));
            // With no result element or no code child, the chained access throws
            // NullReferenceException instead of leaving RequestCode null.
            RequestCode = bodys.FirstOrDefault().Element(XName.Get("code")).Value;
        }
    }
}
