using System;
using System.Linq;
using Quanevel.Common.NetTaskCore;
using System.Threading;//Sleep

namespace TeacherAssistant.CoursewareEditor.ViewModel
{ 
    /// <summary>
    /// 下载远程资源文件，封装下载器功能，提供编辑区直接调用
    /// </summary>
    public class RemoteResource
    {
        /// <summary>
        /// Assigned in the constructor from the manager's Add call; used by Pause, Continue and
        /// Delete for this file.
        /// </summary>
        private Downloader downloader = null;

        /// <summary>
        /// 添加资源文件的下载任务
        /// </summary>
        /// <param name="url">服务端资源文件url</param>
        /// <param name="filename">保存至本地的文件名</param>
        public RemoteResource(string url, string filename)
        {
            #region 下载器启动参数说明
            //src: 源地址
            //dest: 目的地址
            //numConnection: 下载线程数,数字越大下载可能越快
            //start: 是否立即开始下载
            //copyright: 文件版权
            //fileId: 文件编号
            #endregion
            downloader = DownloadManager.Instance.Add(ResourceLocation.FromURL(url),
                null, filename, 5, false, "-1", "", 0);
        }

        /// <summary>
        /// Empty body; adding a download happens only in the constructor.
        /// </summary>
        public void DownloadResource(string url, string filename)
        {
        }

        /// <summary>
        /// 暂停本文件的下载
        /// </summary>
        public void Pause()
        {
            if (downloader != null)
            {
                downloader.Pause();
            }
        }

        /// <summary>
        /// 继续本文件的下载
        /// </summary>
        public void Continue()
        {
            if (downloader != null)
            {
                downloader.Start();
            }
        }

        /// <summary>
        /// 删除下载中和已下载的文件
        /// </summary>
        public void Delete()
        {
            DownloadManager.Instance.RemoveDownload(downloader);
            downloader = null;
        }

        /// <summary>
        /// 停止所有资源的下载
        /// </summary>
        public void PauseAll()
        {
            // PauseAll only requests the stop; the loop below blocks the calling thread, polling
            // every 300 ms until no download reports Working. If one never leaves Working, this
            // never returns, so avoid calling it on the UI thread.
            DownloadManager.Instance.PauseAll();
            //等所有下载停止
            while (true)
            {
                if (!DownloadManager.Instance.Downloads.Any(d => d.State.Equals(DownloaderState.Working)))
                {
                    break;
                }
                //挂起当前线程0.3秒
                Thread.Sleep(300);
            }
        }
    }

}
