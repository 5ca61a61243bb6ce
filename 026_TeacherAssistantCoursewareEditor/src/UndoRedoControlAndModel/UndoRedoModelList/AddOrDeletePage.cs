/*
 * Undo record for adding or deleting pages. It holds the affected pages and two positions, and it
 * replays them through two delegates that the caller supplies. Undo passes the old position and
 * Redo passes the new one. Each call writes the opposite position back through the out parameter,
 * so the next replay in the other direction uses the position the delegate reported.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    public class AddOrDeletePage : ActionModelBase
    {
        private List<CoursePage> _pageList = new List<CoursePage>();

        public List<CoursePage> PageList
        {
            get { return _pageList; }
        }

        /// <summary>
        /// A value of -1 means no position has been stored or reported yet.
        /// </summary>
        private int _oldPageIndex = -1;

        public int OldPageIndex
        {
            get { return _oldPageIndex; }
            set { _oldPageIndex = value; }
        }

        private int _newPageIndex = -1;

        public int NewPageIndex
        {
            get { return _newPageIndex; }
            set { _newPageIndex = value; }
        }

        /// <summary>
        /// newIndex receives the position to store for the opposite direction, isUndo tells the
        /// handler which way it runs, and index2 carries the other stored position.
        /// </summary>
        public delegate void AddOrDeletePageMethod(List<CoursePage> pageList, int pageIndex, out int newIndex,bool isUndo,int index2);
        public AddOrDeletePageMethod UndoOperatePage;
        public AddOrDeletePageMethod RedoOperatePage;

        /// <summary>
        /// Undo passes OldPageIndex as the position and NewPageIndex as the extra index, and the
        /// delegate overwrites NewPageIndex through the out parameter.
        /// </summary>
        /// <summary>
        /// Sets the model to the newest data of this record, as Redo does.
        /// </summary>
        public override void SetChange()
        {
            Redo();
        }

        public override void Undo()
        {
            if (UndoOperatePage != null)
            {
                // Arguments are evaluated before the call, so index2 gets the NewPageIndex value
                // from before the delegate writes _newPageIndex through newIndex.
                UndoOperatePage(PageList, OldPageIndex, out _newPageIndex, true, NewPageIndex);
            }
        }

        public override void Redo()
        {
            if (RedoOperatePage != null)
            {
                // Mirrors Undo: the new position goes in, and the delegate reports the position
                // that the next Undo will use.
                RedoOperatePage(PageList, NewPageIndex, out _oldPageIndex, false,OldPageIndex);
            }
        }

        /// <summary>
        /// After Destroy, PageList returns null and both replays do nothing.
        /// </summary>
        public override void Destroy()
        {
            _pageList.Clear();
            _pageList = null;
            UndoOperatePage = null;
            RedoOperatePage = null;
        }
    }
}
