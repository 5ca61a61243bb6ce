using System;

namespace TeacherAssistant.Models.AssociateBook
{
    /// <summary>
    /// A textbook of the platform's catalogue, as associated to the teacher.
    /// </summary>
    [Serializable]
    public class Book
    {
        public string Id { get; set; }
        public string FolderId { get; set; }
        public string FolderName { get; set; }
        public string SubjectId { get; set; }
        public string SubjectName { get; set; }
        public string EditionId { get; set; }
        public string EditionName { get; set; }
        public string VolumeId { get; set; }
        public string VolumeName { get; set; }
        public string PeriodId { get; set; }
        public string PeriodName { get; set; }
        public string GradeId { get; set; }
        public string GradeName { get; set; }
    }

    [Serializable]
    public class Period
    {
        public string PeriodId { get; set; }
        public string PeriodName { get; set; }
    }

    [Serializable]
    public class Subject
    {
        public string SubjectId { get; set; }
        public string SubjectName { get; set; }
    }

    [Serializable]
    public class Edition
    {
        public string EditionId { get; set; }
        public string EditionName { get; set; }
    }

    [Serializable]
    public class Volume
    {
        public string VolumeId { get; set; }
        public string VolumeName { get; set; }
    }

    /// <summary>
    /// One chapter of a textbook's catalogue as the catalogue query returns it.
    /// </summary>
    [Serializable]
    public class Chapter
    {
        public string ChapterId { get; set; }
        public string ChapterTitle { get; set; }
        public string ChapterPId { get; set; }
    }
}
