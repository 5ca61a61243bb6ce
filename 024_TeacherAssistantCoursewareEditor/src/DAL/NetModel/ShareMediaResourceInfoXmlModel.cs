/*
 * Parses the shared media resource list from netbk/eduResourceList. Init clears the list and takes
 * ReturnCode from the code of the root elements. For each list element, it reads the paging values
 * and builds a ShareMediaResourceModel for every resource descendant, then stores that list's
 * count. When several list elements exist, the last one sets both the models and the count.
 */
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class ShareMediaResourceInfoXmlModel : ModelBase
    {
        private List<ShareMediaResourceModel> models = new List<ShareMediaResourceModel>();
        /// <summary>
        /// Backing field for ShareMediaResourcesCounts; Init fills it from the count attribute.
        /// </summary>
        private int counts;

        public ShareMediaResourceInfoXmlModel()
        {
            NameSpace = "netbk/eduResourceList";
        }

        public List<ShareMediaResourceModel> ShareMediaResourcesModels
        {
            get { return models; }
            set { models = value; }
        }

        public string ReturnCode { get; private set; }

        public int ShareMediaResourcesCounts
        {
            get { return counts; }
            set { counts = value; }
        }

        public override void Init(string result)
        {
            // Clear empties the list object in place, so a list read earlier through the property
            // is emptied too.
            models.Clear();
            var xdoc = XDocument.Parse(result);
            var results = xdoc.Descendants(XName.Get("root"));
            // When several root elements match, ReturnCode ends up with the last one's code; with
            // none, it keeps its previous value.
            foreach (var root in results)
            {
                ReturnCode = GetElementValue(root, "code");
            }

            var eduList = xdoc.Descendants(XName.Get("list"));
            foreach (var list in eduList)
            {
                int count = GetInt(GetAttributeValue(list, "count")) ?? 0;
                int currengpage = GetInt(GetAttributeValue(list, "currentpage")) ?? 0;
                int pagesize = GetInt(GetAttributeValue(list, "pagesize")) ?? 0;
                // resource elements are matched at any depth below the list element.
                var eduReses = list.Descendants("resource");
                // ToList runs the projection immediately, and the new list replaces models.
                models = (eduReses.Select(q => new ShareMediaResourceModel
                {

                    Count = count,
                    CurrentPage = currengpage,
                    PageSize = pagesize,
                    Id = GetElementValue(q, "id"),
                    Name = GetElementValue(q, "name"),
                    FileName = GetElementValue(q, "file_name"),
                    FileExt = GetElementValue(q, "file_ext"),
                    FileSize = Utils.GetFormatSize(GetElementValue(q, "file_size")),
                    DownloadUrl = GetElementValue(q, "download_url"),
                    ModifyTime = GetElementValue(q, "modify_time"),
                    CreateTime = GetElementValue(q, "create_time"),
                    FileId = GetElementValue(q, "file_id"),
                    Describle = GetElementValue(q, "intro"),
                })).ToList();

                // counts holds the count attribute rather than the number of parsed resources; for
                // example, count="120" gives 120 even though models only holds the current page.
                counts = count;
            }
        }
    }
}
