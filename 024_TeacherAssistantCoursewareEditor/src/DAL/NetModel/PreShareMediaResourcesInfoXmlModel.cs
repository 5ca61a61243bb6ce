/*
 * Builds PreviewShareMediaResourcesModel entries from an XML reply: for each root element, every
 * resource element beneath it becomes one entry. Init clears the list first, so results never mix
 * across calls. P1 and P2 come from one preview_url element and are copied to every entry, while
 * each resource keeps its own preview_url text in PreviewUrl.
 */
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class PreShareMediaResourcesInfoXmlModel : ModelBase
    {
        public PreShareMediaResourcesInfoXmlModel()
        {
            NameSpace = "netbk/viewEduResource";
        }

        

        private List<PreviewShareMediaResourcesModel> models = new List<PreviewShareMediaResourcesModel>();


        public List<PreviewShareMediaResourcesModel> ShareMediaResources
        {
            get { return models; }
            set { models = value; }
        }


        public override void Init(string result)
        {
            models.Clear();
            XDocument xDoc = XDocument.Parse(result);
            var declaration = xDoc.Descendants(XName.Get("root"));
            foreach (XElement element in declaration)
            {

                // This searches the whole document, not just this root. First throws
                // InvalidOperationException when no preview_url element exists, even if the root
                // holds no resources. Because resources carry their own preview_url child, the
                // first one in document order may be one of those.
                var fileEle = xDoc.Descendants(XName.Get("preview_url")).First();
                var roots = element.Descendants(XName.Get("resource"));
                foreach (XElement resource in roots)
                {
                    var model = new PreviewShareMediaResourcesModel();
                    model.Id = GetElementValue(resource, "id");
                    model.Name = GetElementValue(resource, "name");
                    model.DownloadUrl = GetElementValue(resource, "download_url");
                    model.Describle = GetElementValue(resource, "intro");
                    model.FileExt = GetElementValue(resource, "file_ext");
                    model.FileSize = Utils.GetFormatSize(GetElementValue(resource, "file_size"));
                    model.ModifyTime = GetElementValue(resource, "modify_time");
                    model.CreateTime = GetElementValue(resource, "create_time");
                    model.PreviewUrl = GetElementValue(resource, "preview_url");

                    model.P1 = GetAttributeValue(fileEle, "p1");
                    model.P2 = GetAttributeValue(fileEle, "p2");
                    // A null from GetInt becomes 0 for both counters.
                    model.ViewCount = GetInt(GetElementValue(resource,"view_count")) ?? 0;
                    model.DownloadCount = GetInt(GetElementValue(resource,"download_count")) ?? 0;
                    model.TypeName = GetElementValue(resource,"type_name");

                    model.FileId = GetElementValue(resource,"file_id");
                    model.FileName = GetElementValue(resource,"file_name");
                    model.FlvUrl = GetElementValue(resource,"flv_url");
                    model.UserName = GetElementValue(resource,"user_name");

                    models.Add(model);
                }
            }
        }
    }
}
