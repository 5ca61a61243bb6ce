using System.Collections.Generic;

namespace TeacherAssistant.Models.Homework
{
    /// <summary>
    /// One homework of the teacher's list (HomeworkManager.GetAllHomeworkList / GetHomeworkListByType).
    /// </summary>
    public class HomeworkEntity
    {
        public string HwId { get; set; }
        public string CId { get; set; }
        /// <summary>How many students have handed it in, as text.</summary>
        public string CompeletNum { get; set; }
        public string ClassName { get; set; }
        public string HwType { get; set; }
        /// <summary>The text of the homework.</summary>
        public string HwContent { get; set; }
        public string PlanFinishTime { get; set; }
        public string CreateTime { get; set; }
        /// <summary>The attached files.</summary>
        public List<ResourceItem> ResourceList { get; set; }
    }

    /// <summary>The data of the paged homework list.</summary>
    public class Homeworks
    {
        public IList<HomeworkEntity> HomeWorkes { get; set; }
    }
}
