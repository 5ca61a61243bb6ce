namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 元素删除时释放所占资源
    /// </summary>
    public interface IDeleteRelease
    {
        void ReleaseObject();
    }
}
