using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// Image that shows LoadingImage in its place while its Source is still downloading.
    /// </summary>
    public class TImage : Image
    {
        static TImage()
        {
            SourceProperty.OverrideMetadata(typeof(TImage), new FrameworkPropertyMetadata(OnSourceChanged));
        }

        public static readonly DependencyProperty LoadingImageProperty =
            DependencyProperty.Register("LoadingImage", typeof(ImageSource), typeof(TImage),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public ImageSource LoadingImage
        {
            get { return (ImageSource)GetValue(LoadingImageProperty); }
            set { SetValue(LoadingImageProperty, value); }
        }

        /// <summary>
        /// Whether the image may be stretched; styles read it. True by default.
        /// </summary>
        public static readonly DependencyProperty IsCanStretchProperty =
            DependencyProperty.Register("IsCanStretch", typeof(bool), typeof(TImage), new PropertyMetadata(true));

        public bool IsCanStretch
        {
            get { return (bool)GetValue(IsCanStretchProperty); }
            set { SetValue(IsCanStretchProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TImage image = (TImage)d;
            BitmapSource oldSource = e.OldValue as BitmapSource;
            if (oldSource != null && !oldSource.IsFrozen)
            {
                oldSource.DownloadCompleted -= image.Source_DownloadEnded;
                oldSource.DownloadFailed -= image.Source_DownloadFailed;
            }
            BitmapSource newSource = e.NewValue as BitmapSource;
            if (newSource != null && !newSource.IsFrozen && newSource.IsDownloading)
            {
                newSource.DownloadCompleted += image.Source_DownloadEnded;
                newSource.DownloadFailed += image.Source_DownloadFailed;
            }
        }

        private void Source_DownloadEnded(object sender, EventArgs e)
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        private void Source_DownloadFailed(object sender, ExceptionEventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            BitmapSource source = Source as BitmapSource;
            if (LoadingImage != null && source != null && source.IsDownloading)
            {
                dc.DrawImage(LoadingImage, new Rect(RenderSize));
                return;
            }
            base.OnRender(dc);
        }
    }
}
