/*
 * Represents one scoring point of an answer sheet. Its descriptive fields are filled from JSON
 * through private setters, and the public Current holds the score the marker gives. Every setter
 * returns early when the new value equals the stored one and otherwise raises a change
 * notification named after the property, so listeners only hear real changes. BeginEdit snapshots
 * Current, CancelEdit restores that snapshot and EndEdit drops it, so an edit is meant to run as
 * BeginEdit followed by one of the other two.
 */
namespace TeacherAssistant.Marking.Model
{
    #region Using Directivies

    using MireRa.ComponentModel;
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// 得分点。
    /// </summary>
    public sealed class ScorePoint : ObservableObject, IEditableObject
    {
        #region Fields

        /// <summary>
        /// Holds the snapshot of Current taken by BeginEdit. It is null both when no edit is open
        /// and when the score was unset at BeginEdit, so a cancel can restore an unrated state.
        /// </summary>
        private double? previousScore;

        /// <summary>
        /// True between BeginEdit and the following EndEdit or CancelEdit.
        /// </summary>
        private bool isEditing;

        /// <summary>
        /// Nullable and object-typed fields keep a JSON null apart from a zero. Object fields
        /// compare with object.Equals, so two boxed values of the same number count as equal.
        /// String fields compare ordinally, so a change only in letter case still raises a
        /// notification.
        /// </summary>
        private int? seq;
        private string name;
        private object examId;
        private string answerSheetId;
        private object count;
        private string markItemScoreId;
        private string answerSheetItemId;
        private string parentScoreId;
        private object scanSeq;
        private double? score;
        private string scoreLimite;
        private int? scoreLinear;
        private object catagory1, catagory2;
        /// <summary>
        /// score is the point's value from JSON and can only be set inside this class or by the
        /// deserializer. current is the marker's entry and the only field other code can set. The
        /// nullable == in its setter treats null and null as equal but null and 0 as different, so
        /// going from unrated to a score of 0 still raises a change.
        /// </summary>
        private double? current;

        #endregion

        #region Properties

        /// <summary>
        /// 获取序号。
        /// </summary>
        [JsonProperty("seq")]
        public int? Seq { get { return seq; } private set { if (Seq == value) return; seq = value; OnPropertyChanged(nameof(Seq)); } }

        /// <summary>
        /// 获取名称。
        /// </summary>
        [JsonProperty("name")]
        public string Name { get { return name; } private set { if (string.Equals(name, value, StringComparison.Ordinal)) return; name = value; OnPropertyChanged(nameof(Name)); } }

        /// <summary>
        /// 获取考试ID。
        /// </summary>
        [JsonProperty("examId")]
        public object ExamID { get { return examId; } private set { if (Equals(examId, value)) return; examId = value; OnPropertyChanged(nameof(ExamID)); } }

        /// <summary>
        /// 获取答题卡ID。
        /// </summary>
        [JsonProperty("answerSheetId")]
        public string AnswerSheetID { get { return answerSheetId; } private set { if (string.Equals(answerSheetId, value, StringComparison.Ordinal)) return; answerSheetId = value; OnPropertyChanged(nameof(AnswerSheetID)); } }

        /// <summary>
        /// 获取Count。
        /// </summary>
        [JsonProperty("count")]
        public object Count { get { return count; } private set { if (Equals(count, value)) return; count = value; OnPropertyChanged(nameof(Count)); } }

        /// <summary>
        /// 获取分点评分表ID。
        /// </summary>
        [JsonProperty("markItemScoreId")]
        public string MarkItemScoreID { get { return markItemScoreId; } private set { if (string.Equals(markItemScoreId, value, StringComparison.Ordinal)) return; markItemScoreId = value; OnPropertyChanged(nameof(MarkItemScoreID)); } }

        /// <summary>
        /// 获取答题卡项ID。
        /// </summary>
        [JsonProperty("answerSheetItemId")]
        public string AnswerSheetItemID { get { return answerSheetItemId; } private set { if (string.Equals(answerSheetItemId, value, StringComparison.Ordinal)) return; answerSheetItemId = value; OnPropertyChanged(nameof(AnswerSheetItemID)); } }

        /// <summary>
        /// 获取父分点ID。
        /// </summary>
        [JsonProperty("parentScoreId")]
        public string ParentScoreID { get { return parentScoreId; } private set { if (string.Equals(parentScoreId, value, StringComparison.Ordinal)) return; parentScoreId = value; OnPropertyChanged(nameof(ParentScoreID)); } }

        /// <summary>
        /// 获取扫描序号。
        /// </summary>
        [JsonProperty("scanSeq")]
        public object ScanSeq { get { return scanSeq; } private set { if (Equals(scanSeq, value)) return; scanSeq = value; OnPropertyChanged(nameof(ScanSeq)); } }

        /// <summary>
        /// 获取总分值。
        /// </summary>
        [JsonProperty("score")]
        public double? Score { get { return score; } private set { if (Score == value) return; score = value; OnPropertyChanged(nameof(Score)); } }

        /// <summary>
        /// 获取分值限制。
        /// </summary>
        [JsonProperty("scoreLimite")]
        public string ScoreLimite { get { return scoreLimite; } private set { if (string.Equals(scoreLimite, value, StringComparison.Ordinal)) return; scoreLimite = value; OnPropertyChanged(nameof(ScoreLimite)); } }

        /// <summary>
        /// 获取一个值，该值指示此得分卡是否为连线题。
        /// </summary>
        [JsonProperty("scoreLinear")]
        public int? ScoreLinear { get { return scoreLinear; } private set { if (ScoreLinear == value) return; scoreLinear = value; OnPropertyChanged(nameof(ScoreLinear)); } }

        /// <summary>
        /// 获取大题ID。
        /// </summary>
        [JsonProperty("catagory1")]
        public object Catagory1 { get { return catagory1; } private set { if (Equals(catagory1, value)) return; catagory1 = value; OnPropertyChanged(nameof(Catagory1)); } }

        /// <summary>
        /// 获取小题ID。
        /// </summary>
        [JsonProperty("catagory2")]
        public object Catagory2 { get { return catagory2; } private set { if (Equals(catagory2, value)) return; catagory2 = value; OnPropertyChanged(nameof(Catagory2)); } }

        /// <summary>
        /// 获取得分。
        /// </summary>
        public double? Current { get { return current; } set { if (Current == value) return; current = value; OnPropertyChanged(nameof(Current)); } }

        #endregion

        #region IEditableObject

        /// <summary>
        /// 开始编辑对象。
        /// </summary>
        public void BeginEdit()
        {
            // Calling BeginEdit again before ending the edit overwrites the snapshot, so a later
            // cancel returns to the value at the second call, not the first. For example, Current
            // 3, BeginEdit, set 5, BeginEdit, set 7, then CancelEdit gives 5.
            previousScore = Current;
            isEditing = true;
        }

        /// <summary>
        /// 取消编辑状态。
        /// </summary>
        /// <remarks>
        /// 当用户取消编辑状态时，会调用此方法。
        /// </remarks>
        public void CancelEdit()
        {
            // Without a prior BeginEdit, or after EndEdit, the call is ignored and the score is
            // kept. The assignment raises Current change, which makes
            // the owning collection recompute its total.
            if (!isEditing) return;
            // The flag is cleared before the restore. A handler reacting to the resulting change
            // therefore sees no open edit, and a nested CancelEdit returns at once.
            isEditing = false;
            Current = previousScore;
        }

        /// <summary>
        /// 结束编辑状态。
        /// </summary>
        /// <remarks>
        /// 此方法将应用挂起的更改，并将对象的编辑状态更改为 <see langword="false"/>。
        /// </remarks>
        public void EndEdit()
        {
            // There is no isEditing check here. EndEdit without a BeginEdit just clears an already
            // empty snapshot and leaves Current as it is.
            previousScore = null;
            isEditing = false;
        }

        #endregion
    }
}
