using System.Collections.Generic;
using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 按人批改的班级进度。
    /// </summary>
    public sealed class ClassInfo
    {
        [JsonProperty("className")]
        public string Name { get; private set; }

        [JsonProperty("examinees")]
        public IList<Examinee> Examinees { get; private set; } = new List<Examinee>();
    }
}
