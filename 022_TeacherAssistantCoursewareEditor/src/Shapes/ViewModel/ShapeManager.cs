/*
 * Creates shapes and two-point lines on a DesignerCanvas, either at a single clicked point or by
 * dragging. Drag creation is a three-step protocol driven through canvas callbacks.
 * CreateShapeByMouseMove registers GetPosition. GetPosition creates the item at the drag origin
 * and registers DrawLine or DrawShape together with DrawComplete. DrawComplete applies a default
 * size when the pointer barely moved, then clears every callback and the shared fields.
 * ShapeCanvas, ShapeName, Item, Line, MouseDownPosition and IsCreatDefaultShape carry state
 * between these calls, so only one drag can be in progress per instance. PostShapeItem reports
 * each new item as soon as it is created.
 */
using System;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.View;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel
{
    public class ShapeManager
    {
        /// <summary>
        /// This is set by CreateShapeByMouseMove and cleared by DrawComplete, and GetPosition does
        /// nothing while it is null.
        /// </summary>
        private DesignerCanvas ShapeCanvas;
        private TwoNodeLine Line;
        private string ShapeName;
        private DesignerItem Item;
        private Point MouseDownPosition;//鼠标按下时的位置
        /// <summary>
        /// GetPosition resets this to true, and a drag move of more than √5 units sets it to false.
        /// It then stays false for the rest of that drag.
        /// </summary>
        private bool IsCreatDefaultShape = true;//是否自动生成默认大小
        private Courseware Course;

        /// <summary>
        /// The courseware's CoursewareID is stamped as CourseID on every shape or line model this
        /// manager creates.
        /// </summary>
        public ShapeManager(Courseware course)
        {
            Course = course;
        }

        #region 点击创建

        /// <summary>
        /// Creates a shape at a click position with a preset size, then makes it the only
        /// selection. Only an empty name returns early.
        /// </summary>
        public void CreateShape(string shapeName, Point position, DesignerCanvas canvas)
        {
            if (string.Empty == shapeName) return;
            if (null == canvas) return;

            TwoNodeLine line;
            CommonShape shape;
            // These six names are the line types handled by NodeLineViewModel; any other name is
            // treated as a common shape.
            if (shapeName == "直线" || shapeName == "单箭头" || shapeName == "双箭头" || shapeName == "贝塞尔单箭头" || shapeName == "贝塞尔双箭头" || shapeName == "弧线")
            {
                line = new TwoNodeLine(canvas, shapeName);
                canvas.designerItemType = DesignerItemType.Line;
                this.Item = canvas.CreateDesignerItem(line);
                (line.DataContext as NodeLineViewModel).Item = this.Item;
                (line.DataContext as NodeLineViewModel).Course = Course;
                (line.DataContext as NodeLineViewModel).LineModel.CourseID = Course.CoursewareID.ToString();
                (line.DataContext as NodeLineViewModel).LineModel.IsPushStack = canvas.DisplayMode == DisplayMode.Edit;
                line.SetShapeSize();

                Canvas.SetLeft(this.Item, position.X);
                Canvas.SetTop(this.Item, position.Y);
                // Lines never show the resize decorator or drag decorator; the line manages its
                // own endpoints.
                Item.ShowDecorator = false;
                Item.HideDecoratorAlways = true;
                Item.ShowDragDecorator = false;
            }
            else
            {
                shape = new CommonShape();
                canvas.designerItemType = DesignerItemType.CommonShape;
                this.Item = canvas.CreateDesignerItem(shape);
                (shape.DataContext as CommonShapeViewModel).Item = this.Item;
                (shape.DataContext as CommonShapeViewModel).CreateNormalPath(shapeName);
                (shape.DataContext as CommonShapeViewModel).ShapeModel.CourseID = Course.CoursewareID.ToString();
                (shape.DataContext as CommonShapeViewModel).ShapeModel.IsPushStack = canvas.DisplayMode == DisplayMode.Edit;
                // Common shapes start at 100×100. Fixed-ratio shapes then get height 86.6 or 95,
                // the four names below get height 60, and any other name keeps 100×100.
                this.Item.Height = 100;
                this.Item.Width = 100;

                Canvas.SetLeft(this.Item, position.X);
                Canvas.SetTop(this.Item, position.Y);

                if (shapeName == "正方形" || shapeName == "圆形" || shapeName == "等腰直角三角形" || shapeName == "正三角形" || shapeName == "正五边形" || shapeName == "正六边形"
                                || shapeName == "五角星形")
                {
                    // IsFixScale is set only for the seven fixed-ratio names.
                    this.Item.IsFixScale = true;
                    switch (shapeName)
                    {
                        case "正三角形":
                        case "正六边形":
                            Item.Height = 86.6;
                            break;

                        case "正五边形":
                        case "五角星形":
                            Item.Height = 95;
                            break;
                    }
                }
                else if (shapeName == "矩形" || shapeName == "圆角矩形" || shapeName == "椭圆" || shapeName == "直角三角形")
                {
                    Item.Height = 60;
                }
            }
            // The origin is recorded as the item's top-left corner, and the same value is passed
            // to Canvas.SetLeft and Canvas.SetTop.
            this.Item.OriginalPoint = new Point(position.X, position.Y);
            canvas.SelectionService.ClearSelection();
            canvas.SelectionService.SelectItem(this.Item);
            // Subscribers are notified after the item is sized, positioned and selected.
            if (PostShapeItem != null)
            {
                PostShapeItem(this.Item);
            }
        }

        #endregion

        #region 拖动创建

        /// <summary>
        /// Arms drag creation. Nothing is created here; the shape name and canvas are kept until
        /// the canvas calls GetPosition.
        /// </summary>
        public void CreateShapeByMouseMove(string shapeName, DesignerCanvas canvas)
        {
            canvas.Focus();
            ShapeCanvas = canvas;
            ShapeName = shapeName;
            canvas.GetDrawPosition = new DesignerCanvas.DrawLine(GetPosition);
            canvas.SetCursorStyle();
        }

        /// <summary>
        /// Redraws the line for each drag position. The item is placed at the top-left of the box
        /// spanned by the origin and the pointer, and the endpoints are stored relative to that
        /// corner.
        /// </summary>
        public void DrawLine(Point position)
        {
            if (null == Line || null == Item) return;

            // The squared distance is compared with 5. A move of (2,1) gives 5 and still counts as
            // a click, while (2,2) gives 8 and ends default sizing.
            if ((position.X - MouseDownPosition.X) * (position.X - MouseDownPosition.X) + (position.Y - MouseDownPosition.Y) * (position.Y - MouseDownPosition.Y) > 5)
            {
                IsCreatDefaultShape = false;
            }
            Line.IsDraging = true;
            Line.Point1_X = MouseDownPosition.X;
            Line.Point1_Y = MouseDownPosition.Y;
            Line.Point2_X = position.X;
            Line.Point2_Y = position.Y;

            double width = Math.Abs(position.X - MouseDownPosition.X);
            double height = Math.Abs(position.Y - MouseDownPosition.Y);
            // For origin (50,80) and pointer (10,20): Left is 10 and Top is 20, the size is 40×60,
            // and the relative endpoints become (40,60) and (0,0).
            Line.Left = Math.Min(Line.Point1_X, Line.Point2_X);
            Line.Top = Math.Min(Line.Point1_Y, Line.Point2_Y);

            // SetShapeSize runs while the points are still absolute; they are made relative only
            // afterwards, before SetPointInfo.
            Line.SetShapeSize(width, height);
            Line.Point1_X -= Line.Left;
            Line.Point2_X -= Line.Left;
            Line.Point1_Y -= Line.Top;
            Line.Point2_Y -= Line.Top;
            Line.SetPointInfo();
            Canvas.SetLeft(Item, Line.Left);
            Canvas.SetTop(Item, Line.Top);
            Item.OriginalPoint = new Point(Line.Left, Line.Top);
            (Line.DataContext as NodeLineViewModel).DrawLineType();
        }

        /// <summary>
        /// Runs at the start of a drag. It creates the item at the given point, keeps that point as
        /// the drag origin, and registers the per-move and completion callbacks for the chosen
        /// type.
        /// </summary>
        public void GetPosition(Point position)
        {
            if (null == ShapeCanvas) return;
            MouseDownPosition = position;
            IsCreatDefaultShape = true;

            TwoNodeLine line;
            CommonShape shape;
            if (ShapeName == "直线" || ShapeName == "单箭头" || ShapeName == "双箭头" || ShapeName == "贝塞尔单箭头" || ShapeName == "贝塞尔双箭头" || ShapeName == "弧线")
            {
                // Lines are updated by DrawLine and common shapes by DrawShape; both are installed
                // on the same canvas slot.
                ShapeCanvas.DrawLineMethod = new DesignerCanvas.DrawLine(DrawLine);
                line = new TwoNodeLine(ShapeCanvas, ShapeName);
                ShapeCanvas.designerItemType = DesignerItemType.Line;
                this.Item = ShapeCanvas.CreateDesignerItem(line);
                (line.DataContext as NodeLineViewModel).Item = this.Item;
                (line.DataContext as NodeLineViewModel).Course = Course;
                (line.DataContext as NodeLineViewModel).DrawLineType();
                (line.DataContext as NodeLineViewModel).LineModel.CourseID = Course.CoursewareID.ToString();
                (line.DataContext as NodeLineViewModel).LineModel.IsPushStack = ShapeCanvas.DisplayMode == DisplayMode.Edit;
                line.SetShapeSize();

                Canvas.SetLeft(this.Item, position.X);
                Canvas.SetTop(this.Item, position.Y);

                Line = line;
                Item.ShowDecorator = false;
                Item.HideDecoratorAlways = true;
                Item.ShowDragDecorator = false;
            }
            else
            {
                ShapeCanvas.DrawLineMethod = new DesignerCanvas.DrawLine(DrawShape);
                shape = new CommonShape();
                ShapeCanvas.designerItemType = DesignerItemType.CommonShape;
                this.Item = ShapeCanvas.CreateDesignerItem(shape);
                (shape.DataContext as CommonShapeViewModel).Item = this.Item;
                (shape.DataContext as CommonShapeViewModel).CreateNormalPath(ShapeName);
                (shape.DataContext as CommonShapeViewModel).ShapeModel.CourseID = Course.CoursewareID.ToString();
                (shape.DataContext as CommonShapeViewModel).ShapeModel.IsPushStack = ShapeCanvas.DisplayMode == DisplayMode.Edit;
                Canvas.SetLeft(this.Item, position.X);
                Canvas.SetTop(this.Item, position.Y);
                // Common shapes start at 0×0 and grow with the drag; DrawComplete gives them a
                // size if the pointer hardly moves.
                this.Item.Width = 0;
                this.Item.Height = 0;
            }
            ShapeCanvas.DrawCompleteLineMethod = new DesignerCanvas.DrawCompleteLine(DrawComplete);
            // In the drag path subscribers get the item at its starting size, before any move has
            // resized it.
            if (PostShapeItem != null)
            {
                PostShapeItem(this.Item);
            }
        }

        /// <summary>
        /// Resizes the shape so that it spans the origin and the pointer; the free shapes take the
        /// exact drag box.
        /// </summary>
        public void DrawShape(Point position)
        {
            if (null == this.Item) return;
            if ((position.X - MouseDownPosition.X) * (position.X - MouseDownPosition.X) + (position.Y - MouseDownPosition.Y) * (position.Y - MouseDownPosition.Y) > 5)
            {
                IsCreatDefaultShape = false;
            }
            double left;
            double top;
            left = Math.Min(position.X, MouseDownPosition.X);
            top = Math.Min(position.Y, MouseDownPosition.Y);

            Item.Width = Math.Abs(position.X - MouseDownPosition.X);
            Item.Height = Math.Abs(position.Y - MouseDownPosition.Y);

            //由鼠标按下时的点决定Left位置
            if (ShapeName == "正方形" || ShapeName == "圆形" || ShapeName == "等腰直角三角形" || ShapeName == "正三角形" || ShapeName == "正五边形" || ShapeName == "正六边形"
                || ShapeName == "五角星形")
            {
                // The drag width is kept so that the left edge can be corrected after the width is
                // derived from the height.
                double originalWidth = Item.Width;
                Item.IsFixScale = true;
                switch (ShapeName)
                {
                    case "正三角形":
                    case "正六边形":
                        // These ratios match the click defaults: height 86.6 gives width 100, and
                        // height 60 gives width 69.28.
                        Item.Width = Item.Height / 0.8660254038;
                        break;

                    case "正五边形":
                    case "五角星形":
                        Item.Width = Item.Height / 0.9510565163;
                        break;

                    default:
                        Item.Width = Item.Height;
                        break;
                }

                // When dragging leftwards the right edge stays at the origin. For origin (200,100)
                // and pointer (100,160) as a square: left 100, width 100 narrowed to 60, so left
                // becomes 140 and the right edge stays at 200.
                if (MouseDownPosition.X > position.X)
                {
                    left = left + originalWidth - Item.Width;
                }
            }

            Canvas.SetLeft(Item, left);
            Canvas.SetTop(Item, top);
            Item.OriginalPoint = new Point(left, top);
        }

        /// <summary>
        /// Ends a drag. A near-stationary press gets the same default sizes as a click, then every
        /// callback and field is reset so that stray calls to DrawLine, DrawShape or GetPosition
        /// return early.
        /// </summary>
        public void DrawComplete(DesignerCanvas canvas)
        {
            if (IsCreatDefaultShape)
            {
                if (ShapeName == "直线" || ShapeName == "单箭头" || ShapeName == "双箭头" || ShapeName == "贝塞尔单箭头" || ShapeName == "贝塞尔双箭头" || ShapeName == "弧线")
                {
                    // The default line runs from its first point to (100,100). The single and
                    // double arrow use (100,0), which keeps them horizontal as GetShapeType does.
                    Line.Data.LineModel.Point2_X = 100;
                    if (ShapeName == "直线" || ShapeName == "贝塞尔单箭头" || ShapeName == "贝塞尔双箭头" || ShapeName == "弧线")
                    {
                        Line.Data.LineModel.Point2_Y = 100;
                    }
                    else
                    {
                        Line.Data.LineModel.Point2_Y = 0;
                    }
                    // The geometry is redrawn before SetShapeSize so that the new endpoints are
                    // drawn.
                    Line.Data.DrawLineType();

                    Line.SetShapeSize();
                }
                else
                {
                    Item.Height = 100;
                    Item.Width = 100;
                    if (ShapeName == "正方形" || ShapeName == "圆形" || ShapeName == "等腰直角三角形" || ShapeName == "正三角形" || ShapeName == "正五边形" || ShapeName == "正六边形"
                                || ShapeName == "五角星形")
                    {
                        Item.IsFixScale = true;
                        switch (ShapeName)
                        {
                            case "正三角形":
                            case "正六边形":
                                Item.Height = 86.6;
                                break;

                            case "正五边形":
                            case "五角星形":
                                Item.Height = 95;
                                break;
                        }
                    }
                    else if (ShapeName == "矩形" || ShapeName == "圆角矩形" || ShapeName == "椭圆" || ShapeName == "直角三角形")
                    {
                        Item.Height = 60;
                    }
                }
            }

            // Only line drags have set Line, so common shapes skip this.
            if (null != Line)
            {
                Line.IsDraging = false;
            }
            // The callbacks are cleared on the canvas that was passed in, and then the stored
            // canvas reference is dropped.
            canvas.GetDrawPosition = null;
            canvas.DrawLineMethod = null;
            canvas.DrawCompleteLineMethod = null;
            ShapeCanvas = null;
            ShapeName = string.Empty;
            Item = null;
            Line = null;
            canvas.SetDefaultCursorStyle();
        }

        #endregion

        #region 委托

        /// <summary>
        /// Signature of the notification that receives each newly created item.
        /// </summary>
        public delegate void ShapeItem(DesignerItem item);

        /// <summary>
        /// 获取已生成的图形
        /// </summary>
        public ShapeItem PostShapeItem;

        #endregion
    }
}
