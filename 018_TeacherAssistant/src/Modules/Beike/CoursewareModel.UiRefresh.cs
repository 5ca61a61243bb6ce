/*
 * Refreshes a courseware item's bound UI state when an upload, PPT conversion, share-type change,
 * cancellation, sync progress event or download finishes. Most handlers reset ResSyncState to
 * Default and hide the busy prompt or mark progress Completed, then raise property-changed
 * notifications so bindings reread ProgressVis, ResFileState, BusyPrompyVis and related values.
 * UploadStartInfoCallBack attaches the shared SyncNetTask's events to handlers elsewhere in the
 * class. The completion paths rebuild the thumbnail path under the user's Courseware folder before
 * showing it.
 */
using System;
using System.IO;
using TeacherAssistant.Core;
using System.ComponentModel;
using System.Windows;

using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.NetTask;

using TeacherAssistant.Models;
using TeacherAssistant.Modules.PreResource.InnerView;

namespace TeacherAssistant.Modules.Beike
{
    public partial class CoursewareModel : TransportViewModel
    {
        #region 界面刷新
        /// <summary>
        /// 开始上传的时候反馈界面中的显示信息
        /// </summary>
        private void UploadStartInfoCallBack()
        {
            // Copies the task's current state first, so the bound progress display starts from the
            // state the task is actually in.
            ProgressState = SyncNetTask.State;
            //上传完成后反馈信息
            SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
            //任务移除系统后反馈信息
            SyncNetTask.Canceled -= SyncNetTaskCanceled;
            // Detaching before attaching means repeated calls for the same task leave a single
            // Canceled subscription.
            SyncNetTask.Canceled += SyncNetTaskCanceled;

            SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
            SyncNetTask.StateChanged += DownloadNetTask_StateChanged;

            // A task that is already Completed when this runs gets the same UI reset as the other
            // completion handlers, applied immediately.
            if (SyncNetTask.State == TaskState.Completed)
            {
                this.OnRaisePropertyChanged();
                this.ProgressState = Quanevel.Common.NetTask.TaskState.Completed;
                ResSyncState = ResSyncState.Default;
                this.RaisePropertyChanged(r => r.ProgressVis);
                this.RaisePropertyChanged(r => r.ResFileState);
            }
        }

        /// <summary>
        /// 上传完成后返回前台显示信息
        /// </summary>
        private void UploadCompleteInfoCallBack()
        {
            // Clearing IsUpLoading before raising UpLoadCompleted makes the event fire once per
            // upload. A later call with the flag already false skips the event but still refreshes
            // the rest of the UI.
            if (IsUpLoading)
            {
                IsUpLoading = false;

                if (UpLoadCompleted != null)
                    UpLoadCompleted(this, null);
            }


            if (coursetype == CourseTypeStatus.edux)
            {
                this.Res.ShowThumbnailId();
            }
            else if (coursetype == CourseTypeStatus.ppt)
            {
                String respath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users\\" + App.User.UserId + "\\Courseware\\" + Res.Id);
                this.Res.ThumbnailId = Path.Combine(respath, "Thumbnail.jpg");
                this.Res.ShowThumbnailId();
            }

            
            // Hides the busy prompt, then notifies the labels, count and file state so the list
            // item redraws with post-upload values.
            BusyPrompyVis = Visibility.Collapsed;
            this.RaisePropertyChanged(r => r.BusyPrompyVis);
            this.RaisePropertyChanged(r => r.CourseActionDes);
            this.RaisePropertyChanged(r => r.CourseCount);
            this.RaisePropertyChanged(r => r.ResFileState);
            // Progress is forced to 100 and Completed whatever value was last reported.
            ProgressValue = 100;
            ProgressState = Quanevel.Common.NetTask.TaskState.Completed;
            ResSyncState = ResSyncState.Default;
            // Tells the parent list that this Res.Id is no longer being copied.
            Parent.SetCourseCopyStatus(Res.Id, false);
            // Runs after the Default assignment, so an item still in temporary editing goes back
            // to Editing.
            if (TempEditing)
            {
                ResSyncState = ResSyncState.Editing;
            }
        }

        private void CompleteAndUpdateTimeInfoCallback()
        {
            ResSyncState = ResSyncState.Default;
            // Writes the backing field directly, which raises no notification itself, so the next
            // line is what updates the binding.
            _busyPrompyVis = System.Windows.Visibility.Collapsed;
            this.RaisePropertyChanged<CoursewareModel, Visibility>(r => r.BusyPrompyVis);

            this.OnRaisePropertyChanged();
        }

        /// <summary>
        /// 上传取消后界面反馈
        /// </summary>
        private void UploadCancleInfoCallBack()
        {
            // Writes the backing field, so the explicit notification that follows is required for
            // the view to hide the prompt.
            ResSyncState = ResSyncState.Default;
            this._busyPrompyVis = Visibility.Collapsed;
            this.RaisePropertyChanged(r => r.BusyPrompyVis);
        }

        private void DownloadNetTaskCanceleCallBack()
        {
            // Cancellation is shown the same way as completion: progress Completed and sync state
            // back to Default.
            this.OnRaisePropertyChanged();
            this.ProgressState = Quanevel.Common.NetTask.TaskState.Completed;
            ResSyncState = ResSyncState.Default;
            this.RaisePropertyChanged(r => r.ProgressVis);
            this.RaisePropertyChanged(r => r.ResFileState);
        }

        /// <summary>
        /// 转换pptcallback
        /// </summary>
        /// <param name="p"></param>
        private void PptCompleteInfoCallBack(AsyncCompletedEventArgs p)
        {
            // Rebuilds the same per-user Courseware thumbnail path used after an upload, then
            // shows it and notifies ProgressVis.
            String respath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users\\" + App.User.UserId + "\\Courseware\\" + Res.Id);
            this.Res.ThumbnailId = Path.Combine(respath, "Thumbnail.jpg");
            this.Res.ShowThumbnailId();
            this.OnRaisePropertyChanged();
            this.RaisePropertyChanged(r => r.ProgressVis);
            
        }

        /// <summary>
        /// 当分享状态改变是，进行差异化同步并更新时间
        /// </summary>
        private void ShareTypeChangedCallBack()
        {
            // Items that exist only locally skip the MD5 check and update, and go straight to the
            // time, size and thumbnail refresh.
            if (this.ResFileState != ResFileState.Local)
            {
                this.CheckMd5AndUpdate();
                this.OnRaisePropertyChanged();
            }

            this.Res.UpdateCoursewareShowTimeAndSize();

            String respath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Users\\" + App.User.UserId + "\\Courseware\\" + Res.Id);
            this.Res.ThumbnailId = Path.Combine(respath, "Thumbnail.jpg");
            this.Res.ShowThumbnailId();

            this.RaisePropertyChanged(r => r.CourseCount);
        }

        /// <summary>
        /// 课件与本地课件不存在差异化情况下进行的上传课件
        /// </summary>
        private void CoursewareConvertDifInfoCallBack()
        {
            // Leaves sync state at Default and hides the busy prompt through the backing field
            // plus an explicit notification.
            ResSyncState = ResSyncState.Default;
            _busyPrompyVis = Visibility.Collapsed;
            this.RaisePropertyChanged(r => r.BusyPrompyVis);
        }

        /// <summary>
        /// 课件差异化同步的progress改变回调方法
        /// </summary>
        private void DifProgressChangedCallBack()
        {
            // Same reset as the cancel and download-completed handlers. Progress is marked
            // Completed, and ProgressVis and ResFileState are notified so bindings reread them.
            this.OnRaisePropertyChanged();
            this.ProgressState = Quanevel.Common.NetTask.TaskState.Completed;
            ResSyncState = ResSyncState.Default;
            this.RaisePropertyChanged(r => r.ProgressVis);
            this.RaisePropertyChanged(r => r.ResFileState);
        }

        /// <summary>
        /// 差异化更新课件失败回调
        /// </summary>
        private void DifComliteInfoCallBack()
        {
            // Clears the sync state and the busy prompt so the item is usable again.
            ResSyncState = ResSyncState.Default;
            this._busyPrompyVis = Visibility.Collapsed;
            this.RaisePropertyChanged(r => r.BusyPrompyVis);
        }

        /// <summary>
        /// 进行差异化同步进行回调
        /// </summary>
        private void UploadProgressChangedCallBack()
        {
            // Applies the shared completed-state reset.
            this.OnRaisePropertyChanged();
            this.ProgressState = Quanevel.Common.NetTask.TaskState.Completed;
            ResSyncState = ResSyncState.Default;
            this.RaisePropertyChanged(r => r.ProgressVis);
            this.RaisePropertyChanged(r => r.ResFileState);
        }

        /// <summary>
        /// 任务完成后刷新界面状态
        /// </summary>
        private void DownloadCompletedRefreshCallBack()
        {
            // Applies the shared completed-state reset once the task finishes.
            this.OnRaisePropertyChanged();
            this.ProgressState = Quanevel.Common.NetTask.TaskState.Completed;
            ResSyncState = ResSyncState.Default;
            this.RaisePropertyChanged(r => r.ProgressVis);
            this.RaisePropertyChanged(r => r.ResFileState);
        }

        #endregion

        /// <summary>
        /// Static, so a single lock object is shared by every CoursewareModel instance.
        /// </summary>
        private static object objLock = new object();
    }


}
