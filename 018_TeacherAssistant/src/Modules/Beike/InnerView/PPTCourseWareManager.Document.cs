using System;
using System.IO;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Modules.Beike.InnerView
{
    /// <summary>
    /// The new-courseware document: a prepared blank presentation (PreParePPTPath) becomes the file
    /// of a new courseware folder; the logout closes the document being watched.
    /// </summary>
    public partial class PPTCourseWareManager
    {
        /// <summary>
        /// Moves the prepared blank presentation into Users\{UserId}\Courseware\{new id}\ and makes
        /// it the current courseware. CopyMd5 keeps its hash, so an untouched copy is discarded by
        /// CheckPPTFileExist. False (with a message) when no blank is prepared.
        /// </summary>
        public bool CreatePPTDocument()
        {
            try
            {
                var prepared = GetPrepareFile();
                if (string.IsNullOrEmpty(prepared))
                {
                    Msg.ShowInfo("创建PPT课件失败，请确认已安装PowerPoint！");
                    return false;
                }
                this.PPTCourseID = Guid.NewGuid().ToString("N");
                var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, this.PPTCourseID));
                Directory.CreateDirectory(dir);
                this.PPTCourseWarePath = Path.Combine(dir, "新建课件" + Path.GetExtension(prepared));
                File.Move(prepared, this.PPTCourseWarePath);
                this.CopyMd5 = SerializableHelper.GetMD5HashFromFile(this.PPTCourseWarePath);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("CreatePPTDocument:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A blank presentation made by CreatePreparePPT is kept for the next new courseware.
        /// </summary>
        private void CreatePrepareCallback(string file, bool succeed)
        {
            if (succeed && File.Exists(file))
            {
                CopyPreparePPTDir(file);
            }
        }

        /// <summary>
        /// Stops watching the courseware being edited (at logout): the watcher thread ends and no
        /// document counts as open.
        /// </summary>
        public void CloseCurrentPPTDocument()
        {
            if (this.PPTThread != null && this.PPTThread.IsAlive)
            {
                this.PPTThread.Abort();
            }
            this.PPTThread = null;
            IsWindowsOpen = false;
        }
    }
}
