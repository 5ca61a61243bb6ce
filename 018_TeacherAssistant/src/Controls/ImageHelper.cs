using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;

namespace TeacherAssistant
{
    /// <summary>
    /// Pictures of the program: the attached image name of an Image (the picture is taken from the
    /// program's Images folder, ".png" when the name has no extension; ImageType and ImageState are kept
    /// with it), thumbnails (the classroom blackboard pictures) and loading a picture by its path.
    /// </summary>
    public static class ImageHelper
    {
        public static readonly DependencyProperty ImageNameProperty = DependencyProperty.RegisterAttached(
            "ImageName", typeof(string), typeof(ImageHelper), new PropertyMetadata(null, OnImageNameChanged));

        public static readonly DependencyProperty ImageTypeProperty = DependencyProperty.RegisterAttached(
            "ImageType", typeof(string), typeof(ImageHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty ImageStateProperty = DependencyProperty.RegisterAttached(
            "ImageState", typeof(string), typeof(ImageHelper), new PropertyMetadata(null));

        public static string GetImageName(DependencyObject obj) { return (string)obj.GetValue(ImageNameProperty); }
        public static void SetImageName(DependencyObject obj, string value) { obj.SetValue(ImageNameProperty, value); }
        public static string GetImageType(DependencyObject obj) { return (string)obj.GetValue(ImageTypeProperty); }
        public static void SetImageType(DependencyObject obj, string value) { obj.SetValue(ImageTypeProperty, value); }
        public static string GetImageState(DependencyObject obj) { return (string)obj.GetValue(ImageStateProperty); }
        public static void SetImageState(DependencyObject obj, string value) { obj.SetValue(ImageStateProperty, value); }

        private static void OnImageNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var name = e.NewValue as string;
            if (!(d is Image image) || string.IsNullOrEmpty(name)) return;
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", Path.HasExtension(name) ? name : name + ".png");
            if (File.Exists(path)) image.Source = new BitmapImage(new Uri(path));
        }

        /// <summary>
        /// Writes a copy of the picture scaled to fit width x height (aspect kept, never enlarged)
        /// to destFile in the given format.
        /// </summary>
        public static void PicSized(string sourceFile, string destFile, int width, int height, ImageFormat format)
        {
            using (var source = System.Drawing.Image.FromFile(sourceFile))
            {
                double scale = Math.Min(1.0, Math.Min((double)width / source.Width, (double)height / source.Height));
                int w = Math.Max(1, (int)Math.Round(source.Width * scale));
                int h = Math.Max(1, (int)Math.Round(source.Height * scale));
                using (var thumb = new System.Drawing.Bitmap(w, h))
                {
                    using (var g = System.Drawing.Graphics.FromImage(thumb))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(source, 0, 0, w, h);
                    }
                    thumb.Save(destFile, format);
                }
            }
        }

        /// <summary>
        /// The picture at the path, loaded at once (the file is not kept open).
        /// </summary>
        public static BitmapImage PathToBitmapImageUri(this string filePath)
        {
            return Quanevel.Common.Utility.ImageHelper.PathToBitmapImage(filePath);
        }
    }
}
