/*
 * Parses the client update information from netbk/clientInfo. Version and update text come from
 * the first matching children of the product elements. Every item with attributes below product
 * becomes a FileModels entry, and the resulting list replaces FileList on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    internal class ClientInfoXmlModel: ModelBase
    {
        private ClientInfoModel mClientInfoModel = new ClientInfoModel();

        public ClientInfoXmlModel()
        {
            NameSpace = "netbk/clientInfo";
        }

        public ClientInfoModel ClientInfoModel
        {
            get { return mClientInfoModel; }
            set { mClientInfoModel = value; }
        }


        public override void Init(string result)
        {
            XDocument xdoc = XDocument.Parse(result);
            var list = xdoc.Descendants(XName.Get("product"));
            // First throws InvalidOperationException when no product element has a version child;
            // the same holds for updatecontent on the next line.
            mClientInfoModel.Version = list.Elements(XName.Get("version")).First().Value;
            mClientInfoModel.Updatecontent = list.Elements(XName.Get("updatecontent")).First().Value;

            // Descendants matches item elements at any depth below product.
            IEnumerable<XElement> fileList = list.Descendants(XName.Get("item"));
            List<FileModels> fileModels = new List<FileModels>();
            foreach (XElement xe in fileList)
            {
                // Items without any attributes are skipped.
                if (xe.HasAttributes)
                {
                    FileModels model = new FileModels
                    {
                        DownPath = GetAttributeValue(xe, "downpath"),
                        ExName = GetAttributeValue(xe, "Exname"),
                        Name = GetAttributeValue(xe, "name"),
                        Size = GetAttributeValue(xe, "size")
                    };
                    fileModels.Add(model);
                }
            }

            mClientInfoModel.FileList = fileModels;
        }

    }
}
