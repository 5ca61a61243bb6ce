/*
 * Chooses the property panel for whatever is selected on the current page of a Courseware. Before
 * choosing, Convert clears the math formula selection, cancels any shape drawing and clears
 * selected table cells. It then branches on the canvas's CurrentItemList. With no list, the panel
 * follows the canvas's item type. With one item, the panel depends on that item's type. With
 * several items, it shows a child picked inside a group, a single top-level group, or a shared
 * multi-item panel. Any exception is logged and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.Table.View;
using System.Windows.Controls;

using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.Converters
{
    /// <summary>
    /// 项目转换成对应属性
    /// </summary>
    public class ItemToPropertyConverter : ItemToPropertyConverterBase
    {
        /// <summary>
        /// 转换方法
        /// </summary>
        /// <param name="value">转换源</param>
        /// <returns>属性面板</returns>
        public static object Convert(object value)
        {
            // Any exception below is logged by the catch at the end and returns null instead of
            // propagating, including one from a missing page or canvas.
            try
            {
                //切换属性时暂停数学公式选中
                ClearMathSelect();
                System.Windows.Controls.UserControl ucTop;
                // A null value or a value that is not a Courseware gives null after logging.
                Courseware courseware = value as Courseware;

                if (courseware == null)
                {
                    Logger.Log.Error("没有课件信息，无法构建属性面板");
                    return null;
                }

                // This list drives every branch below. A null list means no item list exists yet.
                List<DesignerItem> currentItemList = courseware.CurrentPage.DesingerCanvas.CurrentItemList;
                courseware.CurrentPage.DesingerCanvas.CancelDrawShape();

                if (currentItemList == null)
                {
                    DesignerItemType it = courseware.CurrentPage.DesingerCanvas.designerItemType;
                    return ElementFactory<DefaultElement>.CreateElementProperty(it, courseware) as System.Windows.Controls.UserControl;
                }
                else
                {
                    // Table cell clearing happens only when a list exists, and always before any
                    // branch returns.
                    ClearTableSelected(currentItemList); //清除已选中的表格单元格
                }

                // An empty list skips both branches and falls to the None panel at the end.
                if (currentItemList.Count == 1)//单个选中
                {
                    var designerItem = currentItemList[0];
                    if (designerItem != null && designerItem.ChildTypeExtend == DesignerItemType.Math)
                    {
                        return GetMathEditorProperty(designerItem, courseware);
                    }
                    else if (designerItem != null && designerItem.ChildTypeExtend == DesignerItemType.AtomicStructure)
                    {
                        return GetAtomicStructureProperty(designerItem, courseware);
                    }
                    else if (designerItem == null)
                    {
                        // A null entry in the list gets the empty None panel.
                        return ElementFactory<DefaultElement>.CreateElementProperty(DesignerItemType.None, courseware) as System.Windows.Controls.UserControl;
                    }
                    else if (designerItem.ChildTypeExtend == DesignerItemType.BackgroundVideo || designerItem.ChildTypeExtend == DesignerItemType.BackgroundAudio)
                    {
                        // Background video and audio reuse the BasicVideo panel. The type is
                        // swapped to BasicVideo for the factory call and then set back, so the
                        // item keeps its real type afterwards.
                        var type = designerItem.ChildTypeExtend;
                        designerItem.ChildTypeExtend = DesignerItemType.BasicVideo;
                        ucTop = ElementFactory<DefaultElement>.CreateElementProperty(designerItem, courseware) as System.Windows.Controls.UserControl;
                        designerItem.ChildTypeExtend = type;
                        return ucTop;
                    }
                    else
                    {
                        return ElementFactory<DefaultElement>.CreateElementProperty(designerItem, courseware) as System.Windows.Controls.UserControl;
                    }
                }
                else if (currentItemList.Count > 1) //多选
                {
                    // Only items with IsSelected true count here. The group test and the
                    // multi-item panel below still use the whole list.
                    var selectedItem = currentItemList.Where(item => item.IsSelected).ToList();
                    //没有分组
                    if (selectedItem.Count() == 2)
                    {
                        // Two selected items, one top-level (empty ParentID) and one with a
                        // parent, are read as one item picked inside a group. The panel shown is
                        // the child's, the item with a non-empty ParentID.
                        if (selectedItem.Exists(item => item.ParentID == Guid.Empty)
                            &&
                            selectedItem.Exists(item => item.ParentID != Guid.Empty)
                        )
                        {
                            DesignerItem desItem = selectedItem.Where(item => item.ParentID != Guid.Empty).ToList()[0];
                            if (desItem != null && desItem.ChildTypeExtend == DesignerItemType.Math)
                            {
                                return GetMathEditorProperty(desItem, courseware);
                            }
                            else if (desItem != null && desItem.ChildTypeExtend == DesignerItemType.AtomicStructure)
                            {
                                return GetAtomicStructureProperty(desItem, courseware);
                            }
                            else if (desItem.ChildTypeExtend == DesignerItemType.BackgroundVideo || desItem.ChildTypeExtend == DesignerItemType.BackgroundAudio)
                            {
                                // Same BasicVideo swap and restore as in the single-item case.
                                var type = desItem.ChildTypeExtend;
                                desItem.ChildTypeExtend = DesignerItemType.BasicVideo;
                                ucTop = ElementFactory<DefaultElement>.CreateElementProperty(desItem, courseware) as System.Windows.Controls.UserControl;
                                desItem.ChildTypeExtend = type;
                                return ucTop;
                            }
                            else
                            {
                                return ElementFactory<DefaultElement>.CreateElementProperty(desItem, courseware) as System.Windows.Controls.UserControl;
                            }
                        }
                    }

                    //只有一个分组，显示分组属性
                    if (currentItemList.Where(item => item.IsGroup && item.ParentID == Guid.Empty).ToList().Count == 1)
                    {
                        //并且分组之外没有物件选中
                        if (!selectedItem.Exists(item => item.ParentID == Guid.Empty && !item.IsGroup))
                        {
                            // Reached when exactly one top-level group is in the list and no
                            // selected item is a top-level non-group. The group's own panel is
                            // shown, e.g. for a group plus its selected members.
                            DesignerItem groupItem = currentItemList.Where(item => item.IsGroup && item.ParentID == Guid.Empty).ToList()[0];

                            return ElementFactory<DefaultElement>.CreateElementProperty(groupItem, courseware) as System.Windows.Controls.UserControl;
                        }
                    }

                    // Every other multi-item case, such as three ungrouped shapes, gets one panel
                    // built from the whole list by the MultipleControl factory.
                    ucTop = ElementFactory<MultipleControl>.CreateElementPropertyByT(currentItemList, courseware) as System.Windows.Controls.UserControl;
                }
                else
                {
                    return ElementFactory<DefaultElement>.CreateElementProperty(DesignerItemType.None, courseware) as System.Windows.Controls.UserControl;
                }
                // Only the multi-item fallback reaches this line, because every other branch
                // returns early.
                return ucTop;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("ItemToPropertyConverter Error[{0}].", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 清除已选中的表格单元格
        /// </summary>
        /// <param name="designerItemList">选中列表</param>
        private static void ClearTableSelected(List<DesignerItem> designerItemList)
        {
            // For each non-table item, this finds its DesignerCanvas parent and calls RemoveSelect
            // on every table on that canvas. Table items skip the lookup, so a list holding only
            // tables clears nothing. Several items on one canvas repeat the same clearing.
            foreach (var item in designerItemList)
            {
                if (item.ChildTypeExtend != DesignerItemType.Table)
                {
                    // Items whose direct visual parent is not a DesignerCanvas are skipped.
                    DesignerCanvas dcnvas = VisualTreeHelper.GetParent(item) as DesignerCanvas;
                    if (dcnvas != null)
                    {
                        var tables = (dcnvas.Children).OfType<DesignerItem>();
                        foreach (var table in tables)
                        {
                            if (table.ChildTypeExtend == DesignerItemType.Table)
                            {
                                // A table's Content is cast to TableControl to reach its cell
                                // selection.
                                var tableControl = ((table.Content as TableControl));
                                //清除已选中的表格单元格
                                tableControl.RemoveSelect();
                            }
                        }
                    }
                }
            }
        }
    }
}
