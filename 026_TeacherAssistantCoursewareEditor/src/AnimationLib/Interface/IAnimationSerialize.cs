namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Interface
{
    /// <summary>
    /// 动画序列化接口
    /// </summary>
    public interface IAnimationSerialize
    {
        /// <summary>
        /// 序列化数据到XML
        /// </summary>
        /// <returns></returns>
        string SerializeToXml();

    }
}
