using System;

namespace MireRa.DrawingBoard.Core.PageManager
{
    /// <summary>
    /// 白板的一页
    /// </summary>
    public class CourseBoard
    {
        /// <summary>
        /// 页的标识，墨迹层按它保存每页的笔迹
        /// </summary>
        public string PageGuid { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// 页号（从 1 起），缩略图上显示
        /// </summary>
        public string ThumbnailsNumber { get; set; }

        public string PageName { get; set; }

        public DesignerCanvas DesingerCanvas { get; } = new DesignerCanvas();
    }
}
