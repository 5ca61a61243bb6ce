/*
 * Runs the download-or-open flow for one demo courseware item. A command either opens the local
 * copy in the courseware editor plug-in or starts a download through TransportService. The
 * Localcourseware setter recomputes the start and complete status flags from the file on disk and,
 * when DemoMD5 is set, from the file's MD5 hash. ActionToDownloadDemo hooks progress, error and
 * completion handlers onto the returned INetTask. On completion the handler stores the downloaded
 * record and, for a quiet download, deletes the other files in the courseware folder.
 * CheckQuiteDownload starts such a quiet download only when the server timestamp is newer and
 * demostatus shows no download running.
 */
using System;
using System.Linq;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Models.Beike;
using System.Windows;
using Quanevel.Common.Controls;
using TeacherAssistant.Services;
using TeacherAssistant.Core;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using Quanevel.Common.Business;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.Events;
using Quanevel.Common.Data.Interface;
using System.IO;
using System.IO.Compression;
using TeacherAssistant.CoursewareEditor;
using System.Windows.Controls;
using TeacherAssistant.Controls;
using TeacherAssistant.Modules.Classroom;
namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// View model behind the demo courseware button; each bool property raises a change
    /// notification so the bound indicators can switch between the start, progress, complete and
    /// error states.
    /// </summary>
    public class DemoCourseModel : NotifyBase
    {
        #region 字段

        /// <summary>
        /// Set to IsDownloading when ActionToDownloadDemo starts and reset to Normal only by the
        /// completion handler; CheckQuiteDownload starts a quiet download only while this is
        /// Normal.
        /// </summary>
        public DemoDownloadStaus demostatus = DemoDownloadStaus.Normal;

        private Models.Beike.LocalCourseware _Localcourseware;
        private bool _IsHaveDemoCourse;
        private int _DemoProgressValue;
        private bool _IsShowDownloadStartStatus;
        private bool _IsShowDownloadCompleteStatus;
        private bool _IsNetErrorState;
        private bool _IsShowDemoCourseProcess;

        private string _DemoToolTip;

        /// <summary>
        /// Task returned by TransportService for the latest download started here; the completion
        /// handler detaches its handlers from whatever task this field holds at that moment.
        /// </summary>
        INetTask DownloadNetTask;

        #endregion

        #region 命令

        public DelegateCommand DemoCommand { get; private set; }

        public DelegateCommand NetCommand { get; private set; }
  

        #endregion

        /// <summary>
        /// The initial state shows only the start status; DemoCommand calls DemoEdit without
        /// forcing a download, while NetCommand first checks that the app is online.
        /// </summary>
        public DemoCourseModel()
        {
            DemoToolTip = "下载示例课件";
            IsHaveDemoCourse = false;
            IsShowDemoCourseProcess = false;
            IsShowDownloadCompleteStatus = false;
            IsShowDownloadStartStatus = true;
            DemoCommand = new DelegateCommand(() =>
            {
                DemoEdit();
            });
            NetCommand = new DelegateCommand(NetWork);
           

        }
        public string ID { get; set; }
        /// <summary>
        /// 是否为听课模式静默下载
        /// </summary>
        public bool IsQuiteDownload { get; set; }

        /// <summary>
        /// 是否正在下载 
        /// </summary>
        public bool IsDownloading { get; set; }

        /// <summary>
        /// 课件Md5
        /// </summary>
        public string DemoMD5 { get; set; }

        /// <summary>
        /// 父类(用来刷新)
        /// </summary>
        public MyCoursewareViewListModel Parent { get; set; }

        public TeachingChapter SelectedChapter { get; set; }

        public Courseware DemoCourseware { get; set; }

        /// <summary>
        /// 本地课件信息
        /// </summary>
        public LocalCourseware Localcourseware
        {
            get { return _Localcourseware; }
            // Does not raise a notification for Localcourseware itself; it only recomputes the
            // three status flags through IsDownloadDemoCourse, which may hash the whole file when
            // DemoMD5 is set. Both branches hide the progress indicator.
            set
            {
                _Localcourseware = value;
                //判断本地是否有示例课件
                if (IsDownloadDemoCourse())
                {
                    IsShowDownloadCompleteStatus = true;
                    IsShowDownloadStartStatus = false;
                    IsShowDemoCourseProcess = false;
                }
                else 
                {
                    IsShowDownloadStartStatus = true;
                    IsShowDownloadCompleteStatus = false;
                    IsShowDemoCourseProcess = false;
                }
            }
        }

        /// <summary>
        /// 本地是否有课件
        /// </summary>
        public bool IsHaveDemoCourse
        {
            get { return _IsHaveDemoCourse; }
            set
            {
                _IsHaveDemoCourse = value;
                RaisePropertyChanged("IsHaveDemoCourse");
            }
        }
        /// <summary>
        /// 下载进度
        /// </summary>
        public int DemoProgressValue
        {
            get { return _DemoProgressValue; }
            set
            {
                _DemoProgressValue = value;
                RaisePropertyChanged("DemoProgressValue");
            }
        }
        /// <summary>
        /// 显示开始下载状态
        /// </summary>
        public bool IsShowDownloadStartStatus
        {
            get { return _IsShowDownloadStartStatus; }
            set
            {
                _IsShowDownloadStartStatus = value;
                RaisePropertyChanged("IsShowDownloadStartStatus");
            }
        }
        /// <summary>
        /// 显示下载完成状态
        /// </summary>
        public bool IsShowDownloadCompleteStatus
        {
            get { return _IsShowDownloadCompleteStatus; }
            set
            {
                _IsShowDownloadCompleteStatus = value;
                RaisePropertyChanged("IsShowDownloadCompleteStatus");
            }
        }
        /// <summary>
        /// 显示下载出错
        /// </summary>
        public bool IsNetErrorState
        {
            get { return _IsNetErrorState; }
            set
            {
                _IsNetErrorState = value;
                RaisePropertyChanged("IsNetErrorState");
            }
        }
        /// <summary>
        /// 显示下载进度
        /// </summary>
        public bool IsShowDemoCourseProcess
        {
            get { return _IsShowDemoCourseProcess; }
            set
            {
                _IsShowDemoCourseProcess = value;
                RaisePropertyChanged("IsShowDemoCourseProcess");
            }
        }
        public string DemoToolTip
        {
            get
            {
                // The getter ignores the stored value and recomputes the text from file existence
                // alone, without the MD5 check. The setter only raises the notification so that
                // bindings re-read this getter.
                if (Localcourseware == null || Localcourseware.FilePath == null)
                {
                    _DemoToolTip = "下载示例课件";
                    return _DemoToolTip;
                }

                string courseDir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, Localcourseware.FilePath);
                if (!File.Exists(courseDir))
                {
                    _DemoToolTip = "下载示例课件";
                }
                else
                {
                    _DemoToolTip = "编辑示例课件";
                }
                return _DemoToolTip;
            }
            set
            {
                _DemoToolTip = value;
                RaisePropertyChanged("DemoToolTip");
            }
        }

        /// <summary>
        /// Going offline only shows the offline prompt; DemoEdit repeats its own online checks on
        /// the download path.
        /// </summary>
        public void NetWork()
        {
            if (App.IsOnline)
            {
                DemoEdit();
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }
 
        /// <summary>
        /// 打开示例课件(如果没有则自动下载)
        /// </summary>       
        public void DemoEdit(bool IsDownload = false)
        {
            // DemoCourseware is dereferenced here, so it must be set before either command runs.
            // Assigning through the property setter also refreshes the status flags from the local
            // record.
            Localcourseware = CoursewareManager.Instance.QueryLocalDemoCourseware(DemoCourseware.Id);
            if (Localcourseware != null)
            {
                Localcourseware = Localcourseware;
            }
            else
            {
                // Without a local record, there is nothing to open, so going offline ends the call
                // here. With a record, execution continues even offline, because the open path
                // needs no network.
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
            }
            //点击下载示例课件
            string saveFielName = string.Format(@"Users\{0}\Courseware\{1}\{2}.{3}"
                , App.User.UserId, DemoCourseware.Id, DemoCourseware.Title.Trim(), DemoCourseware.FileExt.ToLower());
            // Absolute target path under the app base directory:
            // Users\<UserId>\Courseware\<Id>\<trimmed Title>.<lowercased FileExt>. For example,
            // user 7, id abc, title " Demo " and ext PPTX give Users\7\Courseware\abc\Demo.pptx.
            string dir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, saveFielName);

            //判断是否已经下载已经下载存在是播放该示例课件
            //否则执行下载示例课件的动作
            //IsDownload不是从界面点下载跑过来的
            if (IsDownload || !IsDownloadDemoCourse())
            {
                // Reached when the caller forces a download (IsDownload true) or when
                // IsDownloadDemoCourse finds no valid local file; otherwise the else branch opens
                // the existing copy.
                if (App.IsOnline)
                {
                    if (DemoCourseware != null)
                    {
                        Log.Info("示例课件文件路径：" + dir + "开始下载");
                        ActionToDownloadDemo(dir, DemoCourseware);
                    }
                }
                else
                {
                    App.ShowUnOnlineSb();
                }

            }
            else
            {
                Log.Info("示例课件文件路径：" + dir + "打开课件");
                // Opening relies on Localcourseware set above, because OpenCouseWare passes its
                // FileFullPath to the editor.
                OpenCouseWare(DemoCourseware);
            }
        }


        //进度条改变
        private void DownloadNetTask_ProgressChangedDemo(INetTask Netask, Double progressNum)
        {
            // Dispatcher.Invoke runs the update synchronously on the UI thread so the bound
            // property changes there. Convert.ToInt32 rounds half to even, so 42.5 becomes 42 and
            // 43.5 becomes 44.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate()
            {
                DemoProgressValue = Convert.ToInt32(progressNum);
            }));
        }
        /// <summary>
        ///  显示下载示例课件过程
        /// </summary>
        /// <param name="flag"></param>
        private void IsShowExampleProcess(bool flag)
        {
            // Marshals the visibility change onto the UI thread in the same way as the progress
            // update.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate()
            {
                IsShowDemoCourseProcess = flag;
            }));
        }
        /// <summary>
        ///执行动作下载示例课件
        /// </summary>
        public void ActionToDownloadDemo(string saveFielName, Courseware couseware,bool IsQuiteDownload = false)
        {
            // Download URL: AppConfig.DownCoursewareUrl followed by the query fId=<ResId>,
            // userSessionId and platformCode, built from the courseware and the logged-in user.
            string netAddress = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}", AppConfig.DownCoursewareUrl, couseware.ResId
                 , App.User.USessionId, App.User.PlatformCode);
            // Marked as downloading before the task exists, so CheckQuiteDownload will not start a
            // second download while this one is being set up.
            demostatus = DemoDownloadStaus.IsDownloading;
            //1.1封装task信息
            CoursewareDownloadTaskInfo taskInfo = new CoursewareDownloadTaskInfo().Create(
                 netAddress,couseware.Title, saveFielName
                 , couseware, App.User, SelectedChapter,"1");
            //保存示例课件的Md5
            taskInfo.CourseMd5 = DemoMD5;
            //IsDemoCourseWare用来判断是否是示例课件
            taskInfo.IsDemoCourseWare = true;
            //1.2添加到下载列表并获取NetTask
            DownloadNetTask = TransportService.AddDemoCourseToDownload(taskInfo, null);
            // The bar starts from whatever progress the Downloader already reports, not from zero.
            Downloader dow = DownloadNetTask as Downloader;
            DemoProgressValue = Convert.ToInt32(dow.Progress);
            //绑定下载失败异常
            DownloadNetTask.NetError -= DownloadNetTask_NetError;
            // Removing each handler before adding it keeps a single subscription when
            // TransportService hands back the same task object on a repeated call.
            DownloadNetTask.NetError += DownloadNetTask_NetError;

            //下载完成后调用方法
            DownloadNetTask.Completed -= DownloadDemoNetTaskCompleted;
            DownloadNetTask.Completed += DownloadDemoNetTaskCompleted;
            //绑定进度
            DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChangedDemo;
            DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChangedDemo;
            //显示下载进度
            IsShowExampleProcess(true);
            IsShowDownloadStartStatus = false;
            IsDownloading = true;
            IsNetErrorState = false;
            // In quiet mode, the progress indicator is hidden again and progress updates are
            // detached. The error and completion handlers stay attached, so the completion cleanup
            // still runs. The start status has already been set to false above in either mode.
            if (IsQuiteDownload)
            {
                IsShowExampleProcess(false);
                DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChangedDemo;
            }
        }

        /// <summary>
        /// Marks the error state and clears IsDownloading; demostatus is left as it is here.
        /// </summary>
        void DownloadNetTask_NetError(INetTask obj)
        {
            IsNetErrorState = true;
            IsDownloading = false;
        }
        //下载完成
        void DownloadDemoNetTaskCompleted(INetTask Netask)
        {
            // Detaches the completion and progress handlers from the stored task, which may differ
            // from Netask if another download has started since. The NetError handler stays
            // attached.
            if (DownloadNetTask != null)
            {
                DownloadNetTask.Completed -= DownloadDemoNetTaskCompleted;
                DownloadNetTask.ProgressChanged -= DownloadNetTask_ProgressChangedDemo;
            }
            IsDownloading = false;
            demostatus = DemoDownloadStaus.Normal;
            CoursewareDownloadTaskInfo taskInfo = Netask.TaskInfo as CoursewareDownloadTaskInfo;
            // A missing task info, LocalRes or Res is treated as an interrupted download and shown
            // as a network error.
            if (taskInfo == null || taskInfo.LocalRes == null || taskInfo.Res == null)
            {
                //下载中断或者其他原因
                IsNetErrorState = true;
                IsDownloading = false;

                return;
            }
            // Assigning through the setter recomputes the status flags from the new local record,
            // hashing the file again when DemoMD5 is set.
            Localcourseware = taskInfo.LocalRes;

            string fileMd5 = SerializableHelper.GetMD5HashFromFile(taskInfo.LocalRes.FileFullPath);
            //当本地已经存在课件后，后台是否更新过课件
            //检查是否更新
            //当摄制组过程，示例课件还在下载过程，此时点此示例课件会导致课件打不开现象（会并发补码示例课件）
            if (!string.IsNullOrEmpty(DemoMD5))
            {
                // On a hash mismatch, the flags stay as the setter left them (the start status is
                // shown), no error is flagged and the quiet-download cleanup is skipped.
                if (fileMd5 != DemoMD5)
                {
                    return;
                }
            }
            Log.Info("示例课件下载结束：" + taskInfo.LocalRes.FileFullPath);
            // These explicit assignments override whatever the setter computed, so the view ends
            // in the complete state.
            IsShowDownloadStartStatus = false;
            IsShowDemoCourseProcess = false;
            IsShowDownloadCompleteStatus = true;
            IsNetErrorState = false;
            //判断是否为静默下载
            if (IsQuiteDownload)
            {
                //如果是静默下载，需要删除多余的课件包，只留下示例课件
                LocalCourseware newlocalcourse = CoursewareManager.Instance.QueryLocalDemoCourseware(taskInfo.Res.Id);
                // Folder that holds the file, Users\<UserId>\Courseware\<Res.Id>.
                // Directory.GetFiles lists only its top-level files.
                string saveFielName = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, taskInfo.Res.Id);
                string dir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, saveFielName);
                // The file to keep is taken from the stored record. A quiet download adds a
                // timestamp to the title, so older copies in the same folder have other names and
                // get deleted. The comparison below is an exact string match between the listed
                // path and this one.
                string demofilepath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, newlocalcourse.FilePath);
                Log.Info("静默下载 删除多余文件" + demofilepath);
                //删除所有文件，只留下示例课件
                string[] file = Directory.GetFiles(dir);
                // An exception from File.Delete ends the loop, leaving the remaining files in
                // place. The finally block clears IsQuiteDownload in every case.
                try
                {
                    foreach (string f in file)
                    {
                        if (f != demofilepath)
                        {
                            File.Delete(f);
                        }
                    }
                }
                catch (Exception)
                { }
                finally
                {
                    IsQuiteDownload = false;
                }
            }
        }

        //点开示例课件
        public void OpenCouseWare(Models.Beike.Courseware Courseware)
        {
            // All of the work runs inside the plug-in event callback, with ef as the handle to the
            // editor. It stops with a message when the editor reports a non-empty id that differs
            // from this courseware's id.
            App.FirePluginEvent("CoursewareEditor", ef =>
            {
                var id = ef.Func<string>("CoursewareEditor_Func_GetCurrentId");
                if (id != string.Empty && id != Courseware.Id)
                {
                    Msg.ShowInfo("当前正在编辑其它课件！请关闭后重试！");
                    return;
                }

                // A user without an OrgId gets a dialog instead of the editor.
                if (string.IsNullOrEmpty(App.User.OrgId))
                {
                    var v = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                    v.ShowDialog(null, true);
                    return;
                }
                // A fresh GUID names a new folder, Users\<UserId>\CourseWare\<guid>\<Title>.edux,
                // so the edited copy is saved apart from the downloaded demo file.
                string coursewareId = Guid.NewGuid().ToString();
                string saveFielName;
                saveFielName = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\CourseWare\{1}\{2}.edux"
                  , App.User.UserId, coursewareId, Courseware.Title));
                //保存的目录
                string dirPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\CourseWare\{1}", App.User.UserId, coursewareId));
                if (!System.IO.Directory.Exists(dirPath))
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }
                // Handles the editor's save result: an upload imports the edited file into the
                // course list under SelectedChapter and queues a refresh; otherwise the new folder
                // is removed. Any exception is only logged.
                App.Current.EventFacade.AddAction("CoursewareEditor_Func_SaveCoursewareResult", EidtResult =>
                               {
                                   try
                                   {
                                       if (EidtResult.IsUpload)
                                       {
                                           MyCoursewareViewListModel.Instance.ImportDemoCourse(coursewareId, EidtResult.EduxPath, SelectedChapter);
                                           RefreshManager.AddToRefreshOrNow(typeof(MyCoursewareViewListModel).Name);
                                       }
                                       else
                                       {
                                           System.IO.Directory.Delete(dirPath);
                                       }
                                   }
                                   catch
                                   {
                                       Log.Error("返回值解析失败!\r\n" + EidtResult.ToString());
                                   }
                               });
                // For a teaching request from the editor, the static classroom fields are set
                // before StartNewPreLearning is called with the chapter the editor passed back.
                App.Current.EventFacade.AddAction("CoursewareEditor_Action_Teaching", p =>
                      {
                          try
                          {
                              string path = p.Path;
                              TeachingChapter chapter = p.Selectedchapter;
                              Window ownerWindow = p.Window;

                              Classroom.MyClassroomViewListModel.CoursewarePath = path;
                              Classroom.MyClassroomViewListModel.ShowDialogOnwer = ownerWindow;
                              Classroom.MyClassroomViewListModel.StartNewPreLearning(chapter);
                              RefreshManager.AddToRefresh(typeof(MyClassroomViewListModel));

                          }
                          catch
                          {
                              Log.Error("返回值解析失败!\r\n" + p.ToString());
                          }
                      });
                // The names are those the editor plug-in (011, OpenCourseware) reads; NewEduxPath is
                // where the edited demo is saved.
                dynamic coursewareInfo = new System.Dynamic.ExpandoObject();
                // Falls back to an empty path when there is no entry assembly.
                coursewareInfo.exePath = System.Reflection.Assembly.GetEntryAssembly()?.Location ?? string.Empty;
                coursewareInfo.Id = Courseware.Id;
                coursewareInfo.EduxPath = this.Localcourseware.FileFullPath;
                coursewareInfo.CoursewareVersion = string.Empty;
                // SelectedChapter is dereferenced for the textbook, subject, volume and grade ids,
                // so it must be set before opening.
                coursewareInfo.TextbookId = this.SelectedChapter.TextbookId;
                coursewareInfo.SubjectID = this.SelectedChapter.SubjectId;
                coursewareInfo.VolumeID = this.SelectedChapter.VolumeId;
                coursewareInfo.GradeID = this.SelectedChapter.GradeId;
                // This GUID is generated separately and differs from the coursewareId used for the
                // save folder.
                coursewareInfo.CoursewareGuid = Guid.NewGuid().ToString();
                dynamic dynamicData = new System.Dynamic.ExpandoObject();
                // The chapter tree is loaded from the root given by App.CurrentTeachingChapterId.
                dynamicData.ChapterTree = UserManager.Instance.GetTeachingChapterByRootId(App.CurrentTeachingChapterId).OfType<ITeachingChapter>().ToList();
                dynamicData.SelectedChapter = SelectedChapter;
                dynamicData.NewEduxPath = saveFielName;
                dynamicData.User = App.User;
                dynamicData.AuthorisedModelList = CustomConfiguration.AuthorisedModelList;
                dynamicData.CoursewareInfo = coursewareInfo;
                dynamicData.XueyouCoursePack = null;
                dynamicData.OpenSubItem = null;
                // Casting to object makes the call to ef.Action bind at compile time instead of
                // being dispatched dynamically on the ExpandoObject.
                ef.Action("CoursewareEditor_Func_OpenOldCourseware", (object)dynamicData);
            });
        }

        /// <summary>
        /// 是否已下载示例课件
        /// </summary>
        /// <returns></returns>
        public bool IsDownloadDemoCourse()
        {
            // Returns false without a local record or when its file is missing. With a file and an
            // empty DemoMD5, it returns true. Otherwise it returns true only if the file's MD5
            // equals DemoMD5, so a local file that no longer matches the server hash counts as not
            // downloaded.
            bool IsDownload = false;
            if (Localcourseware == null)
            {
                return false;
            }
            string courseDir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, Localcourseware.FilePath);
            if (!File.Exists(courseDir))
            {
                IsDownload = false;
            }
            else
            {
                //当本地已经存在课件后，后台是否更新过课件
                //检查是否更新
                if (!string.IsNullOrEmpty(DemoMD5))
                {
                    string fileMd5 = SerializableHelper.GetMD5HashFromFile(courseDir);
                    if (fileMd5 == DemoMD5)
                    {
                        IsDownload = true;
                    }
                    else
                    {
                        IsDownload = false;
                    }
                }
                else
                {
                    IsDownload = true;
                }

            }
            Log.Info("示例课件文件路径：" + courseDir + "  是否存在：" + IsDownload.ToString());
            return IsDownload;
        }
        /// <summary>
        /// 听课检查是否需要更新
        /// </summary>
        /// <param name="courseware"></param>
        public void CheckQuiteDownload(Courseware courseware)
        {
            // Starts an update only when both objects exist and the server timestamp is strictly
            // newer than the local one. It is skipped while demostatus shows a download running.
            if (courseware != null && Localcourseware != null
                && courseware.Timestamp > Localcourseware.Timestamp)
            {
                //判断目前下载状态是否在下载
                if (demostatus == DemoDownloadStaus.Normal)
                {
                    QuiteDownload(courseware);
                }
            }
        }
        /// <summary>
        /// 恢复示例课件下载
        /// </summary>
        public void RecoverDemoload()
        {
          // Delegates resuming the demo courseware download to TransportService.
          TransportService.RecoverDownloadDemoCourse();
        }

        //判断是否有正在下载的课件
        public bool IsRecoverCurrentDownload(string id)
        {
	        // Reports whether TransportService holds an unfinished download for this id.
	        return TransportService.IsHaveNoEndDownloadingCourse(id);
        }
        /// <summary>
        /// 静默下载
        /// </summary>
        /// <param name="courseware"></param>
        public void QuiteDownload(Courseware courseware)
        {
            // Mutates the caller's Courseware: the title gains a 14-digit yyyyMMddHHmmss suffix,
            // so each quiet download writes a new file name next to the old copy. Unlike DemoEdit,
            // this path neither trims the title nor lowercases FileExt.
            courseware.Title += DateTime.Now.ToString("yyyyMMddHHmmss");
            string saveFielName = string.Format(@"Users\{0}\Courseware\{1}\{2}.{3}",
                App.User.UserId, courseware.Id, courseware.Title, courseware.FileExt);
            string dir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, saveFielName);
            // Setting this before the download lets the completion handler know to delete the
            // older files from the folder.
            IsQuiteDownload = true;
            ActionToDownloadDemo(dir, courseware, true);
        }

        /// <summary>
        /// The two states of demostatus: Normal (idle) and IsDownloading (a download started by
        /// ActionToDownloadDemo is in progress).
        /// </summary>
        public enum DemoDownloadStaus
        {
            Normal = 0,
            IsDownloading = 1,
        }
       
    }
}
