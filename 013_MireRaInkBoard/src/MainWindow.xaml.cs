/*
 * Runs a touch drawing board window: the constructor links the view model's events to dc and adds
 * a first page if the course has none, and radio buttons switch among pen, eraser, select and move
 * modes. Touch-down and touch-up keep a list of finger ids. ManipulationDelta reads that count and
 * the editing mode to choose among drawing, panning and zooming. Each pan or zoom builds a Matrix
 * for dc.Transform and also moves or scales every DesignerItem in the content canvas, so strokes
 * and items stay aligned. Mouse drag on a thumb and the wheel give the same pan and zoom, and
 * settings go through the Win32 ini profile functions.
 */
using MireRa.CommonUtils;
using MireRa.DrawingBoard.Core;
using MireRa.DrawingBoard.Core.PageManager;
using MireRa.Ink;
using MireRa.Ink.Helpers;
using MireRa.Ink.Pen;
using MireRa.Logger;
using MireRa.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MireRa.InkBoard
{
    public partial class MainWindow : Window
    {

        /// <summary>
        /// 平移限制
        /// </summary>
        public double TranslationLimit = 50.0;

        /// <summary>
        /// 是否设置过平移的值
        /// </summary>
        private bool _hasSetTranslationValue = false;
        /// <summary>
        /// 是否设置过缩放
        /// </summary>
        private bool _hasSetScaleValue = false;
        /// <summary>
        /// 旋转大小
        /// </summary>
        public double RotateLimit = 8.0;
        /// <summary>
        /// 缩放限制
        /// </summary>
        public double ScaleLimit = 0.1;
        /// <summary>
        /// 是否设置过旋转旋转的值
        /// </summary>
        private bool _hasSetRotation = false;

        /// <summary>
        /// 是否对旋转中心点归零错误修复
        /// </summary>
        private bool _hasAdjustRotate0 = false;



        /// <summary>
        /// X位置
        /// </summary>
        private double _translationX = 0.0;


        /// <summary>
        /// Y位置
        /// </summary>
        private double _translationY = 0.0;

        /// <summary>
        /// 横向缩放
        /// </summary>
        private double _scaleX = 0.0;


        /// <summary>
        /// 纵向缩放
        /// </summary>
        private double _scaleY = 0.0;

        /// <summary>
        /// 旋转角度
        /// </summary>
        private double _rotation = 0.0;

        /// <summary>
        /// 是否只是平移
        /// </summary>
        private bool onlyTranslation = false;

        /// <summary>
        /// 是否只是缩放
        /// </summary>
        private bool onlyScale = false;

        /// <summary>
        /// Ticks (100-nanosecond units of DateTime.Now) of the last touch accepted into touchIds; a
        /// new finger is accepted only within 2,000,000 ticks, which is 0.2 seconds, of this value.
        /// </summary>
        private long _firstTouchTicks = 0L;

        /// <summary>
        /// 多点触控时是否允许在绘画区域移动、缩放双指背景
        /// </summary>
        public bool IsMultiTouch { get; set; } = false;


        /// <summary>
        /// The ini file sits in the application's base directory; IniWriteValue and IniReadValue
        /// both use this path.
        /// </summary>
        private string configpath = AppDomain.CurrentDomain.BaseDirectory + "WithInnerBoardConfig.ini";
        //系统关键字（内容）
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        /// <summary>
        /// GetPrivateProfileString fills the caller's StringBuilder, puts def there when the key is
        /// missing, and returns the number of characters copied.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public static int screennumber = 1;//白板标识 

        /// <summary>
        /// Created in the constructor with this window and made the DataContext; its CourseInstance
        /// holds the editing mode and board list that the handlers below check.
        /// </summary>
        public MainWindowVM vm;


        object lockObj = new object();

        /// <summary>
        /// The order matters: the view model must exist before the subscriptions and before the
        /// first page is created.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Built before any subscription below, because each += reads vm.
            vm = new MainWindowVM(this);
            this.DataContext = vm;
            dc.SetInkNum(1);
            dc.SetClipToBounds(false);
            vm.OnColorChanged += OnColorChangedMethod;
            vm.AddMinStrokeCollection += OnAddMinStrokeCollection;
            sv.PreviewMouseWheel += Sv_PreviewMouseWheel;
            vm.SaveBackgroundID += OnSaveBackgroundID;

            // With no boards, one transparent page is added and BoardIndex set to 1. The next
            // lines then use CurrentBoard, and Root_Loaded later passes its PageGuid to
            // dc.ChangeBoard.
            if (vm.CourseInstance.BoardList.Count == 0)
            {
                var cb = new CourseBoard();
                // With an empty list Count() is 0, so the number is "1" and the page name becomes
                // "page_1".
                cb.ThumbnailsNumber = (vm.CourseInstance.BoardList.Count() + 1).ToString();
                cb.PageName = "page_" + cb.ThumbnailsNumber;
                cb.DesingerCanvas.Background = Brushes.Transparent;
                vm.CourseInstance.BoardList.Add(cb);
                vm.CourseInstance.BoardIndex = 1;
                vm.CourseInstance.CurrentBoard.DesingerCanvas.LastRecordIndex = -1;
                vm.CourseInstance.CurrentBoard.DesingerCanvas.IsChanged = true;
                vm.CourseInstance.CurrentBoard.DesingerCanvas.IsHitTestVisible = true;
            }

            ContentGrid.ContentChanged += ContentGrid_ContentChanged;

        }

        /// <summary>
        /// Any DesignerCanvas placed in ContentGrid gets clipping turned off and manipulation
        /// events turned on, so its items can draw past its bounds and the canvas takes part in
        /// touch gestures. Other content is left as it is.
        /// </summary>
        private void ContentGrid_ContentChanged(object oldContent, object newContent)
        {
            var cont = (newContent as DesignerCanvas);
            if (cont != null)
            {
                cont.ClipToBounds = false;
                cont.IsManipulationEnabled = true;
            }
        }

        /// <summary>
        /// Any exception from the native write is caught and dropped, so callers get no sign that
        /// the value was not stored.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            try
            {
                WritePrivateProfileString(Section, Key, Value, configpath);
            }
            catch
            {
            }
        }
        /// <summary>
        /// The buffer holds 500 characters including the terminator, so longer values are cut. A
        /// missing key gives the empty default, and an exception also gives "".
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            try
            {
                StringBuilder strbuffer = new StringBuilder(500);
                int i = GetPrivateProfileString(Section, Key, "", strbuffer, 500, configpath);
                return strbuffer.ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 窗体加载后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts in pen mode with a white pen 4 units thick. Page switches are then routed to
            // CurrentBoardChanged, and the first page goes to dc with an empty previous guid
            // because no board came before it.
            CRB_Brush.IsChecked = true;
            vm.CourseInstance.EditingModeType = EditingModes.Ink;
            vm.CourseInstance.PModel.PenColor = (Color)ColorConverter.ConvertFromString("#ffffff");
            vm.CourseInstance.PModel.PenThickness = 4;
            vm.CourseInstance.CurrentBoardChanged += CurrentBoardChanged;
            dc.ChangeBoard(string.Empty, vm.CourseInstance.CurrentBoard.PageGuid);
        }
        /// <summary>
        /// Forwards a page switch only when both the previous and the new board exist; a switch
        /// from or to null is ignored.
        /// </summary>
        public void CurrentBoardChanged(CourseBoard lastBoard, CourseBoard currentBoard)
        {
            if (lastBoard == null)
            {
                return;
            }
            if (currentBoard == null)
            {
                return;
            }
            dc.ChangeBoard(lastBoard.PageGuid, currentBoard.PageGuid);
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure while saving thumbnails is logged and not rethrown, so the click
                // cannot end the window.
                vm.SaveThumbnailImages();
            }
            catch (Exception ex)
            {

                Log.Error(ex);
            }

        }

        /// <summary>
        /// 打开白板
        /// </summary>
        public void OpenBoard()
        {
            // Shows the window if hidden, plays the OpenStory storyboard when that resource
            // exists, and always returns to pen mode.
            if (!IsVisible)
            {
                Show();
            }
            Storyboard storyboard = TryFindResource("OpenStory") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin();
            }
            if (vm != null)
            {
                // 0.01 is the same opacity the Pen and Eraser cases set; Select uses 0.0.
                vm.IOpacity = 0.01;
                vm.CourseInstance.EditingModeType = EditingModes.Ink;
            }
            CRB_Brush.IsChecked = true;
        }

        #region MV
        /// <summary>
        /// 修改墨水容器颜色
        /// </summary>
        /// <param name="obj"></param>
        private void OnColorChangedMethod(Color obj)
        {
            // Each color the view model raises is handed straight to dc.FillColor.
            dc.FillColor = obj;
        }
        #endregion

        #region 其他
        private void OnAddMinStrokeCollection(StrokeCollection obj)
        {
            // Strokes raised by the view model are added to dc as they arrive.
            dc.AddStrokes(obj);
        }

        private void OnSaveBackgroundID(string obj)
        {
        }
        #endregion

        #region 画笔擦选择
        /// <summary>
        /// 擦除所有
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraserControl_EraserAll(object sender, RoutedEventArgs e)
        {
            // Clears everything, closes the eraser popup and returns to pen mode, both in the
            // course and in the view model's board mode.
            dc.Clear();
            CRB_Brush.IsChecked = true;
            POP_Eraser.IsOpen = false;
            vm.CourseInstance.EditingModeType = EditingModes.Ink;
            vm.CurrentBoardEditingMode = BoardEditingMode.Pen;
        }
        #endregion

        #region 控制区
        #region 位置
        /// <summary>
        /// Adds up pan deltas until either axis reaches TranslationLimit, then sets the flag and
        /// clears both sums. Example: X deltas of 20, 20 and 15 give 20, 40 and 55; 55 ≥ 50, so
        /// panning starts on the next event. The movement used to reach the limit is never applied.
        /// </summary>
        private void _SetTranslationValue(ManipulationDelta m)
        {
            _translationX = _translationX + m.Translation.X;
            _translationY = _translationY + m.Translation.Y;
            if (Math.Abs(_translationX) >= TranslationLimit || Math.Abs(_translationY) >= TranslationLimit)
            {
                _hasSetTranslationValue = true;
                _translationX = _translationY = 0;
            }
        }
        #endregion

        #region 放大
        /// <summary>
        /// Adds up how far each event's scale is from 1. Example: X scales of 1.04, 1.04 and 1.03
        /// give 0.04, 0.08 and 0.11. The last reaches ScaleLimit 0.1, so the flag is set and both
        /// sums reset.
        /// </summary>
        private void _SetScaleValue(ManipulationDelta m)
        {
            _scaleX = _scaleX + m.Scale.X - 1d;
            _scaleY = _scaleY + m.Scale.Y - 1d;
            if (Math.Abs(_scaleX) >= ScaleLimit || Math.Abs(_scaleY) >= RotateLimit)
            {
                _hasSetScaleValue = true;
                _scaleX = _scaleY = 0;
            }
        }
        #endregion

        #region 缩放
        /// <summary>
        /// Adds up rotation in degrees until its size reaches RotateLimit. Example: 3 + 3 + 2.5 =
        /// 8.5 ≥ 8, so _hasSetRotation is set and the sum is cleared.
        /// </summary>
        private void _SetRotateValue(ManipulationDelta m)
        {
            _rotation = _rotation + m.Rotation;
            if (Math.Abs(_rotation) >= RotateLimit)
            {
                _hasSetRotation = true;
                _rotation = 0;
            }
        }
        #endregion

        /// <summary>
        /// Ids of fingers accepted by Grid_PreviewTouchDown and removed on touch-up. Their count
        /// picks the branch in Grid_ManipulationDelta: one finger in View mode pans, more than one
        /// pans or zooms.
        /// </summary>
        List<int> touchIds = new List<int>();

        /// <summary>
        /// Runs for every manipulation step. It either lets a single ink touch draw, pans with one
        /// finger in View mode, or pans and zooms with several fingers. Each action starts only
        /// after its threshold is passed.
        /// </summary>
        private void Grid_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // A single touch in Ink mode is a stroke, so manipulation on dc is switched off;
            // Grid_ManipulationCompleted switches it back on.
            if (e.Manipulators.Count() < 2 && vm.CourseInstance.EditingModeType == EditingModes.Ink)
            {
                dc.IsManipulationEnabled = false;
                return;
            }
            // In eraser mode touches are not tracked, so touchIds stays empty, and the gesture never
            // pans or zooms.
            if (touchIds.Count == 0 || vm.CourseInstance.EditingModeType == EditingModes.Erase)
            {
                return;
            }
            // One tracked finger in move mode pans the ink and the items together, once the pan
            // threshold has been passed.
            if (touchIds.Count == 1 && vm.CourseInstance.EditingModeType == EditingModes.View)
            {
                //动作缓存标志：是否设置过停止动作的值。
                if (!_hasSetTranslationValue)
                {
                    _SetTranslationValue(e.DeltaManipulation);

                }
                else
                {
                    // An identity matrix with only this step's translation, so dc moves by exactly
                    // the delta and not by a total.
                    Matrix inkMatrix1 = new Matrix(1, 0, 0, 1, 0, 0);
                    inkMatrix1.Translate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
                    dc.Transform(inkMatrix1);
                    ContentGridTranslateTransform(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
                    this.InvalidateVisual();
                }
                return;
            }

            // Runs when two or more fingers are tracked, or when IsMultiTouch is already set.
            if (touchIds.Count > 1 || IsMultiTouch)
            {
                // Every DesignerItem under ContentGrid gets IsManipulationDeltaHandled set before
                // the board applies this gesture.
                List<DesignerItem> list = new List<DesignerItem>();
                VisualTreeHelperEx.FindChilds<DesignerItem>(ContentGrid, list);
                foreach (var r in list)
                {
                    r.IsManipulationDeltaHandled = true;
                }

                #region 缩放

                //缩放:如果未设置过缩放，则累积数据，直累积到超出设置值才缩放。
                //这是为了减少缩放，变换太大。好的代码还是设置缩放起点。这样处理也会出现偶尔缩放起点为0的情况。
                if (!_hasSetScaleValue)
                {
                    // Below the threshold the scale is only added up; nothing zooms yet.
                    _SetScaleValue(e.DeltaManipulation);
                }
                else
                {
                    //这里必须保证大于缩放值才行。否则缩放，中心点必须设置，可能出现0，导致异常。
                    //主要是STap和ScatterView设置不同的值导致的。很难设置，因此采取这种方法。
                    //缩放比例
                    if (!onlyTranslation)
                    {
                        //四舍五入 使缩放速度恒定  不过这种方法对于小数点多的来说会十分卡顿
                        var x = Math.Round(e.DeltaManipulation.Scale.X, 3);

                        // Setting onlyScale makes the pan branch below skip for the rest of the
                        // gesture, and onlyTranslation does the reverse, so a gesture zooms or
                        // pans, whichever acts first. x was rounded to three decimals above, so
                        // 1.02347 becomes 1.023.
                        onlyScale = true;
                        Matrix inkMatrix = new Matrix(1, 0, 0, 1, 0, 0);
                        // Scales about ManipulationOrigin, which is in the coordinates of main,
                        // the container set in Grid_ManipulationStarting.
                        inkMatrix = MatrixExtensions.ScaleAt(inkMatrix, x, x, e.ManipulationOrigin);
                        dc.Transform(inkMatrix);
                        // Running product of this gesture's scale steps: 1.05 then 1.02 gives
                        // 1.071. Grid_ManipulationCompleted checks it against 1 to see whether
                        // items need resizing.
                        scale *= x;

                        // Items are not resized on each step; the zoom builds up in
                        // cgMatrixTransform. Matrix is a struct, so it is copied, changed, and
                        // assigned back for the change to take effect.
                        Matrix inkMatrix1 = cgMatrixTransform.Matrix;

                        inkMatrix1.ScaleAt(x, x, e.ManipulationOrigin.X, e.ManipulationOrigin.Y);

                        cgMatrixTransform.Matrix = inkMatrix1;

                        this.InvalidateVisual();
                    }

                }
                #endregion

                #region 位置
                // The pan threshold uses the same accumulators as the one-finger path.
                if (!_hasSetTranslationValue)
                {
                    _SetTranslationValue(e.DeltaManipulation);

                }
                else
                {
                    if (!onlyScale)
                    {
                        Matrix inkMatrix = new Matrix(1, 0, 0, 1, 0, 0);
                        // Once set, later steps of this gesture skip the zoom branch above.
                        onlyTranslation = true;
                        inkMatrix.Translate(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
                        dc.Transform(inkMatrix);
                        // Items move by the same delta as the ink so they stay lined up with the
                        // strokes.
                        ContentGridTranslateTransform(e.DeltaManipulation.Translation.X, e.DeltaManipulation.Translation.Y);
                        this.InvalidateVisual();


                    }
                }
                #endregion

            }
        }

        /// <summary>
        /// 用于ContentGrid内容的移动
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void ContentGridTranslateTransform(double x, double y)
        {
            (ContentGrid.Content as DesignerCanvas).Children.OfType<DesignerItem>().ToList().ForEach(r =>
            {
                // Only the position changes; sizes stay as they are. ContentGrid.Content must be a
                // DesignerCanvas here.
                r.ItemArrangementModel.LocationX += x;
                r.ItemArrangementModel.LocationY += y;

            });
        }

        /// <summary>
        /// 用于ContentGrid内容的变大或变小
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void ContentGridScaleTransform(double x, double y, Point point)
        {
            (ContentGrid.Content as DesignerCanvas).Children.OfType<DesignerItem>().ToList().ForEach(r =>
            {
                // Scales each item about point using new = x·old + (1−x)·point. Example: x = 0.89,
                // point.X = 100, LocationX = 300 gives 267 + 11 = 278.
                var originalLocationX = r.ItemArrangementModel.LocationX;
                var originalLocationY = r.ItemArrangementModel.LocationY;
                var ratio = r.ItemArrangementModel.Width / r.ItemArrangementModel.Height;

                var newLocationX = x * originalLocationX + (1 - x) * point.X;
                var newLocationY = y * originalLocationY + (1 - y) * point.Y;

                var newWidth = r.ItemArrangementModel.Width * x;
                // Height comes from the new width and the old width-to-height ratio, so the aspect
                // ratio is kept and y only affects vertical position.
                var newHeight = newWidth / ratio; 


                r.ItemArrangementModel.LocationX = newLocationX;
                r.ItemArrangementModel.LocationY = newLocationY;

                r.ItemArrangementModel.Width = newWidth;
                r.ItemArrangementModel.Height = newHeight;

            });
        }

        /// <summary>
        /// Builds one rectangle from the container, every item and the stroke bounds. If it is
        /// larger than the container, it scales down by the larger ratio so everything fits, then
        /// shifts negative origins back to zero.
        /// </summary>
        public Matrix GetContentMatrix()
        {
            var gWidth = gridContainer.Width;
            var gHeight = gridContainer.Height;
            Rect rect = new Rect(0, 0, gridContainer.Width, gridContainer.Height);
            (ContentGrid.Content as DesignerCanvas).Children.OfType<DesignerItem>().ToList().ForEach(r =>
            {
                // Items are placed by their attached Canvas.Left and Canvas.Top here, not by their
                // arrangement model location.
                double x = Canvas.GetLeft(r);
                double y = Canvas.GetTop(r);
                Rect rect2 = new Rect(x, y, r.ItemArrangementModel.Width, r.ItemArrangementModel.Height);
                rect.Union(rect2);
            });

            // GetBounds on an empty stroke collection gives Rect.Empty, and a union with Empty
            // leaves rect unchanged.
            var inkRect = dc.CurrentStrokes.GetBounds();
            rect.Union(inkRect);

            Matrix inkMatrix = new Matrix(1, 0, 0, 1, 0, 0);

            var widthRatio = rect.Width / gridContainer.Width;
            var heightRatio = rect.Height / gridContainer.Height;

            // rect starts as the container and only grows, so both ratios are at least 1. Example:
            // a 1000×800 container with content from −200 to 1800 gives ratios 2 and 1, so the
            // scale is 0.5.
            var maxScale = new List<double>() { widthRatio, heightRatio }.Max();
            if (maxScale > 1)
                inkMatrix.ScaleAt(1.0 / maxScale, 1.0 / maxScale, 0, 0);
            // The translation is applied after the scale, so it is divided by maxScale. In the
            // example, −200 scales to −100 and the shift of 200/2 = 100 brings it to 0.
            inkMatrix.Translate(rect.X < 0 ? -1 * rect.X / maxScale : 0, rect.Y < 0 ? -1 * rect.Y / maxScale : 0);

            return inkMatrix;
        }

        /// <summary>
        /// Product of zoom steps for the current gesture; reset to 1 on each ManipulationStarting.
        /// </summary>
        double scale = 1;

        /// <summary>
        /// Uses main as the container, so every ManipulationOrigin is in its coordinates. Only
        /// translation and scale are requested, so rotation deltas do not arrive.
        /// </summary>
        private void Grid_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            scale = 1;


            e.ManipulationContainer = main;
            e.Mode = ManipulationModes.TranslateX | ManipulationModes.TranslateY | ManipulationModes.Scale;
        }

        /// <summary>
        /// WPF reports hits from topmost to bottommost, and every match overwrites the previous
        /// one. So this returns the bottommost visual whose exact type is T; subclasses do not
        /// match. It returns default(T) when none is hit.
        /// </summary>
        public T GetHitTest<T>(Point point)
        {
            T reusltElement = default(T);
            PointHitTestParameters hitTestParameters = new PointHitTestParameters(point);
            VisualTreeHelper.HitTest(ContentGrid, HitTestFilter, (result) =>
             {
                 if (result.VisualHit.GetType() == typeof(T))
                 {
                     reusltElement = (T)(object)result.VisualHit;
                 }
                 return HitTestResultBehavior.Continue;
             }, hitTestParameters);
            return reusltElement;
        }

        /// <summary>
        /// 测试规则
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private HitTestFilterBehavior HitTestFilter(DependencyObject o)
        {
            o.GetType();
            // A DesignerItem is still tested itself, but its children are skipped, so hits inside
            // an item do not reach its parts.
            if (o.GetType() != typeof(DesignerItem))
            {
                return HitTestFilterBehavior.Continue;
            }
            return HitTestFilterBehavior.ContinueSkipChildren;
        }

        /// <summary>
        /// Moves a finished zoom from cgMatrixTransform into each item's size and position, then
        /// resets the transform. It also re-enables dc manipulation and clears the gesture
        /// thresholds.
        /// </summary>
        private void Grid_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (scale != 1)
            {
                DesignerCanvas designerCanvas = this.ContentGrid.Content as DesignerCanvas;  
                Matrix matrix = cgMatrixTransform.Matrix;
                (designerCanvas).Children.OfType<DesignerItem>().ToList().ForEach(r =>
                {
                    // Example: scale 2 about (100,100) gives M11 = 2 and offset −100. Location
                    // (150,120) becomes (200,140), and a width of 40 becomes 80. Only translate
                    // and scale are allowed, so M11 is the uniform factor.
                    var p = matrix.Transform(new Point(r.ItemArrangementModel.LocationX, r.ItemArrangementModel.LocationY));
                    r.ItemArrangementModel.Width = r.ItemArrangementModel.Width * matrix.M11;
                    r.ItemArrangementModel.Height = r.ItemArrangementModel.Height * matrix.M11;
                    r.ItemArrangementModel.LocationX = p.X;
                    r.ItemArrangementModel.LocationY = p.Y;
                });

                // Back to identity so the visual transform is not applied again on top of the new
                // sizes.
                cgMatrixTransform.Matrix = new Matrix(1, 0, 0, 1, 0, 0);
            }
            // Undoes the switch-off from the single-finger ink branch of Grid_ManipulationDelta.
            dc.IsManipulationEnabled = true;
            if (vm.CourseInstance.EditingModeType == EditingModes.Erase)
            {
                return;
            }
            // Clearing the flags and sums makes the next gesture pass its thresholds again before
            // it pans or zooms.
            onlyTranslation = onlyScale = false;

            _hasSetTranslationValue = _hasSetScaleValue = _hasSetRotation = false;
            _translationX = _translationY = _scaleX = _scaleY = _rotation = 0;
        }


        #endregion

        #region 钢笔板擦选择
        /// <summary>
        /// 触摸按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Any touch on the board closes the brush and eraser popups and unchecks the
            // background button.
            POP_Brush.IsOpen = false;
            POP_Eraser.IsOpen = false;
            btn_background.IsChecked = false;
            if (vm.CourseInstance.EditingModeType == EditingModes.Erase)
            {
                return;
            }
            if (touchIds.Count == 0)
            {
                // The window starts only on the first finger. A later finger after a long pause is
                // not added to touchIds, and it never raises the count to two.
                _firstTouchTicks = DateTime.Now.Ticks;
            }
            // Example: a second finger 0.1 seconds after the first is inside the window. It is
            // added, the count becomes 2, and multi-touch turns on below.
            if (DateTime.Now.Ticks - _firstTouchTicks < 2000000L)
            {
                touchIds.Add(e.TouchDevice.Id);
                _firstTouchTicks = DateTime.Now.Ticks;
            }
            // Turns on only once per multi-touch spell. dc.SetInkVisibility(false) is called only
            // in Ink mode and undone in Grid_PreviewTouchUp.
            if (touchIds.Count > 1 && !IsMultiTouch)
            {
                IsMultiTouch = true;
                if (vm.CourseInstance.EditingModeType == EditingModes.Ink)
                {
                    dc.SetInkVisibility(false);
                }

            }
        }

        /// <summary>
        /// 触摸抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            // Ends the multi-touch state when fingers lift; any exception is logged and not
            // rethrown.
            try
            {
                if (vm.CourseInstance.EditingModeType == EditingModes.Erase)
                {
                    return;
                }

                // Checked before the id is removed. With two fingers down, the first lift sees a
                // count of 2 and keeps IsMultiTouch; the second sees 1 and turns it off.
                if (IsMultiTouch && touchIds.Count <= 1)
                {
                    if (vm.CourseInstance.EditingModeType == EditingModes.Ink)
                    {
                        dc.SetInkVisibility(true);
                    }
                    IsMultiTouch = false;
                }

                //上面是为了触控抬起返回原来的透明度    

                touchIds.Remove(e.TouchDevice.Id);
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 单选框的模式切换
        /// 选择模式切换，要锁定父控件的ManipulationDelta
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ra_Checked(object sender, RoutedEventArgs e)
        {
            // A radio button without a Tag changes nothing; the known tags set the editing mode
            // and which elements take manipulation and hit testing.
            if ((sender as RadioButton).Tag == null)
            {
                return;
            }
            string tag = (sender as RadioButton).Tag.ToString();
            switch (tag)
            {
                // Select mode stops hit testing on dc so touches pass through to the items
                // beneath. This is the only place main's manipulation is switched on.
                case "Select"://选择
                    if (vm != null)
                    {
                        vm.IOpacity = 0.0;
                        vm.CourseInstance.EditingModeType = EditingModes.None;
                        dc.IsManipulationEnabled = true;
                        dc.IsHitTestVisible = false;
                        main.IsManipulationEnabled = true;
                    }
                    break;
                // Pen mode makes dc hit-testable again and turns off manipulation on main.
                case "Pen"://画笔
                    if (vm != null)
                    {
                        vm.IOpacity = 0.01;
                        vm.CourseInstance.EditingModeType = EditingModes.Ink;
                        dc.IsManipulationEnabled = true;
                        dc.IsHitTestVisible = true;
                        main.IsManipulationEnabled = false;
                    }
                    break;
                case "Eraser"://板擦
                    SetEraser();
                    break;
                // Move mode stops hit testing on dc but leaves main's manipulation setting as it
                // was.
                case "Ra"://移动
                    if (vm != null)
                    {
                        vm.CourseInstance.EditingModeType = EditingModes.View;
                        dc.IsManipulationEnabled = true;
                        dc.IsHitTestVisible = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// 橡皮擦类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraserControl_EraserTypeChanged(object sender, RoutedPropertyChangedEventArgs<EraserType> e)
        {
            SetEraser();
        }

        /// <summary>
        /// DirtyPoint and All differ only in the EraserType code, 0 or 2. Any other eraser type
        /// leaves the current mode unchanged.
        /// </summary>
        private void SetEraser()
        {
            if (eraserControl.EraserType == EraserType.DirtyPoint)//局部
            {
                if (vm != null)
                {
                    vm.IOpacity = 0.01;
                    vm.CourseInstance.EditingModeType = EditingModes.Erase;
                    vm.CourseInstance.EraserType = 0;
                    dc.IsManipulationEnabled = false;
                    dc.IsHitTestVisible = true;
                    main.IsManipulationEnabled = false;
                }
            }
            else if (eraserControl.EraserType == EraserType.All)
            {
                if (vm != null)
                {
                    vm.IOpacity = 0.01;
                    vm.CourseInstance.EditingModeType = EditingModes.Erase;
                    vm.CourseInstance.EraserType = 2;
                    dc.IsManipulationEnabled = false;
                    dc.IsHitTestVisible = true;
                    main.IsManipulationEnabled = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Opening the brush popup stops manipulation on main until Select mode turns it back on.
        /// </summary>
        private void POP_Brush_Opened(object sender, EventArgs e)
        {
            main.IsManipulationEnabled = false;
        }







        #region 打开白板动画

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
            });
        }

        private void Storyboard_Completed_1(object sender, EventArgs e)
        {
            // Shows and activates the owner window, if there is one, when this storyboard
            // finishes.
            this.Owner?.Show();
            this.Owner?.Activate();
        }


        #endregion

        #region ContentGrid Thumb缩放 位置 旋转

        /// <summary>
        /// isMove is true between a thumb mouse-down and mouse-up in View mode; oldPoint holds the
        /// last cursor position relative to the window.
        /// </summary>
        private bool isMove;
        private Point oldPoint;

        /// <summary>
        /// Only move mode starts a mouse drag; in other modes the press is ignored.
        /// </summary>
        private void Thumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (vm.CourseInstance.EditingModeType == EditingModes.View)
            {
                isMove = true;
                oldPoint = e.GetPosition(null);
            }

        }

        private void Thumb_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (vm.CourseInstance.EditingModeType == EditingModes.View)
            {
                if (isMove)
                {
                    // The delta is measured from the previous event, and oldPoint is updated, so
                    // each move applies only the motion since the last one.
                    double deltaX = e.GetPosition(null).X - oldPoint.X;
                    double deltaY = e.GetPosition(null).Y - oldPoint.Y;
                    oldPoint = e.GetPosition(null);


                    Matrix inkMatrix1 = new Matrix(1, 0, 0, 1, 0, 0);
                    inkMatrix1.Translate(deltaX, deltaY);
                    dc.Transform(inkMatrix1);
                    ContentGridTranslateTransform(deltaX, deltaY);
                    this.InvalidateVisual();

                    oldPoint = e.GetPosition(null);
                }
            }


        }

        /// <summary>
        /// Ends the drag in move mode only.
        /// </summary>
        private void Thumb_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (vm.CourseInstance.EditingModeType == EditingModes.View)
            {
                isMove = false;
            }
        }

        /// <summary>
        /// Marked handled so the wheel zooms the board instead of reaching the scroll viewer;
        /// Sv_PreviewMouseWheel below does the same for sv.
        /// </summary>
        private void Thumb_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var pt = Mouse.GetPosition(gridContainer);
            Zoom(e.Delta, pt);
            e.Handled = true;
        }

        private void Sv_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var pt = Mouse.GetPosition(gridContainer);
            Zoom(e.Delta, pt);
            e.Handled = true;
        }

        /// <summary>
        /// A positive wheel delta zooms in by 1.1235955056179776 and zero or less zooms out by
        /// 0.89; their product is about 1, so one step in and one out roughly cancel. The zoom is
        /// centred on the cursor relative to the window, and the items and dc get the same factor
        /// and centre.
        /// </summary>
        public void Zoom(int direction, Point pt)
        {
            Matrix m = new Matrix(1, 0, 0, 1, 0, 0);
            Point pt0 = Mouse.GetPosition(null);


            if (direction > 0)
            {
                m = MatrixExtensions.ScaleAt(m, 1.1235955056179776, 1.1235955056179776, pt0);
                ContentGridScaleTransform(1.1235955056179776, 1.1235955056179776, pt0);
            }
            else
            {
                m = MatrixExtensions.ScaleAt(m, 0.89, 0.89, pt0);
                ContentGridScaleTransform(0.89, 0.89, pt0);
            }

            this.dc.Transform(m);

            this.InvalidateVisual();
        }
        #endregion
    }
}
