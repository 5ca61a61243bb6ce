/*
 * Parses a version list response into VersionInfo items that hold the versionid and versionname
 * attributes.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Linq.Expressions;
using TeacherAssistant.CoursewareEditor.DAL.Logic;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class VersionListInfoXmlModel : ModelBase
    {
        public VersionListInfoXmlModel()
        {
            NameSpace = "netbk/versionInfoList";
        }

        private List<VersionInfo> versionInfos = new List<VersionInfo>();

        public List<VersionInfo> VersionInfos
        {
            get { return versionInfos; }
            set { versionInfos = value; }
        }

        public override void Init(string result)
        {
            // Clearing in place also empties the list for any caller still holding the old
            // VersionInfos reference, before a new list is assigned.
            versionInfos.Clear();

            XDocument dc = XDocument.Parse(result);

            IEnumerable<XElement> classInfo = dc.Descendants(XName.Get("versionlist"));
            // Descendants() yields every element at any depth, so nested elements also become
            // entries, with null fields where the attributes are absent.
            var listVersionInfo = from q in classInfo.Descendants()
                           select new VersionInfo()
                           {
                               VersionId=GetAttributeValue(q, "versionid"),
                               VersionName=GetAttributeValue(q, "versionname")
                           };
            versionInfos = listVersionInfo.ToList();
        }


    }
}
