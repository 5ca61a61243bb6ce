/*
 * Records changes made on the design canvas as batches of ChangeRepresentationObject and replays
 * them backwards and forwards. Callers build records with the PushInUndoFor* factories and pass a
 * batch to InsertObjectforUndoRedo, which appends it to undoStack, empties redoStack and notifies
 * the registered delegate. Undo pops the newest batch and applies each record's stored values to
 * the canvas. For each record it builds an inverse through the RedoPushInUnDoFor* factories and
 * pushes that batch onto redoStack; Redo mirrors this back onto undoStack, so one batch moves
 * between the two lists. Every push in this class trims its target list to REDOLISTLENGTH batches,
 * and Container must be set before Undo, Redo or a delete snapshot runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Shape;
using TeacherAssistant.CoursewareEditor.PageManager;
using Quanevel.Common.ManageUserBehavior;
using System.Collections;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;



namespace TeacherAssistant.CoursewareEditor.Core
{
    //独立出来的撤销、恢复逻辑类，该类主要定义了待撤销的一些操作，以及撤销的操作
    public class UndoRedo : IUndoRedo
    {
        /// <summary>
        /// Cap on the batches kept in each list. When a push finds 20 batches already stored, it
        /// removes the oldest at index 0 first, so the count stays at 20.
        /// </summary>
        private  const int REDOLISTLENGTH = 20;
        /// <summary>
        /// The canvas that every Undo and Redo step acts on, through its Children, SelectionService
        /// and AniManager.AnimationList. It is set through Container.
        /// </summary>
        private  DesignerCanvas _designerCanvas;
        /// <summary>
        /// Used only to decide whether InsertObjectforUndoRedo notifies the delegate, and to supply
        /// the CoursewareID sent with that notification.
        /// </summary>
        public Courseware Course;
        private event EventHandler EnableDiasableUndoRedo;
        /// <summary>
        /// The end of the list is the top: Redo takes the last batch, and Undo appends its inverse
        /// batches here.
        /// </summary>
        public List<List<ChangeRepresentationObject>> redoStack = new List<List<ChangeRepresentationObject>>();//保存undo所撤销的操作，堆栈放最新undo的操作步骤
        /// <summary>
        /// Laid out like redoStack: the last batch is the one Undo replays next, and index 0 is the
        /// oldest, which is discarded first when the cap is reached.
        /// </summary>
        public List<List<ChangeRepresentationObject>> undoStack = new List<List<ChangeRepresentationObject>>();//保存每次用户的操作，堆栈放最新的操作步骤
        public UndoRedo()
        {
            undoStack.Clear();
            redoStack.Clear();


        }

        public void clearRedo()
        {
            redoStack.Clear();
        }
        public void clearUnRedo()
        {
            undoStack.Clear();
        }

        public int GetRedoStackCount()
        {
            return redoStack.Count;
        }
        public int GetUndoStackCount()
        {
            return undoStack.Count;

        }

        //插入用于undo,redo的数据
        public void InsertObjectforUndoRedo(List<ChangeRepresentationObject> objects)
        {
            // Keeps the list at REDOLISTLENGTH: with 20 batches stored, the oldest at index 0 is
            // removed before the new one is appended, which leaves 20.
            if ( undoStack != null && undoStack.Count >= REDOLISTLENGTH)
            {
                undoStack.RemoveAt(0);
            }
            undoStack.Add(objects);
            // A new edit starts a fresh history branch, so batches undone earlier can no longer be
            // redone.
            redoStack.Clear();

            // Notification runs only with a courseware attached and a delegate registered. The two
            // lists are updated either way.
            if (Course != null)
            {
                if (UndoRedoDelegateMethod.PushUndoMethod != null)
                {

                    List<ISelectable> items = null;
                    // Reads objects[0], so the batch must hold at least one record when
                    // notification runs. For an insert batch the delegate gets a list holding the
                    // inserted element when it implements ISelectable, or an empty list otherwise;
                    // any other batch sends null.
                    if (objects[0].Action == ActionType.Insert)
                    {
                        items = new List<ISelectable>();
                        ISelectable selectableItem = objects[0].UiElement as ISelectable;
                        if (selectableItem != null)
                        {
                            items.Add(selectableItem);
                        }
                    }

                    UndoRedoDelegateMethod.PushUndoMethod(Course.CoursewareID.ToString(), UndoRedoType.Undo, items);
                }
            }
        }



        
        //压入撤销用的数据
        public ChangeRepresentationObject PushInUnDoForZIndex(FrameworkElement frameworkElement, int oldZindex, int newIndex)
        {

            // Undo and Redo both apply OldZIndex and then queue a record with the two values
            // swapped. For Old 3 and New 5, an undo sets 3 and queues a record that Redo uses to
            // set 5.
            return new ChangeRepresentationObject()
            {
                Action = ActionType.ZIndex,
                UiElement = frameworkElement,
                OldZIndex = oldZindex,
                NewZIndex = newIndex
            };
        }

        public ChangeRepresentationObject PushInUnDoForBorderChange(List<CommonShapeDataModel> colorModel, List<Brush> oldBorderBuBrushes, List<Brush> newBorderBuBrushes)
        {
            // ColorModel and OldColorBrushes are parallel lists. Replay sets
            // ColorModel[j].ShapeStroke to OldColorBrushes[j], so the brush list needs at least as
            // many entries as the model list.
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlayBorderChange,
                ColorModel = colorModel,
                OldColorBrushes = oldBorderBuBrushes,
                NewColorBrushes = newBorderBuBrushes
            };
        }
        /// <summary>
        /// Same layout as the border record, but replay writes ShapeFill instead of ShapeStroke.
        /// </summary>
        public ChangeRepresentationObject PushInUnDoForBackChange(List<CommonShapeDataModel> colorModel, List<Brush> oldBorderBuBrushes, List<Brush> newBorderBuBrushes)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlayBackChange,
                ColorModel = colorModel,
                OldColorBrushes = oldBorderBuBrushes,
                NewColorBrushes = newBorderBuBrushes
            };
        }

        public ChangeRepresentationObject PushInUndoForAnimation(FrameworkElement frameworkElement,
            AnimationBase oldAnimationBase, AnimationBase newAmiAnimationBase, bool isAnimationEmpty, int animationIndex)
        {

            // IsAnimationEmpty tells replay to remove the entry at AnimationIndex instead of
            // putting OldAnimationBase back there. Old and New are swapped in each inverse record.
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Animation,
                UiElement = frameworkElement,
                OldAnimationBase = oldAnimationBase,
                NewAnimationBase = newAmiAnimationBase,
                IsAnimationEmpty = isAnimationEmpty,
                AnimationIndex = animationIndex
            };
        }

        public ChangeRepresentationObject PushInUndoForDeleteAnimation(FrameworkElement frameworkElement,
            AnimationBase oldAnimationBase, AnimationBase newAmiAnimationBase, bool isAnimationEmpty, int animationIndex)
        {

            // Has the same fields as an animation record. The DeleteAnimation action only selects
            // the replay branch, which puts OldAnimationBase back at AnimationIndex without
            // replacing the entry already at that position.
            return new ChangeRepresentationObject()
            {
                Action = ActionType.DeleteAnimation,
                UiElement = frameworkElement,
                OldAnimationBase = oldAnimationBase,
                NewAnimationBase = newAmiAnimationBase,
                IsAnimationEmpty = isAnimationEmpty,
                AnimationIndex = animationIndex
            };
        }

        public ChangeRepresentationObject PushInUndoForPageAnimation(
             AnimationBase oldAnimationBase, AnimationBase newAmiAnimationBase)
        {
            // The page animation is a single value, so replay assigns OldAnimationBase to it and
            // queues the pair swapped.
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PageAnimation,
                OldAnimationBase = oldAnimationBase,
                NewAnimationBase = newAmiAnimationBase,
            };
        }


        /// <summary>
        /// Snapshots the element's current animations before building the record, so it must be
        /// called while they are still in AniManager.AnimationList. Undoing the delete rebuilds
        /// them from this snapshot.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForDelete(FrameworkElement frameworkElement, FrameworkElement childElement = null, string oldParentId = null)
        {
            List<int> animaionIndex = new List<int>();
            XElement animaionNode = new XElement("NewAnimations");
            // The out arguments replace both initial values with the list positions and serialized
            // XML of every animation bound to the element.
            RefreashAnimation(frameworkElement, out animaionIndex, out animaionNode);
            return PushInUndoForDelete(frameworkElement, animaionIndex, animaionNode, childElement, oldParentId);
        }

        /// <summary>
        /// childElement is stored as GroupItem, an item whose ParentID replay rewrites from
        /// oldParentId. Both may be null, in which case replay leaves group state alone.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForDelete(FrameworkElement frameworkElement, List<int> animaionIndex, XElement animaionNode, FrameworkElement childElement = null, string oldParentId = null)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Delete,
                UiElement = frameworkElement,
                AniSerializeIndex = animaionIndex,
                AniSerializeXml = animaionNode,
                GroupItem = childElement,
                OldParentId = oldParentId
            };
        }


        /// <summary>
        /// Carries no animation snapshot. Undoing the insert captures one into this record before
        /// removing the element, and the inverse record that Redo later reads takes it from there.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForInsert(FrameworkElement frameworkElement)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Insert,
                UiElement = frameworkElement
            };
        }

        /// <summary>
        /// Used where the animations are already serialized. Redo rebuilds them with
        /// ReloadAnimation from AniSerializeXml and AniSerializeIndex.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForInsert(FrameworkElement frameworkElement, List<int> animaionIndex, XElement animaionNode)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Insert,
                UiElement = frameworkElement,
                AniSerializeIndex = animaionIndex,
                AniSerializeXml = animaionNode
            };
        }

        /// <summary>
        /// Margin is the Canvas Left and Top that replay moves the element back to. Width and
        /// height are zeroed because the move branches never read them.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForMove(Point margin, FrameworkElement frameworkElement)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Move,
                Margin = margin,
                height = 0,
                Width = 0,
                UiElement = frameworkElement
            };
        }

        
        /// <summary>
        /// All three values are targets applied on replay: the element is resized to width by
        /// height and placed at Margin.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForResize(Point margin,double width,double height , FrameworkElement frameworkElement)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Resize,
                Margin = margin,
                height = height,
                Width = width,
                UiElement = frameworkElement
            };
        }

        /// <summary>
        /// Undo and Redo read different fields of the same record: Undo applies OriginAngle at
        /// OriginPoint, and Redo applies FinalAngle at Margin. For a rotation from 0 to 45 with
        /// start (10,10) and end (12,8), undo shows 0 at (10,10) and redo shows 45 at (12,8).
        /// </summary>
        public ChangeRepresentationObject PushInUndoForRotate(Point margin, double originAngle, double finalAngle, Point originPos, FrameworkElement UIelement)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Rotate,
                Margin = margin,
                OriginAngle = originAngle,
                OriginPoint = originPos,
                FinalAngle = finalAngle,
                UiElement = UIelement
            };
        }

        /// <summary>
        /// Group and UnGroup records have identical fields, and the action decides the direction.
        /// Undoing a Group removes GroupItem from groupItemParent and frees ChildItems, while Redo
        /// rebuilds it; UnGroup works the other way round.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForGroup(FrameworkElement groupItem, List<FrameworkElement> childItems, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Group,
                GroupItem = groupItem,
                ChildItems = childItems,
                GroupItemParent = groupItemParent
            };
        }

        public ChangeRepresentationObject PushInUndoForUnGroup(FrameworkElement groupItem, List<FrameworkElement> childItems, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.UnGroup,
                GroupItem = groupItem,
                ChildItems = childItems,
                GroupItemParent = groupItemParent
            };
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to it fails to compile.
        /// </summary>
        [Obsolete("切换板式的撤销恢复已经在其他地方做了处理，by wangwu", true)]
        public ChangeRepresentationObject PushInUndoForPlateChange(List<FrameworkElement> oldChildItems, List<FrameworkElement> childItems, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlateChange,
                OldChildItems = oldChildItems,
                ChildItems = childItems,
                GroupItemParent = groupItemParent
            };
        }

        /// <summary>
        /// oldContent is the content put back into the DesignerItem newItem on replay. The content
        /// it replaces becomes the OldContent of the inverse record.
        /// </summary>
        public ChangeRepresentationObject PushInUndoForPlateControlChange(FrameworkElement oldContent, FrameworkElement newItem, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlateControlChange,
                OldContent = oldContent,
                UiElement = newItem,
                GroupItemParent = groupItemParent
            };

        }
        //样式改变
        public ChangeRepresentationObject PushInUndoForChangeStyle(System.Windows.FrameworkElement frameworkElement, string StyleName, string StyleValue)
        {
            // StyleValue is the value applied on replay. For Background, an empty string clears
            // the brush.
            return new ChangeRepresentationObject()
            {
                Action = ActionType.ChangeStyle,
                StyleName = StyleName,
                StyleValue = StyleValue,
                UiElement = frameworkElement
            };

        }

        //This is the mtd for redo
        public void Redo(int level)
        {

            // Replays up to level batches, newest first. A level of zero or less does nothing, and
            // the loop stops as soon as redoStack is empty.
            for (int i = 1; i <= level; i++)
            {
                //redo
                if (redoStack.Count == 0)
                {
                    return;
                }
                List<ChangeRepresentationObject> records = null;
                if (redoStack != null)
                {
                    // Pops the top batch before applying it, so a batch sits in only one of the
                    // two lists at a time.
                    records = redoStack[redoStack.Count - 1];
                    redoStack.RemoveAt(redoStack.Count - 1);
                }
                // Collects the inverse of each change applied; this becomes the batch pushed back
                // onto undoStack.
                List<ChangeRepresentationObject> objArr = new List<ChangeRepresentationObject>();
                // Within one batch, maps each group item to its ParentID string as first seen,
                // before any record in the batch rewrites it.
                Dictionary<DesignerItem, string> changedItems = new Dictionary<DesignerItem, string>();
                // Set when an animation or animation-delete record is replayed. It triggers the
                // reordering of the inverse batch at the end.
                bool isDealAnimation = false;
              
                foreach (ChangeRepresentationObject record in records)
                {
                    // Redoing a delete takes the element off the canvas and out of the selection
                    // and drops its animations. The inverse record keeps the stored animation
                    // snapshot so Undo can restore them.
                    if (record.Action == ActionType.Delete)
                    {
                        DesignerItem designerItem = record.UiElement as DesignerItem;
                        if (designerItem != null)
                        {
                            _designerCanvas.SelectionService.RemoveFromSelection(designerItem);
                            _designerCanvas.RemoveWrapper(designerItem);
                            if (record.GroupItem != null)
                            {
                                DesignerItem radioGroupItem = record.GroupItem as DesignerItem;
                                string groupParentId = radioGroupItem.ParentID.ToString();
                                // Later records that touch the same group reuse the first value.
                                // Example: a group with ParentID A and two records with
                                // OldParentId B. The first stores A and then sets B; the second
                                // still gets A, so undo restores A rather than B.
                                if (changedItems.ContainsKey(radioGroupItem))
                                {
                                    groupParentId = changedItems[radioGroupItem];
                                }
                                else
                                {
                                    changedItems.Add(radioGroupItem, groupParentId);
                                }
                                objArr.Add(RedoPushInUnDoForDelete(record.UiElement, record.AniSerializeIndex, record.AniSerializeXml, radioGroupItem, groupParentId));

                                // An empty or null OldParentId leaves the group's ParentID as it
                                // is.
                                if (!string.IsNullOrEmpty(record.OldParentId))
                                {
                                    radioGroupItem.ParentID = new Guid(record.OldParentId);
                                }

                                // A group item is made hit-testable with IsHitClick off, the same
                                // flag pair the code gives to top-level groups.
                                if (radioGroupItem.IsGroup)
                                {
                                    radioGroupItem.IsHitTest = true;
                                    radioGroupItem.IsHitClick = false;
                                }
                            }
                            else
                            {
                                objArr.Add(PushInUndoForDelete(record.UiElement, record.AniSerializeIndex, record.AniSerializeXml, null, null));
                            }

                            // Stops and removes every animation bound to the deleted element. The
                            // snapshot stored in the record is what brings them back.
                            DeletedAnimation(record.UiElement);
                        }
                    }
                    else if (record.Action == ActionType.Insert || record.Action == ActionType.Copy)
                    {
                        // Re-adds only an element that is not already on the canvas. If it is, no
                        // inverse record is made and the change leaves the history.
                        if (!this.Container.Children.Contains(record.UiElement))
                        {
                            _designerCanvas.AddWrapper(record.UiElement as DesignerItem);
                            // Rebuilds the element's animations from the snapshot taken when the
                            // insert was undone.
                            ReloadAnimation(record);
                            objArr.Add(PushInUndoForInsert(record.UiElement, record.AniSerializeIndex, record.AniSerializeXml));
                        }
                    }
                    else if (record.Action == ActionType.Resize)
                    {
                        // Skipped when the element is no longer on the canvas, in which case the
                        // record is dropped from history.
                        if (this.Container.Children.Contains(record.UiElement))
                        {
                            // Captures the current offset and size before changing them, so the
                            // inverse record can put them back. Example: an element at (30,30)
                            // sized 100 by 50, with a record of (20,20) and 80 by 40, stores
                            // (30,30) and 100 by 50, then takes the recorded values.
                            Vector v = VisualTreeHelper.GetOffset(record.UiElement);
                            Point point = new Point(v.X, VisualTreeHelper.GetOffset(record.UiElement).Y);
                            objArr.Add(PushInUndoForResize(point, record.UiElement.Width, record.UiElement.Height, record.UiElement));
                            record.UiElement.SetValue(Canvas.LeftProperty, record.Margin.X);
                            record.UiElement.SetValue(Canvas.TopProperty, record.Margin.Y);
                            record.UiElement.Width = record.Width;
                            record.UiElement.Height = record.height;
                        }
                    }
                    else if (record.Action == ActionType.Move)
                    {
                        if (this.Container.Children.Contains(record.UiElement))
                        {
                            // Works like resize without touching the size: the current offset goes
                            // into the inverse record before the element moves to Margin.
                            Vector v = VisualTreeHelper.GetOffset(record.UiElement);
                            Point point = new Point(v.X, VisualTreeHelper.GetOffset(record.UiElement).Y);
                            objArr.Add(PushInUndoForMove(point, record.UiElement));
                            record.UiElement.SetValue(Canvas.LeftProperty, record.Margin.X);
                            record.UiElement.SetValue(Canvas.TopProperty, record.Margin.Y);
                        }
                    }
                    else if (record.Action == ActionType.Rotate)
                    {
                        // The rotate record is copied unchanged, since Redo reads FinalAngle and
                        // Margin while Undo reads OriginAngle and OriginPoint.
                        ChangeRepresentationObject inverseRecord = PushInUndoForRotate(record.Margin, record.OriginAngle, record.FinalAngle, record.OriginPoint, record.UiElement);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                        (record.UiElement as DesignerItem).ItemArrangementModel.RotateAngle = record.FinalAngle;
                        record.UiElement.SetValue(Canvas.LeftProperty, record.Margin.X);
                        record.UiElement.SetValue(Canvas.TopProperty, record.Margin.Y);
                    }
                    else if (record.Action == ActionType.Group)
                    {
                        // Redoing a group puts GroupItem back on its canvas and re-parents the
                        // children to it by ID.
                        ChangeRepresentationObject inverseRecord = PushInUndoForGroup(record.GroupItem, record.ChildItems, record.GroupItemParent);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                        DesignerItem item = (DesignerItem)record.GroupItem;
                        item.IsGroup = true;
                        record.GroupItemParent.Children.Add(item);
                        List<FrameworkElement> frameItemsColletion = new List<FrameworkElement>();
                        foreach (DesignerItem childItem in record.ChildItems)
                        {
                            // A child that is itself a group is switched to IsHitClick on and
                            // IsHitTest off, the opposite of what a top-level group gets.
                            childItem.ParentID = item.ID;

                            if (childItem.IsGroup && childItem.ParentID != Guid.Empty)
                            {
                                childItem.IsHitClick = true;
                                childItem.IsHitTest = false;
                            }

                            frameItemsColletion.Add(childItem);
                            // Each child's animations are stopped and removed from the page list.
                            DeletedAnimation(childItem);
                        }
                        GroupService.RefreashRootItems(item, item, record.GroupItemParent);
                        record.GroupItemParent.SelectionService.SelectItem(item);
                    }
                    else if (record.Action == ActionType.UnGroup)
                    {
                        // Redoing an ungroup clears every child's ParentID, removes the group item
                        // from the canvas, then adds each child to the selection.
                        ChangeRepresentationObject inverseRecord = PushInUndoForUnGroup(record.GroupItem, record.ChildItems, record.GroupItemParent);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                        foreach (DesignerItem child in record.ChildItems)
                        {
                            child.ParentID = Guid.Empty;
                        }
                        record.GroupItemParent.Children.Remove(record.GroupItem);

                        foreach (DesignerItem child in record.ChildItems)
                        {
                            record.GroupItemParent.SelectionService.AddToSelection(child, true);

                            // A freed child that is a group becomes a hit-testable top-level group
                            // with its root items refreshed. A plain item loses its RootItem, and
                            // freed children are marked selected.
                            if (child.ParentID == Guid.Empty)
                            {
                                if (child.IsGroup)
                                {
                                    child.IsHitClick = false;
                                    child.IsHitTest = true;
                                    GroupService.RefreashRootItems(child, child, record.GroupItemParent);
                                }
                                else
                                {
                                    child.RootItem = null;
                                }

                                child.IsSelected = true;
                            }
                            else
                            {
                                child.IsSelected = false;
                            }
                        }
                    }
                    else if (record.Action == ActionType.DeleteAnimation)
                    {
                        // Marks the batch for the descending reorder at the end.
                        isDealAnimation = true;
                        bool isEmpty = false;
                        // With IsAnimationEmpty set, the recorded position is cleared if it
                        // exists. Otherwise OldAnimationBase goes back at AnimationIndex, or is
                        // appended when the index lies past the end, since Insert accepts only 0
                        // to Count: index 5 on a list of 3 ends at position 3.
                        if (record.IsAnimationEmpty)
                        {
                            if (_designerCanvas.AniManager.AnimationList.Count > record.AnimationIndex)
                            {
                                _designerCanvas.AniManager.AnimationList.RemoveAt(record.AnimationIndex);
                            }
                            isEmpty = false;
                        }
                        else
                        {
                            if (record.AnimationIndex > _designerCanvas.AniManager.AnimationList.Count)
                            {
                                _designerCanvas.AniManager.AnimationList.Add(record.OldAnimationBase);
                            }
                            else
                            {
                                _designerCanvas.AniManager.AnimationList.Insert(record.AnimationIndex, record.OldAnimationBase);
                            }

                            // isEmpty for the inverse record is true when this change had no new
                            // animation, so replaying the inverse removes what was just put back.
                            if (record.NewAnimationBase == null)
                            {
                                isEmpty = true;
                            }
                            else
                            {
                                isEmpty = false;
                            }
                        }
                        // Old and New are swapped in the inverse record, which keeps the same
                        // AnimationIndex.
                        ChangeRepresentationObject inverseRecord = PushInUndoForDeleteAnimation(record.UiElement, record.NewAnimationBase, record.OldAnimationBase, isEmpty, record.AnimationIndex);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                    }
                    else if (record.Action == ActionType.Animation)
                    {

                        isDealAnimation = true;
                        bool isEmpty = false;
                        // Trace: a record with IsAnimationEmpty false, Old A and New null inserts
                        // A at the index and yields an inverse with IsAnimationEmpty true, Old
                        // null and New A. Replaying that inverse removes the entry again and
                        // yields the first form back.
                        if (record.IsAnimationEmpty)
                        {
                            _designerCanvas.AniManager.AnimationList.RemoveAt(record.AnimationIndex);
                            isEmpty = false;
                        }
                        else
                        {
                            if (record.AnimationIndex > _designerCanvas.AniManager.AnimationList.Count)
                            {
                                _designerCanvas.AniManager.AnimationList.Add(record.OldAnimationBase);
                            }
                            else
                            {
                                // An entry already at that index is replaced only when it is bound
                                // to the same element. Otherwise OldAnimationBase is inserted in
                                // front of it.
                                if (_designerCanvas.AniManager.AnimationList.Count > record.AnimationIndex && _designerCanvas.AniManager.AnimationList[record.AnimationIndex].UiControl.Equals(record.UiElement))
                                {
                                    _designerCanvas.AniManager.AnimationList.RemoveAt(record.AnimationIndex);
                                }
                                _designerCanvas.AniManager.AnimationList.Insert(record.AnimationIndex, record.OldAnimationBase);
                            }


                            if (record.NewAnimationBase == null)
                            {
                                isEmpty = true;
                            }
                            else
                            {
                                isEmpty = false;
                            }
                        }
                        ChangeRepresentationObject inverseRecord = PushInUndoForAnimation(record.UiElement, record.NewAnimationBase, record.OldAnimationBase, isEmpty, record.AnimationIndex);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                    }
                    else if (record.Action == ActionType.PageAnimation)
                    {
                        // Assigns the recorded page animation and queues the swapped pair for the
                        // next Undo.
                        _designerCanvas.AniManager.PageAnimation = record.OldAnimationBase;

                        ChangeRepresentationObject inverseRecord = PushInUndoForPageAnimation(record.NewAnimationBase, record.OldAnimationBase);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                    }
                    else if (record.Action == ActionType.ZIndex)
                    {
                        // OldZIndex here is the value Undo recorded as current, because Undo
                        // swapped the pair. A record whose element is not a DesignerItem changes
                        // nothing but still gets an inverse record.
                        DesignerItem element = record.UiElement as DesignerItem;
                        if (null != element)
                            element.ItemArrangementModel.ZIndex = record.OldZIndex;

                        ChangeRepresentationObject inverseRecord = PushInUnDoForZIndex(record.UiElement, record.NewZIndex, record.OldZIndex);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                    }
                    else if (record.Action == ActionType.PlayBorderChange)
                    {

                        // Restores each shape's stroke from the parallel brush list, then queues
                        // the swapped lists so the next Undo applies the other set.
                        for (int j = 0; j < record.ColorModel.Count; j++)
                        {

                            record.ColorModel[j].ShapeStroke = record.OldColorBrushes[j];
                        }

                        ChangeRepresentationObject inverseRecord = PushInUnDoForBorderChange(record.ColorModel, record.NewColorBrushes, record.OldColorBrushes);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }

                    }
                    else if (record.Action == ActionType.PlayBackChange)
                    {

                        // Same as the border case, applied to ShapeFill.
                        for (int j = 0; j < record.ColorModel.Count; j++)
                        {

                            record.ColorModel[j].ShapeFill = record.OldColorBrushes[j];

                        }

                        ChangeRepresentationObject inverseRecord = PushInUnDoForBackChange(record.ColorModel, record.NewColorBrushes, record.OldColorBrushes);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }


                    }
                    else if (record.Action == ActionType.PlateControlChange)
                    {
                        // Swaps the hosted content back. The content being replaced becomes the
                        // OldContent of the inverse record, and the restored content gets
                        // LoadResource when it implements ILoadControl.
                        DesignerItem item = record.UiElement as DesignerItem;
                        if (null != item)
                        {

                            UserControl userControl = item.Content as UserControl;

                            item.Content = record.OldContent;

                            if (item.Content is ILoadControl)
                            {
                                (item.Content as ILoadControl).LoadResource();
                            }


                            // The outgoing control is stopped if it implements IPlayStop; here
                            // this happens after the swap.
                            if (userControl is IPlayStop)
                            {
                                (userControl as IPlayStop).StopAtPlayMode();
                            }

                            ChangeRepresentationObject inverseRecord = PushInUndoForPlateControlChange(userControl, item, record.GroupItemParent);
                            if (inverseRecord != null)
                            {
                                objArr.Add(inverseRecord);
                            }
                            //if item exist SelectedCollection.
                            _designerCanvas.CurrentItemList = null;//clear items in CurrentItemList.
                            // Both selection views are cleared, so the changed item ends up as the
                            // only selected item.
                            _designerCanvas.SelectionService.ClearSelection();
                            _designerCanvas.SelectionService.CurrentSelection.Clear();
                            _designerCanvas.SelectionService.AddToSelection(item, true);

                        }


                    }
                    else if(record.Action == ActionType.ChangeStyle)
                    {
                        DesignerItem item = record.UiElement as DesignerItem;
                        
                        // Records for non-designer items, or for items no longer on the canvas,
                        // are skipped and drop out of the history.
                        if (null == item)
                            continue;

                        if (!Container.Children.Contains(record.UiElement))
                            continue;

                        // The inverse record stores the value now shown, read before the new one
                        // is applied. For styles other than Background, the recorded value is
                        // passed through unchanged.
                        objArr.Add(PushInUndoForChangeStyle(record.UiElement, record.StyleName, this.GetCurrentStyleValue(item, record.StyleName, record.StyleValue)));

                        UserControl itemUserControl = (record.UiElement as DesignerItem).Content as UserControl;


                        // Only Background changes anything. It writes the styles model's
                        // BorderBrush: null for an empty value, otherwise a SolidColorBrush from
                        // CommonUtils.Utils.ToColor. Foreground and any other name change nothing,
                        // though an inverse record is still queued.
                        switch(record.StyleName)
                        { 
                            case "Foreground":
                                break;
                            case "Background":
                                TeacherAssistant.CoursewareEditor.Model.StylesItemModel stu = this.GetStylesItemModel(item, itemUserControl);
                                if (record.StyleValue == "")
                                {
                                    stu.BorderBrush = null;
                                }
                                else
                                {
                                    stu.BorderBrush = new SolidColorBrush(CommonUtils.Utils.ToColor(record.StyleValue));
                                }

                                break;
                             default:
                                break;


                        
                        }

                    }
                }

                // Runs after every record in the batch is applied, so group layout is refreshed
                // against the final state. A Group record is checked by its group item; any other
                // record by its changed element.
                foreach (ChangeRepresentationObject record in records)
                {
                    DesignerItem rootElement = null;
                    if (record.Action == ActionType.Group)
                    {
                        rootElement = record.GroupItem as DesignerItem;
                    }
                    else
                    {
                        rootElement = record.UiElement as DesignerItem;
                    }

                    // A top-level group refreshes itself, while an element inside a group
                    // refreshes its root group instead.
                    if (rootElement != null && rootElement.IsGroup && rootElement.ParentID == Guid.Empty)
                    {

                        GroupService.RefreashGroupItem(rootElement, _designerCanvas);
                        GroupService.RefreashGroupScaleList(rootElement, _designerCanvas);
                    }

                    if (rootElement != null && rootElement.ParentID != Guid.Empty && rootElement.RootItem != null)
                    {

                        GroupService.RefreashGroupItem(rootElement.RootItem, _designerCanvas);
                        GroupService.RefreashGroupScaleList(rootElement.RootItem, _designerCanvas);
                    }
                }


                //add the items to undoRedoArray
                if (objArr.Count > 0)
                {
                    // A batch whose records were all skipped adds nothing. Otherwise the oldest
                    // undo batch is dropped at the cap of 20.
                    if ( undoStack != null && undoStack.Count >= REDOLISTLENGTH)
                    {
                        undoStack.RemoveAt(0);
                    }
                    // When animation records are involved, the inverse batch is ordered by
                    // AnimationIndex, highest first. The next Undo then handles later list
                    // positions before earlier ones, so an insert or removal cannot shift a
                    // position still to be handled. Records at 1 and 4 run as 4, then 1.
                    if (isDealAnimation)
                    {
                        objArr = new List<ChangeRepresentationObject>(
                              from obj in objArr
                              orderby obj.AnimationIndex descending
                              select obj);
                    }

                    // redoStack is not cleared here, so the remaining batches can still be redone.
                    undoStack.Add(objArr);
                }

            }

        }

        /// <summary>
        /// The RedoPushInUnDoFor* factories build the same records as their PushInUndoFor*
        /// counterparts. Undo uses them for the inverse batches it pushes onto redoStack.
        /// </summary>
        public ChangeRepresentationObject RedoPushInUnDoForZIndex(FrameworkElement frameworkElement, int oldZindex, int newIndex)
        {

            return new ChangeRepresentationObject()
            {
                Action = ActionType.ZIndex,
                UiElement = frameworkElement,
                OldZIndex = oldZindex,
                NewZIndex = newIndex
            };
        }

        public ChangeRepresentationObject RedoPushInUnDoForBorderChange(List<CommonShapeDataModel> colorModel, List<Brush> oldBorderBuBrushes, List<Brush> newBorderBuBrushes)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlayBorderChange,
                ColorModel = colorModel,
                OldColorBrushes = oldBorderBuBrushes,
                NewColorBrushes = newBorderBuBrushes
            };
        }
        public ChangeRepresentationObject RedoPushInUnDoForBackChange(List<CommonShapeDataModel> colorModel, List<Brush> oldBorderBuBrushes, List<Brush> newBorderBuBrushes)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlayBackChange,
                ColorModel = colorModel,
                OldColorBrushes = oldBorderBuBrushes,
                NewColorBrushes = newBorderBuBrushes
            };
        }

        public ChangeRepresentationObject RedoPushInUnDoForAnimation(FrameworkElement frameworkElement, AnimationBase oldAnimationBase, AnimationBase newAnimationBase, bool isAnimationEmpty, int animationIndex)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Animation,
                UiElement = frameworkElement,
                OldAnimationBase = oldAnimationBase,
                NewAnimationBase = newAnimationBase,
                IsAnimationEmpty = isAnimationEmpty,
                AnimationIndex = animationIndex
            };
        }

        public ChangeRepresentationObject RedoPushInUnDoForDeleteAnimation(FrameworkElement frameworkElement, AnimationBase oldAnimationBase, AnimationBase newAnimationBase, bool isAnimationEmpty, int animationIndex)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.DeleteAnimation,
                UiElement = frameworkElement,
                OldAnimationBase = oldAnimationBase,
                NewAnimationBase = newAnimationBase,
                IsAnimationEmpty = isAnimationEmpty,
                AnimationIndex = animationIndex
            };
        }

        public ChangeRepresentationObject RedoPushInUnDoForPageAnimation(
             AnimationBase oldAnimationBase, AnimationBase newAnimationBase)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PageAnimation,
                OldAnimationBase = oldAnimationBase,
                NewAnimationBase = newAnimationBase
            };
        }
        /// <summary>
        /// Group fields follow the same rules as PushInUndoForDelete. Both Undo and Redo use this
        /// when the deleted element carries a group item.
        /// </summary>
        public ChangeRepresentationObject RedoPushInUnDoForDelete( FrameworkElement frameworkElement, List<int> animaionIndex, XElement animaionNode,FrameworkElement childElement = null, string oldParentId = null)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Delete,
                UiElement = frameworkElement,
                AniSerializeIndex = animaionIndex,
                AniSerializeXml = animaionNode,
                GroupItem = childElement,
                OldParentId = oldParentId
            };
        }


        public ChangeRepresentationObject RedoPushInUnDoForInsert(FrameworkElement frameworkElement,List<int> animaionIndex, XElement animaionNode )
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Insert,
                UiElement = frameworkElement,
                AniSerializeIndex = animaionIndex,
                AniSerializeXml = animaionNode
            };
        }

        /// <summary>
        /// Width and height stay zero because the move branches never read them.
        /// </summary>
        public ChangeRepresentationObject RedoPushInUnDoForMove(Point margin, FrameworkElement frameworkElement)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Move,
                Margin = margin,
                height = 0,
                Width = 0,
                UiElement = frameworkElement
            };
        }


        /// <summary>
        /// Holds the size and position that the next Redo restores.
        /// </summary>
        public ChangeRepresentationObject RedoPushInUnDoForResize(Point margin, double width, double height, FrameworkElement frameworkElement)
        {
            return new ChangeRepresentationObject()
            {
                Margin = margin,
                height = height,
                Width = width,
                UiElement = frameworkElement,
                Action = ActionType.Resize
            };
        }

        /// <summary>
        /// Fields pass through unchanged: Redo reads FinalAngle and Margin from the record, and
        /// Undo reads OriginAngle and OriginPoint.
        /// </summary>
        public ChangeRepresentationObject RedoPushInUnDoForRotate(Point margin, double originAngle, double finalAngle, Point originPoint, FrameworkElement UIelement)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Rotate,
                Margin = margin,
                OriginAngle = originAngle,
                OriginPoint =  originPoint,
                FinalAngle = finalAngle,
                UiElement = UIelement
            };
        }

        public ChangeRepresentationObject RedoPushInUnDoForGroup(FrameworkElement groupItem, List<FrameworkElement> childItems, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.Group,
                GroupItem = groupItem,
                GroupItemParent = groupItemParent,
                ChildItems = childItems
            };
        }

        public ChangeRepresentationObject RedoPushInUnDoForUnGroup(FrameworkElement groupItem, List<FrameworkElement> childItems, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.UnGroup,
                GroupItem = groupItem,
                GroupItemParent = groupItemParent,
                ChildItems = childItems
            };
        }

        [Obsolete("切换板式的撤销恢复已经在其他地方做了处理，by wangwu", true)]
        public ChangeRepresentationObject RedoPushUndoForPlateChange(List<FrameworkElement> oldChildItems, List<FrameworkElement> childItems, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlateChange,
                OldChildItems = oldChildItems,
                ChildItems = childItems,
                GroupItemParent = groupItemParent
            };
        }

        /// <summary>
        /// oldContent is the control that Redo puts back into newItem.
        /// </summary>
        public ChangeRepresentationObject RedoUndoForPlateControlChange(FrameworkElement oldContent, FrameworkElement newItem, DesignerCanvas groupItemParent)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.PlateControlChange,
                OldContent = oldContent,
                UiElement = newItem,
                GroupItemParent = groupItemParent
            };

        }

        /// <summary>
        /// StyleValue holds the value read from the item before Undo changed it.
        /// </summary>
        public ChangeRepresentationObject RedoUndoForChangeStyle(FrameworkElement frameworkElement, string StyleName, string StyleValue)
        {
            return new ChangeRepresentationObject()
            {
                Action = ActionType.ChangeStyle,
                StyleName = StyleName,
                StyleValue = StyleValue,
                UiElement = frameworkElement
            };

        }
        //this is the Mtd for undo


        public void Undo(int level)
        {
            // Reverts up to level batches, newest first, and stops early when undoStack runs out.
            for (int i = 1; i <= level; i++)
            {
                if (undoStack.Count == 0)
                {
                    return;
                }
                List<ChangeRepresentationObject> records = null;
                if (redoStack != null)
                {
                    // Pops the newest batch; its inverse goes onto redoStack at the end.
                    records = undoStack[undoStack.Count - 1];
                    undoStack.RemoveAt(undoStack.Count - 1);
                }
                List<ChangeRepresentationObject> objArr = new List<ChangeRepresentationObject>();
                // Keeps the first ParentID seen for each group item in this batch, as Redo does.
                Dictionary<DesignerItem, string> changedItems = new Dictionary<DesignerItem, string>();
                foreach (ChangeRepresentationObject record in records)
                {
                    if (record.Action == ActionType.Delete)
                    {
                        // Restores the element only when it is not already on the canvas.
                        // Otherwise the record leaves the history.
                        if (!Container.Children.Contains(record.UiElement))
                        {
                            DesignerItem item = record.UiElement as DesignerItem;
                            // Selects and re-adds the element, reloads its resources, then
                            // rebuilds its animations from the snapshot taken when the delete was
                            // recorded.
                            _designerCanvas.SelectionService.AddToSelection(item, true);
                            _designerCanvas.AddWrapper(item);
                            if (item.Content is TeacherAssistant.CoursewareEditor.Interface.ILoadControl)
                            { (item.Content as TeacherAssistant.CoursewareEditor.Interface.ILoadControl).LoadResource(); }
                            ReloadAnimation(record);

                            // A restored top-level group is selected and made hit-testable with
                            // IsHitClick off.
                            if (item.IsGroup && item.ParentID == Guid.Empty)
                            {
                                item.IsSelected = true;
                                item.IsHitTest = true;
                                item.IsHitClick = false;
                            }
 

                            // Same group bookkeeping as in Redo: the inverse carries the group's
                            // ParentID from before this batch. The recorded OldParentId is then
                            // written back, and the group is added to the selection.
                            if (record.GroupItem != null)
                            {
                                DesignerItem radioGroupItem = record.GroupItem as DesignerItem;
                                string groupParentId = radioGroupItem.ParentID.ToString();
                                if (changedItems.ContainsKey(radioGroupItem))
                                {
                                    groupParentId = changedItems[radioGroupItem];
                                }
                                else
                                {
                                    changedItems.Add(radioGroupItem, groupParentId);
                                }

                                objArr.Add(RedoPushInUnDoForDelete(record.UiElement, record.AniSerializeIndex, record.AniSerializeXml, radioGroupItem, groupParentId));
                                if (!string.IsNullOrEmpty(record.OldParentId))
                                {
                                    radioGroupItem.ParentID = new Guid(record.OldParentId);
                                }
                                if (radioGroupItem.IsGroup)
                                {
                                    item.IsHitTest = true;
                                    item.IsHitClick = false;
                                }
                                _designerCanvas.SelectionService.AddToSelection(radioGroupItem, true);
                            }
                            else
                            {
                                objArr.Add(RedoPushInUnDoForDelete(record.UiElement, record.AniSerializeIndex, record.AniSerializeXml, null, null));
                            }
                            // The restored item may share a ZIndex with other items.
                            // RefreashZIndex raises those by one, cascading upward.
                            RefreashZIndex(item);
                        }
                    }
                    else if (record.Action == ActionType.Insert || record.Action == ActionType.Copy)
                    {
                        // Writes the snapshot into the record's own fields through out, so the
                        // inverse record built next carries the animations that Redo reloads.
                        RefreashAnimation(record.UiElement, out record.AniSerializeIndex, out  record.AniSerializeXml);
                        _designerCanvas.SelectionService.RemoveFromSelection(record.UiElement as DesignerItem);
                        _designerCanvas.RemoveWrapper(record.UiElement as DesignerItem);
                        objArr.Add(RedoPushInUnDoForInsert(record.UiElement, record.AniSerializeIndex, record.AniSerializeXml));
                        DeletedAnimation(record.UiElement);
                    }
                    else if (record.Action == ActionType.Resize)
                    {
                        // Uses the same capture-then-apply pattern as Redo, here setting the size
                        // before the position.
                        if (this.Container.Children.Contains(record.UiElement))
                        {
                            Vector v = VisualTreeHelper.GetOffset(record.UiElement);
                            Point point = new Point(v.X, VisualTreeHelper.GetOffset(record.UiElement).Y);
                            objArr.Add(RedoPushInUnDoForResize(point, record.UiElement.Width, record.UiElement.Height, record.UiElement));
                            record.UiElement.Width = record.Width;
                            record.UiElement.Height = record.height;
                            record.UiElement.SetValue(Canvas.LeftProperty, record.Margin.X);
                            record.UiElement.SetValue(Canvas.TopProperty, record.Margin.Y);
                        }
                    }
                    else if (record.Action == ActionType.Move)
                    {
                        {
                            // Captures the present offset for the inverse record, then moves the
                            // element back to Margin without checking that it is on the canvas.
                            Vector v = VisualTreeHelper.GetOffset(record.UiElement);
                            Point point = new Point(v.X, VisualTreeHelper.GetOffset(record.UiElement).Y);
                            objArr.Add(RedoPushInUnDoForMove(point, record.UiElement));
                            record.UiElement.SetValue(Canvas.LeftProperty, record.Margin.X);
                            record.UiElement.SetValue(Canvas.TopProperty, record.Margin.Y);
                        }
                    }
                    else if (record.Action == ActionType.Rotate)
                    {
                        // Undo restores OriginAngle at OriginPoint. The inverse keeps every field,
                        // so Redo can reapply FinalAngle at Margin.
                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForRotate(record.Margin, record.OriginAngle, record.FinalAngle, record.OriginPoint, record.UiElement);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                        (record.UiElement as DesignerItem).ItemArrangementModel.RotateAngle = record.OriginAngle;
                        record.UiElement.SetValue(Canvas.LeftProperty, record.OriginPoint.X);
                        record.UiElement.SetValue(Canvas.TopProperty, record.OriginPoint.Y);
                    }
                    else if (record.Action == ActionType.Group)
                    {
                        // Undoing a group removes the group item and frees its children, using the
                        // same steps Redo uses for an ungroup.
                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForGroup(record.GroupItem, record.ChildItems, record.GroupItemParent);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                        foreach (DesignerItem child in record.ChildItems)
                        {
                            child.ParentID = Guid.Empty;
                        }
                        // Children lose their ParentID before the group item leaves the canvas and
                        // the children are selected.
                        record.GroupItemParent.Children.Remove(record.GroupItem);

                        foreach (DesignerItem child in record.ChildItems)
                        {
                            record.GroupItemParent.SelectionService.AddToSelection(child, true);

                            if (child.ParentID == Guid.Empty)
                            {
                                if (child.IsGroup)
                                {
                                    child.IsHitClick = false;
                                    child.IsHitTest = true;
                                    GroupService.RefreashRootItems(child, child, record.GroupItemParent);
                                }
                                else
                                {
                                    child.RootItem = null;
                                }

                                child.IsSelected = true;
                            }
                            else
                            {
                                child.IsSelected = false;
                            }
                        }
                    }
                    else if (record.Action == ActionType.UnGroup)
                    {
                        // Undoing an ungroup rebuilds the group the way Redo rebuilds a grouping,
                        // without touching the children's animations.
                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForUnGroup(record.GroupItem, record.ChildItems, record.GroupItemParent);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                        DesignerItem item = (DesignerItem)record.GroupItem;
                        item.IsGroup = true;
                        record.GroupItemParent.Children.Add(item);
                        List<FrameworkElement> frameItemsColletion = new List<FrameworkElement>();
                        foreach (DesignerItem childItem in record.ChildItems)
                        {
                            // Nested groups under the rebuilt group are switched to IsHitClick on
                            // and IsHitTest off.
                            childItem.ParentID = item.ID;

                            if (childItem.IsGroup && childItem.ParentID != Guid.Empty)
                            {
                                childItem.IsHitClick = true;
                                childItem.IsHitTest = false;
                            }

                            frameItemsColletion.Add(childItem);
                        }
                        GroupService.RefreashRootItems(item, item, record.GroupItemParent);

                        record.GroupItemParent.SelectionService.SelectItem(item);
                    }
                    else if (record.Action == ActionType.DeleteAnimation)
                    {
                        // Follows the same rules as the DeleteAnimation branch of Redo, with
                        // isEmpty worked out before the list changes.
                        bool isEmpty = false;
                        if (record.IsAnimationEmpty)
                        {
                            if (_designerCanvas.AniManager.AnimationList.Count > record.AnimationIndex)
                            {
                                _designerCanvas.AniManager.AnimationList.RemoveAt(record.AnimationIndex);
                            }
                            isEmpty = false;
                        }
                        else
                        {
                            if (record.NewAnimationBase == null)
                            {
                                isEmpty = true;
                            }
                            else
                            {
                                isEmpty = false;
                            }

                            if( record.AnimationIndex > _designerCanvas.AniManager.AnimationList.Count)
                            {
                                _designerCanvas.AniManager.AnimationList.Add(record.OldAnimationBase);
                            }
                            else
                            {
                                _designerCanvas.AniManager.AnimationList.Insert(record.AnimationIndex, record.OldAnimationBase);
                            }
                        }
                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForDeleteAnimation(record.UiElement, record.NewAnimationBase, record.OldAnimationBase, isEmpty, record.AnimationIndex);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                    }
                    else if (record.Action == ActionType.Animation)
                    {
                        // An exception while restoring this animation is logged and swallowed. No
                        // inverse record is made, so this change drops out of the redo history
                        // while the rest of the batch continues.
                        try
                        {
                            bool isEmpty = false;
                            if (record.IsAnimationEmpty)
                            {
                                if (_designerCanvas.AniManager.AnimationList.Count > record.AnimationIndex)
                                {
                                    _designerCanvas.AniManager.AnimationList.RemoveAt(record.AnimationIndex);
                                }
                                isEmpty = false;
                            }
                            else
                            {
                                // The entry at the index is replaced only when it is bound to the
                                // same element and has the same AniType as the animation being
                                // restored; otherwise OldAnimationBase is inserted in front of it.
                                // An index past the end makes Insert throw, and the catch below
                                // logs it.
                                if (_designerCanvas.AniManager.AnimationList.Count > record.AnimationIndex && _designerCanvas.AniManager.AnimationList[record.AnimationIndex].UiControl.Equals(record.UiElement) && record.OldAnimationBase.AniType == _designerCanvas.AniManager.AnimationList[record.AnimationIndex].AniType)
                                {
                                    _designerCanvas.AniManager.AnimationList.RemoveAt(record.AnimationIndex);
                                }
                                _designerCanvas.AniManager.AnimationList.Insert(record.AnimationIndex, record.OldAnimationBase);

                                if (record.NewAnimationBase == null)
                                {
                                    isEmpty = true;
                                }
                                else
                                {
                                    isEmpty = false;
                                }
                            }
                            ChangeRepresentationObject inverseRecord = RedoPushInUnDoForAnimation(record.UiElement, record.NewAnimationBase, record.OldAnimationBase, isEmpty, record.AnimationIndex);
                            if (inverseRecord != null)
                            {
                                objArr.Add(inverseRecord);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error(ex);
                        }
                    }
                    else if (record.Action == ActionType.PageAnimation)
                    {
                        // Restores the previous page animation and queues the pair swapped for
                        // Redo.
                        _designerCanvas.AniManager.PageAnimation = record.OldAnimationBase;

                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForPageAnimation(record.NewAnimationBase, record.OldAnimationBase);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }

                    }
                    else if (record.Action == ActionType.ZIndex)
                    {
                        // Sets the recorded old ZIndex. With Old 3 and New 5, this sets 3 and
                        // queues a record that Redo uses to set 5.
                        DesignerItem element = record.UiElement as DesignerItem;
                        if (null != element)
                            element.ItemArrangementModel.ZIndex = record.OldZIndex;

                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForZIndex(record.UiElement, record.NewZIndex, record.OldZIndex);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }

                    }
                    else if (record.Action == ActionType.PlayBorderChange)
                    {

                        // Requires OldColorBrushes to have an entry for each shape model.
                        for (int j = 0; j < record.ColorModel.Count; j++)
                        {

                            record.ColorModel[j].ShapeStroke = record.OldColorBrushes[j];
                        }

                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForBorderChange(record.ColorModel, record.NewColorBrushes, record.OldColorBrushes);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }
                    }
                    else if (record.Action == ActionType.PlayBackChange)
                    {

                        for (int j = 0; j < record.ColorModel.Count; j++)
                        {

                            record.ColorModel[j].ShapeFill = record.OldColorBrushes[j];

                        }

                        ChangeRepresentationObject inverseRecord = RedoPushInUnDoForBackChange(record.ColorModel, record.NewColorBrushes, record.OldColorBrushes);
                        if (inverseRecord != null)
                        {
                            objArr.Add(inverseRecord);
                        }


                    }
                    else if (record.Action == ActionType.PlateControlChange)
                    {
                        // The outgoing control is stopped before the swap. OldContent is then
                        // restored and loaded if it implements ILoadControl, and the item becomes
                        // the only selection.
                        DesignerItem item = record.UiElement as DesignerItem;
                        if (null != item)
                        {

                            UserControl itemUserControl = item.Content as UserControl;

                            if (itemUserControl is IPlayStop)
                            {
                                (itemUserControl as IPlayStop).StopAtPlayMode();
                            }
                            item.Content = record.OldContent;

                            if (item.Content is ILoadControl)
                            {
                                (item.Content as ILoadControl).LoadResource();
                            }


                            ChangeRepresentationObject inverseRecord = RedoUndoForPlateControlChange(itemUserControl, item, record.GroupItemParent);
                            if (inverseRecord != null)
                            {
                                objArr.Add(inverseRecord);
                            }

                            //if item exist SelectedCollection.
                            _designerCanvas.CurrentItemList = null;//clear items in CurrentItemList.
                            _designerCanvas.SelectionService.ClearSelection();
                            _designerCanvas.SelectionService.CurrentSelection.Clear();
                            _designerCanvas.SelectionService.AddToSelection(item, true);

                        }
                    }
                    else if(record.Action == ActionType.ChangeStyle)
                    {
                        DesignerItem item = record.UiElement as DesignerItem;

                        // Skipped, as in Redo, when the record's element is not a DesignerItem on
                        // the canvas.
                        if (null == item)
                            continue;

                        if (!Container.Children.Contains(record.UiElement))
                            continue;

                         // Captures the value currently shown before changing it, so Redo can
                         // reapply it.
                         objArr.Add(this.RedoUndoForChangeStyle(record.UiElement, record.StyleName, this.GetCurrentStyleValue(item, record.StyleName, record.StyleValue)));

                        UserControl itemUserControl = (record.UiElement as DesignerItem).Content as UserControl;

                        // Only Background has an effect, written to the styles model's
                        // BorderBrush.
                        switch(record.StyleName)
                        { 
                            case "Foreground":
                                break;
                            case "Background":
                                TeacherAssistant.CoursewareEditor.Model.StylesItemModel stu = this.GetStylesItemModel(item, itemUserControl);
                                if (record.StyleValue == "")
                                {
                                    stu.BorderBrush = null;
                                }
                                else
                                {
                                    stu.BorderBrush = new SolidColorBrush(CommonUtils.Utils.ToColor(record.StyleValue));
                                }

                                break;
                             default:
                                break;


                        
                        }

                    }
                }

                // Refreshes group layout after the whole batch. Here an UnGroup record is checked
                // by its rebuilt group item, mirroring Redo's Group case.
                foreach (ChangeRepresentationObject record in records)
                {
                    DesignerItem rootElement = null;
                    if (record.Action == ActionType.UnGroup)
                    {
                        rootElement = record.GroupItem as DesignerItem;
                    }
                    else
                    {
                        rootElement = record.UiElement as DesignerItem;
                    }

                    if (rootElement != null && rootElement.IsGroup && rootElement.ParentID == Guid.Empty)
                    {

                        GroupService.RefreashGroupItem(rootElement, _designerCanvas);
                        GroupService.RefreashGroupScaleList(rootElement, _designerCanvas);
                    }

                    if (rootElement != null && rootElement.ParentID != Guid.Empty && rootElement.RootItem != null)
                    {

                        GroupService.RefreashGroupItem(rootElement.RootItem, _designerCanvas);
                        GroupService.RefreashGroupScaleList(rootElement.RootItem, _designerCanvas);
                    }
                }


                //add the items to undoRedoArray
                if (objArr.Count > 0)
                {
                    // Caps redoStack at 20 by dropping its oldest batch before the push.
                    if (redoStack != null && redoStack.Count >= REDOLISTLENGTH)
                    {
                        redoStack.RemoveAt(0);
                    }
                    redoStack.Add(objArr);
                }
            }
        }


        #region styles save
        
        /// <summary>
        /// Only text editors yield a live model: the StylesItemModel of the control's
        /// RTBTextDataModel data context. Every other item type gets the new instance created here,
        /// which nothing else in this class holds.
        /// </summary>
        private StylesItemModel GetStylesItemModel(DesignerItem designerItem, UserControl userControl)
        {
            TeacherAssistant.CoursewareEditor.Model.StylesItemModel stylesModel = new TeacherAssistant.CoursewareEditor.Model.StylesItemModel();

            switch (designerItem.ChildTypeExtend)
            {
                case DesignerItemType.TextEditor:
                    stylesModel = (userControl.DataContext as TeacherAssistant.CoursewareEditor.Model.RichEditorBox.RTBTextDataModel).StylesItemModel;//根据不同的类型转换为对应的
                    break;
                case DesignerItemType.Table:
                    break;
                case DesignerItemType.Shape:
                    break;
                case DesignerItemType.PlateContent:
                    break;
            }
            return stylesModel;
        }

        /// <summary>
        /// Reads the style value currently shown on the item, so the inverse record holds the value
        /// that is about to be replaced.
        /// </summary>
        private string GetCurrentStyleValue(DesignerItem designerItem, string styleName, string styleValue)
        {
            // Example for Background: a red brush returns its Color.ToString() form, #FFFF0000,
            // and no brush returns an empty string, which the Background case turns back into a
            // null brush.
            if (styleName != "Background")
                return styleValue;
            SolidColorBrush brush = this.GetStylesItemModel(designerItem, designerItem.Content as UserControl).BorderBrush;
            return brush == null ? "" : brush.Color.ToString();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Must be set before Undo, Redo or a delete snapshot, which use _designerCanvas without a
        /// null check.
        /// </summary>
        public DesignerCanvas Container
        {
            get { return _designerCanvas; }
            set
            {
                _designerCanvas = value;
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Requires every canvas child to be a DesignerItem, since Cast throws otherwise. Example:
        /// a restored item at 2 with others at 2 and 3. The other 2 becomes 3, and the recursion
        /// then raises the old 3 to 4.
        /// </summary>
        private void RefreashZIndex(DesignerItem item)
        {
            //递归，重置那些层级跟item一致的DesignItem的层级
            var items = from child in _designerCanvas.Children.Cast<DesignerItem>()
                        where child.ItemArrangementModel.ZIndex == item.ItemArrangementModel.ZIndex && !child.Equals(item)
                        select child;
            // Each raised item recurses with its new level, so the raise cascades upward until a
            // level is free.
            foreach (var i in items)
            {
                i.ItemArrangementModel.ZIndex += 1;
                RefreashZIndex(i);
            }
        }

        /// <summary>
        /// Requires AniSerializeXml and AniSerializeIndex to be set. Each child node is
        /// deserialized, bound to the element and inserted at its saved position in snapshot order.
        /// Example: animations at 1 and 4 of a 6-entry list leave 4 entries when removed; inserting
        /// at 1 gives 5, then at 4 gives 6, and both are back in place.
        /// </summary>
        private void ReloadAnimation(ChangeRepresentationObject record )
        {
            DesignerItem rootElement = record.UiElement as DesignerItem;
            IEnumerable<XElement> aniElement = record.AniSerializeXml.Elements();
            int k = 0;

            foreach (XElement x in aniElement)
            {
                AnimationBase animation = AnimationLib.Animation.AnimationBase.DeserializeFromXml(x.ToString());
                // A node without a saved position keeps the Index it had after deserialization.
                if ( k < record.AniSerializeIndex.Count )
                {
                    animation.Index = record.AniSerializeIndex[k];
                }
                animation.UiControl = record.UiElement;
                // Positions past the end are appended, since Insert accepts only 0 to Count.
                if (animation.Index > _designerCanvas.AniManager.AnimationList.Count)
                {
                    _designerCanvas.AniManager.AnimationList.Add(animation);
                }
                else
                {
                    _designerCanvas.AniManager.AnimationList.Insert(animation.Index, animation);
                }

                if (x.Elements("ChildAnimations").Any())//如果加载的动画有子动画情形
                {

                    Common.CommonClass.SetAllChildItemAnimation(_designerCanvas, rootElement, animation, x);
                }

                k++;
            }
        }

        /// <summary>
        /// Fills the out values with a snapshot of the element's animations: their AnimationList
        /// positions in ascending order, plus one serialized node each under a NewAnimations root.
        /// Both outs stay empty when the list is null or no animation is bound to the element.
        /// </summary>
        private void RefreashAnimation(FrameworkElement frameworkElement, out List<int> animaionIndex, out XElement animaionNode)
        {
            animaionIndex = new List<int>();
            animaionNode = new XElement("NewAnimations");
            if (_designerCanvas.AniManager.AnimationList != null)
            {
                List<AnimationBase> animations = (from x in _designerCanvas.AniManager.AnimationList where x.UiControl.Equals(frameworkElement) select x).ToList<AnimationBase>();
                if (animations.Any())
                {
                    foreach (AnimationBase animation in animations)
                    {
                        // IndexOf returns the first match, which is this entry unless the same
                        // animation object appears earlier in the list.
                        animaionIndex.Add(_designerCanvas.AniManager.AnimationList.IndexOf(animation));
                        var node = System.Xml.Linq.XDocument.Parse(animation.SerializeToXml()).Root;
                        animaionNode.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Stops and removes every animation bound to the item, and does nothing when no canvas is
        /// set.
        /// </summary>
        public void DeletedAnimation(UIElement item)
        {
            if (_designerCanvas != null)
            {
                for (int i = 0; i < _designerCanvas.AniManager.AnimationList.Count; i++)
                {
                    if (_designerCanvas.AniManager.AnimationList[i].UiControl == item)
                    {
                        _designerCanvas.AniManager.AnimationList[i].RemoveStoryboard();
                        _designerCanvas.AniManager.AnimationList.RemoveAt(i);
                        // Steps back so the entry that slid into position i is checked too.
                        // Adjacent matches at 2 and 3 need i to revisit 2 after the first removal.
                        i--;
                    }
                }
            }
        }

        #endregion
    }
}
