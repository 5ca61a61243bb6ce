using System.Collections.Generic;

namespace TeacherAssistant.Models.OnlineTest
{
    /// <summary>
    /// 试题解析封装类
    /// </summary>
    public class Analysis
    {
        /// <summary>
        /// 答案
        /// </summary>
        public string Answer { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 考点
        /// </summary>
        public List<QuesPoint> PointList { get; set; }

        /// <summary>
        /// 解析答案
        /// </summary>
        public string QuesAnswer { get; set; }

        /// <summary>
        /// 解析
        /// </summary>
        public string QuesComment { get; set; }

        /// <summary>
        /// 题目
        /// </summary>
        public string Topic { get; set; }
    }

    /// <summary>
    /// 考点封装类
    /// </summary>
    public class QuesPoint
    {
        /// <summary>
        /// 知识点ID
        /// </summary>
        public string PointId { get; set; }
        /// <summary>
        /// 知识点名称
        /// </summary>
        public string PointName { get; set; }
        /// <summary>
        /// 知识点路径
        /// </summary>
        public string PointShowname { get; set; }
    }

}
