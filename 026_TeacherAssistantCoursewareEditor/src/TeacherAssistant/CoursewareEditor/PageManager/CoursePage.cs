/*
 * Holds the editable state of one courseware page: its DesignerCanvas, thumbnail image and brush
 * with their visibilities, name, comment, GUID and background image paths. Every property setter
 * raises change notification through Notify. Setting BackgroundImagePath or BackgroundImagePathBig
 * rebuilds the canvas background through InitImage, but only if the canvas is already in Edit or
 * Play mode, so the display mode must be set before the path. InitImage reads from a static brush
 * cache keyed by file path that all pages share. The cache only grows while the static CanSave is
 * true, and ClearBackgroundList empties it.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using Quanevel.Common.ManageUserBehavior;
using System.Linq;
using System.Windows.Shapes;

namespace TeacherAssistant.CoursewareEditor.PageManager
{
    public class CoursePage : ObservableObject
    {
        /// <summary>
        /// Starts true. The BackgroundImagePath setter recomputes it from the file name on each
        /// non-null path; a null path leaves it as it was.
        /// </summary>
        public bool IsBKChangeWithThemeChange = true;

        private bool isLoaded;//是否载入
        /// <summary>
        /// 是否已经加载
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
            set
            {
                isLoaded = value;
                Notify("IsLoaded");
            }
        }

        /// <summary>
        /// Public field behind IsPageEventLoaded; writing it directly skips the notification.
        /// </summary>
        public bool isPageEventLoaded;
        /// <summary>
        /// 是否加载页面事件
        /// </summary>
        public bool IsPageEventLoaded
        {
            get { return isPageEventLoaded; }
            set
            {
                isPageEventLoaded = value;
                Notify("IsPageEventLoaded");
            }
        }

        /// <summary>
        /// Public field behind IsReplaceThumbnail; direct writes raise no notification.
        /// </summary>
        public bool isReplaceThumbnail;
        /// <summary>
        /// 是否替换了缩略图
        /// 这里用于判断当替换背景图片时
        /// 如果页面替换了缩略图
        /// 就不在生成缩略图
        /// </summary>
        public bool IsReplaceThumbnail
        {
            get { return isReplaceThumbnail; }
            set
            {
                isReplaceThumbnail = value;
                Notify("IsReplaceThumbnail");
            }
        }

        /// <summary>
        /// Public field behind IsRevertBackground; direct writes raise no notification.
        /// </summary>
        public bool isRevertBackground;
        /// <summary>
        /// 是否恢复背景图片操作
        /// </summary>
        public bool IsRevertBackground
        {
            get { return isRevertBackground; }
            set
            {
                isRevertBackground = value;
                Notify("IsRevertBackground");
            }
        }

        private bool isChangedBackground;
        /// <summary>
        /// 背景图片是否改变
        /// </summary>
        public bool IsChangedBackground
        {
            get { return isChangedBackground; }
            set
            {
                isChangedBackground = value;
                Notify("IsChangedBackground");
            }
        }

        /// <summary>
        /// 全部改变背景标志
        /// </summary>
        public bool isChangeBackgroundAll;
        /// <summary>
        /// 是否全部改变背景
        /// 更换风格处理
        /// </summary>
        public bool IsChangeBackgroundAll
        {
            get { return isChangeBackgroundAll; }
            set
            {
                isChangeBackgroundAll = value;
                Notify("IsChangeBackgroundAll");
            }
        }

        /// <summary>
        /// Each page starts with its own canvas. The background setters work on whatever canvas is
        /// current at the time they run, so a canvas assigned later gets no background until a path
        /// is set again.
        /// </summary>
        private DesignerCanvas designerCanvas = new DesignerCanvas();
        /// <summary>
        /// 当前画布
        /// </summary>
        public DesignerCanvas DesingerCanvas
        {
            get { return designerCanvas; }
            set
            {
                designerCanvas = value;
                Notify("DesingerCanvas");
            }
        }

        private BitmapImage thumbnailImage = new BitmapImage();
        /// <summary>
        /// 页面缩略图
        /// 用与本地数据交互 用于存储 缩略图在此页
        /// </summary>
        public BitmapImage ThumbnailImage
        {
            get { return thumbnailImage; }
            set
            {
                thumbnailImage = value;
                Notify("ThumbnailImage");
            }
        }

        /// <summary>
        /// The image thumbnail starts Visible while the brush thumbnail below starts Collapsed, so
        /// the image is the one shown at first.
        /// </summary>
        private Visibility thumbnailImageVis = System.Windows.Visibility.Visible;
        /// <summary>
        /// 页面缩略图影像
        /// 用于界面显示 每页缩略图
        /// </summary>
        public Visibility ThumbnailImageVis
        {
            get { return thumbnailImageVis; }
            set
            {
                thumbnailImageVis = value;
                Notify("ThumbnailImageVis");
            }
        }

        private VisualBrush thumbnailBrush = new VisualBrush();
        /// <summary>
        /// 页面缩略图画笔
        /// 用于界面显示 每页的缩略图
        /// </summary>
        public VisualBrush ThumbnailBrush
        {
            get { return thumbnailBrush; }
            set
            {
                // A null brush is ignored and the old one is kept, but Notify still fires, so
                // bindings re-read the unchanged brush.
                if (value != null)
                {
                    thumbnailBrush = value;
                }
                Notify("ThumbnailBrush");
            }
        }

        private Visibility thumbnailBrushVis = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 页面缩略图画笔
        /// 用于界面显示 每页的缩略图
        /// </summary>
        public Visibility ThumbnailBrushVis
        {
            get { return thumbnailBrushVis; }
            set
            {
                thumbnailBrushVis = value;
                Notify("ThumbnailBrushVis");
            }
        }

        private string thumbnailsNumber = "1";
        /// <summary>
        /// 缩略图统计 (每一个缩略图 当前隔多少张其它缩略图)
        /// </summary>
        public string ThumbnailsNumber
        {
            get { return thumbnailsNumber; }
            set
            {
                // Notifies only on a real change by string equality, so setting "1" again raises
                // nothing.
                if (value != thumbnailsNumber)
                {
                    thumbnailsNumber = value;
                    Notify("ThumbnailsNumber");
                }
            }
        }

        private string pageName = "";
        /// <summary>
        /// 页名
        /// </summary>
        public string PageName
        {
            get { return pageName; }
            set
            {
                pageName = value;
                Notify("PageName");
            }
        }

        private string pageComment = "";
        /// <summary>
        /// 页注释
        /// </summary>
        public string PageComment
        {
            get { return pageComment; }
            set
            {
                pageComment = value;
                Notify("PageComment");
            }
        }

        /// <summary>
        /// Each new page gets a fresh GUID string.
        /// </summary>
        private string pageGuid = Guid.NewGuid().ToString();
        /// <summary>
        ///页GUId
        /// </summary>
        public string PageGuid
        {
            get
            {
                // The getter never returns null or empty. It regenerates the GUID silently, with
                // no Notify, after the setter has stored an empty value.
                if (string.IsNullOrEmpty(pageGuid))
                {
                    pageGuid = Guid.NewGuid().ToString();
                }
                return pageGuid;
            }
            set
            {
                // The check parses the incoming value. A GUID that is null or
                // empty is regenerated by the getter.
                Guid parsedGuid = Guid.Empty;
                // Any other text, for example "abc", is dropped: the old GUID stays and no
                // notification is sent. Accepted text is stored exactly as given, braces or case
                // included, not in a normalized form.
                if (string.IsNullOrEmpty(value) || Guid.TryParse(value, out parsedGuid))
                {
                    pageGuid = value;
                    Notify("PageGuid");
                }
            }
        }

        /// <summary>
        /// Time-based default from GetPageTempThumbnailImageName, computed when the page is
        /// constructed.
        /// </summary>
        private string pageTempThumbnailImageName = GetPageTempThumbnailImageName();
        public string PageTempThumbnailImageName
        {
            get { return pageTempThumbnailImageName; }
            set
            {
                pageTempThumbnailImageName = value;
                Notify("PageTempThumbnailImageName");
            }
        }

        /// <summary>
        /// 背景图像资源文件路径
        /// </summary>
        private string backgroundImagePath;
        /// <summary>
        /// 背景路径
        /// </summary>
        public string BackgroundImagePath
        {
            get
            {
                return backgroundImagePath;
            }
            set
            {
                // Null clears the canvas background directly, without a cache lookup, and leaves
                // IsBKChangeWithThemeChange unchanged.
                if (value == null)
                {
                    backgroundImagePath = value;
                    DesingerCanvas.Background = null;
                }
                else
                {
                    //修改背景路径
                    backgroundImagePath = value.Replace(@"\\", @"\");
                    
                    string file = System.IO.Path.GetFileName(value);
                    // The match is case-sensitive: "Main.png" or a name containing
                    // "Child_All_Common" counts as a theme background, but "main.png" does not.
                    if (file == "Child.png" || file == "Main.png" || file.Contains("Child_All_Common") || file.Contains("Main_All_Common"))
                    {
                        IsBKChangeWithThemeChange = true;
                    }
                    else
                    {
                        IsBKChangeWithThemeChange = false;
                    }
                    //为了重新渲染图片
                    DesingerCanvas.Background = null;
                    // In any mode other than Edit, the background is left null after the path is
                    // stored. The 1024x768 size is only the decode size passed on to InitImage.
                    if (designerCanvas.DisplayMode == Core.Model.DisplayMode.Edit)
                    {
                        DesingerCanvas.Background = InitImage(backgroundImagePath, new Size(1024, 768));
                    }
                }

                Notify("BackgroundImagePath");

            }
        }

        /// <summary>
        /// 全屏模式下的背景以及其他资源 如动画资源等 动画资源是暂时的，以后有可能会变
        /// </summary>
        private string backgroundImagePathBig;
        public string BackgroundImagePathBig
        {
            get { return backgroundImagePathBig; }
            set
            {
                string path;
                // An empty or null value is stored as "", and the normal background path is used
                // in its place.
                if (string.IsNullOrEmpty(value))
                {
                    backgroundImagePathBig = "";
                    path = backgroundImagePath;
                }
                else
                {
                    backgroundImagePathBig = value.Replace(@"\\", @"\");
                    path = backgroundImagePathBig;
                }

                // Only in Play mode: the normal background becomes transparent and the full-screen
                // brush is built at the image's real size, because Size.Empty is passed.
                if (DesingerCanvas.DisplayMode == DisplayMode.Play)
                {
                    DesingerCanvas.BackgroundFull = null;
                    DesingerCanvas.Background = new SolidColorBrush(Colors.Transparent);
                    // InitImage returns a white SolidColorBrush for a missing or unreadable file,
                    // so the cast yields null and BackgroundFull stays null. The cache key ignores
                    // size, so a brush cached earlier at 1024x768 in Edit mode is reused here.
                    // Setting Stretch then changes that shared cached instance.
                    ImageBrush brush = InitImage(path, Size.Empty) as ImageBrush;
                    if (brush != null)
                    {
                        DesingerCanvas.BackgroundFull = brush;
                        brush.Stretch = Stretch.Fill;
                    }
                }
                Notify("BackgroundImagePathBig");
            }
        }

        /// <summary>
        /// Static, so one flag governs caching for every page at once.
        /// </summary>
        private static bool canSave = false;
        public static bool CanSave
        {
            get { return canSave; }
            set 
            {
                canSave = value;
            }
        }

        /// <summary>
        /// Shared by all pages and keyed by the exact path string. The same file written with a
        /// different path string gets a separate entry.
        /// </summary>
        private static Dictionary<string, Brush> Backgrounds = new Dictionary<string, Brush>();

        private Brush InitImage(string filePath, Size size)
        {
            Brush scanBrush = null;
            // A missing file yields white and is never cached, so it is checked again on the next
            // call.
            if (!System.IO.File.Exists(filePath))
            {
                return Brushes.White;
            }
            try
            {
                // A hit returns the same Brush instance that other pages may also hold.
                if (Backgrounds.ContainsKey(filePath))
                {
                    return Backgrounds[filePath];
                }
                
                try
                {
                    // Callers pass Size.Empty to ask for the image's own dimensions.
                    if (size.IsEmpty)
                    {
                        size = Utils.GetImgSize(filePath);//获取实际大小
                    }
                    BitmapImage scanImage = Utils.PathToBitmapImage(filePath, size);

                    scanBrush = new ImageBrush(scanImage);
                }
                catch (Exception ex)
                {
                    // This white fallback is cached below when CanSave is true. Later calls for
                    // the path then return white until ClearBackgroundList runs, even if the file
                    // becomes readable.
                    scanBrush = Brushes.White;
                    Log.Error("CoursePage中创建课件页画布失败"+ex.Message);
                }
                //canSave指示当前页面是否是课件序列中的页面
                if (CanSave)
                {
                    Backgrounds.Add(filePath, scanBrush);
                }

                return scanBrush;

            }
            catch
            {
                return Brushes.White;
            }
        }

        /// <summary>
        /// Empties the cache for every page, so the next InitImage call for each path decodes the
        /// file again.
        /// </summary>
        public static void ClearBackgroundList()
        {
            Backgrounds.Clear();
        }

        /// <summary>
        /// 获取页临时缩略图名称
        /// </summary>
        /// <returns>日+小时+分钟+秒钟+毫秒</returns>
        private static string GetPageTempThumbnailImageName()
        {
            string pageTempThumbnailImageName = "";
            DateTime dateTime = DateTime.Now;
            // The parts are joined with no padding or separators. For example, day 5 at
            // 09:03:07.045 gives "593745", so different times can produce the same name, and the
            // name repeats from month to month.
            pageTempThumbnailImageName = dateTime.Day.ToString()
                        + dateTime.Hour.ToString() + dateTime.Minute.ToString()
                        + dateTime.Second.ToString() + dateTime.Millisecond.ToString();
            return pageTempThumbnailImageName;

        }
    }
}
