/*
 * Keeps the shared list of download tasks. It can drop a task by Id and push an online flag into
 * every task that has not ended. It can also turn the list into DownloadInfo records and rebuild
 * it from them. Restoring clears the current tasks first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quanevel.Common.NetTask
{
    public class DownloadManager : TransportManager<Downloader, DownloadManager>
    {

        public void RemoveTask(string ID)
        {
            Downloader info = TaskList.Where(f => f.Id == ID).FirstOrDefault();
            if (info != null)
            {
                Remove(info);
            }
        }

        public void SetNetStatus(bool netstatus)
        {
            foreach (var item in TaskList.Where(f => f.State != TaskState.Ended).ToList())
            {
                item.InnerInfo.IsOnLine = netstatus;
            }
        }

        #region Serializable
        public List<DownloadInfo> GetInfoList()
        {
            lock (lockObj)
            {
                return TaskList.Select(r =>r.InnerInfo).ToList();
            }
        }

        public void RestoreInfoList(List<DownloadInfo> list)
        {
            Clear();
            if (list != null)
            {
                foreach (var item in list)
                {
                    var task = item.CreateTask() as Downloader;
                    task.IsHideMyRecord = item.IsHideMyRecord;
                    // Passing false leaves restored tasks idle until something calls Start or
                    // StartAll.
                    Add(task, false);
                }

            }
        }
        #endregion
    }
}
