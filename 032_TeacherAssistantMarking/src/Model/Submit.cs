/*
 * Packages one marked answer for submission: the constructor takes the marker's person ID and
 * copies identifiers, slices, per-point scores, total score and the excellent/typical flags from a
 * Paper, and the JsonProperty names set the JSON field names used on serialization.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace TeacherAssistant.Marking.Model
{
    public sealed class Submit
    {
        [JsonProperty("examId")]
        public string ExamID { get; private set; }

        [JsonProperty("markId")]
        public string MarkID { get; private set; }

        [JsonProperty("markerId")]
        public string MarkerID { get; private set; }

        [JsonProperty("personId")]
        public string PersonID { get; private set; }

        [JsonProperty("answerSheetItemId")]
        public string AnswerSheetItemID { get; private set; }

        [JsonProperty("score")]
        public double? TotalScore { get; private set; }

        [JsonProperty("pointsScore")]
        public IEnumerable<double?> ScorePoints { get; private set; }

        [JsonProperty("examineeSheetSlices")]
        public IEnumerable<ExamineeSheetSlice> ExamineeSheetSlices { get; private set; }

        [JsonProperty("isExcellent")]
        public int IsExcellent { get; private set; }

        [JsonProperty("isTypical")]
        public int IsTypical { get; private set; }

        /// <summary>
        /// Json.NET serializes public fields too, so this starts as a new SensorsDataMark with no
        /// values set and goes out under sensorsDataMark unless replaced.
        /// </summary>
        [JsonProperty("sensorsDataMark")]
        public SensorsDataMark SensorsData = new SensorsDataMark { };

        /// <summary>
        /// A null paper throws NullReferenceException here; paper.ScorePoints is read twice, once
        /// per point and once for its total.
        /// </summary>
        public Submit(string personID, Paper paper)
        {
            this.PersonID = personID;
            this.ExamID = paper.ExamID;
            this.MarkID = paper.MarkID;
            this.MarkerID = paper.MarkerID;
            this.AnswerSheetItemID = paper.AnswerSheetItemID;
            this.ExamineeSheetSlices = paper.ExamineeSheetSlices;
            // Select is deferred, so each point's Current is read when ScorePoints is enumerated,
            // such as during serialization, not at construction.
            this.ScorePoints = paper.ScorePoints.Select(scorePoint => scorePoint.Current);
            this.TotalScore = paper.ScorePoints.TotalScore;
            this.IsExcellent = paper.ExcellentTemp;
            this.IsTypical = paper.TypicalTemp;
        }
    }
}
