namespace TeacherAssistant.Controls
{
    /// <summary>
    /// Values are explicit, so reordering members keeps each number; changing one alters what
    /// stored numbers map to.
    /// </summary>
    public enum PushSource
    {
        /// <summary>
        /// 我的导学资源
        /// </summary>
        MyDaoXue = 0,

        /// <summary>
        /// 我的习题资源
        /// </summary>
        MyExercise = 1,

        /// <summary>
        /// 我的习题编辑
        /// </summary>
        MyHomeworkEdit = 2,

        /// <summary>
        /// 我课堂资源
        /// </summary>
        MyClassroom=3
    }
}
