/*
 * Builds an image-annotation surface. A base picture sits on canvasRoot; freehand ink and
 * hand-drawn lines, rectangles and ellipses go on canvasInk; draggable text boxes, Correct, Erro
 * and HalfCorrect stamps and a score label go on canvasControls. The host sets BaseWidthNoChanged
 * and BaseHeightNoChanged, then calls InitImage, and the toolbar handlers set BrushNoteType, which
 * the mouse handlers read to decide what to draw. Every added element or ink stroke is appended to
 * childList, so DeleteCacheList can undo the newest entry first and the undo buttons can track
 * whether anything is left. OK either renders canvasRoot to a PNG in a temp folder and raises
 * BrushNoteCompletEvent with that path, or reports Cancel or ClearNote.
 */
using BlackBoard.CustomShape;
using BlackBoard.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Quanevel.Common.Utility;

namespace BlackBoard
{
    /// <summary>
    /// BrushNote.xaml 的交互逻辑
    /// </summary>
    public partial class BrushNote : UserControl
    {
        /// <summary>
        /// 批注完成
        /// </summary>
        public event EventHandler<BrushNoteEventArgs> BrushNoteCompletEvent;

        /// <summary>
        /// 画笔类型
        /// </summary>
        public BrushNoteType BrushNoteType { get; private set; }

        /// <summary>
        /// 红色分数框颜色
        /// </summary>
        private readonly SolidColorBrush colorRed = new SolidColorBrush(Color.FromArgb(255, 236, 63, 65));

        /// <summary>
        /// 撤销时从画板和控件层中移除的类型
        /// </summary>
        private BrushNoteType canvasInkBrushNoteType = BrushNoteType.Line | BrushNoteType.Rectangle | BrushNoteType.Round;
        /// <summary>
        /// Types whose elements are children of canvasControls. DeleteCacheList tests an entry
        /// against this mask with a bitwise AND, so BrushNoteType is treated as a flags value here.
        /// </summary>
        private BrushNoteType canvasControlsBrushNoteType = BrushNoteType.Text | BrushNoteType.Correct | BrushNoteType.Erro | BrushNoteType.HalfCorrect;

        /// <summary>
        /// 缓存的记录批注的信息
        /// </summary>
        private List<Tuple<BrushNoteType, UIElement, Stroke>> childList = new List<Tuple<BrushNoteType, UIElement, Stroke>>();

        /// <summary>
        /// Backs the font size selector. Its FontSizeChangeAction is pointed at FontSizeChanged in
        /// the constructor, so picking a size resizes the focused text box.
        /// </summary>
        private TbxFontSizeSelectModel tbxFontSizeSelectModel;

        /// <summary>
        /// True only while btnRevoked_Click runs its single DeleteCacheList call; that flag makes
        /// the undo also strip every cached background image from canvasRoot.
        /// </summary>
        private bool isRevokingAll;

        public BrushNote()
        {
            // The handlers must be attached after InitializeComponent, because the named XAML
            // elements are created there.
            InitializeComponent();
            //勾选批语时候画笔处于无效状态
            this.canvasInk.EditingMode = InkCanvasEditingMode.None;
            this.btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            this.btnOK.Click += new RoutedEventHandler(btnOK_Click);
            this.btnRevoked.Click += new RoutedEventHandler(btnRevoked_Click);
            this.btnRevoked1.Click += new RoutedEventHandler(btnRevoked1_Click);
            this.btnLine.Checked += new RoutedEventHandler(btnLine_Checked);
            this.btnPen.Checked += new RoutedEventHandler(btnPen_Checked);
            this.btnRectangle.Checked += new RoutedEventHandler(btnRectangle_Checked);
            this.btnRound.Checked += new RoutedEventHandler(btnRound_Checked);
            this.btnText.Checked += new RoutedEventHandler(btnText_Checked);
            // The stamp buttons use Click rather than Checked, so every press adds another stamp,
            // even if the button is already selected.
            this.btnCorrect.Click += new RoutedEventHandler(btnCorrect_Checked);
            this.btnErro.Click += new RoutedEventHandler(btnErro_Checked);
            this.btnHalfCorrect.Click += new RoutedEventHandler(btnHalfCorrect_Checked);
            // PreviewMouseDown fires for any mouse button and runs before the InkCanvas does its
            // own handling. A right press therefore also starts a shape in the line, rectangle or
            // ellipse modes.
            this.canvasInk.PreviewMouseDown += new MouseButtonEventHandler(canvasInk_MouseLeftButtonDown);
            this.canvasInk.MouseMove += new MouseEventHandler(canvasInk_MouseMove);
            this.canvasInk.MouseLeftButtonUp += new MouseButtonEventHandler(canvasInk_MouseLeftButtonUp);
            this.canvasInk.StrokeCollected += new InkCanvasStrokeCollectedEventHandler(CanvasInk_StrokeCollected);
            this.canvasControls.MouseLeftButtonDown += new MouseButtonEventHandler(canvasControls_MouseLeftButtonDown);
            this.canvasControls.MouseLeftButtonUp += new MouseButtonEventHandler(canvasControls_MouseLeftButtonUp);
            // The model calls FontSizeChanged whenever the selection changes, and it is also the
            // binding source of the size selector.
            this.tbxFontSizeSelectModel = new TbxFontSizeSelectModel();
            this.tbxFontSizeSelectModel.FontSizeChangeAction = FontSizeChanged;
            this.btnTextFontSizeSelect.DataContext = this.tbxFontSizeSelectModel;
            // Both undo buttons stay disabled until AddCacheList, RemoveCacheList or a collected
            // stroke finds something to undo.
            this.btnRevoked.IsEnabled = false;
            this.btnRevoked1.IsEnabled = false;
            this.tbxScoreSet.GotFocus += tbxScoreSet_GotFocus;
            this.tbxScoreSet.TextChanged += tbxScoreSet_TextChanged;
        }

        /// <summary>
        /// 画笔收集完成后刷新撤销按钮状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanvasInk_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            // Enabled when either a cached entry or a stroke exists. Strokes count on their own
            // because an ink stroke reaches childList only later, in canvasInk_MouseLeftButtonUp.
            this.btnRevoked.IsEnabled = childList.Count > 0 || this.canvasInk.Strokes.Count > 0;
            this.btnRevoked1.IsEnabled = childList.Count > 0 || this.canvasInk.Strokes.Count > 0;
        }

        #region 图片本身属性（ByIdDir不能放在applicatin下，etc文件夹是透明的）
        /// <summary>
        /// Output folder under the user's temp path for the rendered PNGs; InvokeComplete creates
        /// it on demand.
        /// </summary>
        private readonly string ImageByIdDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TA_BrushNote");

        /// <summary>
        /// 画板最大宽度
        /// </summary>
        public double BaseWidthNoChanged;
        /// <summary>
        /// 画板最大高度
        /// </summary>
        public double BaseHeightNoChanged;
        /// <summary>
        /// 原图
        /// </summary>
        private System.Drawing.Bitmap BaseSource;
        /// <summary>
        /// 原图是否已被旋转
        /// </summary>
        private bool IsBaseSourceChanged;
        /// <summary>
        /// 涂改后的图片
        /// </summary>
        private System.Drawing.Bitmap BrushSource;
        /// <summary>
        /// 旋转角度
        /// </summary>
        private double Angel;

        #region BrushNoteWidth

        /// <summary>
        /// 画笔容器的宽度
        /// </summary>
        public double BrushNoteWidth
        {
            get { return (double)GetValue(BrushNoteWidthProperty); }
            set { SetValue(BrushNoteWidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BrushNoteWidth.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BrushNoteWidthProperty =
            DependencyProperty.Register("BrushNoteWidth", typeof(double), typeof(BrushNote), new PropertyMetadata(OnBrushNoteWidthPropertyChanged));

        /// <summary>
        /// Runs on every change of BrushNoteWidth and copies the new value onto canvasBorder.
        /// InitWithoutBrush sets the property after scaling, so the border follows the scaled
        /// image.
        /// </summary>
        private static void OnBrushNoteWidthPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender != null && sender is BrushNote)
            {
                var brushNote = (BrushNote)sender;
                if (args.NewValue != null)
                {
                    brushNote.canvasBorder.Width = (double)args.NewValue;
                }
            }
        }

        #endregion

        #region BrushNoteHeight

        /// <summary>
        /// 画笔容器的高度
        /// </summary>
        public double BrushNoteHeight
        {
            get { return (double)GetValue(BrushNoteHeightProperty); }
            set { SetValue(BrushNoteHeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BrushNoteHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BrushNoteHeightProperty =
            DependencyProperty.Register("BrushNoteHeight", typeof(double), typeof(BrushNote), new PropertyMetadata(OnBrushNoteHeightPropertyChanged));

        /// <summary>
        /// Height counterpart of the width callback: each new BrushNoteHeight becomes
        /// canvasBorder.Height.
        /// </summary>
        private static void OnBrushNoteHeightPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender != null && sender is BrushNote)
            {
                var brushNote = (BrushNote)sender;
                if (args.NewValue != null)
                {
                    brushNote.canvasBorder.Height = (double)args.NewValue;
                }
            }
        }

        #endregion
        #endregion

        #region 初始化铅笔头图片资源、初始化图片资源
        /// <summary>
        /// 第二批图片修改后是否需要保存原图的标志，默认不是修改后的图片
        /// </summary>
        private string IsUpdate = "0";
        /// <summary>
        /// 是否有当前涂改后的背景图片
        /// </summary>
        private bool isHaveBackgroundImage;
        /// <summary>
        /// 初始化图片
        /// </summary>
        /// <param name="baseImage">（必填项）父控件背景底图（切边图片）</param>
        /// <param name="brushImage">初始时，不会将brushImage添加到画板上（可以点击工具上的Fix按钮getrealimage），除非用户点击fix按钮根据原图操作更改Fix后的后续原图</param>
        /// <param name="angel">当前原图的初始旋转角度</param>
        public void InitImage(System.Drawing.Bitmap baseImage, System.Drawing.Bitmap brushImage, double angel, string isupdate)
        {
            // BaseWidthNoChanged and BaseHeightNoChanged must already be set, because
            // InitWithoutBrush scales the image against them. A null brushImage shows only the
            // base image. Otherwise isupdate decides whether the base is drawn beneath the brush
            // image.
            BaseSource = baseImage;
            BrushSource = brushImage;
            Angel = angel;
            IsUpdate = isupdate;
            if (BrushSource == null)
            {
                InitWithoutBrush();
            }
            else
            {
                InitWithBrush();
            }
        }

        /// <summary>
        /// 根据旋转角度旋转原图片显示
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="angel"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap RotateImageSource(System.Drawing.Bitmap bitmap, double angel = 0)
        {
            // RotateFlip turns the passed bitmap in place, and the same instance is returned, so
            // each call changes the stored BaseSource or BrushSource. Only exact 0, 90, 180 and
            // 270 rotate; any other angle, 360 included, leaves the bitmap as it is.
            switch (angel)
            {
                case 0:
                    bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipNone);
                    break;
                case 90:
                    bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                    break;
                default:
                    bitmap.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipNone);
                    break;
            }
            return bitmap;
        }

        /// <summary>
        /// 获取按最大宽高等比缩放后的宽高，BaseWidthNoChanged和BaseHeightNoChanged是原图拉伸的最大值支持
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private Size GetWidthAndHeight(System.Drawing.Bitmap image)
        {
            // Fits the image inside the maximum box while keeping its aspect ratio. With a
            // 2000x1000 image and an 800x600 box, the ratio 2 beats 1.33, so the width is capped
            // and the result is 800x400. A 1000x2000 image has ratio 0.5, so the height is capped
            // and the result is 300x600.
            double imgheight = image.Height;
            double imgwidth = image.Width;
            double maxheight = BaseHeightNoChanged;
            double maxwidth = BaseWidthNoChanged;
            double bili = imgwidth / imgheight;//初始宽高最大比例
            double currentbili = maxwidth / maxheight;
            if (bili > currentbili)
            {
                return new Size(maxwidth, maxwidth / bili);
            }
            return new Size(maxheight * bili, maxheight);
        }

        /// <summary>
        /// 初始化scale为1，并把image.topguid添加到canvsroot上
        /// </summary>
        private void InitWithBrush()
        {
            // The brush bitmap is rotated by the same initial angle as the base, so both are shown
            // in one orientation.
            var newImage = RotateImageSource(BrushSource, Angel);
            if (IsUpdate == "0")
            {
                // With isupdate "0", the rotated base image goes to index 0 and is cached first.
                // The brush image then goes to index 1 above it and is cached too. That leaves two
                // BackgroundImage entries, and undo peels them off newest first.
                InitWithoutBrush(false, true);
                // Marks that BaseSource has been rotated in place by Angel. InitWithoutBrush uses
                // this flag to rotate it back when all annotations are revoked.
                IsBaseSourceChanged = true;
                var image = new Image();
                image.HorizontalAlignment = HorizontalAlignment.Center;
                image.VerticalAlignment = VerticalAlignment.Center;
                this.canvasRoot.Children.Insert(1, image);
                image.Source = ImageHelper.BitmapToBitmapSource(newImage);
                AddCacheList(BrushNoteType.BackgroundImage, image, null);
                // Hides the tool panel and shows btnRevoked. Drawing tools stay unavailable until
                // undo removes this background entry and DeleteCacheList shows the tools again.
                SetToolsVisibile(Visibility.Collapsed);
                isHaveBackgroundImage = true;
            }
            else
            {
                var image = new Image();
                image.HorizontalAlignment = HorizontalAlignment.Center;
                image.VerticalAlignment = VerticalAlignment.Center;
                // In this branch the brush image alone becomes the bottom child of canvasRoot, and
                // the base image is not drawn.
                this.canvasRoot.Children.Insert(0, image);
                image.Source = ImageHelper.BitmapToBitmapSource(newImage);
                AddCacheList(BrushNoteType.BackgroundImage, image, null);
                SetToolsVisibile(Visibility.Collapsed);
                isHaveBackgroundImage = true;
            }
        }

        /// <summary>
        /// 初始化scale为1，并把image.topguid添加到canvsroot上
        /// </summary>
        private void InitWithoutBrush(bool isReturnToBase = false, bool isAddToCache = false)
        {
            // Picks the rotation to apply to BaseSource, which may already have been rotated in
            // place. On a revoke-all after InitWithBrush's "0" path with Angel 90, it applies 270:
            // 90 + 270 makes a full turn, so the original orientation returns. With Angel 0, it
            // applies 360, which RotateImageSource ignores. If the base was never marked as
            // changed, it applies 0 and keeps the current orientation.
            double bigangel = Angel;
            if (isReturnToBase)
            {
                //不是从涂改状态回退
                if (IsBaseSourceChanged)
                {
                    bigangel = 360d - Angel;
                }
                else
                {
                    bigangel = 0;
                }
            }
            var newImage = RotateImageSource(BaseSource, bigangel);
            var size = GetWidthAndHeight(newImage);
            BrushNoteWidth = size.Width;
            BrushNoteHeight = size.Height;
            var image = new Image();
            image.Stretch = Stretch.Uniform;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.VerticalAlignment = VerticalAlignment.Center;
            // Inserted at index 0 so the picture lies beneath any other child of canvasRoot. The
            // Uniform stretch keeps its aspect ratio inside the scaled border.
            this.canvasRoot.Children.Insert(0, image);
            image.Source = ImageHelper.BitmapToBitmapSource(newImage);
            // Only InitWithBrush asks for caching, which makes this base image undoable. The plain
            // start-up path and revoke-all leave it out of childList.
            if (isAddToCache)
            {
                AddCacheList(BrushNoteType.BackgroundImage, image, null);
            }
        }


        /// <summary>
        /// The tool panel and btnRevoked are shown in opposite states: Visible shows the tools and
        /// collapses btnRevoked, and any other value does the reverse.
        /// </summary>
        private void SetToolsVisibile(Visibility vis)
        {
            this.stackPanelTools.Visibility = vis;
            this.btnRevoked.Visibility = vis == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// 设置画笔为点击状态
        /// </summary>
        public void SetPenChecked()
        {
            this.btnPen.IsChecked = true;
        }

        /// <summary>
        /// 展开和收起批阅分数
        /// </summary>
        /// <param name="isShow"></param>
        public void SetIsShowScore(bool isShow)
        {
            if (isShow)
            {
                // Half-correct is toggled through its grid, which holds the button together with
                // the score entry box.
                btnCorrect.Visibility = gridHalfCorrect.Visibility = btnErro.Visibility = Visibility.Visible;
            }
            else
            {
                btnCorrect.Visibility = gridHalfCorrect.Visibility = btnErro.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// With EditingMode None, the InkCanvas collects no ink. The mouse handlers then draw the
        /// line themselves as a child of canvasInk, and hit testing stays on so they receive the
        /// presses.
        /// </summary>
        private void btnLine_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Line;
            //勾选批语时候画笔处于无效状态
            this.canvasInk.EditingMode = InkCanvasEditingMode.None;
            canvasInk.IsHitTestVisible = true;
        }
        private void btnPen_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Ink;
            // Only this mode lets the InkCanvas collect strokes itself, drawn in red, 5 units
            // wide, with a pen cursor loaded from the application's packed resources.
            this.canvasInk.EditingMode = InkCanvasEditingMode.Ink;
            this.canvasInk.DefaultDrawingAttributes.Color = Colors.Red;
            canvasInk.IsHitTestVisible = true;
            canvasInk.ForceCursor = true;
            Uri uri = new Uri("pack://application:,,,/PreBookRecorder;component/Images/Pen/pen4.cur", UriKind.RelativeOrAbsolute);
            this.canvasInk.Cursor = new Cursor(System.Windows.Application.GetResourceStream(uri).Stream);
            this.canvasInk.DefaultDrawingAttributes.Width = 5;
            this.canvasInk.DefaultDrawingAttributes.Height = 5;
        }
        private void btnRectangle_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Rectangle;
            //勾选批语时候画笔处于无效状态
            this.canvasInk.EditingMode = InkCanvasEditingMode.None;
            canvasInk.IsHitTestVisible = true;
        }
        private void btnRound_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Round;
            //勾选批语时候画笔处于无效状态
            this.canvasInk.EditingMode = InkCanvasEditingMode.None;
            canvasInk.IsHitTestVisible = true;
        }

        /// <summary>
        /// Adds a stamp at the next free slot of a left-to-right grid. CalcMargin may first wrap to
        /// a new row; afterwards the x position advances by one 85-unit cell. canvasInk stops
        /// taking mouse input so the stamps and text on canvasControls can be used.
        /// </summary>
        private void btnCorrect_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Correct;
            canvasInk.IsHitTestVisible = false;
            ShapeCorrect image = new ShapeCorrect();
            CalcMargin();
            Canvas.SetLeft(image, initialMargin);
            Canvas.SetTop(image, initialTop);
            initialMargin += initialEle;
            this.canvasControls.Children.Add(image);
            AddCacheList(BrushNoteType, image, null);
        }
        /// <summary>
        /// Half correct选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHalfCorrect_Checked(object sender, RoutedEventArgs e)
        {
            // Same grid placement as the other stamps. If a score has already been typed, it then
            // calls the score box's focus handler so the score label exists next to the half mark.
            BrushNoteType = BrushNoteType.HalfCorrect;
            canvasInk.IsHitTestVisible = false;
            ShapeHalfCorrect image = new ShapeHalfCorrect();
            CalcMargin();
            Canvas.SetLeft(image, initialMargin);
            Canvas.SetTop(image, initialTop);
            initialMargin += initialEle;
            this.canvasControls.Children.Add(image);
            AddCacheList(BrushNoteType, image, null);
            //Half correct加载完成之后，若分数文本框有文本，则触发文本框焦点事件
            if (!string.IsNullOrWhiteSpace(this.tbxScoreSet.Text))
            {
                tbxScoreSet_GotFocus(null, null);
            }
        }
        /// <summary>
        /// Erro选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnErro_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Erro;
            canvasInk.IsHitTestVisible = false;
            ShapeErro image = new ShapeErro();
            CalcMargin();
            Canvas.SetLeft(image, initialMargin);
            Canvas.SetTop(image, initialTop);
            initialMargin += initialEle;
            this.canvasControls.Children.Add(image);
            AddCacheList(BrushNoteType, image, null);
        }
        /// <summary>
        /// Grid cursor for stamps: the x and y where the next stamp goes, and the cell size. The
        /// starting values 20, 20 and 85 are restored by RemoveCacheList when nothing is left to
        /// undo.
        /// </summary>
        private double initialMargin = 20;
        private double initialTop = 20;
        private double initialEle = 85;
        /// <summary>
        /// Run before each stamp is placed. If another 85-unit cell would pass the canvas width, it
        /// returns x to 20, moves y down one cell and counts a new line. On the first wrap it
        /// records initialMaxRow as the number of stamps per full line. For example, at width 300,
        /// stamps go at x 20, 105 and 190; the fourth wraps to (20,105) with initialMaxRow 3.
        /// </summary>
        public void CalcMargin()
        {
            if ((initialMargin + initialEle) > this.canvasControls.ActualWidth)
            {
                if (initialMaxRow == 0)
                {
                    initialMaxRow = initialRow;
                }
                initialMargin = 20;
                initialTop += initialEle;
                initialLine++;
                initialRow++;
            }
            else
            {
                initialRow++;
            }
        }
        /// <summary>
        /// Steps the grid cursor back after a stamp is undone; initialRow counts stamps placed
        /// overall. Continuing the example, after a fifth stamp at (105,105), lastMargin is 105, so
        /// initialRow drops to 4 and x becomes (4 % 3) * 85 + 20 = 105. If the last stamp opened a
        /// wrapped line at (20,105), the cursor returns to x 3 * 85 + 20 = 275 and y 20.
        /// </summary>
        public void ClearMargin()
        {
            double lastMargin = initialMargin - initialEle;
            double lastTop = initialTop;
            if (lastMargin > 20)
            {
                initialRow--;
                if (initialLine > 0)
                {
                    initialMargin = ((initialRow % initialMaxRow) * initialEle) + 20;
                }
                else
                {
                    initialMargin = ((initialRow) * initialEle) + 20;
                }

            }
            else if (lastMargin == 20 && initialTop > 20)
            {
                initialMargin = (initialMaxRow * initialEle) + 20;
                initialLine--;
                initialRow--;
                initialTop = (initialLine * initialEle) + 20;
            }
        }

        /// <summary>
        /// Stamp grid counters used by CalcMargin and ClearMargin: initialLine counts wraps,
        /// initialRow counts placed stamps, and initialMaxRow holds the stamps per full line once
        /// the first wrap happens.
        /// </summary>
        private int initialLine = 0;
        private int initialRow = 0;
        private int initialMaxRow = 0;

        /// <summary>
        /// Focusing focusBtn matters because canvasControls_MouseLeftButtonDown creates a text box
        /// only while focusBtn has focus, so the next empty-canvas click adds one.
        /// </summary>
        private void btnText_Checked(object sender, RoutedEventArgs e)
        {
            BrushNoteType = BrushNoteType.Text;
            canvasInk.IsHitTestVisible = false;
            this.focusBtn.Focus();
        }

        /// <summary>
        /// Text box that the font size selector and caret handling apply to. It is set when a box
        /// is created or pressed, and cleared at the start of each left press that reaches
        /// canvasControls.
        /// </summary>
        private ShapeTextBox ShapeTextBoxFocus;

        /// <summary>
        /// Mirrors the score entry into the on-canvas label while that label exists, adding the 分
        /// suffix. Blank or whitespace input collapses the label instead of removing it, so it
        /// stays cached.
        /// </summary>
        private void tbxScoreSet_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (scoreTextBox != null)
            {
                if (!string.IsNullOrWhiteSpace(this.tbxScoreSet.Text))
                {
                    this.scoreTextBox.Text = this.tbxScoreSet.Text + "分";
                    this.scoreTextBox.Visibility = Visibility.Visible;
                }
                else
                {
                    this.scoreTextBox.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The one score label on canvasControls. It is null until the score entry first gets
        /// focus, and it is reset to null when its entry is removed, so the next focus builds a
        /// fresh one.
        /// </summary>
        private ScoreTextBox scoreTextBox;

        /// <summary>
        /// 分数文本框得到焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbxScoreSet_GotFocus(object sender, RoutedEventArgs e)
        {
            // Creates the label at most once. Later focus events do nothing while it exists. The
            // label gets the same preview drag handlers as text boxes, is raised to the top of the
            // z-order and is cached as ScoreText so undo can remove it.
            if (scoreTextBox == null)
            {
                scoreTextBox = new ScoreTextBox();
                Canvas.SetTop(scoreTextBox, 40);
                Canvas.SetLeft(scoreTextBox, 90);
                scoreTextBox.Foreground = colorRed;
                scoreTextBox.AutoWordSelection = false;
                scoreTextBox.TextWrapping = TextWrapping.Wrap;
                scoreTextBox.TextDecorations = System.Windows.TextDecorations.Underline;
                scoreTextBox.FontSize = 36;
                scoreTextBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(tbx_MouseLeftButtonDown);
                scoreTextBox.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(tbx_MouseLeftButtonUp);
                scoreTextBox.PreviewMouseMove += new MouseEventHandler(tbx_MouseMove);
                this.canvasControls.Children.Add(scoreTextBox);
                SetSelectedElementZIndex(scoreTextBox);

                if (!string.IsNullOrWhiteSpace(this.tbxScoreSet.Text))
                {
                    this.scoreTextBox.Text = this.tbxScoreSet.Text + " 分";
                }
                AddCacheList(BrushNoteType.ScoreText, scoreTextBox, null);
            }
        }
        private void ClearJudgment(BrushNoteType type)
        {
            // Selects entries whose type flags all fall within the given mask, so a combined mask
            // clears several kinds at once. The matches are copied with ToList, so removing them
            // from childList inside the loop is allowed.
            List<Tuple<BrushNoteType, UIElement, Stroke>> listpart = childList.Where(item => (item.Item1 & type) == item.Item1).ToList();
            if (listpart != null && listpart.Count > 0)
            {
                foreach (var item in listpart)
                {
                    RemoveCacheList(item);
                    canvasControls.Children.Remove(item.Item2);
                    if (item.Item2 == scoreTextBox)
                    {
                        scoreTextBox = null;
                    }
                }
            }
        }
        /// <summary>
        /// 退出操作当前的涂改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            InvokeCancel();
        }

        /// <summary>
        /// 完成操作当前的涂改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With a background image: nothing cached and no strokes means the user undid
            // everything, so the host is told to clear the annotation; a single background entry
            // alone means nothing new was added, so it cancels; anything else is saved. Without a
            // background image, an empty board cancels and anything else is saved.
            if (isHaveBackgroundImage)
            {
                if (childList.Count == 0 && canvasInk.Strokes.Count == 0)
                {
                    InvokeClearNote();
                }
                else if (childList.Count == 1 && childList[0].Item1 == BrushNoteType.BackgroundImage)
                {
                    InvokeCancel();
                }
                else
                {
                    InvokeComplete();
                }
            }
            else
            {
                if (childList.Count == 0 && canvasInk.Strokes.Count == 0)
                {
                    InvokeCancel();
                }
                else
                {
                    InvokeComplete();
                }
            }
        }

        /// <summary>
        /// Reports ClearNote with an empty path and -1 to any listener; with no subscriber nothing
        /// happens.
        /// </summary>
        private void InvokeClearNote()
        {
            //清除批注
            if (BrushNoteCompletEvent != null)
            {
                BrushNoteCompletEvent(this, new BrushNoteEventArgs(BrushNoteCloseType.ClearNote, "", -1, false));
            }
        }

        private void InvokeCancel()
        {
            //取消操作
            if (BrushNoteCompletEvent != null)
            {
                BrushNoteCompletEvent(this, new BrushNoteEventArgs(BrushNoteCloseType.Cancel, "", -1, false));
            }
        }

        /// <summary>
        /// Each save gets a new GUID file name in the temp folder, so earlier outputs are never
        /// overwritten. The PNG is written before the event is raised, so the listener can read the
        /// file at once.
        /// </summary>
        private void InvokeComplete()
        {
            if (!System.IO.Directory.Exists(ImageByIdDir))
            {
                System.IO.Directory.CreateDirectory(ImageByIdDir);
            }
            string filename = System.IO.Path.Combine(ImageByIdDir, Guid.NewGuid() + ".png");
            string compressFilename = System.IO.Path.Combine(ImageByIdDir, Guid.NewGuid() + ".png");
            SaveToImage(canvasRoot, filename, compressFilename);
            //操作完成
            if (BrushNoteCompletEvent != null)
            {
                BrushNoteCompletEvent(this, new BrushNoteEventArgs(BrushNoteCloseType.Complete, filename, -1, false));
            }
        }

        /// <summary>
        /// 释放画板批注占用的内存
        /// </summary>
        public void DisposeImage()
        {
            // Detaches every Image source on canvasRoot, then disposes and nulls the two GDI
            // bitmaps. Any exception is logged and swallowed. After this, the bitmaps are gone for
            // later calls that need them, such as InitWithoutBrush.
            try
            {
                foreach (var item in canvasRoot.Children)
                {
                    if (item is Image)
                    {
                        (item as Image).Source = null;
                    }
                }
                //释放资源
                if (BaseSource != null)
                {
                    BaseSource.Dispose();
                    BaseSource = null;
                }
                if (BrushSource != null)
                {
                    BrushSource.Dispose();
                    BrushSource = null;
                }
            }
            catch (Exception ex)
            {
                Quanevel.Common.Utility.Logger.Log.Error("批阅释放图片失败", ex);
            }
        }

        private void SaveToImage(FrameworkElement ui, string fileName, string compressImage)
        {
            System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
            // Renders the element at its current layout size, cut to whole pixels, at 96 DPI. It
            // captures everything shown inside it, background and annotations together, and
            // encodes that as a single PNG frame.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)ui.ActualWidth, (int)ui.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(ui);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(fs);
            fs.Close();
        }
        /// <summary>
        /// 撤销上一步批阅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRevoked1_Click(object sender, RoutedEventArgs e)
        {
            // Undoes one step: DeleteCacheList removes the newest cached entry together with its
            // element or stroke.
            DeleteCacheList();
        }
        /// <summary>
        /// 清空开始设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRevoked_Click(object sender, RoutedEventArgs e)
        {
            // Runs only after the user confirms the dialog.
            if (Quanevel.Common.Controls.Msg.ShowConfirm("是否确定撤销全部批注？", Window.GetWindow(this)))
            {
                BrushNoteType = BrushNoteType.None;
                canvasInk.IsHitTestVisible = false;
                this.btnLine.IsChecked = false;
                // If the pen button was unchecked, checking it here raises btnPen_Checked, which
                // puts the type back to Ink and turns hit testing on again. If it was already
                // checked, no event fires, and the type stays None.
                this.btnPen.IsChecked = true;
                this.btnRectangle.IsChecked = false;
                this.btnRound.IsChecked = false;
                this.btnText.IsChecked = false;
                this.btnCorrect.IsChecked = false;
                this.btnErro.IsChecked = false;
                this.btnHalfCorrect.IsChecked = false;
                // Strokes are cleared directly. Then one DeleteCacheList call runs with
                // isRevokingAll set, and finally a fresh base image is inserted at the bottom of
                // canvasRoot, rotated back as InitWithoutBrush decides.
                canvasInk.Strokes.Clear();
                isRevokingAll = true;
                DeleteCacheList();
                isRevokingAll = false;
                //结束时做出处理
                //用最原始的image凭空放在最底层
                InitWithoutBrush(true, false);
            }
        }


        /// <summary>
        /// Drag state for the shape being drawn: IsMove is true between a press that started a
        /// shape or ink and the release. pStart is the press point, and pMove is the latest pointer
        /// position on canvasInk.
        /// </summary>
        bool IsMove = false;
        private Line line;
        private Path rectPath;
        private RectangleGeometry rectGeometry;
        private Path roundPath;
        private EllipseGeometry roundGeometry;
        private Point pStart;
        private Point pMove;
        /// <summary>
        /// 鼠标左击开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvasInk_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each shape is cached the moment the press happens, so a click without any drag still
            // leaves a zero-size element that undo has to remove. For Ink, only IsMove is set; the
            // stroke is cached on release.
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
                rectPath = new Path();
                rectGeometry = new RectangleGeometry();
                rectPath.Data = rectGeometry;
                // A Rect built from two equal points has zero size; MouseMove stretches it later.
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
        /// 鼠标移动添加批注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvasInk_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs only while the left button is held and a press started a drawing. The stroke
            // colour and width are reapplied on each move, so a path has no visible stroke until
            // the first move.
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
                    // The two-point Rect constructor accepts corners in any order, so dragging up
                    // or left still gives a proper rectangle.
                    Rect rect = new Rect(pStart, pMove);
                    rectGeometry.Rect = rect;
                }
                else if (BrushNoteType == BrushNoteType.Round)
                {
                    roundPath.Stroke = colorRed;
                    roundPath.StrokeThickness = 5;
                    roundPath.Data = roundGeometry;

                    // The ellipse fills the box between the press point and the pointer. For a
                    // press at (100,100) and the pointer at (160,140), the centre is (130,120)
                    // with radii 30 and 20.
                    roundGeometry.Center = new Point(pStart.X + (pMove.X - pStart.X) / 2, pStart.Y + (pMove.Y - pStart.Y) / 2);
                    roundGeometry.RadiusX = pMove.X - roundGeometry.Center.X;
                    roundGeometry.RadiusY = pMove.Y - roundGeometry.Center.Y;
                }
            }
        }

        /// <summary>
        /// 鼠标左击松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvasInk_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // For ink, the stroke that the InkCanvas collected last is taken as this drag's stroke
            // and cached with no element. IsMove is cleared either way so the next move is
            // ignored.
            if (IsMove)
            {
                pMove = Mouse.GetPosition(canvasInk);
                if (BrushNoteType == BrushNoteType.Ink)
                {
                    var list = canvasInk.Strokes;
                    AddCacheList(BrushNoteType, null, canvasInk.Strokes.Last());
                }
            }
            IsMove = false;
        }

        #region 添加文字，批阅打分

        /// <summary>
        /// 添加文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvasControls_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Cleared first, so a press that makes no new text box leaves no box selected for font
            // changes.
            ShapeTextBoxFocus = null;

            Point curPos = Mouse.GetPosition(canvasControls);
            // The exact type check passes only when the click lands on the bare canvas, not on a
            // child element or a subclass of Canvas.
            if ((e.OriginalSource as FrameworkElement).GetType() == typeof(Canvas))
            {
                // The first click on empty canvas while a text box is being edited only moves
                // focus to focusBtn and drops blank boxes. A box is created only by a click made
                // while focusBtn already has focus.
                if (!this.focusBtn.IsFocused)
                {
                    this.focusBtn.Focus();
                    ClearNullOrWhiteTbx();
                }
                else
                {
                    if (BrushNoteType == BrushNoteType.Text)
                    {
                        // The new box is placed at the pointer, takes the selected font size and
                        // gets the preview drag handlers. It is raised to the top, focused and
                        // limited to the space left up to the canvas's right and bottom edges.
                        ShapeTextBox image = new ShapeTextBox();
                        Canvas.SetTop(image, curPos.Y);
                        Canvas.SetLeft(image, curPos.X);
                        image.Foreground = colorRed;
                        image.AutoWordSelection = false;
                        image.TextWrapping = TextWrapping.Wrap;
                        image.FontSize = tbxFontSizeSelectModel.GetFontSize();
                        image.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(tbx_MouseLeftButtonDown);
                        image.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(tbx_MouseLeftButtonUp);
                        image.PreviewMouseMove += new MouseEventHandler(tbx_MouseMove);
                        this.canvasControls.Children.Add(image);
                        SetSelectedElementZIndex(image);
                        image.Focus();
                        ShapeTextBoxFocus = image;
                        SetShapeTextBoxMaxWidth(image);
                        AddCacheList(BrushNoteType, image, null);
                    }
                }
            }
            else
            {
                ClearNullOrWhiteTbx();
            }
        }

        private void ClearNullOrWhiteTbx()
        {
            // Blank boxes are gathered into a separate list first, because removing from childList
            // inside its own foreach would throw InvalidOperationException.
            List<Tuple<BrushNoteType, UIElement, Stroke>> list = new List<Tuple<BrushNoteType, UIElement, Stroke>>();
            foreach (var item in childList)
            {
                if (item.Item1 == BrushNoteType.Text)
                {
                    var ti = (item.Item2 as ShapeTextBox).Text;
                    if (string.IsNullOrWhiteSpace(ti))
                    {
                        list.Add(item);
                    }
                }
            }

            if (list.Count > 0)
            {
                foreach (var item in list)
                {
                    this.canvasControls.Children.Remove((item.Item2 as ShapeTextBox));
                    this.RemoveCacheList(item);

                }
            }
        }

        /// <summary>
        /// Text and score drag state: isDragDropInEffect is set by a preview press on a box, and
        /// pos is the last pointer position relative to the root element.
        /// </summary>
        bool isDragDropInEffect = false;
        Point pos;

        private void tbx_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragDropInEffect && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                var tbx = sender as FrameworkElement;
                tbx.SnapsToDevicePixels = false;

                // Each move adds the pointer's shift since the last event to the box's Canvas
                // position, clamps it at 0 on the left and top, then stores the new pointer
                // position. The offset therefore builds up step by step instead of being measured
                // from the press.
                double newX = e.GetPosition(null).X - pos.X + (double)tbx.GetValue(Canvas.LeftProperty);
                double newY = e.GetPosition(null).Y - pos.Y + (double)tbx.GetValue(Canvas.TopProperty);
                if (newX < 0)
                    newX = 0;
                if (newY < 0)
                    newY = 0;
                tbx.SetValue(Canvas.LeftProperty, newX);
                tbx.SetValue(Canvas.TopProperty, newY);

                pos = e.GetPosition(null);
            }
        }

        /// <summary>
        /// Ends the drag and releases mouse capture. The focused box's maximum size is then
        /// recomputed for its new position, and its caret goes to the end of the text with no
        /// selection.
        /// </summary>
        private void tbx_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDragDropInEffect)
            {
                var sd = sender as FrameworkElement;
                sd.SnapsToDevicePixels = true;
                var tbx = sender as FrameworkElement;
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

        /// <summary>
        /// Preview events run before the TextBox's own mouse handling. Capturing the mouse keeps
        /// move and release events coming to this box even when the pointer leaves it. Pressing a
        /// ShapeTextBox also selects it and shows its font size in the selector.
        /// </summary>
        private void tbx_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var tbx = sender as FrameworkElement;
            tbx.SnapsToDevicePixels = true;
            isDragDropInEffect = true;
            pos = e.GetPosition(null);
            tbx.CaptureMouse();
            tbx.Cursor = Cursors.Hand;
            SetSelectedElementZIndex(tbx);
            ShapeTextBox tbxi = tbx as ShapeTextBox;
            if (tbxi != null)
            {
                ShapeTextBoxFocus = tbxi;

                this.tbxFontSizeSelectModel.SetFontSizeSelect(ShapeTextBoxFocus.FontSize.ToString());
            }
        }

        private void SetShapeTextBoxMaxWidth(ShapeTextBox tbx)
        {
            if (tbx != null)
            {
                // Limits the box to the space between its position and the canvas's right and
                // bottom edges. On an 800-wide canvas, a box at left 650 gets MaxWidth 150.
                tbx.MaxWidth = this.canvasControls.ActualWidth - Canvas.GetLeft(tbx);
                tbx.MaxHeight = this.canvasControls.ActualHeight - Canvas.GetTop(tbx);
            }
        }

        private void canvasControls_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void SetSelectedElementZIndex(FrameworkElement selectedElement)
        {
            if (this.canvasControls != null)
            {
                // Orders the children by their current z-index. The others are then renumbered 0,
                // 1, 2 … in that order, and the selected element gets the child count, which puts
                // it above all of them. With three children at 0, 1 and 2, selecting the first
                // gives the other two 0 and 1 and the selected one 3.
                var listChildren = this.canvasControls.Children.Cast<UIElement>().OrderBy(item => Panel.GetZIndex(item)).Select(item => item).ToList();
                int nextZIndex = 0;
                foreach (var itemElement in listChildren)
                {
                    if (selectedElement.Equals(itemElement))
                    {
                        int currentZ = Panel.GetZIndex(itemElement);
                        Panel.SetZIndex(itemElement, listChildren.Count);
                    }
                    else
                    {
                        Panel.SetZIndex(itemElement, nextZIndex++);
                    }
                }
            }
        }

        private void FontSizeChanged(double size)
        {
            // Has an effect only when a text box is selected, so picking a size with none selected
            // changes nothing on the canvas.
            if (ShapeTextBoxFocus != null)
            {
                ShapeTextBoxFocus.FontSize = size;
            }
        }
        #endregion
        /// <summary>
        /// 记录当前批阅状态（Tuple<BrushNoteType, UIElement>父类型表示涂改类型，子UIElement表示每部操作的添加的行特征
        /// 只有removechild的时候才清除childList缓存中的内容
        /// ）
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uicontrol"></param>
        private void AddCacheList(BrushNoteType type, UIElement uicontrol, Stroke stroke)
        {
            // The stroke slot is filled only for Ink entries and the element slot for every other
            // type. The undo buttons are refreshed afterwards from both childList and the ink
            // strokes.
            Tuple<BrushNoteType, UIElement, Stroke> item = new Tuple<BrushNoteType, UIElement, Stroke>(type, uicontrol, stroke);
            childList.Add(item);
            this.btnRevoked.IsEnabled = childList.Count > 0 || this.canvasInk.Strokes.Count > 0;
            this.btnRevoked1.IsEnabled = childList.Count > 0 || this.canvasInk.Strokes.Count > 0;
        }
        /// <summary>
        /// 从childList缓存中移除一条批阅记录
        /// </summary>
        /// <param name="element"></param>
        private void RemoveCacheList(Tuple<BrushNoteType, UIElement, Stroke> element)
        {
            // When neither cached entries nor strokes remain, the stamp grid returns to its
            // starting state, so the next stamp goes back to (20,20).
            childList.Remove(element);
            this.btnRevoked.IsEnabled = childList.Count > 0 || this.canvasInk.Strokes.Count > 0;
            this.btnRevoked1.IsEnabled = childList.Count > 0 || this.canvasInk.Strokes.Count > 0;
            if (!this.btnRevoked1.IsEnabled)
            {
                initialTop = 20;
                initialMargin = 20;
                initialEle = 85;
                initialLine = initialRow = initialMaxRow = 0;
            }
        }
        /// <summary>
        /// 根据不同类型删除
        /// </summary>
        private void DeleteCacheList()
        {
            if (childList.Count > 0)
            {
                // When clearing all, every background-image entry has its Image cleared and taken
                // off canvasRoot before the last entry is examined, so all background images go,
                // not only the newest.
                foreach (var item in childList)
                {
                    if (isRevokingAll && item.Item1 == BrushNoteType.BackgroundImage)
                    {
                        var imgControl = (Image)item.Item2;
                        imgControl.Source = null;
                        imgControl.Visibility = Visibility.Collapsed;
                        canvasRoot.Children.Remove(item.Item2);
                    }
                }
                // Only the newest entry is undone per call. A background image is hidden, taken
                // off canvasRoot and uncached, and the drawing tools are shown again.
                var itemlast = childList.Last();
                if (itemlast.Item1 == BrushNoteType.BackgroundImage)
                {
                    var imgControl = (Image)itemlast.Item2;
                    imgControl.Source = null;
                    imgControl.Visibility = Visibility.Collapsed;
                    canvasRoot.Children.Remove(itemlast.Item2);
                    RemoveCacheList(itemlast);
                    SetToolsVisibile(Visibility.Visible);
                    return;
                }
                else if (itemlast.Item1 == BrushNoteType.Ink)
                {
                    // An ink entry drops both its cache record and its stroke from the InkCanvas.
                    RemoveCacheList(itemlast);
                    canvasInk.Strokes.Remove(itemlast.Item3);
                }
                // Lines, rectangles and ellipses are children of canvasInk, so undoing them means
                // removing them there; after removal the method returns.
                if ((canvasInkBrushNoteType & itemlast.Item1) != 0)
                {
                    if (canvasInk.Children.Contains(itemlast.Item2))
                    {
                        if (itemlast.Item2 is ShapeCorrect || itemlast.Item2 is ShapeErro || itemlast.Item2 is ShapeHalfCorrect)
                        {
                            ClearMargin();
                        }
                        canvasInk.Children.Remove(itemlast.Item2);
                        RemoveCacheList(itemlast);
                        return;
                    }
                    else
                    {
                        DeleteCacheList();
                    }
                }
                // Correct, Erro, HalfCorrect, Text and the score box live on canvasControls, so undoing
                // them goes through this branch.
                if ((canvasControlsBrushNoteType & itemlast.Item1) != 0 || itemlast.Item1 == BrushNoteType.ScoreText)
                {
                    // Removing an element here also rolls the stamp grid back for stamp shapes. If
                    // the element was the score label, the field is cleared so the next focus on
                    // the score entry recreates it.
                    if (canvasControls.Children.Contains(itemlast.Item2))
                    {
                        if (itemlast.Item2 is ShapeCorrect || itemlast.Item2 is ShapeErro || itemlast.Item2 is ShapeHalfCorrect)
                        {
                            ClearMargin();
                        }
                        canvasControls.Children.Remove(itemlast.Item2);
                        if (itemlast.Item2 == scoreTextBox)
                        {
                            scoreTextBox = null;
                        }
                        RemoveCacheList(itemlast);
                    }
                    else
                    {
                        DeleteCacheList();
                    }
                }
            }
        }
    }
}
