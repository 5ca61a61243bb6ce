using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// A reply without data; success is retCode "000000", as in <see cref="RequestResult{T}"/>.
    /// </summary>
    public sealed class RequestResult : IRequestResult
    {
        public bool IsSuccess { get; }

        public string Result { get; }

        public string Desc { get; }

        [JsonConstructor]
        public RequestResult([JsonProperty("retCode")] string result, [JsonProperty("msg")] string desc)
        {
            IsSuccess = result == "000000";
            Result = result;
            Desc = desc;
        }
    }
}
