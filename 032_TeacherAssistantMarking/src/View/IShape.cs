namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// A mark placed on the paper.
    /// </summary>
    public interface IShape
    {
        double Angle { get; set; }

        bool IsSelected { get; set; }
    }
}
