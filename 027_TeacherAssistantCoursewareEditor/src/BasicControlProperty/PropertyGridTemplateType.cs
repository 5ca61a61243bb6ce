namespace TeacherAssistant.CoursewareEditor.Model.BasicControlProperty
{
    /// <summary>
    /// 属性表模板
    /// </summary>
    public enum PropertyGridTemplateType
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 图形
        /// </summary>
        Shape,
        /// <summary>
        /// 线条
        /// </summary>
        Line,
        /// <summary>
        /// 文本编辑器
        /// </summary>
        TextEditor,
        /// <summary>
        /// 版式类
        /// </summary>
        PlatContext
    }
}
