using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.SaveAndLoad
{
    /// <summary>
    /// 缩略图的生成与缩放。
    /// </summary>
    public class SaveAndLoadBase
    {
        /// <summary>
        /// 正在写临时缩略图的线程；保存前调用方等它清空。
        /// </summary>
        public static Dictionary<Thread, string> SaveTempThumbnailThreadsDic = new Dictionary<Thread, string>();

        /// <summary>
        /// 读入图片并缩放为 width x height 的 PNG 字节。
        /// </summary>
        public static byte[] ResizeImageBySize(string filePath, int width, int height)
        {
            return ResizeImage(File.ReadAllBytes(filePath), width, height, ImageFormat.Png);
        }

        /// <summary>
        /// 把画布画成 width x height 的图片文件。
        /// </summary>
        public static void SaveToImage(DesignerCanvas canvas, int width, int height, string path, ImageFormat format)
        {
            byte[] image = RenderToPng(canvas);
            File.WriteAllBytes(path, ResizeImage(image, width, height, format));
        }

        /// <summary>
        /// 在界面线程画出页面，在后台线程缩放并写文件；isThumbnail 为 true 时同时更新页面列表的小图。
        /// </summary>
        public static void SaveToTempImage(CoursePage page, int width, int height, string path, ImageFormat format, bool isThumbnail)
        {
            byte[] image = RenderToPng(page.DesingerCanvas);
            if (isThumbnail)
            {
                page.ThumbnailImage = ToBitmapImage(ResizeImage(image, 88, 66, ImageFormat.Png));
            }
            Thread thread = new Thread(() =>
            {
                try
                {
                    File.WriteAllBytes(path, ResizeImage(image, width, height, format));
                }
                catch (Exception ex)
                {
                    CommonUtils.Logger.Log.Error("保存临时缩略图失败", ex);
                }
                finally
                {
                    lock (SaveTempThumbnailThreadsDic)
                    {
                        SaveTempThumbnailThreadsDic.Remove(Thread.CurrentThread);
                    }
                }
            });
            thread.IsBackground = true;
            lock (SaveTempThumbnailThreadsDic)
            {
                SaveTempThumbnailThreadsDic.Add(thread, path);
            }
            thread.Start();
        }

        static byte[] RenderToPng(FrameworkElement element)
        {
            int width = (int)Math.Max(1, Math.Ceiling(element.ActualWidth));
            int height = (int)Math.Max(1, Math.Ceiling(element.ActualHeight));
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, width, height));
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        static byte[] ResizeImage(byte[] image, int width, int height, ImageFormat format)
        {
            using (MemoryStream source = new MemoryStream(image))
            using (System.Drawing.Image original = System.Drawing.Image.FromStream(source))
            using (Bitmap resized = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(resized))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(original, 0, 0, width, height);
                }
                using (MemoryStream result = new MemoryStream())
                {
                    resized.Save(result, format);
                    return result.ToArray();
                }
            }
        }

        static BitmapImage ToBitmapImage(byte[] bytes)
        {
            BitmapImage image = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.StreamSource = stream;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            }
            return image;
        }
    }
}
