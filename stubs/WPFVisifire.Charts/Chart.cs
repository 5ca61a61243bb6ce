// Stand-in for Visifire.Charts.Chart (Visifire WPF charts): holds its axes and data series and
// draws each series plainly (Spline as a line through its points, any other as bars); the look
// switches (animation, shadow, 3D, lighting, toolbar, scrolling) are only held.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Visifire.Charts
{
    [ContentProperty("Series")]
    public class Chart : Control
    {
        public Chart()
        {
            Series.CollectionChanged += (s, e) => InvalidateVisual();
        }

        public ObservableCollection<DataSeries> Series { get; } = new ObservableCollection<DataSeries>();

        public ObservableCollection<Axis> AxesX { get; } = new ObservableCollection<Axis>();

        public ObservableCollection<Axis> AxesY { get; } = new ObservableCollection<Axis>();

        public bool AnimationEnabled { get; set; }

        public bool ShadowEnabled { get; set; }

        public bool ToolBarEnabled { get; set; }

        public bool EnableFlowControl { get; set; }

        public bool View3D { get; set; }

        public bool ScrollingEnabled { get; set; }

        public bool LightingEnabled { get; set; }

        protected override void OnRender(DrawingContext dc)
        {
            var area = new Rect(Padding.Left, Padding.Top,
                System.Math.Max(0, ActualWidth - Padding.Left - Padding.Right),
                System.Math.Max(0, ActualHeight - Padding.Top - Padding.Bottom));
            dc.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));
            var points = Series.SelectMany(s => s.DataPoints).ToList();
            if (points.Count == 0 || area.Width == 0 || area.Height == 0)
                return;
            double max = System.Math.Max(points.Max(p => p.YValue), 1);
            foreach (var series in Series.Where(s => s.DataPoints.Count > 0))
            {
                var brush = series.Color ?? Brushes.SteelBlue;
                double step = area.Width / series.DataPoints.Count;
                for (int i = 0; i < series.DataPoints.Count; i++)
                {
                    double x = area.Left + step * (i + 0.5);
                    double y = area.Bottom - area.Height * series.DataPoints[i].YValue / max;
                    if (series.RenderAs != RenderAs.Spline)
                        dc.DrawRectangle(brush, null, new Rect(x - step / 4, y, step / 2, area.Bottom - y));
                    else if (i > 0)
                        dc.DrawLine(new Pen(brush, 2), new Point(x - step,
                            area.Bottom - area.Height * series.DataPoints[i - 1].YValue / max), new Point(x, y));
                }
            }
        }
    }
}
