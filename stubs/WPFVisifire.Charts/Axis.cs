// Stand-in for Visifire.Charts.Axis, AxisLabels and PlotArea (Visifire WPF charts): axis and
// plot-area settings set in XAML, only held (the stand-in Chart draws no axes). AxisLabels is a
// control so that a Style may target it; FontColor is a dependency property for its setters.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Charts
{
    public class Axis
    {
        public bool Enabled { get; set; }

        public double TickLength { get; set; }

        public double TickThickness { get; set; }

        public string TickLocation { get; set; }

        public double AxisLineThickness { get; set; }

        public Style AxisLabelStyle { get; set; }
    }

    public class AxisLabels : Control
    {
        public static readonly DependencyProperty FontColorProperty =
            DependencyProperty.Register("FontColor", typeof(Brush), typeof(AxisLabels));

        public Brush FontColor
        {
            get { return (Brush)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
    }

    public static class PlotArea
    {
        public static readonly DependencyProperty ShadowEnabledProperty =
            DependencyProperty.RegisterAttached("ShadowEnabled", typeof(bool), typeof(PlotArea));

        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.RegisterAttached("BorderThickness", typeof(Thickness), typeof(PlotArea));

        public static bool GetShadowEnabled(DependencyObject d) { return (bool)d.GetValue(ShadowEnabledProperty); }

        public static void SetShadowEnabled(DependencyObject d, bool value) { d.SetValue(ShadowEnabledProperty, value); }

        public static Thickness GetBorderThickness(DependencyObject d) { return (Thickness)d.GetValue(BorderThicknessProperty); }

        public static void SetBorderThickness(DependencyObject d, Thickness value) { d.SetValue(BorderThicknessProperty, value); }
    }
}
