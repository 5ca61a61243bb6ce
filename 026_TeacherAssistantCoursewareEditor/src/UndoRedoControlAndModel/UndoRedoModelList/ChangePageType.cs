namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    /// <summary>
    /// 切换页面的类型(颜色 图片 主题)
    /// </summary>
    public enum ChangePageType
    {
        /// <summary>
        /// 颜色
        /// </summary>
        Color,
        /// <summary>
        /// 图片
        /// </summary>
        Image,
        /// <summary>
        /// 主题
        /// </summary>
        Theme
    }
}
