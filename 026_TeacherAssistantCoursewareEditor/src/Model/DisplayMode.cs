namespace TeacherAssistant.CoursewareEditor.Core.Model
{
    /// <summary>
    /// 编辑玩伴课件的两种状态
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// 设计状态
        /// </summary>
        Design,
        /// <summary>
        /// 播放状态
        /// </summary>
        Play,
        // Other names the editor parts use: editing is the design state, presenting and preview
        // are the play state.
        Edit = Design,
        Editing = Design,
        Presenting = Play,
        Preview = Play
    }
}
