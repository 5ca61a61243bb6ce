using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.Interface
{
    /// <summary>
    /// 元素引用的资源文件名（保存课件时打包）
    /// </summary>
    public interface IGetResourceXml
    {
        string ResourceName { get; }

        List<string> GetResourceXml();
    }
}
