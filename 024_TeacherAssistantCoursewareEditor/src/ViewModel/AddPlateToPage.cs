/*
 * Applies theme backgrounds and plate layouts to courseware pages and renders small PNG thumbnails
 * of page canvases. SetPagePlate walks every page, first loading any unloaded page from its stored
 * XML. It then calls SetPageBackground to resolve the theme folder's image and
 * ChangedPlateInfoWithChangedTheme to have a PageLayoutFactory adjust the plate content; the
 * single-page overloads do the same for one page. The thumbnail builders clear the canvas
 * selection and may host an off-screen page in a near-invisible window so it renders, after which
 * CreateImage stores the 88×66 PNG from CreateThumbnail on the page. ImageCopy clones a
 * BitmapImage from its source bytes or from a PNG re-encode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PageLayoutCtt = TeacherAssistant.CoursewareEditor.BasicElements.PageLayoutControl;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    /// <summary>
    /// 修改页面背景时，改变对应的背景信息。
    /// </summary>
    class AddPlateToPage
    {
        /// <summary>
        /// 给页面设置板式
        /// </summary>
        public static Courseware SetPagePlate(Courseware Pages, string oldId, string newId)
        {
            // Equal old and new ids leave every page untouched and return the same courseware
            // instance, so no background or plate work happens.
            if (oldId == newId)
            {
                return Pages;
            }
            // The shared background list is cleared before and after the pass. CanSave is true
            // during the pass only when the course has more than one page, and it is forced false
            // at the end so the static state does not carry into later edits.
            CoursePage.ClearBackgroundList();
            CoursePage.CanSave = Pages.PageList.Count > 1;
            for (int i = 0; i < Pages.PageList.Count; i++)
            {
                // An unloaded page is built from the first node of its PageSerializeXml entry so
                // the background and plate changes have elements to act on. A page with no XML
                // entry stays unloaded but still gets the background.
                if (!Pages.PageList[i].IsLoaded)
                {
                    //如果没有加载则从xml里面读取信息
                    if (Pages.PageSerializeXml.Keys.Contains(Pages.PageList[i]))
                    {
                        SaveAndLoad.SaveAndLoadInstance.GetInstance(Pages, false).CoursewareLoadInstance.LoadPage(Pages.PageSerializeXml[Pages.PageList[i]].FirstNode as System.Xml.Linq.XElement, Pages.PageList[i], 1, 1, false, false, false);
                        Pages.PageList[i].IsLoaded = true;
                        // The page is flagged loaded so it is not read from XML again, and its
                        // canvas is flagged as changed.
                        Pages.PageList[i].DesingerCanvas.IsChanged = true;
                    }
                }
                // Passing isPreviewTheme false lets the lookup fall back to the resource-folder
                // image and sets the page's IsBKChangeWithThemeChange.
                SetPageBackground(Pages.PageList[i], newId, "", false);
                Pages.IsBKChangeWithThemeChange = true;
                ChangedPlateInfoWithChangedTheme(Pages, Pages.PageList[i].DesingerCanvas, oldId, newId);
            }
            CoursePage.ClearBackgroundList();
            CoursePage.CanSave = false;
            return Pages;
        }

        /// <summary>
        /// 给一个Page设置背景图片
        /// </summary>
        /// <param name="Page">需要设置背景图的Page</param>
        /// <param name="themeId">背景图片的主题Id，如果主题Id为空，则使用背景图片路径</param>
        /// <param name="backgroundImagePath">背景图片的绝对路径</param>
        public static void SetPageBackground(CoursePage Page, string themeId, string backgroundImagePath = "", bool isPreviewTheme = false)
        {
            if (Page == null)
            {
                return;
            }
            // Without a theme id, an existing file at backgroundImagePath becomes the image;
            // otherwise the canvas is painted white. These early returns skip the
            // IsChangedBackground flag set at the end.
            if (string.IsNullOrEmpty(themeId))
            {
                if (!string.IsNullOrEmpty(backgroundImagePath) && File.Exists(backgroundImagePath))
                {
                    Page.BackgroundImagePath = backgroundImagePath;
                    return;
                }
                Page.DesingerCanvas.Background = Brushes.White;
                return;
            }
            else
            {
                // This fixed theme id always gives a plain white canvas, with no image lookup and
                // no IsChangedBackground flag.
                if (themeId.Equals("1EFEA964E1604D4B9C872382E561F331"))
                {
                    Page.DesingerCanvas.Background = Brushes.White;
                    return;
                }
                // Previews leave IsBKChangeWithThemeChange as it was.
                if (!isPreviewTheme)
                {
                    Page.IsBKChangeWithThemeChange = true;
                }
                string ThemeDir = string.Empty;
                // Theme folders are searched in order: common, then default, then the folder named
                // by OutsideSubjectID; the first one holding a subdirectory named exactly themeId
                // wins. If none match, ThemeDir stays empty and the Directory.Exists check below
                // fails.
                if (CheckDirectoryIsContentTheme(themeId, Path.Combine(CoursewareEditorApp.EditorRootPath, @"Images\Theme\common")))
                {
                    ThemeDir = Path.Combine(CoursewareEditorApp.EditorRootPath, @"Images\Theme\common", themeId);
                }
                else if (CheckDirectoryIsContentTheme(themeId, Path.Combine(CoursewareEditorApp.EditorRootPath, @"Images\Theme\default")))
                {
                    ThemeDir = Path.Combine(CoursewareEditorApp.EditorRootPath, @"Images\Theme\default", themeId);
                }
                else if (CheckDirectoryIsContentTheme(themeId, Path.Combine(CoursewareEditorApp.EditorRootPath, @"Images\Theme", CoursewareEditorApp.OutsideSubjectID)))
                {
                    ThemeDir = Path.Combine(CoursewareEditorApp.EditorRootPath, @"Images\Theme", CoursewareEditorApp.OutsideSubjectID, themeId);
                }
                else
                {
                    ThemeDir = string.Empty;
                }
                if (Directory.Exists(ThemeDir))
                {
                    // Main-screen plates use Main.png and MainBig.png, and every other plate style
                    // uses Child.png and ChildBig.png. The image path is assigned even when the
                    // file is missing, in which case the canvas is also painted white. The big
                    // variant is set to null when absent so one from an earlier theme is not kept.
                    if (Page.DesingerCanvas.PlateStyleType == PlateStyleType.主屏)
                    {
                        Page.BackgroundImagePath = Path.Combine(ThemeDir, "Main.png");
                        if (File.Exists(Path.Combine(ThemeDir, "MainBig.png")))
                        {
                            Page.BackgroundImagePathBig = Path.Combine(ThemeDir, "MainBig.png");
                        }
                        else
                        {
                            Page.BackgroundImagePathBig = null;
                        }
                        if (!File.Exists(Path.Combine(ThemeDir, "Main.png")))
                        {
                            Page.DesingerCanvas.Background = Brushes.White;
                        }
                    }
                    else
                    {
                        Page.BackgroundImagePath = Path.Combine(ThemeDir, "Child.png");
                        if (File.Exists(Path.Combine(ThemeDir, "ChildBig.png")))
                        {
                            Page.BackgroundImagePathBig = Path.Combine(ThemeDir, "ChildBig.png");
                        }
                        else
                        {
                            Page.BackgroundImagePathBig = null;
                        }
                        if (!File.Exists(Path.Combine(ThemeDir, "Child.png")))
                        {
                            Page.DesingerCanvas.Background = Brushes.White;
                        }
                    }
                }
                else
                {
                    // When no theme folder matched, a non-preview call falls back to Main.png or
                    // Child.png directly under the resource path. Previews, or a missing resource
                    // folder, get a white canvas.
                    if (Directory.Exists(Path.Combine(CommonUtils.RootPathConfig.GetResourcePath())) && !isPreviewTheme)
                    {
                        string ThemeDirPath = "";
                        if (Page.DesingerCanvas.PlateStyleType == PlateStyleType.主屏)
                        {
                            ThemeDirPath = Path.Combine(CommonUtils.RootPathConfig.GetResourcePath(), "Main.png");
                        }
                        else
                        {
                            ThemeDirPath = Path.Combine(CommonUtils.RootPathConfig.GetResourcePath(), "Child.png");
                        }
                        if (File.Exists(ThemeDirPath))
                        {
                            Page.BackgroundImagePath = ThemeDirPath;
                        }
                        else
                        {
                            Page.DesingerCanvas.Background = Brushes.White;
                        }
                    }
                    else
                    {
                        Page.DesingerCanvas.Background = Brushes.White;
                    }
                }
            }
            // Reached only on the themed path, including its white fallbacks.
            Page.IsChangedBackground = true;
        }

        /// <summary>
        /// 给一个Page设置背景图片
        /// </summary>
        /// <param name="Page">需要设置背景图的Page</param>
        /// <param name="bkBrush">背景画刷，背景图片路径为空时使用</param>
        /// <param name="bkImagePath">背景图片的绝对路径</param>
        public static void SetPageBackground(CoursePage Page, Brush bkBrush, string bkImagePath)
        {
            // Only the case where both are null returns. An empty path with a null brush reaches
            // the else branch and assigns that null brush.
            if (bkImagePath == null && bkBrush == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(bkImagePath))
            {
                Page.BackgroundImagePath = bkImagePath;
                // The large variant sits beside the image with "Big" before the extension; for
                // example, C:\t\Main.png gives C:\t\MainBig.png. If that file is missing,
                // BackgroundImagePathBig is set to null.
                string bkBigImagePath = Path.Combine(Path.GetDirectoryName(bkImagePath), Path.GetFileName(bkImagePath).Replace(".png", "Big.png"));
                if (File.Exists(bkBigImagePath))
                {
                    Page.BackgroundImagePathBig = bkBigImagePath;
                }
                else
                {
                    Page.BackgroundImagePathBig = null;
                }
            }
            else
            {
                Page.DesingerCanvas.Background = bkBrush;
            }
        }


        /// <summary>
        /// 检查目录下是否包含特定的板式ID
        /// </summary>
        /// <param name="themeId">板式ID</param>
        /// <param name="dirPath">需要检查的目录</param>
        private static bool CheckDirectoryIsContentTheme(string themeId, string dirPath)
        {
            // A missing directory returns false. Only subdirectories whose names parse as a Guid
            // are candidates, and they are matched against themeId by exact, case-sensitive string
            // comparison.
            if (!Directory.Exists(dirPath))
            {
                return false;
            }
            bool Result = true;
            List<string> listThemeDirs = new List<string>();
            string[] dirs = Directory.GetDirectories(dirPath);
            foreach (var item in dirs)
            {
                string fileName = Path.GetFileName(item);
                Guid guidThemeDir = Guid.Empty;
                if (Guid.TryParse(fileName, out guidThemeDir))
                {
                    listThemeDirs.Add(fileName);
                }
            }
            var findThemeID = listThemeDirs.Find(x => x == themeId);
            if (string.IsNullOrEmpty(findThemeID))
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// 当只有一页时【不包括标准考卷这类继承自系统用不存在的模板ID】设置板式
        /// </summary>
        public static void SetOnePagePlate(Courseware Course, CoursePage Page, string oldThemeId, string newThemeId, string backgroundImagePath = "")
        {
            // Applies the new theme as a non-preview change, then updates the plate content on the
            // page's canvas.
            SetPageBackground(Page, newThemeId, backgroundImagePath);
            ChangedPlateInfoWithChangedTheme(Course, Page.DesingerCanvas, oldThemeId, newThemeId);
        }

        /// <summary>
        /// 当只有一页时【包括标准考卷 特殊属性可能是背景模板应用完再实例化的问题】设置板式
        /// </summary>
        public static void SetOnePagePlate(string oldThemeId, string newThemeId, Courseware Course, CoursePage Page, System.Windows.Media.Brush oldBK, string bkImagePath)
        {
            // A null old brush means there is nothing to restore, so the new theme is applied in
            // preview mode, with no IsBKChangeWithThemeChange and no resource-folder fallback.
            // Otherwise the old image path or brush is put back through the brush overload. Plate
            // info is updated either way.
            if (oldBK == null)
            {
                SetPageBackground(Page, newThemeId, "", true);
            }
            else
            {
                SetPageBackground(Page, oldBK, bkImagePath);
            }
            ChangedPlateInfoWithChangedTheme(Course, Page.DesingerCanvas, oldThemeId, newThemeId);
        }

        /// <summary>
        /// The factory must have the course and canvas set before ChangePlateInfoWithTheme converts
        /// plate content from the old theme to the new one. Each call makes a new factory, so no
        /// layout state carries between pages.
        /// </summary>
        public static void ChangedPlateInfoWithChangedTheme(Courseware Course, DesignerCanvas canvas, string OldThemeId, string NewThemeId)
        {
            PageLayoutCtt.PageLayoutFactory plf = new PageLayoutCtt.PageLayoutFactory();
            plf.SetPageLayoutCanvas(Course, canvas);
            plf.ChangePlateInfoWithTheme(OldThemeId, NewThemeId);
        }

        static string MainPage = string.Empty;
        static string ChildPage = string.Empty;
        /// <summary>
        /// 按照主题添加板式
        /// </summary>
        public static void CreatePagePlate(Courseware Course, DesignerCanvas canvas, string ThemeIndex)
        {
            // Uses the same set-up order; the enum name of the canvas's plate style type selects
            // which page style is created for the theme index.
            PageLayoutCtt.PageLayoutFactory plf = new PageLayoutCtt.PageLayoutFactory();
            plf.SetPageLayoutCanvas(Course, canvas);
            plf.CtreatePageStyleMethod(canvas.PlateStyleType.ToString(), ThemeIndex, true);
        }

        /// <summary>
        /// 生成所有缩略图
        /// </summary>
        public static void BuildAllThumbnail(Courseware Course)
        {
            for (int i = 0; i < Course.PageList.Count; i++)
            {
                // The page at position PageIndex - 1 is skipped; with PageIndex 3, PageList[2]
                // gets no new thumbnail.
                if (i != Course.PageIndex - 1)
                    BuildThumbnail(Course.PageList[i]);
            }
        }

        /// <summary>
        /// 打开编辑界面时生成所有页缩略图
        /// </summary>
        public static void BuildAllThumbnailByOpenWindow(Courseware Course)
        {
            for (int i = 0; i < Course.PageList.Count; i++)
            {
                // Every page is passed along with the current page, which is the only page not
                // placed in the hidden window before capture.
                BuildThumbnailByOpenWindow(Course.PageList[i], Course.CurrentPage);
            }
        }

        /// <summary>
        /// 打开编辑界面时生成缩略图
        /// </summary>
        public static void BuildThumbnailByOpenWindow(CoursePage page, CoursePage CurrentPage)
        {
            try
            {
                page.DesingerCanvas.SelectionService.ClearSelection();
                // A borderless, transparent window at 0.001 opacity and kept out of the taskbar
                // lets a page that is not on screen be laid out and rendered without being visibly
                // shown. CreateImage closes the window after capture, including for the current
                // page, where it was never shown.
                Window window = new Window();
                window.WindowStyle = WindowStyle.None;
                window.AllowsTransparency = true;
                window.Opacity = 0.001;
                window.ShowInTaskbar = false;

                if (page != CurrentPage)
                {
                    ForceRender(page.DesingerCanvas, window);
                }
                CreateImage(page, window);
            }
            catch (Exception ex)
            {
                // Failures are logged and the page keeps its previous thumbnail.
                Log.Info("==BuildThumbnailByOpenWindow=======>>>");
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        public static void BuildThumbnail(CoursePage page)
        {
            try
            {
                page.DesingerCanvas.SelectionService.ClearSelection();
                // With a null window, the canvas is captured in whatever render state it already
                // has.
                CreateImage(page, null);
            }
            catch (Exception ex)
            {
                Log.Info("==BuildThumbnailError=======>>>");
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 创建缩略图
        /// </summary>
        private static void CreateImage(CoursePage page, Window _window)
        {
            try
            {
                // The scale 0.0859375 maps the 1024×768 drawing area to exactly the 88×66 bitmap:
                // 1024 × 0.0859375 = 88 and 768 × 0.0859375 = 66.
                byte[] bytes = CreateThumbnail(page.DesingerCanvas, 0.0859375, 100);
                BitmapImage bi = new BitmapImage();
                // When CreateThumbnail returned null, an uninitialized BitmapImage is still
                // assigned to the page.
                if (bytes != null)
                {
                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        bi.BeginInit();
                        bi.StreamSource = ms;
                        // OnLoad decodes the whole image during EndInit, so the MemoryStream can
                        // be disposed right after.
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        bi.EndInit();
                    }
                }
                page.ThumbnailImage = bi;
                // Clearing Content detaches the canvas from the hidden window, since a WPF element
                // can have only one parent, before the window is closed.
                if (_window != null)
                {
                    _window.Content = null;
                    _window.Close();
                    _window = null;
                }
            }
            catch (Exception ex)
            {
                Log.Info("==CreateImageError=======>>>");
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 创建显示对象的缩略图
        /// </summary>
        /// <param name="source">控件</param>
        /// <param name="scale">图片比例</param>
        /// <param name="quality">图片质量</param>
        private static byte[] CreateThumbnail(FrameworkElement source, double scale, int quality)
        {
            // The element is always drawn into a fixed 1024×768 rectangle whatever its real size,
            // so the 88×66 target keeps the same 4:3 ratio.
            double actualHeight = 768;
            double actualWidth = 1024;

            byte[] result = null;
            //RenderTargetBitmap目标位图的宽高比例应为4：3
            RenderTargetBitmap bmp = new RenderTargetBitmap(
                88,
                66,
                96, 96, PixelFormats.Pbgra32);
            try
            {
                //渲染视觉图的bitmap
                VisualBrush sourceBrush = new VisualBrush(source);
                // The VisualBrush paints the element into the rectangle; the transform pushed
                // before drawing scales the whole drawing down before it is rendered into the
                // bitmap.
                DrawingVisual drawingVisual = new DrawingVisual();

                DrawingContext drawingContext = drawingVisual.RenderOpen();
                using (drawingContext)
                {
                    //等比例缩小
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    //画矩形，那样背景有负空间
                    drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
                }
                bmp.Render(drawingVisual);

                // The rendered bitmap is encoded as a single-frame PNG into a byte array.
                PngBitmapEncoder bmpEncoder = new PngBitmapEncoder();
                bmpEncoder.Frames.Add(BitmapFrame.Create(bmp));
                using (MemoryStream stream = new MemoryStream())
                {
                    bmpEncoder.Save(stream);
                    result = stream.ToArray();
                }
                // 清除渲染对象
                bmp.Clear();
                // Setting the bitmap to null here makes the finally block skip a second Clear.
                bmp = null;
            }
            catch (Exception ex)
            {
                // On error the exception is logged and null is returned; the finally block clears
                // the bitmap when the try did not reach its own cleanup.
                Log.Info("==CreateVisualError=======>>>");
                Log.Error(ex);
            }
            finally
            {
                // 清除渲染对象
                if (bmp != null)
                {
                    bmp.Clear();
                    bmp = null;
                }
            }
            return result;
        }

        private static void ForceRender(FrameworkElement element, Window _window)
        {
            try
            {
                _window.Content = element;
                // The window is sized to the 1024×768 page area and shown so WPF lays out and
                // renders the element before it is captured.
                _window.Width = 1024;
                _window.Height = 768;
                _window.Show();
            }
            catch (Exception ex)
            {
                Log.Info("==ForceRender=======>>>");
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 复制位图
        /// </summary>
        public static BitmapImage ImageCopy(BitmapImage image)
        {
            // The bytes come from the image's StreamSource when it has data; otherwise, or on a
            // read error, the decoded pixels are PNG-encoded.
            byte[] bytes = BitmapImageToByteArray(image);
            if (bytes == null)
            {
                // Images without a readable stream source are encoded from their decoded pixels.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                using (MemoryStream encoded = new MemoryStream())
                {
                    encoder.Save(encoded);
                    bytes = encoded.ToArray();
                }
            }
            // The copy is a new BitmapImage loaded with OnLoad from those bytes, so it does not
            // share a stream with the original.
            BitmapImage bi = new BitmapImage();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                bi.BeginInit();
                bi.StreamSource = ms;
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
            }
            return bi;
        }

        /// <summary>
        /// 将图片BitmapImage转化为byte[]
        /// </summary>
        private static byte[] BitmapImageToByteArray(BitmapImage bmp)
        {
            byte[] bytearray = null;
            try
            {
                System.IO.Stream smarket = bmp.StreamSource;
                // A null or empty stream yields null, and any exception while reading is swallowed
                // and also yields null, which ImageCopy treats as the signal to re-encode.
                if (smarket != null && smarket.Length > 0)
                {
                    //设置当前流的位置为流的开始   
                    smarket.Position = 0;
                    // Rewinding to position 0 reads the full content even if the stream was read
                    // before; ReadBytes takes Length bytes cast to int.
                    using (System.IO.BinaryReader br = new System.IO.BinaryReader(smarket))
                    {
                        //将流读入到字节数组中  
                        bytearray = br.ReadBytes((int)smarket.Length);
                    }
                }
            }
            catch (Exception)
            {
            }
            return bytearray;
        }
    }
}
