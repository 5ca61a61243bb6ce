/*
 * Parses the XML reply of the courseware-template query into a list of DemoCoursewareModel
 * entries. Init clears the list and walks every body element. It reads that body's count, current
 * page and page size from child elements, then stamps those three values onto each courseware
 * entry found below the body, together with the entry's own fields.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class CoursewareTemplateInfoXmlModel : ModelBase
    {
        public CoursewareTemplateInfoXmlModel()
        {
            NameSpace = "netbk/queryCoursewareTemplate";
        }

        /// <summary>
        /// Init empties this same list instance rather than replacing it, so a caller holding the
        /// reference sees the new contents; the setter swaps the instance that Init fills next.
        /// </summary>
        private List<DemoCoursewareModel> models = new List<DemoCoursewareModel>();
        public List<DemoCoursewareModel> DemoCoursewareModels
        {
            get { return models; }
            set { models = value; }
        }

        public override void Init(string result)
        {
            models.Clear();
            var doc = XDocument.Parse(result);
            var bodys = doc.Descendants(XName.Get("body"));
            foreach (var body in bodys)
            {
                int count;
                int currentpage;
                int pagesize;
                // Paging values come from child elements of body here; when GetInt yields null,
                // for example with the element missing, the value falls back to 0.
                count = GetInt(GetElementValue(body, "count")) ?? 0;
                currentpage = GetInt(GetElementValue(body, "currentpage")) ?? 0;
                pagesize = GetInt(GetElementValue(body, "pagesize")) ?? 0;
                var courseware = body.Descendants(XName.Get("courseware"));
                foreach (var item in courseware)
                {
                    DemoCoursewareModel model;
                    // GradeVersionChapter joins three ids with '|': grade 3, version 7 and chapter
                    // 12 give "3|7|12". Size and update time pass through the Utils formatting
                    // helpers.
                    model = new DemoCoursewareModel
                    {
                        Count = count,
                        Currentpage = currentpage,
                        PageSize = pagesize,
                        AuthorName = GetElementValue(item, "course_ware_author"),
                        CoursewareDescribe = GetElementValue(item, "course_ware_describe"),
                        CoursewareId = GetElementValue(item, "course_ware_id"),
                        CoursewareName = GetElementValue(item, "course_ware_name"),
                        DownloadNumber = GetElementValue(item, "download_number"),
                        FileSize = Utils.GetFormatSize(GetElementValue(item, "file_size")),
                        SrcSource = GetElementValue(item, "src_source"),
                        UpdateDate = Utils.GetFormatDate(GetElementValue(item, "update_time")),
                        ViewNumber = GetElementValue(item, "view_number"),
                        SrcFilePath = GetElementValue(item, "src_file_path"),
                        GradeVersionChapter = string.Format("{0}|{1}|{2}", GetElementValue(item, "rjs_grade_id"),
                                                    GetElementValue(item, "rjs_version_id"), GetElementValue(item, "rjs_chapter_id"))
                    };

                    //拿到首页源文件
                    foreach (var page in item.Descendants(XName.Get("first_page_url")).Elements())
                    {
                        // Only the first child element beneath first_page_url is used; the break
                        // stops the loop there, and with no such child FirstPageUrl stays unset.
                        model.FirstPageUrl = page.Value;
                        break;
                    }

                    models.Add(model);
                }
            }
        }
    }
}
