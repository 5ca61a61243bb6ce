namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 撤销的原因
    /// </summary>
    public enum UndoRedoType
    {
        /// <summary>
        /// 类中值发生改变
        /// </summary>
        ValueChanged,
        /// <summary>
        /// 团队添加操作
        /// </summary>
        DoAction,
        /// <summary>
        /// 文本框编辑
        /// </summary>
        TextBoxControl,
        /// <summary>
        /// 页面管理操作
        /// </summary>
        PageManage,
        /// <summary>
        /// 编辑操作
        /// </summary>
        ActionControl,
        // The names the pushing layers and the editor's undo manager use for the same reasons:
        // model values (ModelStack), canvas edits (UndoRedo), element actions (UndoRedoControl)
        // and page-level actions (UndoRedoControl page list).
        ModelCommandUndoRedo = ValueChanged,
        CanvasCommandUndoRedo = DoAction,
        Undo = DoAction,
        TEXTBOXCHANGE = TextBoxControl,
        ProjectDataUndoRedo = PageManage,
        UndoRedoPageMethod = PageManage,
        DeleteItemCommandUndoRedo = ActionControl,
        UndoRedoEventMethod = ActionControl
    }
}
