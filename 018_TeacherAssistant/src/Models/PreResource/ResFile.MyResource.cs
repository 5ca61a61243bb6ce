using Quanevel.Common.ManageMyResource;

namespace TeacherAssistant.Models.PreResource
{
    public partial class ResFile
    {
        /// <summary>
        /// The record of res in the signed-in user's library (MyResourceManager.SaveRes), filed
        /// under chapterId.
        /// </summary>
        public MyResourceEx CloneToMyResourceEx(string chapterId, ResFile res)
        {
            return new MyResourceEx
            {
                UserId = App.User.UserId,
                PlatformCode = App.User.PlatformData.LoginPlantFormCode,
                UserName = App.User.UserName,
                ChapterId = chapterId,
                CourseId = res.CourseId,
                ResId = res.ResId,
                Title = res.Title,
                Intro = res.Intro,
                FileSize = res.FileSize,
                CreatorName = res.CreatorName,
                CreateTime = res.CreateTime,
                Fid = res.Fid,
                FileExt = res.FileExt,
                ThumbnailUrl = res.ThumbnailUrl,
                ClassfiitonId = res.ClassfiitonId,
                Md5 = res.Md5,
                Source = res.Source,
                Share = res.isShare.ToString()
            };
        }
    }
}
