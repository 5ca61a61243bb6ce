/*
 * Parses the subject-tool preview reply into PreviewSubjectToolMediaModel objects, one for each
 * subjecttool element under every body element. Plain fields are copied as text, file_size goes
 * through Utils.GetFormatSize, and preview image URLs are gathered from nested elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class PreviewSubjectToolMediaXmlModel : ModelBase
    {
        public PreviewSubjectToolMediaXmlModel()
        {
            NameSpace = "netbk/viewSubjectToolInfo";
        }
        /// <summary>
        /// Backing list that Init appends to; a list assigned through the setter becomes the one
        /// Init fills.
        /// </summary>
        private List<PreviewSubjectToolMediaModel> models = new List<PreviewSubjectToolMediaModel>();
        #region 属性集合
        /// <summary>
        /// 预览综合交互教具对象集合
        /// </summary>
        public List<PreviewSubjectToolMediaModel> PreviewSubjectToolMediaModels
        {
            get { return models; }
            set { models = value; }
        }
        #endregion
        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));
            foreach (XElement body in bodys)
            {
                // subjecttool elements are matched at any depth, and every body element in the
                // document is processed.
                IEnumerable<XElement> subjecttools = body.Descendants(XName.Get("subjecttool"));
                foreach (XElement coursewareElement in subjecttools)
                {
                    PreviewSubjectToolMediaModel model = new PreviewSubjectToolMediaModel();
                    model.Copyright_owner = GetElementValue(coursewareElement, "copyright_owner");
                    model.File_size = Utils.GetFormatSize(GetElementValue(coursewareElement, "file_size"));
                    model.Course_ware_describe = GetElementValue(coursewareElement, "course_ware_describe");
                    model.Course_ware_name = GetElementValue(coursewareElement, "course_ware_name");
                    // File_flmoat is stored as given; this model does not branch on it.
                    model.File_flmoat = GetElementValue(coursewareElement, "file_flmoat");
                    model.File_save_path = GetElementValue(coursewareElement, "file_save_path");
                    model.Src_source = GetElementValue(coursewareElement, "src_source");
                    model.Resource_type = GetElementValue(coursewareElement, "resource_type");
                    model.Update_time = GetElementValue(coursewareElement, "update_time");
                    // Every preview_images element at any depth is visited, and each of its direct
                    // children adds one URL. For example, two preview_images elements with three
                    // and two children give five URLs, in document order.
                    foreach (XElement item in coursewareElement.Descendants("preview_images"))
                    {
                        foreach (var items in item.Elements())
                        {
                            string url = items.Value;
                            model.ImageUrl.Add(url);
                        }
                    }
                    models.Add(model);
                }
            }
        }
    }
}
