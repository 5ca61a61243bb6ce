/*
 * Parses the material-preview reply into PreviewMediaResourcesModel objects, one for each
 * sourcematerial element under each body element. Init empties the list and copies the plain
 * fields as text, with file_size passed through Utils.GetFormatSize. It then uses file_flmoat to
 * decide where the preview data goes: image-like formats fill LstImg, while document and video
 * formats set File_Path.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class PreMediaResourcesInfoXmlModel : ModelBase
    {
        public PreMediaResourcesInfoXmlModel()
        {
            NameSpace = "netbk/viewSourcematerialInfo";
        }
        /// <summary>
        /// Backing list reused by Init; a list assigned through the setter becomes the one Init
        /// clears and fills.
        /// </summary>
        private List<PreviewMediaResourcesModel> models = new List<PreviewMediaResourcesModel>();
        public List<PreviewMediaResourcesModel> MediaResourcesModels
        {
            get { return models; }
            set { models = value; }
        }
        public override void Init(string result)
        {
            // The list is cleared before parsing, so a reply that fails to parse still leaves it
            // empty.
            models.Clear();
            XDocument doc = XDocument.Parse(result);
            IEnumerable<XElement> bodys = doc.Descendants(XName.Get("body"));
            // Every body element in the document is walked, not just the first, and all their
            // materials go into the one list.
            foreach (XElement body in bodys)
            {
                IEnumerable<XElement> sourcematerials = body.Descendants(XName.Get("sourcematerial"));
                foreach (XElement coursewareElement in sourcematerials)
                {
                    PreviewMediaResourcesModel model = new PreviewMediaResourcesModel
                    {
                        Course_ware_describe = GetElementValue(coursewareElement, "course_ware_describe"),
                        Course_ware_author = GetElementValue(coursewareElement, "course_ware_author"),
                        Course_ware_id = GetElementValue(coursewareElement, "course_ware_id"),
                        Course_ware_name = GetElementValue(coursewareElement, "course_ware_name"),
                        File_flmoat = GetElementValue(coursewareElement, "file_flmoat"),
                        File_name = GetElementValue(coursewareElement, "file_name"),
                        File_size = Utils.GetFormatSize(GetElementValue(coursewareElement, "file_size")),
                        Update_time = GetElementValue(coursewareElement, "update_time"),
                        File_save_path = GetElementValue(coursewareElement, "file_save_path"),
                        Resource_type = GetElementValue(coursewareElement, "resource_type"),
                        Resource_type_son = GetElementValue(coursewareElement, "resource_type_son"),
                        RunTime = GetElementValue(coursewareElement, "run_time")
                    };
                    // Format checks go through ToLower, so "JPG" and "jpg" both match. A format
                    // outside all three groups, such as "mp4", gets neither images nor File_Path.
                    if (model.File_flmoat.ToLower() == "swf" || model.File_flmoat.ToLower() == "jpg" || model.File_flmoat.ToLower() == "bmp")
                    {
                        // Children of every preview_images element, at any depth, are added to
                        // LstImg in document order.
                        foreach (XElement item in coursewareElement.Descendants("preview_images").Elements())
                        {
                            model.LstImg.Add(item.Value);
                        }
                    }
                    if (model.File_flmoat.ToLower() == "doc" || model.File_flmoat.ToLower() == "docx" || model.File_flmoat.ToLower() == "ppt")
                    {
                        foreach (XElement item in coursewareElement.Descendants("preview_teach_file").Elements())
                        {
                            // Each child overwrites File_Path, so when there are two children the
                            // second one's text is kept.
                            model.File_Path = item.Value;
                        }
                    }
                    // wmv is handled the same way as the document formats, taking its path from
                    // preview_teach_file.
                    if (model.File_flmoat.ToLower() == "wmv")
                    {
                        foreach (XElement item in coursewareElement.Descendants("preview_teach_file").Elements())
                        {
                            model.File_Path = item.Value;
                        }
                    }
                    models.Add(model);
                }

            }
        }

    }
}
