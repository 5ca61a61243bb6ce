using System.Collections.Generic;

namespace TeacherAssistant.Models.Homework
{
    /// <summary>The data of the homework detail request: the students and their answers.</summary>
    public class DetailData
    {
        public IList<DetailStudent> Students { get; set; }
    }

    public class DetailStudent
    {
        public string Cid { get; set; }
        public string IsCommit { get; set; }
        public string SName { get; set; }
        public string Sid { get; set; }
        public string HwId { get; set; }
        public string Score { get; set; }
        public List<DetailAnswer> Answers { get; set; }
    }

    public class DetailAnswer
    {
        public string Aid { get; set; }
        public string AnswerTime { get; set; }
        public string IsPraised { get; set; }
        public string PraisedNum { get; set; }
        public string Descriptions { get; set; }
        public List<EvaluationItem> EvaluationList { get; set; }
        public List<ResourceItem> ResourceList { get; set; }
    }

    /// <summary>A teacher's comment on an answer.</summary>
    public class EvaluationItem
    {
        public string Eid { get; set; }
        public string Aid { get; set; }
        public string OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string EvaluationContent { get; set; }
    }

    /// <summary>A student's answers merged into one row (HomeworkManager.GetHomeworkDetail20).</summary>
    public class HMLookItem
    {
        public string Cid { get; set; }
        public string IsCommit { get; set; }
        public string SName { get; set; }
        public string Sid { get; set; }
        public string HwId { get; set; }
        public string HwType { get; set; }
        public string AnswerTxt { get; set; }
        public string Score { get; set; }
        public List<string> EIDList { get; set; }
        public string EvaluationTxt { get; set; }
        public List<string> AnswerIDList { get; set; }
        public List<ResourceItem> ResourceList { get; set; }
        public string AnswerTime { get; set; }
    }

    /// <summary>A student with one AnswerLookItem per answer (HomeworkManager.GetHomeworkDetail).</summary>
    public class LookItem
    {
        public string Cid { get; set; }
        public string IsCommit { get; set; }
        public string SName { get; set; }
        public string Sid { get; set; }
        public string HwId { get; set; }
        public List<AnswerLookItem> AnswerList { get; set; }
        public string AnswerTime { get; set; }
    }

    public class AnswerLookItem
    {
        public string Cid { get; set; }
        public string IsCommit { get; set; }
        public string SName { get; set; }
        public string Sid { get; set; }
        public string HwId { get; set; }
        public string HwType { get; set; }
        public string Aid { get; set; }
        public string AnswerTime { get; set; }
        public bool IsPraised { get; set; }
        public string PraisedNum { get; set; }
        public string Descriptions { get; set; }
        public EvaluationItem EvaluationItem { get; set; }
        public List<ResourceItem> ResourceList { get; set; }
    }
}
