using System;
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json;
using Quanevel.Common.NetTask;
using TeacherAssistant.Core;

namespace TeacherAssistant.Models.OnlineTest
{
    /// <summary>
    /// 检测（试卷）：列表中的一项，也是完成情况分析的结果（题目分析、学生完成情况）
    /// </summary>
    public class PushedCheck : TransportViewModel
    {
        /// <summary>
        /// 右上角菜单的选择交给列表的视图模型
        /// </summary>
        public Action<CbxMainItem, PushedCheck> ItemAction;

        public PushedCheck()
        {
            InitCbxSource();
        }

        [JsonProperty("paperId")]
        public string PaperId { get; set; }

        [JsonProperty("title")]
        public string ExerciseName { get; set; }

        [JsonProperty("chapterId")]
        public string ChapterId { get; set; }

        [JsonProperty("createDate")]
        public string CreateDate { get; set; }

        /// <summary>
        /// 0：未发布；1：已发布（有推送记录）
        /// </summary>
        [JsonProperty("publishStatus")]
        public int PublishStatus { get; set; }

        /// <summary>
        /// 题目及各题的答题分析
        /// </summary>
        [JsonProperty("questionList")]
        public List<Exercise> ExerciseAnalysis { get; set; }

        /// <summary>
        /// 学生的完成情况
        /// </summary>
        [JsonProperty("studentList")]
        public List<StudentAnalysis> StudentAnalysis { get; set; }

        [JsonIgnore]
        public Visibility PushHisVisibility
        {
            get { return PublishStatus == 1 ? Visibility.Visible : Visibility.Collapsed; }
        }

        [JsonIgnore]
        public INetTask ExportTask { get; set; }

        private bool isWide;

        [JsonIgnore]
        public bool IsWide
        {
            get { return isWide; }
            set { isWide = value; RaisePropertyChanged(); }
        }

        [JsonIgnore]
        public bool IsNotHitTest
        {
            get { return ProgressVis == Visibility.Visible; }
        }

        protected override void InitCbxSource()
        {
            CbxSource.Clear();
            CbxSource.Add(new CbxMainItem { Name = "推送", Key = "0" });
            CbxSource.Add(new CbxMainItem { Name = "编辑", Key = "1" });
            CbxSource.Add(new CbxMainItem { Name = "预览", Key = "2" });
            CbxSource.Add(new CbxMainItem { Name = "导出Word", Key = "3" });
        }

        protected override void CbxChange(CbxMainItem item)
        {
            if (ItemAction != null) ItemAction(item, this);
        }
    }

    /// <summary>
    /// 一个学生的完成情况
    /// </summary>
    public class StudentAnalysis
    {
        [JsonProperty("memberId")]
        public string MemberId { get; set; }

        [JsonProperty("studentName")]
        public string StudentName { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("isFinished")]
        public bool IsFinished { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }
    }
}
