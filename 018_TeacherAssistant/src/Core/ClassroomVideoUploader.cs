using TeacherAssistant.Models.Beike;
using System.Windows;
using System.Web;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using TeacherAssistant.Services;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// Uses the same create and unfinished-file endpoints as ClassroomUploader; only the resume
    /// endpoint differs.
    /// </summary>
    public class ClassroomVideoUploader : CoursewareUploader
    {
        public ClassroomVideoUploader(UploaderInfo uploaderItem, CoursewareUploadFileInfo item) : base(uploaderItem, item)
        {
        }

        protected override string CreateFidUrl
        {
            get
            {
                return AppConfig.ClassroomCreate;
            }
        }

        /// <summary>
        /// This endpoint is a literal and is not read from AppConfig, so configuration changes do
        /// not reach it.
        /// </summary>
        protected override string FileResumeUrl
        {
            get
            {
                return "http://203.0.113.10:30018/coursecenter_api/uploadFileResume";
            }
        }

        protected override string UncompletedFilesUrl
        {
            get { return AppConfig.QueryClassRoomFileLogger; }
        }
    }
}
