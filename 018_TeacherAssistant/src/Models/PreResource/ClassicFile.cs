using System;

namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// 精品资源: a resource file of the classic (and educational cloud) lists.
    /// </summary>
    [Serializable]
    public class ClassicFile
    {
    }
}
