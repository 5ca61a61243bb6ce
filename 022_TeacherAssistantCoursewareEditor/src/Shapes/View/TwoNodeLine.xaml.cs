/*
 * Hosts a line with two draggable endpoints on a canvas. The endpoint coordinates live in the view
 * model's LineModel, relative to the hosting item's top-left corner, and the item is sized and
 * placed so its box encloses both points plus a ThumbWidth margin. An endpoint drag converts the
 * points to canvas space, moves one of them, recomputes the enclosing box, then rebases the points
 * against the new corner and redraws. Drag start and drag end snapshot the line into a
 * LineThumbMethod, which the course's undo stack replays through ThumbDragDeltaUndoRedo. Outside
 * drags, a render-size change stretches the endpoints to the new box, with extra handling when
 * LineName is "弧线" and the box is wider than tall. Save and Load move the line's look, geometry
 * and endpoints to and from a Line/LineProperty XML element.
 */
using System;
using System.Globalization;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.Line;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Shapes.View
{
    /// <summary>
    /// 连接线外关系显示组件
    /// </summary>
    public partial class TwoNodeLine : UserControl, IElementControl, IDeleteRelease
    {
        /// <summary>
        /// 视图模型
        /// </summary>
        public NodeLineViewModel Data;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TwoNodeLine()
        {
            // Data stays null here; Load uses this constructor and then assigns Data and
            // DataContext itself.
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TwoNodeLine(Canvas canvas, string shapeName)
        {
            InitializeComponent();
            Data = new NodeLineViewModel(shapeName);
            DataContext = Data;
        }

        /// <summary>
        /// 第一个点拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta_1(object sender, DragDeltaEventArgs e)
        {
            Left = 0;
            Top = 0;
            // Stored points are relative to the item's top-left, so adding the item's canvas
            // Left/Top turns them into canvas coordinates before the box is rebuilt from scratch.
            GetPointInfo();
            double l = Canvas.GetLeft(Data.Item);
            double t = Canvas.GetTop(Data.Item);
            Point1_X = Point1_X + l;
            Point2_X = Point2_X + l;
            Point1_Y = Point1_Y + t;
            Point2_Y = Point2_Y + t;
            // Only point 1 takes the drag delta; point 2 keeps its canvas position.
            Point1_X += e.HorizontalChange;
            Point1_Y += e.VerticalChange;
            double Horizontal = Math.Abs(Point1_X - Point2_X);
            double Vertical = Math.Abs(Point1_Y - Point2_Y);
            // The new box corner is the smaller coordinate on each axis. Example: item at
            // (100,50), points (5,5) and (85,45), drag (+100,+10): P1 becomes (205,65) and P2
            // (185,95), so Left=185, Top=65, Horizontal=20, Vertical=30, and after rebasing
            // P1=(20,0) and P2=(0,30).
            Left = Math.Min(Point1_X, Point2_X);
            Top = Math.Min(Point1_Y, Point2_Y);
            // SetShapeSize can also move Top up for arcs, so it must run before the points are
            // rebased against Top.
            SetShapeSize(Horizontal, Vertical);
            Point1_X = Point1_X - Left;
            Point2_X = Point2_X - Left;
            Point1_Y = Point1_Y - Top;
            Point2_Y = Point2_Y - Top;
            // The rebased points and the box corner are written to the view model before it places
            // the item and redraws.
            SetPointInfo();
            Data.SetPosition(Left, Top, Data.Item);
            Data.DrawLineType();
        }

        /// <summary>
        /// 第二个点拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta_2(object sender, DragDeltaEventArgs e)
        {
            Left = 0;
            Top = 0;
            GetPointInfo();
            double l = Canvas.GetLeft(Data.Item);
            double t = Canvas.GetTop(Data.Item);
            Point1_X = Point1_X + l;
            Point2_X = Point2_X + l;
            Point1_Y = Point1_Y + t;
            Point2_Y = Point2_Y + t;
            // Mirrors Thumb_DragDelta_1 step for step, except that only point 2 takes the delta;
            // the two handlers must be kept in step when either changes.
            Point2_X += e.HorizontalChange;
            Point2_Y += e.VerticalChange;
            double Horizontal = Math.Abs(Point1_X - Point2_X);
            double Vertical = Math.Abs(Point1_Y - Point2_Y);
            Left = Math.Min(Point1_X, Point2_X);
            Top = Math.Min(Point1_Y, Point2_Y);
            SetShapeSize(Horizontal, Vertical);
            Point1_X = Point1_X - Left;
            Point2_X = Point2_X - Left;
            Point1_Y = Point1_Y - Top;
            Point2_Y = Point2_Y - Top;
            SetPointInfo();
            Data.SetPosition(Left, Top, Data.Item);
            Data.DrawLineType();
        }

        /// <summary>
        /// 获取记录两点坐标的变量
        /// </summary>
        private void GetPointInfo()
        {
            // Each method here that edits the scratch point fields starts from this copy of the
            // model's endpoints.
            Point1_X = Data.LineModel.Point1_X;
            Point1_Y = Data.LineModel.Point1_Y;
            Point2_X = Data.LineModel.Point2_X;
            Point2_Y = Data.LineModel.Point2_Y;
        }

        /// <summary>
        /// 给连接线的数据模型里面的两点坐标赋值
        /// </summary>
        public void SetPointInfo()
        {
            // Left and Top are copied as they stand; OnRenderSizeChanged and SetPropertyChange
            // call this without recomputing them, so those calls pass on the values from the last
            // drag.
            Data.LineModel.Point1_X = Point1_X;
            Data.LineModel.Point1_Y = Point1_Y;
            Data.LineModel.Point2_X = Point2_X;
            Data.LineModel.Point2_Y = Point2_Y;
            Data.Left = Left;
            Data.Top = Top;
        }

        /// <summary>
        /// 把控件Width和Height设置为于两点坐标做加或减得到的值
        /// </summary>
        /// <param name="Horizontal"></param>
        /// <param name="Vertical"></param>
        public void SetShapeSize(double Horizontal, double Vertical)
        {
            // Horizontal and Vertical are absolute point distances, and one ThumbWidth of margin
            // is added to each dimension.
            Data.Item.Width = Horizontal + Data.ThumbWidth;
            Data.Item.Height = Vertical + Data.ThumbWidth;
            // For a wide "弧线", the height becomes (V²+H²)/(2H). Example: H=100, V=50 gives
            // (2500+10000)/100/2 = 62.5.
            if (Data.LineName == "弧线" && Horizontal > Vertical)
            {
                double anotherRadius = (Vertical * Vertical + Horizontal * Horizontal) / Horizontal / 2;
                if (Point2_X > Point1_X)
                {
                    // Height is V+ThumbWidth at this point, so mid = anotherRadius - V, for
                    // example 62.5 - 50 = 12.5. When point 2 is right of point 1, Top moves up by
                    // that much.
                    double mid = anotherRadius - Data.Item.Height + Data.ThumbWidth;
                    Top -= mid;
                }
                // The arc box then ends up anotherRadius + ThumbWidth tall, for example 62.5 +
                // ThumbWidth.
                Data.Item.Height = anotherRadius + Data.ThumbWidth;
            }
        }

        /// <summary>
        /// 设置连接线控件的Width和Height
        /// </summary>
        public void SetShapeSize()
        {
            // Recomputes only the plain bounding size from the model's points, with no arc height
            // and no change to Top. Example: points (10,40) and (60,0) give width 50+ThumbWidth
            // and height 40+ThumbWidth.
            GetPointInfo();
            if (Point1_X > Point2_X)
            {
                Data.Item.Width = Point1_X - Point2_X + Data.ThumbWidth;
            }
            else
            {
                Data.Item.Width = Point2_X - Point1_X + Data.ThumbWidth;
            }
            if (Point1_Y > Point2_Y)
            {
                Data.Item.Height = Point1_Y - Point2_Y + Data.ThumbWidth;
            }
            else
            {
                Data.Item.Height = Point2_Y - Point1_Y + Data.ThumbWidth;
            }
        }


        /// <summary>
        /// 拖拽开始时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            //正在拖动
            IsDraging = true;
            // A fresh snapshot records the pre-drag endpoints, actual size and canvas position;
            // Thumb_DragCompleted fills in the post-drag half.
            lineThumbModel = new LineThumbMethod();
            lineThumbModel.OldLineStatus.Point1_X = Data.LineModel.Point1_X;
            lineThumbModel.OldLineStatus.Point1_Y = Data.LineModel.Point1_Y;
            lineThumbModel.OldLineStatus.Point2_X = Data.LineModel.Point2_X;
            lineThumbModel.OldLineStatus.Point2_Y = Data.LineModel.Point2_Y;
            lineThumbModel.OldLineStatus.Width = Data.Item.ActualWidth;
            lineThumbModel.OldLineStatus.Height = Data.Item.ActualHeight;
            lineThumbModel.OldLineStatus.Left = Canvas.GetLeft(Data.Item);
            lineThumbModel.OldLineStatus.Top = Canvas.GetTop(Data.Item);
        }

        /// <summary>
        ///连接线拖拽结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Clearing the flag lets later size changes re-fit the endpoints again.
            IsDraging = false;
            // Nothing is recorded without a started drag or without a course to hold the undo
            // stack.
            if (lineThumbModel != null && Data.Course != null)
            {
                lineThumbModel.NewLineStatus.Point1_X = Data.LineModel.Point1_X;
                lineThumbModel.NewLineStatus.Point1_Y = Data.LineModel.Point1_Y;
                lineThumbModel.NewLineStatus.Point2_X = Data.LineModel.Point2_X;
                lineThumbModel.NewLineStatus.Point2_Y = Data.LineModel.Point2_Y;
                lineThumbModel.NewLineStatus.Width = Data.Item.ActualWidth;
                lineThumbModel.NewLineStatus.Height = Data.Item.ActualHeight;
                lineThumbModel.NewLineStatus.Left = Canvas.GetLeft(Data.Item);
                lineThumbModel.NewLineStatus.Top = Canvas.GetTop(Data.Item);
                //记录拖动操作撤销重做信息，并插入撤销栈中
                lineThumbModel.ChangeLineStatus = ThumbDragDeltaUndoRedo;
                // The pushed LineThumbMethod carries both snapshots and the callback that applies
                // one of them.
                Data.Course.UndoRedo.PushActionUndoActionList(lineThumbModel);
                // Clearing the snapshot means a completion event without a new start records
                // nothing.
                lineThumbModel = null;
            }
        }

        /// <summary>
        /// Undo/redo callback that applies a stored LineStatus directly: size, canvas position and
        /// model endpoints, then a redraw. IsDraging is raised during the writes so that any
        /// OnRenderSizeChanged run in that span returns early instead of re-fitting the points.
        /// </summary>
        public void ThumbDragDeltaUndoRedo(LineStatus lineStatus)
        {
            IsDraging = true;
            Data.Item.Width = lineStatus.Width;
            Data.Item.Height = lineStatus.Height;
            Canvas.SetLeft(Data.Item, lineStatus.Left);
            Canvas.SetTop(Data.Item, lineStatus.Top);
            Data.LineModel.Point1_X = lineStatus.Point1_X;
            Data.LineModel.Point1_Y = lineStatus.Point1_Y;
            Data.LineModel.Point2_X = lineStatus.Point2_X;
            Data.LineModel.Point2_Y = lineStatus.Point2_Y;
            Data.DrawLineType();
            IsDraging = false;
        }

        /// <summary>
        /// 属性改变时更改连接线节点坐标
        /// </summary>
        /// <param name="sizeInfo"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // During a thumb drag or an undo replay, size changes come from that code and must not
            // re-fit the endpoints.
            if (IsDraging)
            {
                return;
            }
            // The flag is a one-shot skip: it is cleared here, so only the next size change is
            // ignored.
            if (IsPropertyChange)
            {
                IsPropertyChange = false;
                return;
            }
            GetPointInfo();
            // The endpoint further right is moved to the new right edge (width minus ThumbWidth),
            // and the other keeps its X; on a tie point 2 moves. Example: X values 0 and 80 with a
            // new width of 120+ThumbWidth give point 2 an X of 120.
            if (Point1_X > Point2_X)
            {
                Point1_X = sizeInfo.NewSize.Width - Data.ThumbWidth;
            }
            else
            {
                Point2_X = sizeInfo.NewSize.Width - Data.ThumbWidth;
            }
            // Same rule vertically: the lower endpoint, or point 2 on a tie, goes to the new
            // bottom edge.
            if (Point1_Y > Point2_Y)
            {
                Point1_Y = sizeInfo.NewSize.Height - Data.ThumbWidth;
            }
            else
            {
                Point2_Y = sizeInfo.NewSize.Height - Data.ThumbWidth;
            }

            // Inverts the arc height formula using the item's Width and Height: a =
            // sqrt(|w(2h-w)|). Example: w=100, h=62.5 gives sqrt(100·25) = 50, the vertical offset
            // used in the SetShapeSize example.
            if (Data.LineName == "弧线" && Data.Item.Width > Data.Item.Height)
            {
                double w = Data.Item.Width - Data.ThumbWidth;
                double h = Data.Item.Height - Data.ThumbWidth;
                double a = Math.Sqrt(Math.Abs(w * (2 * h - w)));
                // When point 1 is left of point 2, the lower endpoint keeps its Y and the other is
                // placed a above it; otherwise the endpoint with the larger Y is set to a.
                if (Point1_X < Point2_X)
                {
                    if (Point1_Y > Point2_Y)
                    {
                        Point2_Y = Point1_Y - a;
                    }
                    else
                    {
                        Point1_Y = Point2_Y - a;
                    }
                }
                else
                {
                    if (Point1_Y > Point2_Y)
                    {
                        Point1_Y = a;
                    }
                    else
                    {
                        Point2_Y = a;
                    }
                }
            }

            // The re-fitted points go back to the model, together with the unchanged Left and Top.
            SetPointInfo();
            Data.DrawLineType();
        }

        /// <summary>
        /// 时序关系对应连接线在更改座标大小的时候因为方向不变只改变大小导致箭头位置不会改变问题
        /// </summary>
        public void SetPropertyChange()
        {
            GetPointInfo();
            // Nudging point 2 by one unit forces DrawLineType to rebuild the geometry even though
            // the direction is unchanged.
            Point2_X++;
            SetPointInfo();
            Data.DrawLineType();
            // With auto-size turned off, the arrangement location is taken from the redrawn
            // geometry's bounds: X is Left minus Width, and Y is Bottom minus Top, which equals
            // the bounds' height.
            Data.Item.IsAutoSizeChange = false;
            Data.Item.ItemArrangementModel.LocationX = Data.LineModel.LineGraph.Bounds.Left - Data.LineModel.LineGraph.Bounds.Width;
            Data.Item.ItemArrangementModel.LocationY = Data.LineModel.LineGraph.Bounds.Bottom - Data.LineModel.LineGraph.Bounds.Top;
            // Math.Round uses banker's rounding by default, so 80.6 becomes 81 but 80.5 becomes
            // 80.
            Data.Item.Width = Math.Round(Data.LineModel.LineGraph.Bounds.Width, 0);
            Data.Item.Height = Math.Round(Data.LineModel.LineGraph.Bounds.Height, 0);
        }

        /// <summary>
        /// 拖动组件位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves the whole item; the endpoints are relative to it, so the model's points stay
            // unchanged.
            Data.Item.SetControlLocation(Data.Item, e);
        }

        /// <summary>
        /// 移动组件位置开始时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetLocation_Started(object sender, DragStartedEventArgs e)
        {
            System.Windows.Media.VisualTreeHelper.GetParent(Data.Item);
        }

        /// <summary>
        /// 移动组件位置完成时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetLocation_Completed(object sender, DragCompletedEventArgs e)
        {
            // parentCanvas is null when the item's visual parent is not a DesignerCanvas, and it
            // is passed on as is.
            DesignerCanvas parentCanvas = VisualTreeHelper.GetParent(Data.Item) as DesignerCanvas;

            // The group scale list is refreshed only for items that belong to a group root.
            if (Data.Item.RootItem != null)
            {
                GroupService.RefreashGroupScaleList(Data.Item.RootItem, parentCanvas);
            }
        }

        /// <summary>
        /// 保存为xml
        /// </summary>
        /// <param name="rawitem">输入Xelement</param>
        /// <returns></returns>
        public XElement Save(XElement rawitem)
        {
            // Output shape: a Line element holding one LineProperty element with one child per
            // property.
            var line = new XElement("Line");
            var lineProperty = new XElement("LineProperty");
            // With no dash array, saving stores the default {2, 0} in the model itself, not only
            // in the XML.
            if (Data.LineModel.LineStrokeDashArray == null)
            {
                Data.LineModel.LineStrokeDashArray = new DoubleCollection();
                Data.LineModel.LineStrokeDashArray.Add(2);
                Data.LineModel.LineStrokeDashArray.Add(0);
            }

            // The dash array is kept as a XAML markup string, which ParseDashArray reads back.
            string linestrokedasharray = XamlWriter.Save(Data.LineModel.LineStrokeDashArray);

            // Non-string values are written through LINQ to XML's string conversion; Load reads
            // them back with BrushConverter, Geometry.Parse and invariant-culture double.Parse.
            lineProperty.Add(new XElement("LineName", Data.LineName));
            lineProperty.Add(new XElement("LineStroke", Data.LineModel.LineStroke));
            lineProperty.Add(new XElement("LineGraph", Data.LineModel.LineGraph));
            lineProperty.Add(new XElement("LineOpacity", Data.LineModel.LineOpacity));
            lineProperty.Add(new XElement("Point1_X", Data.LineModel.Point1_X));
            lineProperty.Add(new XElement("Point1_Y", Data.LineModel.Point1_Y));
            lineProperty.Add(new XElement("Point2_X", Data.LineModel.Point2_X));
            lineProperty.Add(new XElement("Point2_Y", Data.LineModel.Point2_Y));
            lineProperty.Add(new XElement("LineStrokeDashCap", Data.LineModel.LineStrokeDashCap));
            lineProperty.Add(new XElement("LineStrokeDashArray", linestrokedasharray));
            lineProperty.Add(new XElement("LineStrokeThickness", Data.LineModel.LineStrokeThickness));
            // The "0"/"1" flags tell Load which optional arrow elements exist.
            string hasArrowOne = "0";
            string hasArrowTwo = "0";
            if (Data.LineModel.LineGraph_Arrow_1 != null)
            {
                lineProperty.Add(new XElement("LineGraph_Arrow_1", Data.LineModel.LineGraph_Arrow_1));
                hasArrowOne = "1";
            }
            if (Data.LineModel.LineGraph_Arrow_2 != null)
            {
                lineProperty.Add(new XElement("LineGraph_Arrow_2", Data.LineModel.LineGraph_Arrow_2));
                hasArrowTwo = "1";
            }
            lineProperty.Add(new XElement("HasArrowOne", hasArrowOne));
            lineProperty.Add(new XElement("HasArrowTwo", hasArrowTwo));
            line.Add(lineProperty);
            return line;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isEdited"></param>
        /// <returns></returns>
        public IElementControl Load(XElement item, bool isEdited = false)
        {
            // Expects the LineProperty element written by Save to be the first child node of the
            // element passed in.
            var lineProperty = item.FirstNode as XElement;
            // Builds a new control rather than filling this one, so Load works as a factory and
            // this instance is untouched.
            var line = new TwoNodeLine();
            //线段名称
            string linename = lineProperty.Element("LineName").Value;
            line.Data = new NodeLineViewModel(linename);
            //划线颜色
            BrushConverter brushConverter = new BrushConverter();
            line.Data.LineModel.LineStroke = (Brush)brushConverter.ConvertFromString((string)lineProperty.Element("LineStroke"));
            //几何实体
            line.Data.LineModel.LineGraph = Geometry.Parse((string)lineProperty.Element("LineGraph"));
            //透明度
            line.Data.LineModel.LineOpacity = double.Parse((string)lineProperty.Element("LineOpacity"), CultureInfo.InvariantCulture);
            string hasArrowOne = (string)lineProperty.Element("HasArrowOne");
            string hasArrowTwo = (string)lineProperty.Element("HasArrowTwo");
            // An arrow is parsed only when its flag is exactly "1"; a missing flag casts to null,
            // and that arrow stays unset.
            if (hasArrowOne == "1")
            {
                line.Data.LineModel.LineGraph_Arrow_1 = Geometry.Parse((string)lineProperty.Element("LineGraph_Arrow_1"));
            }
            if (hasArrowTwo == "1")
            {
                line.Data.LineModel.LineGraph_Arrow_2 = Geometry.Parse((string)lineProperty.Element("LineGraph_Arrow_2"));
            }
            // A missing numeric element casts to null, and double.Parse then throws; LineName and
            // LineStrokeDashArray are read with .Value, which throws when the element is absent.
            line.Data.LineModel.Point1_X = double.Parse((string)lineProperty.Element("Point1_X"), CultureInfo.InvariantCulture);
            line.Data.LineModel.Point1_Y = double.Parse((string)lineProperty.Element("Point1_Y"), CultureInfo.InvariantCulture);
            line.Data.LineModel.Point2_X = double.Parse((string)lineProperty.Element("Point2_X"), CultureInfo.InvariantCulture);
            line.Data.LineModel.Point2_Y = double.Parse((string)lineProperty.Element("Point2_Y"), CultureInfo.InvariantCulture);
            // The dash cap is optional and defaults to Flat; Enum.Parse here is case-sensitive and
            // throws on an unknown name.
            if (lineProperty.Element("LineStrokeDashCap") != null)
            {
                line.Data.LineModel.LineStrokeDashCap = (PenLineCap)Enum.Parse(typeof(PenLineCap), (string)lineProperty.Element("LineStrokeDashCap"));
            }
            else
            {
                line.Data.LineModel.LineStrokeDashCap = PenLineCap.Flat;
            }
            line.Data.LineModel.LineStrokeDashArray = ParseDashArray(lineProperty.Element("LineStrokeDashArray").Value);
            line.Data.LineModel.LineStrokeThickness = double.Parse((string)lineProperty.Element("LineStrokeThickness"), CultureInfo.InvariantCulture);
            // DataContext is assigned only after the model is fully filled in.
            line.DataContext = line.Data;

            return line;
        }

        /// <summary>
        /// 读取由XamlWriter保存的DoubleCollection
        /// </summary>
        private static DoubleCollection ParseDashArray(string xaml)
        {
            XElement root;
            using (XmlReader reader = XmlReader.Create(new StringReader(xaml)))
            {
                root = XElement.Load(reader);
            }
            // Only the local name is checked, so any namespace is accepted; any other root throws
            // a FormatException carrying that name.
            if (root.Name.LocalName != "DoubleCollection")
            {
                throw new FormatException(root.Name.LocalName);
            }
            var result = new DoubleCollection();
            // Child-element form: each child's text is one number, parsed with the invariant
            // culture.
            if (root.HasElements)
            {
                foreach (XElement child in root.Elements())
                {
                    result.Add(double.Parse(child.Value, CultureInfo.InvariantCulture));
                }
                return result;
            }
            // Empty or whitespace text yields an empty collection instead of a parse error.
            if (string.IsNullOrWhiteSpace(root.Value))
            {
                return result;
            }
            // Text form: for example, a root whose text is "2 0" yields the collection [2, 0].
            return DoubleCollection.Parse(root.Value);
        }

        #region 成员变量
        /// <summary>
        /// Scratch endpoint fields: they hold canvas coordinates partway through a drag handler and
        /// item-relative ones once it has rebased them.
        /// </summary>
        public double Point1_X;

        public double Point1_Y;

        public double Point2_X;

        public double Point2_Y;

        /// <summary>
        /// Holds the undo snapshot between drag start and drag completion, and is null otherwise.
        /// </summary>
        private LineThumbMethod lineThumbModel;

        /// <summary>
        /// Left and Top are the item's canvas corner as computed by the last endpoint drag, with
        /// Top possibly lowered by the arc adjustment in SetShapeSize.
        /// </summary>
        public double Left;

        public double Top;
        #endregion

        /// <summary>
        /// 是否正在拖动
        /// </summary>
        public bool IsDraging;

        #region 以下解决属性变化时与拖动冲突问题
        /// <summary>
        /// 线段拖动中，解决问题：连接线节点拖动结束之后更改线属性大小会导致问题
        /// </summary>
        public bool IsPropertyChange;
        #endregion

        /// <summary>
        /// 清空内存
        /// </summary>
        public void ReleaseObject()
        {
            // After this, Data is null, and the drag and size handlers dereference Data, so it
            // should be called only once the control receives no more events.
            DataContext = null;
            if (Data != null)
            {
                Data.Course = null;
                Data = null;
            }
        }
    }
}
