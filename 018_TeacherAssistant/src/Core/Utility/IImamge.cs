using System.Windows.Media.Imaging;

namespace TeacherAssistant.Core.Utility
{
    /// <summary>
    /// 图片基础接口
    /// </summary>
    public interface IImamge
    {
        /// <summary>
        /// 获取图片唯一标识
        /// </summary>
        string ImageId { get; }

        /// <summary>
        /// 图片赋值
        /// </summary>
        BitmapImage SImage { get; set; }
    }
}
