/*
 * Parses the demo or shared courseware preview reply into PreviewCoursewareModel objects. Init
 * clears the list, walks every body element and builds one model for each courseware element
 * beneath it. Fields are copied as raw text; only file_size passes through Utils.GetFormatSize.
 * Preview image URLs and the teaching file's format and path are then taken from nested elements
 * of each courseware.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 预览演示或共享课件信息XmlModel
    /// </summary>
    public class PreviewDemoOrShareCourseXmlModel : ModelBase
    {

        /// <summary>
        /// Backing list reused by Init; a list assigned through the setter becomes the one Init
        /// clears and fills.
        /// </summary>
        private List<PreviewCoursewareModel> models = new List<PreviewCoursewareModel>();
        #region 属性集合
        /// <summary>
        /// 预览演示或共享课件对象集合
        /// </summary>
        public List<PreviewCoursewareModel> PreviewCoursewareModels
        {
            get { return models; }
            set { models = value; }
        }
        #endregion
        public PreviewDemoOrShareCourseXmlModel()
        {
            NameSpace = "netbk/viewDemoCourseware";
        }

        public override void Init(string result)
        {
            // Clearing happens before parsing, so a reply that fails to parse leaves the list
            // empty.
            models.Clear();
            XDocument doc = XDocument.Parse(result);
            IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));
            foreach (XElement body in bodys)
            {
                // courseware elements are matched at any depth under each body, and every body's
                // items are added to the same list.
                IEnumerable<XElement> sourcematerials = body.Descendants(XName.Get("courseware"));
                foreach (XElement coursewareElement in sourcematerials)
                {
                    PreviewCoursewareModel model = new PreviewCoursewareModel
                    {
                        AuthorName = GetElementValue(coursewareElement, "course_ware_author"),
                        DownloadNumber = GetElementValue(coursewareElement, "download_number"),
                        CopyrightOwner = GetElementValue(coursewareElement, "copyright_owner"),
                        Size = Utils.GetFormatSize(GetElementValue(coursewareElement, "file_size")),
                        UpdateDate = GetElementValue(coursewareElement, "update_time"),
                        SchoolstAge = GetElementValue(coursewareElement, "study_section"),
                        Chapter = GetElementValue(coursewareElement, "rjs_chapter_id"),
                        CompletechapterName = GetElementValue(coursewareElement, "completechaptername"),
                        CoursewareDescribe = GetElementValue(coursewareElement, "course_ware_describe"),
                        File_save_path = GetElementValue(coursewareElement, "file_save_path"),
                        CoursewareName = GetElementValue(coursewareElement, "course_ware_name"),
                        SrcSource = GetElementValue(coursewareElement, "src_source"),
                        CoursewareId = GetElementValue(coursewareElement, "course_ware_id"),
                        ViewNumber = GetElementValue(coursewareElement, "view_number"),
                        GradeId = GetElementValue(coursewareElement, "rjs_grade_id"),
                        VersionId = GetElementValue(coursewareElement, "rjs_version_id"),
                        SubjectId = GetElementValue(coursewareElement, "rjs_subject_id")
                    };
                    // Only the first preview_images element is used. Each of its direct children
                    // adds one URL to ImageUrl in order. With no such element, ImageUrl keeps the
                    // model's initial contents.
                    XElement first_page_urlele = coursewareElement.Descendants("preview_images").FirstOrDefault();
                    if (first_page_urlele != null)
                    {
                        foreach (var items in first_page_urlele.Elements())
                        {
                            string url = items.Value;
                            model.ImageUrl.Add(url);
                        }
                    }

                    // Each preview_teach_file element overwrites File_format and File_path from
                    // its own file_format and file_path children, so when several exist the last
                    // one in document order wins.
                    foreach (var item in coursewareElement.Descendants("preview_teach_file"))
                    {
                        model.File_format = GetElementValue(item, "file_format");
                        model.File_path = GetElementValue(item, "file_path");
                    }



                    models.Add(model);
                }
            }
        }
    }
}
