namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 阅卷方式。
    /// </summary>
    public enum ExamType
    {
        在线 = 1,
        网阅 = 2
    }
}
