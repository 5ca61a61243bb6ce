namespace TeacherAssistant.CoursewareEditor.Model.Chart
{
    /// <summary>
    /// 表格样式
    /// </summary>
    public enum ChartStyleType
    {
        /// <summary>
        /// 表格1
        /// </summary>
        ChartStyleType1 = 1,
        /// <summary>
        /// 表格2
        /// </summary>
        ChartStyleType2 = 2,
        /// <summary>
        /// 表格3
        /// </summary>
        ChartStyleType3 = 3,
        /// <summary>
        /// 表格4
        /// </summary>
        ChartStyleType4 = 4
    }

}
