/*
 * Moves the current selection of designer items when the thumb is dragged, and hides the item's
 * decorator from drag start to drag completion. Each delta marks the dragged item as changed. If
 * that item is selected, every selected item moves and the canvas measure is invalidated. A
 * rotated item has the delta turned by its angle, and top-level selected items get it without
 * bounds checks. Otherwise MoveItemMethod shifts the whole selection by one shared delta that is
 * kept inside the canvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;

namespace TeacherAssistant.CoursewareEditor.Core.Controls
{
    /// <summary>
    /// 自定义控件 用于移动的游标
    /// </summary>
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MoveThumb()
        {
            this.DragStarted += this.MoveThumb_DragStarted;

            this.DragDelta += this.MoveThumb_DragDelta;

            this.DragCompleted += this.MoveThumb_DragCompleted;
        }

        /// <summary>
        /// 拖动结束
        /// </summary>
        /// <param name="sender">T</param>
        /// <param name="e">E</param>
        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            DesignerItem designerItem = DataContext as DesignerItem;

            if (designerItem != null)
            {
                designerItem.ShowDecorator = true;
            }
        }

        /// <summary>
        /// 拖动开始
        /// </summary>
        /// <param name="sender">T</param>
        /// <param name="e">E</param>
        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            DesignerItem designerItem = DataContext as DesignerItem;

            if (designerItem != null)
            {
                designerItem.ShowDecorator = false;
            }
        }

        private void MoveThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 设置移动大小
        /// </summary>
        /// <param name="clientRect">矩形</param>
        /// <param name="screenRect">矩形</param>
        /// <param name="e">参数</param>
        /// <param name="x">横向距离</param>
        /// <param name="y">纵向距离</param>
        private void MakeMoveRange(Rect clientRect, Rect screenRect, DragDeltaEventArgs e, ref double x, ref double y)
        {
            // Both outputs start at 0, so without a DesignerItem DataContext the move is zero; the
            // two Rect arguments are never read.
            x = 0.0;
            y = 0.0;
            var point = new Point
            {
                X = e.HorizontalChange,
                Y = e.VerticalChange
            };

            var designerItem = this.DataContext as DesignerItem;

            if (designerItem != null)
            {
                // Turns the drag change by the item's RotateAngle to give an offset along canvas
                // axes. Example: angle 90 and change (10, 0) give (0, 10), so a drag along the
                // item's rotated x axis moves it down the canvas.
                var rotateTransform = new RotateTransform(designerItem.ItemArrangementModel.RotateAngle);
                point = rotateTransform.Transform(point);
                x = point.X;
                y = point.Y;
            }
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem designerItem = DataContext as DesignerItem;
            if (designerItem == null)
            {
                return;
            }
            designerItem.IsPropertyChanged = true;
            DesignerCanvas designer = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
            if (designer == null)
            {
                return;
            }
            // Every selected DesignerItem moves with the dragged one, and nothing moves unless the
            // dragged item is itself selected.
            List<DesignerItem> designerItems = designer.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList();
            if (designerItem != null && designer != null && designerItem.IsSelected)
            {
                // The dragged item's angle picks the path and the offset for the whole selection,
                // even when other selected items have other angles.
                if (designerItem.ItemArrangementModel.RotateAngle != 0)
                {
                    double left = 0;
                    double top = 0;
                    double oldLeft = 0;
                    double oldTop = 0;

                    double _x = 0;
                    double _y = 0;

                    this.MakeMoveRange(Rect.Empty, Rect.Empty, e, ref _x, ref _y);

                    foreach (DesignerItem di in designerItems)
                    {
                        oldLeft = Canvas.GetLeft(di);
                        oldTop = Canvas.GetTop(di);
                        
                        left =   oldLeft + _x;
                        top = oldTop + _y;

                        // Only items with an empty ParentID are moved on this path, and no canvas
                        // edge check is made here.
                        if (di.ParentID == Guid.Empty)
                        {
                            di.ItemArrangementModel.LocationX = left;
                            di.ItemArrangementModel.LocationY = top;
                        }
                    }
                }
                else
                {
                    MoveItemMethod(e.HorizontalChange, e.VerticalChange, designerItems, designer);
                }

                designer.InvalidateMeasure();
                // Marking the event handled stops DragDelta from routing further once the
                // selection has moved.
                e.Handled = true;
            }
        }

        public void MoveItemMethod(double deltaHorizontal, double deltaVertical, List<DesignerItem> designerItems, DesignerCanvas designer)
        {
            // radioX and radioY collect the smallest left and top, each minus 5, across the
            // selection, and they limit how far the selection may move left or up.
            var radioX = double.MaxValue;
            var radioY = double.MaxValue;


            double left = 0;
            double top = 0;
            foreach (DesignerItem di in designerItems)
            {
                left = Canvas.GetLeft(di) - 5;
                top = Canvas.GetTop(di) - 5;
                // Canvas.GetLeft returns NaN when Left was never set; that resets the bound to 0,
                // which blocks any move left or up for the whole selection.
                radioX = double.IsNaN(left) ? 0 : System.Math.Min(left, radioX);
                radioY = double.IsNaN(top) ? 0 : System.Math.Min(top, radioY);
                if (deltaHorizontal > 0 && di.ActualWidth + (double.IsNaN(left) ? 0 : left + 5) + deltaHorizontal > designer.ActualWidth)
                {
                    deltaHorizontal = 0;
                }

                if (deltaVertical > 0 && di.ActualHeight + (double.IsNaN(top) ? 0 : top + 5) + deltaVertical > designer.ActualHeight)
                {
                    deltaVertical = 0;
                }
            }
            foreach (DesignerItem di in designerItems)
            {
                left = Canvas.GetLeft(di);
                top = Canvas.GetTop(di);
                // Clamping the delta to at least -radioX keeps the leftmost item no closer than 5
                // to the edge. Example: lefts 40 and 100 give radioX 35, so a change of -50
                // becomes -35 and the left item lands at 5. A left of 3 gives radioX -2, which
                // raises the delta to at least 2.
                deltaHorizontal = System.Math.Max(-radioX, deltaHorizontal);
                deltaVertical = System.Math.Max(-radioY, deltaVertical);
                if (double.IsNaN(left))
                {
                    left = 0;
                }

                if (double.IsNaN(top))
                {
                    top = 0;
                }

                // A positive delta that would push any item past the canvas right or bottom edge
                // becomes 0. It is checked for every item before any item moves, so the shared
                // delta is the same for the whole selection.
                if (deltaHorizontal > 0 && di.ActualWidth + left + deltaHorizontal > designer.ActualWidth)
                {
                    deltaHorizontal = 0;
                }

                if (deltaVertical > 0 && di.ActualHeight + top + deltaVertical > designer.ActualHeight)
                {
                    deltaVertical = 0;
                }

                // An unset Left or Top was read as 0, so such an item is placed at the delta
                // itself.
                di.ItemArrangementModel.LocationX = left + deltaHorizontal;
                di.ItemArrangementModel.LocationY = top + deltaVertical;
            }
        }
    }
}
