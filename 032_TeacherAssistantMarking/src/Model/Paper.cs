/*
 * Holds one marking task as read from JSON with Newtonsoft.Json, where most properties are set
 * only by the serializer through their private setters. The attribute from the PropertyChanged
 * library adds change notification to the class. Scores arrive as one comma-separated string, and
 * the first BeginEdit call parses it into ScorePoints. After that, every edit call is passed on to
 * that collection. The excellent and typical flags are stored as "1"/"0" strings and shown as
 * booleans, and setting them also sets separate temporary flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using PropertyChanged;

namespace TeacherAssistant.Marking.Model
{
    [AddINotifyPropertyChangedInterface]
    public sealed class Paper : IEditableObject
    {
        [JsonProperty("id")]
        public int ID { get; private set; }

        [JsonProperty("markId")]
        public string MarkID { get; private set; }

        [JsonProperty("markerId")]
        public string MarkerID { get; private set; }

        [JsonProperty("examId")]
        public string ExamID { get; private set; }

        [JsonProperty("examNumber")]
        public string ExamNumber { get; private set; }

        [JsonProperty("sheetId")]
        public string SheetID { get; private set; }

        [JsonProperty("answerSheetItemId")]
        public string AnswerSheetItemID { get; private set; }

        [JsonProperty("className")]
        public string ClassName { get; private set; }

        [JsonProperty("studentName")]
        public string StudentName { get; private set; }

        /// <summary>
        /// Shows "-" when the paper has no answer sheet item.
        /// </summary>
        public string QuestionName => AnswerSheetItem?.Name ?? "-";

        [JsonProperty("fetchSeq")]
        public int FetchSeq { get; private set; }

        [JsonProperty("fetchMarkerId")]
        public string FetchMarkerID { get; private set; }

        [JsonProperty("submitMarkerId")]
        public string SubmitMarkerID { get; private set; }

        [JsonProperty("score")]
        public double? Score { get; private set; }

        [JsonProperty("markType")]
        public MarkType MarkType
        {
            get;
            private set;
        }

        [JsonProperty("markWay")]
        public ExamType MarkWay
        {
            get;
            private set;
        }

        [JsonProperty("submitTime")]
        public DateTime? SubmitTime { get; private set; }

        [JsonProperty("resubmitTime")]
        public DateTime? ResubmitTime { get; private set; }

        /// <summary>
        /// Prefers the resubmission time, so a paper with both times reports ResubmitTime.
        /// </summary>
        public DateTime? Time => ResubmitTime ?? SubmitTime;

        [JsonProperty("markedCount")]
        public int Marked { get; private set; }
        
        /// <summary>
        /// Derived, not serialized: with Totality 30 and Marked 12 this gives 18. Nothing clamps
        /// it, so it is negative when Marked exceeds Totality.
        /// </summary>
        [JsonIgnore]
        public int Unmarked => Totality - Marked;

        [JsonProperty("totalMarkCount")]
        public int Totality { get; private set; }
        
        [JsonProperty("cardType")]
        public string CardType { get; private set; }

        [JsonProperty("answerSheetItem")]
        public AnswerSheetItem AnswerSheetItem { get; private set; }

        [JsonProperty("scores")]
        public string Scores { get; private set; }

        [JsonIgnore]
        public ScorePointCollection ScorePoints { get; }

        /// <summary>
        /// Makes parsing run once, so later BeginEdit calls do not overwrite Current values the
        /// user has already edited.
        /// </summary>
        private bool isParsed;

        [JsonProperty("graffitiList")]
        public IList<object> Graffitis { get; private set; }

        [JsonProperty("annotationList")]
        public IList<object> Annotations { get; private set; }

        [JsonProperty("examineeSheetSlices")]
        public IList<ExamineeSheetSlice> ExamineeSheetSlices { get; private set; }

        [JsonConstructor]
        public Paper([JsonProperty("scorePointList")]ScorePointCollection scorePoints)
        {
            // A missing scorePointList becomes an empty collection, so ScorePoints is never null
            // for the editing methods.
            ScorePoints = scorePoints ?? new ScorePointCollection();
        }

        public void BeginEdit()
        {
            try
            {
                if (!isParsed)
                {
                    string scores = Scores;
                    List<double> list = new List<double>();
                    ScorePointCollection sprc = ScorePoints;
                    if (!string.IsNullOrWhiteSpace(scores))
                    {
                        // Each unparsable entry is stored as 0, not skipped, so positions still
                        // line up with the score points: "2,x,3" gives [2, 0, 3].
                        foreach (string s in scores.Split(','))
                        {
                            if (double.TryParse(s, out double d))
                                list.Add(d);
                            else
                                list.Add(0);
                        }
                    }
                    // Values are copied by position only when the counts match. Otherwise the
                    // points keep their values. An empty or blank string gives zero values, which
                    // matches only an empty collection.
                    if (list.Count == sprc.Count)
                    {
                        int length = list.Count;
                        for (int i = 0; i < length; i++)
                        {
                            sprc[i].Current = list[i];
                        }
                    }
                    // Set even when the counts differ, so a mismatched string is never tried
                    // again.
                    isParsed = true;
                }
                // Called on every BeginEdit, after parsing, so the collection starts its edit with
                // the parsed values already in place.
                ScorePoints.BeginEdit();
            }
            catch (Exception)
            { }
        }

        public void CancelEdit()
        {
            ScorePoints.CancelEdit();
        }

        public void EndEdit()
        {
            ScorePoints.EndEdit();
        }

        [JsonProperty("isExcellent")]
        public string Excellent { get; private set; }
        [JsonProperty("isTypical")]
        public string Typical { get; private set; }

        public bool IsExcellent
        {
            // Null or any value other than "1" reads as false.
            get { return Excellent == "1"; }
            set
            {
                // Returns early when nothing changes, so the temporary flag is only written when
                // the real flag actually flips.
                if (IsExcellent == value)
                    return;
                Excellent = value ? "1" : "0";
                IsExcellentTemp = value;
            }
        }

        public bool IsTypical
        {
            get { return Typical == "1"; }
            set
            {
                if (IsTypical == value)
                    return;
                Typical = value ? "1" : "0";
                IsTypicalTemp = value;
            }
        }

        /// <summary>
        /// Plain flags that are only set through IsExcellent and IsTypical here. ExcellentTemp and
        /// TypicalTemp turn them into 1 or 0.
        /// </summary>
        public bool IsExcellentTemp { get; set; }

        public bool IsTypicalTemp { get; set; }

        public int ExcellentTemp => IsExcellentTemp ? 1 : 0;

        public int TypicalTemp => IsTypicalTemp ? 1 : 0;

        [JsonProperty("selfMarkedCount")]
        public int SelfMarkedCount { get; private set; }

        [JsonProperty("isRemarked")]
        public bool? IsRemarked { get; private set; }

        [JsonProperty("englishResult")]
        public EnglishResult EnglishResult { get; set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("role")]
        public string Role { get; private set; }

        public string Remark
        {
            get
            {
                // For the 人工 mark type with Role "student" in any letter case, the student's Name
                // is shown. All other cases show the enum member's name.
                if (MarkType == MarkType.人工 && Role != null && Role.ToLower() == "student")
                    return Name;
                return Enum.GetName(typeof(MarkType), MarkType);
            }
        }
    }
}
