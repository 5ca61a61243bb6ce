/*
 * Defines the classroom data that moves between JSON, the UI and a local database. ClassRoomEntity
 * and its resource items read and write the JSON keys given by JsonProperty, and
 * ClassRoomCollection wraps a list of them. Title, PushStatus and PushTime raise change
 * notifications so that bound views refresh. LocalFileList and LocalFileModel describe local video
 * and board-writing files. LocalClassroom maps a row of the LocalClassroom table through PetaPoco
 * attributes, and UploadClassroomModel gathers classroom fields together with textbook, subject
 * and chapter details.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Newtonsoft.Json;
using Quanevel.Common.Utility.PetaPoco;


namespace TeacherAssistant.Models.Classroom
{
    [Serializable]
    public class ClassRoomEntity : NotifyBase
    {
        /// <summary>
        /// Derived, read-only value: it is Visible only when PushStatus is exactly the string "1",
        /// and null, "0" or any other text gives Collapsed. Bindings learn of changes through the
        /// PushStatus setter.
        /// </summary>
        public Visibility PushTextTagVis
        {
            get { return PushStatus == "1" ? Visibility.Visible : Visibility.Collapsed; }
        }

        private string title;

        /// <summary>
        /// 课堂ID
        /// </summary>
         [JsonProperty("classId")]
        public string ClassId { get; set; }

        /// <summary>
        /// 课堂名
        /// </summary>
         [JsonProperty("className")]
        public string ClassName { get; set; }

        /// <summary>
        /// 主键ID
        /// </summary>
         [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
         [JsonProperty("title")]
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                // Raises PropertyChanged on every assignment, even when the value is unchanged, so
                // bound views reread Title.
                this.RaisePropertyChanged(r => r.Title);
            }
        }

        /// <summary>
        /// 教学过程
        /// </summary>
         [JsonProperty("context")]
        public string Context { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        [JsonProperty("createUserid")]
        public string CreatorId { get; set; }

        /// <summary>
        /// 教师名
        /// </summary>
         [JsonProperty("creator")]
        public string Creator { get; set; }

        private string _PushStatus;

        /// <summary>
        /// 发布状态
        /// </summary>
         [JsonProperty("pushStatus")]
        public string PushStatus
        {
            get
            {
                return _PushStatus;
            }

            set
            {
                _PushStatus = value;
                // Notifies under PushTextTagVis, because that derived visibility depends on this
                // field and has no setter of its own to raise the event.
                this.RaisePropertyChanged(r => r.PushTextTagVis);
            }
        }

        private DateTime? _pushTime;

        /// <summary>
        /// 发布时间
        /// </summary>
        [JsonProperty("pushTime")]
        public DateTime? PushTime {
            get { return _pushTime; }
            set {
                _pushTime = value;
                // Notifies on every assignment, including when the value is set to null.
                this.RaisePropertyChanged(r => r.PushTime);
            }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("classTime")]
        public DateTime? ClassTime { get; set; }

        /// <summary>
        /// 点赞数量
        /// </summary>
         [JsonProperty("praiseCount")]
        public string PraiseCount { get; set; }

        /// <summary>
        /// 浏览量
        /// </summary>
         [JsonProperty("viewCount")]
        public string ViewCount { get; set; }


        /// <summary>
        /// 资源集合
        /// </summary>
         [JsonProperty("resList")]
        public List<ClassRoomResourceItem> ResourceCollection { get; set; }

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft.Json reads and writes it under its own name
        /// "FilePath" rather than under a lower-case key.
        /// </summary>
        public string FilePath { get; set; }  //本地化存储目录

        /// <summary>
        /// The JSON key movieCount must hold a number, and a missing key leaves the count at 0.
        /// </summary>
        [JsonProperty("movieCount")]
        public int ClassRoomRecordNumber { get; set; }//录制数量
        
        [JsonProperty("boardCount")]
        public int BlackBoardNumber { get; set; }//板书数量

         [JsonProperty("thumbnailPath")]
         public string ThumbImage { get; set; }//缩略图路径

         /// <summary>
         /// Also has no JsonProperty, so it uses its own name as the JSON key.
         /// </summary>
         public bool IsLocal { get; set; }
    }

    /// <summary>
    /// Wraps the list under the JSON key classRoomCollection; a missing key leaves ClassRooms null.
    /// </summary>
    [Serializable]
    public class ClassRoomCollection
    {
        /// <summary>
        /// 课堂集合
        /// </summary>
         [JsonProperty("classRoomCollection")]
        public List<ClassRoomEntity> ClassRooms { get; set; }
    }

    /// <summary>
    /// Maps the JSON arrays "Videos" and "BoardWritings" to Video and Picture; a missing key leaves
    /// that array null.
    /// </summary>
    public class LocalFileList
    {
        [JsonProperty("Videos")]
        public LocalFileModel[] Video { get; set; }
        [JsonProperty("BoardWritings")]
        public LocalFileModel[] Picture { get; set; }
    }

    public class LocalFileModel {
        [JsonProperty("ID")]
        public string ID { get; set; }
         [JsonProperty("TimeLength")]
        public string TimeLength{ get; set; }
         [JsonProperty("Path")]
        public string Path { get; set; }
    }

    /// <summary>
    /// 课堂资源item
    /// </summary>
    [Serializable]
    public class ClassRoomResourceItem
    {
        /// <summary>
        /// 创建时间
        /// </summary>
         [JsonProperty("creatTime")]
        public string CreatTime { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
         [JsonProperty("resourceId")]
        public string ResourceId { get; set; }

        /// <summary>
        /// 资源路径
        /// </summary>
         [JsonProperty("resourcePath")]
        public string ResourcePath { get; set; }

        /// <summary>
        /// 资源后缀
        /// </summary>
          [JsonProperty("resourceExt")]
        public string ResourceExt { get; set; }

        /// <summary>
        /// 缩略图路径
        /// </summary>
          [JsonProperty("thumbnailPath")]
        public string ThumbnailPath { get; set; }
        
        /// <summary>
        /// 课堂资源大小
        /// </summary>
          [JsonProperty("resourceSize")]
        public string ResourceSize { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
         [JsonProperty("resourceType")]
        public string ResourceType { get; set; }
    }

    /// <summary>
    /// ExplicitColumns makes PetaPoco map only the properties marked [Column] to LocalClassroom
    /// columns, so the computed FileFullPath is never read from or written to the table.
    /// </summary>
    [TableName("LocalClassroom"),ExplicitColumns]
    public class LocalClassroom
    {
        [Column]
         public String Id { get; set; }
        [Column]
         public string Md5 { get; set; }
        [Column]
         public string FilePath { get; set; }
        [Column]
         public string UserId { get; set; }
        [Column]
         public string ChapterId { get; set; }
        [Column]
        public string TextbookId { get; set; }
        /// <summary>
        /// UploadTime and IsUploading are stored as strings, so any date or flag format is left to
        /// callers.
        /// </summary>
        [Column]
         public string UploadTime { get; set; }
        [Column]
        public string IsUploading { get; set; }
        [Column]
        public string LoginPlantFormCode { get; set; }
        /// <summary>
        /// Resolves FilePath against the folder that holds the executing assembly. For example, an
        /// assembly at C:\App\TA.exe with FilePath "Data\c1.zip" gives C:\App\Data\c1.zip. A rooted
        /// FilePath is returned as it is, and a null FilePath makes Path.Combine throw.
        /// </summary>
        public string FileFullPath {
            get
            {
                var path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                 return System.IO.Path.Combine(path, FilePath);
            }
        }
    }

    /// <summary>
    /// Shares the classId, className, id, title, context, createUserid and creator keys with
    /// ClassRoomEntity, and adds textbook, subject, chapter and resource identifiers.
    /// </summary>
    public class UploadClassroomModel:NotifyBase
    {
       [JsonProperty("classId")]
        public string ClassId { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("textbookId")]
        public string TextbookId { get; set; }

        [JsonProperty("textbookName")]
        public string TextbookName { get; set; }

        [JsonProperty("subjectId")]
        public string SubjectId { get; set; }

        [JsonProperty("subjectName")]
        public string SubjectName { get; set; }

        [JsonProperty("chapterId")]
        public string ChapterId { get; set; }

        [JsonProperty("chapterName")]
        public string ChapterName { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("context")]
        public string Context { get; set; }

        [JsonProperty("createUserid")]
        public string CreatorId { get; set; }

        [JsonProperty("creator")]
        public string Creator { get; set; }

        [JsonProperty("resourceId")]
        public string ResourceId { get; set; }

        /// <summary>
        /// Without JsonProperty, FileExt and IsAutoPush serialize under their own member names.
        /// </summary>
        public string FileExt { get; set; }

        /// <summary>
        /// Non-nullable here, unlike ClassRoomEntity.ClassTime, so a missing classTime key leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("classTime")]
        public DateTime ClassTime { get; set; }

        public string IsAutoPush { get; set; }
    }
}
