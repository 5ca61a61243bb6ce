// Stand-in for the XAML namespace mapping of WPFVisifire.Charts (Visifire WPF charts): callers
// set PlotArea.ShadowEnabled / PlotArea.BorderThickness on a Chart without a prefix, which XAML
// looks up in the default (presentation) namespace, so the chart types are mapped there too.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "Visifire.Charts")]
