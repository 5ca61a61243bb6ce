namespace TeacherAssistant.Marking.Model
{
    public interface IRequestResult
    {
        bool IsSuccess { get; }

        string Result { get; }

        string Desc { get; }
    }

    public interface IRequestResult<out T> : IRequestResult
    {
        T Data { get; }
    }
}
