namespace TeacherAssistant.CoursewareEditor.BookStore.View
{
    /// <summary>
    /// 跳转类型(page or 列表）
    /// </summary>
    /// <param name="isBack">true：返回</param>
    public delegate void GoTo(bool isBack);
}
