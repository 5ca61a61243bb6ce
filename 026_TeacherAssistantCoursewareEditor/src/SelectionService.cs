/*
 * Tracks which items on a DesignerCanvas are selected and keeps each item's IsSelected flag in
 * step with one shared list. Adding or removing an item also adds or removes the members returned
 * by GroupService.GetGroupMembers, and the root item of a grouped child is flagged with it. Most
 * public operations finish by calling designerCanvas.GetCurrentDesingerItem so the canvas can
 * refresh from the new selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core.Model;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 功能描述：SelectionService类实现常用的选择操作
    /// </summary>
    public class SelectionService
    {
        private DesignerCanvas designerCanvas;
        /// <summary>
        /// Created lazily by the CurrentSelection getter, so the field can still be null until that
        /// getter has run once.
        /// </summary>
        private List<ISelectable> currentSelection;
        public List<ISelectable> CurrentSelection
        {
            get
            {
                if (currentSelection == null)
                {
                    currentSelection = new List<ISelectable>();
                }
                return currentSelection;
            }
        }

        public SelectionService(DesignerCanvas canvas)
        {
            designerCanvas = canvas;
        }

        /// <summary>
        /// 全选。
        /// 将设计面板的子节点转换成ISelectable类型加入选择列表，
        /// 然后将IsSelected属性设置为true。
        /// </summary>
        public void SelectAll()
        {
            // ClearSelection goes through the CurrentSelection getter, which creates the list, so
            // the direct field use below cannot hit a null field.
            ClearSelection();
            if (designerCanvas.DisplayMode == DisplayMode.Design)
            {
                // In design mode every selectable child enters the list, but only top-level
                // DesignerItems (ParentID empty) get IsSelected set; grouped children are listed
                // without being flagged.
                currentSelection.AddRange(designerCanvas.Children.OfType<ISelectable>());
                var list = currentSelection.OfType<DesignerItem>().Where(item => item.ParentID == Guid.Empty);
                foreach (var item in list)
                {
                    item.IsSelected = true;
                }
            }
            else
            {
                // Outside design mode only Shape and Line items that are hit-test visible are
                // selected, and each of them is flagged.
                currentSelection.AddRange(designerCanvas.Children.OfType<DesignerItem>().
                    Where(item => (item.ChildTypeExtend == DesignerItemType.Shape || item.ChildTypeExtend == DesignerItemType.Line)
                    //如果IsHitTestVisible为true,则可以选中。
                     && item.IsHitTestVisible));
                currentSelection.ForEach(item => item.IsSelected = true);
            }
            designerCanvas.GetCurrentDesingerItem();
        }

        /// <summary>
        /// 选择单个节点
        /// </summary>
        /// <param name="item"></param>
        public void SelectOnlyOneItem(DesignerItem item)
        {
            // Already listed and selected: remove and unflag it. Listed but unflagged: remove and
            // re-add, which moves it to the end of the list, then flag it. Not listed: append and
            // flag it. Other selected items are left untouched.
            if (designerCanvas.SelectionService.CurrentSelection.Contains(item))
            {
                if (item.IsSelected)
                {
                    designerCanvas.SelectionService.CurrentSelection.Remove(item);
                    item.IsSelected = false;
                }
                else
                {
                    designerCanvas.SelectionService.CurrentSelection.Remove(item);
                    designerCanvas.SelectionService.CurrentSelection.Add(item);
                    item.IsSelected = true;
                }
            }
            else
            {
                designerCanvas.SelectionService.CurrentSelection.Add(item);
                item.IsSelected = true;
            }
            designerCanvas.GetCurrentDesingerItem();
        }

        /// <summary>
        /// 按下Ctrl键的情况下，选择一个或取消选择一个。
        /// </summary>
        /// <param name="item"></param>
        public void SelectOneItem(DesignerItem item)
        {
            // Toggles on the item's flag rather than on list membership, so group members are
            // added or removed with it.
            if (item.IsSelected)
            {
                designerCanvas.SelectionService.RemoveFromSelection(item);
            }
            else
            {
                // AddToSelection already refreshes by default, so the call below makes a second
                // refresh on this path.
                designerCanvas.SelectionService.AddToSelection(item);
            }
            designerCanvas.GetCurrentDesingerItem();
        }

        public void SelectItem(ISelectable item)
        {
            ClearSelection();
            AddToSelection(item);
        }

        /// <summary>
        /// The item must implement IGroupable, because the casts below are dereferenced without a
        /// null check. Passing false for the flag skips the refresh so callers can batch several
        /// additions.
        /// </summary>
        public void AddToSelection(ISelectable item, bool isRefreashCurrentList = true)
        {
            //加入到选择列表的时候需要把目标分组里面所有的Item也加进去
            var list = GroupService.GetGroupMembers(item as IGroupable, designerCanvas);
            foreach (ISelectable arrItem in list)
            {
                // The Contains check prevents duplicates when groups overlap or the item is
                // already listed.
                if (!(CurrentSelection.Contains(arrItem)))
                {
                    CurrentSelection.Add(arrItem);
                }
            }

            // A grouped child flags its root item as selected so the group shows as selected.
            if (!(item as IGroupable).IsGroup
                && (item as IGroupable).ParentID != Guid.Empty)
            {
                var designerItem = item as DesignerItem;
                if (designerItem != null)
                {
                    designerItem.RootItem.IsSelected = true;
                }
            }
            item.IsSelected = true;
            if (isRefreashCurrentList)
            {
                designerCanvas.GetCurrentDesingerItem();
            }
        }

        /// <summary>
        /// Unlike AddToSelection, this never calls GetCurrentDesingerItem, so callers must refresh
        /// the canvas themselves.
        /// </summary>
        public void RemoveFromSelection(ISelectable item)
        {
            //移除目标分组里面的所有Item出选择列表
            var list = GroupService.GetGroupMembers(item as IGroupable, designerCanvas);
            foreach (ISelectable arrItem in list)
            {
                CurrentSelection.Remove(arrItem);
            }

            //如果要移除的Item属于某个组，那么将其根组设为非选择
            if (!(item as IGroupable).IsGroup
                && (item as IGroupable).ParentID != Guid.Empty)
            {
                var designerItem = item as DesignerItem;
                if (designerItem != null)
                {
                    designerItem.RootItem.IsSelected = false;
                }
            }
            item.IsSelected = false;
        }

        /// <summary>
        /// For each top-level group in the selection that is a DesignerItem, it enables hit testing
        /// and clears IsHitClick. The list itself is unchanged.
        /// </summary>
        public void ClearHitTest()
        {
            foreach (var item in CurrentSelection)
            {
                if ((item as IGroupable).IsGroup && (item as IGroupable).ParentID == Guid.Empty)
                {
                    if (item as DesignerItem != null)
                    {
                        (item as DesignerItem).IsHitTest = true;
                        (item as DesignerItem).IsHitClick = false;
                    }
                }
            }
        }

        public void ClearSelection()
        {
            // Flags are reset before the list is cleared. Clearing first would leave the items
            // marked as selected.
            CurrentSelection.ForEach(item => item.IsSelected = false);
            CurrentSelection.Clear();
        }
    }
}
