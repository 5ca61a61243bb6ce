/*
 * Parses the grade-list reply into GradeInfo entries holding the id, study section and name
 * attributes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 获取年级信息
    /// </summary>
    public class GradeInfoXmlModel : ModelBase
    {
        public GradeInfoXmlModel()
        {
            NameSpace = "netbk/gradeInfoList";
        }

        private List<GradeInfo> gradeInfos = new List<GradeInfo>();
        public List<GradeInfo> GradeInfos
        {
            get { return gradeInfos; }
            set { gradeInfos = value; }
        }
        public override void Init(string result)
        {
            gradeInfos.Clear();
            var doc = XDocument.Parse(result);
            var root = doc.Descendants(XName.Get("gradelist"));
            // Descendants() of the gradelist elements yields every nested element at any depth,
            // and each one becomes a GradeInfo. The list is replaced by a new instance, so the
            // Clear above only empties the previous one.
            gradeInfos = root.Descendants().Select(q => new GradeInfo()
            {
                GradeId = GetAttributeValue(q, "gradeid"),
                GradeStage = GetAttributeValue(q, "studysection"),
                GradeName = GetAttributeValue(q, "gradename")
            }).ToList();
        }
    }
}
