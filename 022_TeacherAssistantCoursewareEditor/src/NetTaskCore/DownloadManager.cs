using System.Collections.Generic;

namespace Quanevel.Common.NetTaskCore
{
    /// <summary>
    /// Keeps the running segment downloads of the editor's network resources; RemoveDownload
    /// pauses a download and forgets it.
    /// </summary>
    public class DownloadManager
    {
        private static readonly DownloadManager instance = new DownloadManager();
        private readonly List<Downloader> downloads = new List<Downloader>();

        public static DownloadManager Instance
        {
            get { return instance; }
        }

        public Downloader Add(ResourceLocation rl, ResourceLocation[] mirrors, string localFile, int segmentCount, bool autoStart, string userId, string taskId, long fileSize)
        {
            Downloader downloader = new Downloader(rl, mirrors, localFile, segmentCount, userId, taskId, fileSize);
            lock (downloads)
            {
                downloads.Add(downloader);
            }
            if (autoStart)
            {
                downloader.Start();
            }
            return downloader;
        }

        public void RemoveDownload(Downloader downloader)
        {
            if (downloader == null)
            {
                return;
            }
            downloader.Pause();
            lock (downloads)
            {
                downloads.Remove(downloader);
            }
        }
    }
}
