/*
 * Models one exercise question for display. The JSON-mapped fields come from the question payload,
 * while IsCollectEnable and IsFromCheck are excluded from JSON. The position, weight and index
 * flags have no JSON attribute and go by their own names. Score is the only property that raises
 * change notification, so changes to the others reach a bound view only when the view reads them
 * again.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.OnlineTest
{
    [Serializable]
    public class ClassicExercise : NotifyBase
    {
        private double score;

        [JsonProperty("paperId")]
        public string PaperId { get; set; }

        [JsonProperty("paperName")]
        public string PaperName { get; set; }

        [JsonProperty("checkStatus")]
        public string CheckStatus { get; set; }

        [JsonProperty("createDate")]
        public string CreateDate { get; set; }

        [JsonProperty("degree")]
        public string Degree { get; set; }

        [JsonProperty("difficId")]
        public string DifficId { get; set; }

        [JsonProperty("quesContent")]
        public string QuesContent { get; set; }

        [JsonProperty("quesId")]
        public string QuesId { get; set; }

        [JsonProperty("questypeId")]
        public string QuestypeId { get; set; }

        [JsonProperty("subjectEnname")]
        public string SubjectEnname { get; set; }

        [JsonProperty("optList")]
        public List<Option> OptList { get; set; }

        private bool isCollectEnable = true;
        /// <summary>
        /// 收藏是否可用（如果用户已经收藏，或正在收藏，此表示应该为false）
        /// </summary>
        [JsonIgnore]
        public bool IsCollectEnable
        {
            get { return isCollectEnable; }
            set { isCollectEnable = value; }
        }

        [JsonProperty("collectCount")]
        public int CollectCount { get; set; }

        private bool isFirst = false;
        /// <summary>
        /// 记录该题是否是当前题库的第一个
        /// </summary>
        public bool IsFirst
        {
            get { return isFirst; }
            set { isFirst = value; }
        }

        private bool isLast = false;
        /// <summary>
        /// 记录该题是否是当前题库的最后一个
        /// </summary>
        public bool IsLast
        {
            get { return isLast; }
            set { isLast = value; }
        }

        private int weight;
        /// <summary>
        /// 该题的权重，这个权重的作用是指让该题出现的次数
        /// </summary>
        public int Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        private int exerciseIndex;
        /// <summary>
        /// 记录该题的序号
        /// </summary>
        public int ExerciseIndex
        {
            get { return exerciseIndex; }
            set { exerciseIndex = value; }
        }

        public double Score
        {
            get { return score; }
            set
            {
                score = value;
                this.RaisePropertyChanged(r => r.Score);
            }
        }

        public double DoubleDegree
        {
            get
            {
                // Parsed again on every read with the current culture, so "0.6" gives 0.6 where
                // the decimal point is a dot; a null Degree throws ArgumentNullException and
                // non-numeric text throws FormatException.
                return double.Parse(Degree);
            }
        }

        [JsonProperty("answers")]
        public string Answer { get; set; }

        public string CombineFavtimes
        {
            // Rebuilt on each read, e.g. CollectCount 12 gives "收藏(12)"; nothing raises a
            // notification for it when CollectCount changes.
            get { return "收藏(" + CollectCount + ")"; }
        }

        /// <summary>
        /// Has no JSON attribute, so unlike IsCollectEnable it is serialized under its own property
        /// name.
        /// </summary>
        public bool IsCollect { get; set; }

        [JsonIgnore]
        public bool IsFromCheck { get; set; }
    }
}
