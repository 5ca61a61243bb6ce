/*
 * Uploader for classroom videos that reuses CoursewareUploader with classroom endpoints. Its
 * create and unfinished-files addresses match ClassroomUploader, but its resume address comes from
 * a separate configuration entry. ClassroomEditTaskInfo.CreateTask constructs it with the task and
 * its upload entity.
 */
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
        /// The video resume endpoint has its own full address (appSettings ClassroomVideoFileResume),
        /// not one under WebAPIDomain.
        /// </summary>
        protected override string FileResumeUrl
        {
            get
            {
                return AppConfig.Get("ClassroomVideoFileResume");
            }
        }

        /// <summary>
        /// Unfinished uploads are looked up through the same classroom file log that
        /// ClassroomUploader uses.
        /// </summary>
        protected override string UncompletedFilesUrl
        {
            get { return AppConfig.QueryClassRoomFileLogger; }
        }
    }
}
