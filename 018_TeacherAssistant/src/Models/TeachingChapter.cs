using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Quanevel.Common.Data.Interface;

namespace TeacherAssistant.Models
{
    /// <summary>
    /// A node of a textbook's tree: the textbook itself (root, ParentId empty) or a chapter.
    /// </summary>
    [Serializable]
    public class TeachingChapter : ITeachingChapter
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string ChapterId { get; set; }
        public string ObjectName { get; set; }
        public string TextbookId { get; set; }
        public string TextbookName { get; set; }
        public string BookId { get; set; }
        public string GradeId { get; set; }
        public string GradeName { get; set; }
        public string SectionId { get; set; }
        public string SectionName { get; set; }
        public string ChapterName { get; set; }
        public bool IsHasUpdated { get; set; }
        public string SubjectId { get; set; }
        public string SubjectName { get; set; }
        public string EditionId { get; set; }
        public string EditionName { get; set; }
        public string VolumeId { get; set; }
        public string VolumeName { get; set; }
        public string PeriodId { get; set; }
        public bool IsExpanded { get; set; }
        public List<TeachingChapter> Children { get; set; }

        public TeachingChapter Clone()
        {
            return (TeachingChapter)MemberwiseClone();
        }
    }

    /// <summary>
    /// A class the teacher teaches, with its students.
    /// </summary>
    [Serializable]
    public class Class : INotifyPropertyChanged
    {
        private bool _isChecked;
        private bool _expand;

        public string ClassId { get; set; }
        public string ClassName { get; set; }
        public ObservableCollection<Student> StudentList { get; set; } = new ObservableCollection<Student>();

        /// <summary>Ticked in the push picker (PushView2): every student of the class is ticked.</summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        /// <summary>The push picker shows the class's students while set.</summary>
        public bool Expand
        {
            get { return _expand; }
            set { _expand = value; OnPropertyChanged("Expand"); }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    [Serializable]
    public class Student : INotifyPropertyChanged
    {
        private bool _isChecked;

        /// <summary>Ticked in the push picker (PushView2).</summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        /// <summary>The name shown in the push picker.</summary>
        public string StudentName { get { return RealName; } }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string StudentId { get; set; }
        public string UserId { get; set; }
        public string RealName { get; set; }
        public string ClassId { get; set; }
        public string ClassName { get; set; }
    }

    [Serializable]
    public class Group
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
    }
}
