namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 页面切换时载入和移除图片
    /// </summary>
    public interface IImageControlLoadRemove
    {
        void Load();

        void Remove();
    }
}
