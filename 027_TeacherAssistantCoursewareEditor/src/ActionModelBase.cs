namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 操作实体类
    /// </summary>
    public abstract class ActionModelBase
    {
        /// <summary>
        /// 継承母类実装撤销
        /// </summary>
        public abstract void Undo();

        /// <summary>
        /// 継承母类実装重做
        /// </summary>
        public abstract void Redo();

        /// <summary>
        /// 継承母类実装卸载
        /// </summary>
        public abstract void Destroy();

        /// <summary>
        /// 継承母类実装把当前Model设置为最新数据
        /// </summary>
        public abstract void SetChange();
    }
}
