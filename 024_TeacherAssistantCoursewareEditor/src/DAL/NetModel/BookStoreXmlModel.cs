/*
 * Parses the paged e-book listing returned by netbk/queryEbook. Init first reads the paging
 * counters from the first body element. It then turns every ebook element found anywhere in the
 * document into an EbookModel and appends it to EbookModels. The list is never cleared, so calling
 * Init again on the same instance keeps the earlier entries.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class BookStoreXmlModel : ModelBase
    {
        private List<EbookModel> models = new List<EbookModel>();

        public BookStoreXmlModel()
        {
            NameSpace = "netbk/queryEbook";
        }

        public List<EbookModel> EbookModels
        {
            get { return models; }
            set { models = value; }
        }

        /// <summary>
        ///     教材总数
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        ///     当前页码
        /// </summary>
        public int CurrentPage { get; set; }
        /// <summary>
        ///     每页显示的数量
        /// </summary>
        public int PageSize { get; set; }

        public override void Init(string result)
        {
            XDocument xdoc = XDocument.Parse(result);
            IEnumerable<XElement> xmlBody = xdoc.Descendants("body");
            // The break means only the first body element is read; if there is none, the counters
            // keep their previous values.
            foreach (XElement xe in xmlBody)
            {
                // When the attribute is missing or GetInt yields null, the ?? operator stores 0.
                Count = GetInt(GetAttributeValue(xe, "count")) ?? 0;
                CurrentPage = GetInt(GetAttributeValue(xe, "currentpage")) ?? 0;
                PageSize = GetInt(GetAttributeValue(xe, "pagesize")) ?? 0;
                break;
            }

            // Descendants matches ebook elements at any depth, not only those directly under body.
            IEnumerable<XElement> xmlEbooks = xdoc.Descendants("ebook");

            foreach (XElement xe in xmlEbooks)
            {
                // Text fields are copied as they are; only UpdateTime is converted, and a missing
                // or unparsable value becomes new DateTime(), which is DateTime.MinValue.
                EbookModel ebookModel = new EbookModel
                {
                    CourseWareName = GetElementValue(xe, "course_ware_name"),
                    CourseWareId = GetElementValue(xe, "course_ware_id"),
                    GradeName = GetElementValue(xe, "grade_name"),
                    GradeId = GetElementValue(xe, "grade_id"),
                    VersionName = GetElementValue(xe, "version_name"),
                    VersionId = GetElementValue(xe, "version_id"),
                    FileSavePath = GetElementValue(xe, "file_save_path"),
                    Subjectid = GetElementValue(xe, "rjs_subject_id"),
                    FileSize = GetElementValue(xe, "file_size"),
                    FirstPageUrl = GetElementValue(xe, "first_page_url"),
                    UpdateTime = GetDateTime(GetElementValue(xe, "update_time")) ?? new DateTime()
                };
                models.Add(ebookModel);
            }
        }
    }
}
