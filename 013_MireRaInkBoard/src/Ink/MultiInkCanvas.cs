using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using MireRa.Ink.Pen;

namespace MireRa.Ink
{
    /// <summary>
    /// 白板的墨迹层：一张 InkCanvas，按页（页的 Guid）保存笔迹；画板平移、缩放时变换笔迹本身
    /// </summary>
    public class MultiInkCanvas : Grid
    {
        public static readonly DependencyProperty FillColorProperty =
            DependencyProperty.Register(nameof(FillColor), typeof(Color), typeof(MultiInkCanvas), new PropertyMetadata(Colors.Black, OnPenChanged));

        public static readonly DependencyProperty DrawingThicknessProperty =
            DependencyProperty.Register(nameof(DrawingThickness), typeof(double), typeof(MultiInkCanvas), new PropertyMetadata(4d, OnPenChanged));

        public static readonly DependencyProperty EditingModeTypeProperty =
            DependencyProperty.Register(nameof(EditingModeType), typeof(int), typeof(MultiInkCanvas), new PropertyMetadata(EditingModes.None, OnModeChanged));

        /// <summary>
        /// 0 局部擦除，2 整笔擦除
        /// </summary>
        public static readonly DependencyProperty EraserTypeProperty =
            DependencyProperty.Register(nameof(EraserType), typeof(int), typeof(MultiInkCanvas), new PropertyMetadata(0, OnModeChanged));

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public double DrawingThickness
        {
            get { return (double)GetValue(DrawingThicknessProperty); }
            set { SetValue(DrawingThicknessProperty, value); }
        }

        /// <summary>
        /// <see cref="EditingModes"/> 之一
        /// </summary>
        public int EditingModeType
        {
            get { return (int)GetValue(EditingModeTypeProperty); }
            set { SetValue(EditingModeTypeProperty, value); }
        }

        public int EraserType
        {
            get { return (int)GetValue(EraserTypeProperty); }
            set { SetValue(EraserTypeProperty, value); }
        }

        private readonly InkCanvas ink = new InkCanvas { Background = Brushes.Transparent };

        private readonly Dictionary<string, StrokeCollection> boards = new Dictionary<string, StrokeCollection>();

        /// <summary>
        /// 同时书写的触点数。InkCanvas 一次只收一个设备的墨迹，即 1
        /// </summary>
        private int inkNum = 1;

        /// <summary>
        /// 外层变换累计的缩放；新笔迹的粗细除以它，屏幕上看到的粗细不随缩放变
        /// </summary>
        private double zoom = 1;

        private bool inkVisible = true;

        public MultiInkCanvas()
        {
            Children.Add(ink);
            ink.StrokeCollected += Ink_StrokeCollected;
            UpdateDrawingAttributes();
            UpdateEditingMode();
        }

        /// <summary>
        /// 当前页的笔迹
        /// </summary>
        public StrokeCollection CurrentStrokes => ink.Strokes;

        public void SetInkNum(int num)
        {
            inkNum = num;
        }

        public void SetClipToBounds(bool clip)
        {
            ClipToBounds = clip;
            ink.ClipToBounds = clip;
        }

        /// <summary>
        /// 存下上一页的笔迹，换上当前页的笔迹（没有时为空白页）。lastGuid 为空表示没有要存的页
        /// </summary>
        public void ChangeBoard(string lastGuid, string currentGuid)
        {
            if (!string.IsNullOrEmpty(lastGuid))
            {
                boards[lastGuid] = ink.Strokes;
            }
            if (!boards.TryGetValue(currentGuid, out StrokeCollection strokes))
            {
                strokes = new StrokeCollection();
                boards[currentGuid] = strokes;
            }
            ink.Strokes = strokes;
        }

        public void AddStrokes(StrokeCollection strokes)
        {
            ink.Strokes.Add(strokes);
        }

        public void Clear()
        {
            ink.Strokes.Clear();
        }

        /// <summary>
        /// 把变换作用到当前页的全部笔迹上，笔迹粗细随之缩放
        /// </summary>
        public void Transform(Matrix matrix)
        {
            ink.Strokes.Transform(matrix, true);
        }

        /// <summary>
        /// 外层又缩放了 scale 倍
        /// </summary>
        public void Zoom(double scale)
        {
            zoom *= scale;
            UpdateDrawingAttributes();
        }

        /// <summary>
        /// false：多指移动画板时不再书写，其间收到的笔迹丢弃；true：恢复当前模式
        /// </summary>
        public void SetInkVisibility(bool visible)
        {
            inkVisible = visible;
            UpdateEditingMode();
        }

        /// <summary>
        /// 显示或隐藏整个墨迹层
        /// </summary>
        public void SetVisibility(bool visible)
        {
            Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Ink_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            if (!inkVisible)
            {
                ink.Strokes.Remove(e.Stroke);
            }
        }

        private static void OnPenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MultiInkCanvas).UpdateDrawingAttributes();
        }

        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MultiInkCanvas).UpdateEditingMode();
        }

        private void UpdateDrawingAttributes()
        {
            double size = DrawingThickness / zoom;
            ink.DefaultDrawingAttributes = new DrawingAttributes
            {
                Color = FillColor,
                Width = size,
                Height = size,
                FitToCurve = true
            };
        }

        private void UpdateEditingMode()
        {
            if (!inkVisible)
            {
                ink.EditingMode = InkCanvasEditingMode.None;
                return;
            }
            switch (EditingModeType)
            {
                case EditingModes.Ink:
                    ink.EditingMode = InkCanvasEditingMode.Ink;
                    break;
                case EditingModes.Erase:
                    ink.EditingMode = EraserType == 2 ? InkCanvasEditingMode.EraseByStroke : InkCanvasEditingMode.EraseByPoint;
                    break;
                default:
                    ink.EditingMode = InkCanvasEditingMode.None;
                    break;
            }
        }
    }
}
