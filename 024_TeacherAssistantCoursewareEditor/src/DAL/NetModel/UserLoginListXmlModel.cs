/*
 * Turns a paged XML list of access-log entries into UserLoginInfoModel rows with running numbers.
 * Init saves the raw count, currentpage and pagesize text from the root, which the int properties
 * parse on every read. It then builds one row per buy element under each body.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class UserLoginListXmlModel : ModelBase
    {
        string cntInStr, curPage, pageSize;
        private List<Model.NetAPIModel.UserLoginInfoModel> _userLoginInfoModels = new List<Model.NetAPIModel.UserLoginInfoModel>();

        public UserLoginListXmlModel()
        {
            NameSpace = "netbk/useraccesslogs";
        }

        public List<Model.NetAPIModel.UserLoginInfoModel> UserLoginInfoModels
        {
            get { return _userLoginInfoModels; }
            set { _userLoginInfoModels = value; }
        }

        /// <summary>
        /// Returns 0 for null or non-numeric text. With CurrentPage and PageSize both 0, the
        /// numbering formula gives (0-1)*0+i, so rows are numbered 1, 2, 3.
        /// </summary>
        private int GetElementInt(string v)
        {
            int UIntValue = 0;
            var re = int.TryParse(v, out UIntValue);
            if (re)
            {
                return UIntValue;
            }
            return 0;
        }

        public int Count
        {
            get
            {
                return GetElementInt(cntInStr);
            }
        }

        public int CurrentPage
        {
            get
            {
                return GetElementInt(curPage);
            }
        }

        public int PageSize
        {
            get
            {
                return GetElementInt(pageSize);
            }
        }

        public override void Init(string result)
        {
            UserLoginInfoModels.Clear();
            XDocument doc = XDocument.Parse(result);

            cntInStr = GetElementValue(doc.Root, "count");
            curPage = GetElementValue(doc.Root, "currentpage");
            pageSize = GetElementValue(doc.Root, "pagesize");
            var bodys = doc.Descendants(XName.Get("body"));
            foreach (var body in bodys)
            {
                int i = 1;
                var buys = body.Descendants("buy");
                var models = from q in buys
                             select new Model.NetAPIModel.UserLoginInfoModel
                             {
                                 // i++ advances once per row as ToList enumerates the query, so
                                 // page 2 with size 20 numbers the rows 21, 22 and onward.
                                 Number = (CurrentPage - 1) * PageSize + i++,
                                 LoginArea = GetElementValue(q, "ip_address"),
                                 LoginTime = GetElementValue(q, "login_time"),
                                 LonginDuration = GetElementValue(q, "used_time")
                             };
                // Each body replaces the list, so only the last body's rows remain; with no body
                // the list stays cleared.
                UserLoginInfoModels = models.ToList();
            }
        }
    }
}
