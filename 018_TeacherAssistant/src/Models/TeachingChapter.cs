using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    public class Class
    {
        public string ClassId { get; set; }
        public string ClassName { get; set; }
        public List<Student> StudentList { get; set; }
    }

    [Serializable]
    public class Student
    {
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
