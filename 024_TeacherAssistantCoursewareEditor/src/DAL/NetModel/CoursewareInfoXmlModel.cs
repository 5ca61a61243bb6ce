/*
 * Parses the paged courseware list returned by netbk/mycoursewarelist. Init clears the list and
 * then looks at each body element that has both attributes and child elements. For each such body,
 * it reads the paging values and builds a DemoCoursewareModel for every courseware descendant,
 * copying the paging values onto each item. File size and update time are formatted through Utils.
 */
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class CoursewareInfoXmlModel : ModelBase
    {
        private List<DemoCoursewareModel> models = new List<DemoCoursewareModel>();
        public CoursewareInfoXmlModel()
        {
            NameSpace = "netbk/mycoursewarelist";
        }

        public List<DemoCoursewareModel> CoursewareModels
        {
            get { return models; }
            set { models = value; }
        }
        public override void Init(string result)
        {
            // Clear empties the current list object in place, so a list read earlier from
            // CoursewareModels is emptied as well.
            models.Clear();
            XDocument xdoc = XDocument.Parse(result);
            var courseWareList = xdoc.Descendants(XName.Get("body"));
            foreach (XElement wareList in courseWareList)
            {
                // Bodies without attributes or without children are skipped; if none qualify, the
                // list stays empty.
                if (wareList.HasAttributes && wareList.HasElements)
                {
                    int count = GetInt(GetAttributeValue(wareList, "count")) ?? 0;
                    int currengpage = GetInt(GetAttributeValue(wareList, "currentpage")) ?? 0;
                    int pagesize = GetInt(GetAttributeValue(wareList, "pagesize")) ?? 0;
                    var wares = wareList.Descendants(XName.Get("courseware"));
                    // Each qualifying body replaces models with a new list, so when several
                    // qualify the last one wins; ToList runs the projection here, inside Init.
                    models = (wares.Select(q => new DemoCoursewareModel
                    {
                        Count = count,
                        Currentpage = currengpage,
                        PageSize = pagesize,
                        AuthorName = GetElementValue(q, "course_ware_author"),
                        CoursewareDescribe = GetElementValue(q, "course_ware_describe"),
                        CoursewareId = GetElementValue(q, "course_ware_id"),
                        CoursewareName = GetElementValue(q, "course_ware_name"),
                        DownloadNumber = GetElementValue(q, "download_number"),
                        FileSize = Utils.GetFormatSize(GetElementValue(q, "file_size")),
                        SrcSource = GetElementValue(q, "src_source"),
                        UpdateDate = Utils.GetFormatDate(GetElementValue(q, "update_time")),
                        ViewNumber = GetElementValue(q, "view_number"),
                        SrcFilePath = GetElementValue(q, "src_file_path"),
                        GradeVersionChapter = string.Format("{0}|{1}|{2}", GetElementValue(q, "rjs_grade_id"),
                        GetElementValue(q, "rjs_version_id"), GetElementValue(q, "rjs_chapter_id"))
                    })).ToList();

                }
            }
        }
    }
}
