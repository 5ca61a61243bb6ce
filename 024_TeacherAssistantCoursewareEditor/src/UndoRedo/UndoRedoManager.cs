/*
 * Keeps per-courseware undo and redo histories of editing steps. Each step records its page, its
 * selection and which of three histories owns the actual change: model commands, the page canvas,
 * or the courseware itself. PushUndoList records a step for the courseware open in the editor,
 * trims the history to twenty entries and empties redo. Undo and Redo take the newest entry,
 * switch to its page, restore the selection, delegate to the owning history, refresh group items
 * and move the entry to the other stack. Both stacks live in static dictionaries shared by all
 * calls, and after each change the courseware's undo and redo flags are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.UndoRedo
{
    public class UndoRedoManager
    {
        /// <summary>
        /// 暂时存储撤销步骤的最大次数
        /// </summary>
        private const int UndoRedoStackNumber = 20;

        /// <summary>
        /// UndoRedoManager
        /// </summary>
        private static Dictionary<Courseware, List<UndoRedoDataModel>> UndoStackList = new Dictionary<Courseware, List<UndoRedoDataModel>>();

        /// <summary>
        /// Keyed by the courseware object, like UndoStackList; in each list the newest entry is at
        /// the end and is the one taken first.
        /// </summary>
        private static Dictionary<Courseware, List<UndoRedoDataModel>> RedoStackList = new Dictionary<Courseware, List<UndoRedoDataModel>>();

        #region Public Void Function
        /// <summary>
        /// Records nothing unless courseId matches the courseware open in the editor window,
        /// because the course is found through GetCourseByID.
        /// </summary>
        public static void PushUndoList(string courseId, UndoRedoType type, List<ISelectable> recordSelect = null)
        {
            Courseware matchCourse = GetCourseByID(courseId);
            if (matchCourse == null)
            {
                return;
            }
            CheckDictionaryKeys(UndoStackList, matchCourse);
            UndoRedoDataModel model = new UndoRedoDataModel() { Type = type, Page = matchCourse.CurrentPage };
            // Only items whose IsSelected is true are copied, so the entry holds its own snapshot
            // of the selection at push time.
            foreach (var item in matchCourse.CurrentPage.DesingerCanvas.SelectionService.CurrentSelection)
            {
                if (item.IsSelected)
                {
                    model.PageSelected.Add(item);
                }
            }
            // A null or empty recordSelect leaves PageRecordSelected null, which later makes
            // RedoPageSelection fall back to SetPageSelection.
            if (recordSelect != null && recordSelect.Count > 0)
            {
                model.PageRecordSelected = new List<ISelectable>();
                foreach (var item in recordSelect)
                {
                    model.PageRecordSelected.Add(item);
                }
            }
            UndoStackList[matchCourse].Add(model);
            // With the limit of 20, the 21st push drops the oldest entry at index 0 so that 20
            // remain.
            if (UndoStackList[matchCourse].Count > UndoRedoStackNumber)
            {
                UndoStackList[matchCourse].RemoveAt(0);
            }
            // A new step makes the previously undone steps unreachable, so redo is emptied.
            if (RedoStackList.Keys.Contains(matchCourse))
            {
                RedoStackList[matchCourse].Clear();
            }
            CheckUndoRedoStatus(matchCourse);
        }

        public static void Undo(Courseware course)
        {
            // Returns quietly when the courseware has no history or it is empty.
            if (!UndoStackList.Keys.Contains(course) || UndoStackList[course].Count == 0)
            {
                return;
            }
            List<UndoRedoDataModel> list = UndoStackList[course];
            UndoRedoDataModel model = list[list.Count - 1];
            // Project-data steps are applied to the courseware rather than to one page, so they
            // skip both the page switch and the group refresh below.
            if (model.Type != UndoRedoType.ProjectDataUndoRedo)
            {
                ChangeCurrentPage(course, model);
            }
            // Selection is restored before the delegated undo and again after it, so the second
            // pass reflects the items that the undo removed from or returned to the canvas.
            model.SetPageSelection();
            switch (model.Type)
            {
                case UndoRedoType.ModelCommandUndoRedo:
                    ModelUndoRedoManger.Undo(course.CoursewareID.ToString());
                    break;

                case UndoRedoType.CanvasCommandUndoRedo:
                    model.Page.DesingerCanvas.UndoRedo.Undo(1);
                    break;
                case UndoRedoType.ProjectDataUndoRedo:
                // Delete-item steps share the courseware-level history with project-data steps
                // but, unlike them, still switch page and refresh groups.
                case UndoRedoType.DeleteItemCommandUndoRedo:
                    course.UndoRedo.Undo();
                    break;
            }
            model.SetPageSelection();
            if (model.Type != UndoRedoType.ProjectDataUndoRedo)
            {
                RefRootItem(model.Page);
            }
            // The entry moves to the redo stack only after the delegated undo has run.
            CheckDictionaryKeys(RedoStackList, course);
            RedoStackList[course].Add(model);
            list.Remove(model);
            CheckUndoRedoStatus(course);
        }

        public static void Redo(Courseware course)
        {
            if (!RedoStackList.Keys.Contains(course) || RedoStackList[course].Count == 0)
            {
                return;
            }
            List<UndoRedoDataModel> list = RedoStackList[course];
            UndoRedoDataModel model = list[list.Count - 1];
            if (model.Type != UndoRedoType.ProjectDataUndoRedo)
            {
                ChangeCurrentPage(course, model);
            }
            // Redo prefers the selection recorded at push time (PageRecordSelected) over the
            // snapshot used by Undo.
            model.RedoPageSelection();
            switch (model.Type)
            {
                case UndoRedoType.ModelCommandUndoRedo:
                    ModelUndoRedoManger.Redo(course.CoursewareID.ToString());
                    break;

                case UndoRedoType.CanvasCommandUndoRedo:
                    model.Page.DesingerCanvas.UndoRedo.Redo(1);
                    break;
                case UndoRedoType.ProjectDataUndoRedo:
                case UndoRedoType.DeleteItemCommandUndoRedo:
                    course.UndoRedo.Redo();
                    break;
            }
            model.RedoPageSelection();
            if (model.Type != UndoRedoType.ProjectDataUndoRedo)
            {
                RefRootItem(model.Page);
            }
            // No trimming is needed here. A push trims undo to 20 and empties redo, and Undo and
            // Redo only move entries between the stacks, so together they never hold more than 20.
            CheckDictionaryKeys(UndoStackList, course);
            UndoStackList[course].Add(model);
            list.Remove(model);
            CheckUndoRedoStatus(course);
        }

        public static void ClearUndoRedoList(Courseware course)
        {
            // Removing the keys as well as clearing the lists drops the static dictionaries'
            // references to this courseware. The model-command and courseware histories are
            // cleared as well.
            if (UndoStackList.Keys.Contains(course))
            {
                UndoStackList[course].Clear();
                UndoStackList.Remove(course);
            }
            if (RedoStackList.Keys.Contains(course))
            {
                RedoStackList[course].Clear();
                RedoStackList.Remove(course);
            }
            ModelUndoRedoManger.ClearUndoRedoList(course.CoursewareID.ToString());
            course.UndoRedo.ClearAllList();
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Finds the page's index in PageList and passes it to the thumbnail callback; for example,
        /// a step on the third page calls ChangeThumbListIndex(2). Nothing happens if the callback
        /// is null or the page is no longer in the list.
        /// </summary>
        private static void ChangeCurrentPage(Courseware course, UndoRedoDataModel model)
        {
            if (course.ChangeThumbListIndex != null && course.PageList.Contains(model.Page))
            {
                for (int i = 0; i < course.PageList.Count; i++)
                {
                    if (course.PageList[i] == model.Page)
                    {
                        course.ChangeThumbListIndex(i);
                        return;
                    }
                }
            }
        }

        private static void CheckDictionaryKeys(Dictionary<Courseware, List<UndoRedoDataModel>> dic, Courseware course)
        {
            // Creates an empty list for a courseware seen for the first time, so the indexer that
            // follows cannot throw.
            if (!dic.Keys.Contains(course))
            {
                dic.Add(course, new List<UndoRedoDataModel>());
            }
        }

        private static void CheckUndoRedoStatus(Courseware course)
        {
            // Each flag simply mirrors whether the matching stack exists and is non-empty.
            if (!RedoStackList.Keys.Contains(course) || RedoStackList[course].Count == 0)
            {
                course.IsRedoEnabled = false;
            }
            else
            {
                course.IsRedoEnabled = true;
            }
            if (!UndoStackList.Keys.Contains(course) || UndoStackList[course].Count == 0)
            {
                course.IsUndoEnabled = false;
            }
            else
            {
                course.IsUndoEnabled = true;
            }
        }

        private static void RefRootItem(CoursePage page)
        {
            if (page != null)
            {
                DesignerCanvas canvas = page.DesingerCanvas;
                // Only the first qualifying selected item is handled, so at most one group is
                // refreshed. That item is either a grouped child whose root is still on the canvas
                // or a group background item itself.
                foreach (var item in canvas.SelectionService.CurrentSelection)
                {
                    DesignerItem itemTemp = item as DesignerItem;
                    if (itemTemp != null && itemTemp.RootItem != null && canvas.Children.Contains(itemTemp) && canvas.Children.Contains(itemTemp.RootItem))
                    {
                        GroupService.RefreashGroupItem(itemTemp.RootItem, canvas);
                        GroupService.RefreashGroupScaleList(itemTemp.RootItem, canvas);
                        return;
                    }
                    else if (itemTemp != null && itemTemp.ChildTypeExtend == Core.Model.DesignerItemType.GroupBG && canvas.Children.Contains(itemTemp))
                    {
                        GroupService.RefreashGroupItem(itemTemp, canvas);
                        GroupService.RefreashGroupScaleList(itemTemp, canvas);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// get the selected course
        /// </summary>
        /// <param name="courseId"></param>
        /// <returns></returns>
        private static Courseware GetCourseByID(string courseId)
        {
            Courseware returnCourse = null;
            // Only the editor's current course is considered. It is matched by comparing the
            // string form of its CoursewareID, and null is returned when there is no editor or the
            // IDs differ.
            if (CoursewareEditorApp.Editor != null)
            {
                EditorWindow w = CoursewareEditorApp.Editor;
                if (w != null)
                {
                    if (w.VM.Course.CoursewareID.ToString() == courseId)
                    {
                        returnCourse = w.VM.Course;
                    }
                }
            }
            return returnCourse;
        }
        #endregion

    }

    /// <summary>
    /// A single history entry. Undo and Redo use its Page and selection lists to put the canvas
    /// back into the state matching the step.
    /// </summary>
    public class UndoRedoDataModel
    {
        private UndoRedoType _type;
        private CoursePage _page;
        /// <summary>
        /// Null here means that no selection was recorded for redo; PageSelected instead starts as
        /// an empty list and is filled at push time.
        /// </summary>
        private List<ISelectable> _pageRecordSelected = null;
        private List<ISelectable> _pageSelected = new List<ISelectable>();

        public UndoRedoType Type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public CoursePage Page
        {
            get { return this._page; }
            set { this._page = value; }
        }

        public List<ISelectable> PageSelected
        {
            get { return this._pageSelected; }
            set { this._pageSelected = value; }
        }

        public List<ISelectable> PageRecordSelected
        {
            get { return this._pageRecordSelected; }
            set { this._pageRecordSelected = value; }
        }

        /// <summary>
        /// 选中记录的选中元素
        /// </summary>
        /// <returns></returns>
        public bool SetPageSelection()
        {
            // Top-level items still on the canvas are selected directly. For a grouped item, its
            // root group is selected if the root is on the canvas, and items no longer on the
            // canvas are skipped.
            bool setSelection = false;
            Page.DesingerCanvas.SelectionService.ClearSelection();
            foreach (var item in PageSelected)
            {
                DesignerItem itemTemp = item as DesignerItem;
                if (itemTemp != null)
                {
                    if (Page.DesingerCanvas.Children.Contains(itemTemp) && itemTemp.RootItem == null)
                    {
                        Page.DesingerCanvas.SelectionService.AddToSelection(itemTemp, false);
                        setSelection = true;
                    }
                    else if (itemTemp.RootItem != null && Page.DesingerCanvas.Children.Contains(itemTemp.RootItem))
                    {
                        Page.DesingerCanvas.SelectionService.AddToSelection(itemTemp.RootItem, false);
                        setSelection = true;
                    }
                }
            }
            // With nothing selected, the canvas returns to canvas-level mode with no current item
            // list. Focus goes back to the canvas in either case.
            if (setSelection)
            {
                Page.DesingerCanvas.GetCurrentDesingerItem();
            }
            else
            {
                Page.DesingerCanvas.designerItemType = Core.Model.DesignerItemType.CanvasType;
                Page.DesingerCanvas.CurrentItemList = null;
            }
            Page.DesingerCanvas.Focus();
            return setSelection;
        }

        /// <summary>
        /// 重做记录的选中元素
        /// </summary>
        /// <returns></returns>
        public bool RedoPageSelection()
        {
            bool setSelection = false;
            // When a recorded selection exists it fully replaces the current one, skipping
            // duplicates and items no longer on the canvas. If none survive, the selection stays
            // cleared but, unlike SetPageSelection, the canvas mode is left unchanged.
            if (PageRecordSelected != null)
            {
                Page.DesingerCanvas.SelectionService.ClearSelection();
                foreach (var item in PageRecordSelected)
                {
                    if (!Page.DesingerCanvas.SelectionService.CurrentSelection.Contains(item) &&
                        Page.DesingerCanvas.Children.Contains(item as DesignerItem))
                    {
                        Page.DesingerCanvas.SelectionService.AddToSelection(item, false);
                        setSelection = true;
                    }
                }
                if (setSelection)
                {
                    Page.DesingerCanvas.GetCurrentDesingerItem();
                }
            }
            else
            {
                // Without a recorded selection, redo reuses the same snapshot logic as undo.
                setSelection = SetPageSelection();
            }
            return setSelection;
        }
    }
}
