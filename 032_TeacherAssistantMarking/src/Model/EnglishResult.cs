using Newtonsoft.Json;
using System.Collections.Generic;

namespace TeacherAssistant.Marking.Model
{
    /// <summary>
    /// 有道-英语AI批改返回结果
    /// </summary>
    public class EnglishResult
    {
        /// <summary>
        /// 返回码
        /// </summary>
        [JsonProperty("Status")]
        public string Status { set; get; }

        /// <summary>
        /// 请求标识
        /// </summary>
        [JsonProperty("RequestId")]
        public string RequestId { get; set; }

        /// <summary>
        /// 批改类型
        /// </summary>
        [JsonProperty("Content")]
        public string Content { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        [JsonProperty("CorrectData")]
        public CorrectData CorrectData { get; set; }
    }

    /// <summary>
    /// 含有错误的文章中的句子
    /// </summary>
    public class CorrectData
    {
        /// <summary>
        /// 批改分数
        /// </summary>
        [JsonProperty("Score")]
        public float? Score { get; set; }
        /// <summary>
        /// 批改评论
        /// </summary>
        [JsonProperty("Comment")]
        public string Comment { get; set; }
        /// <summary>
        /// 英语文章中的句子集合
        /// </summary>
        [JsonProperty("SentenceComments")]
        public List<SentenceComments> SentenceCommentsList { get; set; }
    }

    /// <summary>
    /// 批改结果中的句子数据
    /// </summary>
    public class SentenceComments
    {
        /// <summary>
        /// 修改建议
        /// </summary>
        [JsonProperty("Suggestions")]
        public List<Suggestions> Suggestions { get; set; }

        /// <summary>
        /// 句子
        /// </summary>
        [JsonProperty("Sentence")]
        public Sentence Sentence { get; set; }
    }

    /// <summary>
    /// 批改后获取的句子
    /// </summary>
    public class Sentence
    {
        /// <summary>
        /// 段落号
        /// </summary>
        [JsonProperty("ParaID")]
        public string ParaID { get; set; }
        /// <summary>
        /// 句子号
        /// </summary>
        [JsonProperty("SentenceID")]
        public string SentenceID { get; set; }
        /// <summary>
        /// 句子
        /// </summary>
        [JsonProperty("Sentence")]
        public string Content { get; set; }
    }

    /// <summary>
    /// 修改后的建议
    /// </summary>
    public class Suggestions
    {
        /// <summary>
        /// 原文
        /// </summary>
        [JsonProperty("Origin")]
        public string Origin { get; set; }
        /// <summary>
        /// 修改建议
        /// </summary>
        [JsonProperty("Replace")]
        public string Replace { get; set; }
        /// <summary>
        /// 错误类型
        /// </summary>
        [JsonProperty("ErrorType")]
        public string ErrorType { get; set; }
        /// <summary>
        /// 建议提示
        /// </summary>
        [JsonProperty("Message")]
        public string Message { get; set; }
        /// <summary>
        /// 错误坐标
        /// </summary>
        [JsonProperty("ErrorCoordinates")]
        public List<Coordinate> ErrorCoordinates { get; set; }
    }

    /// <summary>
    /// 错误坐标集合
    /// </summary>
    public class Coordinate
    {
        /// <summary>
        /// 坐标
        /// </summary>
        [JsonProperty("Coordinate")]
        public List<float> CoordinateList { get; set; }
    }
}
