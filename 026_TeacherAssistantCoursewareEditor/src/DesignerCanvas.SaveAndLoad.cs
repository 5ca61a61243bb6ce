namespace TeacherAssistant.CoursewareEditor.Core
{
    public partial class DesignerCanvas
    {
        /// <summary>
        /// 页面含有画成缩略图时显示不对的元素（题目、PPT、公式、教学模板等），加载时设置。
        /// </summary>
        public bool IsVisualWrong { get; set; }
    }
}
