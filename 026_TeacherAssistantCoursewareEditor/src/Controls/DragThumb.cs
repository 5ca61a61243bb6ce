/*
 * Moves a designer item on its canvas while the thumb is dragged, and stops the item's root group
 * from auto sizing during that drag. Drag start finds the root group through GroupService and
 * turns its auto sizing off. Each delta is passed to the item's SetControlLocation only while the
 * canvas mouse point is inside the canvas less a margin on the right and bottom. Drag completion
 * turns auto sizing back on, refreshes that group's scale list and forgets the group.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Interface;

namespace TeacherAssistant.CoursewareEditor.Core.Controls
{
    /// <summary>
    /// 自定义控件 拖拽的游标
    /// </summary>
    public class DragThumb : Thumb
    {
        /// <summary>
        /// 边框控件与边框的距离
        /// </summary>
        private const int cursorPadding = 10;

        /// <summary>
        /// 临时控件
        /// </summary>
        private DesignerItem designerItem;

        /// <summary>
        /// Root group found at drag start and kept until drag completion, so that same group gets
        /// auto sizing back; it stays null when the dragged item is a group or has no parent.
        /// </summary>
        private DesignerItem rootItem;

        private DesignerCanvas designerCanvas;

        public DragThumb()
        {
            this.DragStarted += new DragStartedEventHandler(this.DragThumb_DragStarted);
            this.DragDelta += new DragDeltaEventHandler(this.DragThumb_DragDelta);
            this.DragCompleted += new DragCompletedEventHandler(this.DragThumb_DragCompleted);
            this.Loaded += new RoutedEventHandler(this.DragThumb_Loaded);
        }

        /// <summary>
        /// 拖动开始
        /// </summary>
        /// <param name="sender">T</param>
        /// <param name="e">E</param>
        private void DragThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.designerItem = DataContext as DesignerItem;

            if (designerItem != null)
            {
                DesignerCanvas designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

                if (designerCanvas == null)
                {
                    return;
                }

                // Only a non-group item with a non-empty ParentID and a RootItem gets its root
                // looked up; dragging a group leaves rootItem as it was.
                if (!designerItem.IsGroup)
                {
                    if (designerItem.ParentID != Guid.Empty && designerItem.RootItem != null)
                    {
                        rootItem = GroupService.GetRootItem(designerItem, designerCanvas);

                        if (rootItem != null)
                        {
                            rootItem.IsAutoSizeChange = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 拖动结束
        /// </summary>
        /// <param name="sender">T</param>
        /// <param name="e">E</param>
        void DragThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var designerItem = DataContext as DesignerItem;

            if (designerItem != null)
            {
                DesignerCanvas designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

                /////调整组合控件大小
                if (rootItem != null)
                {
                    // Auto sizing is restored before the refresh, and rootItem is cleared
                    // afterwards so a later drag without a group does not touch this group again.
                    rootItem.IsAutoSizeChange = true;
                    GroupService.RefreashGroupScaleList(rootItem, designerCanvas);
                    rootItem = null;
                }
            }
        }

        /// <summary>
        /// 加在完成
        /// </summary>
        /// <param name="sender">T</param>
        /// <param name="e">E</param>
        private void DragThumb_Loaded(object sender, RoutedEventArgs e)
        {
            // Alpha 0 gives a fully transparent brush, so the thumb draws nothing but still has a
            // background that WPF hit testing can find.
            this.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
        }

        /// <summary>
        /// 拖动游标数据改变
        /// </summary>
        /// <param name="sender">T</param>
        /// <param name="e">E</param>
        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.designerItem = DataContext as DesignerItem;

            DesignerCanvas designer = designerItem == null ? null : VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

            if (designer != null)
            {
                // Example with cursorPadding 10 on an 800 by 600 canvas: a delta is applied only
                // while MousePoint.X is strictly between 0 and 790 and Y strictly between 0 and
                // 590; at X 795 that delta is dropped and the item stays put.
                if (designer.MousePoint.X > 0)
                {
                    if (designer.MousePoint.X < designer.ActualWidth - cursorPadding)
                    {
                        if (designer.MousePoint.Y > 0)
                        {
                            if (designer.MousePoint.Y < designer.ActualHeight - cursorPadding)
                            {
                                designerItem.SetControlLocation(designerItem, e);
                            }
                        }
                    }
                }
            }
        }
    }
}
