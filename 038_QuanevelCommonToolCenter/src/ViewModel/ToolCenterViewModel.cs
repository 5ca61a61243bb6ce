/*
 * Drives a tool-center window. It builds a static list of tool view models, first from stored
 * local tool data and then from the server, and keeps only tools whose code appears in the
 * caller's authorised module list. Window commands open a tool through a factory, or start, pause
 * and cancel a download task held by the shared transport manager. When a download completes, the
 * handler unzips the archive, copies the files to the configured folder, records the tool as
 * downloaded and may launch its setup. Tool icons are cached on disk and swapped into IconPath.
 * ToolList must already exist before the parameterised constructor runs, because the constructor
 * iterates it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Model;
using Quanevel.Common.NetTask;
using Quanevel.Common.ToolCenter.Models;
using Quanevel.Common.ToolCenter.Services;
using Quanevel.Common.ToolCenter.Tools;
using Quanevel.Common.ToolCenter.View;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using Downloader = Quanevel.Common.NetTask.Downloader;

namespace Quanevel.Common.ToolCenter.ViewModel
{
    /// <summary>
    /// View model behind the tool-center window. The tool list, the downloaded list, the online
    /// flag and the icon download set are static, so every instance reads and writes the same ones.
    /// </summary>
    public class ToolCenterViewModel : ViewModelBase
    {
        /// <summary>
        /// Download root. Each tool gets a subfolder named by ToolInfo.Name, and its archive is
        /// stored there under ToolInfo.OriginName.
        /// </summary>
        public static readonly string ToolPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToolCenter");
        public static readonly string ConfigFileName = "ToolConfig.xml";
        /// <summary>
        /// Tools whose code is listed here are never reported as needing a download by
        /// CheckToolNeedDownload.
        /// </summary>
        public static readonly string[] BuildInToolCodes = { ToolCode.TRecorder, ToolCode.VideoEditer};//内置工具Code
        /// <summary>
        /// Icons are cached in the "ToolMain" subfolder of this path, under the file name taken
        /// from the icon URL.
        /// </summary>
        public static readonly string ImageCachePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ToolCenter", "ImageCache");
        public ShellWindow toolCenterWindow;
        private IUser loginUser;
        /// <summary>
        /// Backs the can-execute of OpenToolCommand. OpenTool sets it on entry and clears it on
        /// each return path and after its catch.
        /// </summary>
        public bool isToolOpening = false; //正在打开工具

        /// <summary>
        /// Icon URLs currently being fetched. It is shared across instances so the same URL is not
        /// fetched twice at once, and entries are removed in a finally block when a fetch ends.
        /// </summary>
        private static List<String> downloadList = new List<string>();

        /// <summary>
        /// Passed unchanged to every tool's Show call.
        /// </summary>
        private string messageContent;
        /// <summary>
        /// Used only by the class-membership check for the MireRaApp tool in OpenTool, together
        /// with workspaceurl, which is handed to the tip dialog.
        /// </summary>
        private bool ishasclass = true;
        private string workspaceurl = "";

        /// <summary>
        /// Rebuilt by GetLocalToolList and then cleared and rebuilt again when the server list
        /// arrives. The download event handlers and UpdateToolInfoList look tools up here by
        /// ToolInfo.Id.
        /// </summary>
        public static ObservableCollection<ToolViewModel> ToolList { get; set; }

        /// <summary>
        /// Loaded in InitToolList, appended to in DownloadCompleted and saved back.
        /// CheckToolNeedDownload matches entries here by Id or by Code.
        /// </summary>
        public static List<ToolInfo> DownloadedToolList { get; set; }

        public DelegateCommand<object> OpenToolCommand { get; set; }

        public DelegateCommand<object> DownloadToolCommand { get; set; }

        public DelegateCommand<object> StartCommand { get; set; }

        public DelegateCommand<object> PauseCommand { get; set; }

        public DelegateCommand<object> CancelCommand { get; set; }

        public DelegateCommand<object> DetailCommand { get; set; }

        public DelegateCommand<object> ShowDetailImageCommand { get; set; }

        private bool isShowDetail = false;

        /// <summary>
        /// True while a tool's detail view is shown. The Closing handler uses it to turn a close
        /// into a return to the list.
        /// </summary>
        public bool IsShowDetail
        {
            get
            {
                
                return isShowDetail;
            }

            set
            {
                isShowDetail = value;
                this.RaisePropertyChanged(r => IsShowDetail);
            }
        }

        /// <summary>
        /// Checked by DownloadTool and Detail, which show the offline notice instead of acting when
        /// it is false. Nothing in this class sets it.
        /// </summary>
        public static bool IsOnline = true;

        private string windowTitle = "我的工具";

        public string WindowTitle
        {
            get
            {
                return windowTitle;
            }

            set
            {
                windowTitle = value;
                this.RaisePropertyChanged(r => WindowTitle);
            }
        }

        private ToolViewModel currentTool;

        /// <summary>
        /// Set by GetServerToolInfo just before the detail view is shown. The Closing handler reads
        /// it when leaving the detail view.
        /// </summary>
        public ToolViewModel CurrentTool
        {
            get { return currentTool; }
            set
            {
                currentTool = value;
                this.RaisePropertyChanged(r => CurrentTool);
            }
        }

        public ToolCenterViewModel()
        {
        }

        /// <summary>
        /// Wires the commands, optionally starts the given tool's download, hooks the window's
        /// Closing event, then swaps in cached icons for every listed tool. No icons are fetched
        /// here, because isDownload is left false.
        /// </summary>
        public ToolCenterViewModel(ShellWindow toolCenterWindow, IUser user,string messageContent,ToolViewModel toolInfo=null,bool isclass=true,string workspace="")
        {
            this.toolCenterWindow = toolCenterWindow;
            this.messageContent = messageContent;
            this.loginUser = user;
            this.ishasclass = isclass;
            this.workspaceurl = workspace;

            // Opening is refused while another open is in progress.
            OpenToolCommand = new DelegateCommand<object>(OpenTool, p => !isToolOpening);
            DownloadToolCommand = new DelegateCommand<object>(DownloadTool);
            StartCommand = new DelegateCommand<object>(Start);
            PauseCommand = new DelegateCommand<object>(Pause);
            CancelCommand = new DelegateCommand<object>(Cancel);
            DetailCommand = new DelegateCommand<object>(Detail);
            ShowDetailImageCommand = new DelegateCommand<object>(ShowDetailImage);

            //如果指定了特定工具：直接下载并打开
            if (toolInfo != null)
            {
                // If the tool is already available, DownloadTool only refreshes its row. Otherwise
                // it starts the download.
                DownloadTool(toolInfo);
            }

            toolCenterWindow.Closing += toolCenterWindow_Closing;

            foreach (var viewModel in ToolList)
            {
                DealDownLoadImamge(viewModel);
            }
        }

        /// <summary>
        /// 初始化工具列表
        /// </summary>
        public void InitToolList(IUser user, List<AuthorisedModel> authModuleList)
        {
            // The task only marshals the work back to the UI dispatcher with Invoke, so the list
            // building itself runs on the UI thread. The task just defers it past this call.
            var task = new Task(() =>
            {
            //在UI线程处理
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                // Loaded first because CheckToolNeedDownload, called while both lists are built,
                // reads DownloadedToolList.
                DownloadedToolList = ToolManager.Instance.GetDownloadedToolList();//下载的工具
                // The local list gives immediate content. The server call below returns later and
                // replaces it.
                GetLocalToolList(authModuleList);
                GetServerToolList(user, authModuleList);
            }));
            });

            task.Start();
        }

        #region lstTool 双击事件 和 按钮打开工具功能

        private void OpenTool(object obj)
        {
            if (obj == null) return;
            isToolOpening = true;
            var info = obj as ToolViewModel;
            try
            {
                // Recomputed at click time rather than trusting the stored flag, so an install or
                // download since the list was built is taken into account.
                info.IsNeedDownload = CheckToolNeedDownload(info);
                if (info.IsNeedDownload)
                {
                    // A tool that still needs downloading is not opened. Its row is only
                    // re-inserted so its bindings refresh.
                    UpdateToolInfoList(info);
                    isToolOpening = false;
                    return;
                }

                // The implementation is chosen by ToolInfo.Type. A null result is logged and the
                // open is abandoned.
                var tool = ToolFactory.GetTool(info.ToolInfo.Type);
                if (tool == null)
                {
                    Log.Error("生成工具时出现异常.");
                    isToolOpening = false;
                    return;
                }
                // This tool additionally requires a school on the logged-in user and class
                // membership, checked in that order. Each failure shows a tip dialog pointing to
                // the workspace URL.
                if (info.ToolInfo.Code == ToolCode.MireRaApp)
                {
                    if (String.IsNullOrEmpty(this.loginUser.SchoolId))
                    {
                        var toolTipView = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！",this.workspaceurl);
                        toolTipView.ShowDialog();
                        isToolOpening = false;
                        return;
                    }
                    else if(!this.ishasclass)
                    {
                        var toolTipView = new NoClassTipView("您目前还没有班级，快去个人空间绑定吧！", this.workspaceurl);
                        toolTipView.ShowDialog();
                        isToolOpening = false;
                        return;
                    }
                }
                // The shell window and message content are passed so the tool can use them.
                tool.Show(info.ToolInfo, info.ToolConfig, this.toolCenterWindow,this.messageContent);
            }
            catch (Exception ex)
            {
                Log.Error("打开工具失败", ex);
            }
            isToolOpening = false;
        }

        #endregion

        #region TileStackPanel 下载按钮 和 开始功能

        /// <summary>
        /// 下载工具
        /// </summary>
        /// <param name="obj"></param>
        private void DownloadTool(object obj)
        {
            if (obj == null) return;
            ToolViewModel info = obj as ToolViewModel;
            try
            {
                // A tool that no longer needs downloading just has its row refreshed, and no task
                // is created.
                info.IsNeedDownload = CheckToolNeedDownload(info);
                if (!info.IsNeedDownload)
                {
                    UpdateToolInfoList(info);
                    return;
                }
                // The offline check comes before any file or task work, so nothing on disk changes
                // while offline.
                if (!ToolCenterViewModel.IsOnline)
                {
                    ToolCenterViewModel.ShowUnOnlineSb();
                    return;
                }
                // Progress is reset and the status switched before the row is re-inserted, so the
                // refreshed row shows the download state from zero.
                info.ProgressValue = 0d;
                info.OperateStatus = "Download";
                //调整显示
                UpdateToolInfoList(info);
                //清空目标目录
                ClearDownloadDirectory(info);
                DownloadFile(info);
            }
            catch (Exception ex)
            {
                Log.Error("下载工具失败", ex);
            }
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="obj"></param>
        private void Start(object obj)
        {
            if (obj == null) return;
            var info = obj as ToolViewModel;
            info.OperateStatus = "Download";
            // Picks the most recently created task with this tool's Id. Pause, Cancel and
            // DownloadFile use the same lookup.
            var taskInfo = TransportManager<Downloader, DownloadManager>.Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Id == info.ToolInfo.Id);
            taskInfo.Start();
        }

        /// <summary>
        /// 暂停下载
        /// </summary>
        /// <param name="obj"></param>
        private void Pause(object obj)
        {
            if (obj == null) return;
            var info = obj as ToolViewModel;
            // The status stays "Download" while paused. The row's State follows the task through
            // DownloadStateChanged.
            info.OperateStatus = "Download";
            var taskInfo = TransportManager<Downloader, DownloadManager>.Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Id == info.ToolInfo.Id);
            taskInfo.Pause();
        }

        /// <summary>
        /// 取消下载,删除下载版本
        /// </summary>
        /// <param name="obj"></param>
        private void Cancel(object obj)
        {
            if (obj == null) return;
            var info = obj as ToolViewModel;
            // The status returns to "Preview" and the row is refreshed before the task is stopped.
            info.OperateStatus = "Preview";
            //调整显示
            UpdateToolInfoList(info);
            //停止任务
            var taskInfo = TransportManager<Downloader, DownloadManager>.Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Id == info.ToolInfo.Id);
            taskInfo.Cancel();
            // Deleting the partial archive makes the next DownloadFile call find no file on disk,
            // so it creates a fresh task instead of resuming the cancelled one.
            var destFilePath = Path.Combine(ToolPath, info.ToolInfo.Name, info.ToolInfo.OriginName);
            if (File.Exists(destFilePath)) File.Delete(destFilePath);
        }

        /// <summary>
        /// 查看工具详细
        /// </summary>
        /// <param name="obj"></param>
        private void Detail(object obj)
        {
            if (obj == null) return;
            // The detail view needs server data, so offline it only shows the notice.
            if (!IsOnline)
            {
                ShowUnOnlineSb();
                return;
            }
            var info = obj as ToolViewModel;
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                // GetServerToolInfo is itself asynchronous. The detail view appears only when its
                // callback succeeds.
                GetServerToolInfo(info);
            }));
        }

        /// <summary>
        /// 窗体关闭事件（返回按钮）
        /// </summary>
        void toolCenterWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // While the detail view is shown, closing is cancelled and the window goes back to
                // the list. The current tool's image list is emptied and the title is restored. In
                // any other state the close proceeds.
                if (IsShowDetail)//如果现在是工具详细则返回
                {
                    e.Cancel = true;
                    CurrentTool.ToolInfo.Imagelist = new List<ToolImageInfo>();
                    IsShowDetail = false;
                    WindowTitle = "我的工具";
                }
            }
            catch (Exception ex)
            {
                Log.Error("工具中心返回控制异常", ex);
            }
        }

        private void ShowDetailImage(object obj)
        {
            if (obj == null) return;
            var url = obj.ToString();
        }

        /// <summary>
        /// 清空下载目录
        /// </summary>
        private void ClearDownloadDirectory(ToolViewModel info)
        {
            // The folder is created if it is missing, so the file listing below never runs on a
            // missing directory.
            var sourceDirectory = Path.Combine(ToolPath, info.ToolInfo.Name);
            var filepath = Path.Combine(sourceDirectory, info.ToolInfo.OriginName);
            if (!Directory.Exists(sourceDirectory)){//创建目录
                Directory.CreateDirectory(sourceDirectory);
            }
            
            var fileList = Directory.GetFiles(sourceDirectory);
            foreach (var file in fileList)
            {
                //删除除当前下载文件的所有文件
                if (Path.GetFileName(file) != info.ToolInfo.OriginName) File.Delete(file);
            }
        }

        /// <summary>
        /// 获取本地工具集合
        /// </summary>
        private void GetLocalToolList(List<AuthorisedModel> authModuleList)
        {
            try
            {
                // ToolList is created lazily. If the local source returns null, the method returns
                // before Clear, so any earlier list content stays.
                if (ToolList == null) ToolList = new ObservableCollection<ToolViewModel>();
                var localToolList = ToolManager.Instance.GetLocalToolList();
                if (localToolList == null) return;
                ToolList.Clear();
                foreach (var item in localToolList)
                {
                    //过滤
                    if (authModuleList != null)
                    {
                        if (!authModuleList.Exists(p => p.ModelCode == item.Code)) continue;
                    }
                    var viewModel = new ToolViewModel
                    {
                        ToolInfo = item,
                        BottonContent = item.Type == ("3") ? "扫码下载" : "打开软件",
                        OperateStatus = "Preview",
                        State = TaskState.Completed,
                        ToolConfig = GetToolConfig(item)
                    };
                    viewModel.IsNeedDownload = CheckToolNeedDownload(viewModel);
                    // Only icons that are already cached are swapped in here. Missing ones are
                    // fetched by the server pass.
                    DealDownLoadImamge(viewModel);
                    ToolList.Add(viewModel);
                }
            }
            catch (Exception ex)
            {
                Log.Error("取本地工具数据出现异常", ex);
            }
        }

        /// <summary>
        /// 获取服务器工具集合（异步）
        /// </summary>
        /// <param name="authModuleList"></param>
        private void GetServerToolList(IUser user, List<AuthorisedModel> authModuleList = null)
        {
            // The server call runs through AsyncHelper, and the second delegate handles its
            // result. On a null result or an error, the local list built earlier is left
            // unchanged.
            AsyncHelper.DoAsync(() =>
            {
                return ToolManager.Instance.GetServerToolList(user);
            }, e =>
            {
                try
                {
                    if (e.Result == null || e.Error != null)
                    {
                        Log.Error("取工具集合数据异常");
                        return;
                    }
                    var serverToolList = e.Result;
                    // The whole list is cleared and rebuilt with the same filter and view-model
                    // defaults as the local pass.
                    ToolList.Clear();
                    foreach (var item in serverToolList)
                    {
                        //过滤
                        if (authModuleList != null)
                        {
                            if (!authModuleList.Exists(p => p.ModelCode == item.Code)) continue;
                        }
                        var viewModel = new ToolViewModel
                        {
                            ToolInfo = item,
                            BottonContent = item.Type == ("3") ? "扫码下载" : "打开软件",
                            OperateStatus = "Preview",
                            State = TaskState.Completed,
                            ToolConfig = GetToolConfig(item)
                        };
                        viewModel.IsNeedDownload = CheckToolNeedDownload(viewModel);
                        // Passing true lets missing icons be downloaded into the cache.
                        DealDownLoadImamge(viewModel, true);
                        ToolList.Add(viewModel);
                    }
                    //更新本地存储
                    if (!ToolManager.Instance.SaveServerToolsToLocal(serverToolList))
                    {
                        Log.Error("保存工具信息到地址出错");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("取服务器工具数据出现异常", ex);
                }
            });
        }

        /// <summary>
        /// 获取服务器工具详细（异步）
        /// </summary>
        /// <param name="selectedToolInfo"></param>
        private void GetServerToolInfo(ToolViewModel selectedToolInfo)
        {
            AsyncHelper.DoAsync(() =>
            {
                // Fetches the full record for one tool by Id. The callback below replaces the view
                // model's data with it.
                return ToolManager.Instance.GetServerToolInfo(selectedToolInfo.ToolInfo.Id);
            }, e =>
            {
                try
                {
                    if (e.Result == null || e.Error != null)
                    {
                        Log.Error("取工具详细数据异常");
                        return;
                    }
                    var data = e.Result;
                    // Converts bytes to megabytes with two decimals. For example, 1000000 /
                    // 1048576 = 0.9536... gives "0.95", and 1572864 gives "1.5".
                    selectedToolInfo.FileSize = Math.Round(decimal.Parse(data.FileSize.ToString()) / 1048576, 2).ToString();
                    selectedToolInfo.SelectIndex = 0;
                    // The server record replaces ToolInfo. The config and the need-download flag
                    // are then recomputed from it, because both depend on ToolInfo.
                    selectedToolInfo.ToolInfo = data;
                    selectedToolInfo.ToolConfig = GetToolConfig(data);
                    selectedToolInfo.IsNeedDownload = CheckToolNeedDownload(selectedToolInfo);
                    DealDownLoadImamge(selectedToolInfo);
                    // CurrentTool is set before IsShowDetail, so the detail view binds to the new
                    // tool when it appears.
                    CurrentTool = selectedToolInfo;

                    WindowTitle = "工具详情";
                    IsShowDetail = true;
                }
                catch (Exception ex)
                {
                    Log.Error("取服务器工具数据出现异常", ex);
                }
            });
        }

        /// <summary>
        /// 检测是否需要下载
        /// </summary>
        /// <param name="toolViewModel"></param>
        /// <returns></returns>
        public static bool CheckToolNeedDownload(ToolViewModel toolViewModel)
        {
            //非基础工具
            var info = toolViewModel.ToolInfo;
            if (!BuildInToolCodes.Contains(info.Code) && info.Type == "2")
            {
                //检测是否已安装
                if (ExeTool.CheckIsSetuped(toolViewModel.ToolConfig, toolViewModel.ToolInfo))
                {
                    return false;
                }
                //检测是否已下载
                var result = DownloadedToolList.Find(p => p.Id == info.Id || p.Code == info.Code);
                return result == null;
            }
            return false;
        }

        #endregion

        #region 外围方法

        /// <summary>
        /// 下载并替换图片
        /// </summary>
        /// <param name="toolViewModel"></param>
        /// <param name="isDownload"></param>
        private void DealDownLoadImamge(ToolViewModel toolViewModel, bool isDownload = false)
        {
            // The cache path is built from the icon URL's file name. Once it exists, IconPath is
            // replaced with the local path. A later call still finds the same file name, so the
            // swap repeats harmlessly.
            try
            {
                var fileDir = Path.Combine(ToolCenterViewModel.ImageCachePath, "ToolMain");//保存目录
                var url = toolViewModel.ToolInfo.IconPath;
                var filename = Path.Combine(fileDir, Path.GetFileName(url));//目标文件
                //如果存在
                if (File.Exists(filename))
                {
                    toolViewModel.ToolInfo.IconPath = filename;
                    return;
                }
                // Without isDownload only the cache lookup happens.
                if (!isDownload) return;
                // When the URL has no file name, for example it ends in "/", GetFileName returns
                // "" and the target collapses to the cache folder itself. That case is logged and
                // skipped here.
                if (Directory.Exists(filename))
                {
                    Log.Error("下载工具列表图片失败,无法正确的获取文件,无效下载路径为:" + url);
                    return;
                }
                // A URL already being fetched is skipped, so concurrent list passes start at most
                // one fetch per URL.
                if (downloadList.Contains(url)) return;//正在下载则返回
                downloadList.Add(url);
                AsyncHelper.DoAsync(() =>
                {
                    // The file is written to a GUID-named temporary file and then moved to the
                    // cached name. A partial file therefore never sits at the name that the
                    // existence check above trusts.
                    var sourceFile = Path.Combine(fileDir, Guid.NewGuid().ToString());
                    try
                    {
                        // On success the file is only placed in the cache. IconPath is not updated
                        // in this call, and a later call picks up the cached file.
                        var result = DownloadFile(sourceFile, url);
                        if (result)//下载成功
                        {
                            if (File.Exists(filename))//目标文件存在则删除
                            {
                                File.Delete(filename);
                            }
                            //重命名为目标文件
                            File.Move(sourceFile, filename);
                        }
                        else
                        {
                            Log.Error("下载工具列表图片失败：" + url);
                            // On failure the temporary file is removed, because the downloader may
                            // leave a partial file behind.
                            if (File.Exists(sourceFile)) File.Delete(sourceFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("下载图片处理时出现异常", ex);
                    }
                    finally
                    {
                        downloadList.Remove(url);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error("下载工具列表图片出现异常", ex);
            }
        }


        /// <summary>
        /// 直接下载
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        private Boolean DownloadFile(string fileName, string url)
        {
            var success = false;

            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream responseStream = null, stream = null;
            // Any earlier file at the path is deleted and the folder is created before the request
            // is made.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            var fileDir = Path.GetDirectoryName(fileName);
            //确保目录存在
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }
            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);
                // The request timeout is 5000 milliseconds.
                request.Timeout = 5000;
                response = (HttpWebResponse)request.GetResponse();
                responseStream = response.GetResponseStream();
                stream = new FileStream(fileName, FileMode.Create);
                byte[] bArr = new byte[1024];
                // Copies the response in 1024-byte chunks until Read returns 0, which marks the
                // end of the stream.
                int size = responseStream.Read(bArr, 0, bArr.Length);
                while (size > 0)
                {
                    stream.Write(bArr, 0, size);
                    size = responseStream.Read(bArr, 0, bArr.Length);
                }
                success = true;
            }

            catch
            {
                success = false;
            }
            finally
            {
                // The response, the request and both streams are closed whether or not the copy
                // succeeded.
                if (response != null) response.Close();
                if (request != null) request.Abort();
                if (stream != null) stream.Close();
                if (responseStream != null) responseStream.Close();
            }

            return success;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="info"></param>
        public void DownloadFile(ToolViewModel info)
        {
            //取下载任务
            var downId = info.ToolInfo.Id;
            var sourceFilePath = info.ToolInfo.FilePath;
            var toolName = info.ToolInfo.Name;
            var destFilePath = Path.Combine(ToolPath, info.ToolInfo.Name, info.ToolInfo.OriginName);
            var isFileExist = File.Exists(destFilePath);
            var toolFile = TransportManager<Downloader, DownloadManager>.Instance.TaskList.OrderByDescending(r => r.CreatedDateTime).FirstOrDefault(r => r.Id == downId);
            // A new task is created when no task exists, when the latest one has completed, or
            // when the archive is not on disk. For example, after Cancel deletes the archive,
            // isFileExist is false and a fresh task replaces the cancelled one. Otherwise the
            // latest unfinished task is resumed.
            if (toolFile == null || toolFile.State == TaskState.Completed || !isFileExist)
            {
                //创建任务
                var downInfo = new DownloadInfo().Create(sourceFilePath, toolName, destFilePath, downId, loginUser.UserId);
                downInfo.IsShowMyRecord = true;//下载的文件显示到我的资料
                toolFile = downInfo.CreateTask() as Downloader;
                toolFile.FileSize = info.ToolInfo.FileSize;
                toolFile.IsShowMyRecord = downInfo.IsShowMyRecord;
                TransportManager<Downloader, DownloadManager>.Instance.Add(toolFile, false);
            }
            //绑定事件
            toolFile.Completed += DownloadCompleted;
            toolFile.ProgressChanged += DownloadProgressChanged;
            toolFile.StateChanged += DownloadStateChanged;
            //同步进度条
            info.ProgressValue = toolFile.Progress;
            info.State = TaskState.Running;
            toolFile.Start();
        }

        /// <summary>
        /// Finds the list entry by the task's DownloadInfo.Id and mirrors the task state onto it.
        /// </summary>
        private void DownloadStateChanged(INetTask obj, TaskState state)
        {
            var taskInfo = obj.TaskInfo as DownloadInfo;
            var toolModel = ToolList.FirstOrDefault(p => p.ToolInfo.Id == taskInfo.Id);
            toolModel.State = state;
        }

        /// <summary>
        /// Mirrors task progress onto the matching list entry, found the same way as in
        /// DownloadStateChanged.
        /// </summary>
        private void DownloadProgressChanged(INetTask obj, double value)
        {
            var taskInfo = obj.TaskInfo as DownloadInfo;
            var toolModel = ToolList.FirstOrDefault(p => p.ToolInfo.Id == taskInfo.Id);
            toolModel.ProgressValue = value;
        }

        /// <summary>
        /// Runs unzip, archive removal, file copy, downloaded-list save and row refresh in that
        /// order. Each failure logs and stops, leaving IsNeedDownload unchanged.
        /// </summary>
        private void DownloadCompleted(INetTask obj)
        {
            try
            {
                //取工具信息
                var taskInfo = obj.TaskInfo as DownloadInfo;
                var toolModel = ToolList.FirstOrDefault(p => p.ToolInfo.Id == taskInfo.Id);
                //解压文件
                var result = UnZipTool(toolModel.ToolInfo);
                if (!result)
                {
                    Log.Error("解压下载信息出错");
                    return;
                }
                //清除压缩包
                var originFile = Path.Combine(ToolPath, toolModel.ToolInfo.Name, toolModel.ToolInfo.OriginName);
                // The archive is deleted after unzipping and before the copy, so CopyFile does not
                // copy the archive into the target folder.
                if (File.Exists(originFile)) File.Delete(originFile);
                //转移文件
                result = CopyFile(toolModel.ToolInfo, toolModel.ToolConfig);
                if (!result)
                {
                    Log.Error("转移文件出错");
                    return;
                }
                //写入已下载信息列表
                DownloadedToolList.Add(toolModel.ToolInfo);
                result = ToolManager.Instance.SaveDownloadTools(DownloadedToolList);
                if (!result)
                {
                    Log.Error("保存下载信息出错");
                    return;
                }
                //调整显示
                toolModel.IsNeedDownload = false;
                toolModel.OperateStatus = "Preview";
                UpdateToolInfoList(toolModel);

                //打印日志信息
                Log.Info(string.Format("{0}工具下载完成", toolModel.ToolInfo.Name));
                //如果是需要安装的工具，立刻启动安装程序
                if ("1" == toolModel.ToolConfig.IsNeedSetup)
                {
                    ExeTool tool = new ExeTool();
                    tool.Show(toolModel.ToolInfo, toolModel.ToolConfig, this.toolCenterWindow,this.messageContent);
                    Log.Info(string.Format("{0}工具准备安装", toolModel.ToolInfo.Name));
                }
            }
            catch (Exception ex)
            {
                Log.Error("下载完成回调处理异常", ex);
            }
        }

        private bool UnZipTool(ToolInfo info)
        {
            try
            {
                var destFileName = Path.Combine(ToolPath, info.Name, info.OriginName);
                var distFilePath = Path.Combine(ToolPath, info.Name);
                // Extracts the archive into the tool's own folder, beside the archive.
                return Ziplib.UnZip(destFileName, distFilePath);
            }
            catch (Exception ex)
            {
                Log.Error("解压失败，", ex);
                return false;
            }
        }


        /// <summary>
        /// Copies the extracted files to the application base folder, or to the config's FilePath
        /// under it. If that target equals the download folder, nothing is copied. Only top-level
        /// files are copied, existing ones are overwritten, and the ToolConfig.xml file is skipped.
        /// Returns false on any exception.
        /// </summary>
        private bool CopyFile(ToolInfo toolInfo, ToolConfig toolConfig)
        {
            try
            {
                var sourceDirectory = Path.Combine(ToolPath, toolInfo.Name);//下载目录
                //工具最终位置
                var targetDirectory = !String.IsNullOrEmpty(toolConfig.FilePath) 
                    ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, toolConfig.FilePath) 
                    : AppDomain.CurrentDomain.BaseDirectory;
                if (sourceDirectory == targetDirectory) return true;
                if (!Directory.Exists(targetDirectory))//确保有该目录
                {
                    Directory.CreateDirectory(targetDirectory);
                }
                var fileNames = Directory.GetFiles(sourceDirectory);
                foreach (var item in fileNames)
                {
                    var fileName = Path.GetFileName(item);
                    if (fileName == ConfigFileName) continue;//配置文件不处理
                    var destFileName = Path.Combine(targetDirectory, fileName);
                    File.Copy(item, destFileName, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("转移文件失败", ex);
                return false;
            }
        }

        private void UpdateToolInfoList(ToolViewModel viewModel)
        {
            // The list's own instance is found by ToolInfo.Id, so a different view-model object
            // with the same Id refreshes the listed one.
            var temp = ToolList.FirstOrDefault(p => p.ToolInfo.Id == viewModel.ToolInfo.Id);
            int index = ToolList.IndexOf(temp);
            // Removing and re-inserting the same item at the same index makes the
            // ObservableCollection raise change notifications, so the row's template re-renders.
            ToolList.Remove(temp);
            ToolList.Insert(index, temp);
        }

        private ToolConfig GetToolConfig(ToolInfo toolInfo)
        {
            ToolConfig config;
            try
            {
                // An empty config string gives default settings. JSON that fails to deserialize
                // also gives defaults, and the error is logged.
                config = string.IsNullOrEmpty(toolInfo.ToolConfig) ? new ToolConfig() : JsonHelper.DeSerialize<ToolConfig>(toolInfo.ToolConfig);
            }
            catch (Exception ex)
            {
                config = new ToolConfig();
                Log.Error("读取工具配置参数失败", ex);
            }
            return config;
        }

        /// <summary>
        /// 显示提示信息
        /// </summary>
        public static void ShowUnOnlineSb()
        {
            // Sets an application resource flag to false so resource-bound UI can show the offline
            // state. Nothing in this class sets it back.
            Application.Current.Resources["IsOnlineSb"] = false;
        }

        #endregion

    }
}
