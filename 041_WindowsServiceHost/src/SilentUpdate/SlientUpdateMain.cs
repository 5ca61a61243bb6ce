/*
 * Runs a repeating self-update cycle for an installed program from inside a host service. A check
 * path asks a server for a newer version and downloads its zip package. A copy path waits until
 * that package has been extracted and marked with an UnZipOK marker file, then replaces the
 * installed files while neither the main program's process nor the Updater process is running.
 * Both recurring timers are created 60 seconds after StartTimer, and each path also runs once at
 * that moment. Shared fields tie the callbacks together: Config, Version, zipSavePath, the
 * downloader and three busy flags. Settings are re-read from the main program's .exe.config on
 * every use.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Timers;
using ICSharpCode.SharpZipLib.Zip;
using Quanevel.Common.VersionInfo;
using Quanevel.Common.NetTask;
using Timer = System.Timers.Timer;

namespace WindowsServiceHost.SilentUpdate
{
    /// <summary>
    /// Holds the update state for one host. StartTimer is the only entry point; all later work
    /// happens in timer and downloader callbacks that read and write the fields below.
    /// </summary>
    public class SlientUpdateMain
    {
        /// <summary>
        /// Set only by Start from GetVersionNow. StartCopy compares it with a fresh GetVersionNow
        /// to detect that the installed version changed after the package was fetched.
        /// </summary>
        public string Version { get; private set; }
        /// <summary>
        /// New-version description from the server, or from the local cache in StartCopy; null
        /// means nothing to download or install. Its id names the zip and the marker file, and its
        /// versionCode names the extraction folder.
        /// </summary>
        public NewVersionJson Config { get; private set; }

        private string serverName = string.Empty;
        /// <summary>
        /// Set by InitDownLoad to silentUpdate/Zip/&lt;id&gt;.zip and read by downloader_Completed
        /// when it extracts.
        /// </summary>
        private string zipSavePath = string.Empty;

        /// <summary>
        /// Current transfer task, kept so the stall check in downloader_ProgressChanged can cancel
        /// it.
        /// </summary>
        INetTask downloader = null;

        /// <summary>
        /// Last reported progress value together with the count of consecutive reports carrying
        /// that same value; -1 in both means no report since the last reset.
        /// </summary>
        double percentageValue = -1;
        double percentageNum = -1;

        /// <summary>
        /// True while a download is in flight, so Start skips new checks. It is cleared on
        /// extraction success, pause, error, a stall, an exception, or when the package is already
        /// on disk.
        /// </summary>
        bool isDownloading = false;
        /// <summary>
        /// Guards StartCopy against overlapping runs. Every early return clears it, but a run that
        /// reaches StartCopyProgram leaves it set until the UpdateCompleted callback or an
        /// exception clears it.
        /// </summary>
        bool isCopying = false;
        /// <summary>
        /// Guards StartCopyProgram so only one file replacement runs at a time; the completion
        /// callback clears it.
        /// </summary>
        bool isFileUpdateing = false;

        public SlientUpdateMain()
        {
        }

        /// <summary>
        /// Arms a one-shot delay; when it fires, its handler builds the two recurring timers. With
        /// default settings that is a check timer of 1,800,001 ms and a copy timer of 60,000 ms.
        /// </summary>
        public void StartTimer()
        {
            Timer aTimerWait = new Timer();//新建一个timer
            aTimerWait.Elapsed += ((e, s) =>
           {
               // Disabled first so the 60-second wait fires only once; otherwise every minute
               // would add another pair of recurring timers.
               aTimerWait.Enabled = false;
                //进行定时下载程序更新包
                Timer aTimer = new Timer();//新建一个timer
               aTimer.Elapsed += Start;//设置定时执行的方法
               // Example: SlientUpdateTime = 30 gives 30 * 60 * 1000 + 3309 = 1,803,309 ms between
               // checks.
               aTimer.Interval = GetSlientUpdateTime();//设置定时器的时间
               aTimer.Enabled = true;//使能
               Log1.Info("计时器时间间隔" + aTimer.Interval.ToString());

               //启动更新覆盖程序文件操作
               Timer bTimer = new Timer();
               bTimer.Elapsed += StartCopy;//设置定时执行的方法
               bTimer.Interval = GetSlientCopyTime();//设置定时器的时间
               bTimer.Enabled = true;//使能
               Log1.Info("覆盖程序计时器时间间隔" + bTimer.Interval.ToString());
               // Both steps run once immediately so the first check does not wait a full interval;
               // neither handler reads its arguments. Start runs first, so StartCopy can see the
               // Config and Version it sets.
               Start(null, null );

               StartCopy(null, null);

               GC.KeepAlive(aTimer);
               GC.KeepAlive(bTimer);
           });//设置定时执行的方法
            aTimerWait.Interval = 60 * 1000;//设置定时器的时间
            aTimerWait.Enabled = true;//使能
            Log1.Info("服务程序在启动后，会在60秒后再进行静默升级流程");

            GC.KeepAlive(aTimerWait);//GC是垃圾回收，防止timer被垃圾回收
        }

        /// <summary>
        /// 检测是否有覆盖程序文件，如果有的话，则结束教学助手，并替换掉相应的文件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void StartCopy(object source, ElapsedEventArgs e)
        {
            // Refuses to start while a previous copy attempt is still active, whether that attempt
            // was started by a timer tick or by the direct call in StartTimer.
            if (isCopying)
            {
                Log1.Info("覆盖流程正在执行。");
                return;
            }
            isCopying = true;
            try
            {
                if (Config == null)
                {
                    Log1.Info("没有静默升级配置信息，尝试读取本地缓存静默升级配置");
                    // When Config is null, because no check has found a version or a check cleared
                    // it, the locally cached version json is tried. With neither, there is nothing
                    // to install this tick.
                    NewVersionJson config = UpdateManager.GetVersionByJson(Version);
                    if (config != null)
                    {
                        Config = config;
                    }
                    else
                    {
                        isCopying = false;
                        return;
                    }
                }
                // UnZip writes this marker only after every entry is extracted. Its presence for
                // Config.id therefore means silentUpdate/update/<versionCode> is complete.
                if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate", "Zip", "UnZipOK" + Config.id + ".txt")))
                {
                    Log1.Info("没有解压成功信息，继续等待");
                    isCopying = false;
                    return;
                }
                // A mismatch drops Config so the next tick reloads it. Version is null if Start
                // returned before setting it, which also fails here. After a successful install,
                // versionNow.text holds the new version, so this check also stops the same package
                // from being applied twice.
                if (Version != GetVersionNow())
                {
                    Log1.Info("静默更新的版本号与最新的版本号不一致，可能版本有更改，不进行当前覆盖操作");
                    Config = null;
                    isCopying = false;
                    return;
                }

                //先检测教学助手程序是否已关闭，如果程序没有关闭，则不进行覆盖操作
                if (CheckProgramRuns())
                {
                    isCopying = false;
                    Log1.Info("教师助手正在运行，等待：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    return;
                }

                // An Updater process already running means a replacement may be under way
                // elsewhere, so this tick backs off.
                if (CheckUpdaterRuns())
                {
                    isCopying = false;
                    Log1.Info("覆盖程序正在运行中，取消覆盖，等待再次启动");
                    return;
                }
                Log1.Info("静默升级下载流程完成启动覆盖程序");
                StartCopyProgram();
            }
            catch (Exception ex)
            {
                isCopying = false;
                // Resetting the flag lets the next tick retry after any failure in the checks
                // above.
                Log1.Error("启动覆盖程序过程中出错", ex.Message);
            }
        }

        private void StartCopyProgram()
        {
            // Also clears isCopying, because StartCopy hands over without clearing it.
            if (isFileUpdateing)
            {
                Log1.Error("文件覆盖操作正在进行中。");
                isCopying = false;
                return;
            }
            isFileUpdateing = true;
            try
            {
                var fileUpdate = new FileUpdateSlient();
                // On success the new version is written to versionNow.text, where GetVersionNow
                // reads it, and the cached version json is deleted. Either outcome clears both
                // flags. The marker file is not removed on failure, so the next copy tick tries
                // again if the other conditions still hold.
                fileUpdate.UpdateCompleted += isOk =>
                {
                    if (isOk)
                    {
                        WriteVersion(fileUpdate.versionNew);
                        UpdateManager.DeleteVersionJson();
                        isCopying = false;
                        fileUpdate = null;
                        Log1.Error("静默升级完成");
                    }
                    else
                    {
                        isCopying = false;
                        Log1.Error("文件下载已完成，文件覆盖出现异常。");
                    }
                    isFileUpdateing = false;
                };
                Log1.Info("开始文件复制操作：" +
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                try
                {
                    // Relative paths of every extracted file, for example "lib\x.dll", are passed
                    // as the files to add. An empty list is passed as the second list.
                    List<string> fileList = GetFileInfoList(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate", "update", Config.versionCode));
                    // The service's base directory is the target that receives the extracted
                    // files.
                    fileUpdate.Update(AppDomain.CurrentDomain.BaseDirectory, Config.versionCode, fileList, new List<string>());
                }
                catch (Exception ex)
                {
                    isFileUpdateing = false;
                    isCopying = false;
                    Log1.Error(ex, "文件下载已完成，文件覆盖出现异常。");
                }
            }
            catch (Exception ex)
            {
                isFileUpdateing = false;
                isCopying = false;
                Log1.Error(ex.ToString());
            }
        }


        /// <summary>
        /// 静默升级后的启动，如果没有升级，则不会进行其他操作
        /// </summary>
        private void Start(object source, ElapsedEventArgs e)
        {
            //首先检测状态是否是下载完成或是应用更新中，如果是，则跳过当前检查
            if (isDownloading == false)//下载完成或应用更新覆盖中
            {
                // Reaching here means no download is active, so a new server check is allowed.
                try
                {
                    // Only "0" or "1" enables checking; any other value, including the empty
                    // string returned on a read failure, skips this tick. The tag is also sent
                    // with the server query.
                    string stag = GetSlientUpdateTag();
                    if (stag != "0" && stag != "1")
                    {
                        return;
                    }
                    // Refreshed on every check; a null or empty result, for example from an
                    // unparsable version, stops the check.
                    Version = GetVersionNow();
                    if (string.IsNullOrEmpty(Version))
                        return;

                    string updateUrl = GetHasNewVersionUrl();
                    if (string.IsNullOrEmpty(updateUrl))
                        return;

                    // A null result means no newer version, and Config is cleared. StartCopy then
                    // falls back to the cached json on its next tick.
                    NewVersionJson newVersionConfig = UpdateManager.GetNewVersion(Version, stag, updateUrl);
                    if (newVersionConfig != null)
                    {
                        Config = newVersionConfig;
                        Log1.Info("静默更新启动下载。");
                        InitDownLoad();
                    }
                    else
                    {
                        Config = null;
                        Log1.Info("没有新版本可以升级。");
                    }
                }
                catch (Exception ex)
                {
                    Log1.Error(ex, "启动下载出现异常");
                }
            }
            else
            {
                Log1.Info("静默升级正在下载中，跳过检查是否有升级");
            }
        }

        /// <summary>
        /// 进行升级信息的下载。
        /// </summary>
        private void InitDownLoad()
        {
            try
            {
                if (Config == null)
                    return;
                // Set before any work so concurrent Start ticks skip; the outer catch clears it
                // again.
                isDownloading = true;
                string fileName = Config.id + ".zip";
                zipSavePath =
                           Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                               "silentUpdate", "Zip", fileName);
                try
                {
                    // A failure while clearing ended tasks is only logged and does not stop the
                    // setup.
                    TransportManager<Downloader, DownloadManager>.Instance.ClearEnded();
                }
                catch (Exception ex) { Log1.Error("清理下载完成任务异常", ex); }
                // Picks the most recently created task with the same id as the new version, if one
                // exists.
                var task = TransportManager<Downloader, DownloadManager>
                     .Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Id == Config.id);
                bool isUnzipped = new FileInfo(
                       Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                           "silentUpdate", "Zip", "UnZipOK" + Config.id + ".txt")).Exists;
                // With no task tracking it, a zip on disk that was never extracted is treated as a
                // partial file and deleted so it is fetched again.
                if (task == null)
                {
                    if (File.Exists(zipSavePath) && !isUnzipped)
                    {
                        File.Delete(zipSavePath);
                    }
                }
                // Zip missing: start a fresh download. Zip present with a task: resume that task.
                // Zip present without a task: after the deletion above, this can only be an
                // already extracted package, so nothing is downloaded.
                if (!File.Exists(zipSavePath) || task != null)
                {
                    if (File.Exists(zipSavePath))
                    {
                        downloader = task;
                        // Handlers are removed before being added so repeated calls on the same
                        // task never attach them twice, which would run downloader_Completed more
                        // than once per completion.
                        downloader.Completed -= downloader_Completed;
                        downloader.StateChanged -= downloader_StateChanged;
                        downloader.ProgressChanged -= downloader_ProgressChanged;
                        downloader.Completed += downloader_Completed;
                        downloader.StateChanged += downloader_StateChanged;
                        downloader.ProgressChanged += downloader_ProgressChanged;
                        downloader.Start();
                        // An already ended task is treated as finished at once by calling the
                        // completion handler directly.
                        if (downloader.State == TaskState.Ended)
                        {
                            downloader_Completed(null);
                        }
                    }
                    else
                    {
                        // Reaching here with a task means its zip file is gone, so the old task
                        // with this id is removed before a new one is added.
                        if (task != null)
                        {
                            //得先移除上个下载任务。
                            TransportManager<Downloader, DownloadManager>
                                .Instance
                                .RemoveTask(Config.id);
                        }
                        // Builds a download of Config.upgradePackage into zipSavePath, keyed by
                        // Config.id.
                        DownloadInfo info = new DownloadInfo().Create(Config.upgradePackage,
                            fileName, zipSavePath, Config.id, "SlientUpdate", null, "", "");
                        info.IsHideMyRecord = true;
                        Downloader d = info.CreateTask() as Downloader;
                        downloader = TransportManager<Downloader, DownloadManager>
                            .Instance.Add(d, false);
                        downloader.Completed -= downloader_Completed;
                        downloader.StateChanged -= downloader_StateChanged;
                        downloader.ProgressChanged -= downloader_ProgressChanged;
                        downloader.Completed += downloader_Completed;
                        downloader.StateChanged += downloader_StateChanged;
                        downloader.ProgressChanged += downloader_ProgressChanged;
                        downloader.Start();
                    }
                }
                else
                {
                    isDownloading = false;
                    Log1.Info("静默更新下载完成，等待更新覆盖程序启动。");
                }
            }
            catch (Exception ex)
            {
                isDownloading = false;
                Log1.Error("初始化静默下载信息出错", ex);
            }
        }

        /// <summary>
        /// 升级下载进度改变事件
        /// </summary>
        /// <param name="task"></param>
        /// <param name="progress"></param>
        void downloader_ProgressChanged(INetTask task, double progress)
        {
            // A new progress value resets the counter to 0 before the increment, so the first
            // report of any value counts as 1.
            if (percentageValue != progress)
            {
                percentageNum = 0;
            }

            percentageNum = percentageNum + 1;
            percentageValue = progress;

            //1：如果下载进度保持不动持续2000次后则取消当前下载器
            //2: 在下载进度改变后则清空累计改变计数
            if (percentageNum > 2000)
            {
                Log1.Info("当前下载进度已有2000次保持不变，取消下载");
                isDownloading = false;
                percentageValue = -1;
                percentageNum = -1;
                if (downloader != null)
                {
                    downloader.Cancel();
                }
            }

            Log1.Info(string.Format("当前下载进度：{0}---次数{1}", progress, percentageNum));
        }

        void downloader_StateChanged(INetTask task, TaskState state)
        {
            // Pause and error both clear the flag so the next Start tick can set the download up
            // again. Other states leave the flag unchanged.
            if (state == TaskState.Paused)
            {
                Log1.Error("静默升级下载暂停");
                isDownloading = false;
            }
            else if (state == TaskState.Error)
            {
                Log1.Error("静默升级下载失败");
                isDownloading = false;
            }
        }

        /// <summary>
        /// 升级下载完成事件
        /// </summary>
        /// <param name="obj"></param>
        void downloader_Completed(INetTask obj)
        {
            // Without Config there is no versionCode for the target folder and no id for the
            // marker file.
            if (Config == null)
                return;
            Log1.Info("静默升级下载完成");
            // Extracts into silentUpdate/update/<versionCode>. When extraction fails, UnZip has
            // deleted or never found the zip, so InitDownLoad takes its fresh-download branch.
            // isDownloading stays true through that retry.
            if (UnZip(zipSavePath, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate", "update", Config.versionCode)))
            {
                isDownloading = false;
                Log1.Info("静默更新下载完成，等待更新覆盖程序启动。");
            }
            else
            {
                InitDownLoad();
            }
        }

        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="fileToUpZip"></param>
        /// <param name="savePath"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool UnZip(string fileToUpZip, string savePath, string Password = null)
        {
            try
            {
                // Returns false without touching anything when the zip is absent; the caller then
                // downloads it again.
                if (!File.Exists(fileToUpZip)) return false;
                //clear savedir if exist

                if (Directory.Exists(savePath))
                    Directory.Delete(savePath, true);
                // The target folder is wiped and recreated so files from an earlier attempt never
                // mix with this package.
                Directory.CreateDirectory(savePath);

                string basePath = Path.GetFullPath(savePath);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    basePath += Path.DirectorySeparatorChar;

                ZipEntry zipEnt = null;
                using (FileStream istream = new FileStream(fileToUpZip, FileMode.Open))
                {
                    using (var zips = new ZipInputStream(istream))
                    {
                        // A password is applied only when a non-empty one is passed; no caller in
                        // this class passes one.
                        if (!string.IsNullOrEmpty(Password))
                        {
                            zips.Password = Password;
                        }
                        while ((zipEnt = zips.GetNextEntry()) != null)
                        {
                            // Directory entries and empty names are skipped. Folders are created
                            // from each file's own path instead.
                            if (zipEnt.Name != string.Empty && !zipEnt.IsDirectory)
                            {
                                string fileName = Path.GetFullPath(Path.Combine(savePath, zipEnt.Name));
                                if (!fileName.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                                {
                                    Log1.Error("静默升级解压跳过目录外的条目" + zipEnt.Name);
                                    continue;
                                }
                                System.IO.DirectoryInfo directory = Directory.GetParent(fileName);
                                if (!directory.Exists)
                                    directory.Create();
                                using (FileStream ostream = new FileStream(fileName, FileMode.Create))
                                {
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    while (true)
                                    {
                                        // Read returns 0 at the end of the current entry, not of
                                        // the whole archive, which ends this file and moves on to
                                        // the next entry.
                                        size = zips.Read(data, 0, data.Length);
                                        if (size > 0)
                                        {
                                            ostream.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                zipEnt = null;
                // The empty marker file is written only after all entries succeed; StartCopy and
                // InitDownLoad test for it. Config.id is read here, so Config must be set.
                using (new StreamWriter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                               "silentUpdate", "Zip", "UnZipOK" + Config.id + ".txt"), false))
                {
                }
                GC.Collect();
                GC.Collect(1);
                GC.Collect(2);
                GC.WaitForPendingFinalizers();
                Log1.Info("静默升级解压完成");
                return true;
            }
            catch (ICSharpCode.SharpZipLib.Zip.ZipException ex)
            {
                GC.Collect();
                GC.Collect(1);
                GC.Collect(2);
                GC.WaitForPendingFinalizers();
                // Any failure deletes the zip, so the next InitDownLoad starts a fresh download. A
                // failed delete is only logged, and false is returned either way.
                Log1.Error("静默升级解压失败" + ex.Message);
                try
                {
                    File.Delete(fileToUpZip);
                }
                catch (Exception rr)
                {
                    Log1.Error("静默升级删除压缩包失败" + rr.Message);
                }
                return false;
            }
            catch (Exception err)
            {
                GC.Collect();
                GC.Collect(1);
                GC.Collect(2);
                GC.WaitForPendingFinalizers();
                Log1.Error("静默升级解压失败" + err.Message);
                try
                {
                    File.Delete(fileToUpZip);
                }
                catch (Exception rr)
                {
                    Log1.Error("静默升级删除压缩包失败" + rr.Message);
                }
                return false;
            }
        }

        void DownLoadManager_ProgressChanged(decimal obj)
        {

        }

        
        /// <summary>
        /// 写入版本号
        /// </summary>
        /// <param name="versionStr"></param>
        private void WriteVersion(string versionStr)
        {
            try
            {
                // Overwrites versionNow.text with a single line; GetVersionNow reads the last line
                // of this file.
                var fileName = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate"), "versionNow.text");
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }
                using (StreamWriter w = new StreamWriter(fileName, false))
                {
                    w.WriteLine(versionStr);
                }
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "写入更新后的版本号出现异常。");
            }
        }

        //启动升级程序，传递旧的，新的程序路径以及版本号
        private string GetArgs()
        {
            try
            {
                // Returns an empty string when Config is null or anything below throws.
                if (Config == null)
                    return "";
                var jw = "\"教学助手\"";
                // Each value is wrapped in double quotes so paths containing spaces stay one
                // argument.
                string param1 = "\"" + Config.versionCode + "\"";
                string param2 = "\"" + Assembly.GetEntryAssembly().Location + "\"";

                //保存新增
                var tempFile = Path.Combine(Path.GetTempPath(), "TeacherAssistantSlientAddFile.text");
                // The add-list temp file receives one relative path per extracted file. The
                // delete-list file is created empty, and both names are passed joined by ':'.
                var allFile = GetFileInfoList(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "silentUpdate", "update", Config.versionCode));
                using (StreamWriter w = new StreamWriter(tempFile, false))
                {
                    foreach (var file in allFile)
                    {
                        w.WriteLine(file);
                    }
                }

                //写入删除
                var tempDeteleFile = Path.Combine(Path.GetTempPath(), "TeacherAssistantSlientDeleteFile.text");
                using (StreamWriter w = new StreamWriter(tempDeteleFile, false))
                {
                }
                string param3 = "TeacherAssistantSlientAddFile.text:TeacherAssistantSlientDeleteFile.text";
                string param4 = "SlientUpdate";
                return jw + " " + param1 + " " + param2 + " " + param3 + " " + param4;
            }
            catch (Exception ex)
            {
                Log1.Error("获取覆盖参数出错", ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 获取文件信息list
        /// </summary>
        public List<string> GetFileInfoList(string filePath)
        {
            try
            {
                // A missing folder throws, and the catch then returns an empty list instead of
                // failing the caller.
                string[] strs = Directory.GetFiles(filePath, "*.*", SearchOption.AllDirectories);

                List<string> pathList = new List<string>();
                foreach (string item in strs)
                {
                    pathList.Add(item.Replace(filePath, "").TrimStart('/').TrimStart('\\'));
                }

                return pathList;
            }
            catch (Exception ex)
            {
                Log1.Error("获取文件夹列表信息出错", ex.Message);
                return new List<string>();
            }
        }

        private string GetHasNewVersionUrl()
        {
            try
            {
                // Reads the main program's config, not this service's own.
                Configuration sysConfig = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeacherAssistant.exe"));
                string HtDomain = "";
                // When IsSmartCampus is "open", the domain comes from AppUrlTeacherSmartCampus,
                // and each non-empty TY_ value is copied into SmartCampusAPIHelper's static
                // settings. Otherwise HTDomain is used.
                if (sysConfig.AppSettings.Settings["IsSmartCampus"] != null && sysConfig.AppSettings.Settings["IsSmartCampus"].Value == "open")//智慧校园，使用oss文件服务
                {
                    HtDomain = sysConfig.AppSettings.Settings["AppUrlTeacherSmartCampus"].Value;
                    string stage = sysConfig.AppSettings.Settings["TY_Stage"].Value;
                    if (!string.IsNullOrEmpty(stage))
                    {
                        SmartCampusAPIHelper.CallStage = stage;
                    }
                    string key = sysConfig.AppSettings.Settings["TY_AppKey"].Value;
                    if (!string.IsNullOrEmpty(key))
                    {
                        SmartCampusAPIHelper.AppKey = key;
                    }
                    string secret = sysConfig.AppSettings.Settings["TY_AppSecret"].Value;
                    if (!string.IsNullOrEmpty(secret))
                    {
                        SmartCampusAPIHelper.AppSecret = secret;
                    }
                    SmartCampusAPIHelper.IsSmartCampus = true;
                }
                else
                {
                    // A missing key makes .Value throw; the catch returns an empty string, and
                    // Start then stops.
                    HtDomain = sysConfig.AppSettings.Settings["HTDomain"].Value;
                    SmartCampusAPIHelper.IsSmartCampus = false;
                }

                string url = sysConfig.AppSettings.Settings["GetCheckNewSilentUrl_2"].Value;
                // The domain and the path are joined by plain concatenation, so any separator
                // between them must already be in the settings.
                return HtDomain + url;
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "获取新版本号出错。");
                return string.Empty;
            }
        }

        private string GetSlientUpdateTag()
        {
            try
            {
                Configuration sysConfig = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeacherAssistant.exe"));
                // A missing key or an unreadable config yields an empty string, which Start treats
                // as disabled.
                return sysConfig.AppSettings.Settings["SlientUpdateTag"].Value;
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "获取升级标识信息出错。");
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取当前版本号，先读取教学助手配置文件中的版本号，再读取更新后生成的最新版本号文件，返回两者中较新的版本号
        /// </summary>
        /// <returns></returns>
        private string GetVersionNow()
        {
            try
            {
                // Example: config "2.4.0" and file "2.3.9" tie on the first part and differ on the
                // second, 4 > 3, so "2.4.0" is returned. Fewer than three parts or a non-numeric
                // part throws, and the method returns null.
                string versionNow = string.Empty;
                string versionPath = Path.Combine(Path.Combine(new string[] { AppDomain.CurrentDomain.BaseDirectory, "silentUpdate" }), "versionNow.text");
                if (!Directory.Exists(Path.GetDirectoryName(versionPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(versionPath));
                }
                var sysConfig = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeacherAssistant.exe"));
                versionNow = sysConfig.AppSettings.Settings["Version"].Value;
                // The first run seeds versionNow.text with the config version.
                if (!File.Exists(versionPath))
                {
                    using (StreamWriter w = new StreamWriter(versionPath, false))
                    {
                        w.WriteLine(versionNow);
                        return versionNow;
                    }
                }
                else
                {
                    string[] versionArray = File.ReadAllLines(versionPath);

                    if (versionArray.Length > 0)
                    {
                        string compareVersion = versionArray[versionArray.Length - 1];
                        if (compareVersion.StartsWith(versionNow))
                            return compareVersion;
                        var quanevel = versionNow.Split('.');
                        var tyzs = compareVersion.Split('.');
                        var tyInt = Convert.ToInt32(quanevel[0]);
                        var tyzsInt = Convert.ToInt32(tyzs[0]);
                        if (tyInt > tyzsInt)
                        {
                            return versionNow;
                        }
                        else if (tyInt < tyzsInt)
                        {
                            return compareVersion;
                        }
                        var tyxtxtwo = Convert.ToInt32(quanevel[1]);
                        var tyxttwo = Convert.ToInt32(tyzs[1]);
                        if (tyxtxtwo > tyxttwo)
                        {
                            return versionNow;
                        }
                        else if (tyxtxtwo < tyxttwo)
                        {
                            return compareVersion;
                        }
                        var tyxtxttree = Convert.ToInt32(quanevel[2]);
                        var tyxttree = Convert.ToInt32(tyzs[2]);
                        // When all three parts are equal, the file's version is returned.
                        return tyxtxttree > tyxttree ? versionNow : compareVersion;
                    }
                    else
                    {
                        return versionNow;
                    }
                }
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "获取当前版本号出现异常。");
                return null;
            }
        }

        /// <summary>
        /// 判断教学助手是否正在运行
        /// </summary>
        /// <returns></returns>
        bool CheckProgramRuns()
        {
            // Counts any process with this name on the local machine, in any session.
            Process[] processes = Process.GetProcessesByName("TeacherAssistant");
            return processes.Count() != 0;
        }

        /// <summary>
        /// 判断覆盖程序是否正在运行
        /// </summary>
        /// <returns></returns>
        bool CheckUpdaterRuns()
        {
            Process[] processes = Process.GetProcessesByName("Updater");
            return processes.Count() != 0;
        }

        /// <summary>
        /// 获取静默升级检测间隔时间
        /// </summary>
        /// <returns></returns>
        int GetSlientUpdateTime()
        {
            try
            {
                Configuration sysConfig = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeacherAssistant.exe"));
                // Minutes from settings are converted to milliseconds. The same 3309 ms is added
                // on every host.
                int time = Convert.ToInt32(sysConfig.AppSettings.Settings["SlientUpdateTime"].Value) * 60 * 1000;
                return time + 3309;//随机添加个错开多班级的请求
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "获取升级标识信息出错。");
                // Fallback when the setting is missing or not a number: 30 minutes plus 1 ms.
                return 30 * 60 * 1000 + 1;
            }
        }

        /// <summary>
        /// 获取静默升级覆盖检测间隔时间
        /// </summary>
        /// <returns></returns>
        int GetSlientCopyTime()
        {
            try
            {
                Configuration sysConfig = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeacherAssistant.exe"));
                // Example: SlientUpdateCopyTime = 5 gives 5 * 60 * 1000 + 11 = 300,011 ms.
                int time = Convert.ToInt32(sysConfig.AppSettings.Settings["SlientUpdateCopyTime"].Value) * 60 * 1000;
                return time + 11;//添加11毫秒，让程序启动时让服务程序执行其他操作
            }
            catch (Exception ex)
            {
                Log1.Error(ex, "获取升级标识信息出错。");
                // Fallback when the setting is missing or not a number: one minute.
                return 60 * 1000;
            }
        }
    }
}
