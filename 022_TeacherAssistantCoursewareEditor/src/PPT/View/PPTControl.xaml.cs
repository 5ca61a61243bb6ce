/*
 * Shows a PowerPoint file from a courseware's Resources folder as a picture preview, lets the user
 * edit it in a dialog or run it as a slide show, and writes its state to XML. LoadNew reads the
 * element's attributes and calls the main constructor, which builds a PPTViewModel, binds it as
 * DataContext and hands it KillPPT so the view model can close running PowerPoint processes. The
 * slide show runs on a worker thread that may kill existing powerpnt processes and retry once.
 * ProcessHelper then compares process IDs taken before and after the run to bring the new
 * PowerPoint window forward.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using Window = System.Windows.Window;
using TeacherAssistant.CoursewareEditor.BasicElements;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Quanevel.Common.Controls;

namespace TeacherAssistant.CoursewareEditor.BasicElements.PPT.View
{
    /// <summary>
    ///     PPTControl.xaml 的交互逻辑
    /// </summary>
    public partial class PPTControl : UserControl, IElementControl, IParentControl,
        IGetResourceXml, IFileModel, ILoadControl, ISelectControl, IDeleteRelease, IChangeShowModel, IImageControlLoadRemove
        , IShowHideControl
    {
        /// <summary>
        /// Shared by the bindings, XML saving and the edit and run handlers; only the parameterized
        /// constructor sets it, and GetResourceXml checks for the case where it is null.
        /// </summary>
        public PPTViewModel VM;
        public string SourcePath { get; set; }

        /// <summary>
        /// Full path under course.RootPath\Resources; it is passed to the editor dialog and
        /// reported by GetResourceXml.
        /// </summary>
        private string FileName = "";
        private string CourseID = "";

        private static Action dw;
        public static bool IsReRegister = false;

        /// <summary>
        /// The first Loaded event is skipped because the constructor already called ShowPic; any
        /// later Loaded event on the same instance reloads the picture through LoadImg.
        /// </summary>
        bool isLoad = false;

        public PPTControl()
        {
            InitializeComponent();
        }

        private void PPTControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the file-name text 20 units narrower than the control.
            this.filename.Width = e.NewSize.Width - 20;

        }

        public PPTControl(string fileName, Courseware course, string pptName, int pageSize = 0, int pageNo = 0, bool isPresent = false)
        {
            var filename = GetFileName(fileName);
            SourcePath = filename;
            CourseID = course.CoursewareID.ToString();

            // InitializeComponent must run before grid, the thumbs, btnEdit and the filename text
            // are touched below, because those named elements only exist after it.
            InitializeComponent();

            this.FileName = Path.Combine(course.RootPath, "Resources", filename);
            VM = new PPTViewModel(this.FileName, course, pageSize, pageNo,isPresent);
            VM.grid = this.grid;
            VM.PptName = pptName;
            this.DataContext = VM;

            if (!isPresent)
            {
                // In edit mode, each instance records its picture folder in the courseware's
                // ExistPPTList.
                course.CoursewareStaticList.ExistPPTList.Add(VM.PicDir);
            }
            else //放映模式下拖拽不应可用
            {
                this.dragThumb.Visibility = Visibility.Collapsed;
                this.dragThumb1.Visibility = Visibility.Collapsed;
                this.btnEdit.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.filename.Text = filename;

            // The view model gets KillPPT both as a stored delegate and as the ShowPic argument,
            // so it can close PowerPoint itself when it needs to.
            VM.KillPPTFunc = KillPPT;
            VM.ShowPic(KillPPT, isFindPath: true);
        }

        private void PPTControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                VM.LoadImg();
            }
            isLoad = true;
        }

        string GetFileName(string path)
        {
            string name = Path.GetFileName(path);
            //去除重复课件文件名后面添加的@数字
            if (name.LastIndexOf("@") > 0)
            {
                return name.Substring(0, name.LastIndexOf("@")) + Path.GetExtension(path);
            }
            else
            {
                return name;
            }
        }

        public XElement Save(XElement rawitem)
        {
            // An element named ControlProperty gets VM.Copy(); a null or differently named element
            // gets VM.Save().
            if (rawitem != null && rawitem.Name != null && rawitem.Name.LocalName == "ControlProperty")
            {
                //保存课件时的图片名称为原始课件名称
                return VM.Copy();
            }
            return VM.Save();
        }

        public IElementControl Load(XElement item, bool isPresent = false)
        {
            // Throws if FileName is missing; otherwise the value is ignored and a bare control
            // without a view model is returned.
            var file = item.Attribute("FileName").Value;



            return new PPTControl();
        }

        public IElementControl LoadNew(XElement item, bool isPresent, Courseware course, string[] args)
        {
            // FileName is required. A missing PageSize or PageNo makes .Value throw, which is
            // caught, so the value stays 0; non-numeric text also gives 0 through TryParse.
            var file = item.Attribute("FileName").Value;
            int pageSize = 0;
            try
            {
                int.TryParse(item.Attribute("PageSize").Value, out pageSize);
            }
            catch { }

            int pageNo = 0;
            try
            {
                int.TryParse(item.Attribute("PageNo").Value, out pageNo);
            }
            catch { }

            string name = "";
            try
            {
                // PptName is optional and defaults to an empty string.
                var node = item.Attribute("PptName");
                if (node != null)
                {
                    name = node.Value;
                }
            }
            catch { }
            var ppt = new PPTControl(file, course, name, pageSize, pageNo, isPresent);
            if (!isPresent)
            {
                // The key pairs the type name with the newly built control, and the value repeats
                // the type name; presentation mode skips this registration.
                KeyValuePair<string, UserControl> kp = new KeyValuePair<string, UserControl>(this.GetType().ToString(), ppt);
                if (!course.CoursewareStaticList.FileList.ContainsKey(kp))
                {
                    course.CoursewareStaticList.FileList.Add(kp, this.GetType().ToString());
                }
            }
            return ppt;
        }

        public string ResourceName
        {
            get { return "Resources"; }
        }

        List<string> IGetResourceXml.GetResourceXml()
        {
            // Lists the resource's bare file name, or returns an empty list when there is no view
            // model.
            var list = new List<string>();
            if (VM != null)
                list.Add(Path.GetFileName(FileName));
            return list;
        }

        public FrameworkElement ParentDesignerItem { get; set; }

        public FrameworkElement ParentDesignerCanvas { get; set; }

        public void Selected()
        {
        }

        public void UnSelected()
        {
        }

        public void LoadResource()
        {
        }

        #region 接口

        #region IFileModel

        public string SourceName
        {
            get;
            set;
        }
        #endregion

        #region IDeleteRelease

        public void ReleaseObject()
        {
            // Errors are logged rather than rethrown, so closing or deleting the element
            // continues.
            try
            {
                VM.StopWatcher();
            }
            catch (Exception e)
            {
                Log.Error("关闭控件异常", e);
            }
        }
        #endregion

        #region ILoadControl
        public void ControlClose()
        {
            try
            {
                VM.StopWatcher();
            }
            catch (Exception e)
            {
                Log.Error("关闭控件异常", e);
            }
        }

        public void Remove()
        {
            // Goes further than ReleaseObject above, which only stops the watcher, by releasing
            // the view model's own objects.
            VM.ReleaseObject();
        }


        public void Load()
        {

        }

        #region IShowHideControl
        public void Hide()
        {
            // Hidden rather than Collapsed keeps the buttons' layout space, so the control does
            // not reflow.
            this.btnPre.Visibility = Visibility.Hidden;
            this.btnNext.Visibility = Visibility.Hidden;
            this.btnEdit.Visibility = Visibility.Hidden;
            this.btnRun.Visibility = Visibility.Hidden;
        }

        public void Show()
        {
            this.btnPre.Visibility = Visibility.Visible;
            this.btnNext.Visibility = Visibility.Visible;
            this.btnEdit.Visibility = Visibility.Visible;
            this.btnRun.Visibility = Visibility.Visible;
        }

        #endregion

        #endregion

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Dragging only moves the control when it sits directly inside a DesignerItem;
            // otherwise nothing happens.
            var item = Parent as DesignerItem;
            if (item != null)
            {
                item.SetControlLocation(item, e);
            }
        }

        #endregion


        private void dragThumb_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Editing needs the registered PPT component; without it the user is told and no
            // backup or dialog is made.
            if (!DllRegister.IsRegistered())
            {
                LocalMessageBoxShow.Show("提示", "PPT控件注册失败，请联系在线客服！");
                return;
            }

            // Stays true until the editor is constructed. A failure in FileBackup or the PPTEditor
            // constructor shows "open failed", while a failure inside ShowDialog is only logged.
            var poweredByPPTPlugin = true;
            try
            {
                VM.FileBackup();
                var dialog = new PPTEditor(this.FileName, VM.PptName, VM);
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                poweredByPPTPlugin = false;

                DialogHelper.ShowDialog(Utils.FindVisualParent<Window>(this),
                    dialog);
            }
            catch (Exception ex)
            {
                Log.Error("编辑PPT失败", ex);
                if (poweredByPPTPlugin)
                {
                    LocalMessageBoxShow.Show("提示", "打开PPT失败！");
                }
            }
        }

        private void dragThumb1_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This second handle always reports that PowerPoint is missing or too old.
            LocalMessageBoxShow.Show("提示", "未安装Power Point或版本过低！");
        }

        private void btnEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // Passes nulls because the handler ignores its arguments.
            dragThumb_PreviewMouseDoubleClick(null, null);
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the worker finishes; it is re-enabled through
            // BeginInvoke because the worker is not the UI thread.
            btnRun.IsEnabled = false;
            Thread worker = new Thread(new ThreadStart(() =>
            {
                // flag decides whether KillPPT asks before closing PowerPoint. It starts true and
                // drops to false once the view model reports no PowerPoint processes, or after a
                // first kill.
                var flag = true;
                int reTry = 0;
                while (true)
                {
                    try
                    {
                        int c;
                        if (flag)
                        {
                            c = VM.GetPptProcessCount();
                            if (c == 0)
                            {
                                flag = false;
                            }
                        }

                        var name = "powerpnt";
                        // Process IDs are captured before Run so CheckRuning can tell which
                        // PowerPoint process the slide show started.
                        var list = ProcessHelper.GetProcessesByName(name);
                        PowerPoint.Presentation pre = VM.GetPowerPoint(false);
                        PowerPoint.SlideShowWindow w = pre.SlideShowSettings.Run();
                        w.Activate();
                        ProcessHelper.CheckRuning(name, list);

                        break;
                    }
                    catch (Exception ex)
                    {
                        Log.Error("放映PPT失败", ex);
                        // Trace: the first failure sees reTry 0, which is not >= 1, so it kills
                        // and retries. The second failure sees 1 >= 1, shows the message and
                        // stops, so there are at most two attempts.
                        if (reTry++ >= 1)
                        {
                            VM.IsImage = Visibility.Visible;
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                LocalMessageBoxShow.Show("提示", "未安装Power Point或已损坏，不能放映！");
                            }));
                            break;
                        }

                        // If the user declines closing PowerPoint, the picture is shown and the
                        // run is abandoned without a message.
                        if (!KillPPT(flag))
                        {
                            VM.IsImage = Visibility.Visible;
                            break;
                        }
                        flag = false;
                        continue;
                    }
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.btnRun.IsEnabled = true;
                }));
            }));
            worker.Start();

        }

        private void Application_SlideShowEnd(PowerPoint.Presentation Pres)
        {
        }


        /// <summary>
        /// 关闭PPT进程
        /// </summary>
        /// <returns>用户取消返回false，关闭成功返回true</returns>
        public bool KillPPT(bool showMessage)
        {
            // Without administrator rights nothing is killed, yet true is returned, so the
            // caller's retry goes ahead.
            try
            {
                if (!DllRegister.IsAdministrator())
                {
                    return true;
                }
                Process[] ps = Process.GetProcessesByName("powerpnt");
                if (ps.Length == 0) return true;
                if (showMessage)
                {
                    MessageBoxResult result = MessageBoxResult.No;
                    // Invoke blocks until the user answers on the UI thread, so the method can be
                    // called from the run worker.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        result = LocalMessageBoxShow.Show("提示", "您已经开启的Power Point将被关闭，确定继续？",
                            true);
                    }));
                    if (result != MessageBoxResult.OK)
                    {
                        return false;
                    }

                }

                foreach (Process p in ps)
                {
                    p.Kill();
                }
                // Gives the killed processes a second to exit before the caller retries.
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                Log.Error("关闭PPT进程失败", ex);
            }

            // Reached after a kill, no processes, or a logged exception; false only means the user
            // declined.
            return true;
        }

        #region IChangeShowModel

        public void ChangeShowModel()
        {
            // Switches to the default placeholder image.
            VM.IsImageDefault = Visibility.Visible;

        }
        public void RevertShowModel()
        {
            // Goes back to the rendered slide picture when it exists, otherwise to the default
            // image.
            if (VM.IsPPTImageExist)
            {
                VM.IsImage = Visibility.Visible;
            }
            else
            {
                VM.IsImageDefault = Visibility.Visible;
            }
        }
        #endregion

    }

    /// <summary>
    ///堂练评PPT控件程序当前程序活动窗口进程信息
    /// </summary>
    public static class ProcessHelper
    {
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("User32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll")]
        private static extern int IsIconic(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int IsZoomed(IntPtr hWnd);


        private const int SW_SHOWNOMAL = 1;
        private const int SW_RESTORE = 9;
        private const int SW_MAXIMIZE = 3;
        private const int SW_SHOW = 5;

        /// <summary>
        /// 获取进程集合
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public static List<int> GetProcessesByName(string processName)
        {
            // Returns the IDs of every process with this name, or an empty list if enumeration
            // fails.
            var list = new List<int>();
            try
            {
                var p = Process.GetCurrentProcess();
                var arrProcess = Process.GetProcessesByName(processName);
                foreach (var proc in arrProcess)
                {
                    list.Add(proc.Id);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return list;
        }

        /// <summary>
        /// 检测进程是否显示为当前活动窗口
        /// </summary>
        /// <param name="processName"></param>
        /// <param name="listOld"></param>
        public static void CheckRuning(string processName, List<int> listOld)
        {
            try
            {
                var p = Process.GetCurrentProcess();
                // Brings forward the first process that is absent from listOld and already has a
                // main window. New processes without a window yet are passed over, and if
                // PowerPoint was already running under an old ID, no window is raised.
                var arrProcess = Process.GetProcessesByName(processName);
                foreach (var proc in arrProcess)
                {
                    if (!listOld.Contains(proc.Id))
                    {
                        var hWnd = proc.MainWindowHandle;

                        if (hWnd != IntPtr.Zero)
                        {
                            SetForegroundWindow(hWnd);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }

}
