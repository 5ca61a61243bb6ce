using System;
using System.IO;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility.PetaPoco;

namespace TeacherAssistant.Models.Beike
{
    /// <summary>
    /// A courseware of the platform (its members come with the Beike module).
    /// </summary>
    [Serializable]
    public class Courseware : NotifyBase
    {
        public string Id { get; set; }
        /// <summary>The file id (fId) of the courseware file on the platform.</summary>
        public string ResId { get; set; }
        /// <summary>The id of the user's own copy once a shared/classic courseware is collected.</summary>
        public string CourseIdForMy { get; set; }
        public string PerresId { get; set; }
        public string Title { get; set; }
        public string Intro { get; set; }
        public long FileSize { get; set; }
        public string FileExt { get; set; }
        public string CreatorName { get; set; }
        public string SectionId { get; set; }
        public string SectionName { get; set; }
        public string ChapterId { get; set; }
        public string ChapterName { get; set; }
        public string SubjectId { get; set; }
        public string SubjectName { get; set; }
        public string TextbookId { get; set; }
        public string TextbookName { get; set; }
        public DateTime UploadTime { get; set; }
        public DateTime UpdateDate { get; set; }
        public string AreaId { get; set; }
        public string OrgId { get; set; }
        public string OrgName { get; set; }
        public string TeacherName { get; set; }
        public string Md5 { get; set; }
        /// <summary>"0" the teacher's own, "1" collected from the shared list, "2" from the classic list.</summary>
        public string Source { get; set; }
        /// <summary>"1" once shared.</summary>
        public string IsShare { get; set; }
        public bool IsShared { get; set; }
        public string ShareId { get; set; }
        public string ShareType { get; set; }
        /// <summary>When the net copy was made; null for a courseware never uploaded.</summary>
        public DateTime? Timestamp { get; set; }
        /// <summary>Where an imported courseware lies before it is copied into the user's folder.</summary>
        public string LocalPath { get; set; }
        public string ThumbnailId { get; set; }
        public string Preview { get; set; }
        /// <summary>The pre-learning (guide) this courseware is published with.</summary>
        public object SchedulerFacade { get; set; }

        /// <summary>The thumbnail shown: the local file at ThumbnailId when it exists, else Preview.</summary>
        public string ThumbnailShow
        {
            get { return !string.IsNullOrEmpty(ThumbnailId) && File.Exists(ThumbnailId) ? ThumbnailId : Preview; }
        }

        public string ShowTime
        {
            get { return UpdateDate == DateTime.MinValue ? string.Empty : UpdateDate.ToString("yyyy-MM-dd HH:mm"); }
        }

        public string ShowSize
        {
            get { return FileSize >= 1024 * 1024 ? (FileSize / 1024.0 / 1024.0).ToString("0.00") + "M" : (FileSize / 1024.0).ToString("0.00") + "K"; }
        }

        public void ShowThumbnailId()
        {
            RaisePropertyChanged("ThumbnailShow");
        }

        public void UpdateCoursewareShowTimeAndSize()
        {
            RaisePropertyChanged("ShowTime");
            RaisePropertyChanged("ShowSize");
        }
    }

    /// <summary>
    /// The local copy of a courseware.
    /// </summary>
    [Serializable]
    [TableName("LocalCourseware"), ExplicitColumns]
    public class LocalCourseware
    {
        [Column]
        public string Id { get; set; }
        [Column]
        public string UserId { get; set; }
        [Column]
        public string TextbookId { get; set; }
        [Column]
        public string ChapterId { get; set; }
        [Column]
        public string Md5 { get; set; }
        [Column]
        public string UploadTime { get; set; }
        [Column]
        public string IsUploading { get; set; }
        [Column]
        public string LoginPlantFormCode { get; set; }
        [Column]
        public string FilePath { get; set; }
        [Column]
        public string ThumbnailPath { get; set; }

        /// <summary>
        /// Where a courseware stands between the net copy and the local one: Net (no local file),
        /// Local (never uploaded), Same (same Md5), LocalNew (changed here, see
        /// CoursewareModel.CheckMd5AndUpdate, or not older than the net copy), NetNew (the net copy
        /// is newer).
        /// </summary>
        public static TeacherAssistant.Models.ResFileState StateOf(Courseware net, LocalCourseware local)
        {
            if (local == null || string.IsNullOrEmpty(local.FilePath) || !File.Exists(local.FileFullPath))
                return TeacherAssistant.Models.ResFileState.Net;
            if (net == null)
                return TeacherAssistant.Models.ResFileState.Local;
            if (!string.IsNullOrEmpty(net.Md5) && net.Md5 == local.Md5)
                return TeacherAssistant.Models.ResFileState.Same;
            if (local.IsUploading == "LocalNew")
                return TeacherAssistant.Models.ResFileState.LocalNew;
            return net.Timestamp > local.Timestamp ? TeacherAssistant.Models.ResFileState.NetNew : TeacherAssistant.Models.ResFileState.LocalNew;
        }

        /// <summary>UploadTime as a time; null when not set.</summary>
        public DateTime? Timestamp
        {
            get
            {
                DateTime t;
                return DateTime.TryParse(UploadTime, out t) ? t : (DateTime?)null;
            }
        }

        /// <summary>FilePath, taken from the program folder when it is relative.</summary>
        public string FileFullPath
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath) || Path.IsPathRooted(FilePath))
                    return FilePath;
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FilePath);
            }
        }
    }
}
