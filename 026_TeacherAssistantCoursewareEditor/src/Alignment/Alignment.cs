/*
 * Aligns and evenly spaces designer items on a WPF canvas, recording each move so it can be
 * undone. SingleObjectAlign and MultiObjectAlign pick a per-item routine for the requested
 * direction, and the two distribute routines space the selection's top-level items across a
 * rectangle. Each per-item routine computes how far the item sits from its target edge or centre
 * and passes that offset to AlignOffSet or ObjectDistribute. Those two methods capture the old
 * position, recurse into selected group children, and shift Canvas.Left/Top. The collected undo
 * entries accumulate in a lazily created list that the public methods flush to the canvas's
 * UndoRedo service, and then reset, after every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.Core.Alignment
{
    /// <summary>
    /// Holds a reference to one DesignerCanvas, plus scratch fields that the per-item align
    /// routines overwrite on each call. Instances are therefore not meant to run two alignments at
    /// once.
    /// </summary>
    public class Alignment
    {
        /// <summary>
        /// Scratch positions and offsets shared by the ObjectAlign* methods. AlignOffSet's
        /// parameters and some lambda locals shadow these with the same names.
        /// </summary>
        Point rotatePointByAngle = new Point();
        double wrapperLeft;
        double wrapperNewMargin;
        double wrapperTop;
        double xOffset;
        double yOffset;
        /// <summary>
        /// Holds the undo entry returned by the most recent PushInUndoForMove call.
        /// MultiObjectAlign reads it after each per-item routine.
        /// </summary>
        private ChangeRepresentationObject ChangeRepresentationObjectForMove { get; set; }
        /// <summary>
        /// Gap placed between neighbouring items by the distribute routines, which compute it fresh
        /// on each call.
        /// </summary>
        private double Distance { get; set; }

        private List<ChangeRepresentationObject> _listChangeRepresentationObjectForMove;
        /// <summary>
        /// Created on first access and set back to null after each flush, so every public align
        /// call starts with an empty batch of undo entries.
        /// </summary>
        private List<ChangeRepresentationObject> ListChangeRepresentationObjectForMove
        {
            get
            {
                if (_listChangeRepresentationObjectForMove == null)
                {
                    _listChangeRepresentationObjectForMove = new List<ChangeRepresentationObject>();
                }
                return _listChangeRepresentationObjectForMove;
            }
        }
        private DesignerCanvas designerCanvas;


        public  Alignment(DesignerCanvas pageCanvas)
        {
            this.designerCanvas = pageCanvas;
        }

        /// <summary>
        /// Moves each item by subtracting the offsets from its Canvas.Left/Top, so a positive
        /// offset moves it left or up. The old position is pushed to undo first, so the recorded
        /// point is the pre-move location.
        /// </summary>
        private void AlignOffSet(List<DesignerItem> list, double xOffset, double yOffset)
        {
            list.ForEach(wrapper =>
                {
                    var wrapperLeft = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                    var wrapperTop = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());
                    var dCOld = new Point(wrapperLeft, wrapperTop);
                    ChangeRepresentationObjectForMove = designerCanvas.UndoRedo.PushInUndoForMove(dCOld, wrapper);
                    ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                    //添加等比组所有子对象项
                    if (wrapper.IsGroup)
                    {
                        // Group children are found among the current selection by ParentID. Only
                        // selected children move with the group, and they are shifted before the
                        // group itself.
                        var wrapperChildList = designerCanvas.SelectionService.CurrentSelection.Where(wrapperChild => ((DesignerItem)wrapperChild).ParentID == wrapper.ID).Select(wrapperChild => (DesignerItem)wrapperChild).ToList();
                        this.AlignOffSet(wrapperChildList, xOffset, yOffset);
                    }
                    // Example: Left 50 with xOffset 40 becomes Left 10.
                    wrapper.SetValue(Canvas.LeftProperty, wrapperLeft - xOffset);
                    wrapper.SetValue(Canvas.TopProperty, wrapperTop - yOffset);
                });
        }

        /// <summary>
        /// 获取对象旋转后的外边界大小
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Size GetRotateLocationByAngle(DesignerItem item)
        {
            // Returns the item's width and height, swapped whenever the angle is not a multiple of
            // 180. Any such angle is treated like a quarter turn.
            Size rotateSize = new Size(0, 0);
            // ActualWidth is zero or NaN before layout has run, so the declared Width is used
            // instead. The height line does the same.
            double rotateW = double.IsNaN(item.ActualWidth) || item.ActualWidth == 0 ? item.Width : item.ActualWidth;
            double rotateH = double.IsNaN(item.ActualHeight) || item.ActualHeight == 0 ? item.Height : item.ActualHeight;
            if (item.ItemArrangementModel.RotateAngle % 180 == 0)
            {
                rotateSize.Height = rotateH;
                rotateSize.Width = rotateW;
                return rotateSize;
            }
            rotateSize.Height = rotateW;
            rotateSize.Width = rotateH;
            return rotateSize;
        }

        /// <summary>
        /// 获取对象旋转后的外边界起点坐标
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Point GetRotatePointByAngle(DesignerItem item)
        {
            // Finds the top-left corner of the box a quarter-turned item occupies by rotating its
            // bottom-left corner 90 degrees around its centre.
            double rotateW = double.IsNaN(item.ActualWidth) || item.ActualWidth == 0 ? item.Width : item.ActualWidth;
            double rotateH = double.IsNaN(item.ActualHeight) || item.ActualHeight == 0 ? item.Height : item.ActualHeight;
            double itemLeft = Canvas.GetLeft(item);
            double itemtop = Canvas.GetTop(item);
            //旋转原点
            Point p1 = new Point(itemLeft, itemtop);
            //旋转矩形中心点
            Point p = new Point(itemLeft + rotateW / 2, itemtop + rotateH / 2);
            //计算用变换点
            Point p2 = new Point(itemLeft, itemtop + rotateH);
            var rotateTransform = new RotateTransform();
            //如果配置的旋转角度是180和360的倍数，则说明不需要进行选行，直接返回
            if (Math.Abs(item.ItemArrangementModel.RotateAngle) % 180 == 0)
            {
                // Multiples of 180 leave the outline in place, so the unrotated top-left is the
                // answer.
                return p1;
            }
            rotateTransform.Angle = 90;
            rotateTransform.CenterX = p.X;
            rotateTransform.CenterY = p.Y;
            // Example: Left 0, Top 0, size 100x40 gives centre (50,20). Corner (0,40) rotates to
            // (30,-30), the top-left of a 40x100 box with the same centre.
            return rotateTransform.Transform(p2);
        }

        /// <summary>
        /// Aligns every item in wrapperList to rect, or distributes the selection within rect, and
        /// records all moves as one undo batch.
        /// </summary>
        public void MultiObjectAlign(List<DesignerItem> wrapperList, Rect rect, AlignDirection directon)
        {
            switch (directon)
            {
                case AlignDirection.Left:
                    //左对齐
                    wrapperList.ForEach(wrapper =>
                    {
                        ObjectAlignLeft(wrapper, rect);
                        // Appends the entry the per-item routine left in
                        // ChangeRepresentationObjectForMove. For a group, that is the last child's
                        // entry, since recursion sets the property again.
                        ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                    });
                        
                    break;
                case AlignDirection.Right:
                    //右对齐
                    wrapperList.ForEach(wrapper =>
                    {
                        ObjectAlignRight(wrapper, rect);
                        ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                    });
                    break;
                case AlignDirection.HorizontalCenters:
                    wrapperList.ForEach(wrapper =>
                        {
                            ObjectAlignHorizontalCenters(wrapper, rect);
                            ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                        });
                    break;
                case AlignDirection.Top:
                    //顶对齐
                    wrapperList.ForEach(wrapper =>
                    {
                        ObjectAlignTop(wrapper, rect);
                        ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                    });
                    break;
                case AlignDirection.Bottom:
                    //底对齐
                    wrapperList.ForEach(wrapper =>
                        {
                            ObjectAlignBottom(wrapper, rect);
                            ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                        });
                    break;
                case AlignDirection.VerticalCenters:
                    wrapperList.ForEach(wrapper =>
                        {
                            ObjectAlignVerticalCenters(wrapper, rect);
                            ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                        });
                    break;
                case AlignDirection.DistributeHorizontal:
                    // The distribute cases take their items from the canvas's current selection,
                    // not from wrapperList.
                    MultiObjectAlignDistributeHorizontal(rect);
                    break;
                case AlignDirection.DistributeVertical:
                    MultiObjectAlignDistributeVertical(rect);
                    break;
            }
            // Flushing only when entries exist avoids inserting an empty undo step. Resetting the
            // field to null makes the getter build a fresh list for the next call.
            if (ListChangeRepresentationObjectForMove.Count > 0)
            {
                designerCanvas.UndoRedo.InsertObjectforUndoRedo(ListChangeRepresentationObjectForMove);
                _listChangeRepresentationObjectForMove = null;
            }
            
        }

        private void MultiObjectAlignDistributeHorizontal(Rect rect)
        {
            // Takes only top-level selected items (ParentID empty) and sorts them by Canvas.Left,
            // so they keep their left-to-right order. Group children follow their group through
            // ObjectDistribute.
            var wrapperList = designerCanvas.SelectionService.CurrentSelection.Where(wrapper => ((DesignerItem)wrapper).ParentID == Guid.Empty).Select(wrapper => new { wrapper = wrapper, wrapperLeft = ((DesignerItem)wrapper).GetValue(Canvas.LeftProperty) }).OrderBy(a => a.wrapperLeft).Select(a => (DesignerItem)a.wrapper).ToList();
            double wrapperOffset = rect.Left;
            //所有选中对象加起来所占的矩形宽度
            double sumWH = wrapperList.Sum(wrapper => wrapper.ActualWidth);
            //对象起始偏移量
            Distance = (rect.Width - sumWH) / (wrapperList.Count() - 1);
            double xOffset = wrapperOffset ;
            wrapperList.ForEach(wrapper =>
            {
                var wrapperLeft = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                var wrapperTop = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());
                // xOffset1 is the opposite of xMargin. ObjectDistribute subtracts it, which also
                // lands the item at xOffset and moves its selected children by the same amount.
                var xMargin = xOffset - wrapperLeft;
                var xOffset1 = wrapperLeft - xOffset;
                var list = new List<DesignerItem>() { wrapper };
                ObjectDistribute(list, xOffset1, 0);
                // Writing the target position again leaves Left at xOffset and restores Top. The
                // item's undo entry was already recorded inside ObjectDistribute.
                wrapper.SetValue(Canvas.LeftProperty, wrapperLeft + xMargin);
                wrapper.SetValue(Canvas.TopProperty, wrapperTop);
                // The cursor advances by this item's width plus the gap to find the next item's
                // Left.
                xOffset = xOffset + wrapper.ActualWidth + Distance;
            });
            
        }

        private void MultiObjectAlignDistributeVertical(Rect rect)
        {
            // Works the same way as the horizontal version, using Canvas.Top, ActualHeight and
            // rect.Height instead.
            var wrapperList = designerCanvas.SelectionService.CurrentSelection.Where(wrapper => ((DesignerItem)wrapper).ParentID == Guid.Empty).Select(wrapper => new { wrapper = wrapper, wrapperTop = ((DesignerItem)wrapper).GetValue(Canvas.TopProperty) }).OrderBy(a => a.wrapperTop).Select(a => (DesignerItem)a.wrapper).ToList();
            double wrapperOffset = rect.Top;
            double sumWH = wrapperList.Sum(wrapper => wrapper.ActualHeight);
            //对象起始偏移量
            Distance = (rect.Height - sumWH) / (wrapperList.Count() - 1);
            double yOffset = wrapperOffset;
            //将对象分布到指定位置
            wrapperList.ForEach(wrapper =>
            {
                var wrapperLeft = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                var wrapperTop = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());
                var yMargin = yOffset - wrapperTop;
                var yOffset1 = wrapperTop - yOffset;
                var list = new List<DesignerItem>() { wrapper };
                ObjectDistribute(list, 0, yOffset1);
                wrapper.SetValue(Canvas.LeftProperty, wrapperLeft);
                wrapper.SetValue(Canvas.TopProperty, wrapperTop + yMargin);
                yOffset = yOffset + wrapper.ActualHeight + Distance;
            });
        }

        /// <summary>
        /// Places the item's bottom edge on rect's bottom edge. Any exception is logged and
        /// swallowed, so the remaining items still get aligned.
        /// </summary>
        private void ObjectAlignBottom(DesignerItem wrapper, Rect rect)
        {
            try
            {
                wrapperTop = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());
                // Rotated items are measured by their bounding rectangle on the canvas. The offset
                // from its Y to the target is applied to Canvas.Top, so the visible box, not the
                // unrotated frame, touches the edge.
                if (wrapper.AllowedRotate && wrapper.ItemArrangementModel.RotateAngle != 0)
                {
                    Rect rt = designerCanvas.GetBoundingRectangle(wrapper);
                    wrapperNewMargin = rect.Top + rect.Height - rt.Height;
                    yOffset = (rt.Y - wrapperNewMargin);
                }
                else
                {
                    if (wrapper.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        // Browser items are sized as 1.5 times their ActualHeight here, matching
                        // the width adjustment explained in ObjectAlignRight.
                        wrapperNewMargin = (rect.Top + rect.Height) - wrapper.ActualHeight * 1.5;
                    }
                    else
                    {
                        wrapperNewMargin = (rect.Top + rect.Height) - wrapper.ActualHeight;
                    }
                    // Example: rect Top 0, height 400, item height 100 at Top 50 gives a target of
                    // 300 and an offset of -250. AlignOffSet then sets Top to 300.
                    yOffset = wrapperTop - wrapperNewMargin;
                }
                List<DesignerItem> list = new List<DesignerItem>() { wrapper };
                this.AlignOffSet(list, 0, yOffset);
     
            }
            catch (Exception ex)
            {
                Log.Error("SObjAlignBottom Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// Centres the item horizontally within rect, using the same rotated and browser rules as
        /// the other align routines.
        /// </summary>
        private void ObjectAlignHorizontalCenters(DesignerItem wrapper, Rect rect)
        {
            try
            {
                var wrapperLeft = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                if (wrapper.AllowedRotate && wrapper.ItemArrangementModel.RotateAngle != 0)
                {
                    Rect rt = designerCanvas.GetBoundingRectangle(wrapper);
                    // The target is the left edge that leaves equal space on both sides. Example:
                    // rect Left 0, width 500, bounding width 100 gives 200.
                    wrapperNewMargin = rect.Left + (rect.Width - rt.Width) / 2;
                    xOffset = rt.X - wrapperNewMargin;
                }
                else
                {
                    if (wrapper.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        wrapperNewMargin = rect.Left + (rect.Width - wrapper.ActualWidth * 1.5) / 2;
                    }
                    else
                    {
                        wrapperNewMargin = rect.Left + (rect.Width - wrapper.ActualWidth) / 2;
                    }
                    xOffset = wrapperLeft - wrapperNewMargin;
                }
                List<DesignerItem> list = new List<DesignerItem>() { wrapper };
                this.AlignOffSet(list, xOffset, 0);
               
            }
            catch (Exception ex)
            {
                Log.Error("SObjAlignHorizontalCenters Error[{0}].", ex.Message);
            }
        }
       
       
        /// <summary>
        /// Moves the item so that its left edge, or its rotated bounding box's left edge, equals
        /// rect.Left.
        /// </summary>
        private void ObjectAlignLeft(DesignerItem wrapper, Rect rect)
        {
            try
            {
                wrapperNewMargin = rect.Left;
                //此wrapper元素的左边距
                wrapperLeft = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                if (wrapper.AllowedRotate && wrapper.ItemArrangementModel.RotateAngle != 0)
                {
                    Rect rt = designerCanvas.GetBoundingRectangle(wrapper);
                    // The offset is measured from the bounding box's X rather than Canvas.Left,
                    // because rotation can put the visible left edge somewhere other than the
                    // frame's left.
                    xOffset = rt.X - wrapperNewMargin;
                }
                else
                {
                    xOffset = wrapperLeft - wrapperNewMargin;
                }
                
                List<DesignerItem> list = new List<DesignerItem>() { wrapper };
                this.AlignOffSet(list, xOffset, 0);
            }
            catch (Exception ex)
            {
                Log.Error("SObjAlignLeft_Executed Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// Moves the item so that its right edge lands on rect's right edge.
        /// </summary>
        private void ObjectAlignRight(DesignerItem wrapper, Rect rect)
        {
            try
            {
                //此wrapper元素的左边距
                wrapperLeft = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                if (wrapper.AllowedRotate && wrapper.ItemArrangementModel.RotateAngle != 0)
                {
                    Rect rt = designerCanvas.GetBoundingRectangle(wrapper);
                    wrapperNewMargin = (rect.Left + rect.Width) - rt.Width;
                    xOffset = rt.X - wrapperNewMargin;
                }
                else
                {
                    if (wrapper.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        //为了能放下完整的输入框，此处进行了调整出来出来，保证宽度是文字宽度的1.5倍
                        wrapperNewMargin = (rect.Left + rect.Width) - wrapper.ActualWidth * 1.5;
                    }
                    else
                    {
                        wrapperNewMargin = (rect.Left + rect.Width) - wrapper.ActualWidth;
                    }
                    // Example: rect Left 0, width 500, item width 100 at Left 50 gives a target of
                    // 400 and xOffset -350. Subtracting it moves Left to 400.
                    xOffset = wrapperLeft - wrapperNewMargin;
                }

                List<DesignerItem> list = new List<DesignerItem>() { wrapper };
                this.AlignOffSet(list, xOffset, 0);
                 
            }
            catch (Exception ex)
            {
                Log.Error("SObjAlignRight_Executed Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// Moves the item so that its top edge, or its rotated bounding box's top edge, equals
        /// rect.Top.
        /// </summary>
        private void ObjectAlignTop(DesignerItem wrapper, Rect rect)
        {
            try
            {
                wrapperTop = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());
                wrapperNewMargin = rect.Top;
                if (wrapper.AllowedRotate && wrapper.ItemArrangementModel.RotateAngle != 0)
                {
                    Rect rt = designerCanvas.GetBoundingRectangle(wrapper);
                    yOffset = rt.Y -  wrapperNewMargin;
                }
                else
                {
                    yOffset = wrapperTop - wrapperNewMargin;
                }
                List<DesignerItem> list = new List<DesignerItem>() { wrapper };
                this.AlignOffSet(list, 0, yOffset);

            }
            catch (Exception ex)
            {
                Log.Error("SObjAlignTop Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// Centres the item vertically within rect. Errors are logged under the same label that the
        /// horizontal-centre routine uses.
        /// </summary>
        private void ObjectAlignVerticalCenters(DesignerItem wrapper, Rect rect)
        {
            try
            {
                
                wrapperTop = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());
                if (wrapper.AllowedRotate && wrapper.ItemArrangementModel.RotateAngle != 0)
                {
                    Rect rt = designerCanvas.GetBoundingRectangle(wrapper);
                    wrapperNewMargin = rect.Top + (rect.Height - rt.Height) / 2;
                    yOffset = (rt.Y - wrapperNewMargin);
                }
                else
                {
                    if (wrapper.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        // The browser height is scaled by 1.5 before centring, so the enlarged box
                        // is what gets centred.
                        wrapperNewMargin = rect.Top + (rect.Height - wrapper.ActualHeight * 1.5) / 2;
                    }
                    else
                    {
                        wrapperNewMargin = rect.Top + (rect.Height - wrapper.ActualHeight) / 2;
                    }
                    yOffset = wrapperTop - wrapperNewMargin;
                }
                List<DesignerItem> list = new List<DesignerItem>() { wrapper };
                this.AlignOffSet(list, 0, yOffset);
                
            }
            catch (Exception ex)
            {
                Log.Error("SObjAlignHorizontalCenters Error[{0}].", ex.Message);
            }
        }

        /// <summary>
        /// Behaves the same as AlignOffSet: it records undo entries, recurses into selected group
        /// children, and subtracts the margins from Left/Top. The distribute routines use it to
        /// move whole groups.
        /// </summary>
        private void ObjectDistribute(List<DesignerItem> list, double xMargin, double yMargin)
        {
            list.ForEach(wrapper =>
                {
                    var wrapperLeft = double.Parse(wrapper.GetValue(Canvas.LeftProperty).ToString());
                    var wrapperTop = double.Parse(wrapper.GetValue(Canvas.TopProperty).ToString());
                    var dCOld = new Point(wrapperLeft, wrapperTop);
                    ChangeRepresentationObjectForMove = designerCanvas.UndoRedo.PushInUndoForMove(dCOld, wrapper);
                    ListChangeRepresentationObjectForMove.Add(ChangeRepresentationObjectForMove);
                    //添加等比组所有子对象项
                    if (wrapper.IsGroup)
                    {
                        var wrapperChildList = designerCanvas.SelectionService.CurrentSelection.Where(wrapperChild => ((DesignerItem)wrapperChild).ParentID == wrapper.ID).Select(wrapperChild => (DesignerItem)wrapperChild).ToList();
                        this.ObjectDistribute(wrapperChildList, xMargin, yMargin);
                    }
                    wrapper.SetValue(Canvas.LeftProperty, (wrapperLeft - xMargin));
                    wrapper.SetValue(Canvas.TopProperty, (wrapperTop - yMargin));
                });
        }

        /// <summary>
        /// Aligns one item to rect and flushes its undo entries as one batch. The distribute
        /// directions have no meaning for a single item, so they fall back to centring.
        /// </summary>
        public void SingleObjectAlign(DesignerItem wrapper, Rect rect, AlignDirection directon)
        {
            switch (directon)
            {
                case AlignDirection.Left:
                    //左对齐
                    this.ObjectAlignLeft(wrapper, rect);
                    break;
                case AlignDirection.Right:
                     //右对齐
                    this.ObjectAlignRight(wrapper, rect);
                    break;
                case AlignDirection.HorizontalCenters:
                    this.ObjectAlignHorizontalCenters(wrapper, rect);
                    break;
                case AlignDirection.Top:
                    //顶对齐
                    this.ObjectAlignTop(wrapper, rect);
                    break;
                case AlignDirection.Bottom:
                    //底对齐
                    this.ObjectAlignBottom(wrapper, rect);
                    break;
                case AlignDirection.VerticalCenters:
                    this.ObjectAlignVerticalCenters(wrapper, rect);
                    break;
                case AlignDirection.DistributeHorizontal:
                     this.ObjectAlignHorizontalCenters(wrapper, rect);
                    break;
                case AlignDirection.DistributeVertical:
                     this.ObjectAlignVerticalCenters(wrapper, rect);
                    break;
            }
            if (ListChangeRepresentationObjectForMove.Count > 0)
            {
                designerCanvas.UndoRedo.InsertObjectforUndoRedo(ListChangeRepresentationObjectForMove);
                _listChangeRepresentationObjectForMove = null;
            }
        }
    }
}
