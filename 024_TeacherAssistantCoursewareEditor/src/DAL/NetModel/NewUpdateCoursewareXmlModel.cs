/*
 * Turns the reply for "netbk/getNewCoursewareinfoNum" into one NewUpdateCoursewareModel per
 * chapter element, and reads Code from the first result element. Init appends to the existing list
 * without clearing it, so calling it twice on one instance adds the entries twice.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /*
     * 返回数据格式：
     * <result code="000000">
     * <chapter id="86512c4ae50f45499ce579b6culbas18" number="19" course_ware_ids="" update_times="" />  章Id，章总个数，添加课件的id(是个字符串），添加课件的updateTime
     * </result>
     */

    public class NewUpdateCoursewareXmlModel : ModelBase
    {
        public NewUpdateCoursewareXmlModel()
        {
            NameSpace = "netbk/getNewCoursewareinfoNum";
        }

        private List<NewUpdateCoursewareModel> models = new List<NewUpdateCoursewareModel>();
        public List<NewUpdateCoursewareModel> NewUpdateCoursewareModels
        {
            get { return models; }
            set { models = value; }
        }

        public string Code { get; set; }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            // Only the first result element's code is read. With none, Code keeps its previous
            // value.
            IEnumerable<XElement> nodes = doc.Descendants("result");
            foreach (XElement elem in nodes)
            {
                Code = GetAttributeValue(elem, "code");
                break;
            }
            // Chapter elements are gathered from anywhere in the document, not only under result.
            IEnumerable<XElement> chapterNodes = doc.Descendants("chapter");
            foreach (XElement chapterElem in chapterNodes)
            {
                var model = new NewUpdateCoursewareModel();
                model.ID = GetAttributeValue(chapterElem, "id");
                // A missing or non-integer number attribute becomes 0.
                model.Number = GetAttributeIntValue(chapterElem, "number") ?? 0;
                // The id list is stored as one raw string; it is not split here.
                model.Courseware_ids = GetAttributeValue(chapterElem, "course_ware_ids");
                model.UpdateTimes = GetAttributeValue(chapterElem, "update_times");
                models.Add(model);
            }
        }
    }
}
