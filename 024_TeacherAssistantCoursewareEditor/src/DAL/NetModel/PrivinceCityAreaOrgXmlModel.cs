/*
 * Loads a province, city, area and school directory into four lists. Init ignores its result
 * argument and instead loads an XML document from IPConfig.ProtocolIPEndPoint, a slash and
 * NameSpace. It then fills each list from the matching list element under the result root. Cities
 * carry their province code, areas carry province and city codes, and schools carry all three,
 * which links each row to its parents by CODE. Only provinces carry the update time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class PrivinceCityAreaOrgXmlModel : ModelBase
    {
        public PrivinceCityAreaOrgXmlModel()
        {
            NameSpace = "resource/client/org_xml/privinceCityAreaOrg.xml";
        }

        /// <summary>
        /// Parsed from the updatetime attribute. If that attribute is missing, this keeps its
        /// earlier value, which is null at first.
        /// </summary>
        private DateTime? _dt;

        private List<Privince> _privinceModel = new List<Privince>();
        private List<City> _cityModel = new List<City>();
        private List<Area> _areaModel = new List<Area>();
        private List<School> _schoolModel = new List<School>();

        public List<Privince> Privincelist
        {
            get { return _privinceModel; }
            set { _privinceModel = value; }
        }

        public List<City> Citylist
        {
            get { return _cityModel; }
            set { _cityModel = value; }
        }

        public List<Area> Arealist
        {
            get { return _areaModel; }
            set { _areaModel = value; }
        }

        public List<School> Schoollist
        {
            get { return _schoolModel; }
            set { _schoolModel = value; }
        }

        public override void Init(string result)
        {
            // XDocument.Load reads a file path or URI, so this fetches the document itself rather
            // than parsing the result text. A load failure throws out of Init.
            var filename = string.Format("{0}/{1}", IPConfig.ProtocolIPEndPoint, NameSpace);
            XDocument xDoc = XDocument.Load(filename);
            var declaration = xDoc.Element("result");
            if (declaration != null)
            {
                var xAttribute = declaration.Attribute(("updatetime"));
                if (xAttribute != null)
                {
                    DateTime dt;
                    // Text that does not parse as a date falls back to the local time.
                    _dt = DateTime.TryParse(xAttribute.Value, out dt) ? dt : DateTime.Now;
                }
                // Provinces are read after _dt is set because each province copies it.
                Initprivince(declaration.Element(("privince_list")));

                Initcity(declaration.Element(("city_list")));

                Initarea(declaration.Element(("area_list")));

                Initschool(declaration.Element(("school_list")));
            }

        }

        /// <summary>
        /// Each of these Init methods replaces its list only when the list element exists;
        /// otherwise the previous list, empty at first, stays. Only direct school children are
        /// read. Distinct drops duplicates only as far as School's Equals and GetHashCode treat
        /// rows as equal.
        /// </summary>
        private void Initschool(XElement element)
        {
            if (element != null)
                _schoolModel = element.Elements(("school"))
                                    .Select(x => new School()
                                        {
                                            NAME = GetAttributeValue(x, "school_name"),
                                            CODE = GetAttributeValue(x, "school_id"),
                                            PRIVINCEID = GetAttributeValue(x, "privince_code"),
                                            CITYID = GetAttributeValue(x, "city_code"),
                                            AREAID = GetAttributeValue(x, "area_code"),
                                        }).Distinct().ToList();
        }

        /// <summary>
        /// Each area keeps both its province and city codes.
        /// </summary>
        private void Initarea(XElement element)
        {
            if (element != null)
                _areaModel = element.Elements(("area"))
                                    .Select(x => new Area()
                                        {
                                            NAME = GetAttributeValue(x, "area_name"),
                                            CODE = GetAttributeValue(x, "area_code"),
                                            PRIVINCEID = GetAttributeValue(x, "privince_code"),
                                            CITYID = GetAttributeValue(x, "city_code"),
                                        }).Distinct().ToList();
        }

        private void Initcity(XElement element)
        {
            if (element != null)
                _cityModel = element.Elements(("city"))
                                .Select(x => new City()
                                    {
                                        NAME = GetAttributeValue(x, "city_name"),
                                        CODE = GetAttributeValue(x, "city_code"),
                                        PRIVINCEID = GetAttributeValue(x, "privince_code"),
                                    }).Distinct().ToList();
        }

        /// <summary>
        /// Every province gets the same _dt value.
        /// </summary>
        private void Initprivince(XElement element)
        {
            if (element != null)
                _privinceModel = element.Elements(("privince"))
                                    .Select(x => new Privince()
                                        {
                                            NAME = GetAttributeValue(x, "privince_name"),
                                            CODE = GetAttributeValue(x, "privince_code"),
                                            Updatetime = _dt,
                                        }).Distinct().ToList();
        }
    }
}
