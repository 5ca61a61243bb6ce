/*
 * Turns a paged XML listing of subject tools into SubjectToolsModel objects. The constructor sets
 * NameSpace. Init takes the response text, reads the paging attributes from each body element and
 * builds one model per subjecttool descendant. Callers then read the result through
 * SubjectToolsModels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class SubjectToolsInfoXmlModel : ModelBase
    {
        private List<SubjectToolsModel> models=new List<SubjectToolsModel>();

        public SubjectToolsInfoXmlModel()
        {
            NameSpace = "netbk/querySubjectToolInfo";
        }

        public List<SubjectToolsModel> SubjectToolsModels
        {
            get { return models; }
            set { models = value; }
        }

        public override void Init(string result)
        {
            // Clearing first means a response with no body element leaves the list empty instead
            // of keeping the previous call's tools.
            models.Clear();
            XDocument doc = XDocument.Parse(result);
            var bodys = doc.Descendants(XName.Get("body"));
            foreach (var body in bodys)
            {
                // Missing or unparsable paging attributes fall back to 0 through the
                // null-coalescing operator. All three values are copied into every model built
                // from this body.
                int count = GetInt(GetAttributeValue(body, "count")) ?? 0;
                int currengpage = GetInt(GetAttributeValue(body, "currentpage")) ?? 0;
                int pagesize = GetInt(GetAttributeValue(body, "pagesize")) ?? 0;
                var subjects = body.Descendants(XName.Get("subjecttool"));
                var subjectModels = from q in subjects
                                    select new SubjectToolsModel
                                    {
                                        Count = count,
                                        CurrentPage = currengpage,
                                        PageSize = pagesize,
                                        CoursewareAuthor = GetElementValue(q, "course_ware_author"),
                                        CoursewareId = GetElementValue(q, "course_ware_id"),
                                        CoursewareName = GetElementValue(q, "course_ware_name"),
                                        FirstPageUrl = GetElementValue(q, "first_page_url"),
                                        SrcSource = GetElementValue(q, "src_source"),
                                        FileSavePath = GetElementValue(q, "file_save_path"),
                                        Birth_die_day = GetElementValue(q, "birth_die_day"),
                                        Course_ware_describe = GetElementValue(q, "course_ware_describe"),
                                    };
                // The list is replaced, not appended to, so with several body elements only the
                // last one's tools remain.
                models = subjectModels.ToList();
            }
        }
    }
}
