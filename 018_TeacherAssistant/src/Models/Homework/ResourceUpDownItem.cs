using System;
using System.IO;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;

namespace TeacherAssistant.Models.Homework
{
    /// <summary>
    /// A homework attachment that can be saved: from its local copy (LocalRes) or through the
    /// download queue (HomeWorkDownloadTaskInfo), reporting progress and state to its tile.
    /// </summary>
    public class ResourceUpDownItem : ResourceItem
    {
        private readonly Action<double> progressValueChange;
        private readonly Action<TaskState> progressStateChange;
        private Downloader task;

        public ResourceUpDownItem(ResourceItem item, Action<double> progressValueChange, Action<TaskState> progressStateChange)
        {
            ResourceId = item.ResourceId;
            ResourceNewName = item.ResourceNewName;
            ResourceOldNameForUpload = item.ResourceOldNameForUpload;
            ResourceExt = item.ResourceExt;
            ResourceSize = item.ResourceSize;
            Fid = item.Fid;
            FileType = item.FileType;
            ResourceOldName = item.ResourceOldName;
            FileUrl = item.FileUrl;
            ThumbnailsUrl = item.ThumbnailsUrl;
            IsUseH5 = item.IsUseH5;
            TotalTimeStr = item.TotalTimeStr;
            ResourceTypeEnum = item.ResourceTypeEnum;
            this.progressValueChange = progressValueChange;
            this.progressStateChange = progressStateChange;
        }

        /// <summary>The download address of a resource-centre file (looked up by Fid).</summary>
        public string DownUrl { get; set; }

        /// <summary>The local copy found for this attachment, saved by DownLoadLoacl.</summary>
        public LocalHomeWork LocalRes { get; set; }

        /// <summary>
        /// Queues the download to saveName: an uploaded file ("0") from its URL (ResourceId), any
        /// other from DownUrl. completed runs when the file is in place.
        /// </summary>
        public void ActionToDownload(string saveName, Action completed)
        {
            string url = FileType == "0" ? ResourceId : DownUrl;
            if (string.IsNullOrEmpty(url))
            {
                Log.Warn("课后作业附件没有下载地址：" + (Fid ?? ResourceId));
                if (progressStateChange != null) progressStateChange(TaskState.Error);
                return;
            }
            var info = new HomeWorkDownloadTaskInfo().Create(url, Path.GetFileName(saveName), saveName, this);
            task = TransportService.AddToDownload(info, t =>
            {
                if (completed != null) completed();
            });
            if (progressValueChange != null) task.ProgressChanged += (t, value) => progressValueChange(value);
            if (progressStateChange != null)
            {
                task.StateChanged += (t, state) => progressStateChange(state);
                progressStateChange(task.State);
            }
        }

        /// <summary>Starts the queued download again (after a pause or an error).</summary>
        public void DownStart()
        {
            if (task != null) task.Start();
        }

        /// <summary>Copies the local copy (LocalRes) to saveName.</summary>
        public void DownLoadLoacl(string saveName)
        {
            try
            {
                File.Copy(LocalRes.FileFullPath, saveName, true);
            }
            catch (Exception ex)
            {
                Log.Error("课后作业附件另存失败", ex);
                Quanevel.Common.Controls.Msg.ShowConfirm("保存失败：" + ex.Message);
            }
        }
    }
}
