using System.Windows.Controls;

namespace MireRa.DrawingBoard.Core
{
    /// <summary>
    /// 一页白板上放置元素（<see cref="DesignerItem"/>）的画布
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        /// <summary>
        /// 操作记录的位置，-1 表示这页还没有记录
        /// </summary>
        public int LastRecordIndex { get; set; }

        public bool IsChanged { get; set; }
    }
}
