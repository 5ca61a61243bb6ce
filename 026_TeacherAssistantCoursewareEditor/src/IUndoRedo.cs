using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 对需要撤销逻辑的类做约束
    /// </summary>
    public interface IUndoRedo
    {
        /// <summary>
        /// 等待界面改变完成添加记录
        /// </summary>
        /// <param name="objects">记录</param>
        void InsertObjectforUndoRedo(List<ChangeRepresentationObject> objects);
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="level">重做级别</param>
        void Redo(int level);
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="level">撤销级别</param>
        void Undo(int level);
    }
}
