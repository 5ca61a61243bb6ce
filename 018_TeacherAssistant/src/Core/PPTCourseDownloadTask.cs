/*
 * Describes a download of a PPT courseware file and holds the courseware, its local record and the
 * ResFile being fetched. Create keys the base download by the courseware Id plus "Res" and fills
 * in the ResFile's readable size. Completed does nothing, so this task writes no local record
 * itself.
 */
using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
using TeacherAssistant.Services;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models.Beike;

namespace TeacherAssistant.Core
{
    public class PPTCourseDownloadTask : BaseDownloadTaskInfo<PPTCourseDownloadTask>, ICoursewareTaskInfo
    {
        Courseware _Res;
        LocalCourseware _localRes;
        private ResFile m_fileInfo;

        public Courseware Res
        {
            get { return _Res; }
            set { _Res = value; }
        }

        public LocalCourseware LocalRes
        {
            get { return _localRes; }
            set { _localRes = value; }
        }
        public ResFile resfile
        {
            get { return m_fileInfo; }
            set { m_fileInfo = value; }
        }

        /// <summary>
        /// The task key is the courseware Id plus "Res", the same form PPTCourseAddTaskInfo builds.
        /// The passed ResFile is changed in place, with its FileSize filled from FileLength.
        /// </summary>
        public PPTCourseDownloadTask Create(ResFile resfile, string url, string title, string fileName, LocalCourseware localres, Courseware res, User user, TeachingChapter SelectChapter, object tag = null, bool isPreDown = true)
        {
            //调用父类Create方法
            base.Create(url, title, fileName, res.Id + "Res", user.UserId);
            //添加UserId、UserName
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            //添加课件Tag信息
            this.Res = res;
            this.Tag = tag;
            this.LocalRes = localres;
            this.resfile = resfile;
            this.resfile.FileSize = GetFileSize(resfile.FileLength);
            return this;
        }

        /// <summary>
        /// Turns a byte count into text with up to two decimals: 1572864 gives "1.5 MB", 2048 gives
        /// "2 KB" and 500 gives "500 B". Null or negative counts match no branch and give an empty
        /// string.
        /// </summary>
        public string GetFileSize(long? byteCount)
        {
            string size = string.Empty;
            if (byteCount >= 1048576)
                size = string.Format("{0:##.##}", (decimal)byteCount.Value / 1048576m) + " MB";
            else if (byteCount >= 1024)
                size = string.Format("{0:##.##}", (decimal)byteCount.Value / 1024m) + " KB";
            else if (byteCount >= 0 && byteCount < 1024)
                size = byteCount + " B";
            return size;
        }

        public override void Completed()
        {
           
        }
        /// <summary>
        /// Empty constructor; all setup is done by Create.
        /// </summary>
        public PPTCourseDownloadTask()
        {

        }

    }
}
