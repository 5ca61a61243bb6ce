/*
 * Prepares and runs an incremental download of a courseware resource. PrepareDownloadDiff
 * downloads the server's sync manifest into the user's courseware folder and has a
 * CoursewareSyncWorker compare it with the local copy. It then uploads the worker's request file
 * and, on a "000000" reply, points InnerInfo's Url and FileName at the difference package.
 * Download runs that preparation only for a fresh task or one without a target file, then uses the
 * base class's resumable HTTP transfer. The final state is saved through NetTaskStore on the WPF
 * dispatcher. The worker and the server's temp path stay on the task info as csw and
 * DiffTempFileName.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;

using Quanevel.Common.Utility;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility.Logger;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using TeacherAssistant.Modules.Beike;

namespace TeacherAssistant.Core
{
    public class CoursewareDiffDownloader : Quanevel.Common.NetTask.Downloader
    {
        public CoursewareDiffDownloader(DownloadInfo info)
            : base(info)
        { 
        }

		/// <summary>
		/// Returns true only when the server accepts the uploaded request with result "000000". It
		/// returns false when matching fails, when the worker yields no request file, or when the
		/// reply carries another code. Exceptions are rethrown, and Download turns them into a
		/// NetError state.
		/// </summary>
		public bool PrepareDownloadDiff()
        {
            try
            {
                // InnerInfo must really be a CoursewareDownloadTaskInfoDiff; otherwise info is
                // null and the next line throws.
                CoursewareDownloadTaskInfoDiff info = InnerInfo as CoursewareDownloadTaskInfoDiff;
                // The title is the resource title's file name plus the extension, e.g. "Lesson1"
                // becomes "Lesson1.edux".
                InnerInfo.Title = Path.GetFileName(info.Res.Title) + ".edux";
                //增量更新生产出来时.edux
                InnerInfo.Ext = ".edux";
                InnerInfo.FileSize = info.Res.FileSize;
                //查询同步差异数据
                string result = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}",
                    AppConfig.SyncDownLoadManiFestUrl, info.Res.ResId, App.User.USessionId, App.User.PlatformCode);
                // Per-user, per-resource folder under the application's base directory, e.g.
                // Users\<UserId>\Courseware\<Id>. Both the manifest and the downloaded difference
                // file are written here.
                string userdir = string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, info.Res.Id);
                userdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, userdir);
                if (!Directory.Exists(userdir))
                    Directory.CreateDirectory(userdir);
                string syncManiFestFileName = "server-edux-new.manifest";
                string syncManiFestFullfileName = Path.Combine(userdir, syncManiFestFileName);
                //下载
                byte[] buffer = new byte[8192];
                int bytesRead = 0;
                // FileMode.Create truncates any manifest left by an earlier run before the request
                // is sent.
                FileStream fs = new FileStream(syncManiFestFullfileName, FileMode.Create);
                HttpWebRequest request = WebRequest.Create(result) as HttpWebRequest;
                try
                {
                    using (HttpWebResponse rsp = request.GetResponse() as HttpWebResponse)
                    {
                        using (Stream responseStream = rsp.GetResponseStream())
                        {
                            // Copies the response in 8 KB chunks until Read returns 0 at the end
                            // of the stream.
                            bytesRead = responseStream.Read(buffer, 0, 8192);
                            while (bytesRead > 0)
                            {
                                fs.Write(buffer, 0, bytesRead);
                                bytesRead = responseStream.Read(buffer, 0, 8192);
                            }
                            responseStream.Close();
                        }
                        rsp.Close();
                    }
                }
                finally
                {
                    // Closes the manifest file even when the request or a read throws; the
                    // exception still propagates to the outer catch.
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }

                // A new worker is created on each call and kept on info. It is given the local
                // copy's path before MatchFromServer compares that copy with the manifest just
                // written.
                info.csw = new CoursewareSyncWorker();
                info.csw.PrepareSyncFromServer(info.LocalRes.FileFullPath);
                //生成差异文件
                bool isSuccess = info.csw.MatchFromServer(syncManiFestFullfileName);
                if (isSuccess)
                {
                    // The worker returns the path of a file to upload; an empty path ends
                    // preparation with false.
                    string postPartageinfo = info.csw.GetDownloadInfoFile();
                    if (string.IsNullOrEmpty(postPartageinfo))
                    {
                        return false;
                    }
                    string downwardshareurl = AppConfig.DownwardSyncPreparationUrlNew;
                    NameValueCollection coleection = new NameValueCollection();
                    coleection.Add("fId", info.Res.ResId);
                    coleection.Add("userSessionId", App.User.USessionId);
                    coleection.Add("platformCode", App.User.PlatformCode);
                    // Posts that file as multipart form data under the field name "upload", with
                    // fId, session and platform code as extra form fields.
                    string dictinfo = Quanevel.Common.Utility.HttpHelper.HttpUploadFile(downwardshareurl, postPartageinfo, "upload", "multipart/form-data", coleection);
                    JObject jsonObject = (JObject)JsonConvert.DeserializeObject(dictinfo);
                    // Only the exact result string "000000" counts as success; any other code
                    // falls through to the final return false.
                    dictinfo = jsonObject["result"].ToString();
                    if (dictinfo != null && dictinfo == "000000")
                    {
                        dynamic resultObj = jsonObject;
                        // tempPath is stored as DiffTempFileName, while syncZip is what the
                        // download URL sends as pathTxt.
                        dynamic downloadInfo = resultObj.data.tempPath;
                        dynamic tempSyncZip = resultObj.data.syncZip;
                        info.DiffTempFileName = downloadInfo;
                        string fileName = "dst-etadata.dat";
                        string manifestFullfileName = Path.Combine(userdir, fileName);
                        string url = string.Format("{0}?pathTxt={1}&userSessionId={2}&platformCode={3}", AppConfig.DownloadDifferenceUrl, tempSyncZip, App.User.USessionId, App.User.PlatformCode);
                        // Download's HttpResumeDownload uses these values. The difference package
                        // is saved as dst-etadata.dat next to the manifest.
                        InnerInfo.Url = url;
                        InnerInfo.FileName = manifestFullfileName;
                        InnerInfo.CreatedDateTime = DateTime.Now;
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            
            return false;
        }

        public override void Download()
        {
            try
            {
                State = TaskState.Downloading;
                bool isSuccess = false;
                InnerInfo.Prepare();
                // DownloadFileInfo is created only once, and the task's FileSize is copied into
                // it.
                if (InnerInfo.DownloadFileInfo == null)
                {
                    try
                    {
                        InnerInfo.DownloadFileInfo = new DownloadFileInfo();
                        InnerInfo.FileSize = InnerInfo.DownloadFileInfo.FileSize = InnerInfo.FileSize;
                    }
                    catch (Exception)
                    {
                        
                    }
                }
                // A task with progress and a FileName skips preparation and resumes with the Url
                // set earlier; a fresh task, or one with no target file, prepares first.
                if (InnerInfo.Progress == 0 || string.IsNullOrEmpty(InnerInfo.FileName))
                { 
                    isSuccess=PrepareDownloadDiff();
                   // A failed preparation marks the task Finished rather than NetError. It saves
                   // the task synchronously and raises OnCourseChanged without transferring
                   // anything.
                   if(!isSuccess)
                   {
                       State = TaskState.Finished;
                       Application.Current.Dispatcher.Invoke((Action)(() =>
                       {
                           NetTaskStore.SaveSingleDownload(UserId, Id, InnerInfo);
                       }));
                       OnCourseChanged();
                       return;
                   }
                }
               
                if (!HttpResumeDownload())
                {
                    State = TaskState.NetError;
                    // BeginInvoke queues the save without waiting, unlike the blocking Invoke
                    // calls used for the finished paths.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        NetTaskStore.SaveSingleDownload(UserId, Id, InnerInfo);
                    }));
                    return;
                }
                // Progress is set to 100 before the stop check, so a task stopped during the
                // transfer returns here without Completed or OnCompleted.
                Progress = 100;
                if (State == TaskState.Stopping)
                {
                    return;
                }

                // Order: the info's Completed, then the OnCompleted event, then the finish time
                // and Finished state, then the save.
                InnerInfo.Completed();
                OnCompleted();
                FinishDateTime = DateTime.Now;
                State = TaskState.Finished;
                InnerInfo.IsFinished = true;
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    NetTaskStore.SaveSingleDownload(UserId, Id, InnerInfo);
                }));
               
            }
            catch (System.Threading.ThreadAbortException)
            {                
            }
            catch (Exception exc)
            {
                // Any other failure is logged with the current Url and kept in LastError. This
                // includes exceptions rethrown by PrepareDownloadDiff. The task then moves to
                // NetError and OnNetError is raised.
                Logger.Log.Error("下载失败!" + InnerInfo.Url, exc);
                LastError = exc;
                State = TaskState.NetError;
                OnNetError();
            }
        }
    }
}
