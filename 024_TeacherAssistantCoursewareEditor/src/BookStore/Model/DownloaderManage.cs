/*
 * Keeps one shared queue of DownLoader tasks that caps how many transfer at once, saves them to
 * loadinfo.xml and polls their progress. The constructor restores saved tasks, keeping the first
 * per GLID. A status change on a subscribed task re-runs StartLoading. StartLoading sorts the
 * queue by status and then timestamp, starts waiting tasks until maxLoadingNumber are loading,
 * stops the 600 ms poll timer when none load, and saves the queue. Each poll calls OnInfoChange on
 * loading tasks; a finished task raises Complete and is removed. Add, remove, clear and pause take
 * a reader-writer lock; other lookups walk the list directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using Quanevel.Common.NetTaskCore.Concurrency;
using System.Windows;
using Quanevel.Common.NetTaskCore;
using System.Xml.Linq;
using Microsoft.Win32;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    /// <summary>
    /// 下载管理核心类
    /// </summary>
     [Obsolete("基于三方开源下载对象，BUG很多，先已经用DownloaderManager替换", true)]
    class DownloaderManage
    {
         #region 构造方法

         /// <summary>
         /// Created eagerly, so the saved queue is read the first time the class is used.
         /// </summary>
         private static DownloaderManage instance = new DownloaderManage();
         private DownloaderManage()
         {
             // Progress poll rate. The timer is not started here; StartLoading starts it.
             timer.Interval = TimeSpan.FromMilliseconds(600);
             timer.Tick += new EventHandler(timer_Tick);
             List<DownLoader> loads;
             // Any exception while reading the file, such as a missing attribute or a bad number
             // or date, leaves the queue empty rather than failing construction.
             try
             {
                 loads = Persistence.Deserialization();
             }
             catch (Exception)
             {
                 loads = new List<DownLoader>();
             }
             for (int i = 0, j = loads.Count; i < j; i++)
             {
                 DownLoader downLoader = loads[i];
                 // Only the first saved entry for a GLID is kept; later entries with the same GLID
                 // are dropped.
                 if (!Contain(downLoader.GLID))
                 {
                     // Restored tasks get the completion and status handlers now; the StateChanged
                     // handler is attached only when StatLoader starts them.
                     downLoader.Complete += new EventHandler(DownloaderManage_Complete);
                     downLoader.LoadTypeChange += new EventHandler(DownloaderManage_LoadTypeChange);
                     downloaders.Add(downLoader);
                 }
             }
         }


         public static DownloaderManage Instance
         {
             get { return instance; }
         }

         /// <summary>
         /// Runs the finalizer body through reflection: stops the poll timer, pauses every task and
         /// writes the queue to disk.
         /// </summary>
         public void Dispose()
         {
             typeof(DownloaderManage).GetMethod("Finalize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(this, null);
         }


         /// <summary>
         /// Pausing comes before the save, so the written segment positions are those of stopped
         /// transfers.
         /// </summary>
         ~DownloaderManage()
         {
             timer.Stop();
             PauseAll();
             Persistence.Serializer(downloaders);
         }
         #endregion
         #region 属性字段
         /// <summary>
         /// 下载队列
         /// </summary>
         List<DownLoader> downloaders = new List<DownLoader>();
         #region 计时器相关
         readonly DispatcherTimer timer = new DispatcherTimer();

         #endregion
         #region 任务队列相关
         /// <summary>
         /// Cap on tasks counted as Loading by StartLoading; AddDownloaderAtOnce starts tasks
         /// outside it.
         /// </summary>
         private int maxLoadingNumber = 5;


         private int Interval = 300;



         #endregion
         #region 读写线程技术相关
         /// <summary>
         /// Handed out through LockDownloadList. Inside this class it guards add, remove and clear
         /// with the write lock and PauseAll with the read lock.
         /// </summary>
         private ReaderWriterObjectLocker downloadListSync = new ReaderWriterObjectLocker();

         #endregion
         #endregion

         #region 对外提供的可供外部调用的方法和属性



         /// <summary>
         /// 下载队列数量
         /// </summary>
         public int Count
         {
             get
             {
                 return downloaders.Count;
             }
         }

         /// <summary>
         /// 最大同时开启的下载
         /// </summary>
         public int MaxLoadingNumber
         {
             get
             {
                 return maxLoadingNumber;
             }
             set
             {
                 // Every task is paused before the queue is re-run. Tasks that were loading or
                 // waiting are set back to WaitLoading so that StartLoading can start them again.
                 maxLoadingNumber = value;
                 List<DownLoader> resume = downloaders.FindAll(d => d.LoadType == DownEnum.Loading || d.LoadType == DownEnum.WaitLoading);
                 PauseAll();
                 foreach (DownLoader loader in resume)
                 {
                     loader.LoadType = DownEnum.WaitLoading;
                 }
                 // Each WaitLoading assignment above raises LoadTypeChange, so for subscribed
                 // tasks StartLoading already runs during that loop and not only here.
                 StartLoading();
             }
         }

         public bool IsLoading
         {
             // True if any task reports IsWorking, whatever its LoadType.
             get
             {
                 for (int i = 0; i < Count; i++)
                 {
                     if (downloaders[i].IsWorking()) return true;
                 }
                 return false;
             }
         }

         /// <summary>
         /// 锁定列表防止多线程修改
         /// </summary>
         /// <param name="lockForWrite"></param>
         /// <returns></returns>
         public IDisposable LockDownloadList(bool lockForWrite)
         {
             // The returned object releases the lock when disposed, so callers wrap it in a using
             // block.
             if (lockForWrite)
             {
                 return downloadListSync.LockForWrite();
             }
             else
             {
                 return downloadListSync.LockForRead();
             }
         }

         #region 下载对象相关
         bool Contain(DownLoader loader)
         {
             for (int i = 0, j = Count; i < j; i++)
             {
                 if (DownloaderEqual(loader, downloaders[i]))
                 {
                     return true;
                 }
             }
             return false;
         }

         bool DownloaderEqual(DownLoader loader1, DownLoader loader2)
         {
             if (loader1 != null && loader2 != null)
             {
                 // Tasks match only when URL, local file and GLID all agree; two nulls count as
                 // equal, and one null never matches.
                 return loader1.ResourceLocation.URL == loader2.ResourceLocation.URL &&
                       loader1.LocalFile == loader2.LocalFile &&
                       loader1.GLID == loader2.GLID;
             }
             else if (loader1 == null && loader2 == null)
             {
                 return true;
             }
             return false;
         }

         /// <summary>
         /// 一个任务是否被启动
         /// </summary>
         /// <param name="url"></param>
         /// <returns></returns>
         bool Contain(string url, string filePath)
         {
             // Matches on URL and local path only, ignoring GLID.
             for (int i = 0, j = Count; i < j; i++)
             {
                 if (DownloaderEqual(downloaders[i], url, filePath))
                 {
                     return true;
                 }
             }
             return false;
         }


         private bool Contain(string glid)
         {
             for (int i = 0, j = Count; i < j; i++)
             {
                 // GLID alone identifies a task here and in GetDownLoader(glid).
                 if (downloaders[i].GLID == glid)
                 {
                     return true;
                 }
             }
             return false;
         }

         bool DownloaderEqual(Downloader loader, string url, string filePath)
         {
             return loader != null && (loader.ResourceLocation.URL == url && loader.LocalFile == filePath);
         }

         Downloader GetDownLoader(string url, string filePath)
         {
             for (int i = 0, j = Count; i < j; i++)
             {
                 // Returns the first task with this URL and path, or null when none match.
                 if (DownloaderEqual(downloaders[i], url, filePath))
                 {
                     return downloaders[i];
                 }
             }

             return null;
         }

         public DownLoader GetDownLoader(string glid)
         {
             for (int i = 0, j = Count; i < j; i++)
             {
                 if (downloaders[i].GLID == glid)
                 {
                     return downloaders[i];
                 }
             }
             return null;
         }

         /// <summary>
         /// 添加下载任务
         /// </summary>
         /// <param name="glid"></param>
         /// <param name="url"></param>
         /// <param name="filePath"></param>
         public DownLoader AddDownloader(string glid, string url, string filePath, int segments = 3, bool autoStart = true)
         {
             // An existing task with the same GLID is reused as is, even if url or filePath
             // differ.
             DownLoader addLoader = GetDownLoader(glid);
             if (addLoader == null)
             {
                 // New tasks have no mirrors; the segment count defaults to 3.
                 addLoader = new DownLoader(glid, ResourceLocation.FromURL(url), null, filePath, segments);
                 using (LockDownloadList(true))
                 {
                     downloaders.Add(addLoader);
                 }
             }
             if (autoStart)
             {
                 // The handler is attached before ToStart, so the WaitLoading change re-enters
                 // StartLoading, which starts the task if a slot is free.
                 addLoader.LoadTypeChange += new EventHandler(DownloaderManage_LoadTypeChange);
                 addLoader.ToStart();
             }

             return addLoader;
         }

         /// <summary>
         /// 立即下载,不受启动个数限制
         /// </summary>
         /// <param name="glid"></param>
         /// <param name="url"></param>
         /// <param name="filePath"></param>
         /// <param name="segments"></param>
         /// <returns></returns>
         public DownLoader AddDownloaderAtOnce(string glid, string url, string filePath, int segments = 3)
         {
             // With autoStart false the task never becomes WaitLoading. StatLoader then starts it
             // directly, without checking maxLoadingNumber.
             DownLoader addLoader = AddDownloader(glid, url, filePath, segments, false);
             if (addLoader != null)
                 StatLoader(addLoader);

             return addLoader;
         }


         /// <summary>
         /// 从下载队列中移除一个对象
         /// </summary>
         /// <param name="loader"></param>
         /// <returns></returns>
         public bool RomoveDownLoader(DownLoader loader)
         {
             if (loader != null)
             {
                 if (loader.State != DownloaderState.NeedToPrepare ||
                    loader.State != DownloaderState.Ended ||
                    loader.State != DownloaderState.Paused)
                 {
                     // Pausing and resetting LoadType to Normal raises LoadTypeChange while the
                     // task is still in the list, so StartLoading runs once before the removal
                     // too.
                     loader.Pause();
                     if (loader.LoadType != DownEnum.Conplate)// 如果下载完成转码没有修改下载类型
                     {
                         loader.LoadType = DownEnum.Normal;
                     }
                 }
                 using (LockDownloadList(true))
                 {
                     downloaders.Remove(loader);
                 }
                 // Runs the queue again so a waiting task can take the freed slot.
                 StartLoading();
                 return downloaders.Remove(loader);
             }
             return false;
         }

         /// <summary>
         /// 从下载队列中将索引为index的对象移除
         /// </summary>
         /// <param name="index"></param>
         /// <returns></returns>
         public bool RomoveAtDownLoader(int index)
         {
             // The index refers to the list's current order, which StartLoading re-sorts on every
             // run.
             return RomoveDownLoader(downloaders[index]);
         }


         /// <summary>
         /// 移除任务并删除本地文件
         /// </summary>
         /// <param name="loader"></param>
         public void RomoveDownLoaderAndFile(DownLoader loader)
         {
             // Removal pauses the task first; DeleteFile only tries to delete while the task is
             // not Working.
             RomoveDownLoader(loader);
             DeleteFile(loader);
         }

         /// <summary>
         /// 清空已经下载完的任务
         /// </summary>
         public void ClearEnded()
         {
             using (LockDownloadList(true))
             {
                 for (int i = downloaders.Count - 1; i >= 0; i--)
                 {
                     // Selects by the underlying DownloaderState Ended, not by LoadType.
                     if (downloaders[i].State == DownloaderState.Ended)
                     {
                         RomoveAtDownLoader(i);
                     }
                 }
             }
         }

         /// <summary>
         /// 暂停所有下载任务
         /// </summary>
         public void PauseAll()
         {
             using (LockDownloadList(false))
             {
                 // The loop works on a copy because each Pause assignment can re-enter
                 // StartLoading, which sorts downloaders; walking the live list by index could
                 // then skip or repeat tasks.
                 DownLoader[] snapshot = downloaders.ToArray();
                 for (int i = 0, j = snapshot.Length; i < j; i++)
                 {
                     DownLoader loader = snapshot[i];
                     loader.Pause();
                     loader.LoadType = DownEnum.Pause;
                 }
             }
             // Stopped after the loop, because status changes inside the loop can restart the
             // timer through StartLoading.
             timer.Stop();
         }

         /// <summary>
         /// 删除本地下载好的文件
         /// </summary>
         /// <param name="loader"></param>
         private void DeleteFile(DownLoader loader)
         {
             // A background thread retries every 300 ms, swallowing delete errors such as a file
             // still in use. It ends once the file is gone or deleted, or as soon as the task is
             // Working again. Being a background thread, it does not keep the process alive.
             Thread thread = new Thread(new ParameterizedThreadStart(delegate(object o)
             {
                 while (loader != null && loader.State != DownloaderState.Working)
                 {
                     if (!File.Exists(loader.LocalFile))
                     {
                         break;
                     }
                     try
                     {
                         File.Delete(loader.LocalFile);
                         break;
                     }
                     catch (Exception) { }
                     Thread.Sleep(300);
                 }
             }));
             thread.IsBackground = true;
             thread.Start();
         }

         #endregion
         #endregion

         #region 私有方法
         /// <summary>
         /// A lower LoadType sorts first; otherwise the earlier Timestamp sorts first. Equal
         /// LoadType and Timestamp compare as 0.
         /// </summary>
         private class TimeSort : IComparer<DownLoader>
         {
             public int Compare(DownLoader x, DownLoader y)
             {
                 if (x.LoadType < y.LoadType)
                     return -1;
                 else if (x.LoadType > y.LoadType)
                     return 1;
                 else if (x.Timestamp < y.Timestamp)
                     return -1;
                 else if (x.Timestamp > y.Timestamp)
                     return 1;
                 else
                     return 0;
             }
         }

         private void timer_Tick(object sender, EventArgs e)
         {
             // Count is re-read on every pass, since OnInfoChange can raise Complete and the
             // handler removes that task from the list.
             for (int i = 0; i < Count; i++)
             {
                 DownLoader load = downloaders[i];
                 if (load != null && load.LoadType == DownEnum.Loading)
                 {
                     load.OnInfoChange();
                 }
             }
         }

         /// <summary>
         /// 开启或关闭下载
         /// </summary>
         private void StartLoading()
         {
             if (!timer.IsEnabled)
             {
                 timer.Start();
             }
             // Orders by LoadType value and then timestamp, so among waiting tasks the earliest
             // timestamp is started first.
             downloaders.Sort(new TimeSort());
             int loading = 0;
             for (int i = 0, j = Count; i < j; i++)
             {
                 // Starting a task sets it to Loading; if it already has the status handler, that
                 // re-enters this method before this loop continues.
                 if (downloaders[i].LoadType == DownEnum.Loading)
                 {
                     loading++;
                 }
                 else if (downloaders[i].LoadType == DownEnum.WaitLoading)
                 {
                     if (loading < maxLoadingNumber)
                     {
                         StatLoader(downloaders[i]);
                         loading++;
                     }
                     else
                     {
                         // Returning here also skips the timer stop and the save below.
                         return;
                     }
                 }
             }
             // Polling stops only when this pass counted no loading task.
             if (loading == 0)
             {
                 timer.Stop();
             }
             Persistence.Serializer(downloaders);
         }

         /// <summary>
         /// 开启任务
         /// </summary>
         /// <param name="loader"></param>
         private void StatLoader(DownLoader loader)
         {
             // LoadType is set before the handlers are attached, so only a task subscribed earlier
             // re-enters StartLoading here.
             loader.LoadType = DownEnum.Loading;
             // Removing each handler before adding it keeps repeated starts from attaching another
             // copy; removing a handler that is not attached does nothing.
             loader.Complete -= new EventHandler(DownloaderManage_Complete);
             loader.Complete += new EventHandler(DownloaderManage_Complete);
             loader.LoadTypeChange -= new EventHandler(DownloaderManage_LoadTypeChange);
             loader.LoadTypeChange += new EventHandler(DownloaderManage_LoadTypeChange);
             loader.StateChanged -= new EventHandler(loader_StateChanged);
             loader.StateChanged += new EventHandler(loader_StateChanged);
             loader.Start();
         }

         void loader_StateChanged(object sender, EventArgs e)
         {
             DownLoader load = sender as DownLoader;
             // An Error state pauses the task and marks it Error; that status change frees its
             // slot through StartLoading.
             if (load != null && load.State == DownloaderState.Error)
             {
                 load.Pause();
                 load.LoadType = DownEnum.Error;
             }
         }
         #endregion
         #region 事件处理

         void DownloaderManage_LoadTypeChange(object sender, EventArgs e)
         {
             StartLoading();
         }
         void DownloaderManage_Complete(object sender, EventArgs e)
         {
             DownLoader loader = sender as DownLoader;
             if (loader != null)
             {
                 RomoveDownLoader(loader);
             }
             // RomoveDownLoader has already re-run the queue; this runs it again after the
             // removal.
             StartLoading();
         }

         private void NetError(bool isNetConect, string msg)
         {
             if (!isNetConect)
             {
                 for (int i = 0; i < Count; i++)
                 {
                     DownLoader load = downloaders[i];
                     if (load != null && load.LoadType == DownEnum.Loading)
                     {
                         load.Pause();
                         load.LoadType = DownEnum.Error;
                     }
                 }
             }
         }
         #endregion

         #region 序列化和反序列化
         class Persistence
         {
             /// <summary>
             /// Fixed file in the application's base directory; every save overwrites it.
             /// </summary>
             static readonly string path =Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loadinfo.xml");

             private Persistence()
             {
             }

             /// <summary>
             /// 序列化下载任务根据instance.path指向文件
             /// </summary>
             /// <param name="downloaders"></param>
             public static void Serializer(List<DownLoader> downloaders)
             {
                 // Tasks with LoadType Conplate are left out, so finished tasks are not restored.
                 // Mirrors and extendedProperties are written empty, and each segment keeps its
                 // index and start, current and end positions.
                 XDocument doc = new XDocument(new XDeclaration("1.0", "UTF-8", "no"),
                               new XElement("Downloaders",
                                            from loader in downloaders
                                            where loader.LoadType != DownEnum.Conplate
                                            select new XElement("Loader" ,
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
                                                                                    )),
                                                    GetRemoteFileInfo(loader.RemoteFileInfo),
                                                    new XElement("Mirrors", ""),
                                                    new XElement("extendedProperties", "")
                                                    ))
                                            );
                 doc.Save(path);
             }

             /// <summary>
             /// A missing RemoteFileInfo is written as an element with no attributes, which the
             /// reader's HasAttributes check turns back into null.
             /// </summary>
             static XElement GetRemoteFileInfo(RemoteFileInfo rfi)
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
                 else
                 {
                     return new XElement("RemoteFileInfo", "");
                 }
             }

             /// <summary>
             /// 反序列化文件并返回下载任务序列
             /// </summary>
             /// <returns></returns>
             public static List<DownLoader> Deserialization()
             {
                 // A missing file or root element gives an empty list. A missing attribute throws
                 // a NullReferenceException from .Value, which the constructor catches.
                 if (File.Exists(path))
                 {
                     var document = XDocument.Load(path);
                     XElement root = document.Element("Downloaders");
                     if (root != null)
                     {
                         // The query is deferred; the DownLoader objects are built only when
                         // ToList runs.
                         var loaders = from loader in root.Elements("Loader")
                                            select new DownLoader(loader.Attribute("glid").Value, 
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
                 return new List<DownLoader>();
             }

             /// <summary>
             /// 反序列化资源定位
             /// </summary>
             /// <param name="xe"></param>
             /// <returns></returns>
             public static ResourceLocation GetResourceLocation(XElement xe)
             {
                 if (xe != null)
                 {
                     // Authenticate is parsed from "true"/"false". A missing Resource element
                     // yields a default ResourceLocation.
                     return new ResourceLocation()
                     {
                         Authenticate = Convert.ToBoolean(xe.Attribute("aut").Value),
                         URL = xe.Attribute("url").Value,
                         ProtocolProviderType = xe.Attribute("ppt").Value
                     };
                 }
                 return new ResourceLocation();
             }

             /// <summary>
             /// 反序列化镜像地址集合
             /// </summary>
             /// <param name="ex"></param>
             /// <returns></returns>
             public static ResourceLocation[] GetResourceLocations(XElement ex)
             {
                 // Mirrors are not read back; restored tasks get null, the same as new tasks.
                 return null;
             }

             /// <summary>
             /// 反序列化文件段信息
             /// </summary>
             /// <param name="ex"></param>
             /// <returns></returns>
             public static List<Segment> GetSegments(XElement ex)
             {
                 // Index is parsed as Int16 and positions as Int64; a missing Segments element
                 // throws, and the constructor catches it.
                 var segments = from segmant in ex.Elements("Segment")
                                select new Segment()
                                {
                                    // Positions are read as Int64.
                                    Index = Convert.ToInt16(segmant.Attribute("i").Value),
                                    InitialStartPosition = Convert.ToInt64(segmant.Attribute("isp").Value),
                                    StartPosition = Convert.ToInt64(segmant.Attribute("sp").Value),
                                    EndPosition = Convert.ToInt64(segmant.Attribute("ep").Value)
                                };
                 return segments.ToList();
             }

             /// <summary>
             /// 反序列化文件信息
             /// </summary>
             /// <param name="xe"></param>
             /// <returns></returns>
             public static RemoteFileInfo GetRemoteFileInfo(XElement xe)
             {
                 // An element without attributes means no remote info was saved.
                 if (xe != null && xe.HasAttributes)
                 {
                     return new RemoteFileInfo()
                     {
                         MimeType = xe.Attribute("mt").Value,
                         AcceptRanges = Convert.ToBoolean(xe.Attribute("ar").Value),
                         FileSize = Convert.ToInt64(xe.Attribute("fs").Value),
                         LastModified = Convert.ToDateTime(xe.Attribute("lm").Value)
                     };
                 }
                 return null;
             }

         }
         #endregion
     }
}
