using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using TeacherAssistant.Models.OnlineTest;

namespace TeacherAssistant.Models.PreLearning
{
    /// <summary>
    /// 导学案: a pre-learning guide (or micro-lesson) of the platform, as its lists and details
    /// return it.
    /// </summary>
    [Serializable]
    public class PLearning : TeacherAssistant.Core.TransportViewModel
    {
        /// <summary>学案Id</summary>
        public string GuidanceId { get; set; }
        /// <summary>学案名称</summary>
        public string Title { get; set; }
        /// <summary>学案大纲</summary>
        public string Content { get; set; }
        /// <summary>学案内容</summary>
        public string DetailContent { get; set; }
        public string TipContent { get; set; }
        /// <summary>"0": no answer asked</summary>
        public string NeedAnswer { get; set; }
        public bool IsNeedAnswer { get; set; }
        /// <summary>1=文本回答，2=文件夹上交, 5=习题</summary>
        public string AnswerType { get; set; }
        public List<string> AnswerList { get; set; }
        public List<string> AnswerList2 { get; set; }
        public List<string> CompleteStatusList { get; set; }
        public List<Student> JoinList { get; set; }
        public List<Student> StudentList { get; set; }
        public List<ClassicExercise> CheckList { get; set; }
        public ObservableCollection<Resource> ResourceList { get; set; } = new ObservableCollection<Resource>();
        public string ResourceCount { get; set; }
        public string ResourceExts { get; set; }
        public string ChapterId { get; set; }
        public string ChapterName { get; set; }
        public string SectionId { get; set; }
        public string SubjectId { get; set; }
        public string SubjectName { get; set; }
        public string TextbookId { get; set; }
        public string TextbookName { get; set; }
        public string TeacherId { get; set; }
        public string TeacherName { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string OrgName { get; set; }
        /// <summary>分享者的个人空间</summary>
        public string ShowSpaceUrl { get; set; }
        public string FileExt { get; set; }
        public string FileSize { get; set; }
        public string HistoryId { get; set; }
        /// <summary>"0": my own guide, else a collected one</summary>
        public string Source { get; set; }
        public string ShareType { get; set; }
        public string ShareTime { get; set; }
        public string IsShare { get; set; }
        public bool IsShared { get; set; }
        public bool IsCollect { get; set; }
        public string CollectTime { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public string PushDate { get; set; }
        /// <summary>推送次数 (kept as text)</summary>
        public string PushCount { get; set; }
        public string PushedClass { get; set; }
        public Visibility PushHisVisibility { get; set; } = Visibility.Collapsed;
        /// <summary>收藏次数</summary>
        public string Favtimes { get; set; }
        public string PreviewTimes { get; set; }
        public int ViewCount { get; set; }
        public string Score { get; set; }
        public string ScoreCount { get; set; }
        public bool IsChecked { get; set; }
        public bool IsContentEmpty { get; set; }
        public bool IsContentTooLong { get; set; }
    }

    /// <summary>
    /// A resource of a guide (my, shared or classic resource dropped on it).
    /// </summary>
    [Serializable]
    public class Resource : Quanevel.Common.Business.ViewModel.NotifyBase
    {
        public string ResourceId { get; set; }
        public string ResourceName { get; set; }
        public string ResourceSize { get; set; }
        public string ResourceExt { get; set; }
        public string ResourceUrl { get; set; }
        public string Fid { get; set; }

        /// <summary>Previewed through the H5 player (the platform's flag).</summary>
        public bool H5Data { get; set; }

        /// <summary>Already on the guide (no second drag from the resource list).</summary>
        public bool IsAdded { get; set; }

        /// <summary>A recorded micro-lesson: its local file, its resource record and its upload.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public string FileName { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public TeacherAssistant.Models.PreResource.ResFile Res { get; set; }

        [NonSerialized]
        private Quanevel.Common.NetTask.INetTask netTask;

        [Newtonsoft.Json.JsonIgnore]
        public Quanevel.Common.NetTask.INetTask NetTask
        {
            get { return netTask; }
            set { netTask = value; RaisePropertyChanged(); }
        }

        private Visibility visProgressBar = Visibility.Collapsed;

        [Newtonsoft.Json.JsonIgnore]
        public Visibility VisProgressBar
        {
            get { return visProgressBar; }
            set { visProgressBar = value; RaisePropertyChanged(); }
        }

        [NonSerialized]
        private System.Windows.Input.ICommand uploadCommand;

        /// <summary>Retries the upload (the error tip's button).</summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Windows.Input.ICommand UploadCommand
        {
            get { return uploadCommand; }
            set { uploadCommand = value; RaisePropertyChanged(); }
        }
    }

    /// <summary>
    /// A student a guide was pushed to (studentList) or who answered it (joinList), with the
    /// portrait the completion view shows.
    /// </summary>
    [Serializable]
    public class Student : TeacherAssistant.Core.Utility.IImamge
    {
        public string StudentId { get; set; }
        public string StudentName { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Picture { get; set; }

        public string ImageId { get { return string.IsNullOrEmpty(StudentId) ? UserId : StudentId; } }

        [Newtonsoft.Json.JsonIgnore]
        public System.Windows.Media.Imaging.BitmapImage SImage { get; set; }
    }

    /// <summary>
    /// A comment on a student's answer to a guide (PreLearningManager.QueryComment).
    /// </summary>
    [Serializable]
    public class Comment
    {
    }
}
