using System;
using Quanevel.Common.NetTask;
using TeacherAssistant.Core;

namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// What the resource lists read of a platform resource (fields of QueryMyResourceListUrl's
    /// data.list items) and its download.
    /// </summary>
    public partial class ResFile
    {
        public string CreatorId { get; set; }
        /// <summary>The id of the share record (sent back as "id" when collecting).</summary>
        public string SharedId { get; set; }
        /// <summary>"1": shared to the group-preparation (集备) resources, else to the shared ones.</summary>
        public string ShareType { get; set; }
        public int DownCount { get; set; }
        public int CollectedCount { get; set; }
        public int ViewCount { get; set; }
        public string QuoteCount { get; set; }
        /// <summary>An upload still running, listed before the server knows it.</summary>
        public bool IsNewUpload { get; set; }

        public ResFile()
        {
        }

        /// <summary>A copy of res's platform fields (not its download).</summary>
        public ResFile(ResFile res)
        {
            CourseId = res.CourseId;
            ResId = res.ResId;
            CourseIdForMy = res.CourseIdForMy;
            CreatorId = res.CreatorId;
            CreatorName = res.CreatorName;
            CreateTime = res.CreateTime;
            Source = res.Source;
            isShare = res.isShare;
            ShareType = res.ShareType;
            SharedId = res.SharedId;
            Fid = res.Fid;
            Title = res.Title;
            Intro = res.Intro;
            FileSize = res.FileSize;
            FileLength = res.FileLength;
            FileExt = res.FileExt;
            Md5 = res.Md5;
            ThumbnailUrl = res.ThumbnailUrl;
            ClassfiitonId = res.ClassfiitonId;
            DownCount = res.DownCount;
            CollectedCount = res.CollectedCount;
            ViewCount = res.ViewCount;
            QuoteCount = res.QuoteCount;
            IsNewUpload = res.IsNewUpload;
        }

        /// <summary>
        /// Downloads the file (by Fid) to saveFileName; completedAction runs once it is there. The
        /// lists file the copy in the library themselves, so the task records nothing.
        /// </summary>
        public INetTask StartDownload(TeachingChapter chapter, string saveFileName, string downType, Action completedAction)
        {
            string uri = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}&downType={4}", AppConfig.DownResourceUrl, Fid, App.User.USessionId, App.User.PlatformCode, downType);
            var info = new ResourceDownloadTaskInfo().Create(uri, Title, saveFileName, this, App.User, chapter, null, false, false);
            return TransportService.AddToDownload(info, t => completedAction?.Invoke());
        }
    }
}
