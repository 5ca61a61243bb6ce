// Stand-in for Visifire.Charts.DataSeries, DataPoint and RenderAs (Visifire WPF charts): a series
// of points with its colour and chart type, as drawn by the stand-in Chart.
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Visifire.Charts
{
    public enum RenderAs
    {
        StackedBar,
        Spline
    }

    public class DataSeries
    {
        public ObservableCollection<DataPoint> DataPoints { get; } = new ObservableCollection<DataPoint>();

        public Brush Color { get; set; }

        public RenderAs RenderAs { get; set; }
    }

    public class DataPoint
    {
        public object XValue { get; set; }

        public double YValue { get; set; }

        public string ToolTipText { get; set; }
    }
}
