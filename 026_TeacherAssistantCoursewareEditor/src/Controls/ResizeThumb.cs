/*
 * Lets a WPF Thumb handle on a DesignerItem resize that item, together with the other selected
 * items, on a DesignerCanvas. On DragStarted it picks the items to resize: the dragged item's
 * selected siblings under the same root group, or the selected top-level items. It flags those
 * items for auto sizing and adds drag rectangles for tables and browser items. Each DragDelta
 * rounds the mouse offset and turns it into per-item height and width scale factors, limited by
 * canvas and minimum sizes. Per-type rules apply those factors, and the item is then repositioned
 * for its rotation. DragCompleted restores flags, refits text editor heights, removes the drag
 * rectangles and refreshes top-level groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Core.Common;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Core.Controls
{
    /// <summary>
    /// The thumb's own HorizontalAlignment and VerticalAlignment select the edges it moves:
    /// Left/Right change width and Top/Bottom change height. Any other value on an axis leaves that
    /// axis alone, so a handle centered horizontally changes only height.
    /// </summary>
    public class ResizeThumb : Thumb
    {
        #region 属性

        /// <summary>
        /// The item whose handle is dragged, read from DataContext when the drag starts and used by
        /// every later handler.
        /// </summary>
        private DesignerItem designerItem;
        /// <summary>
        /// The item's immediate visual parent. When it is null, DragDelta and DragCompleted do
        /// nothing.
        /// </summary>
        private DesignerCanvas designerCanvas;
        /// <summary>
        /// Items resized together during this drag, built once in DragStarted without duplicates.
        /// </summary>
        private List<DesignerItem> selectedDesignerItems;
        /// <summary>
        /// Snapshot of the canvas selection taken at drag start; DragCompleted uses it to refresh
        /// top-level groups.
        /// </summary>
        private List<DesignerItem> allDesignerItems;
        private bool isMinProperty = false;
        /// <summary>
        /// Rounded vertical offset of the current delta. For aspect-locked multi-selection it is
        /// recomputed from horizontalChange.
        /// </summary>
        private double verticalChange;
        private double horizontalChange;
        /// <summary>
        /// Rotation of the item currently being resized. DragCompleted reuses the last value left
        /// here when it repositions text editors.
        /// </summary>
        private double angleValue = 0.0;

        /// <summary>
        /// Bounding rectangles taken before and after a size change, so SetLaocation can shift the
        /// item for the rotation and the dragged edge.
        /// </summary>
        private Rect startRect;
        private Rect endRect;

        /// <summary>
        /// True at drag start. DragTop and DragBottom clear it when a delta leaves height
        /// unchanged, and only DragStarted sets it again. For images it decides whether height
        /// drives width or width drives height.
        /// </summary>
        private bool isHeightChange = true;

        /// <summary>
        /// Ratio of the new size to the current actual size for this delta; 1 means the axis is not
        /// changed.
        /// </summary>
        private double heightScale = 1;
        private double widthScale = 1;
        #endregion

        #region 构造函数

        public ResizeThumb()
        {
            // Thumb raises DragStarted once, DragDelta for each mouse move and DragCompleted at
            // release; the handlers depend on that order to share the fields above.
            DragDelta += new DragDeltaEventHandler(this.ResizeThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(ResizeThumb_DragCompleted);
            DragStarted += new DragStartedEventHandler(ResizeThumb_DragStarted);
        }

        #endregion

        #region 事件处理

        private void ResizeThumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // The handle's DataContext is expected to be the DesignerItem it belongs to.
            designerItem = this.DataContext as DesignerItem;
            designerItem.actionType = ActionType.Resize;
            // If the item is not placed directly on a DesignerCanvas, the field is left null and
            // the whole drag is ignored.
            designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
            if (designerCanvas == null)
            {
                return;
            }
            designerCanvas.mouseState = MouseState.Press;
            selectedDesignerItems = new List<DesignerItem>();
            allDesignerItems = designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList();
            List<DesignerItemType> typeList;
            // A non-empty ParentID means the dragged item sits inside a group. Only selected items
            // sharing its non-null RootItem are then resized, so nothing outside that group moves.
            if (designerItem.ParentID != Guid.Empty)
            {
                foreach (DesignerItem item in allDesignerItems)
                {
                    if (item.IsSelected)
                    {
                        // Contains keeps an item from being added twice if the selection repeats
                        // it.
                        if (!selectedDesignerItems.Contains(item) && item.RootItem != null && item.RootItem == designerItem.RootItem)
                        {
                            item.IsAutoSizeChange = true;
                            selectedDesignerItems.Add(item);
                        }
                    }
                }
            }
            else
            {
                // Text editors and formulas are the child types whose auto sizing is switched off
                // inside a dragged group; DragCompleted switches it back on.
                typeList = new List<DesignerItemType>();
                typeList.Add(DesignerItemType.TextEditor);
                typeList.Add(DesignerItemType.MathFomulor);
                foreach (DesignerItem item in allDesignerItems)
                {
                    if (item.IsSelected)
                    {
                        // Only top-level items are taken here; members of a selected group change
                        // through their group rather than on their own.
                        if (!selectedDesignerItems.Contains(item) && item.ParentID == Guid.Empty)
                        {
                            item.IsAutoSizeChange = true;
                            selectedDesignerItems.Add(item);

                            if (item.ChildTypeExtend == DesignerItemType.Group)
                            {
                                SetItemInGroupSizeChangedFlag(item, typeList, false);
                            }
                        }
                    }
                }
            }
            // Tables and browser items get a drag rectangle that DragDelta resizes in their place;
            // SetItemByDragCompleted removes it again.
            foreach (DesignerItem selectedItem in selectedDesignerItems)
            {
                if (selectedItem != null)
                {
                    if (selectedItem.ChildTypeExtend == DesignerItemType.Table || selectedItem.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        CommonClass.AddDragRect(selectedItem, designerCanvas);
                    }
                }
            }

            // Image aspect ratio is captured as width over height, e.g. 200 by 100 gives 2. The
            // size methods then derive one side from the other.
            if (designerItem.ChildTypeExtend == DesignerItemType.Image)
            {
                designerItem.ItemSacle = designerItem.Width / designerItem.Height;
            }

            isHeightChange = true;
        }

        /// <summary>
        /// Sets IsAutoSizeChange to flag for the direct children of a group (RootItem equal to the
        /// group) whose type is in typeList, found through the group's OrgGroupScaleList keys. Does
        /// nothing for items that are not groups.
        /// </summary>
        private void SetItemInGroupSizeChangedFlag(DesignerItem rootItem, List<DesignerItemType> typeList, bool flag)
        {
            if (rootItem.ChildTypeExtend == DesignerItemType.Group)
            {
                foreach (DesignerItem item in rootItem.OrgGroupScaleList.Keys)
                {
                    if (item.RootItem == rootItem)
                    {
                        if (typeList.Contains(item.ChildTypeExtend))
                        {
                            item.IsAutoSizeChange = flag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes one item after the drag: text editors are refitted to their text, and tables or
        /// browser items lose their drag rectangle.
        /// </summary>
        private void SetItemByDragCompleted(DesignerItem item)
        {
            switch (item.ChildTypeExtend)
            {
                case DesignerItemType.TextEditor:
                    // Relies on the editor's content being a UserControl whose Content is a Grid
                    // holding the RichTextBox as its second child.
                    System.Windows.Controls.RichTextBox rb = ((item.Content as UserControl).Content as System.Windows.Controls.Grid).Children[1] as System.Windows.Controls.RichTextBox;
                    startRect = designerCanvas.GetBoundingRectangle(item);
                    if (rb != null)
                    {
                        // Height becomes the text's computed height, capped at the canvas height
                        // minus 20. The rectangles before and after let SetLaocation correct the
                        // position of a rotated item.
                        item.Height = rb.Height = Math.Min((designerCanvas.ActualHeight - 20), RichTextBoxUtils.CalRichTextBoxHeight(rb));
                    }
                    endRect = designerCanvas.GetBoundingRectangle(item);
                    SetLaocationForAngle.SetLaocation(item, angleValue, startRect, endRect, HorizontalAlignment, VerticalAlignment);
                    break;
                case DesignerItemType.Table:
                case DesignerItemType.CefGlueBrowser:
                    // Drops the drag rectangle that DragStarted added for this item.
                    CommonClass.RemoveDragRect(item, designerCanvas);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ends the resize: returns the canvas to its normal mouse state, finishes every resized
        /// item, and refreshes groups.
        /// </summary>
        private void ResizeThumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (designerCanvas == null)
            {
                return;
            }
            designerCanvas.mouseState = MouseState.Normal;

            List<DesignerItemType> typeList = new List<DesignerItemType>();
            typeList.Add(DesignerItemType.TextEditor);
            typeList.Add(DesignerItemType.MathFomulor);
            // For a group, its text and formula children get auto sizing back first, then each
            // direct child is finished, and finally the group itself.
            foreach (DesignerItem selectedItem in selectedDesignerItems)
            {
                if (selectedItem != null)
                {
                    if (selectedItem.ChildTypeExtend == DesignerItemType.Group)
                    {
                        SetItemInGroupSizeChangedFlag(selectedItem, typeList, true);
                        foreach (DesignerItem item in selectedItem.OrgGroupScaleList.Keys)
                        {
                            if (item.RootItem == selectedItem)
                            {
                                SetItemByDragCompleted(item);
                            }
                        }
                    }
                    SetItemByDragCompleted(selectedItem);
                }
            }

            // Every top-level group in the start-of-drag selection has its item and scale list
            // refreshed after its members have changed size.
            foreach (DesignerItem groupItem in allDesignerItems.Where(a => a.IsGroup && a.ParentID == Guid.Empty))
            {
                GroupService.RefreashGroupItem(groupItem, designerCanvas);
                GroupService.RefreashGroupScaleList(groupItem, designerCanvas);
            }
        }

        private static Func<DesignerItem, bool> fx;

        /// <summary>
        /// Runs on every mouse move: resizes each collected item by the rounded offset and then
        /// repositions it for its rotation and dragged edge.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            designerItem.IsPropertyChanged = true;
            // Does nothing unless DragStarted found a canvas and the dragged item is still
            // selected.
            if (designerItem != null && designerCanvas != null && designerItem.IsSelected)
            {
                bool isFirstChange = true;
                double groupScale = 1;

                // Offsets are rounded to whole pixels. Math.Round uses banker's rounding, so 3.6
                // becomes 4 and 2.5 becomes 2.
                horizontalChange = Math.Round(e.HorizontalChange, 0);
                verticalChange = Math.Round(e.VerticalChange, 0);

                Rectangle rectNeedChange;
                foreach (DesignerItem item in selectedDesignerItems)
                {
                    if (item != null)
                    {
                        angleValue = item.ItemArrangementModel.RotateAngle;
                        // A group is skipped when any of its members is selected, so the group is
                        // not resized on top of its members.
                        if (item.IsGroup)
                        {
                            if (selectedDesignerItems.Where(a => a.RootItem != null && a.RootItem.Equals(item) && a.IsSelected == true).Any())
                            {
                                continue;
                            }
                        }
                        // Aspect lock for multi-selection applies only with more than one item,
                        // only on a corner handle, and only when the dragged item is a group,
                        // fixed-scale item or image. It is computed once per delta, and the
                        // derived verticalChange is then used for every item.
                        if (selectedDesignerItems.Count > 1)
                        {
                            if (isFirstChange)
                            {
                                if (designerItem.IsGroup || designerItem.IsFixScale || designerItem.ChildTypeExtend.Equals(DesignerItemType.Image))
                                {
                                    if (VerticalAlignment != VerticalAlignment.Center && HorizontalAlignment != HorizontalAlignment.Center)
                                    {
                                        if (designerItem.IsGroup || designerItem.ChildTypeExtend.Equals(DesignerItemType.Image))
                                        {
                                            groupScale = designerItem.ItemSacle;
                                        }
                                        if (designerItem.IsFixScale)
                                        {
                                            // Fixed-scale items use a ratio of 1, so both axes
                                            // move by the same number of pixels.
                                            groupScale = 1;
                                        }
                                        // With ItemSacle 2 and a top-left handle dragged 10 right,
                                        // verticalChange becomes 5, so both edges move inward. A
                                        // bottom-left handle gets -5 instead.
                                        if (HorizontalAlignment == HorizontalAlignment.Left)
                                        {
                                            if (VerticalAlignment == VerticalAlignment.Top)
                                            {
                                                verticalChange = horizontalChange / groupScale;
                                            }
                                            if (VerticalAlignment == VerticalAlignment.Bottom)
                                            {
                                                verticalChange = -horizontalChange / groupScale;
                                            }
                                        }
                                        if (HorizontalAlignment == HorizontalAlignment.Right)
                                        {
                                            // A top-right handle moves the edges in opposite
                                            // directions, so the sign is flipped; a bottom-right
                                            // handle keeps it.
                                            verticalChange = VerticalAlignment == VerticalAlignment.Top ? -horizontalChange / groupScale : horizontalChange / groupScale;
                                        }
                                        isFirstChange = false;
                                    }
                                }
                            }
                        }
                        // For tables and browser items CalResize sizes the drag rectangle, not the
                        // item. The rectangle is found by the name "Rect" plus the item ID without
                        // hyphens, then placed by SetNormalLoaction.
                        if (item.ChildTypeExtend == DesignerItemType.Table || item.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                        {
                            CalResize(item);
                            rectNeedChange = designerCanvas.Children.OfType<Rectangle>().ToList().Find(x => x.Name == "Rect" + item.ID.ToString().Replace("-", ""));
                            if (rectNeedChange != null)
                            {
                                SetLaocationForAngle.SetNormalLoaction(item, rectNeedChange, angleValue, HorizontalAlignment, VerticalAlignment);
                            }
                        }
                        else
                        {
                            // Other items are measured before and after resizing, so SetLaocation
                            // can move them by the change for the angle and handle.
                            startRect = designerCanvas.GetBoundingRectangle(item);
                            CalResize(item);
                            endRect = designerCanvas.GetBoundingRectangle(item);
                            SetLaocationForAngle.SetLaocation(item, angleValue, startRect, endRect, HorizontalAlignment, VerticalAlignment);
                        }
                       
                        // The last measured rectangle becomes the start rectangle for whatever
                        // reads it next.
                        startRect = endRect;
                    }
                }
                // Marks the delta handled so it does not bubble further.
                e.Handled = true;
            }
        }

        #endregion

        /// <summary>
        /// Converts the rounded offsets into heightScale and widthScale against the item's actual
        /// size, vertical before horizontal, and hands each to the matching Drag method. A new size
        /// above canvas size minus padding or below the minimum sets the scale to 1, so that axis
        /// skips this delta instead of being clamped.
        /// </summary>
        private void CalResize(DesignerItem item)
        {
            double completebottom;
            double deta;
            double completeRight;
            
            double maxWidth = designerCanvas.ActualWidth - GlobalConfig.DESIGNERCANVASPADDING;
            double maxheight = designerCanvas.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING;
            // The minimum is 20 pixels unless the item is not a group and its UserControl content
            // sets a non-zero MinWidth or MinHeight.
            double minWidth = 20;
            double minheight = 20;
            if (!item.IsGroup && item.Content is UserControl)
            {
                minWidth = (item.Content as UserControl).MinWidth == 0 ? 20 : (item.Content as UserControl).MinWidth;
                minheight = (item.Content as UserControl).MinHeight == 0 ? 20 : (item.Content as UserControl).MinHeight;
            }

            switch (VerticalAlignment)
            {
                // Bottom edge: height 100 dragged down 10 gives completebottom -10, a new height
                // of 110 and heightScale 1.1.
                case VerticalAlignment.Bottom:
                    if (item.CanResizeHeight)
                    {
                        completebottom = -verticalChange;
                        if (item.ActualHeight - completebottom > maxheight || item.ActualHeight - completebottom < minheight)
                        {
                            heightScale = 1;
                        }
                        else
                        {
                            heightScale = (item.ActualHeight - completebottom) / item.ActualHeight;
                        }

                        DragBottom(item, designerCanvas.SelectionService);
                    }
                    break;
                // Top edge: dragging up 10 gives verticalChange -10, so height 100 grows to 110;
                // dragging down shrinks it.
                case VerticalAlignment.Top:
                    if (item.CanResizeHeight)
                    {
                        deta = verticalChange;
                        if (item.ActualHeight - deta > maxheight || item.ActualHeight - deta < minheight)
                        {
                            heightScale = 1;
                        }
                        else
                        {
                            heightScale = (item.ActualHeight - deta) / item.ActualHeight;
                        }

                        DragTop(item, designerCanvas.SelectionService);
                    }
                    break;
            }
            switch (HorizontalAlignment)
            {
                // Left edge: dragging left 10 gives horizontalChange -10, so width grows by 10;
                // dragging right shrinks it.
                case HorizontalAlignment.Left:
                    if (item.CanResizeWidth)
                    {
                        completeRight = horizontalChange;
                        if (item.ActualWidth - completeRight > maxWidth || item.ActualWidth - completeRight < minWidth)
                        {
                            widthScale = 1;
                        }
                        else
                        {
                            widthScale = (item.ActualWidth - completeRight) / item.ActualWidth;
                        }
                        
                        DragLeft(item, designerCanvas.SelectionService);
                    }
                    break;
                // Right edge: width 200 dragged right 20 gives 220 and widthScale 1.1. If 220
                // exceeded maxWidth, the scale would stay 1.
                case HorizontalAlignment.Right:
                    if (item.CanResizeWidth)
                    {
                        completeRight = -horizontalChange;
                        if (item.ActualWidth - completeRight > maxWidth || item.ActualWidth - completeRight < minWidth)
                        {
                            widthScale = 1;
                        }
                        else
                        {
                            widthScale = (item.ActualWidth - completeRight) / item.ActualWidth;
                        }

                        DragRight(item, designerCanvas.SelectionService);
                    }
                    break;
            }
        }


        #region 设置事件

        /// <summary>
        /// Applies widthScale from the left edge. It acts only when the width really changes, and a
        /// negative scale is ignored.
        /// </summary>
        private void DragLeft(DesignerItem item, SelectionService selectionService)
        {
            if (widthScale < 0)
            {
                return;
            }

            double left = Canvas.GetLeft(item);

            if (widthScale != 1)
            {
                SetDragWidthInfo(item);
            }
        }

        /// <summary>
        /// Applies heightScale from the top edge. An unchanged height clears isHeightChange,
        /// handing image corner resizing over to width.
        /// </summary>
        private void DragTop(DesignerItem item, SelectionService selectionService)
        {
            if (heightScale < 0)
            {
                return;
            }

            double top = Canvas.GetTop(item);

            if (heightScale != 1)
            {
                SetDragHeightInfo(item);
            }
            else
            {
                // Because only DragStarted sets it back, one delta without a height change makes
                // width drive image corner resizing for the rest of the drag.
                isHeightChange = false;
            }
        }

        /// <summary>
        /// Applies widthScale from the right edge; skipped when the scale is 1 or negative.
        /// </summary>
        private void DragRight(DesignerItem item, SelectionService selectionService)
        {
            if (widthScale < 0)
            {
                return;
            }

            if (widthScale != 1)
            {
                SetDragWidthInfo(item);
            }
        }

        /// <summary>
        /// Applies heightScale from the bottom edge, with the same isHeightChange rule as DragTop.
        /// </summary>
        private void DragBottom(DesignerItem item, SelectionService selectionService)
        {
            if (heightScale < 0)
            {
                return;
            }

            if (heightScale != 1)
            {
                SetDragHeightInfo(item);
            }
            else
            {
                isHeightChange = false;
            }
        }

        #endregion

        /// <summary>
        /// Finds, over all items, the smallest Left and Top and the smallest room to shrink (actual
        /// size minus MinWidth or MinHeight). An item with no Left or Top set makes that minimum 0.
        /// An empty sequence leaves all four at double.MaxValue.
        /// </summary>
        private void CalculateDragLimits(IEnumerable<DesignerItem> selectedItems, out double minLeft, out double minTop, out double minDeltaHorizontal, out double minDeltaVertical)
        {
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;
            foreach (DesignerItem item in selectedItems)
            {
                double left = Canvas.GetLeft(item);
                double top = Canvas.GetTop(item);

                minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);
  
                minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
                minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
            }
        }

        /// <summary>
        /// Finds, over all items, the smallest gap between an item's right or bottom edge and the
        /// canvas edge. E.g. canvas width 800, Left 600 and width 150 gives 50. An empty sequence
        /// leaves both at double.MaxValue.
        /// </summary>
        private void CalculateDragLimits(IEnumerable<DesignerItem> selectedItems, DesignerCanvas canvas,  out double minDeltaHorizontal, out double minDeltaVertical)
        {
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;

            foreach (DesignerItem item in selectedItems)
            {
                double left = Canvas.GetLeft(item);
                double top = Canvas.GetTop(item);

                minDeltaVertical = Math.Min(minDeltaVertical, canvas.ActualHeight - item.ActualHeight - top);
                minDeltaHorizontal = Math.Min(minDeltaHorizontal, canvas.ActualWidth - item.ActualWidth - left);
            }
        }

        /// <summary>
        /// Applies heightScale to one item by type. The target height is capped at canvas height
        /// minus padding, e.g. actual height 100 at scale 1.1 gives 110. It always ends by
        /// refreshing the item's RootItem group.
        /// </summary>
        public void SetDragHeightInfo(DesignerItem groupItem)
        {
            double height = Math.Min((designerCanvas.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING), groupItem.ActualHeight * heightScale); ;

            if (groupItem.IsFixScale)
            {
                groupItem.Height = Math.Min(height, designerCanvas.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING);
                // Fixed-scale width follows as height divided by ItemSacle, e.g. 110 with
                // ItemSacle 0.5 gives 220.
                groupItem.Width = groupItem.Height / groupItem.ItemSacle;

            }
            else if (groupItem.ChildTypeExtend == DesignerItemType.Image)
            {
                // A top or bottom middle handle on an image changes only height, so the image
                // ratio is not kept there.
                if (this.HorizontalAlignment == System.Windows.HorizontalAlignment.Center)
                {
                    groupItem.Height = Math.Min(height, designerCanvas.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING);
                }
                else if (isHeightChange)
                {
                    // Corner handle while height still drives: width is height times ItemSacle,
                    // e.g. 110 with 2 gives 220, capped at canvas width.
                    groupItem.Height = Math.Min(height, designerCanvas.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING);
                    groupItem.Width = Math.Min(groupItem.Height * groupItem.ItemSacle, designerCanvas.ActualWidth);
                }
            }
            else if (groupItem.ChildTypeExtend == DesignerItemType.PlateContent)
            {
                // Plate content takes the scaled height directly.
                groupItem.Height = height;

                UserControl approachUserControl = designerItem.Content as UserControl;
                if (approachUserControl != null)
                {
                    UserControl approachUC = approachUserControl.Content as UserControl;
                    if (approachUC != null)
                    {
                        Grid approachGrid = approachUC.Content as Grid;
                        if (approachGrid != null)
                        {
                            System.Windows.Controls.RichTextBox rb = approachGrid.Children[1] as System.Windows.Controls.RichTextBox;
                            height = RichTextBoxUtils.CalRichTextBoxHeight(rb);
                            height = Math.Max((groupItem.Height - GlobalConfig.ITMEPADDING), height);
                            DesignerCanvas designerCanvasParent = VisualTreeHelper.GetParent(groupItem) as DesignerCanvas;
                            if (designerCanvasParent != null && designerCanvasParent.ActualHeight != 0)
                            {

                                DesignerCanvas designerCanvasLast = VisualTreeHelper.GetParent(groupItem) as DesignerCanvas;
                                if (designerCanvasLast != null)
                                {
                                    height = Math.Min(designerCanvasLast.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING - GlobalConfig.ITMEPADDING, height);
                                }
                            }
                        }
                    }
                }

            }
            else if (groupItem.IsGroup)
            {
                // Groups keep their ratio: width is height times ItemSacle.
                groupItem.Height = height;
                groupItem.Width = groupItem.Height * groupItem.ItemSacle;
            }
            else if (groupItem.ChildTypeExtend == DesignerItemType.Table || groupItem.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
            {
                // Tables and browser items keep their size during the drag; only their named drag
                // rectangle is resized.
                Rectangle rectNeedChange = designerCanvas.Children.OfType<Rectangle>().ToList().Find(x => x.Name == "Rect" + groupItem.ID.ToString().Replace("-", ""));
                if (rectNeedChange != null)
                {
                    if (groupItem.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        // A browser item's rectangle gets 1.5 times the height, rounded, e.g. 110
                        // gives 165; a table's gets the height rounded.
                        rectNeedChange.Height = Math.Round(height * 1.5, 0);
                    }
                    else
                    {
                        rectNeedChange.Height = Math.Round(height, 0);
                    }
                    
                }
            }
            else
            {
                // Any other item only takes the new height.
                groupItem.Height = height;
            }
          
            GroupService.RefreashGroupItem(groupItem.RootItem, designerCanvas);

        }

        /// <summary>
        /// Applies widthScale to one item by type. It mirrors SetDragHeightInfo and caps the target
        /// width at canvas width minus padding before refreshing the RootItem group.
        /// </summary>
        public void SetDragWidthInfo(DesignerItem groupItem)
        {
            double width = Math.Min((designerCanvas.ActualWidth - GlobalConfig.DESIGNERCANVASPADDING), groupItem.ActualWidth * widthScale);

            if (groupItem.IsFixScale)
            {
                // Fixed-scale items react to width only on handles whose vertical alignment is
                // neither Top nor Bottom, since corner handles already resized them through
                // height. Height is then width times ItemSacle, e.g. 220 with 0.5 gives 110.
                if (VerticalAlignment != System.Windows.VerticalAlignment.Bottom && VerticalAlignment != System.Windows.VerticalAlignment.Top)
                {
                    groupItem.Width = Math.Min(width, designerCanvas.ActualHeight - GlobalConfig.DESIGNERCANVASPADDING);
                    groupItem.Height = groupItem.Width * groupItem.ItemSacle;
                }
            }
            else if (groupItem.ChildTypeExtend == DesignerItemType.Image)
            {
                // A left or right middle handle on an image changes only width, capped at canvas
                // width.
                if (this.VerticalAlignment == System.Windows.VerticalAlignment.Center)
                {
                    groupItem.Width = Math.Min(width, designerCanvas.ActualWidth);
                }
                else if (isHeightChange == false)
                {
                    groupItem.Width = Math.Min(width, designerCanvas.ActualWidth - GlobalConfig.DESIGNERCANVASPADDING);
                    groupItem.Height = Math.Min(groupItem.Width / groupItem.ItemSacle, designerCanvas.ActualHeight);
                }
            }
            else if (groupItem.IsGroup)
            {
                // Groups change width only on handles that are neither Top nor Bottom, and only if
                // the derived height stays above 20, e.g. 300 with ItemSacle 2 gives 150.
                if (VerticalAlignment != System.Windows.VerticalAlignment.Bottom && VerticalAlignment != System.Windows.VerticalAlignment.Top && ((width / groupItem.ItemSacle) > 20))
                {
                    groupItem.Width = width;
                    groupItem.Height = groupItem.Width / groupItem.ItemSacle;
                }
            }
            else if (groupItem.ChildTypeExtend == DesignerItemType.Table || groupItem.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
            {
                Rectangle rectNeedChange = designerCanvas.Children.OfType<Rectangle>().ToList().Find(x => x.Name == "Rect" + groupItem.ID.ToString().Replace("-", ""));
                if (rectNeedChange != null)
                {
                    if (groupItem.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                    {
                        // A browser item's rectangle gets 1.5 times the width, rounded; a table's
                        // gets the width rounded.
                        rectNeedChange.Width = Math.Round(width * 1.5, 0);
                    }
                    else
                    {
                        rectNeedChange.Width = Math.Round(width, 0);
                    }
                    
                }
            }
            else
            {
                // Any other item only takes the new width.
                groupItem.Width = width;
            }
            GroupService.RefreashGroupItem(groupItem.RootItem, designerCanvas);

        }
    }
}
