/*
 * Maintains nested grouping of DesignerItem elements on a DesignerCanvas, where each item points
 * to its parent group through ParentID and top-level items have an empty ParentID. Lookups follow
 * these ParentID links over the canvas children: GetRoot walks upward and GetGroupMembers walks
 * downward. Leaf members also cache their top-level group in RootItem, and each group keeps an
 * OrgGroupScaleList of per-member size and offset ratios measured against its own bounds. Loading
 * from XML goes through GroupTheItems, which turns saved group items into empty Canvas containers
 * and then fills RootItem and the ratio lists. Many methods overwrite the static groupCanvas with
 * their canvas argument, so the hit-test callbacks act on whichever canvas was passed last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.Core
{
    public class GroupService
    {
        /// <summary>
        /// Shared by every caller. It is written by GetInstance, by the property setter and by most
        /// methods that take a canvas, and it is read by HitTestFilter, which has no canvas
        /// parameter.
        /// </summary>
        private static DesignerCanvas groupCanvas;
        #region public methods
        /// <summary>
        /// 获取设计器画布
        /// </summary>
        public static DesignerCanvas GroupCanvas
        {
            get { return GroupService.groupCanvas; }
            set { GroupService.groupCanvas = value; }
        }


        /// <summary>
        /// 根据画布初始化
        /// </summary>
        /// <param name="canvas"></param>
        public static void GetInstance(DesignerCanvas canvas)
        {
            // Only stores the canvas in the shared static field; no instance is created.
            GroupService.GroupCanvas = canvas;
        }

        /// <summary>
        /// 获取该群组根目录节点
        /// </summary>
        /// <param name="item"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static IGroupable GetGroupRoot(IGroupable item, DesignerCanvas canvas)
        {
            // Only the IGroupable children of the canvas are searched, so if an ancestor ID is
            // missing among them, GetRoot yields null.
            GroupCanvas = canvas;
            IEnumerable<IGroupable> list = GroupCanvas.Children.OfType<IGroupable>();
            return GetRoot(list, item);
        }


        /// <summary>
        /// 获取当前组件根目录下的所有节点
        /// </summary>
        /// <param name="item"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static List<IGroupable> GetGroupMembers(IGroupable item, DesignerCanvas canvas)
        {
            GroupCanvas = canvas;
            IEnumerable<IGroupable> list = GroupCanvas.Children.OfType<IGroupable>();
            // Walks up to the top-level ancestor first, so the result is the whole tree that
            // contains item, root included, not just item's descendants. A null root gives an
            // empty list.
            IGroupable root = GetRoot(list, item);
            return GetGroupMembers(list, root);
        }
        #endregion

        #region private methods
        /// <summary>
        /// 获取该群组根目录节点
        /// </summary>
        /// <param name="list"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private static IGroupable GetRoot(IEnumerable<IGroupable> list, IGroupable node)
        {
            // Recursion ends at an item with an empty ParentID, and each step scans list for the
            // parent by ID. Example: leaf L has parent G2, G2 has parent G1, and G1's ParentID is
            // empty, so the result is G1. A null node is returned unchanged.
            if (node == null || node.ParentID == Guid.Empty) return node;
            foreach (var item in list)
            {
                if (item.ID == node.ParentID) return GetRoot(list, item);
            }
            // Reached when ParentID refers to no item in list, so a broken chain yields null
            // rather than the last ancestor found.
            return null;
        }

        /// <summary>
        /// 获取当前组件根目录下的所有节点
        /// </summary>
        /// <param name="item"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static List<IGroupable> GetGroupMember(IGroupable item, DesignerCanvas canvas)
        {
            GroupCanvas = canvas;
            IEnumerable<IGroupable> list = GroupCanvas.Children.OfType<IGroupable>();
            return GetGroupMember(list, item);
        }

        /// <summary>
        /// Leaves the parent itself out, unlike GetGroupMembers. Each direct child is expanded with
        /// GetGroupMembers, so every descendant at any depth is returned. Example: G1 with children
        /// A and G2, where G2 holds B, gives A, G2, B.
        /// </summary>
        private static List<IGroupable> GetGroupMember(IEnumerable<IGroupable> list, IGroupable parent)
        {
            if (parent == null) return new List<IGroupable>();
            List<IGroupable> childs = new List<IGroupable>();
            var members = list.Where(node => node.ParentID == parent.ID);
            foreach (var node in members)
            {
                childs.AddRange(GetGroupMembers(list, node));
            }
            return childs;
        }


        /// <summary>
        /// 获取当前Parent下的子节点与Parent
        /// </summary>
        /// <param name="list"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        private static List<IGroupable> GetGroupMembers(IEnumerable<IGroupable> list, IGroupable parent)
        {
            if (parent == null) return new List<IGroupable>();
            List<IGroupable> childs = new List<IGroupable>();
            // Adding parent before recursing gives pre-order: a group always comes before its own
            // members.
            childs.Add(parent);
            var members = list.Where(node => node.ParentID == parent.ID);
            foreach (var node in members)
            {
                childs.AddRange(GetGroupMembers(list, node));
            }
            return childs;
        }
        #endregion
        #region
        /// <summary>
        /// 根据组合根目录获取当前选中的内部Item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static DesignerItem GetRootItem(DesignerItem item, DesignerCanvas canvas)
        {
            GroupCanvas = canvas;
            // Searches only the current selection, so an unselected root yields null.
            // item.RootItem must be non-null, because the filter dereferences it once Any
            // enumerates.
            var groupItems = GroupCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(child => child.ID == item.RootItem.ID);
            if (groupItems.Any())
            {
                return groupItems.ToList()[0];
            }
            return null;
        }

        /// <summary>
        /// 获取根目录下所有组合内部的成员
        /// </summary>
        /// <param name="rootItem"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static IEnumerable<DesignerItem> GetGroupMemberByRoot(DesignerItem rootItem, DesignerCanvas canvas)
        {
            GroupCanvas = canvas;
            // Evaluated lazily against the selection at the moment of enumeration. Only selected
            // items whose RootItem equals rootItem are yielded.
            return GroupCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(child => child.RootItem != null && child.RootItem.Equals(rootItem));
        }


        /// <summary>
        /// 当子节点发生改变时重新计算点中区域的Rect
        /// </summary>
        public static void RefreashGroupItem(DesignerItem rootItem, DesignerCanvas canvas)
        {
            GroupCanvas = canvas;
            if (GroupCanvas != null && rootItem != null)
            {
                // Cleared even when no members are found, and before Width and Height are written
                // below.
                rootItem.IsAutoSizeChange = false;
                var listDesignerItems = GetGroupMemberByRoot(rootItem, canvas).ToList();
                if (listDesignerItems.Any())
                {
                    // The root is framed 10 units beyond its members on every side. Example:
                    // members bounded at X=100, Y=50 with size 200 by 100 give location (90, 40),
                    // size 220 by 120, and ItemSacle 220/120 ≈ 1.83.
                    Rect rect = GroupCanvas.GetBoundingRectangle(listDesignerItems);
                    rootItem.ItemArrangementModel.LocationX = rect.X - 10;
                    rootItem.ItemArrangementModel.LocationY = rect.Y - 10;
                    rootItem.Width = rect.Width + 20;
                    rootItem.Height = rect.Height + 20;
                    rootItem.ItemSacle = rootItem.Width / rootItem.Height;
                }
            }
        }


        /// <summary>
        /// 刷新组合内部节点的根目录
        /// </summary>
        /// <param name="item"></param>
        public static void RefreashRootItem(DesignerItem item, DesignerItem groupItem, DesignerCanvas designerCanvas)
        {
            // Top-level items are left untouched. For a nested group, IsHitTest is switched off
            // and its descendants, found through ParentID, are visited, so each leaf below it gets
            // RootItem set to groupItem. Leaves under deeper groups are reached more than once and
            // get the same value each time.
            if (item.ParentID != Guid.Empty)
            {
                if (item.IsGroup)
                {
                    item.IsHitTest = false;
                    var memberDesignerItems = GetGroupMember(item, designerCanvas);

                    foreach (IGroupable node in memberDesignerItems)
                    {
                        // Each member must be a DesignerItem, because the recursive call reads
                        // ParentID from it at once.
                        DesignerItem subitem = node as DesignerItem;
                        RefreashRootItem(subitem, groupItem, designerCanvas);
                    }
                }
                else
                    item.RootItem = groupItem;
            }
        }

        /// <summary>
        /// 刷新组合内部节点的根目录
        /// </summary>
        /// <param name="item"></param>
        public static void RefreashRootItems(DesignerItem item, DesignerItem rootItem, DesignerCanvas designerCanvas)
        {
            // Has no ParentID check and leaves IsHitTest alone, unlike RefreashRootItem, so it can
            // start from a top-level group. A leaf passed in directly simply gets rootItem.
            if (item.IsGroup)
            {
                var memberDesignerItems = GetGroupMember(item, designerCanvas);

                foreach (IGroupable node in memberDesignerItems)
                {
                    DesignerItem subitem = node as DesignerItem;
                    RefreashRootItems(subitem, rootItem, designerCanvas);
                }
            }
            else
            {
                item.RootItem = rootItem;
            }
        }

        /// <summary>
        /// 刷新节点相对于根目录Width与Height的比例
        /// </summary>
        /// <param name="groupItem"></param>
        public static void RefreashGroupScaleList(DesignerItem groupItem, DesignerCanvas canvas)
        {
            if (groupItem != null)
            {
                if (groupItem.OrgGroupScaleList == null)
                {
                    groupItem.OrgGroupScaleList = new Dictionary<DesignerItem, List<double>>();
                }
                // Only selected items whose RootItem is groupItem are measured; unselected members
                // keep whatever entry they had.
                var items = canvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.RootItem != null && item.RootItem.Equals(groupItem));
                foreach (var subitem in items)
                {
                    if (subitem.ParentID != Guid.Empty)
                    {
                        List<double> list = new List<double>();
                        // The entries are, in order: the width ratio, the height ratio, then the
                        // left and top of a box of the item's own Width and Height, centred in its
                        // bounding rect and measured from the group origin. Example: a group at
                        // left 100 with width 400, and a member with bounds left 150, width 120
                        // and Width 100, give 120/400 = 0.3 and (150 + 10 - 100)/400 = 0.15.
                        Rect rect = canvas.GetBoundingRectangle(subitem);
                        subitem.ItemRect = rect;
                        list.Add(rect.Width / groupItem.Width);
                        list.Add(rect.Height / groupItem.Height);
                        list.Add((rect.Left + (rect.Width - subitem.Width) / 2 - Canvas.GetLeft(groupItem)) / groupItem.Width);
                        list.Add((rect.Top + (rect.Height - subitem.Height) / 2 - Canvas.GetTop(groupItem)) / groupItem.Height);
                        // Existing entries are overwritten, whereas DoGroupRefreashScaleList keeps
                        // them.
                        if (groupItem.OrgGroupScaleList.ContainsKey(subitem))
                        {
                            groupItem.OrgGroupScaleList[subitem] = list;
                        }
                        else
                            groupItem.OrgGroupScaleList.Add(subitem, list);
                    }
                }
            }
        }

        public static bool CheckInSameGroup(List<DesignerItem> items, DesignerItem designerItem)
        {
            // Returns true if any item shares designerItem's non-null RootItem. The loop does not
            // stop at the first match, and designerItem itself, if it is in items with RootItem
            // set, counts as a match.
            bool flag = false;
            foreach (var item in items)
            {
                if (item.RootItem != null && designerItem.RootItem != null && item.RootItem.Equals(designerItem.RootItem))
                {
                    flag = true;
                }

            }
            return flag;
        }
        /// <summary>
        /// Returns selection to the top level. Outer items are selected and inner ones deselected,
        /// and each top-level group gets IsHitTest back to true, which stops HitTestFilter from
        /// selecting its inner leaves.
        /// </summary>
        public static void ClearItemSelected(List<DesignerItem> items, DesignerItem designerItem)
        {
            foreach (var item in items)
            {
                if (item.ParentID == Guid.Empty)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
                if (item.IsGroup && item.ParentID == Guid.Empty)
                {
                    item.IsHitClick = false;
                    item.IsHitTest = true;
                }
            }
        }

        /// <summary>
        /// 刷新组合的Rect与相对比例
        /// </summary>
        public static void RefreashGroupItem(DesignerCanvas designer)
        {
            // Only top-level groups are processed. Each one's size is reset to its bounding rect
            // with no padding, unlike the other RefreashGroupItem overload.
            var groups = designer.Children.OfType<DesignerItem>().Where(item => item.IsGroup && item.ParentID == Guid.Empty);
            foreach (DesignerItem group in groups)
            {
                var list = GroupService.GetGroupMember(group, designer);
                if (group.OrgGroupScaleList == null)
                {
                    group.OrgGroupScaleList = new Dictionary<DesignerItem, List<double>>();
                }
                Rect rect = designer.GetBoundingRectangle(group);
                group.ItemRect = rect;
                group.Width = group.ItemRect.Width;
                group.Height = group.ItemRect.Height;
                group.ItemSacle = group.Width / group.Height;
                foreach (var node in list)
                {
                    DesignerItem designerItem = node as DesignerItem;
                    if (designerItem != null && !designerItem.IsGroup)
                    {
                        List<double> rectList = new List<double>();
                        rectList.Add(designerItem.Width / group.Width);
                        rectList.Add(designerItem.Height / group.Height);
                        // (designerItem.Width - designerItem.Width)/2 is 0, so the offsets come
                        // straight from Canvas.GetLeft and GetTop. Example: a member at left 160
                        // in a group at left 100 with width 400 gives 0.15.
                        rectList.Add((Canvas.GetLeft(designerItem) + (designerItem.Width - designerItem.Width) / 2 - Canvas.GetLeft(group)) / group.Width);
                        rectList.Add((Canvas.GetTop(designerItem) + (designerItem.Height - designerItem.Height) / 2 - Canvas.GetTop(group)) / group.Height);
                        // An existing entry for the member is replaced, so running this twice on
                        // one group does not throw.
                        group.OrgGroupScaleList[designerItem] = rectList;
                        // Leaves are linked to the top-level group, not to any nested group
                        // between them.
                        designerItem.RootItem = group;
                    }
                    // Nested groups get IsHitTest false here, but no ratio entry and no RootItem.
                    if (designerItem != null && designerItem.IsGroup && designerItem.ParentID != Guid.Empty)
                    {
                        designerItem.IsHitTest = false;
                    }
                }
            }
        }
        /// <summary>
        /// 解析xml添加组合实体
        /// </summary>
        /// <param name="root"></param>
        /// <param name="designer"></param>
        public static void GroupTheItems(System.Xml.Linq.XElement root, DesignerCanvas designer)
        {
            // Takes only direct children of root that are named DesignerItem, have IsGroup "true"
            // and have an empty-Guid ParentID. Such elements must carry both attributes, because
            // Value is read without a null check. Nested groups are reached through the recursion
            // in DoGroupItems.
            foreach (var xe in root.Nodes().Select(x => x as System.Xml.Linq.XElement).Where(x => x.Name == "DesignerItem" && x.Attribute("IsGroup").Value == "true" && x.Attribute("ParentID").Value == Guid.Empty.ToString()))
            {
                GroupService.DoGroupItems(root, designer, xe);//解析每一个xml中的组合
            }
            // Member lists here come from ParentID links between canvas items, not from the XML.
            foreach (DesignerItem groupItem in designer.Children.OfType<DesignerItem>().Where(x => x.IsGroup && x.ParentID == Guid.Empty))
            {
                // The list includes groupItem itself, so the group also receives a ratio entry,
                // with width and height ratios of 1.
                var members = GetGroupMembers(groupItem, designer).OfType<DesignerItem>().ToList();
                foreach (var node in members)
                {
                    DesignerItem designerItem = node;
                    // Only top-level groups are visited, so a leaf's RootItem is its top-level
                    // group.
                    if (designerItem != groupItem && !designerItem.IsGroup && designerItem.ParentID != Guid.Empty)
                    {
                        designerItem.RootItem = groupItem;
                    }
                    if (designerItem.IsGroup && designerItem.ParentID != Guid.Empty)
                    {
                        designerItem.IsHitTest = false;
                    }
                    // Called for every member, including nested groups and the root, and entries
                    // that already exist are kept.
                    DoGroupRefreashScaleList(groupItem, designerItem, designer);
                }
            }
        }


        /// <summary>
        /// 读取xml时，递归添加组件
        /// </summary>
        /// <param name="xe"></param>
        /// <param name="designer"></param>
        /// <param name="ele"></param>
        public static void DoGroupItems(System.Xml.Linq.XElement xe, DesignerCanvas designer, System.Xml.Linq.XElement ele)
        {
            try
            {
                // Each call has its own try. If no canvas item or XML element has the ID, First
                // throws or the null element is dereferenced, and that exception is logged.
                // Sibling groups in the caller's loop are still processed.
                string id = ele.Attribute("ID").Value;
                xe.Nodes().Select(x => x as System.Xml.Linq.XElement).Where(x => x.Attribute("ParentID").Value == id);
                DesignerItem groupItem = designer.Children.OfType<DesignerItem>().First(x => x.ID.ToString() == id);
                groupItem.AllowedRotate = false;
                groupItem.IsGroup = true;
                // Width over height; for example, 300 by 150 gives 2. The content is then replaced
                // by an empty Canvas.
                groupItem.ItemSacle = groupItem.Width / groupItem.Height;
                groupItem.ChildTypeExtend = DesignerItemType.Group;
                Canvas canvas = new Canvas();
                groupItem.Content = canvas;
                // Members are taken from the canvas by ParentID. Only those that are groups
                // recurse, each looking up its own XML element by ID among xe's direct children.
                var members = designer.Children.OfType<DesignerItem>().Where(x => x.ParentID.ToString() == id).ToList();
                foreach (var item in members)
                {
                    if (item.IsGroup)
                    {
                        DoGroupItems(xe, designer, xe.Nodes().Select(x => x as System.Xml.Linq.XElement).FirstOrDefault(x => x.Attribute("ID").Value == item.ID.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
        /// <summary>
        /// Adds an entry only when the item has none, so the first ratios computed are kept. The
        /// width and height ratios use the item's own size, and the offsets use the same centring
        /// as RefreashGroupScaleList. ItemRect is stored only for items that have a parent.
        /// </summary>
        private static void DoGroupRefreashScaleList(DesignerItem groupItem, DesignerItem item, DesignerCanvas designer)
        {
            if (groupItem.OrgGroupScaleList == null)
            {
                groupItem.OrgGroupScaleList = new Dictionary<DesignerItem, List<double>>();
            }
            if (!groupItem.OrgGroupScaleList.ContainsKey(item))
            {
                List<double> list = new List<double>();
                Rect rect = designer.GetBoundingRectangle(item);
                if (item.ParentID != Guid.Empty)
                {
                    item.ItemRect = rect;
                }
                list.Add(item.Width / groupItem.Width);
                list.Add(item.Height / groupItem.Height);
                list.Add((rect.Left + (rect.Width - item.Width) / 2 - Canvas.GetLeft(groupItem)) / groupItem.Width);
                list.Add((rect.Top + (rect.Height - item.Height) / 2 - Canvas.GetTop(groupItem)) / groupItem.Height);
                groupItem.OrgGroupScaleList.Add(item, list);
            }
        }

        /// <summary>
        /// 检查能否组合
        /// </summary>
        /// <param name="designerCanvas"></param>
        /// <returns></returns>
        public static bool CheckCanGroup(DesignerCanvas designerCanvas)
        {
            // Grouping needs more than one selected top-level item, and none of them may be a
            // Table, a plate control or NetMedia. Example: two shapes and a table selected gives
            // false.
            var designerItems =
                designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.ParentID == Guid.Empty && (!item.IsPlateControl || item.ChildTypeExtend != DesignerItemType.Table || item.ChildTypeExtend != DesignerItemType.NetMedia)).ToList();
            if (designerItems.Count > 1)
            {
                if (!designerItems.Any(item => (item.ChildTypeExtend == DesignerItemType.Table || item.IsPlateControl || item.ChildTypeExtend == DesignerItemType.NetMedia)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查能否解组
        /// </summary>
        /// <param name="designerCanvas"></param>
        /// <returns></returns>
        public static bool CheckCanUnGroup(DesignerCanvas designerCanvas)
        {
            // True as soon as any selected top-level group exists; nested groups do not count.
            var designerItems =
               designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.IsGroup && item.ParentID == Guid.Empty);
            if (designerItems.Any())
            {
                return true;
            }
            return false;
        }
        #endregion


        #region 根据鼠标当前位置，获取点击内部Item
        /// <summary>
        /// 根据鼠标当前位置，获取点击内部Item
        /// </summary>
        /// <param name="designerCanvas"></param>
        public static void GetCurrentElement(DesignerCanvas designerCanvas)
        {
            // Must be set before HitTest, because HitTestFilter reads groupCanvas to select items.
            groupCanvas = designerCanvas;
            System.Windows.Media.PointHitTestParameters pointParams =
                new System.Windows.Media.PointHitTestParameters(groupCanvas.MousePoint);

            // WPF calls the filter for visuals while walking the tree and calls the result
            // callback for each hit under MousePoint. The filter always returns Continue, so
            // children are still examined.
            System.Windows.Media.VisualTreeHelper.HitTest(groupCanvas,
                 new System.Windows.Media.HitTestFilterCallback(HitTestFilter),
                 new System.Windows.Media.HitTestResultCallback(HitTestCallback),
                 pointParams);
        }

        /// <summary>
        /// 碰撞返回结果
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private static HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            // Stops at the first hit whose visual is a non-group DesignerItem; any other visual
            // lets the test continue.
            DesignerItem designerItem = result.VisualHit as DesignerItem;
            if (designerItem != null && !designerItem.IsGroup)
            {
                return HitTestResultBehavior.Stop;
            }
            else
            {
                return HitTestResultBehavior.Continue;
            }
        }

        /// <summary>
        /// 碰撞过滤器
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static System.Windows.Media.HitTestFilterBehavior HitTestFilter(System.Windows.DependencyObject o)
        {
            // Matches the exact runtime type name, so a DesignerItem subclass with another name
            // falls to the default branch and is never selected here.
            Type type = o.GetType();
            string name = type.Name;
            switch (name)
            {
                case "DesignerItem":
                    DesignerItem designerItem = o as DesignerItem;
                    // An inner leaf is selected only while its root group is selected and has
                    // IsHitTest false; ClearItemSelected sets that flag back to true for top-level
                    // groups.
                    if (designerItem != null && !designerItem.IsGroup && designerItem.RootItem != null && designerItem.RootItem.IsSelected && !designerItem.RootItem.IsHitTest)
                    {
                        groupCanvas.SelectionService.SelectItem(designerItem);
                        designerItem.IsSelected = true;
                    }
                    return HitTestFilterBehavior.Continue;

                default:
                    return HitTestFilterBehavior.Continue;
            }
        }

        #endregion

        #region 取得所有选中项

        /// <summary>
        /// 取得所有选中项
        /// </summary>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static List<UIElement> GetSelectItem(DesignerCanvas canvas)
        {
            // Selected items are first sorted by ascending ZIndex, and each group's members are
            // appended right after their top-level group.
            var selectItems = canvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(item => item.IsSelected).OrderBy(item => Panel.GetZIndex(item)).Select(item => item as UIElement).ToList();
            List<UIElement> selectedItems = new List<UIElement>();
            foreach (var ele in selectItems)
            {
                DesignerItem designerItem = ele as DesignerItem;
                if (designerItem != null)
                {
                    selectedItems.Add(ele);
                    if (designerItem.ParentID == Guid.Empty && designerItem.IsGroup)
                    {

                        // If no member of this top-level group is itself selected, all of its
                        // members found in the selection are added. If any member is selected,
                        // only the selected members appear, since they are already in selectItems.
                        if (!canvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Any(subitem => subitem.RootItem != null && subitem.RootItem.Equals(designerItem) && subitem.IsSelected))
                        {
                            foreach (var subitem in canvas.SelectionService.CurrentSelection.OfType<DesignerItem>().Where(subitem => subitem.RootItem != null && subitem.RootItem.Equals(designerItem)))
                            {
                                selectedItems.Add(subitem);//添加组中选中项
                            }
                        }
                    }
                }
            }
            // Final order is by descending ZIndex. OrderByDescending is stable, so items with
            // equal ZIndex keep the order in which they were added.
            return selectedItems.OrderByDescending(item => Panel.GetZIndex(item)).ToList();
        }
        #endregion

    }
}
