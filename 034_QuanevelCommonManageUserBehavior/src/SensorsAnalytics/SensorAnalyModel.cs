using System.Web.UI;

namespace Quanevel.Common.ManageUserBehavior.SensorsAnalytics
{
    /// <summary>
    /// Holds one event's details. The single-argument upload sends every non-null public field
    /// under its exact field name, so renaming a field renames the reported property and adding one
    /// adds a property. commentContent and comment_content are separate keys.
    /// </summary>
    public class SensorAnalyModel
    {
        /// <summary>
        /// In that upload a null field is left out of the event rather than sent empty.
        /// </summary>
        public string reportContent;
        public string result_score;
        public string excerciseCount; 
        /// <summary>
        /// Separate from chapterId; the dictionary-taking upload reports chapterId under this same
        /// key "resChapter".
        /// </summary>
        public string resChapter;
        public string keywords;
        public string hasResult;
        /// <summary>
        /// 对象类型
        /// </summary>
        public string object_type;
        /// <summary>
        /// 对象类型id
        /// </summary>
        public string object_id;
        /// <summary>
        /// 对象名称
        /// </summary>
        public string object_name;
        /// <summary>
        /// 资源类型名称
        /// </summary>
        public string resCategory;
        /// <summary>
        /// 资源格式
        /// </summary>
        public string resFormat;
        /// <summary>
        /// 互动资源题型
        /// </summary>
        public string interactResType;
        /// <summary>
        /// 来源栏目
        /// </summary>
        public string sourceColumn;
        /// <summary>
        /// 评分
        /// </summary>
        public string score;
        /// <summary>
        /// 评语
        /// </summary>
        public string commentContent;
        /// <summary>
        /// 标签
        /// </summary>
        public string tags;
        /// <summary>
        /// 提交个数
        /// </summary>
        public string number;
        /// <summary>
        /// 导学内容类型
        /// </summary>
        public string guidanceType;
        /// <summary>
        /// 习题类型
        /// </summary>
        public string excerciseType;
        /// <summary>
        /// 导学类型
        /// </summary>
        public string homeworkType;
        /// <summary>
        /// 父级业务
        /// </summary>
        public string context_parent;
        /// <summary>
        /// 接收对象人数
        /// </summary>
        public string students;
        /// <summary>
        /// 作业类型
        /// </summary>
        public string pushType;
        /// <summary>
        /// 作业形式
        /// </summary>
        public string sendType;

        /// <summary>
        /// 资源标题
        /// </summary>
        public string resTitle;
        /// <summary>
        /// 资源发布时间
        /// </summary>
        public string resCreateTime;
        /// <summary>
        /// 资源id
        /// </summary>
        public string resourceID;
        /// <summary>
        /// 资源大小
        /// </summary>
        public string resSize;
        /// <summary>
        /// 预览/播放url
        /// </summary>
        public string resViewUrl;
        /// <summary>
        /// 收藏/下载url
        /// </summary>
        public string resDownloadUrl;
        /// <summary>
        /// 资源提供方名称
        /// </summary>
        public string resProvider;

        /// <summary>
        /// 学段ID（学前1，小学2，初中3，高中4，中职5）
        /// </summary>
        public string periodId;
        /// <summary>
        /// 学段名称（学前、小学、初中、高中、中职）
        /// </summary>
        public string periodName;
        /// <summary>
        /// 学科ID
        /// </summary>
        public string subjectId;
        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName;
        /// <summary>
        /// 年级ID
        /// </summary>
        public string gradeId;
        /// <summary>
        /// 年级名称
        /// </summary>
        public string gradeName;
        /// <summary>
        /// 教材版本ID
        /// </summary>
        public string textbookId;
        /// <summary>
        /// 教材版本名称
        /// </summary>
        public string textbookName;
        /// <summary>
        /// 章节ID
        /// </summary>
        public string chapterId;
        /// <summary>
        /// 章节名称
        /// </summary>
        public string chapterName;

        /// <summary>
        /// 统计类型
        /// </summary>
        public string statisticalType;
        /// <summary>
        /// 评论内容
        /// </summary>
        public string comment_content;
        /// <summary>
        /// 课前预习类型
        /// </summary>
        public string prelessonType;
        /// <summary>
        /// 教案类型
        /// </summary>
        public string lessonPlanType;

        public string pageNum;

        /// <summary>
        /// Never sent as a property; its member name becomes the event name, and it holds the
        /// enum's zero value when left unset.
        /// </summary>
        public SensorAnalyEventEnum eventEnum;
    }
}
