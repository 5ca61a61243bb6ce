/*
 * Keeps the tool center's single list of downloads, limits how many load at once and saves the
 * list to an XML file so it survives restarts. The singleton's constructor reloads saved loaders
 * through the nested Persistence class. Removals, completions and load-type change events run
 * StartLoading, which sorts the list with TimeSort and starts waiting loaders until
 * maxLoadingNumber are loading. A DispatcherTimer runs while anything loads, refreshes the info of
 * loading loaders and saves the list. Adding and removing take the write side of downloadListSync,
 * and Persistence serializes file writes under its own lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Collections.Generic;
using Quanevel.Common.NetTaskCore;
using Quanevel.Common.NetTaskCore.Concurrency;



namespace Quanevel.Common.ToolCenter.Download
{
    /// <summary>
    /// 下载管理_工具中心
    /// </summary>
    class DownloaderManage_ToolCenter
    {
      
        #region 字段

        /// <summary>
        /// 工具中心 下载管理 之  实例对象
        /// </summary>
        public static DownloaderManage_ToolCenter Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// Created eagerly with the type, so the constructor, and with it the reading of the saved
        /// XML file, runs on first access to Instance.
        /// </summary>
        private static DownloaderManage_ToolCenter instance = new DownloaderManage_ToolCenter();

        /// <summary>
        /// 最大同时下载数
        /// </summary>
        private int maxLoadingNumber = 5;

        /// <summary>
        /// 时间间隔
        /// </summary>
        private int Interval = 300;

        /// <summary>
        /// 下载器 集合
        /// </summary>
        private List<DownLoader_ToolCenter> downloaders = new List<DownLoader_ToolCenter>();
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that created it.
        /// StartLoading starts it, and it stops when nothing is loading or on PauseAll.
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Handed out through LockDownloadList; adding and removing loaders hold its write lock.
        /// </summary>
        private ReaderWriterObjectLocker downloadListSync = new ReaderWriterObjectLocker();

        #endregion


        private DownloaderManage_ToolCenter()
        {
            // Every 600 ms loading loaders push an info change and the list is saved.
            timer.Interval = TimeSpan.FromMilliseconds(600);
            timer.Tick += timer_Tick;
            var downloadInfo = Persistence.Deserialization();

            for (int i = 0, count = downloadInfo.Count; i < count; i++)
            {
                DownLoader_ToolCenter newloader = downloadInfo[i];
                // Saved entries whose GLID is already in the list are skipped, so a duplicate in
                // the file loads once. StateChanged is wired later, by StatLoader.
                if (!Contain(newloader.GLID))
                {
                    newloader.Complete += DownloaderManage_Complete;
                    newloader.LoadTypeChange += DownloaderManage_LoadTypeChange;
                    downloaders.Add(newloader);
                }
            }
        }


        public void Dispose()
        {
            // Runs the finalizer's body directly through reflection: the timer stops, every loader
            // is paused and the list is saved at this point.
            var method = typeof (DownloaderManage_ToolCenter).GetMethod("Finalize",
                    System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.NonPublic);
            method.Invoke(this, null);
        }


        /// <summary>
        /// Stops the refresh, pauses every loader and writes the final list, segment positions
        /// included.
        /// </summary>
        ~DownloaderManage_ToolCenter()
        {
            timer.Stop();
            PauseAll();
            Persistence.Serializer(downloaders);
        }
        #region 


        /// <summary>
        /// 所添加的下载个数
        /// </summary>
        public int Count
        {
            get { return downloaders.Count; }
        }


        public int MaxLoadingNumber
        {
            get
            {
                return maxLoadingNumber;
            }
            set
            {
                // Setting the limit pauses every download, which marks them Pause, and then
                // requeues those that were loading or waiting; loaders paused before stay paused.
                maxLoadingNumber = value;
                var resume = downloaders.FindAll(d => d.LoadType == DownEnum_ToolCenter.Loading || d.LoadType == DownEnum_ToolCenter.WaitLoading);
                PauseAll();
                resume.ForEach(d => d.LoadType = DownEnum_ToolCenter.WaitLoading);
                StartLoading();
            }
        }

        /// <summary>
        /// 是否正在载入
        /// </summary>
        public bool IsLoading
        {
            get
            {
                // True as soon as any loader reports IsWorking; an empty list gives false.
                for (int i = 0; i < Count; i++)
                {
                    if (downloaders[i].IsWorking())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Callers put the returned token in a using block; disposing it releases the read or write
        /// lock taken here.
        /// </summary>
        public IDisposable LockDownloadList(bool lockForWrite)
        {
            if (lockForWrite)
            {
                return downloadListSync.LockForWrite();
            }

            return downloadListSync.LockForRead();
        }
        #endregion

        #region 下载列表管理

        /// <summary>
        /// A match needs URL, LocalFile and GLID all equal, as DownloaderEqual checks.
        /// </summary>
        private bool Contain(DownLoader_ToolCenter loader)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                if (DownloaderEqual(loader, downloaders[i]))
                {
                    return true;
                }
            }
            return false;
        }

        private bool DownloaderEqual(DownLoader_ToolCenter loader1, DownLoader_ToolCenter loader2)
        {
            // Two nulls count as equal and a single null as unequal.
            if (loader1 != null && loader2 != null)
            {
                return loader1.ResourceLocation.URL == loader2.ResourceLocation.URL
                       && loader1.LocalFile == loader2.LocalFile
                       && loader1.GLID == loader2.GLID;
            }
            return loader1 == null && loader2 == null;

        }

        private bool Contain(string url, string filePath)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                if (DownloaderEqual(downloaders[i], url, filePath))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Linear scan by GLID; the constructor uses it to drop repeated saved entries.
        /// </summary>
        private bool Contain(string glid)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                if (downloaders[i].GLID == glid)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Takes the Downloader base type and compares only URL and local path, not GLID.
        /// </summary>
        private bool DownloaderEqual(Downloader loader, string url, string filePath)
        {
            return loader != null && loader.ResourceLocation.URL == url && loader.LocalFile == filePath;
        }

        /// <summary>
        /// Returns the first loader with that URL and path, or null.
        /// </summary>
        private Downloader GetDownLoader(string url, string filePath)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                if (DownloaderEqual(downloaders[i], url, filePath))
                {
                    return downloaders[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first loader with that GLID, or null; AddDownloader uses it to reuse an
        /// existing entry.
        /// </summary>
        public DownLoader_ToolCenter GetDownLoader(string glid)
        {
            for (int i = 0, count = Count; i < count; i++)
            {
                if (downloaders[i].GLID == glid)
                {
                    return downloaders[i];
                }
            }
            return null;
        }


        /// <summary>
        /// 添加下载器
        /// </summary>
        public DownLoader_ToolCenter AddDownloader(string glid, string url, string filePath, int segments = 3, bool autoStart = true)
        {
            // An existing GLID wins: url, filePath and segments are then ignored and the existing
            // loader is returned.
            var loader = GetDownLoader(glid);
            if (loader == null)
            {
                loader = new DownLoader_ToolCenter(glid, ResourceLocation.FromURL(url), null, filePath, segments);
                using (LockDownloadList(true))
                {
                    downloaders.Add(loader);
                }
            }

            // Removing the handler before adding it keeps exactly one subscription however often
            // the same GLID is added.
            loader.LoadTypeChange -= DownloaderManage_LoadTypeChange;
            loader.LoadTypeChange += DownloaderManage_LoadTypeChange;
            // With autoStart false the loader is only registered and wired.
            if (autoStart)
                loader.ToStart();
            return loader;


        }

        public DownLoader_ToolCenter AddDownloaderAtOnce(string glid, string url, string filePath, int segments = 3)
        {
            var loader = AddDownloader(glid, url, filePath, segments, false);
            if (loader != null)
            {
                // StatLoader starts the loader at once without StartLoading's maxLoadingNumber
                // check, so it can run beyond the limit.
                StatLoader(loader);
            }
            return loader;
        }


        /// <summary>
        /// 删除下载器
        /// </summary>
        public bool RomoveDownLoader(DownLoader_ToolCenter loader)
        {
            // Returns false only for a null loader. Otherwise the loader is paused, its load type
            // is reset to Normal unless it already finished, and it is dropped from the list.
            if (loader != null)
            {
                if (loader.State != DownloaderState.NeedToPrepare || loader.State != DownloaderState.Ended
                    || loader.State != DownloaderState.Paused)
                {
                    loader.Pause();
                    if (loader.LoadType != DownEnum_ToolCenter.Conplate)
                    {
                        loader.LoadType = DownEnum_ToolCenter.Normal;
                    }
                }
                using (LockDownloadList(true))
                {
                    downloaders.Remove(loader);
                }
                // Removal frees a slot, so StartLoading runs next to start the next waiting loader
                // and save the list.
                StartLoading();

                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除指定位置的下载器
        /// </summary>
        public bool RomoveAtDownLoader(int index)
        {
            // An index outside the list makes the List indexer throw ArgumentOutOfRangeException.
            return RomoveDownLoader(downloaders[index]);
        }
        /// <summary>
        /// 删除下载器及下载内容
        /// </summary>
        public void RomoveDownLoaderAndFile(DownLoader_ToolCenter loader)
        {
            RomoveDownLoader(loader);
            // The loader is paused and removed first, and DeleteFile then keeps trying on a
            // background thread until the file is gone.
            DeleteFile(loader);
        }


        /// <summary>
        /// 清除已完成
        /// </summary>
        public void ClearEnded()
        {
            using (LockDownloadList(true))
            {
                // Walks backwards, so removing index i leaves the indexes still to visit
                // unchanged.
                for (int i = downloaders.Count - 1; i >= 0; i--)
                {
                    if (downloaders[i].State == DownloaderState.Ended)
                    {
                        RomoveAtDownLoader(i);
                    }
                }
            }
        }


        public void PauseAll()
        {
            using (LockDownloadList(false))
            {
                // Each load-type change runs StartLoading, which re-sorts the list, so walk a copy.
                var loaders = downloaders.ToArray();
                for (int i = 0, count = loaders.Length; i < count; i++)
                {
                    loaders[i].Pause();
                    loaders[i].LoadType = DownEnum_ToolCenter.Pause;
                }
            }
            // Once stopped, the timer no longer refreshes or saves until StartLoading runs again.
            timer.Stop();
        }
        #endregion


        private void DeleteFile(DownLoader_ToolCenter loader)
        {
            // Runs as a background thread, so the caller does not wait and the thread does not
            // keep the process alive.
            new Thread(o =>
            {
                // The loop ends once the file is missing or deleted, or once the loader is Working
                // again. A failed delete, such as on a file still open, is retried every 300 ms.
                while (loader != null && loader.State != DownloaderState.Working)
                {
                    if (!File.Exists(loader.LocalFile))
                    {
                        break;
                    }
                    try
                    {
                        File.Delete(loader.LocalFile);
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(300);
                        continue;
                    }
                    break;
                }
            }) { IsBackground = true }.Start();
        }
        #region 下载控制
        /// <summary>
        /// 定时用的
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {

            // Every loading loader gets an info-change notification, and the whole list is written
            // to disk once for each such loader on every tick.
            for (int i = 0; i < Count; i++)
            {
                var down = downloaders[i];
                if (down != null && down.LoadType == DownEnum_ToolCenter.Loading)
                {
                    down.OnInfoChange(null);
                    Persistence.Serializer(downloaders);
                }
            }
        }
        /// <summary>
        /// 开始载入数据
        /// </summary>
        private void StartLoading()
        {
            if (!timer.IsEnabled)
            {
                timer.Start();
            }
            // Sorting orders loaders by LoadType and then by smaller Timestamp first, so within
            // the waiting group the earliest Timestamp starts first.
            downloaders.Sort(new TimeSort());
            int loadingNumber = 0;
            // Example with maxLoadingNumber 2: if the walk meets one Loading loader and then three
            // WaitLoading ones, the first waiting loader starts (count 2) and the second hits the
            // limit, so the method returns.
            for (int i = 0, count = Count; i < count; i++)
            {
                if (downloaders[i].LoadType == DownEnum_ToolCenter.Loading)
                {
                    loadingNumber++;
                }
                else if (downloaders[i].LoadType == DownEnum_ToolCenter.WaitLoading)
                {
                    if (loadingNumber < maxLoadingNumber)
                    {
                        StatLoader(downloaders[i]);
                        loadingNumber++;
                    }
                    else
                    {
                        // Returning here skips the timer check and the save below; loadingNumber
                        // equals the limit at this point, so the timer keeps running.
                        return;
                    }
                }

            }
            // With nothing loading there is nothing to refresh, so the timer stops.
            if (loadingNumber == 0)
            {
                timer.Stop();
            }
            Persistence.Serializer(downloaders);
        }
        private void StatLoader(DownLoader_ToolCenter loader)
        {
            // Set before the handlers below are wired, so this LoadType change reaches only
            // handlers that were already attached.
            loader.LoadType = DownEnum_ToolCenter.Loading;
            // Each handler is removed before it is added, so repeated starts leave one
            // subscription of each.
            loader.Complete -= DownloaderManage_Complete;
            loader.Complete += DownloaderManage_Complete;
            loader.LoadTypeChange -= DownloaderManage_LoadTypeChange;
            loader.LoadTypeChange += DownloaderManage_LoadTypeChange;
            loader.StateChanged -= loader_StateChanged;
            loader.StateChanged += loader_StateChanged;
            loader.Start();
        }


        /// <summary>
        /// 下载器状态改变
        /// </summary>
        private void loader_StateChanged(object sender, EventArgs e)
        {
            var loader = sender as DownLoader_ToolCenter;
            // Only the Error state is acted on: the loader is paused and marked Error but stays in
            // the list.
            if (loader != null && loader.State == DownloaderState.Error)
            {
                loader.Pause();
                loader.LoadType = DownEnum_ToolCenter.Error;
            }
        }


        private void DownloaderManage_LoadTypeChange(object sender, EventArgs e)
        {
            // Any load-type change from an attached loader reruns the scheduling pass.
            StartLoading();
        }

        /// <summary>
        /// 下载完成回调，删除完成的下载器
        /// </summary>
        private void DownloaderManage_Complete(object sender, EventArgs e)
        {
            var loader = sender as DownLoader_ToolCenter;
            if (loader != null)
            {
                RomoveDownLoader(loader);
            }

            // RomoveDownLoader already runs StartLoading; this call also covers a sender that is
            // not a DownLoader_ToolCenter.
            StartLoading();
        }


        public void NetError(bool isNetConect, string msg)
        {
            // Only a lost connection acts: loaders in Loading are paused and marked Error, and
            // waiting loaders keep their state.
            if (!isNetConect)
            {
                for (int i = 0; i < Count; i++)
                {
                    var down = downloaders[i];
                    if (down != null && down.LoadType == DownEnum_ToolCenter.Loading)
                    {
                        down.Pause();
                        down.LoadType = DownEnum_ToolCenter.Error;
                    }
                }
            }
        }

        #endregion

        #region 定时排序


        /// <summary>
        /// Orders loaders by LoadType first and then by Timestamp; equal items give 0.
        /// </summary>
        private class TimeSort : IComparer<DownLoader_ToolCenter>
        {

            public int Compare(DownLoader_ToolCenter x, DownLoader_ToolCenter y)
            {
                if (x.LoadType != y.LoadType)
                {
                    // Compares the enum's underlying values, so with LoadType values 1 and 3 the
                    // loader with 1 sorts first whatever its Timestamp.
                    return x.LoadType < y.LoadType ? -1 : 1;
                }
                return x.Timestamp.CompareTo(y.Timestamp);
            }
        }

        #endregion
        #region 持久化
        /// <summary>
        /// 持久化
        /// </summary>
        private class Persistence
        {
            #region 属性

            /// <summary>
            /// 文件夹路径名
            /// </summary>
            private static readonly string pathFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "download");

            /// <summary>
            /// 文件路径名
            /// </summary>
            private static readonly string path = Path.Combine(pathFolder, "UpdateLoadinfo.xml");

            /// <summary>
            /// Shared lock object, so two callers never write the file at the same time.
            /// </summary>
            private static Object obj = new Object();

            private Persistence()
            {
            }
            #endregion

            #region 方法


            /// <summary>
            /// 序列化
            /// </summary>
            public static void Serializer(List<DownLoader_ToolCenter> downloaders)
            {
                lock (obj)
                {
                    // Creates the folder on the first save, so Save has a directory to write into.
                    if (!Directory.Exists(pathFolder))
                    {
                        Directory.CreateDirectory(pathFolder);
                    }
                    // Finished (Conplate) loaders are left out, and Mirrors and extendedProperties
                    // are written empty. Each segment stores its index and its initial, current
                    // and end byte positions.
                    var doc = new XDocument(
                        new XDeclaration("1.0", "UTF-8", "no"),
                        new XElement("Downloaders",
                            from loader in downloaders
                            where loader.LoadType != DownEnum_ToolCenter.Conplate
                            select
                                new XElement("Loader",
                                             new XAttribute("path", loader.LocalFile),
                                             new XAttribute("glid", loader.GLID),
                                             new XAttribute("maptime", loader.CreatedDateTime),
                                             new XAttribute("segment", loader.RequestedSegments),
                                             new XElement("Resource",
                                                    new XAttribute("url", loader.ResourceLocation.URL),
                                                    new XAttribute("aut", loader.ResourceLocation.Authenticate),
                                                    new XAttribute("ppt", loader.ResourceLocation.ProtocolProviderType)),
                                             new XElement("Segments",
                                                from segment in loader.Segments
                                                select new XElement("Segment",
                                                                             new XAttribute("i", segment.Index),
                                                                             new XAttribute("isp", segment.InitialStartPosition),
                                                                             new XAttribute("sp", segment.StartPosition),
                                                                             new XAttribute("ep", segment.EndPosition)
                                                                 )
                                                         ),
                                                GetRemoteFileInfo(loader.RemoteFileInfo), new XElement("Mirrors", ""), new XElement("extendedProperties", ""))
                                          )
                            )
                        ;
                    // Each save overwrites the whole file.
                    doc.Save(path);
                }
            }

            /// <summary>
            /// A missing RemoteFileInfo is written as an empty element with no attributes; the
            /// reading overload's HasAttributes check turns it back into null.
            /// </summary>
            private static XElement GetRemoteFileInfo(RemoteFileInfo rfi)
            {
                if (rfi != null)
                {
                    return new XElement("RemoteFileInfo",
                            new XAttribute("ar", rfi.AcceptRanges),
                            new XAttribute("mt", rfi.MimeType),
                            new XAttribute("fs", rfi.FileSize),
                            new XAttribute("lm", rfi.LastModified)
                            );
                }
                return new XElement("RemoteFileInfo", "");
            }
            /// <summary>
            /// 反序列化
            /// </summary>
            public static List<DownLoader_ToolCenter> Deserialization()
            {
                // A missing file gives an empty list, as does a file whose root element is not
                // Downloaders.
                if (File.Exists(path))
                {
                    // DTDs are refused and no resolver is set, so the file cannot pull in external
                    // entities.
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (var reader = XmlReader.Create(path, settings))
                    {
                        var document = XDocument.Load(reader);
                        var root = document.Element("Downloaders");

                        if (root != null)
                        {
                            // If a Loader lacks glid, path, segment or maptime, .Value is read on
                            // a null attribute and throws, and the exception propagates out of
                            // this method.
                            var loaders = from loader in root.Elements("Loader")
                                          select new DownLoader_ToolCenter(
                                              loader.Attribute("glid").Value,
                                              GetResourceLocation(loader.Element("Resource")),
                                              GetResourceLocations(loader.Element("Mirrors")),
                                              loader.Attribute("path").Value,
                                              GetSegments(loader.Element("Segments")),
                                              GetRemoteFileInfo(loader.Element("RemoteFileInfo")),
                                              Convert.ToInt16(loader.Attribute("segment").Value),
                                              Convert.ToDateTime(loader.Attribute("maptime").Value)
                                          );
                            return loaders.ToList();
                        }
                    }
                }
                return new List<DownLoader_ToolCenter>();
            }

            public static ResourceLocation GetResourceLocation(XElement xe)
            {
                // A missing Resource element gives a default ResourceLocation rather than null.
                if (xe != null)
                {
                    return new ResourceLocation
                    {
                        Authenticate = Convert.ToBoolean(xe.Attribute("aut").Value),
                        URL = xe.Attribute("url").Value,
                        ProtocolProviderType = xe.Attribute("ppt").Value
                    };
                }

                return new ResourceLocation();
            }

            public static ResourceLocation[] GetResourceLocations(XElement ex)
            {
                return null;
            }


            public static List<Segment> GetSegments(XElement ex)
            {
                // The Segments element must exist or this throws. Serializer always writes one,
                // and an empty one gives an empty list.
                var segmentList = from segmant in ex.Elements("Segment")
                                  select new Segment
                                  {
                                      Index = Convert.ToInt16(segmant.Attribute("i").Value),
                                      InitialStartPosition = Convert.ToInt64(segmant.Attribute("isp").Value),
                                      StartPosition = Convert.ToInt64(segmant.Attribute("sp").Value),
                                      EndPosition = Convert.ToInt64(segmant.Attribute("ep").Value),
                                  };

                return segmentList.ToList();
            }
            public static RemoteFileInfo GetRemoteFileInfo(XElement xe)
            {
                // Returns null for a missing element or one without attributes; otherwise the mt,
                // ar, fs and lm attributes must all be present.
                if (xe != null && xe.HasAttributes)
                {
                    return new RemoteFileInfo
                    {
                        MimeType = xe.Attribute("mt").Value,
                        AcceptRanges = Convert.ToBoolean(xe.Attribute("ar").Value),
                        FileSize = Convert.ToInt64(xe.Attribute("fs").Value),
                        LastModified = Convert.ToDateTime(xe.Attribute("lm").Value)
                    };
                }
                return null;
            }
            #endregion
        }
        #endregion
    }
}
