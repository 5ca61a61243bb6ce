using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.OnlineTest
{
    /// <summary>
    /// 习题（我的、分享、收藏的题目，检测中的题目）
    /// </summary>
    [Serializable]
    public class Exercise : NotifyBase
    {
        [JsonProperty("questionId")]
        public string QuestionId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 题型(0:单选;1:多选;2:判断;3:填空)，见 QuestionType
        /// </summary>
        [JsonProperty("type")]
        public int QuestionType { get; set; }

        /// <summary>
        /// 难度(0容易…4困难)，见 ExerciseLevel
        /// </summary>
        [JsonProperty("difficulty")]
        public int Level { get; set; }

        [JsonProperty("content")]
        public string Title { get; set; }

        [JsonProperty("analysis")]
        public string Analysis { get; set; }

        /// <summary>
        /// 平台给出的答案：选择题为选项字母（如"AC"），判断题"A"/"B"，填空题各空以"@@"分隔、一空的几个答案以"##"分隔
        /// </summary>
        [JsonProperty("answer")]
        public string Answer { get; set; }

        [JsonProperty("optionList")]
        public ObservableCollection<ChoiceItem> Options { get; set; }

        /// <summary>
        /// "2"：收藏的别人的题目
        /// </summary>
        [JsonProperty("favorite")]
        public string Favorite { get; set; }

        /// <summary>
        /// 分享范围，"0"或空为未分享
        /// </summary>
        [JsonProperty("shareType")]
        public string ShareType { get; set; }

        [JsonProperty("fromInfo")]
        public string FromInfo { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }

        [JsonProperty("favtimes")]
        public string Favtimes { get; set; }

        /// <summary>
        /// 检测中的分值
        /// </summary>
        [JsonProperty("weight")]
        public int Weight { get; set; }

        [JsonIgnore]
        public int TitleLengthInPureTxt { get; set; }

        [JsonIgnore]
        public int AnalysisLengthInPureTxt { get; set; }

        [JsonIgnore]
        public int BlankNum { get; set; }

        [JsonIgnore]
        public int ExerciseIndex { get; set; }

        [JsonIgnore]
        public bool IsFirst { get; set; }

        [JsonIgnore]
        public bool IsLast { get; set; }

        [JsonIgnore]
        public bool IsInBasket { get; set; }

        /// <summary>
        /// 来自已保存的检测（而不是新加的题）
        /// </summary>
        [JsonIgnore]
        public bool IsFromCheck { get; set; }

        private bool isCollectEnable = true;

        [JsonIgnore]
        public bool IsCollectEnable
        {
            get { return isCollectEnable; }
            set { isCollectEnable = value; }
        }

        [JsonIgnore]
        public bool HasOptions
        {
            get { return Options != null && Options.Count > 0; }
        }

        [JsonIgnore]
        public string CombineFavtimes
        {
            get { return "收藏(" + (string.IsNullOrEmpty(Favtimes) ? "0" : Favtimes) + ")"; }
        }

        public bool IsShared
        {
            get { return !string.IsNullOrEmpty(ShareType) && ShareType != "0"; }
        }

        /// <summary>
        /// 0：收藏的题目（显示来源、取消收藏）
        /// </summary>
        [JsonIgnore]
        public int VisUserName
        {
            get { return Favorite == "2" ? 0 : 1; }
        }

        /// <summary>
        /// 0：不能分享（收藏的或已分享的）
        /// </summary>
        [JsonIgnore]
        public int SharEnableVis
        {
            get { return Favorite == "2" || IsShared ? 0 : 1; }
        }

        /// <summary>
        /// 0：已分享（可改范围、取消分享）
        /// </summary>
        [JsonIgnore]
        public int UpdateShareEnableVis
        {
            get { return IsShared && Favorite != "2" ? 0 : 1; }
        }

        [JsonIgnore]
        public string SharEnableText
        {
            get
            {
                if (!IsShared) return string.Empty;
                return ShareType == "1" ? "校内" : ShareType == "2" ? "区域" : "全部";
            }
        }

        /// <summary>
        /// 上传的答案：有选项的题为对的选项字母，填空题为各空答案
        /// </summary>
        [JsonIgnore]
        public string RightAnswer
        {
            get
            {
                if (!HasOptions) return Answer;
                return string.Concat(Options.Where(o => o.IsRight).Select(o => o.Number));
            }
        }

        /// <summary>
        /// 显示的答案：选择题、判断题为对的选项字母，填空题各空答案以空格分开、一空的几个答案以"或"连接；
        /// 有一空没有答案时为空
        /// </summary>
        public string GetShowAnswer()
        {
            if (HasOptions)
            {
                string letters = RightAnswer;
                return string.IsNullOrEmpty(letters) ? Answer : letters;
            }
            if (string.IsNullOrEmpty(Answer)) return string.Empty;
            var blanks = Answer.Split(new[] { "@@" }, StringSplitOptions.None);
            if (blanks.Any(b => b.Split(new[] { "##" }, StringSplitOptions.RemoveEmptyEntries).Length == 0)) return string.Empty;
            return string.Join(" ", blanks.Select(b => string.Join("或", b.Split(new[] { "##" }, StringSplitOptions.RemoveEmptyEntries))));
        }
    }

    /// <summary>
    /// 选择题、判断题的一个选项
    /// </summary>
    [Serializable]
    public class ChoiceItem
    {
        public ChoiceItem() { }

        public ChoiceItem(string number, string content, bool isRight)
        {
            Number = number;
            Content = content;
            IsRight = isRight;
        }

        [JsonProperty("orderABC")]
        public string Number { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonIgnore]
        public bool IsRight { get; set; }

        /// <summary>
        /// 平台以"1"/"0"给出是否正确
        /// </summary>
        [JsonProperty("isRight")]
        private string IsRightFlag
        {
            get { return IsRight ? "1" : "0"; }
            set { IsRight = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase); }
        }

        [JsonIgnore]
        public int ContentLengthInPureTxt { get; set; }
    }

    /// <summary>
    /// 题型
    /// </summary>
    public enum ExerciseType
    {
        SingleChoice = 0,
        MultipleChoice = 1,
        Decision = 2,
        FillBlank = 3,
    }

    /// <summary>
    /// 题型（Exercise.QuestionType 的值）
    /// </summary>
    public static class QuestionType
    {
        public const int 单选题 = 0;
        public const int 多选题 = 1;
        public const int 判断题 = 2;
        public const int 填空题 = 3;
    }

    /// <summary>
    /// 难度（Exercise.Level 的值）
    /// </summary>
    public static class ExerciseLevel
    {
        public const int 容易 = 0;
        public const int 较易 = 1;
        public const int 一般 = 2;
        public const int 较难 = 3;
        public const int 困难 = 4;
    }

    /// <summary>
    /// 收藏后的收藏数和评分
    /// </summary>
    public class FavInfo
    {
        [JsonProperty("favNum")]
        public int FavNum { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }
    }
}
