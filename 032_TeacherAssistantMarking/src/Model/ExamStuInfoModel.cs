/*
 * Holds one examinee's submission record as read from JSON: name, late flag, marking status code,
 * submit time, time spent, counts of unmarked and total items, sheet ID, score and avatar URL. The
 * Is* properties turn the integer codes into flags. They are marked JsonIgnore, so they are never
 * written to or read from JSON and always follow the current Status and BeLate.
 */
namespace TeacherAssistant.Marking.Model
{
    #region Using Directivies

    using Newtonsoft.Json;

    #endregion

    /// <summary>
    /// 考生信息实体类。
    /// </summary>
    public class ExamStuInfoModel
    {
        /// <summary>
        /// 考生姓名。
        /// </summary>
        [JsonProperty("examineeName")]
        public string ExamineeName { get; set; }

        /// <summary>
        /// 迟交标记(0正常,1迟交)。
        /// </summary>
        [JsonProperty("beLate")]
        public int BeLate { get; set; }

        /// <summary>
        /// 是否已判:1-未提交，2-未判完，3-判卷中，4-已判。
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }

        /// <summary>
        /// 交卷时间。
        /// </summary>
        [JsonProperty("submitParperTime")]
        public string SubmitParperTime { get; set; }

        /// <summary>
        /// 用时(分)。
        /// </summary>
        [JsonProperty("spend")]
        public int Spend { get; set; }

        /// <summary>
        /// 未评分数量。
        /// </summary>
        [JsonProperty("noMarkCount")]
        public int NoMarkCount { get; set; }

        /// <summary>
        /// 总判数量。
        /// </summary>
        [JsonProperty("totalMarkCount")]
        public int TotalMarkCount { get; set; }

        /// <summary>
        /// 答题卡ID。
        /// </summary>
        [JsonProperty("sheetId")]
        public string SheetId { get; set; }

        /// <summary>
        /// 分数。
        /// </summary>
        [JsonProperty("score")]
        public double Score { get; set; }

        /// <summary>
        /// 用时。
        /// </summary>
        [JsonProperty("spendMin")]
        public string SpendMin { get; set; }

        /// <summary>
        /// 头像图片地址。
        /// </summary>
        [JsonProperty("headImgUrl")]
        public string HeadImgUrl { get; set; }

        /// <summary>
        /// 一个值，该值指示该试卷是否尚未判完。
        /// </summary>
        [JsonIgnore]
        public bool IsUnMark
        {
            // True only for status code 2. Each Is* status getter tests a single code, so at most
            // one of the four status flags is true for any Status.
            get
            {
                if (Status != 2)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// 一个值，该值指示该试卷判阅中。
        /// </summary>
        [JsonIgnore]
        public bool IsMarking
        {
            // True for Status 3 alone. A record with Status 4 is reported by IsMarked, not here.
            get
            {
                if (Status != 3)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// 一个值，该值指示该试卷已判阅完毕。
        /// </summary>
        [JsonIgnore]
        public bool IsMarked
        {
            get
            {
                if (Status != 4)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// 一个值，该值指示该试卷是否未提交。
        /// </summary>
        [JsonIgnore]
        public bool IsUnSubmit
        {
            // Status 1 means no paper was submitted. A value outside 1 to 4, such as the 0 left by
            // a missing JSON field, makes all four status flags false.
            get
            {
                if (Status != 1)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// 一个值，该值指示该试卷是否为迟交版本。
        /// </summary>
        [JsonIgnore]
        public bool IsLate
        {
            // Only BeLate equal to 1 counts as late. A value of 0, or any other value such as 2,
            // gives false.
            get
            {
                if (BeLate != 1)
                    return false;

                return true;
            }
        }
    }
}
