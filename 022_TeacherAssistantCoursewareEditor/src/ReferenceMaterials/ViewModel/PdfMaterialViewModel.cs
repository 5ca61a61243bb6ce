/*
 * Backs a viewer for reference material whose pages are numbered JPG files (0.jpg, 1.jpg, …) in
 * one folder, with previous/next navigation, stepped zoom, full-screen toggling and busy,
 * no-network and retry overlays. Pages come from a folder that already holds them (LoadFromEdux)
 * or are filled on a background thread: ReDownloadPage starts SentBitMapThread, which runs
 * DownloadAndCopyPageImage and then calls LoadForPdfMaterialControl to show the current page on
 * the dispatcher. An older layout of per-page folders holding encrypted images is converted in
 * place by TransformOldBookPage. A one-second DispatcherTimer polls connectivity until IsLoaded
 * becomes true. Running downloads are tracked per Gid in two externally supplied dictionaries, and
 * clearing a Gid's flag stops its loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.BookReader.ImgReader;
using TeacherAssistant.CoursewareEditor.BookReader.Reader;
using System.Configuration;

namespace TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.ViewModel
{
    /// <summary>
    /// Overlay visibilities, page index, zoom and full-screen state are exposed through Notify for
    /// binding, and the commands built in BindComand drive navigation, zoom and full screen.
    /// </summary>
    public class PdfMaterialViewModel : ObservableObject
    {

        #region public event
        public event EventHandler<EventArgs> FullScreenEvent;
        public event EventHandler<EventArgs> ExitFullScreenEvent;//退出全屏时事件
        #endregion


        #region public properties

        /// <summary>
        /// Invoked after a page has been loaded by the nine-argument LoadForPdfMaterialControl so
        /// the host can re-apply its auto-size mode.
        /// </summary>
        public Action NotifySetAutoSize;
        #region 需要从xml中读取 / 保存的属性 坐标 缩放比
        /// <summary>
        /// Scroll offsets that the host passes in; ReDownloadPage copies them into the thread
        /// parameters and hands them back to LoadForPdfMaterialControl.
        /// </summary>
        public double X;
        public double Y;
        #endregion
        /// <summary>
        /// IsBusy starts visible, so the loading overlay shows until a load collapses it; the
        /// network timer is created and started here, and StartCheckNetwork only starts it while
        /// IsLoaded is false.
        /// </summary>
        public PdfMaterialViewModel()
        {
            _isBeginNextAnimation = false;
            _isBeginPreAnimation = false;
            IsBusy = Visibility.Visible;
            BindComand();
            if (this.CheckNetworkTimer == null)
            {
                CheckNetworkTimer = new DispatcherTimer();
                CheckNetworkTimer.Interval = TimeSpan.FromMilliseconds(1000);
                CheckNetworkTimer.Tick += new EventHandler(CheckNetworkTimer_Tick);
                StartCheckNetwork();
            }

        }

        /// <summary>
        /// Points basePath at &lt;root&gt;\Resources\ReferenceMaterials\&lt;filename&gt;, where the
        /// root comes from RootPathConfig for the given courseware id. The full-screen icons are
        /// written to the backing fields, so no change notification is raised during construction.
        /// </summary>
        public PdfMaterialViewModel(string filename, string coursewareid)
        {
            _isBeginNextAnimation = false;
            _isBeginPreAnimation = false;
            pdfName = filename;
            coursewareID = coursewareid;
            _fullSreenImg = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/full.png", UriKind.RelativeOrAbsolute));
            _fullSreenImg_Over = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/full_Over.png", UriKind.RelativeOrAbsolute));
            var rootPath = RootPathConfig.SetRootPath(RootPathConfig.PathType, coursewareid);
            basePath = Path.Combine(rootPath, "Resources\\ReferenceMaterials", pdfName);
            BindComand();
            if (this.CheckNetworkTimer == null)
            {
                CheckNetworkTimer = new DispatcherTimer();
                CheckNetworkTimer.Interval = TimeSpan.FromMilliseconds(1000);
                CheckNetworkTimer.Tick += new EventHandler(CheckNetworkTimer_Tick);
                StartCheckNetwork();
            }

        }

        /// <summary>
        /// Ticks every 1000 ms until the material is loaded; StartCheckNetwork and StopCheckNetwork
        /// are its only start and stop points.
        /// </summary>
        private DispatcherTimer CheckNetworkTimer;

        /// <summary>
        /// While pages are missing, each tick shows either the no-network overlay or, when
        /// connected, the busy overlay.
        /// </summary>
        private void CheckNetworkTimer_Tick(object sender, EventArgs e)
        {
            // Once every page is on disk, polling ends and the no-network overlay is hidden for
            // good.
            if (this.IsLoaded)
            {
                this.StopCheckNetwork();
                this.IsNoNetwork = Visibility.Collapsed;
                return;
            }
            this.IsNoNetwork = IsNetWorking.IsConectNet ? Visibility.Collapsed : Visibility.Visible;
            // The busy overlay is not forced over a visible retry overlay. Setting IsBusy to
            // Visible would collapse the retry button, because the three overlay setters are
            // mutually exclusive.
            if (this.IsNoNetwork != Visibility.Visible && this.IsReTry != Visibility.Visible) this.IsBusy = Visibility.Visible;
        }

        /// <summary>
        /// Starting is skipped while the timer already runs or after loading has finished, so
        /// repeated calls are harmless.
        /// </summary>
        public void StartCheckNetwork()
        {
            if (this.CheckNetworkTimer != null && !this.CheckNetworkTimer.IsEnabled && !this.IsLoaded)
            {
                this.CheckNetworkTimer.Start();
            }
        }

        public void StopCheckNetwork()
        {
            if (this.CheckNetworkTimer != null && this.CheckNetworkTimer.IsEnabled)
            {
                this.CheckNetworkTimer.Stop();
            }
        }

        /// <summary>
        /// Called from the download thread through SentBitMapThreadParmClass.notifyLoad, and usable
        /// directly. The UI part is queued with BeginInvoke, so it runs on the dispatcher later.
        /// The IsLoaded check and the IsFirstLoad reset below run at once on the calling thread.
        /// </summary>
        public void LoadForPdfMaterialControl(string path,
            bool isWidthAuto, bool isHeightAuto, bool isWidthHeightAuto,
            double ScroolX, double ScroolY, double ScalnXY, int startPageNo, int endPageNo)
        {
            this.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    this.pdfName = Path.GetFileName(path);
                    this.basePath = path;
                    this.coursewareID = "";
                    this.FullSreenImg = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/full.png", UriKind.RelativeOrAbsolute));
                    this.FullSreenImg_Over = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/full_Over.png", UriKind.RelativeOrAbsolute));

                    #region
                    this.IsWidthAuto = isWidthAuto;
                    this.IsHeightAuto = isHeightAuto;
                    this.IsWidthHeightAuto = isWidthHeightAuto;
                    this.X = ScroolX;
                    this.Y = ScroolY;
                    this.Scaln = ScalnXY;
                    // The page range maps onto local files numbered from zero. Example:
                    // startPageNo 5 and endPageNo 12 give pagesize 8, shown from 0.jpg to 7.jpg.
                    this.pagesize = endPageNo - startPageNo + 1;
                    // Only the first load jumps back to page 0; later reloads, such as after a
                    // retry, keep the page the user was on.
                    if (IsFirstLoad) this.PageNo = 0;
                    #endregion
                    this.MainImage = null;
                    this.MainImage = CreateBitmapImageFromFile
                        (Path.Combine(path, this.PageNo + ".jpg"));
                    // A missing image for the current page shows the retry overlay, which also
                    // hides the busy and no-network overlays.
                    this.IsReTry = !File.Exists(Path.Combine(path, this.PageNo + ".jpg")) ? Visibility.Visible : Visibility.Collapsed;

                    GoPageChange();
                    if (this.NotifySetAutoSize != null) this.NotifySetAutoSize();
                    this.IsBusy = Visibility.Collapsed;
                }

            }));
            // True only when every page file 0..(end-start) exists; once true, the network timer
            // stops on its next tick.
            this.IsLoaded = IsAllReferencePageExit(startPageNo, endPageNo, path);
            IsFirstLoad = false;
        }

        /// <summary>
        /// Checks the zero-based local files and not the original page numbers, and stops at the
        /// first missing one. When endPageNo is less than startPageNo the loop does not run and the
        /// result is true.
        /// </summary>
        private bool IsAllReferencePageExit(int startPageNo, int endPageNo, string path)
        {
            var res = true;
            for (int i = 0; i <= endPageNo - startPageNo; i++)
            {
                if (!File.Exists(Path.Combine(path, i + ".jpg")))
                {
                    res = false;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Maps a view tag to a fit mode: "1" fits width, "2" fits height, and any other value,
        /// including the default "3", fits both.
        /// </summary>
        public void AutoToSize(double contentWidth, double contentHeight, string senderTag = "3", bool refresh = true)
        {
            bool widthAuto = false, heightAuto = false;

            switch (senderTag)
            {
                case "1":
                    widthAuto = true;
                    break;
                case "2":
                    heightAuto = true;
                    break;
                default:
                    widthAuto = true;
                    heightAuto = true;
                    break;
            }
            GetFirst(contentWidth, contentHeight, widthAuto, heightAuto, refresh);
        }



        /// <summary>
        /// Wraps a page file in an Image fixed at the design size baseWidth x baseHeight (1050 x
        /// 1485), centered and stretched to fill. Zoom is applied by the view, not by resizing this
        /// element.
        /// </summary>
        public Image CreateBitmapImageFromFile(string filepath)
        {
            var main = new Image();
            main.Height = baseHeight;
            main.Width = baseWidth;
            main.HorizontalAlignment = HorizontalAlignment.Center;
            main.VerticalAlignment = VerticalAlignment.Center;

            main.Stretch = Stretch.Fill;
            Size size = new Size((int)baseWidth, (int)baseHeight);//base值必须是int，不然会丢失小数点后的部分，导致生成的图片尺寸和控件尺寸相差1像素
            main.Source = Utils.PathToBitmapImage(filepath, size);
            return main;
        }

        /// <summary>
        /// Queues only the file name and page count onto the dispatcher; it loads no image and
        /// leaves IsLoaded unchanged.
        /// </summary>
        public void LoadForPdfMaterialControl(string path, int pageSize)
        {
            this.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    this.pdfName = Path.GetFileName(path);
                    this.pagesize = pageSize;
                }

            }));
        }

        /// <summary>
        /// Shows or hides the previous and next arrows for the current page. Nothing changes while
        /// pagesize is 0.
        /// </summary>
        private void GoPageChange()
        {
            if (pagesize > 0)
            {

                // Page 0 is the first page, so it has no previous arrow.
                if (this.PageNo < 1)
                {
                    LeftBitmapSource = null;
                    IsPref = Visibility.Collapsed;
                }
                else
                {
                    LeftBitmapSource = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/left.png", UriKind.RelativeOrAbsolute));
                    IsPref = Visibility.Visible;
                }

                // The next arrow is hidden only on the last index. Example: with pagesize 8 it
                // disappears at PageNo 7.
                if (pagesize == PageNo + 1 && pagesize > 0)
                {
                    RightBitmapSource = null;
                    IsNext = Visibility.Collapsed;
                }
                else
                {
                    RightBitmapSource = new BitmapImage(new Uri("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/right.png", UriKind.RelativeOrAbsolute));
                    IsNext = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// With a reader present, the page is rendered at the current zoom for vector pages or at 1
        /// otherwise. A non-null result then refreshes the arrows and hides the busy overlay
        /// synchronously on the dispatcher at Send priority. With size set, ScalnXY returns to 1
        /// because the rendering already carries the zoom.
        /// </summary>
        public void SetViewBitmap(bool size = false)
        {
            if (reder != null)
            {
                try
                {
                    var bitmap = reder.GetPage(PageNo, _isVector ? Convert.ToSingle(Scaln) : 1f, true);
                    if (bitmap != null)
                        this.CurrentDispatcher.Invoke(new Action(() =>
                        {
                            if (size)
                            {
                                this.ScalnXY = 1;
                            }

                            GoPageChange();
                            IsBusy = Visibility.Collapsed;
                        }), DispatcherPriority.Send);

                }
                catch (Exception ex)
                {

                }

            }
        }

        /// <summary>
        /// Prepares a local folder on a background thread. If the current page exists only in the
        /// old layout, all pages are converted first; afterwards the current page is loaded on the
        /// dispatcher and IsLoaded becomes true.
        /// </summary>
        public void LoadFromEdux()
        {
            this.IsBusy = Visibility.Visible;
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Old layout: page n (zero-based) lives at basePath\(n+1)\(n+1).jpg, with an
                    // (n+1)_Thumbnail.jpg next to it and a <folder>.json beside the pages.
                    // Example: PageNo 0 looks for 1\1.jpg.
                    var currenthecImgPath = Path.Combine(basePath, (PageNo + 1).ToString(), (PageNo + 1) + ".jpg");
                    var oldconfigpath = Path.Combine(basePath, Path.GetFileName(basePath) + ".json");
                    var currentJpgPath = Path.Combine(basePath, PageNo + ".jpg");
                    // The presence of the current page decides the path: only the old file present
                    // means convert, both absent means give up, and otherwise the folder is
                    // already in the new layout.
                    if (!File.Exists(currentJpgPath) && File.Exists(currenthecImgPath))
                    {

                        // Each of the pagesize pages is decoded to basePath\<n>.jpg. Old files are
                        // deleted only after their own conversion succeeds, so a failed page keeps
                        // its source.
                        for (var loop = 0; loop < this.pagesize; loop++)
                        {
                            var oldPath = Path.Combine(basePath, (loop + 1).ToString(), (loop + 1) + ".jpg");
                            var newPath = Path.Combine(basePath, loop + ".jpg");
                            var oldThumbnailPath = Path.Combine(basePath, (loop + 1).ToString(), (loop + 1) + "_Thumbnail.jpg");
                            var oldFolderPath = Path.Combine(basePath, (loop + 1).ToString());
                            var isTransSucceed = TransformOldBookPage(oldPath, newPath);
                            if (isTransSucceed)
                            {
                                if (File.Exists(oldPath)) File.Delete(oldPath);
                                if (File.Exists(oldThumbnailPath)) File.Delete(oldThumbnailPath);
                                // An old page folder is removed only when nothing else is left in
                                // it.
                                if (Directory.Exists(oldFolderPath) && Directory.GetFiles(oldFolderPath).Count() == 0 && Directory.GetDirectories(oldFolderPath).Count() == 0)
                                {
                                    Directory.Delete(oldFolderPath);
                                }
                            }

                        }
                        // The old layout's JSON file is deleted after the loop, whether or not
                        // every page converted.
                        if (File.Exists(oldconfigpath)) File.Delete(oldconfigpath);
                    }//判断是否为老版类型
                    else if (!File.Exists(currentJpgPath) && !File.Exists(currenthecImgPath))
                    {
                        return;
                    }

                    // The Image element is created on the dispatcher thread, because WPF elements
                    // belong to the thread that created them.
                    this.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        // 界面设置
                        this.MainImage = null;
                        this.MainImage = CreateBitmapImageFromFile
                            (Path.Combine(basePath, this.PageNo + ".jpg"));
                        this.IsReTry = !File.Exists(Path.Combine(basePath, this.PageNo + ".jpg")) ? Visibility.Visible : Visibility.Collapsed;
                        this.IsBusy = Visibility.Collapsed;
                        this.IsLoaded = true;
                        
                    }));
                }
                catch (Exception ex)
                {
                    Log.Error("加载引用教材失败" + ex);
                    IsBusy = Visibility.Collapsed;
                }
            })) { IsBackground = true };
            thread.Start();

            // Runs on the calling thread right after the worker starts, so the arrows reflect
            // PageNo and pagesize before any conversion finishes.
            GoPageChange();

        }

        /// <summary>
        /// Re-downloads the page range for this Gid. It does nothing when the dictionaries are not
        /// supplied, and it returns early while a download for the same Gid is still flagged as
        /// running.
        /// </summary>
        public void ReDownloadPage()
        {
            if (DownloadPageImagesThreadDic == null) return;
            this.IsBusy = Visibility.Visible;
            if (DownloadPageImagesThreadDic.ContainsKey(this.Gid) &&
                DownloadPageImagesThreadFlagDic.ContainsKey(this.Gid) &&
                DownloadPageImagesThreadFlagDic[this.Gid]) return;

            // The thread and its running flag are registered before Start, so a second call right
            // away sees the flag and returns.
            Thread thread = new Thread(new ParameterizedThreadStart(SentBitMapThread));
            DownloadPageImagesThreadDic[this.Gid] = thread;
            DownloadPageImagesThreadFlagDic[this.Gid] = true;
            thread.IsBackground = true;
            // The current layout and scroll settings are captured now, so the nine-argument
            // LoadForPdfMaterialControl receives them after the download ends.
            var para = new SentBitMapThreadParmClass()
            {
                pageStartEnd = this.pageStartEnd,
                gid = this.Gid,
                IsHeightAuto = this.IsHeightAuto,
                IsWidthAuto = this.IsWidthAuto,
                IsWidthHeightAuto = this.IsWidthHeightAuto,
                path = this.basePath,
                ScalnXY = this.ScalnXY,
                X = this.X,
                Y = this.Y,
                notifyLoad = this.LoadForPdfMaterialControl
            };
            thread.Start(para);
        }

        /// <summary>
        /// Runs on the download thread. The parameter's pageStartEnd must be "start-end", such as
        /// "5-12"; int.Parse throws on any other form.
        /// </summary>
        private void SentBitMapThread(object o)
        {
            if (o != null)
            {
                var para = o as SentBitMapThreadParmClass;
                var ppageStartEnd = para.pageStartEnd;
                string[] startEndIndex = ppageStartEnd.Split('-');
                DownloadAndCopyPageImage(int.Parse(startEndIndex[0]), int.Parse(startEndIndex[1]), para.path, para.gid);
                // The load callback runs only if the flag is still true. Setting the flag to false
                // from outside cancels both the remaining downloads and the reload.
                if (this.DownloadPageImagesThreadFlagDic.ContainsKey(this.Gid)
                    && this.DownloadPageImagesThreadFlagDic[this.Gid]
                    && para.notifyLoad != null)
                {
                    para.notifyLoad(para.path,
                              para.IsWidthAuto, para.IsHeightAuto, para.IsWidthHeightAuto,
                              para.X, para.Y, para.ScalnXY,
                              int.Parse(startEndIndex[0]),
                              int.Parse(startEndIndex[1]));
                }


                #region 线程结束后的处理
                // Both entries are removed at the end, so a later ReDownloadPage for the same Gid
                // can start a new thread.
                if (this.DownloadPageImagesThreadFlagDic.ContainsKey(this.Gid)) this.DownloadPageImagesThreadFlagDic.Remove(this.Gid);
                if (this.DownloadPageImagesThreadDic.ContainsKey(this.Gid)) this.DownloadPageImagesThreadDic.Remove(this.Gid);
                #endregion
            }
        }

        /// <summary>
        /// Fills dstPath with pages startPageNo..endPageNo saved as 0.jpg onward. Example: start 5
        /// gives i 0 → page 5 → dstPath\0.jpg. Each page comes from the shared cache under the
        /// application folder, from the older per-user cache after conversion, or from a download
        /// that also fills the shared cache.
        /// </summary>
        public void DownloadAndCopyPageImage(int startPageNo, int endPageNo, string dstPath, string gid)
        {
            for (int i = 0; i <= endPageNo - startPageNo; i++)
            {
                // Checked before every page, so a cleared flag stops the loop at the next page
                // boundary.
                if (DownloadPageImagesThreadFlagDic.ContainsKey(gid) && !DownloadPageImagesThreadFlagDic[gid]) break;
                int pageNo = i + startPageNo;
                #region 如果dstPath下的jpg存在，就不会重新下载直接跳过
                // Pages already in the destination are skipped, so a retry only fetches what is
                // missing.
                var existpath = Path.Combine(dstPath, i + ".jpg");
                if (!File.Exists(existpath))
                {
                    #region 获取URL和BookId UserId
                    // srcPath1 is the shared cache path that is always copied from; srcPath2 is
                    // the older per-user path, used only as a conversion source.
                    var srcPath1 = System.IO.Path.Combine(new[] { AppDomain.CurrentDomain.BaseDirectory, @"Users\PreBook\books", bookid, pageNo.ToString(), pageNo + @".jpg" });
                    var srcPath2 = System.IO.Path.Combine(new[] { AppDomain.CurrentDomain.BaseDirectory, @"Users\PreBook\Users", userid, "books", bookid, pageNo.ToString(), pageNo + @".jpg" });
                    var isLocalBookExist = File.Exists(srcPath1);
                    var isOldLocalBookExsit = File.Exists(srcPath2);
                    if (isLocalBookExist || isOldLocalBookExsit)
                    {
                        var isTransformOldBookPageSucceed = false;
                        // An old cached page is decrypted into the shared cache before it is
                        // copied. If that fails, execution falls through to the download below.
                        if (!isLocalBookExist && isOldLocalBookExsit) isTransformOldBookPageSucceed = TransformOldBookPage(srcPath2, srcPath1);
                        if (isLocalBookExist || (!isLocalBookExist && isOldLocalBookExsit && isTransformOldBookPageSucceed))
                        {
                            if (!Directory.Exists(Path.GetDirectoryName(Path.Combine(dstPath, i + ".jpg")))) Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dstPath, i + ".jpg")));
                            File.Copy(srcPath1, Path.Combine(dstPath, i + ".jpg"));
                            continue;
                        }
                    }
                    // The URL is <BZHTDomain setting>/<UrlHead>/<pageNo>/<pageNo>.jpg, using the
                    // original page number rather than the zero-based local index.
                    string domain = ConfigurationManager.AppSettings["BZHTDomain"];
                    var url = domain + "/" + UrlHead + "/" + pageNo + "/" + pageNo + ".jpg";
                    #endregion
                    #region 下载srcPath对应的url
                    System.Net.WebClient client = new System.Net.WebClient();
                    try
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(srcPath1))) Directory.CreateDirectory(Path.GetDirectoryName(srcPath1));
                        // The download is written to the shared cache first and then copied, so
                        // later material that uses the same pages finds them locally.
                        byte[] buffert = client.DownloadData(url);
                        File.WriteAllBytes(srcPath1, buffert);
                        if (!Directory.Exists(Path.GetDirectoryName(Path.Combine(dstPath, i + ".jpg")))) Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dstPath, i + ".jpg")));
                        File.Copy(srcPath1, Path.Combine(dstPath, i + ".jpg"));
                    }
                    catch (Exception e)
                    {

                        // The first failed page stops the whole range and shows the retry overlay;
                        // pages saved before it stay in place.
                        Log.Error("下载教材页图片失败：使用URL（" + url + "）无法成功下载该书页  " + e.Message);
                        this.IsReTry = Visibility.Visible;
                        break;
                    }
                    #endregion
                }
                #endregion
            }
            // Collapsing busy does not hide a retry overlay shown above, because only a Visible
            // value clears the other overlays.
            this.IsBusy = Visibility.Collapsed;

        }

        /// <summary>
        /// Converts an old-format page: the whole file is DES-decrypted and re-encoded as an image
        /// at the new path, creating its folder if needed. Returns false when the source is missing
        /// or any step throws, for example on bad padding or data that is not an image.
        /// </summary>
        private bool TransformOldBookPage(string oldPageImagePath, string newPageImagePath)
        {
            string savekey = "OLD_BOOK_KEY_PLACEHOLDER";
            if (!File.Exists(oldPageImagePath)) return false;

            FileStream fs = null;
            MemoryStream ms = null;
            CryptoStream cryptoStream = null;
            try
            {
                fs = File.OpenRead(oldPageImagePath);
                byte[] b = new byte[fs.Length];
                fs.Read(b, 0, (Int32)fs.Length);
                fs.Close();

                // The 20-byte SHA-1 hash of the key string provides both DES parameters: bytes 0-7
                // become the key and bytes 8-15 the IV.
                byte[] btKey = new SHA1Managed().ComputeHash(Encoding.Default.GetBytes(savekey));
                DESCryptoServiceProvider descSp = new DESCryptoServiceProvider();
                descSp.Key = btKey.Take(8).ToArray();
                descSp.IV = btKey.Skip(8).Take(8).ToArray();
                ms = new MemoryStream();
                cryptoStream = new CryptoStream(ms, descSp.CreateDecryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(b, 0, b.Length);
                cryptoStream.FlushFinalBlock();
                ms.Position = 0;
                // The position is reset to 0 so that System.Drawing reads the decrypted bytes from
                // the start.
                var resbitmap = new System.Drawing.Bitmap(ms);
                var resImageFolder = Path.GetDirectoryName(newPageImagePath);
                if (!Directory.Exists(resImageFolder))
                {
                    Directory.CreateDirectory(resImageFolder);
                }
                resbitmap.Save(newPageImagePath);
                ms.Close();
                cryptoStream.Close();
            }
            catch (Exception err)
            {
                if (fs != null) fs.Close();
                if (ms != null) ms.Close();
                if (cryptoStream != null) cryptoStream.Close();
                return false;
            }

            return true;

        }

        /// <summary>
        /// Label of the full-screen toggle, switched between "全屏" and "退出全屏" by InterstitialCommand
        /// and ExitFullScreenCommand.
        /// </summary>
        private string _interstitialName = "全屏";
        private double _scaln = 1;
        /// <summary>
        /// Reciprocal of the zoom at which a vector page was last rendered, set by AutoShow and
        /// ScalnPdf; the Scaln setter multiplies by it to get the residual view scale.
        /// </summary>
        private double baseScalnInverse = 1;
        private double _scalnXy = 1;
        private Visibility _visible = Visibility.Collapsed;
        private Visibility isbusy = Visibility.Collapsed;
        private Visibility isNoNetWork = Visibility.Collapsed;
        private Visibility isReTry = Visibility.Collapsed;
        private Visibility isNext = Visibility.Collapsed;
        private Visibility isPref = Visibility.Collapsed;
        public Image MainImage
        {
            get
            {
                return _mainImage;
            }

            set
            {
                _mainImage = value;
                Notify("MainImage");
            }
        }

        public bool autoszie = true;

        public BitmapSource FullSreenImg
        {
            get
            {
                return _fullSreenImg;
            }

            set
            {
                if (_fullSreenImg != value)
                {
                    _fullSreenImg = value;
                    Notify("FullSreenImg");
                }
            }
        }

        public BitmapSource FullSreenImg_Over
        {
            get
            {
                return _fullSreenImg_Over;
            }

            set
            {
                if (_fullSreenImg_Over != value)
                {
                    _fullSreenImg_Over = value;
                    Notify("FullSreenImg_Over");
                }
            }
        }
        public string InterstitialName
        {
            get
            {
                return _interstitialName;
            }

            set
            {
                _interstitialName = value;
                Notify("InterstitialName");
            }
        }

        public double Scaln
        {
            get
            {
                return _scaln;
            }
            set
            {
                if (_scaln != value)
                {
                    _scaln = value;
                    Notify("Scaln");

                    // For vector pages ScalnXY is relative to the base captured by AutoShow or
                    // ScalnPdf. Example: after AutoShow at Scaln 2, baseScalnInverse is 0.5, so moving Scaln
                    // to 3 gives ScalnXY 1.5.
                    ScalnXY = _isVector ? baseScalnInverse * _scaln : Scaln;
                }
            }
        }

        /// <summary>
        /// Scale applied by the view on top of the rendered page. An infinite value is stored but
        /// not announced, so bindings keep their last finite scale.
        /// </summary>
        public double ScalnXY
        {
            get
            {
                return _scalnXy;
            }
            set
            {
                if (_scalnXy != value)
                {
                    _scalnXy = value;
                    if (!double.IsInfinity(value))
                    {
                        Notify("ScalnXY");
                    }
                }
            }
        }

        public bool IsWidthAuto
        {
            get
            {
                return _isWidthAuto;
            }
            set
            {
                _isWidthAuto = value;
                Notify("IsWidthAuto");
            }
        }

        public bool IsHeightAuto
        {
            get
            {
                return _isHeightAuto;
            }
            set
            {
                _isHeightAuto = value;
                Notify("IsHeightAuto");
            }
        }

        public bool IsWidthHeightAuto
        {
            get { return _isWidthHeightAuto; }
            set
            {
                _isWidthHeightAuto = value;
                Notify("IsWidthHeightAuto");
            }
        }

        public int PageNo
        {
            get
            {
                return _pageNo;
            }

            set
            {
                if (_pageNo != value)
                {
                    _pageNo = value;
                    Notify("PageNo");
                }
            }
        }

        public Visibility Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                Notify("Visible");
            }
        }

        /// <summary>
        /// IsBusy, IsNoNetwork and IsReTry are mutually exclusive: setting any of them to Visible
        /// collapses the other two. Only Visible cascades, so the nested setters cannot recurse
        /// further.
        /// </summary>
        public Visibility IsBusy
        {
            get { return isbusy; }
            set { isbusy = value; Notify("IsBusy"); if (isbusy == Visibility.Visible) { IsNoNetwork = Visibility.Collapsed; IsReTry = Visibility.Collapsed; } }
        }

        public Visibility IsNoNetwork
        {
            get { return isNoNetWork; }
            set { isNoNetWork = value; Notify("IsNoNetwork"); if (isNoNetWork == Visibility.Visible) { IsBusy = Visibility.Collapsed; IsReTry = Visibility.Collapsed; } }
        }

        public Visibility IsReTry
        {
            get { return isReTry; }
            set { isReTry = value; Notify("IsReTry"); if (isReTry == Visibility.Visible) { IsBusy = Visibility.Collapsed; IsNoNetwork = Visibility.Collapsed; } }
        }

        public Visibility IsNext
        {
            get
            {
                return isNext;
            }
            set
            {
                if (isNext != value)
                {
                    isNext = value;
                    Notify("IsNext");
                }
            }
        }

        public Visibility IsPref
        {
            get
            {
                return isPref;
            }
            set
            {
                if (isPref != value)
                {
                    isPref = value;
                    Notify("IsPref");
                }
            }
        }

        /// <summary>
        /// Besides storing the flag, this swaps both toggle icons between the enter and exit
        /// full-screen images.
        /// </summary>
        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set
            {
                _isFullScreen = value;
                FullSreenImg = new BitmapImage(new Uri(string.Format("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/{0}.png", value ? "ExitFullScreen" : "full"), UriKind.RelativeOrAbsolute));
                FullSreenImg_Over = new BitmapImage(new Uri(string.Format("/TeacherAssistant.CoursewareEditor.BookReader;component/Images/{0}.png", value ? "ExitFullScreen_Over" : "full_Over"), UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// The size and parent recorded here when entering full screen let the host restore the
        /// control afterwards.
        /// </summary>
        public double NormalScreenHeight
        {
            get { return _normalScreenHeight; }
            set { _normalScreenHeight = value; }
        }

        public double NormalScreenWidth
        {
            get { return _normalScreenWidth; }
            set { _normalScreenWidth = value; }
        }

        public DesignerItem NormalScreenParent
        {
            get { return _normalScreenParent; }
            set { _normalScreenParent = value; }
        }

        public bool IsMaxScreenForNormal
        {
            get { return _isMaxScreenForNormal; }
            set { _isMaxScreenForNormal = value; }
        }

        public bool IsBeginNextAnimation
        {
            get
            {
                return _isBeginNextAnimation;
            }
            set
            {
                _isBeginNextAnimation = value;
                Notify("IsBeginNextAnimation");
            }
        }

        public bool IsBeginPreAnimation
        {
            get
            {
                return _isBeginPreAnimation;
            }
            set
            {
                _isBeginPreAnimation = value;
                Notify("IsBeginPreAnimation");
            }
        }

        public Image AnimationImage//（动画模拟器）
        {
            get
            {
                return _animationImage;
            }

            set
            {
                if (_animationImage != value)
                {
                    _animationImage = value;
                    Notify("AnimationImage");
                }
            }
        }

        public Visibility AnimationShow
        {
            get { return _animationShow; }
            set
            {
                if (_animationShow != value)
                {
                    _animationShow = value;
                    Notify("AnimationShow");
                }
            }
        }
        #endregion

        #region
        public DelegateCommand<object> PrePageCommand { get; set; }
        public DelegateCommand<object> NextPageCommand { get; set; }

        public DelegateCommand<object> InterstitialCommand { get; set; }

        public DelegateCommand<object> SclanChangeCommand { get; set; }

        public DelegateCommand<double> ZoonInCommand { get; set; }
        public DelegateCommand<double> ZoonOutCommand { get; set; }

        public DelegateCommand<object> ReTryCommand { get; set; }

        public ICommand ExitFullScreenCommand { get; set; }

        public Dictionary<string, bool> DownloadPageImagesThreadFlagDic { get; set; }
        public Dictionary<string, Thread> DownloadPageImagesThreadDic { get; set; }
        /// <summary>
        /// Falls back to the application dispatcher when none has been assigned, so background
        /// threads can marshal UI work without one being set.
        /// </summary>
        public Dispatcher CurrentDispatcher
        {
            get
            {
                if (_currentDispatcher != null)
                {
                    return _currentDispatcher;
                }
                else
                {
                    return System.Windows.Application.Current.Dispatcher;
                }
            }
            set
            {
                _currentDispatcher = value;
            }
        }

        /// <summary>
        /// Key into DownloadPageImagesThreadDic and DownloadPageImagesThreadFlagDic, one entry per
        /// material.
        /// </summary>
        public string Gid { get; set; }

        public BitmapSource LeftBitmapSource
        {
            get { return _leftBitmapSource; }
            set { _leftBitmapSource = value; Notify("LeftBitmapSource"); }
        }

        public BitmapSource RightBitmapSource
        {
            get { return _rightBitmapSource; }
            set { _rightBitmapSource = value; Notify("RightBitmapSource"); }
        }

        #endregion


        #region private methods
        private void BindComand()
        {
            // Next page: the current page goes into the animation image, the IsBeginNextAnimation
            // true-then-false pulse signals the view, the next page becomes the main image, and
            // then PageNo advances.
            NextPageCommand = new DelegateCommand<object>(
                p =>
                {
                    // The upper bound is pagesize - 1, so with pagesize 0 the command does
                    // nothing.
                    if (this.PageNo < pagesize - 1)
                    {
                        AnimationShow = Visibility.Collapsed;
                        AnimationImage = CreateBitmapImageFromFile
                        (Path.Combine(basePath, this.PageNo + ".jpg"));
                        IsBeginNextAnimation = true;
                        MainImage = CreateBitmapImageFromFile
                        (Path.Combine(basePath, (this.PageNo + 1) + ".jpg"));
                        IsBeginNextAnimation = false;
                        PageNo += 1;
                        GoPageChange();
                        this.IsReTry = !File.Exists(Path.Combine(basePath, this.PageNo + ".jpg")) ? Visibility.Visible : Visibility.Collapsed;

                    }

                });
            // Previous page: the current page stays in the main image while the previous page is
            // shown in the visible animation image before PageNo steps back.
            PrePageCommand = new DelegateCommand<object>(
                p =>
                {
                    if (PageNo > 0)
                    {
                        MainImage = CreateBitmapImageFromFile
                            (Path.Combine(basePath, this.PageNo + ".jpg"));
                        AnimationShow = Visibility.Visible;
                        AnimationImage = CreateBitmapImageFromFile
                            (Path.Combine(basePath, (this.PageNo - 1) + ".jpg"));

                        IsBeginPreAnimation = true;
                        IsBeginPreAnimation = false;
                        PageNo -= 1;
                        GoPageChange();
                        this.IsReTry = !File.Exists(Path.Combine(basePath, this.PageNo + ".jpg")) ? Visibility.Visible : Visibility.Collapsed;
                    }

                });

            ReTryCommand = new DelegateCommand<object>(p => { ReDownloadPage(); });

            // Toggles full screen in both directions and raises FullScreenEvent with the bound
            // control as sender. Nothing happens to the control until SetBindControl has been
            // called, although the label still toggles.
            InterstitialCommand = new DelegateCommand<object>(
                p =>
                {
                    InterstitialName = InterstitialName == "全屏" ? "退出全屏" : "全屏";
                    // The normal size and parent are recorded only when entering, so leaving full
                    // screen keeps the values needed for restoring.
                    if (bindControl != null)
                    {
                        if (!IsFullScreen)
                        {
                            IsFullScreen = true;
                            NormalScreenHeight = bindControl.Height;
                            NormalScreenWidth = bindControl.Width;
                            NormalScreenParent = bindControl.Parent as DesignerItem;
                        }
                        else
                        {
                            IsFullScreen = false;
                        }
                        if (FullScreenEvent != null) FullScreenEvent(bindControl, new EventArgs());

                    }
                });

            // Leaves full screen only while it is active, using the same FullScreenEvent as
            // entering. The label flips only when a handler is attached.
            ExitFullScreenCommand = new DelegateCommand<object>(
                p =>
                {
                    if (bindControl != null && IsFullScreen)
                    {
                        IsFullScreen = false;

                        if (FullScreenEvent != null)
                        {
                            FullScreenEvent(bindControl, new EventArgs());
                            InterstitialName = InterstitialName == "全屏" ? "退出全屏" : "全屏";
                        }


                    }
                });

            SclanChangeCommand = new DelegateCommand<object>(p => { ScalnPdf(); });

            // The argument sets the clamp: above 2.9 the zoom snaps to 3, and a second request at
            // 3 returns without re-rendering. Otherwise the zoom steps up by 0.1 through
            // GetVisValue.
            ZoonInCommand = new DelegateCommand<double>(p =>
            {
                if (p > 2.9)
                {
                    if (Scaln != 3)
                    {
                        Scaln = 3;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    Scaln = GetVisValue(Scaln, true);
                }

                ScalnPdf();
                // Manual zoom clears every auto-size mode, so later auto-size logic no longer
                // overrides the chosen scale.
                this.autoszie = false;
                this.IsHeightAuto = this.IsWidthAuto = this.IsWidthHeightAuto = false;
            });
            // The lower clamp tests the current zoom: below 0.2 it snaps to 0.1, and a request at
            // 0.1 does nothing. Otherwise GetVisValue steps down.
            ZoonOutCommand = new DelegateCommand<double>(p =>
            {
                if (Scaln < 0.2)
                {
                    if (Scaln != 0.1)
                    {
                        Scaln = 0.1;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    Scaln = GetVisValue(Scaln, false);
                }
                ScalnPdf();
                this.autoszie = false;
                this.IsHeightAuto = this.IsWidthAuto = this.IsWidthHeightAuto = false;
            });
        }

        /// <summary>
        /// Applies a fit scale and records the matching mode flags. When both fit flags are false
        /// the scale becomes 1 and the mode flags are left as they were.
        /// </summary>
        public void GetFirst(double width, double height, bool widthAuto = true, bool heightAuto = true, bool refresh = true)
        {
            // ScalnXY is assigned before Scaln, and the Scaln setter then recomputes ScalnXY
            // whenever Scaln actually changes.
            Scaln = ScalnXY = GetBaseScaln(width, height, widthAuto, heightAuto);
            if (widthAuto == true && heightAuto == false)
            {
                IsWidthAuto = true;
                IsHeightAuto = false;
                IsWidthHeightAuto = false;
            }
            else if (widthAuto == false && heightAuto == true)
            {
                IsWidthAuto = false;
                IsHeightAuto = true;
                IsWidthHeightAuto = false;
            }
            else if (widthAuto == true && heightAuto == true)
            {
                IsWidthAuto = false;
                IsHeightAuto = false;
                IsWidthHeightAuto = true;
            }
        }

        /// <summary>
        /// Returns 1 when either design dimension is zero. Example with the 1050 x 1485 design
        /// size: width fit at 2100 gives 2, and fitting both in 2100 x 1485 gives min(2, 1) = 1.
        /// </summary>
        public double GetBaseScaln(double width, double height, bool widthAuto = true, bool heightAuto = true)
        {
            if (baseWidth == 0 || baseHeight == 0) return 1;
            if (widthAuto == true && heightAuto == false) return width / baseWidth;
            else if (widthAuto == false && heightAuto == true) return height / baseHeight;
            else if (widthAuto == true && heightAuto == true) return Math.Min(width / baseWidth, height / baseHeight);
            else
                return 1;

        }

        /// <summary>
        /// For vector pages, makes the current zoom the new render base, so the view scale returns
        /// to 1 before the page is re-rendered.
        /// </summary>
        public void AutoShow()
        {
            if (_isVector)
            {
                ScalnXY = 1;
                baseScalnInverse = 1 / Scaln;
            }
            SetViewBitmap();
        }

        public void RemoveAllImage()
        {
            MainImage = null;
            AnimationImage = null;
        }

        /// <summary>
        /// Both the main and the animation image are rebuilt from the current page after
        /// RemoveAllImage has released them.
        /// </summary>
        public void ReCreateAllImage()
        {
            MainImage = null;
            MainImage = CreateBitmapImageFromFile(Path.Combine(basePath, this.PageNo + ".jpg"));
            AnimationImage = null;
            AnimationImage = CreateBitmapImageFromFile(Path.Combine(basePath, this.PageNo + ".jpg"));
        }

        /// <summary>
        /// Runs the action through a delegate BeginInvoke on a pool thread with the busy overlay
        /// shown, then collapses it on the dispatcher at Background priority after the action
        /// finishes.
        /// </summary>
        private void AsyLoading(Action func)
        {
            IsBusy = Visibility.Visible;
            AsyGetBitmapSource asy = func.Invoke;
            asy.BeginInvoke(
                 ar =>
                 {
                     CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                     {
                         IsBusy = Visibility.Collapsed;
                     }));
                 }, null);
        }

        /// <summary>
        /// Steps the zoom to the next multiple of 0.1. value*1000 is rounded to an Int16 and
        /// integer-divided by 10 to give hundredths. Example: 1.25 gives 125 with remainder 5, so
        /// up is 1.3 and down is 1.2. For 1.2, up is 1.3 and down is 1.1.
        /// </summary>
        private double GetVisValue(double value, bool isAdd)
        {
            int newValue = Convert.ToInt16(value * 1000) / 10;
            int mod = newValue % 10;
            return (newValue - mod + (isAdd ? 10 : (mod == 0 ? -10 : 0))) / Convert.ToDouble(100);
        }

        /// <summary>
        /// Only the first control is kept; later calls are ignored.
        /// </summary>
        public void SetBindControl(PdfMaterialControl control)
        {
            if (bindControl == null)
            {
                bindControl = control;
            }
        }

        /// <summary>
        /// For vector pages, re-renders at the new zoom in the background, rebases baseScalnInverse
        /// and switches the control out of auto mode.
        /// </summary>
        public void ScalnPdf()
        {
            if (_isVector)
            {
                AsyLoading(
                    () =>
                    {
                        SetViewBitmap(true);
                        baseScalnInverse = 1 / Scaln;
                        if (bindControl != null)
                        {
                            bindControl.IsAuto = false;
                        }
                    });
            }
        }

        private string coursewareID;
        private bool _isVector;
        private BitmapSource _fullSreenImg;
        private BitmapSource _fullSreenImg_Over;
        private PdfMaterialControl bindControl;
        private TeacherAssistantReader reder;
        public int pagesize = 0;
        private Image _mainImage;
        private Image _animationImage;
        private int _pageNo;
        private bool _isWidthHeightAuto = true;

        /// <summary>
        /// Persists the file name, page count, current page and zoom as attributes of a "Files"
        /// element.
        /// </summary>
        public XElement Save()
        {
            XElement result = new XElement("Files",
              new XAttribute("FileName", pdfName),
              new XAttribute("PageSize", pagesize),
              new XAttribute("PageNo", PageNo),
              new XAttribute("Scaln", Scaln)
              );
            return result;
        }

        private Visibility _animationShow = Visibility.Collapsed;
        public string basePath = "";
        /// <summary>
        /// Cleared after the first nine-argument load, so later loads keep the current page.
        /// </summary>
        private bool IsFirstLoad = true;
        /// <summary>
        /// Design size of a page, used for the Image element size, the decode size and the
        /// fit-scale ratios.
        /// </summary>
        private double baseWidth = 1050;
        private double baseHeight = 1485;
        #endregion

        private BitmapSource _rightBitmapSource;
        private BitmapSource _leftBitmapSource;

        private delegate void AsyGetBitmapSource();
        public string pdfName;
        private Visibility _underPaerVisbility = Visibility.Collapsed;
        private double _normalScreenHeight = 0;
        private double _normalScreenWidth = 0;
        private DesignerItem _normalScreenParent;
        private bool _isMaxScreenForNormal = false;

        private bool _isWidthAuto = false, _isHeightAuto = false;
        private bool _isBeginNextAnimation, _isBeginPreAnimation;
        private Dispatcher _currentDispatcher;
        private bool _isFullScreen = false;
        /// <summary>
        /// Becomes true when every page of the range is on disk, or when LoadFromEdux has shown the
        /// current page; true stops network polling.
        /// </summary>
        public bool IsLoaded;
        /// <summary>
        /// bookid, userid and UrlHead build the cache paths and the download URL in
        /// DownloadAndCopyPageImage.
        /// </summary>
        public string bookid;
        public string userid;
        public string UrlHead;
        /// <summary>
        /// Page range in the form "start-end", which SentBitMapThread splits and parses.
        /// </summary>
        public string pageStartEnd;
    }
}
