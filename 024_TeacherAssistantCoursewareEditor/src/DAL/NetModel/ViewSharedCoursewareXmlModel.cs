/*
 * Turns a shared courseware query response into a list of PreviewCoursewareModel, one per
 * courseware element found under any body element. Init clears the list first. For each courseware
 * it then reads the text fields, rating and review count, adds the preview image URLs and preview
 * teaching file, and appends the result.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.DAL.Logic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 查看公共的课件
    /// </summary>
    public class ViewSharedCoursewareXmlModel : ModelBase
    {
        public ViewSharedCoursewareXmlModel()
        {
            NameSpace = "netbk/viewSharedCourseware";
        }

        /// <summary>
        /// Init clears this list in place, so a reference obtained earlier through
        /// PreviewCoursewareModels is emptied on the next parse.
        /// </summary>
        private List<PreviewCoursewareModel> models = new List<PreviewCoursewareModel>();

        public List<PreviewCoursewareModel> PreviewCoursewareModels
        {
            get { return models; }
            set { models = value; }
        }

        public override void Init(string result)
        {
            models.Clear();
            PreviewCoursewareModel pCoursewareModel = new PreviewCoursewareModel();
            XDocument dc = XDocument.Parse(result);

            #region 解析XML

            //解析body节点
            IEnumerable<XElement> bodylist = dc.Descendants(XName.Get("body"));
            foreach (XElement bodyElement in bodylist)
            {
                // 解析资源节点
                IEnumerable<XElement> resourceElement = bodyElement.Descendants(XName.Get("courseware"));
                // Descendants searches at any depth, so a courseware element nested inside another
                // one is parsed as a separate entry.
                foreach (XElement element in resourceElement)
                {
               
                    // Missing child elements leave the string fields null, and Size is the
                    // file_size text passed through Utils.GetFormatSize. Star and ReviewCount fall
                    // back to 0.0 and 0 when their element is absent. For example, a courseware
                    // with no review_count child gets ReviewCount 0, while one that has it gets
                    // the GetElementIntValue conversion.
                    PreviewCoursewareModel model = new PreviewCoursewareModel()
                    {
                        AuthorName = GetElementValue(element, "course_ware_author"),
                        DownloadNumber = GetElementValue(element, "download_number"),
                        CopyrightOwner = GetElementValue(element, "copyright_owner"),
                        Size = Utils.GetFormatSize(GetElementValue(element, "file_size")),
                        UpdateDate = GetElementValue(element, "update_time"),
                        SchoolstAge = GetElementValue(element, "study_section"),
                        Chapter = GetElementValue(element, "rjs_chapter_id"),
                        CompletechapterName=GetElementValue(element, "completechaptername"),
                        CoursewareDescribe = GetElementValue(element, "course_ware_describe"),
                        File_save_path=GetElementValue(element, "file_save_path"),
                        CoursewareName = GetElementValue(element, "course_ware_name"),
                        SrcSource = GetElementValue(element, "src_source"),
                        CoursewareId = GetElementValue(element, "course_ware_id"),
                        ViewNumber = GetElementValue(element, "view_number"),
                        GradeId = GetElementValue(element, "rjs_grade_id"),
                        VersionId = GetElementValue(element, "rjs_version_id"),
                        SubjectId = GetElementValue(element, "rjs_subject_id"),
                        Star = GetElementDoubleValue(element, "review_star")==null?0.0: GetElementDoubleValue(element, "review_star").Value,
                        ReviewCount = GetElementIntValue(element, "review_count") == null ? 0 : GetElementIntValue(element, "review_count").Value,
                        OrgName = GetElementValue(element, "org_name")
                    };

                    pCoursewareModel = model;

                    //预览图片
                    XElement preview_images = element.Descendants("preview_images").FirstOrDefault();
                    if (preview_images!=null)
                    {
                        // Each direct child of the first preview_images element adds its text as
                        // one URL, in document order.
                        foreach (XElement img in preview_images.Elements())
                        {
                            string url=img.Value;
                            pCoursewareModel.ImageUrl.Add(url);
                        }
                    }

                    //预览教学文件
                    foreach (XElement xElement in element.Descendants("preview_teach_file"))
                    {
                        // Each preview_teach_file overwrites the previous one, so only the last
                        // one's format and path remain.
                        pCoursewareModel.File_format = GetElementValue(xElement, "file_format");
                        pCoursewareModel.File_path = GetElementValue(xElement, "file_path");
                    }
                  
                    models.Add(pCoursewareModel);
                }
            }

            #endregion
        }
    }
}
