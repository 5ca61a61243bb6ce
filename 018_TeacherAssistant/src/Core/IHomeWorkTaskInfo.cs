/*
 * Declares a contract for types that hold both a ResourceItem and a LocalHomeWork, each readable
 * and writable.
 */
using TeacherAssistant.Models.Homework;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 下载资源前的包信息和下载完成后的习题集信息接口
    /// </summary>
    public interface IHomeWorkTaskInfo
    {
        ResourceItem Res { get; set; }
        LocalHomeWork LocalRes { get; set; }
    }
}
