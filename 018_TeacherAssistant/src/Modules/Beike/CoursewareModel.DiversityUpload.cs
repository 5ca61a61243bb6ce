/*
 * Runs the difference-based sync of a courseware resource through the transport queues.
 * btnDiversityUpload builds a CoursewareSyncWorker and awaits sendDifferenceMsg on a thread-pool
 * thread. It then continues on the captured synchronization context and does one of three things:
 * marks the worker cancelled, queues an upload of the package the worker built, or marks an error
 * and calls ActionToSync with false. DifferenceNewPathReceived parses a JSON reply and, on result
 * code "000000", queues a download of the server's syncZip and switches the progress bar to a
 * running download. Both methods clear the shared tokenSource field.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Controls.ProgressBarWithButton;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.PreResource.InnerView;
using Quanevel.Common.NetTask;

namespace TeacherAssistant.Modules.Beike
{
    public partial class CoursewareModel : TransportViewModel
    {

        /// <summary>
        /// Two course format values, with edux fixed at 0 and ppt at 1.
        /// </summary>
        public enum CourseTypeStatus
        {
            edux = 0,
            ppt = 1

        }


        /// <summary>
        /// Must be called where a synchronization context exists, since the continuation that
        /// touches fields and event subscriptions is scheduled on it.
        /// </summary>
        private async void btnDiversityUpload()
        {


            // A new token source is stored in the shared field on each call so other code can
            // cancel this run through it.
            tokenSource = new CancellationTokenSource();
            CoursewareSyncWorker csw = new CoursewareSyncWorker(App.User, Res, LocalRes.FileFullPath, _tempFileName, null);
            var cancellationToken = tokenSource.Token;

            await Task.Run(async () =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                return await sendDifferenceMsg(csw);

            }, cancellationToken).ContinueWith((task) =>
            {
                // Checked before task.Result because, if the token stops Task.Run before it
                // starts, the task is cancelled and reading Result would throw.
                if (cancellationToken.IsCancellationRequested)
                {
                    tokenSource = null;
                    csw.State = SyncWorkerState.Cancer;
                }
                else
                {
                    if (task.Result)
                    {
                        tokenSource = null;
                        // A null or empty package path means no package was produced, and it is
                        // handled like a failed difference message.
                        string tempPath = csw.GetUploadPackage();
                        if (string.IsNullOrEmpty(tempPath))
                        {
                            csw.State = SyncWorkerState.Error;

                            ActionToSync(LocalRes.FileFullPath, false);
                        }
                        else
                        {
                            csw.State = SyncWorkerState.End;
                            var coursewareUploadTaskInfo = new CoursewareUploadMatchResultTaskInfo().Create(tempPath, Res, LocalRes, _tempFileName, App.User);
                            // Removes any queued upload keyed by the resource id plus "DiffUP"
                            // before the new upload is added.
                            TransportManager<Uploader, UploadManager>.Instance.RemoveTask(Res.Id + "DiffUP");
                            SyncNetTask = TransportService.AddToUpload(coursewareUploadTaskInfo, null);
                            SyncNetTask.IsHideMyRecord = true;
                            // Removing before adding keeps Completed and Canceled from holding the
                            // same handler twice if that task object already had it.
                            SyncNetTask.Completed -= DifferenceSyncUploadCompleteHandler;
                            SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
                            SyncNetTask.Canceled -= SyncNetTaskCanceled;
                            SyncNetTask.CourseExchanged += SyncNetTask_CourseExchanged;
                            SyncNetTask.Canceled += SyncNetTaskCanceled;
                            SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                            SyncNetTask.StateChanged += DownloadNetTask_StateChangedDiffUP;
                            SyncNetTask.NetError += SyncNetTask_NetError;

                        }
                    }
                    else
                    {
                        csw.State = SyncWorkerState.Error;

                        ActionToSync(LocalRes.FileFullPath, false);
                    }
                    // Runs after both success and failure, but not on the cancelled path, which
                    // only sets the state to Cancer.
                    csw.Close();
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 差异化下载路径返回后的处理
        /// </summary>
        /// <param name="task"></param>
        /// <param name="csw"></param>
        /// <param name="cancellationToken"></param>
        private void DifferenceNewPathReceived(Task<string> task, CoursewareSyncWorker csw, CancellationToken cancellationToken)
        {
            // tokenSource is cleared either way, and the reply is read only when cancellation was
            // not requested.
            if (cancellationToken.IsCancellationRequested)
            {
                tokenSource = null;
            }
            else
            {
                tokenSource = null;
                string result = task.Result;
                var resdatamodel = (JObject)JsonConvert.DeserializeObject(result);
                result = resdatamodel["result"].ToString();
                if (result == "000000")
                {
                    // dynamic lets the nested data.tempPath and data.syncZip be read without
                    // naming their JSON types.
                    dynamic resdata = resdatamodel;
                    var tempPath = resdata.data.tempPath;
                    var syncZip = resdata.data.syncZip;

                    // For UserId 7 and resource id R1 the file goes to <base
                    // dir>\Users\7\Courseware\R1\dst-etadata.dat, and the directory is created
                    // when absent.
                    string relativePath = string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, Res.Id);
                    string saveDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath);
                    if (!Directory.Exists(saveDirectory))
                    {
                        Directory.CreateDirectory(saveDirectory);
                    }
                    string fileName = "dst-etadata.dat";
                    string saveFileName = Path.Combine(saveDirectory, fileName);

                    // With syncZip z, session s and platform p this yields
                    // <DownloadDifferenceUrl>?pathTxt=z&userSessionId=s&platformCode=p, with the
                    // values inserted as given.
                    string downloadUrl = string.Format("{0}?pathTxt={1}&userSessionId={2}&platformCode={3}", AppConfig.DownloadDifferenceUrl, syncZip, App.User.USessionId, App.User.PlatformCode);

                    NormalText = "云端课件下载中，请稍候...";
                    PauseText = "下载已暂停";
                    OkText = "课件下载成功！";

                    var coursewareDownloadTaskInfo = new CoursewareDownloadTaskInfo().Create(downloadUrl, fileName, saveFileName, Res.Id + "DiffDown2", Res, App.User, Parent.SelectedChapter, "1");
                    // The server's tempPath, the local save path and the sync worker are carried
                    // on the task info.
                    coursewareDownloadTaskInfo.DiffTempFileName = tempPath;
                    coursewareDownloadTaskInfo.DiffSaveFileName = saveFileName;
                    coursewareDownloadTaskInfo.IsShowMyRecord = false;
                    coursewareDownloadTaskInfo.csw = csw;

                    // Clears both a plain download keyed by the resource id and an earlier
                    // difference download keyed with "DiffDown2" before queueing.
                    TransportManager<Downloader, DownloadManager>.Instance.RemoveTask(Res.Id);
                    TransportManager<Downloader, DownloadManager>.Instance.RemoveTask(Res.Id + "DiffDown2");
                    DownloadNetTask = TransportService.AddToDownload(coursewareDownloadTaskInfo, null);
                    DownloadNetTask.Completed -= DifferenceDownloadCompleteHandler;
                    DownloadNetTask.Completed += DifferenceDownloadCompleteHandler;
                    DownloadNetTask.Canceled += DownloadDifferenceNetTaskCanceled;
                    DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
                    DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;
                    DownloadNetTask.NetError += SyncNetTask_NetError;

                    ResSyncState = ResSyncState.Downdowning;
                    ProgressType = ProgressType.Bar_Value_Button;
                    ProgressTextType = ProgressTextType.DownLoad;
                    ProgressValue = 0;
                    ProgressState = TaskState.Running;
                }
            }
        }

    }
}
