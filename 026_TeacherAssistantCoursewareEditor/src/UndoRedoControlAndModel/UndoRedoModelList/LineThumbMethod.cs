using System.Windows;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Line;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    /// <summary>
    /// 移动线段基准点
    /// </summary>
    public class LineThumbMethod : ActionModelBase
    {
        /// <summary>
        /// 由于界面是固定的该方法是移动线段基准点的委托
        /// </summary>
        public LineThumbUndoRedo ChangeLineStatus;
        /// <summary>
        /// 移动之前线段基准点位置
        /// </summary>
        private LineStatus _oldLineStatus = new LineStatus();
        /// <summary>
        /// The position from before the drag. It starts as an empty LineStatus, so Undo with
        /// nothing recorded passes a default status, not null.
        /// </summary>
        public LineStatus OldLineStatus
        {
            get { return _oldLineStatus; }
            set { _oldLineStatus = value; }
        }
        /// <summary>
        /// 移动之后线段基准点位置
        /// </summary>
        private LineStatus _newLineStatus = new LineStatus();
        public LineStatus NewLineStatus
        {
            get { return _newLineStatus; }
            set { _newLineStatus = value; }
        }

        /// <summary>
        /// 撤销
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
            if (ChangeLineStatus != null)
            {
                // The same callback serves both directions; only the status passed in differs.
                ChangeLineStatus(OldLineStatus);
            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        public override void Redo()
        {
            if (ChangeLineStatus != null)
            {
                ChangeLineStatus(NewLineStatus);
            }
        }
        /// <summary>
        /// 销毁此操作
        /// </summary>
        public override void Destroy()
        {
            // After Destroy the callback is gone, so Undo and Redo do nothing; they never reach
            // the null statuses.
            _oldLineStatus = null;
            _newLineStatus = null;
            ChangeLineStatus = null;
        }

        /// <summary>
        /// 移动线段基准点委托
        /// </summary>
        /// <param name="lineStatus">线段改变控件状态</param>
        public delegate void LineThumbUndoRedo(LineStatus lineStatus);
    }
}
