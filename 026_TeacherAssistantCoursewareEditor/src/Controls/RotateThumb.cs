/*
 * Rotates the selected designer items by dragging a thumb around the dragged item's transform
 * origin. Drag start captures the center, the starting mouse vector, the item's angle and the
 * selection list. Each drag delta turns the mouse angle into an increment and applies it to every
 * rotatable selected item. Drag completion records one batched undo entry and lets the enclosing
 * group resize again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Core.Controls
{
    public class RotateThumb : Thumb
    {
        /// <summary>
        /// Vector from the rotation center to the mouse at drag start; every later mouse vector is
        /// measured against it.
        /// </summary>
        private Vector startVector;

        private Point centerPoint;
        /// <summary>
        /// The dragged item's angle at drag start, so the computed angle stays absolute instead of
        /// accumulating across deltas.
        /// </summary>
        private double initialAngle;
        private double angle;

        private DesignerItem designerItem;

        /// <summary>
        /// Top group of a dragged grouped child; it is set only at drag start and cleared again on
        /// completion.
        /// </summary>
        private DesignerItem rootItem;
        private DesignerCanvas designerCanvas;
        /// <summary>
        /// 防止组合项旋转多次发生撤销
        /// </summary>
        private List<DesignerItem> selectedDesignerItems;
        public RotateThumb()
        {
            this.DragDelta += new DragDeltaEventHandler(this.RotateThumb_DragDelta);
            this.DragStarted += new DragStartedEventHandler(this.RotateThumb_DragStarted);
            DragCompleted += RotateThumb_DragCompleted;
        }

        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            StreamResourceInfo streamResourceInfo = Application.GetResourceStream(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Cur1.cur", UriKind.Relative));
            this.Cursor = new Cursor(streamResourceInfo.Stream);

            #region 记录修改对象元素
            List<ChangeRepresentationObject> changeRepresentationObjectList = new List<ChangeRepresentationObject>();
            foreach (DesignerItem item in selectedDesignerItems)
            {
                // Top-level groups get an undo entry even when they are not themselves rotatable.
                if (item.AllowedRotate || item.IsGroup && item.ParentID == Guid.Empty)
                {
                    ChangeRepresentationObject crp = null;
                    double newAngle = item.ItemArrangementModel.RotateAngle;

                    crp = designerCanvas.UndoRedo.PushInUndoForRotate(new Point(VisualTreeHelper.GetOffset(item).X, VisualTreeHelper.GetOffset(item).Y), item.OriginalAngle, newAngle, item.OriginalPoint, item);
                    if (changeRepresentationObjectList != null)
                    {
                        changeRepresentationObjectList.Add(crp);
                    }
                }
            }

            // All changes go in as one undo step, so undoing a multi-item rotation reverts every
            // item together.
            if (changeRepresentationObjectList.Count > 0)
            {
                designerCanvas.UndoRedo.InsertObjectforUndoRedo(changeRepresentationObjectList);
            }
            #endregion

            if (rootItem != null)
            {
                // Re-enables the group's auto resizing that was suspended at drag start, then
                // refreshes its scale data for the new layout.
                rootItem.IsAutoSizeChange = true;


                GroupService.RefreashGroupScaleList(rootItem, designerCanvas);
                rootItem = null;
            }
        }

        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {

            StreamResourceInfo streamResourceInfo = Application.GetResourceStream(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/Images/Cur2.cur", UriKind.Relative));
            this.Cursor = new Cursor(streamResourceInfo.Stream);
            this.designerItem = this.DataContext as DesignerItem;
            if (this.designerItem != null)
            {
                this.designerCanvas = VisualTreeHelper.GetParent(this.designerItem) as DesignerCanvas;
                if (!designerItem.IsGroup && designerItem.ParentID != Guid.Empty && designerItem.RootItem != null && this.designerCanvas != null)
                {
                    #region 设置组合不允许发生调整改变
                    this.rootItem = GroupService.GetRootItem(this.designerItem, this.designerCanvas);
                    // Auto resizing of the group is switched off while the child turns; drag
                    // completion switches it back on.
                    rootItem.IsAutoSizeChange = false;
                    #endregion
                }
                selectedDesignerItems = new List<DesignerItem>();
                foreach (DesignerItem item in designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>())
                {
                    if (!selectedDesignerItems.Contains(item)&&item.IsSelected)
                    {
                        selectedDesignerItems.Add(item);
                    }
                }
                if (this.designerCanvas != null)
                {
                    // The rotation center is the item's transform origin, converted to canvas
                    // coordinates so it matches the mouse positions read later.
                    this.centerPoint = designerItem.TranslatePoint(
                        new Point(designerItem.ActualWidth * designerItem.RenderTransformOrigin.X,
                                  designerItem.ActualHeight * designerItem.RenderTransformOrigin.Y),
                        designerCanvas);



                    Point startPoint = Mouse.GetPosition(designerCanvas);
                    this.startVector = Point.Subtract(startPoint, this.centerPoint);

                    this.initialAngle = this.designerItem.ItemArrangementModel.RotateAngle;

                }
            }
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Group layout is refreshed on each delta before the new angle is applied.
            GroupService.RefreashGroupItem(rootItem, designerCanvas);
            Point currentPoint = Mouse.GetPosition(designerCanvas);
            Vector deltaVector = Point.Subtract(currentPoint, this.centerPoint);

            // AngleBetween gives signed degrees from -180 to 180; negative results are shifted by
            // 360, so -30 becomes 330.
            angle = Vector.AngleBetween(this.startVector, deltaVector);
            if (angle < 0)
            {
                angle = initialAngle + (360 + Math.Round(angle, 0));
            }
            else
            {
                angle = initialAngle + Math.Round(angle, 0);
            }

            // Example: a start angle of 40 plus 330 gives 370, which becomes 10. Any result above
            // 359 wraps around by 360.
            if (angle > 359)
            {
                angle = angle % 360;
            }

            // Turns the target angle into an increment from the dragged item's current angle, so a
            // target of 10 and a current angle of 5 give 5; adding that same increment to every
            // item keeps their relative angles.
            angle = angle - designerItem.ItemArrangementModel.RotateAngle;
            foreach (DesignerItem item in selectedDesignerItems)
            {
                if (item.AllowedRotate && item.IsSelected)
                {
                    item.ItemArrangementModel.RotateAngle += angle;
                }
            }
        }
    }
}
