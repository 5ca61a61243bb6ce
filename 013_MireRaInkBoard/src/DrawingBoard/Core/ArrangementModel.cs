using System.ComponentModel;

namespace MireRa.DrawingBoard.Core
{
    /// <summary>
    /// 元素在画布上的位置和大小（PropertyChanged.Fody 加上变更通知）
    /// </summary>
    public class ArrangementModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public double LocationX { get; set; }

        public double LocationY { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
