/*
 * Turns an XML reply into a list of NewUpdateCoursewareModel entries, one per chapter element, and
 * keeps the code attribute of the first result element. Init appends to the same list that the
 * NewUpdateYunCoursewareModels property exposes and never clears it, so entries from an earlier
 * Init call stay in front of the new ones.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class NewUpdateYunCoursewareXmlModel : ModelBase
    {
        public NewUpdateYunCoursewareXmlModel()
        {
            NameSpace = "netbk/getNewMyCoursewareinfoNum";
        }

        private List<NewUpdateCoursewareModel> models = new List<NewUpdateCoursewareModel>();

        public List<NewUpdateCoursewareModel> NewUpdateYunCoursewareModels
        {
            get { return models; }
            set { models = value; }
        }
        public override void Init(string result)
        {
            XDocument xDoc = XDocument.Parse(result);
            var declaration = xDoc.Descendants("result");
            foreach (XElement element in declaration)
            {
                Code = GetAttributeValue(element, "code");
                break;
            }
            var roots = xDoc.Descendants("chapter");
            foreach (XElement element in roots)
            {
                var model = new NewUpdateCoursewareModel();
                model.ID = GetAttributeValue(element, "id");
                // When the helper returns null, Number becomes 0.
                model.Number = GetAttributeIntValue(element, "number") ?? 0;
                model.Courseware_ids = GetAttributeValue(element, "course_ware_ids");
                model.UpdateTimes = GetAttributeValue(element, "update_times");
                models.Add(model);
            }
        }

        public string Code { get; set; }
    }
}
