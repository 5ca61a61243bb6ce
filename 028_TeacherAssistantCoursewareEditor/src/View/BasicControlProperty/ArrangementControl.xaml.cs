/*
 * Code-behind for a property panel that edits the position, size and rotation of the designer
 * items selected on the current page. Each value-changed handler reads the selection from the
 * canvas of the DataContext's current page and keeps only items still flagged IsSelected. A lone
 * selected graffiti item is moved directly by the X or Y input. Other edits resize the enclosing
 * group. Rotation changes made in rec go to the course's undo list once they complete. The X, Y,
 * width and height handlers also queue a message code chosen by the input's ButtonState.
 */
using System;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Input;

using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.View;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// ArrangementControl.xaml 的交互逻辑
    /// </summary>
    public partial class ArrangementControl : UserControl
    {
        public ArrangementControl()
        {
            InitializeComponent();
            // Wires rec so that each completed angle change reaches ChangeAngleOperateCompleted
            // with its old and new values and can be undone.
            rec.OperateCompletedMethod = ChangeAngleOperateCompleted;
        }

        /// <summary>
        /// Yields null whenever DataContext is not an ArrangementViewModel, so every handler checks
        /// it before reading the selection.
        /// </summary>
        DesignerCanvas currentCanvas
        {
            get
            {
                if (DataContext is ViewModel.BasicControlProperty.ArrangementViewModel)
                {
                    return (DataContext as ViewModel.BasicControlProperty.ArrangementViewModel).Course.CurrentPage.DesingerCanvas;
                }

                return null;
            }
        }
        private void ChangeAngleOperateCompleted(double oldValue, double newValue)
        {
            // If DataContext is not the arrangement view model, the angle change is not recorded
            // for undo.
            ViewModel.BasicControlProperty.ArrangementViewModel arrangementViewModel = this.DataContext as ViewModel.BasicControlProperty.ArrangementViewModel;
            if (arrangementViewModel != null)
            {
                // The entry keeps the model together with both angles, so an undo can put OldValue
                // back on that same model.
                AngelChangedInArrangement angleChangeInArangement = new AngelChangedInArrangement()
                {
                    ArrangementModel = arrangementViewModel.ArrangementModel,
                    OldValue = oldValue,
                    NewValue = newValue
                };

                arrangementViewModel.Course.UndoRedo.PushActionUndoActionList(angleChangeInArangement);
            }
        }

        /// <summary>
        /// Both visibility properties default to Visible, so the size and rotation areas show
        /// unless a host sets them otherwise.
        /// </summary>
        public static readonly DependencyProperty SizeVisiableProperty =
            DependencyProperty.Register("SizeVisiable", typeof(Visibility), typeof(ArrangementControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 手绘控件区域大小控制框是否可见
        /// </summary>
        public Visibility SizeVisiable
        {
            get { return (Visibility)GetValue(SizeVisiableProperty); }
            set { SetValue(SizeVisiableProperty, value); }
        }

        public static readonly DependencyProperty RoateVisiableProperty =
            DependencyProperty.Register("RoateVisiable", typeof(Visibility), typeof(ArrangementControl), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// 旋转区域是否可用
        /// </summary>
        public Visibility RoateVisiable
        {
            get { return (Visibility)GetValue(RoateVisiableProperty); }
            set { SetValue(RoateVisiableProperty, value); }
        }

        /// <summary>
        /// Wraps out-of-range input instead of clamping it: null becomes 0, any negative value
        /// becomes 359, and anything above 359 becomes 0, so -5 gives 359 and 360 gives 0.
        /// </summary>
        private int ConvertRotateAngle(int? angle)
        {
            if (angle == null)
            {
                angle = 0;
            }

            if (angle < 0 && angle != null)
            {
                angle = 359;
            }
            else if (angle > 359 && angle != null)
            {
                angle = 0;
            }

            return angle.Value;
        }

        /// <summary>
        /// 改变X轴侧数值控件X值事件触发
        /// </summary>
        private void loactionX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {

            if (currentCanvas != null && currentCanvas.SelectionService.CurrentSelection != null)
            {
                // ToList lets the single-item branch index the result. Zero selected items falls
                // into the else branch and only refreshes groups.
                var items = currentCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.IsSelected).ToList();

                if (items.Count() == 1)
                {
                    DesignerItem item = items[0];
                    // Only graffiti controls are moved here. A single item of any other type gets
                    // no location change from this handler.
                    if (item.ChildTypeExtend == DesignerItemType.graffitiControl)
                    {
                        // SetControlLocation takes a relative offset, so the delta is the typed X
                        // minus the current Left: with Left 100 and typed 150 the item moves by
                        // 50, with no vertical movement.
                        item.SetControlLocation(item, new DragDeltaEventArgs(loactionX.Value - Canvas.GetLeft(item), 0));
                        item.ShowDecorator = true;
                    }
                }
                else
                {
                    RefreashGroupItem();
                }
            }

            // Runs even when no canvas or selection exists, so the message is queued for every
            // change of the input.
            this.SetMessageQueueManage(this.loactionX.ButtonState);
        }


        /// <summary>
        /// 改变Y轴侧数值控件Y值事件触发
        /// </summary>
        private void loactionY_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {

            if (currentCanvas != null && currentCanvas.SelectionService.CurrentSelection != null)
            {
                var items = currentCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.IsSelected).ToList();

                if (items.Count() == 1)
                {
                    DesignerItem item = items[0];
                    if (item.ChildTypeExtend == DesignerItemType.graffitiControl)
                    {
                        // Same offset rule as X, applied only to the vertical axis: with Top 80
                        // and typed 50 the item moves by -30.
                        item.SetControlLocation(item, new DragDeltaEventArgs(0, loactionY.Value - Canvas.GetTop(item)));
                        item.ShowDecorator = true;
                    }
                }
                else
                {
                    RefreashGroupItem();
                }
            }
            SetMessageQueueManage(loactionY.ButtonState);
        }





        /// <summary>
        /// 宽度改变事件
        /// </summary>
        private void LoactionWidth_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            if (currentCanvas != null && currentCanvas.SelectionService.CurrentSelection != null)
            {
                // Of the selected polygon items, only those whose content is a TwoNodeLine are
                // told about the width change. The resize itself is not done here.
                var items = currentCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.ChildTypeExtend.Equals(DesignerItemType.polygon) && item.IsSelected).ToList();
                foreach (var polygonItem in items)
                {
                    if (polygonItem.Content is TwoNodeLine)
                    {
                        polygonItem.ShowDecorator = true;
                        var line = polygonItem.Content as TwoNodeLine;
                        line.IsPropertyChange = true;
                        line.SetPropertyChange();
                    }
                }
            }
            // Called outside the canvas check because RefreashGroupItem returns early on its own
            // when there is no canvas or selection.
            RefreashGroupItem();
            this.SetMessageQueueManage(this.loactionWidth.ButtonState);
        }

        /// <summary>
        /// 高度改变事件
        /// </summary>
        private void LoactionHeight_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            RefreashGroupItem();
            this.SetMessageQueueManage(this.loactionHeight.ButtonState);
        }

        /// <summary>
        /// 保证控件水平方向停留在画布可见范围
        /// </summary>
        /// <param name="item">当前修改对象</param>
        private void CheckItemHorizontal(DesignerItem item)
        {
            // Both checks use the original Left: a Left of 1100 is reset to 1020, and a Left of
            // -300 with width 200 ends at -100, below 0, so it is reset to 0.
            double left = Canvas.GetLeft(item);

            if (left > 1024) Canvas.SetLeft(item, 1020);
            if (left + item.Width < 0) Canvas.SetLeft(item, 0);
        }

        /// <summary>
        /// 保证控件垂直方向停留在画布可见范围
        /// </summary>
        /// <param name="item">当前修改对象</param>
        private void CheckItemVertical(DesignerItem item)
        {
            double top = Canvas.GetTop(item);

            // Same rule vertically: a Top of 800 becomes 760, and an item whose bottom edge is
            // above 0 is moved to Top 0.
            if (top > 768) Canvas.SetTop(item, 760);
            if (top + item.Height < 0) Canvas.SetTop(item, 0);
        }

        /// <summary>
        /// 设置消息队列
        /// </summary>
        /// <param name="state"></param>
        public void SetMessageQueueManage(Boolean state)
        {
            // True queues the first code and false queues the second. The codes are passed as they
            // stand.
            if (state)
            {
                Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("DXSZ-BC010");
            }
            else
            {
                Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("DXSZ-BC011");
            }
        }

        private void ArrangementAngle_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            RefreashGroupItem();
        }

        /// <summary>
        /// Refreshes the group on every mouse move over rec, so group bounds follow the rotation
        /// while it is dragged.
        /// </summary>
        private void Rec_OnMouseMove(object sender, MouseEventArgs e)
        {
            RefreashGroupItem();
        }

        /// <summary>
        /// 控件位置、大小或角度改变之后，刷新组控件大小
        /// </summary>
        private void RefreashGroupItem()
        {
            if (currentCanvas == null || currentCanvas.SelectionService.CurrentSelection == null)
            {
                return;
            }
            // A selected child of a group has a non-empty ParentID and a RootItem. Only the first
            // such item's root is refreshed, and its scale list is rebuilt before its layout.
            var items = currentCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.IsSelected && item.ParentID != Guid.Empty && item.RootItem != null).ToList();
            if (items.Any())
            {
                DesignerItem root = items[0];
                GroupService.RefreashGroupScaleList(root.RootItem, currentCanvas);
                GroupService.RefreashGroupItem(root.RootItem, currentCanvas);
            }
            else
            {
                // With no grouped child selected, this looks for a selected top-level group and
                // marks only the first one for automatic size change.
                items = currentCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.IsSelected && item.ParentID == Guid.Empty && item.RootItem == null && item.IsGroup).ToList();
                if (items.Any())
                {
                    DesignerItem item = items[0];
                    item.IsAutoSizeChange = true;
                }
            }
        }

        /// <summary>
        /// Gives the same Courseware to all five numeric inputs. The handlers' canvas comes from
        /// DataContext instead.
        /// </summary>
        public void InitIntegerCourse(Courseware course)
        {
            loactionX.Course = course;
            loactionY.Course = course;
            loactionWidth.Course = course;
            loactionHeight.Course = course;
            arrangementAngle.Course = course;
        }

    }
}
