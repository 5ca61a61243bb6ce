/*
 * Plain serializable data holder for deleting a difference file: new file path, platform codes and
 * user session id.
 */
using System;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// 删除差异化文件数据实体
    /// </summary>
    [Serializable()]
    public class DeleteDifferenceFileClass
    {
        public string newFilePath { get; set; }

        public string platformCode { get; set; }

        public string userSessionId { get; set; }

        public string loginPlatformCode { get; set; }
    }
}
