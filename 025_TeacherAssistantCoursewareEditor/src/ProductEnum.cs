namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// Products whose licence the editor checks; the value is the product id sent to the licence
    /// check (CommMethod.CheckPower).
    /// </summary>
    public enum ProductEnum
    {
        CourseWare = 1,
        DEMO = 3
    }
}
