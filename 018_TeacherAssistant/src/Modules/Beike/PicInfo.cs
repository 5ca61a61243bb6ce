using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// A page picture of a slide courseware (OldUrl: the preview image made from the slides).
    /// </summary>
    public class PicInfo
    {
        public string OldUrl { get; set; }
    }

    /// <summary>
    /// Makes a courseware folder's thumbnails from its page pictures: the picture itself in
    /// Thumbnails, and 120x90, 160x120 and 320x240 copies (page_1_12090.png ...) in
    /// ShowInServerThumbnails, as the sync and the server read them.
    /// </summary>
    public class PicInfoCreater
    {
        private static readonly Size[] ServerSizes = { new Size(120, 90), new Size(160, 120), new Size(320, 240) };

        public void CreatePicToLocal(List<PicInfo> pics, string coursewareDir)
        {
            string thumbnails = Path.Combine(coursewareDir, "Thumbnails");
            string serverThumbnails = Path.Combine(coursewareDir, "ShowInServerThumbnails");
            Directory.CreateDirectory(thumbnails);
            Directory.CreateDirectory(serverThumbnails);
            foreach (PicInfo pic in pics)
            {
                if (string.IsNullOrEmpty(pic.OldUrl) || !File.Exists(pic.OldUrl)) continue;
                File.Copy(pic.OldUrl, Path.Combine(thumbnails, Path.GetFileName(pic.OldUrl)), true);
                string name = Path.GetFileNameWithoutExtension(pic.OldUrl);
                using (Image source = Image.FromFile(pic.OldUrl))
                {
                    foreach (Size size in ServerSizes)
                    {
                        // Fitted into the box, keeping the aspect ratio, centred on white.
                        double scale = System.Math.Min(1.0, System.Math.Min((double)size.Width / source.Width, (double)size.Height / source.Height));
                        int w = (int)(source.Width * scale), h = (int)(source.Height * scale);
                        using (Bitmap target = new Bitmap(size.Width, size.Height))
                        using (Graphics g = Graphics.FromImage(target))
                        {
                            g.Clear(Color.WhiteSmoke);
                            g.DrawImage(source, (size.Width - w) / 2, (size.Height - h) / 2, w, h);
                            target.Save(Path.Combine(serverThumbnails, string.Format("{0}_{1}{2}.png", name, size.Width, size.Height)), ImageFormat.Png);
                        }
                    }
                }
            }
        }
    }
}
