using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MireRa.DrawingBoard.Core.PageManager;
using MireRa.Ink.Pen;

namespace MireRa.InkBoard
{
    /// <summary>
    /// 白板窗口的数据（PropertyChanged.Fody 加上变更通知）
    /// </summary>
    public class MainWindowVM : INotifyPropertyChanged
    {
        /// <summary>
        /// 缩略图相对页面的大小
        /// </summary>
        private const double ThumbnailScale = 0.25;

        private readonly MainWindow window;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 画笔颜色改了
        /// </summary>
        public event Action<Color> OnColorChanged;

        public event Action<StrokeCollection> AddMinStrokeCollection;

        public event Action<string> SaveBackgroundID;

        public Course CourseInstance { get; } = new Course();

        /// <summary>
        /// 页面白色底的不透明度
        /// </summary>
        public double IOpacity { get; set; }

        public BoardEditingMode CurrentBoardEditingMode { get; set; }

        public MainWindowVM(MainWindow window)
        {
            this.window = window;
            CourseInstance.PModel.PropertyChanged += PModel_PropertyChanged;
        }

        private void PModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PenModel.PenColor))
            {
                OnColorChanged?.Invoke(CourseInstance.PModel.PenColor);
            }
        }

        /// <summary>
        /// 把当前页（元素和墨迹）存成缩略图：程序目录 Thumbnails\页名.png
        /// </summary>
        public void SaveThumbnailImages()
        {
            CourseBoard board = CourseInstance.CurrentBoard;
            FrameworkElement page = window.gridContainer;
            if (board == null || page.ActualWidth < 1 || page.ActualHeight < 1)
            {
                return;
            }
            // 以较低的 DPI 渲染，得到按 ThumbnailScale 缩小的图
            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(page.ActualWidth * ThumbnailScale), (int)Math.Ceiling(page.ActualHeight * ThumbnailScale),
                96 * ThumbnailScale, 96 * ThumbnailScale, PixelFormats.Pbgra32);
            bitmap.Render(page);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Thumbnails");
            Directory.CreateDirectory(folder);
            using (FileStream stream = File.Create(Path.Combine(folder, board.PageName + ".png")))
            {
                encoder.Save(stream);
            }
        }
    }
}
