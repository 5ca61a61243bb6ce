using System.Collections.Generic;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// 章节 模型
    /// </summary>
    public class ChapterModel
    {
        /// <summary>
        /// 章节显示的标题
        /// </summary>
        public string Title { get; set; }

        public string IsParent { get; set; }

        /// <summary>
        /// 章节ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 显示结束的章节位置
        /// </summary>
        public int ShowEnd { get; set; }

        /// <summary>
        /// 下级章节
        /// </summary>
        public List<ChapterModel> Chapters { get { return chapters; } set { chapters = value; } }
        /// <summary>
        /// Starts as an empty list, so children can be added without creating one first. It becomes
        /// null only if null is assigned through the setter.
        /// </summary>
        private List<ChapterModel> chapters = new List<ChapterModel>();

        /// <summary>
        /// 显示开始的章节位置
        /// </summary>
        public int ShowStart { get; set; }

        /// <summary>
        /// 结束的章节位置
        /// </summary>
        public int End { get; set; }

        /// <summary>
        /// 开始的章节位置
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// 父节点ID
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 章节CODE
        /// </summary>
        public string ShowCode { get; set; }
    }
}
