using System.ComponentModel;
using System.Windows.Media;

namespace MireRa.Ink.Pen
{
    /// <summary>
    /// 画笔的颜色和粗细（PropertyChanged.Fody 加上变更通知）
    /// </summary>
    public class PenModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Color PenColor { get; set; }

        public double PenThickness { get; set; }
    }
}
