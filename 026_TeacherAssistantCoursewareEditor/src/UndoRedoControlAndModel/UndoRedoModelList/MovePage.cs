/*
 * Records a reordering of pages as a list of page moves. The list is handed, together with a
 * direction flag, to a callback that does the actual reordering. Undo passes true, while Redo and
 * SetChange pass false, and all of them pass the same list. With no callback set, none of them
 * does anything.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    /// <summary>
    /// 页面对象排序
    /// </summary>
    public class MovePage : ActionModelBase
    {
        private List<MovePageModel> _movePageRecordList=new List<MovePageModel>();
        public List<MovePageModel> MovePageRecordList
        {
            get { return _movePageRecordList; }
            set { _movePageRecordList = value; }
        }

        /// <summary>
        /// 由于界面是固定的该方法是页面参与排序的委托
        /// </summary>
        public MovePageMethod CoursewareMovePage;

        /// <summary>
        /// Sets the model to the newest data of this record, as Redo does.
        /// </summary>
        public override void SetChange()
        {
            Redo();
        }

        public override void Undo()
        {
            if (CoursewareMovePage != null)
            {
                // The record list is not reversed here, so the callback must read the flag to undo
                // the moves.
                CoursewareMovePage(MovePageRecordList, true);
            }
        }

        public override void Redo()
        {
            if (CoursewareMovePage != null)
            {
                CoursewareMovePage(MovePageRecordList, false);
            }
        }
        /// <summary>
        /// 销毁此操作
        /// </summary>
        public override void Destroy()
        {
            // Clear empties the list object itself, so any other holder of the same list also sees
            // it empty.
            MovePageRecordList.Clear();
            MovePageRecordList = null;
            CoursewareMovePage = null;
        }

        /// <summary>
        /// 页面对象排序委托
        /// </summary>
        /// <param name="movePageRecordList">页面排序记录</param>
        /// <param name="isUndo">判断是否撤销页面对象排序</param>
        public delegate void MovePageMethod(List<MovePageModel> movePageRecordList,bool isUndo);
    }
}
