/*
 * Static helpers behind the editor's selection commands on a DesignerCanvas: copying selected
 * items to the clipboard as XML, deleting them in design or play mode, grouping and ungrouping,
 * and checking whether the clipboard holds pasteable data. Deletes and group changes record
 * ChangeRepresentationObject entries through canvas.UndoRedo while they remove or add elements in
 * canvas.Children. Group membership lives in each item's ParentID and RootItem and in the group's
 * OrgGroupScaleList, and GroupService is called to rebuild these links after a change.
 * Serialization writes a resources list followed by one DesignerItem element per item, holding
 * layout, flags, XAML-saved models, control properties and the item's animations from the parent
 * canvas's AniManager. Smaller helpers filter keys for text input, copy one animation onto every
 * descendant of a group, and add or remove a named outline rectangle that stores and restores an
 * item's size and position.
 */
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Interface;
using System.Xml.Linq;
using System.Windows;
using System;
using System.Windows.Markup;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Xml.XPath;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.Core.Common
{
    /// <summary>
    /// Holds no state of its own. Every member is static and works only on the canvas, selection
    /// service and undo/redo service it is given.
    /// </summary>
    public class CommonClass
    {

        /// <summary>
        /// 对当前选择元素执行复制命令
        /// </summary>
        public static void CopyCurrentSelection(DesignerCanvas currentDesignerCanvas)
        {
            // A null canvas makes copy a no-op.
            if (currentDesignerCanvas == null)
                return;
            // Errors in serialization or clipboard access are logged with their message and not
            // rethrown, so the copy command does not throw to its caller once the canvas is
            // non-null.
            try
            {
                // Only DesignerItem entries of the selection are copied. Other selected elements
                // are ignored.
                var selectedItems = currentDesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
                if (selectedItems != null)
                {
                    foreach (var item in selectedItems)
                    {
                        // Each copied item is stamped with the current page's guid, so the
                        // serialized PageGuid element names the page the copy came from.
                        item.CoursePageGuid = currentDesignerCanvas.CurrentCoursePage.PageGuid;
                    }
                    // SerializeDesignerItems also reads each item's animations from its visual
                    // parent canvas, so the items must still be on the canvas at this point.
                    var selectedElementsXaml = SerializeDesignerItems(selectedItems);            //序列化后的元素XML
                    // The clipboard payload is a Root element wrapping the DesignerItems element.
                    var newXML = new XElement("Root");
                    newXML.Add(selectedElementsXaml);
                    if (currentDesignerCanvas.UndoRedo.Course != null)
                    {
                        // When a course is loaded, the X and Y offsets of every page's canvas are
                        // reset to zero after each copy.
                        foreach (var member in currentDesignerCanvas.UndoRedo.Course.pageList)
                        {
                            member.DesingerCanvas.XOffset = 0;
                            member.DesingerCanvas.YOffset = 0;
                        }
                    }
                    // The XElement is stored under the XAML data format, the first format
                    // JudgeIsCanPaste looks for.
                    Clipboard.Clear();
                    Clipboard.SetData(DataFormats.Xaml, newXML);
                }
            }
            catch (Exception e) { CommonUtils.Logger.Log.Error("复制元素报错：" + e.Message); }
        }

        /// <summary>
        /// In Design mode the whole selection is deleted through DeleteSelectionMethod. In Play
        /// mode only Shape and Line items can be deleted, and other items stay. Any other display
        /// mode does nothing.
        /// </summary>
        public static void DeleteCurrentSelection(DesignerCanvas currentDesignerCanvas, DesignerItem designerItem = null)
        {
            if (currentDesignerCanvas.DisplayMode == DisplayMode.Design)
            {
                //当组内所有元素都当前选择，可能界面为只选择组，内部元素选择状态没有及时更新
                if (designerItem != null)
                {
                    // When the item is a top-level group, selected members inside groups (RootItem
                    // set) are deselected. This keeps DeleteSelectionMethod off its group-member
                    // branch, so it deletes the selection as plain items.
                    if (designerItem.IsGroup && designerItem.ParentID == Guid.Empty)
                    {
                        currentDesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(x => x.RootItem != null && x.IsSelected).ToList().ForEach(x => x.IsSelected = false);
                    }

                    DeleteSelectionMethod(currentDesignerCanvas);

                }
                else
                {
                    DeleteSelectionMethod(currentDesignerCanvas);
                }
            }
            else if (currentDesignerCanvas.DisplayMode == DisplayMode.Play)
            {
                var dataObject = new List<ChangeRepresentationObject>();

                if (designerItem != null)
                {
                    // In Play mode, a named item that is not a Shape or Line is left untouched.
                    if (designerItem.ChildTypeExtend != DesignerItemType.Shape && designerItem.ChildTypeExtend != DesignerItemType.Line)
                    {
                        return;
                    }
                    // A single Play-mode delete is recorded as one undo entry, then removed from
                    // both the canvas and the selection.
                    var pushDataObject = currentDesignerCanvas.UndoRedo.PushInUndoForDelete(designerItem, null, null);
                    if (pushDataObject != null)
                    {
                        dataObject.Add(pushDataObject);
                    }
                    if (dataObject.Count > 0)
                    {
                        currentDesignerCanvas.UndoRedo.InsertObjectforUndoRedo(dataObject);
                    }

                    designerItem.IsSelected = false;
                    currentDesignerCanvas.Children.Remove(designerItem);
                    currentDesignerCanvas.SelectionService.CurrentSelection.Remove(designerItem);
                }
                else
                {
                    // A batch Play-mode delete calls OnDeleted on each Shape or Line item and
                    // removes it from the canvas. No undo entries are recorded here.
                    foreach (var item in currentDesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>())
                    {
                        if (item.ChildTypeExtend != DesignerItemType.Shape && item.ChildTypeExtend != DesignerItemType.Line)
                        {
                            continue;
                        }
                        item.OnDeleted();
                        currentDesignerCanvas.Children.Remove(item);
                    }
                    // All selected items are deselected and the selection is emptied. Non-shape
                    // items stay on the canvas, unselected.
                    currentDesignerCanvas.SelectionService.CurrentSelection.ForEach(item => { item.IsSelected = false; });
                    currentDesignerCanvas.SelectionService.CurrentSelection.Clear();
                    // The current item list is dropped and z-indexes are recomputed after the
                    // removals.
                    currentDesignerCanvas.CurrentItemList = null;
                    currentDesignerCanvas.UpdateZIndex();
                }
            }
        }


        /// <summary>
        /// Deletes every item in the list. Each item's undo record gets NowTime set to mTime, so
        /// all records from one call share a single timestamp. OnDeleted runs before the record is
        /// taken, and the item leaves the canvas last.
        /// </summary>
        public static void DeleteAllItemMethod(List<DesignerItem> items, DesignerCanvas canvas, DateTime mTime)
        {

            List<ChangeRepresentationObject> dataObject = new List<ChangeRepresentationObject>();
            foreach (var item in items)
            {
                item.OnDeleted();
                var pushDataObject = canvas.UndoRedo.PushInUndoForDelete(item, null, null);
                pushDataObject.NowTime = mTime;
                if (pushDataObject != null)
                {
                    dataObject.Add(pushDataObject);
                }

                if (dataObject.Count > 0)
                {
                    canvas.UndoRedo.InsertObjectforUndoRedo(dataObject);
                }

                canvas.Children.Remove(item);

            }
            canvas.CurrentItemList = null;
        }

        /// <summary>
        /// Takes one of two paths. If any selected item sits inside a group (RootItem set), only
        /// those members are deleted, and groups left with at most one selected child are then
        /// dissolved by DeleteGroupMethod. Otherwise every selected item is deleted in ascending
        /// ZIndex order.
        /// </summary>
        public static void DeleteSelectionMethod(DesignerCanvas canvas)
        {
            List<ChangeRepresentationObject> dataObject = new List<ChangeRepresentationObject>();
            ChangeRepresentationObject pushDataObject = new ChangeRepresentationObject();

            // These are the selected items that belong to a group.
            var selectComponentRoots =
                    canvas.SelectionService.CurrentSelection.OfType<DesignerItem>().
                        Where(x => x.RootItem != null && x.IsSelected).ToList();
            if (selectComponentRoots.Any())
            {
                DesignerItem targetRootItem = null;
                foreach (var item in selectComponentRoots)
                {
                    item.OnDeleted();
                    pushDataObject = canvas.UndoRedo.PushInUndoForDelete(item, null, null);
                    if (pushDataObject != null)
                    {
                        dataObject.Add(pushDataObject);
                    }

                    if (dataObject.Count > 0)
                    {
                        canvas.UndoRedo.InsertObjectforUndoRedo(dataObject);
                    }

                    item.IsSelected = false;
                    canvas.Children.Remove(item);
                    canvas.SelectionService.CurrentSelection.Remove(item);
                    // The last removed member is remembered. Only its root group is refreshed
                    // after the loop, even when members of several groups were deleted.
                    targetRootItem = item;
                }
                // This runs after the members have left CurrentSelection, so DeleteGroupMethod
                // counts only the children that are still selected.
                DeleteGroupMethod(canvas, dataObject);
                if (targetRootItem != null && targetRootItem.RootItem != null)
                {
                    canvas.CurrentItemList = null;
                    // The root group's member list and scale ratios are rebuilt without the
                    // removed members.
                    GroupService.RefreashGroupItem(targetRootItem.RootItem, canvas);
                    GroupService.RefreashGroupScaleList(targetRootItem.RootItem, canvas);
                    // GetCurrentDesingerItem repopulates CurrentItemList. If exactly one non-group
                    // item remains, it is selected again.
                    canvas.GetCurrentDesingerItem();
                    if (canvas.CurrentItemList != null)
                    {
                        if (canvas.CurrentItemList.Count == 1)
                        {
                            if (!canvas.CurrentItemList[0].IsGroup)
                                canvas.CurrentItemList[0].IsSelected = true;
                        }
                    }
                }
                return;
            }
            else
            {
                // Ascending ZIndex order means undo records are taken from the bottom item to the
                // top one.
                foreach (var item in canvas.SelectionService.CurrentSelection.OfType<DesignerItem>().OrderBy(item => item.ItemArrangementModel.ZIndex))
                {
                    item.OnDeleted();

                    // PlateImage and PlateMedia items are removed only when HavePlateControl is
                    // true. Otherwise only the flag is set. Example: with the flag false, the
                    // first delete leaves the item on the canvas and sets the flag to true, and
                    // the next delete removes it.
                    if (item.ChildTypeExtend == DesignerItemType.PlateImage ||
                        item.ChildTypeExtend == DesignerItemType.PlateMedia)
                    {
                        if (item.HavePlateControl)
                        {
                            pushDataObject = canvas.UndoRedo.PushInUndoForDelete(item, null, null);
                            if (pushDataObject != null)
                            {
                                dataObject.Add(pushDataObject);
                            }

                            if (dataObject.Count > 0)
                            {
                                canvas.UndoRedo.InsertObjectforUndoRedo(dataObject);
                            }
                            // For a Table item, its outline rectangle is removed first, writing
                            // the stored size and position back onto the item.
                            if (item.ChildTypeExtend == DesignerItemType.Table)
                            {
                                RemoveDragRect(item, canvas);
                            }
                            canvas.Children.Remove(item);
                        }
                        item.HavePlateControl = true;
                    }
                    else
                    {
                        pushDataObject = canvas.UndoRedo.PushInUndoForDelete(item, null, null);
                        if (pushDataObject != null)
                        {
                            dataObject.Add(pushDataObject);
                        }
                        if (dataObject.Count > 0)
                        {
                            canvas.UndoRedo.InsertObjectforUndoRedo(dataObject);
                        }
                        if (item.ChildTypeExtend == DesignerItemType.Table)
                        {
                            RemoveDragRect(item, canvas);
                        }
                        canvas.Children.Remove(item);
                    }
                }
                // After all removals, each item in the recorded undo entries plays its deletion
                // animation on the canvas.
                foreach (var animationElement in dataObject)
                {
                    var designerItem = (animationElement.UiElement as DesignerItem);
                    if (designerItem != null)
                    {
                        designerItem.DeletedAnimation(canvas);
                    }
                }
                // The selection is emptied and the canvas's item type, current list and z-order
                // are reset.
                canvas.SelectionService.CurrentSelection.ForEach(item => { item.IsSelected = false; });
                canvas.SelectionService.CurrentSelection.Clear();
                canvas.designerItemType = DesignerItemType.None;
                canvas.CurrentItemList = null;
                canvas.UpdateZIndex();
            }
        }

        /// <summary>
        /// Checks each selected group, in ZIndex order, for selected items whose ParentID is the
        /// group's ID. With zero such children, the group is simply deleted. With one, the group is
        /// deleted and the child moves up to the group's own parent. With two or more, the group is
        /// kept.
        /// </summary>
        private static void DeleteGroupMethod(DesignerCanvas canvas, List<ChangeRepresentationObject> dataobject)
        {
            var rootList = canvas.SelectionService.CurrentSelection.OfType<DesignerItem>()
                    .Where(x => x.IsGroup).OrderBy(x => x.ItemArrangementModel.ZIndex).ToList();
            // Maps a promoted child to the ParentID it had the first time it was promoted. If
            // nested groups collapse one after another, the undo record keeps that first parent id
            // instead of an intermediate one.
            Dictionary<DesignerItem, string> refreshRootList = new Dictionary<DesignerItem, string>();
            foreach (var rootitem in rootList)
            {
                List<DesignerItem> allChildItems = canvas.SelectionService.CurrentSelection.OfType<DesignerItem>()
                    .Where(x => x.ParentID.Equals(rootitem.ID)).ToList();
                if (allChildItems.Count <= 1)
                {
                    rootitem.OnDeleted();
                    rootitem.IsSelected = false;
                    canvas.Children.Remove(rootitem);
                    canvas.SelectionService.CurrentSelection.Remove(rootitem);
                    // This record covers the group alone. When a lone child exists, it is replaced
                    // below by one that also holds the child and its previous parent id.
                    var pushDataObject = canvas.UndoRedo.PushInUndoForDelete(rootitem, null, null);
                    if (allChildItems.Count == 1)
                    {
                        DesignerItem childrentoRoot = allChildItems[0];
                        string initClearID = childrentoRoot.ParentID.ToString();
                        if (refreshRootList.ContainsKey(childrentoRoot))
                        {
                            initClearID = refreshRootList[childrentoRoot];
                        }
                        else
                        {
                            refreshRootList.Add(childrentoRoot, initClearID);
                        }
                        // When the lone child is itself a group and the deleted group was nested,
                        // the child becomes its own root. Its hit flags are reset, RootItem is
                        // cleared, and GroupService rebuilds its root links, member list and scale
                        // list.
                        if (childrentoRoot.IsGroup && rootitem.ParentID != Guid.Empty)//解除多层轮廓粘连
                        {
                            childrentoRoot.IsHitTest = true;
                            childrentoRoot.IsHitClick = false;
                            childrentoRoot.RootItem = null;
                            GroupService.RefreashRootItems(childrentoRoot, childrentoRoot, canvas);
                            GroupService.RefreashGroupItem(childrentoRoot, canvas);
                            GroupService.RefreashGroupScaleList(childrentoRoot, canvas);
                        }
                        // The child takes the deleted group's parent. For a top-level group that
                        // is Guid.Empty, which makes the child top-level.
                        childrentoRoot.ParentID = rootitem.ParentID;


                        pushDataObject = canvas.UndoRedo.PushInUndoForDelete(rootitem, childrentoRoot, initClearID);
                    }
                    if (pushDataObject != null)
                    {
                        dataobject.Add(pushDataObject);
                    }

                    if (dataobject.Count > 0)
                    {
                        canvas.UndoRedo.InsertObjectforUndoRedo(dataobject);
                    }
                }
            }

        }

        /// <summary>
        /// Wraps the selected top-level, non-plate items in a new group item placed above
        /// everything. Steps: record each selected item's position as ratios of the group, push one
        /// undo entry, name the group, build its composite animation, select it, and drop the
        /// children's own animations.
        /// </summary>
        public static void GroupCurrentSelection(DesignerCanvas currentDesignerCanvas)
        {
            // Only items with no parent that are not plate controls become direct children.
            // Selected members of existing groups stay under their groups.
            var selectComponents =
                    currentDesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().
                        Where(item => item.ParentID == Guid.Empty && item.IsPlateControl == false);
            System.Windows.Rect rect = currentDesignerCanvas.GetBoundingRectangle(selectComponents);

            List<FrameworkElement> childItems = new List<FrameworkElement>();

            DesignerItem parent = GroupDesignerItems(ref rect, selectComponents, childItems, currentDesignerCanvas);
            // ZIndex is set to the child count before the group is added, so the group lands above
            // every existing element.
            parent.ItemArrangementModel.ZIndex = currentDesignerCanvas.Children.Count;
            parent.OriginalPoint = new Point(parent.ItemArrangementModel.LocationX, parent.ItemArrangementModel.LocationY);
            currentDesignerCanvas.Children.Add(parent);
            // Every selected DesignerItem, nested ones included, gets four ratios relative to the
            // group: width, height, left and top. Example: a 50-wide item whose left is 110, in a
            // group 220 wide whose left is 90, gives 50/220 ≈ 0.227 and (110 − 90)/220 ≈ 0.091.
            // When the bounding rect is larger than the item, the left and top are first shifted
            // by half the size difference.
            foreach (var selectItem in currentDesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>())
            {
                List<double> scaleList = new List<double>();
                System.Windows.Rect selectrect = currentDesignerCanvas.GetBoundingRectangle(selectItem);
                selectItem.ItemRect = selectrect;

                scaleList.Add(selectrect.Width / parent.Width);
                scaleList.Add(selectrect.Height / parent.Height);
                scaleList.Add((selectrect.Left + (selectrect.Width - selectItem.Width) / 2 - Canvas.GetLeft(parent)) / parent.Width);
                scaleList.Add((selectrect.Top + (selectrect.Height - selectItem.Height) / 2 - Canvas.GetTop(parent)) / parent.Height);
                // An existing entry is replaced, so each item has exactly one ratio list in the
                // group.
                if (parent.OrgGroupScaleList.ContainsKey(selectItem))
                {
                    parent.OrgGroupScaleList.Remove(selectItem);
                }
                parent.OrgGroupScaleList.Add(selectItem, scaleList);
            }
            List<ChangeRepresentationObject> dataObject = new List<ChangeRepresentationObject>();



            // The undo entry holds the new group and its direct children.
            var datasee = currentDesignerCanvas.UndoRedo.PushInUndoForGroup(parent, childItems, currentDesignerCanvas);

            dataObject.Add(datasee);
            if (dataObject.Count > 0)
            {
                currentDesignerCanvas.UndoRedo.InsertObjectforUndoRedo(dataObject);
            }
            parent.ItemName = currentDesignerCanvas.GetAnimationName(DesignerItemType.Group);
            // ItemSacle stores the aspect ratio. Example: a 220 × 120 group gives about 1.83.
            parent.ItemSacle = parent.Width / parent.Height;                          //记录组缩放尺寸

            currentDesignerCanvas.AnimationService.ComponsitAnimation(parent);
            currentDesignerCanvas.SelectionService.SelectItem(parent);
            // Children hide their own animation state once the group's composite animation exists.
            childItems.ForEach(t => { if (t is DesignerItem) (t as DesignerItem).AnimationShowStatus = false; });
            {
                // Removes every AnimationList entry that targets one of the direct children. The
                // index-- step undoes the shift caused by RemoveAt, so two matching entries in a
                // row are both removed.
                for (int index = 0; index < currentDesignerCanvas.AniManager.AnimationList.Count; index++)
                {
                    if (((IEnumerable<UIElement>)childItems).Contains(currentDesignerCanvas.AniManager.AnimationList[index].UiControl))
                    {
                        currentDesignerCanvas.AniManager.AnimationList.RemoveAt(index);
                        index--;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the group container from rect with a 10-unit margin on each side. Example: a rect
        /// at (100, 50), 200 × 100, gives a location of (90, 40), an arrangement size of 200 × 100,
        /// Padding of 10, and Width and Height each grown by 20. Each item is appended to
        /// childItems and linked to the group through ParentID and GroupService.
        /// </summary>
        public static DesignerItem GroupDesignerItems(ref System.Windows.Rect rect, IEnumerable<DesignerItem> items, List<FrameworkElement> childItems, DesignerCanvas canvas)
        {
            // Create a composite designer item Container
            DesignerItem groupArea = new DesignerItem();
            groupArea.ItemArrangementModel = new ArrangementModel();
            groupArea.ItemAnimationNameModel = new AnimationNameModel();
            groupArea.OrgGroupScaleList = new Dictionary<DesignerItem, List<double>>();
            groupArea.AllowedRotate = false;
            groupArea.CanCopy = false;
            groupArea.IsGroup = true;
            // The casts to uint drop any fraction. For example, 200.7 becomes 200.
            groupArea.ItemArrangementModel.Width = (uint)rect.Width;
            groupArea.ItemArrangementModel.Height = (uint)rect.Height;
            groupArea.ChildTypeExtend = DesignerItemType.Group;

            groupArea.ItemArrangementModel.LocationX = rect.Left - 10;
            groupArea.ItemArrangementModel.LocationY = rect.Top - 10;
            // The content is an empty Canvas. Member items stay on the main canvas and are tied to
            // the group only through ParentID and RootItem.
            Canvas groupPooling = new Canvas();
            groupArea.Content = groupPooling;
            foreach (var item in items)
            {
                childItems.Add(item);

                item.ParentID = groupArea.ID;
                GroupService.RefreashRootItem(item, groupArea, canvas);
            }
            groupArea.Padding = new Thickness(10);
            groupArea.Width += 20;
            groupArea.Height += 20;
            return groupArea;
        }

        /// <summary>
        /// Dissolves each selected top-level group. Its selected direct children become independent
        /// items and are reselected. The group is removed from the canvas, the selection and the
        /// animation list. All dissolved groups share a single undo insertion.
        /// </summary>
        public static void UnGroupCurrentSelection(DesignerCanvas currentDesignerCanvas)
        {

            // Only selected top-level groups are dissolved. A nested group released by this
            // becomes a top-level group, not ungrouped.
            var selectGroupItems = currentDesignerCanvas.SelectionService.CurrentSelection
                 .OfType<DesignerItem>()
                 .Where(item => item.IsGroup == true && item.ParentID == Guid.Empty).ToArray();//找出最顶层组
            // Selected members inside groups are deselected first.
            currentDesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>()
                 .Where(a => a.ParentID != Guid.Empty).ToList().ForEach(a => a.IsSelected = false);
            ChangeRepresentationObject dataObject = null;
            List<ChangeRepresentationObject> dataList = new List<ChangeRepresentationObject>();
            foreach (DesignerItem groupRoot in selectGroupItems)
            {
                // Only children that are currently in the selection are released from the group.
                var allChildItems = currentDesignerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>()
                    .Where(child => child.ParentID == groupRoot.ID);
                List<FrameworkElement> childItems = new List<FrameworkElement>();
                foreach (DesignerItem child in allChildItems)
                {
                    // Each child is detached by resetting its hit flags, RootItem and ParentID.
                    // Its animations are cleared, and all three animation names are set to the
                    // same fixed name.
                    child.IsHitTest = true;
                    child.IsHitClick = false;
                    child.RootItem = null;
                    child.ParentID = System.Guid.Empty;
                    childItems.Add(child);
                    currentDesignerCanvas.AnimationService.ClearItemAnimation(child);
                    child.ItemAnimationNameModel.DisapperName = "无"; child.ItemAnimationNameModel.ShowUpName = "无"; child.ItemAnimationNameModel.StressName = "无";

                    // A released child that is itself a group becomes the root of its own members,
                    // and its member list and scale ratios are rebuilt.
                    if (child.IsGroup)
                    {
                        GroupService.RefreashRootItems(child, child, currentDesignerCanvas);
                        GroupService.RefreashGroupItem(child, currentDesignerCanvas);
                        GroupService.RefreashGroupScaleList(child, currentDesignerCanvas);
                    }
                }
                // The undo entry is taken while the group is still on the canvas and the children
                // are already detached.
                dataObject = currentDesignerCanvas.UndoRedo.PushInUndoForUnGroup(groupRoot, childItems, currentDesignerCanvas);
                dataList.Add(dataObject);
                // The group's three animation names are also reset before it is removed from the
                // canvas and its animation is cleared.
                currentDesignerCanvas.SelectionService.RemoveFromSelection(groupRoot);

                //动画中的空指针问题
                groupRoot.ItemAnimationNameModel.DisapperName = "无"; groupRoot.ItemAnimationNameModel.ShowUpName = "无"; groupRoot.ItemAnimationNameModel.StressName = "无";
                currentDesignerCanvas.Children.Remove(groupRoot);
                currentDesignerCanvas.AnimationService.ClearItemAnimation(groupRoot);
                // Each released child is removed from the selection and added again through
                // AddToSelection. Group children have their root links refreshed once more.
                foreach (DesignerItem child in childItems)
                {
                    currentDesignerCanvas.SelectionService.RemoveFromSelection(child);
                    currentDesignerCanvas.SelectionService.AddToSelection(child, true);
                    if (child.IsGroup)
                    {
                        GroupService.RefreashRootItems(child, child, currentDesignerCanvas);
                    }
                }


                currentDesignerCanvas.UpdateZIndex();
                // Removes the group's own AnimationList entries. index-- compensates for the shift
                // caused by RemoveAt.
                for (int index = 0; index < currentDesignerCanvas.AniManager.AnimationList.Count; index++)
                {
                    if (currentDesignerCanvas.AniManager.AnimationList[index].UiControl == groupRoot)
                    {
                        currentDesignerCanvas.AniManager.AnimationList.RemoveAt(index);
                        index--;
                    }
                }
            }
            if (dataList.Count > 0)
            {
                currentDesignerCanvas.UndoRedo.InsertObjectforUndoRedo(dataList);
            }
            // Refreshes the property view through the optional GetPropertyGrid delegate, if one is
            // set.
            if (currentDesignerCanvas.GetPropertyGrid != null)
            {
                currentDesignerCanvas.GetPropertyGrid();
            }
        }




        /// <summary>
        /// Returns false for function, modifier, navigation, editing and system keys in the list,
        /// and for any key pressed while Ctrl is held. Returns true otherwise. Example: A alone
        /// gives true, Ctrl+A gives false, and Space gives false.
        /// </summary>
        public static bool CheckInputWord(Key keyValue)
        {
            switch (keyValue)
            {
                case Key.Escape:
                case Key.F1:
                case Key.F2:
                case Key.F3:
                case Key.F4:
                case Key.F5:
                case Key.F6:
                case Key.F7:
                case Key.F8:
                case Key.F9:
                case Key.F10:
                case Key.F11:
                case Key.F12:
                case Key.CapsLock:
                case Key.Tab:
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LWin:
                case Key.RWin:
                case Key.Space:
                case Key.Back:
                case Key.System:
                case Key.Apps:
                case Key.Enter:
                case Key.Sleep:
                case Key.Print:
                case Key.PrintScreen:
                case Key.Up:
                case Key.Down:
                case Key.Left:
                case Key.Right:
                case Key.Home:
                case Key.Prior:
                case Key.Next:
                case Key.Pause:
                case Key.Delete:
                case Key.NumLock:
                    return false;
                default:
                    // The Ctrl test reads the live keyboard modifier state, not the key argument.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        return false;
                    break;
            }
            return true;
        }

        #region 序列化相关



        /// <summary>
        /// Builds a DesignerItems element. It starts with a copy of the resources list for all
        /// items, then adds one DesignerItem element per item. Each item's Content must implement
        /// IElementControl, because its Save output becomes the DesignerItemControl element.
        /// </summary>
        public static XElement SerializeDesignerItems(IEnumerable<DesignerItem> designerItems)
        {
            XElement serializedItems = new XElement("DesignerItems",
                                                    new XElement(ItemListToFilesListInXML(designerItems.ToList())),
                                                                                       (from item in designerItems
                                                                                        select new
                                                                                        {
                                                                                            // Each "into a" step wraps the previous anonymous
                                                                                            // object, which is why the item is reached as
                                                                                            // a.a.a.item. The arrangement and animation-name
                                                                                            // models are saved as XAML strings by XamlWriter.
                                                                                            item,
                                                                                            itemArrangementModel = XamlWriter.Save(item.ItemArrangementModel)
                                                                                        } into a
                                                                                        select new
                                                                                        {
                                                                                            a,
                                                                                            itemAnimationNameModel = XamlWriter.Save(a.item.ItemAnimationNameModel)
                                                                                        }
                                                                                            into a
                                                                                            select new
                                                                                            {
                                                                                                // The animations depend on the item's visual parent
                                                                                                // being a DesignerCanvas.
                                                                                                a,
                                                                                                newAnimations = SerializeItemAnimation(a.a.item)
                                                                                            } into a

                                                                                        select new XElement("DesignerItem",
                                                                                                            new XElement("PageGuid", a.a.a.item.CoursePageGuid),
                                                                                                            new XElement("Left", Canvas.GetLeft(a.a.a.item)),
                                                                                                            new XElement("Top", Canvas.GetTop(a.a.a.item)),
                                                                                                            new XElement("Width", a.a.a.item.Width),
                                                                                                            new XElement("Height", a.a.a.item.Height),
                                                                                                            new XElement("ID", a.a.a.item.ID),
                                                                                                            new XElement("zIndex", Panel.GetZIndex(a.a.a.item)),
                                                                                                            new XElement("IsGroup", a.a.a.item.IsGroup),
                                                                                                            new XElement("ParentID", a.a.a.item.ParentID),
                                                                                                            new XElement("IsEditing", a.a.a.item.IsEditing),
                                                                                                            new XElement("IsSelected", a.a.a.item.IsSelected),
                                                                                                            new XElement("IsDragConnectionOver", a.a.a.item.IsDragConnectionOver),
                                                                                                            new XElement("Frame", a.a.a.item.Frame),

                                                                                                            new XElement("IsFixScale", a.a.a.item.IsFixScale),
                                                                                                            new XElement("HideDecoratorAlways", a.a.a.item.HideDecoratorAlways),
                                                                                                            new XElement("ShowDragDecorator", a.a.a.item.ShowDragDecorator),
                                                                                                            new XElement("ShowDecorator", a.a.a.item.ShowDecorator),
                                                                                                            new XElement("AllowedRotate", a.a.a.item.AllowedRotate),
                                                                                                            new XElement("ShowCenterResizer", a.a.a.item.ShowCenterResizer),
                                                                                                            new XElement("ShowCornerResizer", a.a.a.item.ShowCornerResizer),
                                                                                                            new XElement("CanCopy", a.a.a.item.CanCopy),
                                                                                                            new XElement("CanResizeHeight", a.a.a.item.CanResizeHeight),
                                                                                                            new XElement("ChildTypeExtend", a.a.a.item.ChildTypeExtend),
                                                                                                            new XElement("ItemArrangementModel", a.a.a.itemArrangementModel),
                                                                                                            new XElement("ItemAnimationNameModel", a.a.itemAnimationNameModel),

                                                                                                            new XElement("IsPlateControl", a.a.a.item.IsPlateControl),
                                                                                                            new XElement("DesignerItemControl", (a.a.a.item.Content as IElementControl).Save(new XElement("ControlProperty"))),
                                                                                                            a.newAnimations)));
            return serializedItems;
        }

        /// <summary>
        /// Collects the parent canvas's animations whose UiControl equals the item. Each Index
        /// element is overwritten with the animation's current position in AnimationList; for
        /// example, the third entry gets "2". Child animations keep their own Index value and are
        /// nested under a ChildAnimations element.
        /// </summary>
        public static XElement SerializeItemAnimation(DesignerItem item)
        {
            var animationSerializes = new XElement("NewAnimations");
            // The canvas is found through the visual tree, not passed in by the caller.
            var parentDc = VisualTreeHelper.GetParent(item) as DesignerCanvas;
            var parentAnimations = parentDc.AniManager.AnimationList.Where(t => t.UiControl.Equals(item)).ToList();
            foreach (var animation in parentAnimations)
            {
                var p = XDocument.Parse(animation.SerializeToXml()).Root;
                if (p != null && p.Element("Index") != null)
                    p.Element("Index").Value = parentDc.AniManager.AnimationList.IndexOf(animation).ToString();
                if (animation.ChildAnimationList.Count > 0)
                {
                    var childAnimations = new XElement("ChildAnimations");
                    foreach (var chilAnimation in animation.ChildAnimationList)
                    {
                        var cp = XDocument.Parse(chilAnimation.SerializeToXml()).Root;
                        if (cp != null && cp.Element("Index") != null)
                            cp.Element("Index").Value = chilAnimation.Index.ToString();
                        if (cp != null) childAnimations.Add(cp);
                    }
                    if (p != null) p.Add(childAnimations);
                }
                if (p != null) animationSerializes.Add(p);
            }
            return animationSerializes;
        }

        /// <summary>
        /// Single-item version of the resource list. Unlike the list version, it always adds the
        /// resource element, even when it is empty.
        /// </summary>
        private static XElement ItemToFilesListInXML(DesignerItem item)
        {
            var rootel = new XElement("resources");
            XElement respath = new XElement("resourcepath", RootPathConfig.GetResourcePath());
            rootel.Add(respath);
            XElement resourElement = new XElement("resource");
            resourElement = GetSubFileList(item, resourElement);
            rootel.Add(resourElement);
            return rootel;
        }

        /// <summary>
        /// Adds the resource element only when at least one resource was found, so items without
        /// resources produce just the resourcepath entry.
        /// </summary>
        public static XElement ItemListToFilesListInXML(List<DesignerItem> itemList)
        {
            var rootel = new XElement("resources");
            XElement respath = new XElement("resourcepath", RootPathConfig.GetResourcePath());
            rootel.Add(respath);
            var resourElement = GetFileList(itemList);
            if (resourElement != null && resourElement.HasElements)
                rootel.Add(resourElement);

            return rootel;
        }

        /// <summary>
        /// Accumulates the resources of all items into one shared resource element.
        /// </summary>
        public static XElement GetFileList(List<DesignerItem> itemList)
        {
            var resourElement = new XElement("resource");
            foreach (var designeritem in itemList)
            {
                resourElement = GetSubFileList(designeritem, resourElement);
            }
            return resourElement;
        }
        /// <summary>
        /// Content implementing IGetResourceXml adds one element per resource. Each element is
        /// named by ResourceName and has a herf attribute of "Resources\" plus the resource.
        /// Example: ResourceName image and resource a.png give &lt;image
        /// herf="Resources\a.png"/&gt;. Other content adds nothing.
        /// </summary>
        private static XElement GetSubFileList(DesignerItem designeritem, XElement resourElement)
        {
            var controlElement = designeritem.Content;

            if (controlElement is IGetResourceXml)
            {
                var item = controlElement as IGetResourceXml;
                var resourceName = item.ResourceName;
                var resourceList = item.GetResourceXml();
                foreach (var resourceItem in resourceList)
                {
                    resourElement.Add(new XElement(resourceName, new XAttribute("herf", "Resources\\" + resourceItem)));
                }
            }
            return resourElement;
        }

        #endregion
        /// <summary>
        /// 判断当前粘贴板是否可以进行粘贴操作
        /// </summary>
        /// <param name="designerCanvas"></param>
        public static void JudgeIsCanPaste(DesignerCanvas designerCanvas)
        {
            // Checks the clipboard for XAML (as written by copy), then a file drop list, then an
            // image, then OEM text. The first match sets CanPaste to true, and no match sets it to
            // false.
            if (Clipboard.ContainsData(DataFormats.Xaml))
            {
                designerCanvas.CanPaste = true;
                return;
            }
            if (Clipboard.ContainsFileDropList())
            {
                designerCanvas.CanPaste = true;
                return;
            }
            if (Clipboard.ContainsImage())
            {
                designerCanvas.CanPaste = true;
                return;
            }
            if (Clipboard.ContainsData(DataFormats.OemText))
            {
                designerCanvas.CanPaste = true;
                return;
            }
            designerCanvas.CanPaste = false;

        }

        /// <summary>
        /// For every canvas child whose ParentID is the group's ID, deserializes a fresh
        /// AnimationBase from aniElement, marks it as a child, targets it at that item, and adds it
        /// to aniBase.ChildAnimationList. Nested groups recurse with the same aniBase, so
        /// descendants at every depth share one flat child list.
        /// </summary>
        public static void SetAllChildItemAnimation(DesignerCanvas designer,DesignerItem parentItem, TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.AnimationBase aniBase, XElement aniElement)
        {
            foreach (var figure in designer.Children)
            {
                DesignerItem item = figure as DesignerItem;

                if (item != null && item.ParentID != Guid.Empty && item.ParentID == parentItem.ID)
                {
                    TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.AnimationBase childAnimationBase = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.AnimationBase.DeserializeFromXml(aniElement.ToString());
                    childAnimationBase.IsChild = true;
                    childAnimationBase.UiControl = item;
                    aniBase.ChildAnimationList.Add(childAnimationBase);
                    if (item.IsGroup)
                    {
                        SetAllChildItemAnimation(designer,item, aniBase, aniElement);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an outline rectangle named "Rect" plus the item's ID without hyphens, which is how
        /// RemoveDragRect finds it again. It is positioned at the item and drawn above everything
        /// with ZIndex 10000. CefGlueBrowser items get a rectangle 1.5 times their size; for
        /// example, 200 × 100 gives 300 × 150.
        /// </summary>
        public static void AddDragRect(DesignerItem item, DesignerCanvas canvas)
        {
            Rectangle rect = new Rectangle();
            rect.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#727171"));
            rect.Name = "Rect" + item.ID.ToString().Replace("-", "");
            canvas.Children.Add(rect);
            if (item.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
            {
                rect.Width = item.Width * 1.5;
                rect.Height = item.Height * 1.5;
            }
            else
            {
                rect.Width = item.Width;
                rect.Height = item.Height;
            }
            Canvas.SetLeft(rect, Canvas.GetLeft(item));
            Canvas.SetTop(rect, Canvas.GetTop(item));
            Canvas.SetZIndex(rect, 10000);
        }

        /// <summary>
        /// Reverses AddDragRect by finding the named rectangle and writing its size and position
        /// back onto the item, dividing by 1.5 for CefGlueBrowser items (300 × 150 becomes 200 ×
        /// 100). The rectangle is then removed. With no matching rectangle, the item is left
        /// unchanged.
        /// </summary>
        public static void RemoveDragRect(DesignerItem item, DesignerCanvas canvas)
        {
            var rectlist = canvas.Children.OfType<Rectangle>().ToList();
            var rect = rectlist.Find(x => x.Name == "Rect" + item.ID.ToString().Replace("-", ""));
            if (rect != null)
            {
                if (item.ChildTypeExtend == DesignerItemType.CefGlueBrowser)
                {
                    item.Width = rect.Width / 1.5;
                    item.Height = rect.Height / 1.5;
                }
                else
                {
                    item.Width = rect.Width;
                    item.Height = rect.Height;
                }
                Canvas.SetTop(item, Canvas.GetTop(rect));
                Canvas.SetLeft(item, Canvas.GetLeft(rect));
                canvas.Children.Remove(rect);
            }
        }
    }
}
