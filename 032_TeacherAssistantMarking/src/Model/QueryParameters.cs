/*
 * Holds the exam, marking-teacher and question IDs of a paper-marking request; the private setters
 * leave them to be filled through the JsonProperty names when Json.NET deserializes, and ToString
 * turns two of them into a query string.
 */
using System;
using Newtonsoft.Json;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 批改试卷请求参数
    /// </summary>
    internal class QueryParameters
    {
        /// <summary>
        /// 考试ID
        /// </summary>
        [JsonProperty("examID")]
        public string ExamID { get; private set; }

        /// <summary>
        /// 阅卷老师ID
        /// </summary>
        [JsonProperty("personId")]
        public string PersonID { get; private set; }

        /// <summary>
        /// 题目ID
        /// </summary>
        [JsonProperty("answerSheetItemId")]
        public string AnswerSheetItemID { get; private set; }

        /// <summary>
        /// StringContent
        /// </summary>
        public override string ToString()
        {
            // A new Guid is appended on every call, so the same parameters never produce the same
            // string twice.
            return $"examID={ExamID}&personId={PersonID}&random={Guid.NewGuid()}";
        }

        private readonly int examineeSheetSlices = 2;
        private readonly int retCodeTypeWhenNoMark = 2;
    }
}
