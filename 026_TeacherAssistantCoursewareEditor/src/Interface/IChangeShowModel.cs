namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 预览与制作模式间切换显示的元素
    /// </summary>
    public interface IChangeShowModel
    {
        void ChangeShowModel();

        void RevertShowModel();
    }
}
