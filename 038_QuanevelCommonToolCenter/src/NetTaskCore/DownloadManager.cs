using System.Collections.Generic;
using System.Linq;

namespace Quanevel.Common.NetTaskCore
{
    /// <summary>
    /// The process-wide list of running downloads (theme packages, called resources).
    /// </summary>
    public class DownloadManager
    {
        private static readonly DownloadManager instance = new DownloadManager();
        private readonly List<Downloader> downloads = new List<Downloader>();

        public static DownloadManager Instance { get { return instance; } }

        /// <summary>
        /// A snapshot of the downloads held.
        /// </summary>
        public IList<Downloader> Downloads
        {
            get { lock (downloads) { return downloads.ToList(); } }
        }

        public Downloader Add(ResourceLocation rl, ResourceLocation[] mirrors, string localFile, int segments, bool autoStart, string userId, string taskId, long fileSize)
        {
            var downloader = new Downloader(rl, mirrors, localFile, segments, userId, taskId, fileSize);
            Add(downloader, autoStart, userId, string.Empty);
            return downloader;
        }

        public void Add(Downloader downloader, bool autoStart, string userId, string extended)
        {
            lock (downloads)
            {
                downloads.Add(downloader);
            }
            if (autoStart)
            {
                downloader.Start();
            }
        }

        /// <summary>
        /// Stops the download and drops it from the list; the file stays.
        /// </summary>
        public void RemoveDownload(Downloader downloader)
        {
            if (downloader == null) return;
            downloader.Pause();
            lock (downloads)
            {
                downloads.Remove(downloader);
            }
        }

        public void PauseAll()
        {
            foreach (var d in Downloads)
            {
                d.Pause();
            }
        }
    }
}
