/*
 * Parses an XML response string into the purchase-detail model held in ExtModel. Each "body"
 * element is searched for its first "productmangeinfo" descendant, and that element's child values
 * are copied into ExtModel's string fields. If the response has several bodies, later ones
 * overwrite the fields set by earlier ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class UserBuyServiceExtXmlModel : ModelBase
    {
        private UserBuyServiceExtModel _userBuyServiceExtModels = new UserBuyServiceExtModel();

        public UserBuyServiceExtXmlModel()
        {
            // The base class's NameSpace is fixed at construction, so every instance carries the
            // same value.
            this.NameSpace = "netbk/buyDetailsService";
        }


        public UserBuyServiceExtModel ExtModel
        {
            get { return this._userBuyServiceExtModels; }
            set { this._userBuyServiceExtModels = value; }
        }


        public override void Init(string result)
        {
            XDocument xDoc = XDocument.Parse(result);

            IEnumerable<XElement> responsebodys = xDoc.Descendants(XName.Get("body"));
            foreach (XElement responsebody in responsebodys)
            {
                IEnumerable<XElement> xmlproductmangeinfo = responsebody.Descendants("productmangeinfo");
                XElement productmangeinfo = xmlproductmangeinfo.FirstOrDefault();

                // A body without a productmangeinfo element leaves ExtModel untouched, so it keeps
                // whatever values it already had.
                if (productmangeinfo != null)
                {
                    ExtModel.Section = GetElementValue(productmangeinfo, "studentSectionName");
                    ExtModel.Subject = GetElementValue(productmangeinfo, "subjectName");
                    ExtModel.Grade = GetElementValue(productmangeinfo, "gradeName");
                    ExtModel.Volume = GetElementValue(productmangeinfo, "chapterName");
                    ExtModel.ServiceContent = GetElementValue(productmangeinfo, "productIntorduce");
                    ExtModel.CoverPictureUrl = GetElementValue(productmangeinfo, "pictureUrl");
                    ExtModel.Price = GetElementValue(productmangeinfo, "prodectPrice");
                }
            }

        }
    }
}
