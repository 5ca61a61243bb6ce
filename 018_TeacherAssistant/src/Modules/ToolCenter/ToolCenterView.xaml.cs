/*
 * Builds the tool center window for the signed-in teacher and the JSON content that every tool it
 * opens receives. GetMessageContent gathers login, licence, chapter, class, student and book data
 * into one serialized parameter object, which the constructors and StartInteractiveClass pass on.
 * InitTool loads the static ToolCenterViewModel.ToolList, subscribes to network changes, and hands
 * StartInteractiveClass to the classroom list as its class starter. When the recorder executable
 * reports a file, PublishRes opens a video save window, and its publish event leads to a
 * pre-learning dialog for the chosen chapter.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Quanevel.Common.Controls;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.ToolCenter.Services;
using Quanevel.Common.ToolCenter.ViewModel;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.Services;
using Quanevel.Common.ToolCenter.ViewModel;
using System.Collections.Generic;
using TeacherAssistant.Core;
using IntelligetClass.Model;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Classroom;
using Quanevel.Common.Model;
using TeacherAssistant.Controls.VideoEditer;
using TeacherAssistant.Controls.VideoEditer.ViewModel;
using TeacherAssistant.Modules.PreLearning;
using TeacherAssistant.Controls;
using TeacherAssistant.Modules.Authorization;
using Quanevel.Common.Utility;
using System.Windows.Input;
using System.Windows;
using TeacherAssistant.Controls.ImageSlide;
using System.Windows.Documents;
using System.Linq;

namespace TeacherAssistant.Modules.ToolCenter
{
    /// <summary>
    /// ToolCenterView.xaml 的交互逻辑
    /// </summary>
    public partial class ToolCenterView
    {
        public ToolCenterView(IUser user)
        {
            InitializeComponent();
            try
            {
                // Each view registers the recorder callback, replacing any entry left by an
                // earlier view.
                InitExeCallbackManger();
                // Empty when building the content failed, since GetMessageContent logs and returns
                // string.Empty on any exception.
                string content = GetMessageContent();
                //判断当前用户是否有授课信息
                bool flag = !(App.User.TeachingInfoList.Count == 0);
                string messageName = "";
                // Either URL being set is enough; a country platform login then uses the user's
                // URL with the session id appended, while any other login takes the interface URL,
                // so messageName stays empty when neither is set.
                if (!string.IsNullOrEmpty(App.User.WorkspaceUrl) || !string.IsNullOrWhiteSpace(App.User.ClientCurrentInterfaceInfo.WorkspaceUrl))
                {
                    if (UserManager.Instance.IsCountryPlantLogin)
                    {
                        messageName = App.User.WorkspaceUrl + App.User.USessionId;
                    }
                    else
                        messageName = App.User.ClientCurrentInterfaceInfo.WorkspaceUrl ;
                }
                // No preselected tool is given here, unlike the second constructor.
                DataContext = new ToolCenterViewModel(this, user, content, null, flag, messageName);
            }
            catch (Exception ex)
            {
                // Any failure leaves the view without a data context, because DataContext is
                // assigned only as the last step.
                Logger.Log.Error("打开工具中心界面失败", ex);
            }
        }

        /// <summary>
        /// Opens the center on one given tool, always with the flag true and an empty message name;
        /// StartInteractiveClass uses it for a tool that must be downloaded first.
        /// </summary>
        public ToolCenterView(IUser user, ToolViewModel toolInfo)
        {
            InitializeComponent();
            try
            {
                InitExeCallbackManger();
                string content = GetMessageContent();
                DataContext = new ToolCenterViewModel(this, user, content, toolInfo, true,"");
            }
            catch (Exception ex)
            {
                Logger.Log.Error("打开工具中心界面失败", ex);
            }
        }

        /// <summary>
        /// 获取传递参数
        /// </summary>
        /// <returns>内容</returns>
        public static string GetMessageContent(bool isFromBeike=false)
        {
            try
            {

                TeacherLoginInfo loginInfo = new TeacherLoginInfo();
                loginInfo.SessionId = App.User.USessionId;
                loginInfo.TeacherId = App.User.UserId;
                loginInfo.TeacherName = App.User.RealName;
                loginInfo.TeacherLoginName = App.User.UserName;
                loginInfo.PlatformCode = App.User.PlatformCode;
                loginInfo.LoginPlantFormCode = App.User.LoginPlatformCode;
                TeachingChapter teachingChapter = TeacherAssistant.Controls.TeachingSelectorControl.LastSelectedChapter;
                MyClassroomViewListModel.InteractiveClassParm classParmn = new MyClassroomViewListModel.InteractiveClassParm();
                // Order matters, since the last rule that applies wins: AuthInfo sets the count,
                // an abnormal auth state resets it to -1, and NeedVerify false overrides both. An
                // unreachable server leaves the licence not active and to be verified: -1.
                int maxClient = -1;
                //获取课堂人数授权数
                if (Authority.Instance.AuthInfo != null)
                {
                    // Example: MaxClientCount 40 with state Normal and NeedVerify true gives 40;
                    // the same with a non-Normal state gives -1; NeedVerify false gives
                    // Int32.MaxValue whatever the other values.
                    maxClient = Authority.Instance.AuthInfo.MaxClientCount;
                }
                //未连接到授权服务器
                if (!(Authority.Instance.State == AuthState.Normal))
                {
                    maxClient = -1;
                }
                //未添加教育云服务帐户
                if (!Authority.Instance.NeedVerify)
                {
                    maxClient = Int32.MaxValue;
                }

                if (isFromBeike)
                {
                    // The courseware path is only set for a start from the preparation side;
                    // otherwise it keeps its default.
                    classParmn.CoursewarePath = MyClassroomViewListModel.CoursewarePath;
                }
                classParmn.MaxClientCount = maxClient;
                // IsActive follows the same Normal-state test that forces the count to -1.
                classParmn.IsActive = Authority.Instance.State == AuthState.Normal;

                //备课工具 用当前记录的章节
                classParmn.ChapterName = teachingChapter.ObjectName;
                classParmn.ChapterId = teachingChapter.ChapterId;
                classParmn.BookId = teachingChapter.TextbookId;
                classParmn.BookName = teachingChapter.TextbookName;
                classParmn.SubjectId = teachingChapter.SubjectId;
                classParmn.SubjectName = teachingChapter.SubjectName;
                // The JSON round trip yields a new User object, so clearing ImageByte below keeps
                // the image bytes out of the content without touching the cached user.
                classParmn.UserInfo = JsonHelper.DeSerialize<TeacherAssistant.Models.User>(JsonHelper.Serialize(UserManager.Instance.UserCacheData.UserInfo, true));
                classParmn.UserInfo.ImageByte = null;

                classParmn.ClassList = UserManager.Instance.GetAllClass();
                classParmn.VirtualClass = App.VirtualClass;
                classParmn.StudentList = App.StudentList;
                //使用时加载 
                classParmn.ListBook = AssociateBookManager.Instance.MyBooks;
                classParmn.TChapter = AssociateBookManager.Instance.CurrentChapterInfos;
                return Quanevel.Common.Utility.JsonHelper.Serialize(classParmn, true);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("获取参数失败", ex);
                // Callers pass this empty string on as the tool content.
                return string.Empty;
            }
            
        }

        /// <summary>
        /// 初始化工具
        /// </summary>
        /// <param name="user"></param>
        /// <param name="authModuleList"></param>
        public static void InitTool(IUser user, List<Quanevel.Common.Model.AuthorisedModel> authModuleList)
        {
            // The online flag is set before the list is built so the list reflects the current
            // network state.
            Quanevel.Common.ToolCenter.ViewModel.ToolCenterViewModel.IsOnline = App.IsOnline;
            ToolCenterViewModel vm = new ToolCenterViewModel();
            vm.InitToolList(App.User, TeacherAssistant.Core.CustomConfiguration.AuthorisedModelList);
            // Removing before adding leaves a single subscription however often InitTool runs.
            App.NetworkStatusChanged -= App_IsOnlineChanged;
            App.NetworkStatusChanged += App_IsOnlineChanged;
            // From here on the classroom list starts classes through StartInteractiveClass.
            MyClassroomViewListModel.InteractiveClassStarter = StartInteractiveClass;
        }

        /// <summary>
        /// Starts a class: the interactive class tool of the list (MireRaApp) opens as the list
        /// opens it, with GetMessageContent's parameters for the chapter; a tool still to download
        /// opens the tool center on it instead.
        /// </summary>
        private static bool StartInteractiveClass(TeachingChapter chapter, Window owner, bool isFromBeike, bool isFromWeb)
        {
            // A null tool list is treated like a missing tool: a warning is logged and false
            // returned.
            var info = ToolCenterViewModel.ToolList == null ? null : ToolCenterViewModel.ToolList.FirstOrDefault(t => t.ToolInfo.Code == Quanevel.Common.ToolCenter.Models.ToolCode.MireRaApp);
            if (info == null)
            {
                Logger.Log.Warn("开始上课: 工具中心没有互动课堂工具");
                return false;
            }
            if (info.IsNeedDownload)
            {
                // Shown modally, and false is still returned afterwards, so the caller treats the
                // class as not started.
                new ToolCenterView(App.User, info).ShowDialog();
                return false;
            }
            // Must precede GetMessageContent, which reads the chapter from LastSelectedChapter.
            TeacherAssistant.Controls.TeachingSelectorControl.LastSelectedChapter = chapter;
            // If owner is not a ShellWindow, the cast passes null as the owner.
            Quanevel.Common.ToolCenter.Tools.ToolFactory.GetTool(info.ToolInfo.Type).Show(info.ToolInfo, info.ToolConfig, owner as ShellWindow, GetMessageContent(isFromBeike));
            return true;
        }

        void InitExeCallbackManger()
        {
            // Keyed by executable name, so each view's callback replaces the one stored before it.
            if (!ToolManager.Instance.ExeCallbackManger.ContainsKey("TRecorder.exe"))
            {
                ToolManager.Instance.ExeCallbackManger.Add("TRecorder.exe", TRecorderCallback);
            }
            else
            {
                ToolManager.Instance.ExeCallbackManger["TRecorder.exe"] = TRecorderCallback;
            }
        }

        void TRecorderCallback(object obj)
        {
            // Marshalled to the application dispatcher because PublishRes creates and shows a
            // window; the object's string form is taken as the recorded file path.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    string path = obj.ToString();
                    PublishRes(path, VideoSaveViewModel.ResourcesSourceType.Weike);
                }));
        }

        /// <summary>
        /// 发布资源
        /// </summary>
        /// <param name="fileName">文件</param>
        /// <param name="type">录屏标识</param>
        public void PublishRes(string fileName, VideoSaveViewModel.ResourcesSourceType type = VideoSaveViewModel.ResourcesSourceType.Weike)
        {
            VideoSaveControl video = new VideoSaveControl();
            // The same file name is passed for both file arguments.
            video.VM.InitProperty(type, video, this, fileName, fileName);
            // Links the save window's publish action to VM_PublishWeikeEvent, which opens the
            // pre-learning dialog.
            video.VM.PublishWeikeEvent += VM_PublishWeikeEvent;
            video.Show();

            if (App.Current.MainWindow != null)
            {
                // Restores the main window, and toggling Topmost on then off brings it to the
                // front without leaving it always on top.
                App.Current.MainWindow.WindowState = WindowState.Normal;
                App.Current.MainWindow.Topmost = true;
                App.Current.MainWindow.Topmost = false;
            }
        }

        /// <summary>
        /// 发布微课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void VM_PublishWeikeEvent(object sender, EventArgs e)
        {
            // Events from any other sender are ignored.
            if (sender is VideoSaveViewModel)
            {
                // Uses the chapter chosen in the save window's selector, not LastSelectedChapter.
                TeachingChapter teachingChapter = (sender as VideoSaveViewModel).TeachingSelectorCtrl.CurrentTreeSelectedChapter;

                CreatePreLearningVM publishWeikeVM = new CreatePreLearningVM(teachingChapter);

                publishWeikeVM.learningView.LastWin = this;
                publishWeikeVM.learningView.IsReturn = true;
                // Hands over the full path the save window stored the file at.
                publishWeikeVM.TRecorderCallback(teachingChapter, App.User, (sender as VideoSaveViewModel).FileSaveFullPath);
                publishWeikeVM.ShowDialog();
            }
        }

        private void ShellWindow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click anywhere on the window hides the image tool grid if it is showing.
            if (imageToolGrid.Visibility == Visibility.Visible)
                imageToolGrid.Visibility = Visibility.Collapsed;
        }

        private void ScrollViewer_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from bouncing the whole window when a touch pan
            // reaches the end of the scroll range.
            e.Handled = true;
        }

        /// <summary>
        /// App raises NetworkStatusChanged with the new state; the list is refreshed as below.
        /// </summary>
        private static void App_IsOnlineChanged(bool isOnline)
        {
            App_IsOnlineChanged(null, EventArgs.Empty);
        }

        private static void App_IsOnlineChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag is updated on every change; going offline changes nothing else.
                Quanevel.Common.ToolCenter.ViewModel.ToolCenterViewModel.IsOnline = App.IsOnline;
                if (App.IsOnline)
                {
                    // A null tool list throws here, which the catch below logs.
                    var p = ToolCenterViewModel.ToolList.FirstOrDefault(lst => lst.OperateStatus == "Download");
                    // The list is rebuilt only when no tool has OperateStatus "Download".
                    if (null == p)
                    {
                        ToolCenterViewModel vm = new ToolCenterViewModel();
                        vm.InitToolList(App.User, TeacherAssistant.Core.CustomConfiguration.AuthorisedModelList);
                    }
                }
            }
            catch (Exception ex)
            {

                Logger.Log.Error("网络切换取数据异常", ex);
            }
        }
    }
}
