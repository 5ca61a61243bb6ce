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
    }

    [Serializable]
    public class Period
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class Subject
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class Edition
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class Volume
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
