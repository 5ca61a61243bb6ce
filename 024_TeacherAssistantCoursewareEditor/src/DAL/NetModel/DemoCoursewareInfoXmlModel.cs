/*
 * Parses the demo-courseware query reply into DemoCoursewareModel entries, in the same shape as
 * the template query. Init clears the list and visits every body element. It takes paging values
 * from that body's attributes and copies them onto every courseware entry beneath it, along with
 * the entry's own child-element fields.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class DemoCoursewareInfoXmlModel : ModelBase
    {
        public DemoCoursewareInfoXmlModel()
        {
            NameSpace = "netbk/queryDemoCourseware";
        }

        /// <summary>
        /// Cleared in place by Init before each parse, so repeated calls never accumulate entries.
        /// </summary>
        private List<DemoCoursewareModel> demoCoursewareModels = new List<DemoCoursewareModel>();
        public List<DemoCoursewareModel> DemoCoursewareModels
        {
            get { return demoCoursewareModels; }
            set { demoCoursewareModels = value; }
        }
        public override void Init(string result)
        {
            demoCoursewareModels.Clear();
            var doc = XDocument.Parse(result);

            var bodys = doc.Descendants(XName.Get("body"));
            foreach (var body in bodys)
            {
                int count;
                int currentpage;
                int pagesize;
                // Unlike the template model, count, currentpage and pagesize are attributes of
                // body here, as in <body count="40" currentpage="2" pagesize="20">; absent or
                // unparsed values become 0.
                count = GetInt(GetAttributeValue(body, "count")) ?? 0;
                currentpage = GetInt(GetAttributeValue(body, "currentpage")) ?? 0;
                pagesize = GetInt(GetAttributeValue(body, "pagesize")) ?? 0;
                var courseware = body.Descendants(XName.Get("courseware"));
                foreach (var item in courseware)
                {
                    DemoCoursewareModel model;
                    // file_size is read twice: formatted for display as FileSize, and as a number
                    // in FileSizeValue, which is 0 when GetDouble yields null. GradeVersionChapter
                    // is the grade, version and chapter ids joined with '|'.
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
                        FileSizeValue = GetDouble(GetElementValue(item,"file_size")) ?? 0,
                        SrcSource = GetElementValue(item, "src_source"),
                        UpdateDate = Utils.GetFormatDate(GetElementValue(item, "update_time")),
                        ViewNumber = GetElementValue(item, "view_number"),
                        SrcFilePath = GetElementValue(item, "src_file_path"),
                        GradeVersionChapter=string.Format("{0}|{1}|{2}", GetElementValue(item, "rjs_grade_id"), GetElementValue(item, "rjs_version_id"), GetElementValue(item, "rjs_chapter_id"))
                    };

                    //拿到首页源文件
                    foreach (var page in item.Descendants(XName.Get("first_page_url")).Elements())
                    {
                        // The first child element under any first_page_url supplies the URL; the
                        // break skips the rest.
                        model.FirstPageUrl = page.Value;
                        break;
                    }

                    demoCoursewareModels.Add(model);
                }
            }
        }
    }
}
