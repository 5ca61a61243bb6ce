using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    /// <summary>
    /// A courseware of the server lists (templates, demos, my and published coursewares).
    /// </summary>
    public class DemoCoursewareModel
    {
        public string AuthorName { get; set; }
        public int Count { get; set; }
        public string CoursewareDescribe { get; set; }
        public string CoursewareId { get; set; }
        public string CoursewareName { get; set; }
        public int Currentpage { get; set; }
        public string DownloadNumber { get; set; }
        public string FileSize { get; set; }
        public double? FileSizeValue { get; set; }
        public string FirstPageUrl { get; set; }
        public string GradeVersionChapter { get; set; }
        public int PageSize { get; set; }
        public string SrcFilePath { get; set; }
        public string SrcSource { get; set; }
        public DateTime UpdateDate { get; set; }
        public string ViewNumber { get; set; }
    }

    /// <summary>
    /// A node of the textbook chapter tree.
    /// </summary>
    public class ChapterModel
    {
        public List<ChapterModel> Chapters { get; set; } = new List<ChapterModel>();
        public int? End { get; set; }
        public string Id { get; set; }
        public string IsParent { get; set; }
        public string ParentId { get; set; }
        public string ShowCode { get; set; }
        public int? ShowEnd { get; set; }
        public int? ShowStart { get; set; }
        public int? Start { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// An e-book of the book store.
    /// </summary>
    public class EbookModel
    {
        public string CourseWareId { get; set; }
        public string CourseWareName { get; set; }
        public string FileSavePath { get; set; }
        public string FileSize { get; set; }
        public string FirstPageUrl { get; set; }
        public string GradeId { get; set; }
        public string GradeName { get; set; }
        public string Subjectid { get; set; }
        public DateTime UpdateTime { get; set; }
        public string VersionId { get; set; }
        public string VersionName { get; set; }
    }

    /// <summary>
    /// A courseware updated on the server since the last look.
    /// </summary>
    public class NewUpdateCoursewareModel
    {
        public string Courseware_ids { get; set; }
        public string ID { get; set; }
        public int? Number { get; set; }
        public string UpdateTimes { get; set; }
    }

    /// <summary>
    /// A media resource of the resource library.
    /// </summary>
    public class MediaResourcesModel
    {
        public string ChapterId { get; set; }
        public string ClassfiitonId { get; set; }
        public int CollectedCount { get; set; }
        public int CommentCount { get; set; }
        public int Count { get; set; }
        public string CourseId { get; set; }
        public string Course_ware_author { get; set; }
        public string Course_ware_describe { get; set; }
        public string Course_ware_id { get; set; }
        public string Course_ware_name { get; set; }
        public string CreateTime { get; set; }
        public string CreatorId { get; set; }
        public int CurrentPage { get; set; }
        public int DownCount { get; set; }
        public string DownUrl { get; set; }
        public string Fid { get; set; }
        public string File_flmoat { get; set; }
        public long File_length { get; set; }
        public string File_name { get; set; }
        public string File_save_path { get; set; }
        public string File_size { get; set; }
        public string H5Data { get; set; }
        public string ModifyTime { get; set; }
        public int PageSize { get; set; }
        public double Score { get; set; }
        public string Source { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Title { get; set; }
        public string Update_time { get; set; }
        public int ViewCount { get; set; }
        public string showSpaceUrl { get; set; }
        public string SourcesType { get; set; }
    }

    /// <summary>
    /// A message of the message list.
    /// </summary>
    public class MessageInfoModel
    {
        public string Author { get; set; }
        public string BusinessID { get; set; }
        public string Content { get; set; }
        public DateTime CreateTime
        {
            get
            {
                DateTime time;
                DateTime.TryParse(CreateTimeStr, out time);
                return time;
            }
        }
        public string CreateTimeStr { get; set; }
        public bool IsRead { get; set; }
        public string KeyHL { get; set; }
        public bool IsSelected { get; set; }
        public string MessageID { get; set; }
        public string Theme { get; set; }
        public string TypeID { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>
    /// The client update description.
    /// </summary>
    public class ClientInfoModel
    {
        public List<FileModels> FileList { get; set; } = new List<FileModels>();
        public string Updatecontent { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// The security questions of an account.
    /// </summary>
    public class UserQuestionModel
    {
        public bool IsExists { get; set; }
        public string ProtectEmail { get; set; }
        public string ProtectPhone { get; set; }
        public string QuestionAnswer { get; set; }
        public string QuestionCount { get; set; }
        public string QuestionId { get; set; }
        public List<string> QuestionList { get; set; } = new List<string>();
        public string RequestCode { get; set; }
        public string RequestMessage { get; set; }
    }

    /// <summary>
    /// The user, products and licences of the login reply.
    /// </summary>
    public class UserLoginModel
    {
        public string Account { get; set; }
        public string Email { get; set; }
        public string Guid { get; set; }
        public string LogoType { get; set; }
        public string LogoUrl { get; set; }
        public string Personid { get; set; }
        public string PhoneNumber { get; set; }
        public List<ProductBaseInfo> ProductList { get; set; } = new List<ProductBaseInfo>();
        public List<ProductsRange> ProductPower { get; set; } = new List<ProductsRange>();
        public DateTime SystemTime { get; set; }
        public string Username { get; set; }
    }

    /// <summary>
    /// One page of the message list.
    /// </summary>
    public class MessageListModel
    {
        public int Count { get; set; }
        public int PageCount { get; set; }
        public int PageSize { get; set; }
        public List<MessageInfoModel> list { get; set; } = new List<MessageInfoModel>();
    }

    /// <summary>
    /// A downloadable file of the client update description.
    /// </summary>
    public class FileModels
    {
        public string DownPath { get; set; }
        public string ExName { get; set; }
        public string Name { get; set; }
        public string Size { get; set; }
    }

}
