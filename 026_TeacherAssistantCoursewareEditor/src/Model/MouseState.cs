namespace TeacherAssistant.CoursewareEditor.Core.Model
{
    /// <summary>
    /// 当前鼠标在玩伴区域状态
    /// </summary>
    public enum MouseState
    {
        /// <summary>
        /// A mouse state is kept per mouse action.
        /// </summary>
        Normal,//Normal状态
        Shape,//点击出图形
        Press,//鼠标按下
        // The press of a resize thumb: the element's size is being changed.
        SizeChanged = Press
    };
}
