/*
 * Finishes a PPT upload by registering it as a resource and attaching it to a courseware. Create
 * keys the base upload by the old local courseware Id plus "Res", or by the courseware Id plus
 * "Res" when there is no old record. It also stores the classification id and the Id of the course
 * entry to update. Completed builds a ResFile from the uploader's file info, registers it through
 * PreResourceManager and attaches the uploaded fid to Res.ResId via AddCMSFileToCourse. Only when
 * that succeeds is the task saved through NetTaskStore.
 */
using System;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.NetTask;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Models.PreResource;
using System.IO;
using TeacherAssistant.Services;
using Quanevel.Common.Utility;
using System.Windows;

namespace TeacherAssistant.Core
{
    public class PPTCourseAddTaskInfo : BaseUploaderTaskInfo<PPTCourseAddTaskInfo>, ICoursewareTaskInfo
    {
        ResFile pResfile;
        Courseware _Res;
        LocalCourseware m_localRes;
        string _ClassfiitonId;
        string _UpdateCourseID;


        public ResFile ResFile
        {
            get { return pResfile; }
            set { pResfile = value; }
        }

        public Courseware Res
        {
            get { return _Res; }
            set { _Res = value; }
        }

        public LocalCourseware LocalRes
        {
            get { return m_localRes; }
            set { m_localRes = value; }
        }

        public string ClassfiitonId
        {
            get { return _ClassfiitonId; }
            set { _ClassfiitonId = value; }
        }

        public string UpdateCourseID
        {
            get { return _UpdateCourseID; }
            set { _UpdateCourseID = value; }
        }


        public PPTCourseAddTaskInfo Create(string fileName, Courseware courseware, LocalCourseware oldlocalRes, string classfiitonId, User user, TeachingChapter SelectChapter, string UpdataCourseID)
        {
            //1、调用父类Create方法
            string sqlkey = string.Empty;
            if (oldlocalRes != null)
            {
                // An old record with Id "c42" gives the key "c42Res", the same form
                // PPTCourseDownloadTask builds from a courseware Id.
                sqlkey = oldlocalRes.Id + "Res";
            }
            else
            {
                sqlkey = courseware.Id + "Res";
            }
            // This base overload also receives the classification id and the user's real name.
            base.Create(fileName, sqlkey, user.UserId, string.Empty, classfiitonId, user.RealName);
            //2、设置UserId、UserName
            this.UserId = user.UserId;
            this.UserName = user.UserName;
            this.SelectChapter = SelectChapter.Clone();

            ClassfiitonId = classfiitonId;
            this.Res = courseware;
            this.LocalRes = oldlocalRes;
            UpdateCourseID = UpdataCourseID;
            return this;
        }

        public ResourceFileMode GetTeacherByCourse(string fileid)
        {
            // A null or empty id returns null without calling CoursewareManager.
            if (string.IsNullOrEmpty(fileid))
            {
                return null;
            }
            else
                return CoursewareManager.Instance.GetTeacherByCourse(fileid);
        }

        public bool DeleteResTeacher(string teacherid)
        {
            return CoursewareManager.Instance.DeleteResTeacher(teacherid);
        }

        public override void Completed()
        {
            PPTCourseAddTaskInfo info = this;
            ResFile m_Resfile = new ResFile();
            // ResFile is assigned before the server calls, so it holds the partly built object
            // even if a later step throws or returns early.
            ResFile = m_Resfile;

            m_Resfile.Title = this.Title;
            m_Resfile.Intro = "";
            m_Resfile.FileLength = info.UploadFileInfo.FileLength;
            m_Resfile.FileSize = info.UploadFileInfo.FileSize;
            m_Resfile.Fid = info.UploadFileInfo.FId;
            m_Resfile.FileExt = info.UploadFileInfo.FileExt;
            m_Resfile.Md5 = info.UploadFileInfo.FileMd5;
            m_Resfile.ClassfiitonId = ClassfiitonId;
            m_Resfile.Source = "0";
            m_Resfile.isShare = 0;
            m_Resfile.CreateTime = System.DateTime.Now;
            m_Resfile.CreatorName = App.User.RealName;

            // The resource is registered for SelectChapter, and only CourseId and ResId are copied
            // back from the returned object.
            var m_resFile = PreResourceManager.Instance.UploadResource(m_Resfile,SelectChapter);
            m_Resfile.CourseId = m_resFile.CourseId;
            m_Resfile.ResId = m_resFile.ResId;

            string appDir = string.Format(@"Users\{0}\Courseware\{1}", this.UserId, this.Res.Id);
            string saveDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appDir);
            string fileName = Path.GetFileName(base.FileName);
            string saveFile = Path.Combine(saveDir, fileName);

            string DirPath = Path.GetDirectoryName(saveFile);
            string _md5 = SerializableHelper.GetMD5HashFromFile(base.FileName);

            // The length sent is read from the local file at FileName, while the MD5 sent is the
            // uploader's FileMd5; UpdateCourseID is passed as the last argument.
            bool m_AddSuccess = CoursewareManager.Instance.AddCMSFileToCourse(fileName, this.Res.ResId, "1", info.UploadFileInfo.FId, m_Resfile.Md5, new FileInfo(base.FileName).Length, m_Resfile.FileExt, UpdateCourseID);
           
            // On failure the task is not saved and nothing is logged.
            if (!m_AddSuccess)
            {
                return;
            }
            //上传ppt成功以后 把本文件保存到本地
            ResFile = m_Resfile;
            // Invoke runs the save on the WPF UI thread and blocks until it returns.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                NetTaskStore.SaveSingleUpload(UserId, Id, info);
            }));
        }
    }
}
