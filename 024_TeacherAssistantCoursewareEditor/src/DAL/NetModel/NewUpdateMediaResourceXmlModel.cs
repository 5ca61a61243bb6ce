/*
 * Turns the reply for "netbk/getNewSourcematerialNum" into one NewUpdateMediaResourceModel per
 * chapter element, and reads ReturnCode from the first results element. Entries are appended to
 * the existing list on each Init without clearing it. The list setter is private, so callers can
 * only read or modify the list they receive.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /*
       返回数据格式：
     * <results code="000000">
     *  <chapter id="86512c4ae50f45499ce579b6culbas18" number="19" course_ware_ids="" update_times="" />  章Id，章总个数，添加课件的id(是个字符串），添加课件的updateTime
     * </results>
     * */

    /// <summary>
    /// 获取最新更新的媒体资源信息
    /// </summary>
    public class NewUpdateMediaResourceXmlModel : ModelBase
    {
        public List<NewUpdateMediaResourceModel> NewUpdateMediaResourceModels
        {
            get { return models; }
            private set { models = value; }
        }

        public string ReturnCode { get; private set; }

        private List<NewUpdateMediaResourceModel> models = new List<NewUpdateMediaResourceModel>();


        public NewUpdateMediaResourceXmlModel()
        {
            NameSpace = "netbk/getNewSourcematerialNum";
        }

        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            // This parser looks for "results", while the courseware parsers look for "result". A
            // reply rooted at "result" leaves ReturnCode null, but its chapters still parse.
            IEnumerable<XElement> nodes = doc.Descendants("results");
            foreach (XElement elem in nodes)
            {
                ReturnCode = GetAttributeValue(elem, "code");
                break;
            }
            IEnumerable<XElement> chapterNodes = doc.Descendants("chapter");
            foreach (XElement chapterElem in chapterNodes)
            {
                NewUpdateMediaResourceModel model = new NewUpdateMediaResourceModel();
                model.Id = GetAttributeValue(chapterElem, "id");
                // The number attribute is stored in Count; a missing or non-integer value gives 0.
                model.Count = GetAttributeIntValue(chapterElem, "number") ?? 0;
                // The course_ware_ids attribute is kept as a single raw string in ResourceIds.
                model.ResourceIds = GetAttributeValue(chapterElem, "course_ware_ids");
                model.UpateTimes = GetAttributeValue(chapterElem, "update_times");
                models.Add(model);
            }
        }
    }
}
