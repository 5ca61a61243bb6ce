/*
 * Parses the media-resource query reply into MediaResourcesModel entries plus a total count and a
 * return code. Init reads the code attribute of the first head element. Then, for each body, it
 * reads the paging attributes and maps every sourcematerial element below it, copying the body's
 * paging values onto each entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class MediaResourcesInfoXmlModel : ModelBase
    {
        public MediaResourcesInfoXmlModel()
        {
            NameSpace = "netbk/querySourcematerial";
        }

        private List<MediaResourcesModel> models = new List<MediaResourcesModel>();
        public List<MediaResourcesModel> MediaResourcesModels
        {
            get { return models; }
            set { models = value; }
        }

        /// <summary>
        /// Backs MediaResourcesCounts and holds the count attribute of the body parsed last.
        /// </summary>
        private int counts = 0;
        public string ReturnCode { get; private set; }

        public int MediaResourcesCounts
        {
            get { return counts; }
            set { counts = value; }
        }

        public override void Init(string result)
        {
            models.Clear();
            var doc = XDocument.Parse(result);
            var heads = doc.Descendants(XName.Get("head"));
            // ElementAt(0) requires at least one head element; without one it throws, and the
            // exception leaves Init.
            ReturnCode = GetAttributeValue(heads.ElementAt(0), "code");
            var bodys = doc.Descendants(XName.Get("body"));
            foreach (var body in bodys)
            {
                int count = GetInt(GetAttributeValue(body, "count")) ?? 0;
                int currengpage = GetInt(GetAttributeValue(body, "currentpage")) ?? 0;
                int pagesize = GetInt(GetAttributeValue(body, "pagesize")) ?? 0;
                var sourcematerial = body.Descendants("sourcematerial");
                // The Select is deferred, so the GetElementValue calls run when ToList
                // materializes it. File size goes through the display formatter, while update_time
                // is kept as received.
                var ms = sourcematerial.Select(q => new MediaResourcesModel
                {
                    Count = count,
                    CurrentPage = currengpage,
                    PageSize = pagesize,
                    Course_ware_describe = GetElementValue(q, "course_ware_describe"),
                    Course_ware_author = GetElementValue(q, "course_ware_author"),
                    Course_ware_id = GetElementValue(q, "course_ware_id"),
                    Course_ware_name = GetElementValue(q, "course_ware_name"),
                    File_flmoat =GetElementValue(q,"file_flmoat"),
                    File_name=GetElementValue(q,"file_name"),
                    File_size=Utils.GetFormatSize(GetElementValue(q,"file_size")),
                    Update_time=GetElementValue(q,"update_time"),
                    File_save_path=GetElementValue(q,"file_save_path")
                });
                // Each body replaces models and counts, so after the loop both reflect the last
                // body in the reply.
                models = ms.ToList();
                counts = count;
            }
        }
    }
}
