namespace TeacherAssistant.CoursewareEditor.PlateControls.Model
{
    /// <summary>
    /// 版式类型
    /// </summary>
    public enum PlateStyleType
    {
        /// <summary>
        /// Numeric values are not in name order: PageStyle4 is 6, while PageStyle5 and PageStyle6
        /// are 4 and 5. Stored numbers map to these values, not to the name suffix.
        /// </summary>
        None = -1,
        PageStyle0 = 0,
        PageStyle1 = 1,
        PageStyle2 = 2,
        PageStyle3 = 3,
        PageStyle4 = 6,
        PageStyle5 = 4,
        PageStyle6 = 5,
        PageStyle7 = 7
    }
}
