/*
 * Lets a user annotate an image: it loads a base picture and/or an earlier marked picture from a
 * temp-folder cache or by download, then takes lines, rectangles, ellipses and ink on canvasInk,
 * and text boxes, a score box and grading stamps on canvasControls. Every added mark is appended
 * to childList, an ordered history that drives the undo buttons, the HasBrushAction callback and
 * the emptiness test in HasBrush. BrushType, chosen in InitImage, decides which pictures load and
 * how emptiness is judged, and clearing a loaded note resets it to NoBrush. The RotateTransform at
 * tfGroup1.Children[2] and the ScaleTransform at tfGroup.Children[0] are shared by placement,
 * dragging, cursors and saving. InitImage must run before loading, reloading or saving, because
 * those steps read the model and the cache paths it sets; on OK the canvas is rendered to a PNG,
 * rotated to the view angle, and reported through BrushNoteCompletEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using BlackBoard.CustomShape;
using BlackBoard.Model;
using System.Windows.Media;
using System.IO;
using System.Drawing.Imaging;
using Quanevel.Common.Utility;
using System.Windows.Ink;
using System.Windows.Media.Imaging;
using System.Net;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility.Logger;
using Path = System.Windows.Shapes.Path;

namespace BlackBoard
{
    public partial class BrushNoteNew : UserControl
    {
        /// <summary>
        /// One red brush shared by drawn shapes, text boxes and the score box, so every mark uses
        /// the same colour instance.
        /// </summary>
        private readonly SolidColorBrush colorRed = new SolidColorBrush(Colors.Red);

        /// <summary>
        /// The active tool. The tool button handlers set it and the mouse handlers read it to
        /// decide whether a press draws a line, rectangle, ellipse or ink, or creates a text box.
        /// </summary>
        public BrushNoteType BrushNoteType { get; private set; }
        /// <summary>
        /// Tool types whose elements live in canvasInk.Children. The undo methods test an entry's
        /// type against this mask with a bitwise AND to choose which canvas to remove the element
        /// from, so the enum values are used as bit flags.
        /// </summary>
        private BrushNoteType canvasInkBrushNoteType = BrushNoteType.Line | BrushNoteType.Rectangle | BrushNoteType.Round;
        /// <summary>
        /// Tool types whose elements live in canvasControls.Children. ScoreText is not in this
        /// mask, so the undo methods test it separately.
        /// </summary>
        private BrushNoteType canvasControlsBrushNoteType = BrushNoteType.Text | BrushNoteType.Correct | BrushNoteType.HalfCorrect | BrushNoteType.Erro;
        /// <summary>
        /// Undo history in the order marks were added. Each tuple holds the type, the element (null
        /// for ink) and the ink Stroke (set only for Ink entries). Undo always takes the last
        /// entry, and a BackgroundImage entry stands for a loaded marked picture.
        /// </summary>
        private List<Tuple<BrushNoteType, UIElement, Stroke>> childList = new List<Tuple<BrushNoteType, UIElement, Stroke>>();
        /// <summary>
        /// Cache folder under the system temp path. It holds cached base pictures, cached marked
        /// pictures, .tmp downloads and rendered PNGs, and InitImage creates it if it is missing.
        /// </summary>
        private readonly string ImageByIdDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TA_BrushNote");

        /// <summary>
        /// Which pictures exist for this item: NoBrush (base only), OldTypeBrush (base plus a
        /// separate marked overlay) or NewTypeBrush (marked picture that already includes the
        /// base). It is set in InitImage and switched to NoBrush when a loaded note is cleared.
        /// </summary>
        private BrushType BrushType = BrushType.NoBrush;
        /// <summary>
        /// Cache path of the base picture, built in InitImage as "Base" plus the resource Fid.
        /// </summary>
        private string BaseImagePath = "";
        /// <summary>
        /// Cache path of the marked picture, built from BrushFileName; it stays empty when there is
        /// no note model.
        /// </summary>
        private string BrushImagePath = "";
        /// <summary>
        /// Width of the box that GetWidthAndHeight fits a loaded picture into. The host sets it,
        /// and it must be set before a picture loads.
        /// </summary>
        public double BaseWidthNoChanged;
        /// <summary>
        /// Height of the same fitting box; it is the divisor for the box's aspect ratio in
        /// GetWidthAndHeight.
        /// </summary>
        public double BaseHeightNoChanged;
        /// <summary>
        /// Updated as a side effect of every HasBrush call, and reset to false after InvokeComplete
        /// has saved.
        /// </summary>
        public bool HaveBrushNode = false;
        /// <summary>
        /// True only between a press and a release on canvasInk, so MouseMove resizes a shape only
        /// during a drag that began on the ink canvas.
        /// </summary>
        private bool IsMove;
        /// <summary>
        /// View model behind the font-size selector; its FontSizeChangeAction is routed to
        /// FontSizeChanged.
        /// </summary>
        private TbxFontSizeSelectModel tbxFontSizeSelectModel;
        /// <summary>
        /// The text box that font-size changes apply to and whose caret is reset after a drag. It
        /// is cleared on every press on canvasControls and set again when a text box is created or
        /// pressed.
        /// </summary>
        private ShapeTextBox ShapeTextBoxFocus;
        /// <summary>
        /// The one score box. It is created lazily on the first focus of tbxScoreSet and set back
        /// to null whenever it is removed, so the next focus creates a fresh one.
        /// </summary>
        private ScoreTextBox scoreTextBox;
        /// <summary>
        /// Raised with Complete (carrying the saved PNG path), Cancel, or ClearNote when a loaded
        /// note has been fully cleared.
        /// </summary>
        public event EventHandler<BrushNoteEventArgs> BrushNoteCompletEvent;//通知批阅画板的作用或消失
        /// <summary>
        /// Starting offset for the row/column stamp grid in SetShapeMarginFromAngle; clear-all also
        /// resets every grid cursor to this value.
        /// </summary>
        private double initialMargin = 20;
        private double initialTop = 20;
        /// <summary>
        /// Grid step: each stamp placed by SetShapeMarginFromAngle advances the cursor by this
        /// amount, and a row wraps when one more step would reach the last cell.
        /// </summary>
        private double initialEle = 85;//形状元素初始化位置

        /// <summary>
        /// Angle==0
        /// </summary>
        private double left0 = 20;
        /// <summary>
        /// Next free slot for an unrotated view. Stamps fill rows left to right from the top-left,
        /// and top0 moves down one step when a row wraps.
        /// </summary>
        private double top0 = 20;
        private int initialLine;
        private int initialRow;
        private int initialMaxRow;
        private int Rows0 = 1;//形状元素为几排
        private int Columns0 = 0;//每排列形状元素几个
        private int MaxColumns0 = 0;//形状元素最大为几个

        /// <summary>
        /// Angle==90
        /// </summary>
        private double left90 = 20;
        /// <summary>
        /// Next free slot for a 90-degree view. Stamps are anchored with SetLeft/SetBottom, so
        /// top90 counts upward from the bottom edge and a wrap moves left90 one column to the
        /// right.
        /// </summary>
        private double top90 = 20;
        private int Rows90 = 1;//形状元素为几排
        private int Columns90 = 0;//每排列形状元素几个
        private int MaxColumns90 = 0;//形状元素最大为几个

        /// <summary>
        /// Angle==180
        /// </summary>
        private double left180 = 20;
        /// <summary>
        /// Next free slot for a 180-degree view, anchored with SetRight/SetBottom; it mirrors the
        /// unrotated layout from the opposite corner.
        /// </summary>
        private double top180 = 20;
        private int Rows180 = 1;//形状元素为几排
        private int Columns180 = 0;//每排列形状元素几个
        private int MaxColumns180 = 0;//形状元素最大为几个

        /// <summary>
        /// Angle==270
        /// </summary>
        private double left270 = 20;
        /// <summary>
        /// Next free slot for a 270-degree view, anchored with SetRight/SetTop; a wrap moves
        /// left270 one column in from the right edge.
        /// </summary>
        private double top270 = 20;
        private int Rows270 = 1;//形状元素为几排
        private int Columns270 = 0;//每排列形状元素几个
        private int MaxColumns270 = 0;//形状元素最大为几个

        /// <summary>
        /// Positions already given out by SetShapeMarginFromCenter, stored as (unzoomed offset,
        /// view angle, repeat count). Each placement adds exactly one entry, and each stamp undo
        /// removes the newest entry for the current angle.
        /// </summary>
        List<Tuple<Size, double, int>> ShapeMarginCache = new List<Tuple<Size, double, int>>();

        double WHRate = 1;//宽高比例
        /// <summary>
        /// Current zoom factor. Each step multiplies or divides it by 1.2, and ScaleChanged copies
        /// it into the ScaleTransform of tfGroup.
        /// </summary>
        double Scale = 1; //控件大小缩放倍数
        /// <summary>
        /// Upper zoom bound. It is checked before stepping, so Scale can pass it by one step: 3.5 *
        /// 1.2 = 4.2, after which further enlarging is refused.
        /// </summary>
        double maxScale = 4;//控件大小放大倍数最大值
        /// <summary>
        /// Lower zoom bound, checked the same way: 0.17 / 1.2 ≈ 0.142 is accepted, and then further
        /// shrinking is refused.
        /// </summary>
        double minScale = 0.15;//控件大小缩小倍数最小值     

        /// <summary>
        /// XAML resource whose Children[0] must be the ScaleTransform used for zoom; the zoom
        /// handlers and SaveToImage index it directly.
        /// </summary>
        TransformGroup tfGroup;
        /// <summary>
        /// XAML resource whose Children[2] must be the RotateTransform holding the view angle;
        /// placement, dragging, stamp angles and saving all read it.
        /// </summary>
        TransformGroup tfGroup1;

        /// <summary>
        /// Wires every button, mouse and text handler, keeps ink editing off until a tool enables
        /// it, and ends by checking the pen. That check runs btnPen_Checked, which puts canvasInk
        /// into ink mode; then the undo buttons are refreshed.
        /// </summary>
        public BrushNoteNew()
        {
            InitializeComponent();
            HaveBrushNode = false;
            this.canvasInk.EditingMode = InkCanvasEditingMode.None;
            this.btnOK.Click += btnOK_Click;
            this.btnRemoveAll.Click += btnRemoveAll_Click;
            this.btnRemoveLast.Click += btnRemoveLast_Click;
            this.btnLine.Checked += btnLine_Checked;
            this.btnPen.Checked += btnPen_Checked;
            this.btnRectangle.Checked += btnRectangle_Checked;
            this.btnRound.Checked += btnRound_Checked;
            this.btnText.Checked += btnText_Checked;
            // The stamp buttons use Click rather than Checked, so every click adds another stamp
            // even if the button already looks selected.
            this.btnCorrect.Click += btnCorrect_Checked;
            this.btnErro.Click += btnErro_Checked;
            this.btnHalfCorrect.Click += btnHalfCorrect_Checked;
            this.btnMove.Checked += BtnMove_Checked;
            this.btnMove.Unchecked += BtnMove_Unchecked;
            this.btnRotate.Click += BtnRotate_Click;
            this.btnZoomIn.Click += BtnZoomIn_Click;
            this.btnZoomOut.Click += BtnZoomOut_Click;
            this.btnZoomOne.Click += BtnZoomOne_Click;
            // Wheel zoom is attached both to the outer grid and to the pan grid, so the wheel
            // zooms wherever the pointer is over the control.
            this.rootGrid.MouseWheel += this.svImg_MouseWheel;
            this.MoveGrid.MouseWheel += this.svImg_MouseWheel;
            this.MoveGrid.MouseLeftButtonDown += this.control_MouseLeftButtonDown;
            this.MoveGrid.MouseLeftButtonUp += this.control_MouseLeftButtonUp;
            this.MoveGrid.MouseMove += this.control_MouseMove;
            // A tunnelling preview event, so a shape starts before the InkCanvas does its own
            // press handling; it is raised for any mouse button.
            this.canvasInk.PreviewMouseDown += canvasInk_MouseLeftButtonDown;//为画板添加鼠标按下处理事件   
            this.canvasInk.MouseMove += canvasInk_MouseMove;
            this.canvasInk.MouseLeftButtonUp += canvasInk_MouseLeftButtonUp;
            this.canvasControls.MouseLeftButtonDown += canvasControls_MouseLeftButtonDown;
            this.canvasControls.MouseLeftButtonUp += canvasControls_MouseLeftButtonUp;
            // The model calls back into FontSizeChanged, which applies a chosen size to
            // ShapeTextBoxFocus.
            tbxFontSizeSelectModel = new Model.TbxFontSizeSelectModel();
            tbxFontSizeSelectModel.FontSizeChangeAction = FontSizeChanged;
            btnTextFontSizeSelect.DataContext = tbxFontSizeSelectModel;

            // Initial button states; SetRemoveBtn at the end of the constructor overwrites them
            // from the real history.
            this.btnRemoveAll.IsEnabled = true;
            this.btnRemoveLast.IsEnabled = false;
            // The score box is created when this field first gains focus, and its text then
            // follows the field on every change.
            this.tbxScoreSet.GotFocus += tbxScoreSet_GotFocus;
            this.tbxScoreSet.TextChanged += tbxScoreSet_TextChanged;
            tfGroup = this.FindResource("TfGroup") as TransformGroup;
            tfGroup1 = this.FindResource("TfGroup1") as TransformGroup;

            btnReload.Click += BtnReload_Click;

            // Raising Checked on the pen runs btnPen_Checked, which sets the tool, the brush
            // colour, the tip size and the cursor.
            SetPenChecked();
            SetRemoveBtn();
        }

        /// <summary>
        /// Public so the host can return the editor to the pen tool; the change takes effect
        /// through btnPen_Checked.
        /// </summary>
        public void SetPenChecked()
        {
            this.btnPen.IsChecked = true;
        }

        /// <summary>
        /// Shows or hides the three grading stamp buttons together; the half-correct stamp is
        /// toggled through its surrounding grid.
        /// </summary>
        public void SetIsShowScore(bool isShow)
        {
            if (isShow)
            {
                btnCorrect.Visibility = System.Windows.Visibility.Visible;
                gridHalfCorrect.Visibility = System.Windows.Visibility.Visible;
                btnErro.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnCorrect.Visibility = System.Windows.Visibility.Collapsed;
                gridHalfCorrect.Visibility = System.Windows.Visibility.Collapsed;
                btnErro.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private Quanevel.Common.Data.Interface.IResourceItem ResourceItemModel { get; set; }
        private Quanevel.Common.Data.Interface.IBrushNote BrushNoteModel { get; set; }

        /// <summary>
        /// Picks BrushType, then builds the cache paths and loads. An existing local marked file
        /// gives NewTypeBrush. With no local file, a missing note model, BrushFid or BrushDownUrl
        /// gives NoBrush. Otherwise IsUpdate "0" gives OldTypeBrush and any other value gives
        /// NewTypeBrush. Example: IsUpdate null becomes "0", and with both note fields set and no
        /// local file the type is OldTypeBrush.
        /// </summary>
        public void InitImage(Quanevel.Common.Data.Interface.IResourceItem resourceItem, Quanevel.Common.Data.Interface.IBrushNote brushNote)
        {
            ResourceItemModel = resourceItem;
            if (String.IsNullOrEmpty(ResourceItemModel.IsUpdate))
            {
                ResourceItemModel.IsUpdate = "0";//为空时，走老批阅图渲染路径
            }

            BrushNoteModel = brushNote;

            // A file left at BrushLocalUrl by an earlier SaveToImage already holds base plus
            // marks, so it is treated as a new-type picture regardless of IsUpdate.
            if (!string.IsNullOrEmpty(ResourceItemModel.BrushLocalUrl) && File.Exists(ResourceItemModel.BrushLocalUrl))
            {
                BrushType = BrushType.NewTypeBrush;
            }
            else
            {
                //   <批阅图，底图>:在没有批阅图的情况下无论资源版本状态是什么都是新类型的
                if (BrushNoteModel == null || string.IsNullOrEmpty(BrushNoteModel.BrushFid) || string.IsNullOrEmpty(BrushNoteModel.BrushDownUrl))
                {
                    BrushType = BrushType.NoBrush;

                }
                else
                {
                    if (ResourceItemModel.IsUpdate == "0")
                    {
                        BrushType = BrushType.OldTypeBrush;
                    }
                    else
                    {
                        BrushType = BrushType.NewTypeBrush;
                    }
                }
            }

            // The folder must exist before any download or render writes into it.
            if (!Directory.Exists(ImageByIdDir))
            {
                Directory.CreateDirectory(ImageByIdDir);
            }

            // The base cache name has no extension; ImageHelper loads it by path.
            BaseImagePath = System.IO.Path.Combine(ImageByIdDir, "Base" + ResourceItemModel.Fid);
            // BrushNoteModel may be null in the NoBrush case; the marked image path is then left
            // empty.
            BrushImagePath = BrushNoteModel == null ? "" : System.IO.Path.Combine(ImageByIdDir, BrushNoteModel.BrushFileName);

            // Loads pictures for the chosen BrushType, then sets the undo buttons for the current
            // history.
            InitBaseAndBrush();
            SetRemoveBtn();
        }
        /// <summary>
        /// Retry path behind the error view: it runs the same loading again with the current
        /// BrushType and paths.
        /// </summary>
        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            InitBaseAndBrush();
        }

        /// <summary>
        /// Loads what BrushType needs. NoBrush loads only the base picture, and a cached base file
        /// is first checked for content. OldTypeBrush loads the base and then the marked overlay on
        /// top. NewTypeBrush loads only the marked picture, which already contains the base. Any
        /// picture not found on disk is downloaded asynchronously.
        /// </summary>
        private void InitBaseAndBrush()
        {
            // Each attempt starts by hiding the error view; a failed download shows it again.
            this.errorGd.Visibility = System.Windows.Visibility.Collapsed;
            this.svImg.Visibility = System.Windows.Visibility.Visible;
            if (BrushType == BrushType.NoBrush)
            {
                if (File.Exists(BaseImagePath))
                {
                    try
                    {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(BaseImagePath))
                        {
                            if (sr.Read() == -1)//读取第一个字符 是-1表示为空内容的文本 反之 亦然 
                            {
                                // The reader is closed before the delete so the file is no longer
                                // open when File.Delete runs.
                                sr.Close();
                                File.Delete(BaseImagePath);
                                DownLoadBaseImage();
                            }
                            else
                            {
                                sr.Close();
                                // A non-empty cached file is used directly without downloading.
                                InitBaseImage(ImageHelper.PathToBitmapImage(BaseImagePath));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A cached base file that cannot be read or decoded is discarded and
                        // fetched again.
                        File.Delete(BaseImagePath);
                        DownLoadBaseImage();
                    }
                }
                else
                {
                    DownLoadBaseImage();
                }
            }
            else if (BrushType == BrushType.OldTypeBrush)
            {
                //有可能只有底图
                if (File.Exists(BaseImagePath))
                {
                    // The base is inserted first so that the overlay loaded below sits above it.
                    InitBaseImage(ImageHelper.PathToBitmapImage(BaseImagePath));
                }
                else
                {
                    DownLoadBaseImage();
                }
                //有可能只有笔记
                if (File.Exists(BrushImagePath))
                {
                    InitBrushImage(ImageHelper.PathToBitmapImage(BrushImagePath));
                }
                else
                {
                    // Second source for the marked picture: the file written by the last save,
                    // which SaveToImage records in BrushLocalUrl.
                    if (!string.IsNullOrEmpty(ResourceItemModel.BrushLocalUrl) && File.Exists(ResourceItemModel.BrushLocalUrl))
                    {
                        InitBrushImage(ImageHelper.PathToBitmapImage(ResourceItemModel.BrushLocalUrl));
                    }
                    else
                    {
                        DownLoadBrushNote();
                    }
                }
            }
            else if (BrushType == BrushType.NewTypeBrush)
            {
                //新的, 只可能只有笔记, 绝不可能只有底图
                if (File.Exists(BrushImagePath))
                {
                    InitBrushImage(ImageHelper.PathToBitmapImage(BrushImagePath));
                }
                else
                {
                    // Same fallback as the old-type path: the last saved render is used before
                    // falling back to a download.
                    if (!string.IsNullOrEmpty(ResourceItemModel.BrushLocalUrl) && File.Exists(ResourceItemModel.BrushLocalUrl))
                    {
                        InitBrushImage(ImageHelper.PathToBitmapImage(ResourceItemModel.BrushLocalUrl));
                    }
                    else
                    {
                        DownLoadBrushNote();
                    }
                }
            }
        }

        /// <summary>
        /// 获得组件的宽高
        /// </summary>
        /// <param name="image">图片</param>
        /// <returns></returns>
        private Size GetWidthAndHeight(BitmapImage image)
        {
            // Fits the picture into the BaseWidthNoChanged x BaseHeightNoChanged box while keeping
            // its aspect ratio. A picture wider than the box is limited by width, otherwise by
            // height. Example: a 2000x1000 picture (ratio 2) in an 800x600 box (ratio 1.33) gives
            // 800x400; a 600x1200 picture (ratio 0.5) gives 300x600.
            double imgHeight = image.Height;
            double imgWidth = image.Width;
            double Ch = BaseHeightNoChanged;
            double Cw = BaseWidthNoChanged;
            // BitmapImage.Width and Height are in device-independent units, so the ratio is taken
            // from those sizes.
            double imgWHRate = imgWidth / imgHeight;
            double CwhRate = Cw / Ch;
            if (imgWHRate > CwhRate)
            {
                return new Size(Cw, Cw / imgWHRate);
            }
            else
            {
                return new Size(Ch * imgWHRate, Ch);
            }
        }

        /// <summary>
        /// 初始化图片背景
        /// </summary>
        /// <param name="bitmapImage"></param>
        private void InitBaseImage(BitmapImage bitmapImage)
        {
            //若组件高度小于图片高度 把组件初始化为图片大小根据初始化情况决定是否缩小图片
            Size size = GetWidthAndHeight(bitmapImage);
            // The canvas takes the fitted size of the picture, so the ink and control layers share
            // that size and a later render matches it.
            canvasRoot.Width = size.Width;
            canvasRoot.Height = size.Height;
            Image image = new Image();
            image.Stretch = Stretch.Uniform;
            image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            // Index 0 keeps the base picture under every other child. The base is not put in the
            // undo history, so undo never removes it.
            canvasRoot.Children.Insert(0, image);
            image.Source = bitmapImage;
        }

        /// <summary>
        /// Adds the marked picture above the base (index 1 when a base Image already sits at index
        /// 0, otherwise index 0) and below the drawing layers. It is recorded as a BackgroundImage
        /// entry so undo can take the loaded note off again.
        /// </summary>
        private void InitBrushImage(BitmapImage bitmapImage)
        {
            //若组件高度小于图片高度 把组件初始化为图片大小根据初始化情况决定是否缩小图片
            Size size = GetWidthAndHeight(bitmapImage);
            canvasRoot.Width = size.Width;
            canvasRoot.Height = size.Height;
            Image image = new Image();
            image.Stretch = Stretch.Uniform;
            image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            image.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            if (canvasRoot.Children[0] is Image)
            {
                canvasRoot.Children.Insert(1, image);
            }
            else
            {
                canvasRoot.Children.Insert(0, image);
            }
            image.Source = bitmapImage;
            // The BackgroundImage type makes AddCacheList skip HasBrushAction, so loading a note
            // does not count as new marking.
            AddCacheList(BrushNoteType.BackgroundImage, image, null);
        }

        /// <summary>
        /// Downloads the marked picture from BrushDownUrl into a unique .tmp file, copies it over
        /// the cache path on completion, and shows it if BrushType still expects a marked picture.
        /// The loading spinner is shown for the whole download, and the error view replaces the
        /// image area on failure.
        /// </summary>
        private void DownLoadBrushNote()
        {
            try
            {
                downloadImageLoading.Visibility = System.Windows.Visibility.Visible;
                // A fresh GUID name keeps concurrent base and note downloads from writing the same
                // temporary file.
                string tmpUrl = ImageByIdDir + @"\" + Guid.NewGuid().ToString() + ".tmp";
                WebClient client = new WebClient();
                client.DownloadFileAsync(new Uri(BrushNoteModel.BrushDownUrl, UriKind.RelativeOrAbsolute), tmpUrl);
                client.DownloadFileCompleted += (object s, System.ComponentModel.AsyncCompletedEventArgs e) =>
                {
                    downloadImageLoading.Visibility = System.Windows.Visibility.Collapsed;
                    try
                    {
                        // Success is judged only from the files: if Copy or Delete throws, or the
                        // cache file is missing afterwards, the error view is shown. Overwrite is
                        // on so a stale cached copy is replaced.
                        File.Copy(tmpUrl, BrushImagePath, true);
                        File.Delete(tmpUrl);
                        if (File.Exists(BrushImagePath))
                        {
                            // BrushType is checked again because clear-all can switch it to
                            // NoBrush while the download is running, and then the old note must
                            // not reappear.
                            if (BrushType == BrushType.NewTypeBrush || BrushType == BrushType.OldTypeBrush)
                            {
                                // The marked image is loaded through InitBrushImage, so it gets a
                                // BackgroundImage undo entry after a download as well.
                                InitBrushImage(ImageHelper.PathToBitmapImage(BrushImagePath));
                            }
                        }
                        else
                        {
                            this.errorGd.Visibility = System.Windows.Visibility.Visible;
                            this.svImg.Visibility = System.Windows.Visibility.Collapsed;
                            Quanevel.Common.Utility.Logger.Log.Error("下载批阅图失败！");
                        }
                    }
                    catch (Exception ee)
                    {
                        this.errorGd.Visibility = System.Windows.Visibility.Visible;
                        this.svImg.Visibility = System.Windows.Visibility.Collapsed;
                        Quanevel.Common.Utility.Logger.Log.Error("下载批阅图失败！",ee);
                    }
                };
            }
            catch (Exception ee)
            {
                downloadImageLoading.Visibility = System.Windows.Visibility.Collapsed;
                this.errorGd.Visibility = System.Windows.Visibility.Visible;
                this.svImg.Visibility = System.Windows.Visibility.Collapsed;
                Quanevel.Common.Utility.Logger.Log.Error("下载批阅图失败！",ee);
            }
        }
        /// <summary>
        /// Same download flow for the base picture from FileUrl1. The base is shown for NoBrush and
        /// OldTypeBrush; isFromDelete forces it to be shown after a NewTypeBrush note is cleared,
        /// when the base is needed again because the removed marked picture contained it.
        /// </summary>
        private void DownLoadBaseImage(bool isFromDelete = false)
        {
            try
            {
                downloadImageLoading.Visibility = System.Windows.Visibility.Visible;
                string tmpUrl = ImageByIdDir + @"\" + Guid.NewGuid().ToString() + ".tmp";
                WebClient client = new WebClient();
                client.DownloadFileAsync(new Uri(ResourceItemModel.FileUrl1, UriKind.RelativeOrAbsolute), tmpUrl);
                client.DownloadFileCompleted += (object s,System.ComponentModel.AsyncCompletedEventArgs e) =>
                {
                    downloadImageLoading.Visibility = System.Windows.Visibility.Collapsed;
                    try
                    {
                        File.Copy(tmpUrl, BaseImagePath, true);
                        File.Delete(tmpUrl);
                        if (File.Exists(BaseImagePath))
                        {
                            // Without isFromDelete a NewTypeBrush item would cache the base here
                            // but not display it.
                            if (BrushType == BrushType.NoBrush || BrushType == BrushType.OldTypeBrush || isFromDelete == true)
                            {
                                InitBaseImage(ImageHelper.PathToBitmapImage(BaseImagePath));
                            }
                        }
                        else
                        {
                            this.errorGd.Visibility = System.Windows.Visibility.Visible;
                            this.svImg.Visibility = System.Windows.Visibility.Collapsed;
                            Quanevel.Common.Utility.Logger.Log.Error("下载底图失败！");
                        }
                    }
                    catch (Exception ee)
                    {
                        this.errorGd.Visibility = System.Windows.Visibility.Visible;
                        this.svImg.Visibility = System.Windows.Visibility.Collapsed;
                        Quanevel.Common.Utility.Logger.Log.Error("下载底图失败！",ee);
                    }
                };
            }
            catch (Exception ee)
            {
                downloadImageLoading.Visibility = System.Windows.Visibility.Collapsed;
                this.errorGd.Visibility = System.Windows.Visibility.Visible;
                this.svImg.Visibility = System.Windows.Visibility.Collapsed;
                Quanevel.Common.Utility.Logger.Log.Error("下载底图失败！", ee);
            }
        }

        #region 批注工具按钮
        /// <summary>
        /// Ink editing is turned off so a press reaches the canvasInk mouse handlers, which draw a
        /// line instead of a stroke. Hit testing is turned back on because the stamp and text tools
        /// turn it off.
        /// </summary>
        private void btnLine_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Line;
            canvasInk.EditingMode = InkCanvasEditingMode.None;
            canvasInk.IsHitTestVisible = true;
        }
        /// <summary>
        /// Only this tool lets the InkCanvas collect strokes itself: red, with a 5x5 tip.
        /// ForceCursor keeps the pen cursor over the canvas's children. The finished stroke is
        /// added to the history in canvasInk_MouseLeftButtonUp.
        /// </summary>
        private void btnPen_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Ink;
            canvasInk.EditingMode = InkCanvasEditingMode.Ink;
            canvasInk.DefaultDrawingAttributes.Color = Colors.Red;
            canvasInk.IsHitTestVisible = true;
            canvasInk.ForceCursor = true;
            var uri = new Uri("pack://application:,,,/PreBookRecorder;component/Images/Pen/pen4.cur", UriKind.RelativeOrAbsolute);
            this.canvasInk.Cursor = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(uri).Stream);
            canvasInk.DefaultDrawingAttributes.Width = 5;
            canvasInk.DefaultDrawingAttributes.Height = 5;
        }
        /// <summary>
        /// Like the line tool: ink editing is off and the press/move handlers build a rectangle
        /// Path.
        /// </summary>
        private void btnRectangle_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Rectangle;
            canvasInk.EditingMode = InkCanvasEditingMode.None;
            canvasInk.IsHitTestVisible = true;
        }
        /// <summary>
        /// Like the line tool: ink editing is off and the press/move handlers build an
        /// EllipseGeometry Path.
        /// </summary>
        private void btnRound_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Round;
            canvasInk.EditingMode = InkCanvasEditingMode.None;
            canvasInk.IsHitTestVisible = true;
        }
        /// <summary>
        /// Stamp placement goes through the centre-based strategy; isAdd false pops one remembered
        /// position instead of placing.
        /// </summary>
        private void SetShapeMargin(Grid gd, bool isAdd = true)
        {
            SetShapeMarginFromCenter(gd, isAdd);
        }

        /// <summary>
        /// Grid placement with a separate cursor for each view angle. Each stamp goes into the next
        /// cell from the corner that appears top-left in the rotated view, and the cursor advances
        /// by initialEle and wraps when the next cell would cross the far edge minus one cell.
        /// Example at angle 0 with width 400: stamps go to left 20, 105, 190 and 275; after 275,
        /// 275+85 = 360 &gt; 315, so the cursor wraps to left 20, top 105, with MaxColumns0 3 and
        /// Rows0 2.
        /// </summary>
        private void SetShapeMarginFromAngle(Grid gd, bool isAdd = true)
        {
            // The rotation only grows in 90-degree steps, so after the modulo the angle is 0, 90,
            // 180 or 270, which are the four cases handled below.
            double angle = (tfGroup1.Children[2] as RotateTransform).Angle % 360;
            #region Angle==0
            if (isAdd)
            {
                if (angle == 0)
                {
                    Canvas.SetLeft(gd, left0);
                    Canvas.SetTop(gd, top0);
                    if (left0 + initialEle > canvasControls.ActualWidth - initialEle)
                    {
                        left0 = initialMargin;
                        top0 += initialEle;
                        MaxColumns0 = Columns0;
                        Columns0 = 0;
                        Rows0++;
                    }
                    else
                    {
                        Columns0++;
                        left0 += initialEle;
                    }
                }
                else if (angle == 90)
                {
                    Canvas.SetLeft(gd, left90);
                    Canvas.SetBottom(gd, top90);
                    if (top90 + initialEle > canvasControls.ActualHeight - initialEle)
                    {
                        left90 += initialEle;
                        top90 = initialMargin;
                        MaxColumns90 = Columns90;
                        Columns90 = 0;
                        Rows90++;
                    }
                    else
                    {
                        Columns90++;
                        top90 += initialEle;
                    }
                }
                else if (angle == 180)
                {
                    Canvas.SetRight(gd, left180);
                    Canvas.SetBottom(gd, top180);
                    if (left180 + initialEle > canvasControls.ActualWidth - initialEle)
                    {
                        left180 = initialMargin;
                        top180 += initialEle;
                        MaxColumns180 = Columns180;
                        Columns180 = 0;
                        Rows180++;
                    }
                    else
                    {
                        Columns180++;
                        left180 += initialEle;
                    }
                }
                else if (angle == 270)
                {
                    Canvas.SetRight(gd, left270);
                    Canvas.SetTop(gd, top270);
                    if (top270 + initialEle > canvasControls.ActualHeight - initialEle)
                    {
                        left270 += initialEle;
                        top270 = initialMargin;
                        MaxColumns270 = Columns270;
                        Columns270 = 0;
                        Rows270++;
                    }
                    else
                    {
                        Columns270++;
                        top270 += initialEle;
                    }
                }
            }
            else
            {
                // Removal takes back one step. At the start of a row that is not the first, it
                // returns to the end of the previous row using MaxColumns; otherwise it steps back
                // one column, never below initialMargin or zero. Example: after the wrap above,
                // Columns0 is 0 and Rows0 is 2, so top0 becomes 20, left0 becomes 20 + 3*85 = 275,
                // Columns0 becomes 3 and Rows0 becomes 1.
                if (angle == 0)
                {
                    if (Rows0 != 1 && Columns0 == 0)
                    {
                        top0 = top0 - initialEle < initialMargin ? initialMargin : top0 - initialEle;
                        left0 = initialMargin + MaxColumns0 * initialEle;
                        Columns0 = MaxColumns0;
                        Rows0--;
                    }
                    else
                    {
                        left0 = left0 - initialEle < initialMargin ? initialMargin : left0 - initialEle;
                        Columns0 = Columns0 - 1 < 0 ? 0 : Columns0 - 1;
                    }
                }
                else if (angle == 90)
                {
                    if (Rows90 != 1 && Columns90 == 0)
                    {
                        left90 = left90 - initialEle < initialMargin ? initialMargin : left90 - initialEle;
                        top90 = initialMargin + MaxColumns90 * initialEle;
                        Columns90 = MaxColumns90;
                        Rows90--;
                    }
                    else
                    {
                        top90 = top90 - initialEle < initialMargin ? initialMargin : top90 - initialEle;
                        Columns90 = Columns90 - 1 < 0 ? 0 : Columns90 - 1;
                    }
                }
                else if (angle == 180)
                {
                    if (Rows180 != 1 && Columns180 == 0)
                    {
                        top180 = top180 - initialEle < initialMargin ? initialMargin : top180 - initialEle;
                        left180 = initialMargin + MaxColumns180 * initialEle;
                        Columns180 = MaxColumns180;
                        Rows180--;
                    }
                    else
                    {
                        left180 = left180 - initialEle < initialMargin ? initialMargin : left180 - initialEle;
                        Columns180 = Columns180 - 1 < 0 ? 0 : Columns180 - 1;
                    }
                }
                else if (angle == 270)
                {
                    if (Rows270 != 1 && Columns270 == 0)
                    {
                        left270 = left270 - initialEle < initialMargin ? initialMargin : left270 - initialEle;
                        top270 = initialMargin + MaxColumns270 * initialEle;
                        Columns270 = MaxColumns270;
                        Rows270--;
                    }
                    else
                    {
                        top270 = top270 - initialEle < initialMargin ? initialMargin : top270 - initialEle;
                        Columns270 = Columns270 - 1 < 0 ? 0 : Columns270 - 1;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Places a new stamp near the centre of the visible part of the scroll viewer, in unzoomed
        /// canvas coordinates. A stamp landing on an earlier spot is nudged 10 units further per
        /// repeat so stamps do not cover each other exactly. The four rotation cases map the
        /// view-space offset back into canvas coordinates.
        /// </summary>
        private void SetShapeMarginFromCenter(Grid gd, bool isAdd = true)
        {
            double angle = (tfGroup1.Children[2] as RotateTransform).Angle % 360;
            #region 设置元素位置
            if (isAdd)
            {
                // The zoom factor is needed to turn on-screen scroll offsets into canvas units.
                double ZoomVal = (tfGroup.Children[0] as ScaleTransform).ScaleX;
                // At 90 and 270 degrees the grid's on-screen width and height correspond to the
                // canvas's height and width, so they are swapped.
                double W2 = angle % 180 == 0 ? rootGrid.ActualWidth : rootGrid.ActualHeight;
                double H2 = angle % 180 == 0 ? rootGrid.ActualHeight : rootGrid.ActualWidth;
                double canvasWidth = svImg.ActualWidth;
                double canvasHeight = svImg.ActualHeight;
                // The amount by which the grid exceeds the viewport, floored at zero, is halved
                // and removed so the centre is measured inside what is visible.
                double CanvasDiffWidth = (W2 - canvasWidth) >= 0 ? (W2 - canvasWidth) : 0;
                double CanvasDiffHeight = (H2 - canvasHeight) >= 0 ? (H2 - canvasHeight) : 0;
                // Example: W2 1000, viewport 800, horizontal offset 100 and zoom 2 give a
                // difference of 200 and (500 + 100 - 100) / 2 - 40 = 210.
                double HOffset = ((W2 / 2 + svImg.HorizontalOffset - CanvasDiffWidth / 2) / ZoomVal - 40);
                double VOffset = ((H2 / 2 + svImg.VerticalOffset - CanvasDiffHeight / 2) / ZoomVal - 40);
                // An earlier placement counts as the same spot when both coordinates are within 5
                // units and the angle matches.
                Tuple<Size, double, int> cache2 = ShapeMarginCache.FirstOrDefault(x => Math.Abs(x.Item1.Width - HOffset) <= 5 && Math.Abs(x.Item1.Height - VOffset) <= 5 && x.Item2 == angle);
                if (cache2 != null)
                {
                    // The matched entry is replaced by a copy with its count raised, and the new
                    // stamp is shifted by 10 for each earlier placement there. Example: the second
                    // stamp at a spot gets +10, the third +20, because the lookup finds the
                    // original entry again while each shifted entry lies more than 5 away.
                    Tuple<Size, double, int> newCache = new Tuple<Size, double, int>(cache2.Item1, cache2.Item2, cache2.Item3 + 1);
                    ShapeMarginCache.Remove(cache2);
                    ShapeMarginCache.Add(newCache);

                    HOffset += 10 * (newCache.Item3 - 1);
                    VOffset += 10 * (newCache.Item3 - 1);
                }
                // Exactly one entry is added per placement, so each undo pops one entry.
                ShapeMarginCache.Add(new Tuple<Size, double, int>(new Size(HOffset, VOffset), angle, 1));

                if (angle == 0)
                {
                    Canvas.SetLeft(gd, HOffset);
                    Canvas.SetTop(gd, VOffset);
                }
                else if (angle == 90)
                {
                    // Rotated 90 degrees: the vertical view offset becomes the canvas Left, and
                    // Top is measured back from the far side of the unzoomed width. The 80
                    // subtracted in these branches is twice the 40 used above.
                    Canvas.SetLeft(gd, VOffset);
                    Canvas.SetTop(gd, W2 / ZoomVal - HOffset - 80);
                }
                else if (angle == 180)
                {
                    Canvas.SetLeft(gd, W2 / ZoomVal - HOffset - 80);
                    Canvas.SetTop(gd, H2 / ZoomVal - VOffset - 80);
                }
                else if (angle == 270)
                {
                    Canvas.SetLeft(gd, H2 / ZoomVal - VOffset - 80);
                    Canvas.SetTop(gd, HOffset);
                }
            }
            else
            {
                // Removal drops the newest entry for the current angle; LastOrDefault finds
                // nothing when no entry exists for that angle.
                Tuple<Size, double, int> cache = ShapeMarginCache.LastOrDefault(x => x.Item2 == angle);
                ShapeMarginCache.Remove(cache);
            }
            #endregion
        }
        /// <summary>
        /// 点击批改按钮
        /// </summary>
        private void btnCorrect_Checked(object sender, RoutedEventArgs e)
        {
            // Each click adds a new stamp. Ink hit testing is turned off so later clicks reach
            // canvasControls. The stamp is given 360 minus the view angle so it stays upright on
            // screen; for example, a view at 90 gives a stamp angle of 270.
            BrushNoteType = BrushNoteType.Correct;
            canvasInk.IsHitTestVisible = false;
            ShapeCorrect gd = new ShapeCorrect();
            gd.Angle = 360 - (tfGroup1.Children[2] as RotateTransform).Angle % 360;
            SetShapeMargin(gd);
            canvasControls.Children.Add(gd);
            AddCacheList(BrushNoteType, gd, null);
        }

        /// <summary>
        /// 点击半批改按钮
        /// </summary>
        private void btnHalfCorrect_Checked(object sender, RoutedEventArgs e)
        {
            // Same as the correct stamp. In addition, when a score is already typed, the score box
            // is made to exist by calling the focus handler directly.
            BrushNoteType = BrushNoteType.HalfCorrect;
            canvasInk.IsHitTestVisible = false;
            ShapeHalfCorrect gd = new ShapeHalfCorrect();
            gd.Angle = 360 - (tfGroup1.Children[2] as RotateTransform).Angle % 360;
            SetShapeMargin(gd);
            canvasControls.Children.Add(gd);
            AddCacheList(BrushNoteType, gd, null);
            if (!string.IsNullOrWhiteSpace(this.tbxScoreSet.Text))
            {
                tbxScoreSet_GotFocus(null, null);
            }
        }

        /// <summary>
        /// 点击错误按钮
        /// </summary>
        private void btnErro_Checked(object sender, RoutedEventArgs e)
        {
            // Same flow as the correct stamp, using the error shape.
            BrushNoteType = BrushNoteType.Erro;
            canvasInk.IsHitTestVisible = false;
            ShapeErro gd = new ShapeErro();
            gd.Angle = 360 - (tfGroup1.Children[2] as RotateTransform).Angle % 360;
            SetShapeMargin(gd);
            canvasControls.Children.Add(gd);
            AddCacheList(BrushNoteType, gd, null);
        }

        private void btnText_Checked(object sender, RoutedEventArgs e)
        {
            // Ink hit testing is turned off so a click reaches canvasControls, whose press handler
            // creates the text box. Moving focus to focusBtn takes keyboard focus away from any
            // text box being edited.
            BrushNoteType = BrushNoteType.Text;
            canvasInk.IsHitTestVisible = false;
            this.focusBtn.Focus();
        }
        /// <summary>
        /// Copies the typed score into the score box with a fixed suffix and hides the box while
        /// the field is blank. Nothing happens until the box exists.
        /// </summary>
        private void tbxScoreSet_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.scoreTextBox != null)
            {
                if (!string.IsNullOrWhiteSpace(this.tbxScoreSet.Text))
                {
                    this.scoreTextBox.Text = this.tbxScoreSet.Text + "分";
                    this.scoreTextBox.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.scoreTextBox.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        private void tbxScoreSet_GotFocus(object sender, RoutedEventArgs e)
        {
            // The score box is created only once; later focus events do nothing while scoreTextBox
            // is non-null.
            if (this.scoreTextBox == null)
            {
                this.scoreTextBox = new ScoreTextBox();
                Canvas.SetTop(this.scoreTextBox, 40);
                Canvas.SetLeft(this.scoreTextBox, 90);
                scoreTextBox.Foreground = colorRed;
                scoreTextBox.AutoWordSelection = false;
                scoreTextBox.TextWrapping = TextWrapping.Wrap;
                scoreTextBox.TextDecorations = TextDecorations.Underline;
                scoreTextBox.FontSize = 36;
                // The score box uses the same drag handlers as text boxes, so it can be moved but
                // is not a font-size target unless it is a ShapeTextBox.
                scoreTextBox.PreviewMouseLeftButtonDown += tbx_MouseLeftButtonDown;//添加文本框鼠标左键按下监听事件                  
                scoreTextBox.PreviewMouseLeftButtonUp += tbx_MouseLeftButtonUp;//添加文本框鼠标左键松开监听事件
                scoreTextBox.PreviewMouseMove += tbx_MouseMove;//添加文本框鼠标移动监听事件               
                this.canvasControls.Children.Add(this.scoreTextBox);
                // Called after the Add so the new box is included in the renumbering and lands on
                // top.
                this.SetSelectedElementZIndex(scoreTextBox);
                if (!string.IsNullOrWhiteSpace(this.tbxScoreSet.Text))
                {
                    this.scoreTextBox.Text = this.tbxScoreSet.Text + " 分";
                }
                // Recorded as ScoreText so undo can remove it and reset scoreTextBox.
                AddCacheList(BrushNoteType.ScoreText, scoreTextBox, null);
            }
        }
        private void ClearJudgment(BrushNoteType type)
        {
            // An entry matches when all of its type bits lie inside the given mask. Example: with
            // type Correct|Erro, a Correct entry matches and a Text entry does not.
            List<Tuple<BrushNoteType, UIElement, Stroke>> list = childList.Where(item => (item.Item1 & type) == item.Item1).ToList();
            if (list != null && list.Count > 0)
            {
                foreach (var entry in list)
                {
                    this.RemoveCacheList(entry);
                    this.canvasControls.Children.Remove(entry.Item2);
                    // Clearing the field lets the next focus of the score input create a new box.
                    if (entry.Item2 == scoreTextBox)
                    {
                        scoreTextBox = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Host hook called after the Complete event in InvokeComplete.
        /// </summary>
        public Action SaveImageAction
        {
            get;
            set;
        }

        #region 确定和取消

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (BrushNoteCompletEvent != null)
            {
                // Cancel carries an empty path, -1 and false, the same arguments InvokeCancel
                // uses.
                BrushNoteCompletEvent(this, new BrushNoteEventArgs(BrushNoteCloseType.Cancel, "", -1, false));
            }
        }
        /// <summary>
        /// Saves only when there is marking; with nothing to save the editor closes as cancelled.
        /// </summary>
        public void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (HasBrush())
            {
                InvokeComplete(false);
            }
            else
            {
                InvokeCancel();
            }
        }

        /// <summary>
        /// Reports whether there is any marking, and keeps HaveBrushNode in step. For NoBrush, any
        /// history entry or any ink stroke counts. For a loaded note, an empty history or a history
        /// holding only the loaded picture counts as no marking. Example: an OldTypeBrush history
        /// of [BackgroundImage, Line] returns true.
        /// </summary>
        public bool HasBrush()
        {
            if (BrushType == BrushType.NoBrush)
            {
                if (childList.Count == 0 && canvasInk.Strokes.Count == 0)
                {
                    HaveBrushNode = false;
                    return false;
                }
                else
                {
                    HaveBrushNode = true;
                    return true;
                }
            }
            else
            {
                // A loaded picture alone is not new marking, so OK cancels instead of saving an
                // unchanged copy.
                if (childList.Count == 1 && childList[0].Item1 == BrushNoteType.BackgroundImage)
                {
                    HaveBrushNode = false;
                    return false;
                }
                else if (childList.Count == 0)
                {
                    HaveBrushNode = false;
                    return false;
                }
                HaveBrushNode = true;
                return true;
            }
        }

        /// <summary>
        /// Tells the host that a loaded note was removed completely and nothing remains.
        /// </summary>
        private void InvokeClearNote()
        {
            if (BrushNoteCompletEvent != null)
            {
                BrushNoteCompletEvent(this, new BrushNoteEventArgs(BrushNoteCloseType.ClearNote, "", -1, false));
            }
        }
        private void InvokeCancel()
        {
            if (BrushNoteCompletEvent != null)
            {
                BrushNoteCompletEvent(this, new BrushNoteEventArgs(BrushNoteCloseType.Cancel, "", -1, false));
            }
        }

        /// <summary>
        /// Renders canvasRoot to a new PNG and copies it over the cached marked file, so later
        /// loads from cache show the new version. Then it raises Complete with the new path and
        /// isAdd, calls SaveImageAction, and clears HaveBrushNode. BrushNoteModel is dereferenced,
        /// so InitImage must have been given a note model.
        /// </summary>
        public void InvokeComplete(bool isAdd)
        {
            string newUrl = System.IO.Path.Combine(ImageByIdDir, Guid.NewGuid().ToString() + ".png");
            SaveToImage(canvasRoot, newUrl);
            // The cache copy happens only when the note has a file name and the render produced a
            // file.
            if (!string.IsNullOrEmpty(BrushNoteModel.BrushFileName) && File.Exists(newUrl))
            {
                string path = System.IO.Path.Combine(ImageByIdDir, BrushNoteModel.BrushFileName);
                File.Copy(newUrl, path, true);
            }
            if (BrushNoteCompletEvent != null)
            {
                BrushNoteCompletEvent(this, new BrushNoteEventArgs(BrushNoteCloseType.Complete, newUrl, -1, isAdd));
            }
            if (SaveImageAction != null)
            {
                SaveImageAction();
            }
            HaveBrushNode = false;
        }

        /// <summary>
        /// Detaches the sources of all Image children of canvasRoot so the bitmaps are no longer
        /// held by the view. Errors are logged and not rethrown.
        /// </summary>
        public void DisposeImage()
        {
            try
            {
                foreach (var child in canvasRoot.Children)
                {
                    if (child is Image)
                    {
                        (child as Image).Source = null;
                    }
                }
            }
            catch (Exception e)
            {
                Quanevel.Common.Utility.Logger.Log.Error("批阅释放图片失败", e);
            }
        }

        private void SaveToImage(FrameworkElement ui, string fileName)
        {
            // Rendering goes to its own temporary file, which System.Drawing then opens to rotate
            // and write the final file.
            string tmpfileName = System.IO.Path.Combine(ImageByIdDir, Guid.NewGuid().ToString() + ".png");
            (tfGroup.Children[0] as ScaleTransform).ScaleX = 1;
            (tfGroup.Children[0] as ScaleTransform).ScaleY = 1;
            // The rotation is read before rendering because the canvas is rendered unrotated and
            // rotated afterwards as a bitmap.
            double angle = (tfGroup1.Children[2] as RotateTransform).Angle % 360;

            // Layout must run after the zoom is reset to 1, so ActualWidth, ActualHeight and the
            // render reflect the unzoomed canvas.
            this.UpdateLayout();
            FileStream fs = new FileStream(tmpfileName, FileMode.Create);
            // The size is truncated to whole pixels at 96 DPI, so one DIP maps to one pixel.
            System.Windows.Media.Imaging.RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)ui.ActualWidth, (int)ui.ActualHeight, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            renderBitmap.Render(ui);
            PngBitmapEncoder pngImage = new PngBitmapEncoder();
            pngImage.Frames.Add(BitmapFrame.Create(renderBitmap));
            pngImage.Save(fs);
            fs.Close();
            if (File.Exists(tmpfileName))
            {
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(tmpfileName);
                // The bitmap is turned to match the on-screen rotation; any angle other than the
                // four quarter turns is left unrotated.
                switch (angle)
                {
                    case 0: bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipNone); break;
                    case 90: bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone); break;
                    case 180: bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone); break;
                    case 270: bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone); break;
                    default: bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipNone); break;
                }
                bitmap.Save(fileName, ImageFormat.Png);
                bitmap.Dispose();
            }
            // Remembering the output path means a later InitImage for this resource finds the file
            // and treats it as a NewTypeBrush picture.
            ResourceItemModel.BrushLocalUrl = fileName;
        }
        #endregion

        #region 撤销步骤和全部撤销
        /// <summary>
        /// One-step undo, followed by a refresh of the button states.
        /// </summary>
        public void btnRemoveLast_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteLastCacheList();
            this.SetRemoveBtn();
        }

        public void btnRemoveAll_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation, removes every mark, resets all stamp placement state, puts the
            // base picture back for NewTypeBrush, and switches to NoBrush. If nothing remains at
            // that point it raises ClearNote.
            if (Quanevel.Common.Controls.Msg.ShowConfirm("是否要清除当前页面全部批注痕迹？", System.Windows.Window.GetWindow(this)))
            {
                this.DeleteCacheList();
                // All remembered centre placements are dropped so new stamps start again without
                // offsets.
                ShapeMarginCache.Clear();

                #region 设置元素开始位置
                left0 = initialMargin;
                top0 = initialMargin;
                Columns0 = 0;
                MaxColumns0 = 0;
                Rows0 = 1;

                left90 = initialMargin;
                top90 = initialMargin;
                Columns90 = 0;
                MaxColumns90 = 0;
                Rows90 = 1;

                left180 = initialMargin;
                top180 = initialMargin;
                Columns180 = 0;
                MaxColumns180 = 0;
                Rows180 = 1;

                left270 = initialMargin;
                top270 = initialMargin;
                Columns270 = 0;
                MaxColumns270 = 0;
                Rows270 = 1;
                #endregion
                // A NewTypeBrush picture contained the base, so once it is removed the base must
                // be shown from cache or downloaded.
                if (BrushType == BrushType.NewTypeBrush)
                {
                    if (File.Exists(BaseImagePath))
                    {
                        InitBaseImage(ImageHelper.PathToBitmapImage(BaseImagePath));
                    }
                    else
                    {
                        // true forces the download completion to show the base even though
                        // BrushType is still NewTypeBrush when the download starts.
                        DownLoadBaseImage(true);
                    }
                }
                // From now on the item is treated as base-only, so HasBrush and SetRemoveBtn judge
                // emptiness by the history and the ink.
                if (BrushType != BrushType.NoBrush)
                {
                    BrushType = BrushType.NoBrush;
                    if (childList.Count == 0 && canvasInk.Strokes.Count == 0)
                    {
                        this.InvokeClearNote();
                    }
                }
                SetRemoveBtn();
            }
        }
        #endregion

        #region 旋转
        /// <summary>
        /// Each click adds 90 degrees without wrapping; readers take Angle % 360, so 450 is treated
        /// as 90.
        /// </summary>
        private void BtnRotate_Click(object sender, RoutedEventArgs e)
        {
            RotateTransform rtf = (tfGroup1.Children[2] as RotateTransform);
            rtf.Angle += 90;
        }

        #endregion
        #region 放大缩小
        private void BtnZoomOne_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Enlarges by 1.2 per click. The bound is tested before and after the step, so a value
        /// just under 4 can end at up to 4.8, and then this button is disabled. Only the wheel
        /// handler enables it again.
        /// </summary>
        private void BtnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (Scale > maxScale)
            {
                return;
            }

            Scale = Scale * 1.2;

            if (Scale > maxScale)
            {
                btnZoomOut.IsEnabled = false;
            }

            ScaleChanged();
        }


        /// <summary>
        /// Shrinks by 1.2 per click with the same before/after bound check against minScale,
        /// disabling this button once the value drops below it.
        /// </summary>
        private void BtnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (Scale < minScale)
            {
                return;
            }
            Scale = Scale / 1.2;

            if (Scale < minScale)
            {
                btnZoomIn.IsEnabled = false;
            }
            ScaleChanged();
        }

        /// <summary>
        /// Applies Scale to both axes of the zoom transform and picks one of three pen cursors by
        /// scale band: below 2, from 2 up to 3, and 3 or more.
        /// </summary>
        private void ScaleChanged()
        {
            ScaleTransform scaleTransform = tfGroup.Children[0] as ScaleTransform;
            scaleTransform.ScaleX = Scale;
            scaleTransform.ScaleY = Scale;
            #region 更改批注笔图片
            var uri = new Uri("pack://application:,,,/PreBookRecorder;component/Images/Pen/pen4.cur", UriKind.RelativeOrAbsolute);
            if (Scale < 2)
            {
                uri = new Uri("pack://application:,,,/PreBookRecorder;component/Images/Pen/pen4.cur", UriKind.RelativeOrAbsolute);
            }
            else if (Scale >= 2 && Scale < 3)
            {
                uri = new Uri("pack://application:,,,/BlackBoard;component/Images/BrushNote/pen20.cur", UriKind.RelativeOrAbsolute);
            }
            else
            {
                uri = new Uri("pack://application:,,,/BlackBoard;component/Images/BrushNote/pen30.cur", UriKind.RelativeOrAbsolute);
            }
            this.canvasInk.Cursor = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(uri).Stream);
            #endregion
        }

        /// <summary>
        /// Positive wheel delta enlarges by 1.2, negative shrinks. A step is refused only when
        /// Scale is already past the bound in that direction, so one step may overshoot. Both zoom
        /// buttons are enabled or disabled from the new value.
        /// </summary>
        private void svImg_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (Scale < minScale && e.Delta < 0)
            {
                return;
            }
            if (Scale > maxScale && e.Delta > 0)
            {
                return;
            }
            Scale = Scale * (e.Delta > 0 ? (1.2) : (1 / 1.2));

            btnZoomOut.IsEnabled = (Scale > minScale);
            btnZoomIn.IsEnabled = (Scale < maxScale);

            // 让图片 和 InkCanvas 一起移动缩小 

            ScaleChanged();
        }
        #endregion

        #region 移动
        /// <summary>
        /// True only between a press and a release on the pan grid while the move tool is on.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Last pointer position in pan-grid coordinates; each drag step measures the movement from
        /// it and then replaces it.
        /// </summary>
        public Point mouseXY;

        /// <summary>
        /// Pans only when the move tool is on, the sender is a Grid, and a press on it started the
        /// drag.
        /// </summary>
        private void control_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.btnMove.IsChecked.Value)
                return;

            var uiElement = sender as Grid;
            if (uiElement == null)
                return;
            if (this.mouseDown)
            {
                this.Domousemove(uiElement, e);
            }
        }


        /// <summary>
        /// Scrolls by the difference between the previous and current pointer positions so the
        /// picture follows the pointer. Example: the pointer moving from x 100 to x 130 gives
        /// offsetX -30, so the horizontal offset drops by 30 and the content moves right.
        /// </summary>
        private void Domousemove(Grid img, MouseEventArgs e)
        {
            if (!this.btnMove.IsChecked.Value)
                return;
            // Stops moving if the button was released outside the handlers that reset mouseDown.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var mouseXY = e.GetPosition(img);
            var offsetX = this.mouseXY.X - mouseXY.X;
            var offsetY = this.mouseXY.Y - mouseXY.Y;
            this.mouseXY = mouseXY;

            if (offsetX != 0)
                this.svImg.ScrollToHorizontalOffset(this.svImg.HorizontalOffset + offsetX);
            if (offsetY != 0)
                this.svImg.ScrollToVerticalOffset(this.svImg.VerticalOffset + offsetY);
        }


        private void control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!this.btnMove.IsChecked.Value)
                return;

            var uiElement = sender as Grid;
            if (uiElement == null)
                return;
            // Releasing capture ends the drag so later moves no longer pan.
            uiElement.ReleaseMouseCapture();
            this.mouseDown = false;
        }

        private void control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.btnMove.IsChecked.Value)
                return;

            var uiElement = sender as Grid;
            if (uiElement == null)
                return;

            // Capturing the mouse keeps MouseMove coming even when the pointer leaves the grid
            // mid-drag.
            uiElement.CaptureMouse();
            this.mouseDown = true;
            this.mouseXY = e.GetPosition(uiElement);
        }

        private void BtnMove_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void BtnMove_Checked(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region InkCanvas鼠标按下并移动文本框画椭圆需要用到的变量

        /// <summary>
        /// The shape currently being dragged out; the press handler creates it and MouseMove
        /// resizes it.
        /// </summary>
        private Line line;//新建一条直线
        private Path rectPath;
        private RectangleGeometry rectGeometry;
        private Path roundPath;
        private EllipseGeometry roundGeometry;
        /// <summary>
        /// Press position in canvasInk coordinates, the fixed corner or end of the current shape.
        /// </summary>
        private Point pStart;//记录直线起点
        private Point pMove;//记录直线终点
        #endregion

        #region InkCanvas鼠标按下并移动处理事件
        /// <summary>
        /// For the line, rectangle and ellipse tools, creates a zero-size element at the press
        /// point, adds it to canvasInk and records it in the history at once, so undo can remove it
        /// even if the mouse never moved. For ink it only sets IsMove; the stroke is recorded on
        /// release.
        /// </summary>
        private void canvasInk_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            pStart = Mouse.GetPosition(canvasInk);
            if (BrushNoteType == BrushNoteType.Line)
            {
                line = new Line();
                line.Stroke = colorRed;
                line.StrokeThickness = 5;
                line.X1 = pStart.X;
                line.Y1 = pStart.Y;
                line.X2 = pStart.X;
                line.Y2 = pStart.Y;
                canvasInk.Children.Add(line);
                IsMove = true;
                AddCacheList(BrushNoteType, line, null);
            }
            else if (BrushNoteType == BrushNoteType.Rectangle)
            {
                Console.WriteLine("Rectangle");
                rectPath = new Path();
                rectGeometry = new RectangleGeometry();
                rectPath.Data = rectGeometry;
                // A Rect from one point to itself has zero size until the first move.
                Rect rect = new Rect(pStart, pStart);
                rectGeometry.Rect = rect;
                canvasInk.Children.Add(rectPath);
                IsMove = true;
                AddCacheList(BrushNoteType, rectPath, null);
            }
            else if (BrushNoteType == BrushNoteType.Round)
            {
                roundPath = new Path();
                roundGeometry = new EllipseGeometry();
                roundPath.Data = roundGeometry;
                canvasInk.Children.Add(roundPath);
                IsMove = true;
                AddCacheList(BrushNoteType, roundPath, null);
            }
            else if (BrushNoteType == BrushNoteType.Ink)
            {
                IsMove = true;
            }
        }
        /// <summary>
        /// While the left button is held after a press on canvasInk, stretches the current shape to
        /// the pointer. Rect(pStart, pMove) gives the same rectangle whichever way the drag goes.
        /// The ellipse is centred between the two points with radii from the centre to the pointer;
        /// for example, start (10,10) and pointer (50,30) give centre (30,20), RadiusX 20 and
        /// RadiusY 10.
        /// </summary>
        private void canvasInk_MouseMove(object sender, MouseEventArgs e)
        {
            Console.WriteLine(Mouse.LeftButton);
            Console.WriteLine(IsMove);
            if (Mouse.LeftButton == MouseButtonState.Pressed && IsMove)
            {
                pMove = Mouse.GetPosition(canvasInk);
                if (BrushNoteType == BrushNoteType.Line)
                {
                    line.Stroke = colorRed;
                    line.StrokeThickness = 5;
                    line.X2 = pMove.X;
                    line.Y2 = pMove.Y;
                }
                else if (BrushNoteType == BrushNoteType.Rectangle)
                {
                    rectPath.Stroke = colorRed;
                    rectPath.StrokeThickness = 5;
                    rectPath.Data = rectGeometry;
                    Rect rect = new Rect(pStart, pMove);
                    Console.WriteLine(pStart.X.ToString() + "||" + pStart.Y.ToString());
                    rectGeometry.Rect = rect;
                }
                else if (BrushNoteType == BrushNoteType.Round)
                {
                    roundPath.Stroke = colorRed;
                    roundPath.StrokeThickness = 5;
                    roundPath.Data = roundGeometry;
                    roundGeometry.Center = new Point(pStart.X + (pMove.X - pStart.X) / 2, pStart.Y + (pMove.Y - pStart.Y) / 2);
                    // Dragging up or left gives negative radii, because the pointer then lies
                    // before the centre.
                    roundGeometry.RadiusX = pMove.X - roundGeometry.Center.X;
                    roundGeometry.RadiusY = pMove.Y - roundGeometry.Center.Y;
                }
            }
        }

        /// <summary>
        /// On release after a pen drag, the newest stroke in canvasInk.Strokes is taken as the one
        /// just drawn and recorded, so undo can remove it by reference. IsMove is always cleared so
        /// later moves do nothing.
        /// </summary>
        private void canvasInk_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMove)
            {
                pMove = Mouse.GetPosition(canvasInk);
                if (BrushNoteType == BrushNoteType.Ink)
                {
                    Stroke stroke = this.canvasInk.Strokes.Last();
                    AddCacheList(BrushNoteType, null, stroke);
                }
            }
            IsMove = false;
        }
        #endregion

        #region 文本框画布鼠标按下左键处理事件
        /// <summary>
        /// True between a press on a text or score box and its release; it gates dragging in
        /// tbx_MouseMove.
        /// </summary>
        private bool isDragDropInEffect;
        /// <summary>
        /// Last pointer position in window coordinates (GetPosition(null)); each drag step uses the
        /// change since then.
        /// </summary>
        private Point pos;

        /// <summary>
        /// Every press on the controls canvas first drops the focused-box reference and removes
        /// empty text boxes. A new box is created only when the press hit the bare Canvas itself
        /// and the text tool is active. The box gets the selected font size, the drag handlers, a
        /// counter-rotation about its centre, the top z-order, a size limit and a history entry.
        /// </summary>
        private void canvasControls_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ShapeTextBoxFocus != null)
            {
                ShapeTextBoxFocus = null;
            }

            Point pStart = Mouse.GetPosition(canvasControls);
            FrameworkElement selectedElement = e.OriginalSource as FrameworkElement;
            // Text boxes left blank disappear on the next press anywhere on the canvas, along with
            // their history entries.
            ClearNullOrWhiteTbx();
            // Exact type equality means presses on any child element, including existing boxes and
            // stamps, never create a new box.
            if (selectedElement.GetType() == typeof(Canvas) && BrushNoteType == BrushNoteType.Text)
            {
                ShapeTextBox tbx = new ShapeTextBox();
                tbx.MinWidth = 100;
                Canvas.SetTop(tbx, pStart.Y);
                Canvas.SetLeft(tbx, pStart.X);

                tbx.Foreground = colorRed;
                tbx.AutoWordSelection = false;
                tbx.TextWrapping = TextWrapping.Wrap;
                tbx.FontSize = tbxFontSizeSelectModel.GetFontSize();
                tbx.PreviewMouseLeftButtonDown += tbx_MouseLeftButtonDown;//添加文本框鼠标左键按下监听事件
                tbx.PreviewMouseLeftButtonUp += tbx_MouseLeftButtonUp;//添加文本框鼠标左键松开监听事件
                tbx.PreviewMouseMove += tbx_MouseMove;//添加文本框鼠标移动监听事件

                tbx.RenderTransformOrigin = new Point(0.5,0.5);
                tbx.RenderTransform = new RotateTransform() { Angle = 360 - ((tfGroup1.Children[2] as RotateTransform).Angle % 360) };
               
                this.canvasControls.Children.Add(tbx);
                this.SetSelectedElementZIndex(tbx);
                // Focus is queued at Render priority instead of set immediately, so it is applied
                // after the box just added has been processed.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    tbx.Focus();
                }));
                ShapeTextBoxFocus = tbx;
                // The box may grow only to the canvas's right and bottom edges from where it was
                // placed.
                SetShapeTextBoxMaxWidth(tbx);
                AddCacheList(BrushNoteType, tbx, null);
            }
        }
        /// <summary>
        /// Collects blank text entries first and removes them afterwards, because RemoveCacheList
        /// changes childList and childList cannot be modified while it is being enumerated.
        /// </summary>
        private void ClearNullOrWhiteTbx()
        {
            List<Tuple<BrushNoteType, UIElement, Stroke>> list = new List<Tuple<BrushNoteType, UIElement, Stroke>>();
            foreach (var item in childList)
            {
                if (item.Item1 == BrushNoteType.Text)
                {
                    // The cast holds because only ShapeTextBox elements are recorded with type
                    // Text.
                    if (string.IsNullOrWhiteSpace(((ShapeTextBox)item.Item2).Text))
                    {
                        list.Add(item);
                    }
                }
            }
            if (list.Count > 0)
            {
                foreach (var entry in list)
                {
                    canvasControls.Children.Remove(entry.Item2);
                    RemoveCacheList(entry);
                }
            }
        }

        //左键移动
        private void tbx_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves the dragged box by the pointer's movement since the last event, turned into
            // canvas axes for the current rotation. At 90 degrees, a pointer move down raises Left
            // and a move right lowers Top. At 180 degrees, both axes are negated; for example, +10
            // on screen x lowers Left by 10.
            if (isDragDropInEffect && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                FrameworkElement fe = sender as FrameworkElement;

                fe.SnapsToDevicePixels = false;
                double left = e.GetPosition(null).X - pos.X + (double)(fe.GetValue(Canvas.LeftProperty));
                double top = e.GetPosition(null).Y - pos.Y + (double)(fe.GetValue(Canvas.TopProperty));
                if (left < 0)
                {
                    left = 0;
                }
                if (top < 0)
                {
                    top = 0;
                }
                double angle = (tfGroup1.Children[2] as RotateTransform).Angle % 360;
                if (angle == 0)
                {
                    left = e.GetPosition(null).X - pos.X + (double)(fe.GetValue(Canvas.LeftProperty));
                    top = e.GetPosition(null).Y - pos.Y + (double)(fe.GetValue(Canvas.TopProperty));
                }
                else if (angle == 90)
                {
                    left = e.GetPosition(null).Y - pos.Y + (double)(fe.GetValue(Canvas.LeftProperty));
                    top = -(e.GetPosition(null).X - pos.X) + (double)(fe.GetValue(Canvas.TopProperty));
                }
                else if (angle == 180)
                {
                    left = -(e.GetPosition(null).X - pos.X) + (double)(fe.GetValue(Canvas.LeftProperty));
                    top = -(e.GetPosition(null).Y - pos.Y) + (double)(fe.GetValue(Canvas.TopProperty));
                }
                else if (angle == 270)
                {
                    left = -(e.GetPosition(null).Y - pos.Y) + (double)(fe.GetValue(Canvas.LeftProperty));
                    top = e.GetPosition(null).X - pos.X + (double)(fe.GetValue(Canvas.TopProperty));
                }
                fe.SetValue(Canvas.LeftProperty, left);
                fe.SetValue(Canvas.TopProperty, top);
                // The reference point moves on every step, so each move applies only the new
                // movement.
                pos = e.GetPosition(null);
            }
        }

        //左键松开
        private void tbx_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends a drag: releases capture, recomputes the size limit for the box's new position,
            // and puts the caret at the end of the focused box's text with nothing selected.
            if (isDragDropInEffect)
            {
                (sender as FrameworkElement).SnapsToDevicePixels = true;
                FrameworkElement tbx = sender as FrameworkElement;
                isDragDropInEffect = false;
                tbx.ReleaseMouseCapture();
                SetShapeTextBoxMaxWidth(ShapeTextBoxFocus);
                if (ShapeTextBoxFocus != null)
                {
                    ShapeTextBoxFocus.SelectionStart = ShapeTextBoxFocus.Text.Length;
                    ShapeTextBoxFocus.SelectionLength = 0;
                }
            }
        }

        //左键按下
        private void tbx_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A preview handler, so every press on a box starts a drag, including a click meant
            // for editing. It captures the mouse, raises the box to the top and, for a
            // ShapeTextBox, makes it the font-size target and shows its size in the selector.
            FrameworkElement tbx = sender as FrameworkElement;
            tbx.SnapsToDevicePixels = true;
            isDragDropInEffect = true;
            pos = e.GetPosition(null);
            tbx.CaptureMouse();
            tbx.Cursor = Cursors.Hand;
            SetSelectedElementZIndex(tbx);
            ShapeTextBox shapeTextBox = (tbx as ShapeTextBox);
            if (shapeTextBox != null)
            {
                ShapeTextBoxFocus = shapeTextBox;
                tbxFontSizeSelectModel.SetFontSizeSelect(ShapeTextBoxFocus.FontSize.ToString());
            }
        }
        //设置MaxWidth MaxHeight
        private void SetShapeTextBoxMaxWidth(ShapeTextBox tbx)
        {
            // Limits width and height to the space left to the right of and below the box.
            // Example: on an 800x600 canvas a box at (650,500) may reach 150x100. A null box is
            // ignored.
            if (tbx != null)
            {
                tbx.MaxWidth = canvasControls.ActualWidth - Canvas.GetLeft(tbx);
                tbx.MaxHeight = canvasControls.ActualHeight - Canvas.GetTop(tbx);
            }
        }


        private void canvasControls_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
        #endregion

        #region 批注图片前置
        /// <summary>
        /// Host callback; its argument tells whether there is marking to show.
        /// </summary>
        public Action<bool> HasBrushAction
        {
            get;
            set;
        }

        /// <summary>
        /// Runs after each recorded mark other than a loaded picture and after each removal, and
        /// passes the result of HasBrush, which also refreshes HaveBrushNode.
        /// </summary>
        public void SetHasBrushAction()
        {
            //HasBrushAction 参数 是否批阅结果 显示批阅图
            //值 true ： 显示批阅图 否则不显示
            if (HasBrush())
            {
                if (HasBrushAction != null)
                {
                    HasBrushAction(true);
                }
            }
            else
            {
                if (HasBrushAction != null)
                {
                    HasBrushAction(false);
                }
            }
        }
        #endregion

        #region 设置Z轴元素值
        /// <summary>
        /// 设置Z轴元素值
        /// </summary>
        /// <param name="selectedElement"></param>
        private void SetSelectedElementZIndex(FrameworkElement selectedElement)
        {
            // Renumbers the z-order so the chosen element is on top and the others keep their
            // relative order. The others get 0, 1, 2 and so on in current order, and the chosen
            // one gets the child count. Example: three children at 0, 1, 2 with the first selected
            // become 3, 0, 1.
            if (canvasControls != null)
            {
                List<UIElement> items = canvasControls.Children.Cast<UIElement>().OrderBy(item => Panel.GetZIndex(item)).Select(item => item).ToList();
                int i = 0;
                foreach (UIElement child in items)
                {
                    if (selectedElement.Equals(child))
                    {
                        Panel.SetZIndex(child, items.Count);
                    }
                    else
                    {
                        Panel.SetZIndex(child, i++);
                    }
                }
            }
        }
        #endregion

        #region 设置选中的文本框的字体大小

        //设置选中的文本框的字体大小
        private void FontSizeChanged(double size)
        {
            // Only the focused text box changes size; with no focused box the selection has no
            // effect.
            if (ShapeTextBoxFocus != null)
            {
                ShapeTextBoxFocus.FontSize = size;
            }
        }
        #endregion

        #region 设置删除按钮和再次撤销
        /// <summary>
        /// Sets the undo buttons from the history. For NoBrush, both are disabled only when there
        /// is neither a history entry nor an ink stroke. For a loaded note, clear-all always stays
        /// enabled so the loaded picture can be removed, and one-step undo is disabled while that
        /// picture is the only entry.
        /// </summary>
        private void SetRemoveBtn()
        {
            if (BrushType == BrushType.NoBrush)
            {
                if (childList.Count == 0 && canvasInk.Strokes.Count == 0)
                {
                    this.btnRemoveAll.IsEnabled = false;
                    this.btnRemoveLast.IsEnabled = false;
                }
                else
                {
                    this.btnRemoveAll.IsEnabled = true;
                    this.btnRemoveLast.IsEnabled = true;
                }
            }
            else
            {
                if (childList.Count == 1 && childList[0].Item1 == BrushNoteType.BackgroundImage)
                {
                    this.btnRemoveAll.IsEnabled = true;
                    this.btnRemoveLast.IsEnabled = false;
                }
                else
                {
                    this.btnRemoveAll.IsEnabled = true;
                    this.btnRemoveLast.IsEnabled = true;
                }
            }
        }
        #endregion

        #region 缓存内容
        /// <summary>
        /// Every mark is recorded through here, so the host callback and the button states stay in
        /// step with the history.
        /// </summary>
        private void AddCacheList(BrushNoteType type, UIElement element, Stroke stroke)
        {
            childList.Add(new Tuple<BrushNoteType, UIElement, Stroke>(type, element, stroke));
            // A loaded picture is not new marking, so the host is not told about it.
            if (type != BrushNoteType.BackgroundImage)
            {
                SetHasBrushAction();
            }
            SetRemoveBtn();
        }

        /// <summary>
        /// Removes by reference and then refreshes the host callback and the button states.
        /// </summary>
        private void RemoveCacheList(Tuple<BrushNoteType, UIElement, Stroke> element)
        {
            childList.Remove(element);
            SetHasBrushAction();
            SetRemoveBtn();
        }

        /// <summary>
        /// Empties the history from the end by recursion: each ink, shape or control entry is
        /// undone and the method calls itself again. Removing a BackgroundImage entry ends the
        /// recursion. An empty history returns at once.
        /// </summary>
        private void DeleteCacheList()
        {
            if (childList.Count > 0)
            {
                var lastEntry = childList.Last();
                if (lastEntry.Item1 == BrushNoteType.BackgroundImage)
                {
                    // The bitmap source is released and the image hidden before it leaves
                    // canvasRoot.
                    Image img = lastEntry.Item2 as Image;
                    img.Source = null;
                    img.Visibility = System.Windows.Visibility.Collapsed;
                    canvasRoot.Children.Remove(lastEntry.Item2);
                    RemoveCacheList(lastEntry);
                }
                else if (lastEntry.Item1 == BrushNoteType.Ink)
                {
                    // Ink entries hold the Stroke, which is removed from the InkCanvas by
                    // reference.
                    canvasInk.Strokes.Remove(lastEntry.Item3);
                    RemoveCacheList(lastEntry);
                    //因为下面有递归 ，不会有其他类型 新的跳出递归
                    DeleteCacheList();
                }
                else if ((canvasInkBrushNoteType & lastEntry.Item1) != 0)
                {
                    if (canvasInk.Children.Contains(lastEntry.Item2))
                    {
                        if (lastEntry.Item2 is ShapeCorrect || lastEntry.Item2 is ShapeErro || lastEntry.Item2 is ShapeHalfCorrect)
                        {
                            this.SetShapeMargin(null, false);
                        }
                        canvasInk.Children.Remove(lastEntry.Item2);
                        RemoveCacheList(lastEntry);
                    }
                    //因为下面有递归 ，不会有其他类型 新的跳出递归
                    DeleteCacheList();
                }
                else if ((canvasControlsBrushNoteType & lastEntry.Item1) != 0 || lastEntry.Item1 == BrushNoteType.ScoreText)
                {
                    if (canvasControls.Children.Contains(lastEntry.Item2))
                    {
                        // Removing a stamp also pops one remembered centre placement for the
                        // current angle.
                        if (lastEntry.Item2 is ShapeCorrect || lastEntry.Item2 is ShapeErro || lastEntry.Item2 is ShapeHalfCorrect)
                        {
                            this.SetShapeMargin(null, false);
                        }
                        canvasControls.Children.Remove(lastEntry.Item2);
                        // Clearing the field lets the score input create a new box later.
                        if (lastEntry.Item2 == scoreTextBox)
                        {
                            scoreTextBox = null;
                        }
                        RemoveCacheList(lastEntry);
                    }
                    //因为下面有递归 ，不会有其他类型 新的跳出递归
                    DeleteCacheList();
                }
            }
        }

        /// <summary>
        /// One-step undo of the newest entry. When that entry is the loaded picture, undo means
        /// clearing the whole note: after confirmation it empties the history, restores the base
        /// for NewTypeBrush, switches to NoBrush and raises ClearNote if nothing is left.
        /// </summary>
        private void DeleteLastCacheList()
        {
            if (childList.Count > 0)
            {
                var lastEntry = childList.Last();
                if (lastEntry.Item1 == BrushNoteType.BackgroundImage)
                {
                    if (Msg.ShowConfirm("是否要清除当前页面全部批注痕迹？", Window.GetWindow(this)))
                    {
                        // Setting the tool to None stops the canvasInk press handler from starting
                        // a new shape after the clear.
                        this.BrushNoteType = BrushNoteType.None;
                        DeleteCacheList();
                        if (BrushType == BrushType.NewTypeBrush)
                        {
                            if (File.Exists(BaseImagePath))
                            {
                                InitBaseImage(ImageHelper.PathToBitmapImage(BaseImagePath));
                            }
                            else
                            {
                                DownLoadBaseImage(true);
                            }
                        }
                        if (BrushType != BrushType.NoBrush)
                        {
                            BrushType = BrushType.NoBrush;
                            if (childList.Count == 0 && canvasInk.Strokes.Count == 0)
                            {
                                this.InvokeClearNote();
                            }
                        }
                    }
                }
                else if (lastEntry.Item1 == BrushNoteType.Ink)
                {
                    // The ink stroke is removed by reference, the same way DeleteCacheList does
                    // it.
                    canvasInk.Strokes.Remove(lastEntry.Item3);
                    RemoveCacheList(lastEntry);
                }
                else if ((canvasInkBrushNoteType & lastEntry.Item1) != 0)
                {
                    // A shape entry whose element is no longer on canvasInk stays in the history;
                    // nothing is removed in that case.
                    if (canvasInk.Children.Contains(lastEntry.Item2))
                    {
                        if (lastEntry.Item2 is ShapeCorrect || lastEntry.Item2 is ShapeErro || lastEntry.Item2 is ShapeHalfCorrect)
                        {
                            this.SetShapeMargin(null, false);
                        }
                        canvasInk.Children.Remove(lastEntry.Item2);
                        RemoveCacheList(lastEntry);
                    }
                }
                else if ((canvasControlsBrushNoteType & lastEntry.Item1) != 0 || lastEntry.Item1 == BrushNoteType.ScoreText)
                {
                    // Mirrors the canvasInk branch for text boxes, stamps and the score box on
                    // canvasControls.
                    if (canvasControls.Children.Contains(lastEntry.Item2))
                    {
                        if (lastEntry.Item2 is ShapeCorrect || lastEntry.Item2 is ShapeErro || lastEntry.Item2 is ShapeHalfCorrect)
                        {
                            this.SetShapeMargin(null, false);
                        }
                        canvasControls.Children.Remove(lastEntry.Item2);
                        if (lastEntry.Item2 == scoreTextBox)
                        {
                            scoreTextBox = null;
                        }
                        RemoveCacheList(lastEntry);

                    }
                }
            }
        }
        #endregion
    }
}
