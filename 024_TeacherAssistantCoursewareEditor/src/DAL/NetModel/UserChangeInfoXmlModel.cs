/*
 * Reads the code and message children of the first result element of the response into RequestCode
 * and RequestMsg.
 */
using System.Linq;
using System.Xml.Linq;
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class UserChangeInfoXmlModel : ModelBase
    {

        #region [ Private Fields ]


        private string _requestCode;

        public string RequestCode
        {
            get { return _requestCode; }
            set { _requestCode = value; }
        }


        private string _requestMsg;

        public string RequestMsg
        {
            get { return _requestMsg; }
            set { _requestMsg = value; }
        }
        #endregion

        public UserChangeInfoXmlModel()
        {
            NameSpace = "netbk/userinfoupdate";
        }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            var bodys = doc.Descendants(XName.Get("result"));
            // Both lines need a result element with code and message children. If any of these is
            // missing, the chained access throws NullReferenceException.
            RequestCode = bodys.FirstOrDefault().Element(XName.Get("code")).Value;
            RequestMsg = bodys.FirstOrDefault().Element(XName.Get("message")).Value;
        }
    }
}
