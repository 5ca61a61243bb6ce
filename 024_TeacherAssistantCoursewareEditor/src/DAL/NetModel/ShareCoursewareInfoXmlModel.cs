/*
 * Parses the shared-courseware search reply into ShareCoursewareModel objects. Init clears the
 * list and, for every body element, reads that body's paging attributes once and copies them onto
 * every model built from the courseware elements beneath it. Each model also records whether its
 * owner_id matches the current user's ID, a combined grade, version and chapter key, a formatted
 * and a numeric file size, and the first page image URL.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 共享课件XmlModel
    /// </summary>
    public class ShareCoursewareInfoXmlModel : ModelBase
    {
        public ShareCoursewareInfoXmlModel()
        {
            NameSpace = "netbk/querySharedCourseware";
        }
        /// <summary>
        /// Backing list reused by Init; a list assigned through the setter becomes the one Init
        /// clears and fills.
        /// </summary>
        private List<ShareCoursewareModel> models = new List<ShareCoursewareModel>();
        #region 属性集合
        /// <summary>
        /// 共享课件对象集合
        /// </summary>
        public List<ShareCoursewareModel> ShareCoursewareModels
        {
            get { return models; }
            set { models = value; }
        }
        #endregion
        public override void Init(string result)
        {
            // Clearing happens before parsing, so a reply that fails to parse leaves the list
            // empty.
            models.Clear();
            XDocument doc = XDocument.Parse(result);
            IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));

            foreach (XElement body in bodys)
            {
                // Attributes that GetInt cannot turn into a number become 0. The three values
                // repeat on every model from this body: count 42, currentpage 2 and pagesize 20
                // appear on each item of that page.
                int count = GetInt(GetAttributeValue(body, "count")) ?? 0;
                int currentpage = GetInt(GetAttributeValue(body, "currentpage")) ?? 0;
                int pagesize = GetInt(GetAttributeValue(body, "pagesize")) ?? 0;
                IEnumerable<XElement> sourcematerials = body.Descendants(XName.Get("courseware"));
                foreach (XElement coursewareElement in sourcematerials)
                {
                    string authorName = GetElementValue(coursewareElement, "course_ware_author");
                    // IsMy uses ordinal string equality between owner_id and
                    // CoursewareEditorApp.ShowUser.UserID. FileSizeValue is 0 when GetDouble
                    // yields null. GradeVersionChapter joins three ids with pipes, so 3, 7 and 12
                    // give "3|7|12", and a null id prints as nothing, as in "3||12".
                    ShareCoursewareModel model = new ShareCoursewareModel
                    {
                        Count = count,
                        Currentpage = currentpage,
                        PageSize = pagesize,
                        AuthorName = authorName,
                        IsMy = GetElementValue(coursewareElement, "owner_id") == CoursewareEditorApp.ShowUser.UserID, //是否是本人共享的课件
                        Pkid = GetElementValue(coursewareElement, "pkid"),
                        CoursewareDescribe = GetElementValue(coursewareElement, "course_ware_describe"),
                        CoursewareId = GetElementValue(coursewareElement, "course_ware_id"),
                        CoursewareName = GetElementValue(coursewareElement, "course_ware_name"),
                        DownloadNumber = GetElementValue(coursewareElement, "download_number"),
                        FileSize = Utils.GetFormatSize(GetElementValue(coursewareElement, "file_size")),//文件大小(播放器中的显示:1117.41)--老的接口返回的格式
                        FileSizeValue = GetDouble(GetElementValue(coursewareElement, "file_size")) ?? 0,//文件大小（主要用于判断删除本地课件文件的时候，进度条需要用到数值）
                        SrcSource = GetElementValue(coursewareElement, "src_source"),
                        OrgName = GetElementValue(coursewareElement, "org_name"),
                        UpdateDate = Utils.GetFormatDate(GetElementValue(coursewareElement, "update_time")),
                        ViewNumber = GetElementValue(coursewareElement, "view_number"),
                        Reviewcount = GetElementValue(coursewareElement, "review_count"),
                        Reviewstar = GetElementValue(coursewareElement, "review_star"),
                        SrcFilePath = GetElementValue(coursewareElement, "src_file_path"),
                        GradeVersionChapter = string.Format("{0}|{1}|{2}", GetElementValue(coursewareElement, "rjs_grade_id"), GetElementValue(coursewareElement, "rjs_version_id"), GetElementValue(coursewareElement, "rjs_chapter_id"))
                    };
                    // Children of every first_page_url element are visited in document order, but
                    // the break keeps only the first. With none, FirstPageUrl keeps the model's
                    // initial value.
                    var node = coursewareElement.Descendants("first_page_url").Elements();
                    foreach (var item in node)
                    {
                        model.FirstPageUrl = item.Value;
                        break;
                    }
                    models.Add(model);
                }
            }
        }
    }
}
