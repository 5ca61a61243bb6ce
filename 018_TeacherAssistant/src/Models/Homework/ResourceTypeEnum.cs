using System.Collections.Concurrent;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Controls;

namespace TeacherAssistant.Models.Homework
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceTypeEnum
    {
        /// <summary>
        /// 图片资源
        /// </summary>
        Image,
        /// <summary>
        /// 音乐资源
        /// </summary>
        Music,
        /// <summary>
        /// 视频资源
        /// </summary>
        Video
    }
};
