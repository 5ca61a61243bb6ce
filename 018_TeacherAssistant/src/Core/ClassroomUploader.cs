/*
 * Points the courseware upload flow at the classroom endpoints. The create, resume and
 * unfinished-files addresses all come from AppConfig classroom settings, and the rest of the
 * upload logic is inherited from CoursewareUploader. The class also carries a NoExcuteCompleted
 * flag, false by default, which it only stores.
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
    public class ClassroomUploader : CoursewareUploader
    {
        public ClassroomUploader(UploaderInfo uploaderItem, CoursewareUploadFileInfo item) : base(uploaderItem, item)
        {
        }
        bool _NoExcuteCompleted=false;
        protected override string CreateFidUrl
        {
            get
            {
                return AppConfig.ClassroomCreate;
            }
        }

        protected override string FileResumeUrl
        {
            get { return AppConfig.ClassroomFileResume; }
        }

        protected override string UncompletedFilesUrl
        {
            get { return AppConfig.QueryClassRoomFileLogger; }
        }
        public bool NoExcuteCompleted
        {
            get => _NoExcuteCompleted;
            set => _NoExcuteCompleted = value;
        }
    }
}
