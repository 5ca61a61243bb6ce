// Part of the stand-in for the marking and exam services: the exam (questions, score points,
// students) read from a JSON file, and the marks submitted to it, kept in memory and, when a file
// is given, saved to it as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MarkingServer
{
    public sealed class ExamStore
    {
        private readonly object sync = new object();
        private readonly JObject exam;
        private readonly string marksFile;
        private readonly Dictionary<string, JObject> marks;

        public ExamStore(string examFile, string marksFile = null)
        {
            exam = JObject.Parse(File.ReadAllText(examFile));
            this.marksFile = marksFile;
            marks = marksFile != null && File.Exists(marksFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, JObject>>(File.ReadAllText(marksFile))
                : new Dictionary<string, JObject>();
        }

        public string ExamID => (string)exam["examId"];

        /// <summary>
        /// Address the answer images are served from (the server's own).
        /// </summary>
        public string ImageBase { get; set; } = "";

        private IEnumerable<JObject> Questions => exam["questions"].Cast<JObject>();

        private IEnumerable<JObject> Students => exam["students"].Cast<JObject>();

        private static string MarkID(JObject student, JObject question) => (string)student["sheetId"] + "-" + (string)question["answerSheetItemId"];

        private JObject Question(string id) => Questions.FirstOrDefault(q => (string)q["answerSheetItemId"] == id);

        private JObject Student(string id) => Students.FirstOrDefault(s => (string)s["sheetId"] == id);

        private bool IsMarked(JObject student, JObject question) => marks.ContainsKey(MarkID(student, question));

        /// <summary>
        /// The marking tasks: each question with its progress.
        /// </summary>
        public JArray Tasks()
        {
            lock (sync)
            {
                return new JArray(Questions.Select(q => new JObject
                {
                    ["answerSheetItemId"] = q["answerSheetItemId"],
                    ["name"] = q["name"],
                    ["markWay"] = q["markWay"],
                    ["markedCount"] = Students.Count(s => IsMarked(s, q)),
                    ["totalMarkCount"] = Students.Count()
                }));
            }
        }

        /// <summary>
        /// Progress by person: the examinees of each class, completed once every question is marked.
        /// </summary>
        public JArray Classes()
        {
            lock (sync)
            {
                return new JArray(Students.GroupBy(s => (string)s["className"]).Select(g => new JObject
                {
                    ["className"] = g.Key,
                    ["examinees"] = new JArray(g.Select(s => new JObject
                    {
                        ["sheetId"] = s["sheetId"],
                        ["studentName"] = s["studentName"],
                        ["isCompleted"] = Questions.All(q => IsMarked(s, q))
                    }))
                }));
            }
        }

        /// <summary>
        /// The next paper of the question that has no mark yet, or null when all are marked.
        /// </summary>
        public JObject NextByQuestion(string answerSheetItemId)
        {
            lock (sync)
            {
                var question = Question(answerSheetItemId);
                var student = question == null ? null : Students.FirstOrDefault(s => !IsMarked(s, question));
                return student == null ? null : Paper(student, question);
            }
        }

        /// <summary>
        /// The next unmarked question of one examinee's sheet, or null.
        /// </summary>
        public JObject NextByPerson(string sheetId)
        {
            lock (sync)
            {
                var student = Student(sheetId);
                var question = student == null ? null : Questions.FirstOrDefault(q => !IsMarked(student, q));
                return question == null ? null : Paper(student, question);
            }
        }

        /// <summary>
        /// The marked papers of a question (or of one sheet), the latest first.
        /// </summary>
        public JArray History(string answerSheetItemId, string sheetId)
        {
            lock (sync)
            {
                var papers = from s in Students
                             from q in Questions
                             where (answerSheetItemId == null || (string)q["answerSheetItemId"] == answerSheetItemId)
                                && (sheetId == null || (string)s["sheetId"] == sheetId)
                                && IsMarked(s, q)
                             select Paper(s, q);
                return new JArray(papers.OrderByDescending(p => (DateTime?)p["resubmitTime"] ?? (DateTime)p["submitTime"]));
            }
        }

        public JArray Raw(string sheetId)
        {
            return new JArray(Questions.Select(q => new JObject { ["imgUrl"] = ImageBase + "images/" + sheetId + "-" + q["answerSheetItemId"] + ".png" }));
        }

        /// <summary>
        /// Stores the scores of a paper (first submit or resubmit); returns an error text or null.
        /// </summary>
        public string Submit(JObject submit)
        {
            lock (sync)
            {
                var markId = (string)submit["markId"];
                var pair = Students.SelectMany(s => Questions.Select(q => new { s, q })).FirstOrDefault(x => MarkID(x.s, x.q) == markId);
                if (pair == null)
                    return "试卷不存在：" + markId;
                var points = pair.q["scorePoints"].Cast<JObject>().ToList();
                var scores = (submit["pointsScore"] as JArray)?.Select(t => (double?)t).ToList();
                if (scores == null || scores.Count != points.Count)
                    return "得分点数量不符";
                for (int i = 0; i < points.Count; i++)
                {
                    if (scores[i] == null || scores[i] < 0 || scores[i] > (double)points[i]["score"])
                        return "得分点“" + points[i]["name"] + "”的分数无效";
                }
                marks.TryGetValue(markId, out JObject previous);
                var now = DateTime.Now;
                marks[markId] = new JObject
                {
                    ["markerId"] = (string)submit["personId"],
                    ["pointsScore"] = new JArray(scores.Select(s => s.Value)),
                    ["score"] = scores.Sum(s => s.Value),
                    ["isExcellent"] = (int?)submit["isExcellent"] ?? 0,
                    ["isTypical"] = (int?)submit["isTypical"] ?? 0,
                    ["submitTime"] = previous?["submitTime"] ?? now,
                    ["resubmitTime"] = previous == null ? null : (JToken)now,
                    ["graffitiList"] = previous?["graffitiList"] ?? new JArray(),
                    ["annotationList"] = previous?["annotationList"] ?? new JArray()
                };
                Save();
                return null;
            }
        }

        /// <summary>
        /// Replaces the marks (graffiti) or the text notes (annotations) of a submitted paper.
        /// </summary>
        public string Attach(string markId, string listName, JArray items)
        {
            lock (sync)
            {
                if (markId == null || !marks.TryGetValue(markId, out JObject mark))
                    return "试卷尚未提交：" + markId;
                mark[listName] = items;
                Save();
                return null;
            }
        }

        private JObject Paper(JObject student, JObject question)
        {
            var markId = MarkID(student, question);
            marks.TryGetValue(markId, out JObject mark);
            return new JObject
            {
                ["id"] = Students.ToList().IndexOf(student) * 100 + Questions.ToList().IndexOf(question) + 1,
                ["markId"] = markId,
                ["markerId"] = mark?["markerId"],
                ["examId"] = ExamID,
                ["sheetId"] = student["sheetId"],
                ["answerSheetItemId"] = question["answerSheetItemId"],
                ["className"] = student["className"],
                ["studentName"] = student["studentName"],
                ["score"] = mark?["score"],
                ["scores"] = mark == null ? null : string.Join(",", mark["pointsScore"].Select(t => ((double)t).ToString(System.Globalization.CultureInfo.InvariantCulture))),
                ["markType"] = 1,
                ["markWay"] = question["markWay"],
                ["submitTime"] = mark?["submitTime"],
                ["resubmitTime"] = mark?["resubmitTime"],
                ["markedCount"] = Students.Count(s => IsMarked(s, question)),
                ["totalMarkCount"] = Students.Count(),
                ["isExcellent"] = mark == null ? "0" : ((int)mark["isExcellent"]).ToString(),
                ["isTypical"] = mark == null ? "0" : ((int)mark["isTypical"]).ToString(),
                ["answerSheetItem"] = new JObject { ["name"] = question["name"], ["content"] = question["content"], ["analysis"] = question["analysis"] },
                ["scorePointList"] = new JArray(question["scorePoints"].Cast<JObject>().Select((p, i) => new JObject
                {
                    ["seq"] = i + 1,
                    ["name"] = p["name"],
                    ["markItemScoreId"] = p["markItemScoreId"],
                    ["answerSheetItemId"] = question["answerSheetItemId"],
                    ["examId"] = ExamID,
                    ["score"] = p["score"]
                })),
                ["examineeSheetSlices"] = new JArray(new JObject { ["id"] = markId, ["imgUrl"] = ImageBase + "images/" + markId + ".png" }),
                ["graffitiList"] = mark?["graffitiList"] ?? new JArray(),
                ["annotationList"] = mark?["annotationList"] ?? new JArray()
            };
        }

        private void Save()
        {
            if (marksFile != null)
                File.WriteAllText(marksFile, JsonConvert.SerializeObject(marks, Formatting.Indented));
        }
    }
}
