namespace Quanevel.Common.Data.Interface
{
    /// <summary>
    /// A chapter (or lesson) of the teaching tree that the host hands to add-ons and shared libraries.
    /// </summary>
    public interface ITeachingChapter
    {
        string Id { get; }
        string ChapterId { get; }
        string ObjectName { get; }
        string TextbookId { get; }
        string TextbookName { get; }
        string SubjectId { get; }
        string SubjectName { get; }
        string PeriodId { get; }
        string GradeId { get; }
        string VolumeId { get; }
    }
}
