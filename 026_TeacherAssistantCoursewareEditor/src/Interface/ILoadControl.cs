namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 页面显示时再载入资源的元素
    /// </summary>
    public interface ILoadControl
    {
        void LoadResource();
    }
}
