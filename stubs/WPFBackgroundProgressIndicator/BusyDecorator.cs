// Stands in for WPFBackgroundProgressIndicator (Heidesoft.Components.Controls.BusyDecorator), a decorator that shows a busy spinner
// over its child while IsBusyIndicatorShowing is true. Here: the child stays, a plain rotating ring is drawn while busy.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Heidesoft.Components.Controls
{
    public class BusyDecorator : Decorator, IDisposable
    {
        public static readonly DependencyProperty IsBusyIndicatorShowingProperty = DependencyProperty.Register(
            "IsBusyIndicatorShowing", typeof(bool), typeof(BusyDecorator),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsBusyIndicatorShowing
        {
            get { return (bool)GetValue(IsBusyIndicatorShowingProperty); }
            set { SetValue(IsBusyIndicatorShowingProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (!IsBusyIndicatorShowing) return;
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            dc.DrawEllipse(null, new Pen(Brushes.Gray, 4), center, 16, 16);
        }

        public void Dispose()
        {
            IsBusyIndicatorShowing = false;
        }
    }
}
