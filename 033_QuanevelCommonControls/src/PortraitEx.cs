using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 头像：the picture at ImageUrl (relative addresses are put after HttpUrlPrefix) inside the
    /// control's border.
    /// </summary>
    public class PortraitEx : Control
    {
        private Image image;

        static PortraitEx()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PortraitEx), new FrameworkPropertyMetadata(typeof(PortraitEx)));
        }

        public static readonly DependencyProperty HttpUrlPrefixProperty =
            DependencyProperty.Register("HttpUrlPrefix", typeof(string), typeof(PortraitEx), new PropertyMetadata(null, OnUrlChanged));

        public static readonly DependencyProperty ImageUrlProperty =
            DependencyProperty.Register("ImageUrl", typeof(string), typeof(PortraitEx), new PropertyMetadata(null, OnUrlChanged));

        public static readonly DependencyProperty Portrait_TypeProperty =
            DependencyProperty.Register("Portrait_Type", typeof(int), typeof(PortraitEx), new PropertyMetadata(0));

        public static readonly DependencyProperty IsAddedProperty =
            DependencyProperty.Register("IsAdded", typeof(bool), typeof(PortraitEx), new PropertyMetadata(false));

        public string HttpUrlPrefix
        {
            get { return (string)GetValue(HttpUrlPrefixProperty); }
            set { SetValue(HttpUrlPrefixProperty, value); }
        }

        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        public int Portrait_Type
        {
            get { return (int)GetValue(Portrait_TypeProperty); }
            set { SetValue(Portrait_TypeProperty, value); }
        }

        public bool IsAdded
        {
            get { return (bool)GetValue(IsAddedProperty); }
            set { SetValue(IsAddedProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            image = GetTemplateChild("PART_Image") as Image;
            ShowImage();
        }

        private static void OnUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PortraitEx)d).ShowImage();
        }

        /// <summary>
        /// An empty ImageUrl, or one that makes no address, leaves the picture empty.
        /// </summary>
        private void ShowImage()
        {
            if (image == null)
                return;
            image.Source = null;
            if (string.IsNullOrEmpty(ImageUrl))
                return;
            Uri uri;
            if (!Uri.TryCreate(ImageUrl, UriKind.Absolute, out uri)
                && !Uri.TryCreate((HttpUrlPrefix ?? string.Empty).TrimEnd('/') + "/" + ImageUrl.TrimStart('/'), UriKind.Absolute, out uri))
                return;
            try
            {
                image.Source = new BitmapImage(uri);
            }
            catch (Exception ex)
            {
                Log.Error("头像加载失败:" + uri, ex);
            }
        }
    }
}
