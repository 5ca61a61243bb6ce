/*
 * Turns the reply for "netbk/getNewSharedCoursewareinfoNum" into NewUpdateCoursewareModel items,
 * one per chapter element, and reads Code from the first result element. Its parsing matches
 * NewUpdateCoursewareXmlModel; only the request namespace and the list property name differ. Init
 * appends to the list without clearing it.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /*
       返回数据格式：
     * < result code = "000000">
     * < chapter id = "86512c4ae50f45499ce579b6culbas18" number = "19" course_ware_ids="" update_times="" />  章Id，章总个数， 添加课件的id(是个字符串），添加课件的updateTime
     * </ result >
     */

    public class NewUpdateShareCoursewareXmlModel : ModelBase
    {
        public NewUpdateShareCoursewareXmlModel()
        {
            NameSpace = "netbk/getNewSharedCoursewareinfoNum";
        }

        private List<NewUpdateCoursewareModel> models = new List<NewUpdateCoursewareModel>();
        public List<NewUpdateCoursewareModel> NewUpdateShareCoursewareModels
        {
            get { return models; }
            set { models = value; }
        }

        public string Code { get; set; }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            // Only the first result element's code is used. Without one, Code keeps its previous
            // value.
            IEnumerable<XElement> nodes = doc.Descendants("result");
            foreach (XElement elem in nodes)
            {
                Code = GetAttributeValue(elem, "code");
                break;
            }
            IEnumerable<XElement> chapterNodes = doc.Descendants("chapter");
            foreach (XElement chapterElem in chapterNodes)
            {
                var model = new NewUpdateCoursewareModel();
                model.ID = GetAttributeValue(chapterElem, "id");
                // A missing or non-integer number becomes 0.
                model.Number = GetAttributeIntValue(chapterElem, "number") ?? 0;
                model.Courseware_ids = GetAttributeValue(chapterElem, "course_ware_ids");
                model.UpdateTimes = GetAttributeValue(chapterElem, "update_times");
                models.Add(model);
            }
        }
    }
}
