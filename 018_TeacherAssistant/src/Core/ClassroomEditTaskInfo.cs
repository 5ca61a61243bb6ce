/*
 * Describes an upload of a classroom video for an existing classroom record. Create keys the base
 * upload by the resource id. It also builds a CoursewareUploadFileInfo that carries the resource
 * id and the user's session and platform data. CreateTask hands this task and that object to a
 * ClassroomVideoUploader. Completed does nothing, so no local record is written when the upload
 * ends.
 */
using TeacherAssistant.Models;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Models.Classroom;
using TeacherAssistant.Modules.Classroom.InnerView;

namespace TeacherAssistant.Core
{
    public class ClassroomEditTaskInfo : BaseUploaderTaskInfo<ClassroomEditTaskInfo>, IClassroomTaskInfo
    {
        CoursewareUploadFileInfo _UploadFileInfo2;//添加课件上传时的实体 
        private ClassRoomRecordModel _res;
        private LocalClassroom _localRes;

        public CoursewareUploadFileInfo UploadFileInfo2
        {
            get { return _UploadFileInfo2; }
            set { _UploadFileInfo2 = value; }
        }
        public ClassRoomRecordModel Res
        {
            get { return _res; }
            set { _res = value; }
        }

        public LocalClassroom LocalRes
        {
            get { return _localRes; }
            set { _localRes = value; }
        }
        /// <summary>
        /// Unlike the courseware add task, rId is set on the upload entity here, which ties the
        /// upload to the existing resource.
        /// </summary>
        public ClassroomEditTaskInfo Create(string fileName, ClassRoomRecordModel res, LocalClassroom localRes, User user, TeachingChapter SelectChapter)
        {
            //1、调用父类Create方法
            base.Create(fileName, res.ResourceId, user.UserId, string.Empty);
            //2、设置UserId、UserName
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();
            //3、创建CoursewareUploadFileInfo
            UploadFileInfo2 = new CoursewareUploadFileInfo()
            {
                rId = res.ResourceId,
                creatorId = user.UserId,
                platformCode = user.PlatformCode,
                userSessionId = user.USessionId,
                loginPlatformCode = user.LoginPlatformCode,
            };
            this.Res = res;
            this.LocalRes = localRes;
            return this;
        }

        /// <summary>
        /// Each call returns a new uploader, and all of them get the same UploadFileInfo2 instance.
        /// </summary>
        public override INetTask CreateTask()
        {
            //3、构造Uploader
            return new ClassroomVideoUploader(this, UploadFileInfo2);
        }

        public override void Completed()
        {

        }
    }
}
