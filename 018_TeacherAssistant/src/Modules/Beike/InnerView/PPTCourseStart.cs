/*
 * Launches PowerPoint to author courseware for a selected teaching chapter, and reacts to
 * PowerPoint's save and close events to decide what happens to the saved file. A lazily created
 * singleton holds the shared state: the chosen chapter, the tracked window handle string
 * (CurrentID), the PowerPointID key, and static flags (IsNeedSave, IsCloseSave, IsCloseThreadPPT)
 * that the save and close handlers set and read in turn. StartPPTCourse writes the chapter ids to
 * a temp file, takes a file extension from a registry probe, and builds a per-user GUID folder for
 * the new presentation. When the tracked window closes, the handler either saves through
 * SavePPTResCourse, exits PowerPoint when there are no slides, or hands closing to a
 * PPTThreadClose entry. SavePPTResCourse then runs the edit callback, or waits until the file is
 * released and publishes CreateCoursewareEvent on the UI dispatcher.
 */
using Microsoft.Win32;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Events;
using System.Windows;
using Quanevel.Common.Utility;
using Quanevel.Common.Events;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Controls;
using System.Data;

namespace TeacherAssistant.Modules.Beike.InnerView
{
    /// <summary>
    /// 启动课件
    /// </summary>
    public partial class PPTCourseStart
    {
        //单例实体
        private static PPTCourseStart _PPTCourseStart;
        /// <summary>
        /// 单例实体
        /// </summary>
        public static PPTCourseStart Instance
        {
            get
            {
                // The instance is created on the first read. The setter can replace or clear it,
                // and after a null set the next read builds a fresh instance.
                if (_PPTCourseStart == null)
                {
                    _PPTCourseStart = new PPTCourseStart();
                }
                return _PPTCourseStart;
            }
            set { _PPTCourseStart = value; }
        }

        /// <summary>
        /// 创建课件的文件夹路径
        /// </summary>
        public string FilePPTPath = string.Empty;

        //存储当前课件的WindowID列表
        public Dictionary<string, bool> WindowsList = new Dictionary<string, bool>();

        /// <summary>
        /// 当前课件的WindowsID
        /// </summary>
        public string CurrentID = string.Empty;

        /// <summary>
        /// ppt程序Id
        /// </summary>
        public string PowerPointID = string.Empty;

        /// <summary>
        /// PowerPoint application object that ExitAndClosePPTFile and ClosePPT release. Both set it
        /// back to null, so a second call does nothing.
        /// </summary>
        PowerPoint.Application pa;

        /// <summary>
        /// 请求答案标识
        /// </summary>
        public bool IsRequestAnswer = false;

        /// <summary>
        /// 客户端保存标记文件路径
        /// </summary>
        public string IsFromClientSavePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MarkFile4SaveMethod");

        /// <summary>
        /// Number of client-side saves read from the marker file by CheckIsSave. Zero means the
        /// file has not been read yet, or it held no count.
        /// </summary>
        public int ExitSaveCountTotal = 0;

        /// <summary>
        /// How many of those saves CheckIsSave has already reported. It is reset together with the
        /// total once the two are equal.
        /// </summary>
        public int ExitSaveCountIndex = 0;

        /// <summary>
        /// 选中的章节
        /// </summary>
        public TeachingChapter SelectTeachingChapter;

        /// <summary>
        /// 编辑课件保存回调
        /// </summary>
        public Action EditPPTCallBackEvent;

        public Action RecoverEvent;

        /// <summary>
        /// 编辑课件保存线程
        /// </summary>
        public System.Threading.Thread EditSaveThread = null;
        /// <summary>
        /// 获取窗口标题
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lpString"></param>
        /// <param name="nMaxCount"></param>
        /// <returns></returns>
        [DllImport("user32", EntryPoint = "GetWindowText", SetLastError = true)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// 将用户信息、教材id、章节id写入userdata
        /// </summary>
        private void PassParamToPPTAddin()
        {
            try
            {
                // Stores the user, textbook id and chapter id in the "userdata" file beside the
                // executable. Any exception is logged and not rethrown.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "userdata");
                DatEx dat = new DatEx(path);
                dat.SetData("userinfo", App.User);
                dat.SetData("bookid", SelectTeachingChapter.TextbookId);
                dat.SetData("chapterid", SelectTeachingChapter.ChapterId);
                dat.SaveDataInfo("");
                Log.Info("启动PPT课件，初始教材id = " + SelectTeachingChapter.TextbookId + ", 章节id = " + SelectTeachingChapter.ChapterId);
            }
            catch (Exception ex)
            {
                Log.Error("启动PPT课件时写入传递的参数失败" + ex.ToString());
            }
        }
        /// <summary>
        /// 启动课件
        /// </summary>
        public void StartPPTCourse()
        {
            //是否安装了OFFICE
            try
            {
                // Teachers without an organisation id get a modal tip, and no folder or file is
                // created.
                if (string.IsNullOrEmpty(App.User.OrgId))
                {
                    NoClassTipView noClassTipView = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                    noClassTipView.ShowDialog(null, true);
                    return;
                }
                string office_version;
                string office_path;
                string extension;
                // The registry probe supplies the extension (".ppt" or ".pptx") used for the new
                // file name.
                var IsInstallOffice = this.IsInstallOffice(out office_version, out office_path, out extension);
                // The chapter ids are written to the temp file before the presentation is created
                // and opened.
                WriteTeacherChapter();
                //创建文件  
                Guid uid = Guid.NewGuid();
                // Each new courseware gets its own folder named by a fresh GUID, for example
                // Users\42\Courseware\<guid>. SavePPTResCourse later reads this folder name back
                // as the courseware id.
                string savepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, uid));
                if (!Directory.Exists(savepath)) 
                {
                    Directory.CreateDirectory(savepath);
                }
                // The file name is the chapter name after FileHelper.FilterTittleErroChar, plus
                // the detected extension.
                var filepath = Path.Combine(savepath, FileHelper.FilterTittleErroChar(SelectTeachingChapter.ChapterName) + extension);
                CreatePPTDocFileAndOpen(filepath);                

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Overwrites TeacherCharpter.txt in the temp "TeacherAssisantAddin" folder with two lines:
        /// the textbook id, then the chapter id. FileMode.Create truncates older content, and a
        /// null SelectTeachingChapter throws a NullReferenceException here.
        /// </summary>
        public void WriteTeacherChapter()
        {
            string addinfolder = Path.Combine(Path.GetTempPath(), "TeacherAssisantAddin");
            if (!Directory.Exists(addinfolder)) Directory.CreateDirectory(addinfolder);
            string teacherpath = Path.Combine(addinfolder, "TeacherCharpter.txt");
            using (FileStream fs = new FileStream(teacherpath, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.WriteLine(this.SelectTeachingChapter.TextbookId);
                    sw.WriteLine(this.SelectTeachingChapter.ChapterId);
                }
            }
        }
        /// <summary>
        /// Set when the user closes the tracked window. pa_PresentationSave uses it to tell a save
        /// made during close from an ordinary save.
        /// </summary>
        private static bool IsCloseSave = false;
        /// <summary>
        /// Full path recorded on an ordinary save of the tracked window; it is later passed to
        /// SavePPTResCourse as the file to publish.
        /// </summary>
        private static string PPTFileName = string.Empty;//获取当前激活的窗本名称
        /// <summary>
        /// Becomes true after an ordinary save of the tracked window, or after any save while the
        /// marker file exists. Close handling only saves directly when it is set.
        /// </summary>
        private static bool IsNeedSave = false;//是否需要保存
        private static long pptfilesize = 0;//获取文件的大小
        /// <summary>
        /// 窗口是否打开
        /// </summary>
        public static bool IsWindowsOpen = false;
        /// <summary>
        /// Slide count captured when the tracked window closes. Zero makes every close and save
        /// path exit PowerPoint instead of saving.
        /// </summary>
        public int PageSlideCount = 0;
        /// <summary>
        /// 线程关闭Dictionary
        /// WindowID
        /// </summary>
        public static Dictionary<string, PPTThreadClose> WindowsApplicationList = new Dictionary<string, PPTThreadClose>();

        /// <summary>
        /// True once closing has been handed to a PPTThreadClose entry. An ordinary save clears it,
        /// which stops ClosePPTTheadMethod from acting.
        /// </summary>
        public static bool IsCloseThreadPPT = false;


        /// <summary>
        /// Any selection change marks an answer request. This blocks the direct save in
        /// pa_PresentationClose until the next ordinary save of the tracked window clears the flag.
        /// </summary>
        private void pa_WindowSelectionChange(Selection Sel)
        {
            this.IsRequestAnswer = true;
        }

        public string GetExtension()
        {
            // Only the extension is returned. It is ".ppt" when an Office 8.0 to 11.0 key is
            // found, and ".pptx" otherwise, including when no key exists at all, because each
            // block from 12.0 on sets it before testing the key.
            var IsInstallOffice = this.IsInstallOffice(out string office_version, out string office_path, out string extension);
            return extension;
        }
                
        /// <summary>
        /// 启动PPT程序
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="pptReadOnly"></param>
        /// <returns></returns>
        public PowerPoint.Presentation GetPowerPoint(string FileName, Microsoft.Office.Core.MsoTriState pptReadOnly)
        {
            try
            {
                // Creates PowerPoint through its ProgID with late binding. It then calls
                // Presentations.Open with the file name, the read-only flag, and msoFalse for
                // Untitled and WithWindow, so the presentation opens without a window. It returns
                // null if PowerPoint is not registered or any step throws.
                Type t = Type.GetTypeFromProgID("PowerPoint.Application");
                if (t == null)
                {
                    return null;
                }
                object objApplication = Activator.CreateInstance(t);
                object objPresentation = t.InvokeMember("Presentations", System.Reflection.BindingFlags.GetProperty, null, objApplication, null);

                var pr = objPresentation.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, objPresentation, new object[] { FileName, pptReadOnly, MsoTriState.msoFalse, MsoTriState.msoFalse });
                return (PowerPoint.Presentation)pr;
            }
            catch
            {
                return null;
            }
        }

        private void Application_PresentationClose(PowerPoint.Presentation Pres)
        {

        }

        private void ppa_PresentationClose(PowerPoint.Presentation Pres)
        {
        }

        /// <summary>
        /// 获取文件是否被使用
        /// </summary>
        /// <param name="fileFullName"></param>
        /// <returns></returns>
        public bool FileIsUsed(string fileFullName)
        {
            // Detects a lock by opening the file for read/write with FileShare.None. A missing
            // file counts as free, and any failure to open it, including access denied, counts as
            // in use.
            bool result = false;
            if (!System.IO.File.Exists(fileFullName))
            {
                return false;
            }
            FileStream fs = null;
            try
            {
                fs = System.IO.File.Open(fileFullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                result = false;
            }
            catch (Exception ex)
            {
                result = true;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            return result;
        }
        private void pa_WindowDeactivate(PowerPoint.Presentation Pres, DocumentWindow Wn)
        {
        }

        /// <summary>
        /// 重置窗口打开
        /// </summary>
        public void ResetOpenWindow()
        {
            // Clears IsWindowsOpen on the UI dispatcher about five seconds later. The wait runs on
            // a separate thread, so the caller returns at once.
            System.Threading.Thread ReLoadThread = new System.Threading.Thread(() =>
            {
                System.Threading.Thread.Sleep(5000);
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsWindowsOpen = false;
                }));
            });
            ReLoadThread.Start();
        }
        /// <summary>
        /// 线程关闭ppt程序方法
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Pres"></param>
        public void ClosePPTTheadMethod(string ID, Presentation Pres,bool IsExit)
        {
            // Acts only when closing was handed to a thread and the caller reports an exit. A
            // pending save with slides goes through SavePPTResCourse; otherwise PowerPoint is
            // exited on the UI dispatcher.
            if (IsCloseThreadPPT && IsExit)
            {
                if (IsNeedSave && this.PageSlideCount > 0)
                {
                    IsWindowsOpen = false;
                    SavePPTResCourse(PPTFileName, Pres);
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ExitCurrentPPTProcess(Pres);
                    }));
                }
            }
        }

        private void pa_PresentationClose(PowerPoint.Presentation Pres)
        {           
            //临时文件路径中打开的文件
            if (Pres.FullName.Contains(Path.GetTempPath()))
            {
                return;
            };

            //用户直接关闭PPT
            if ((Pres.Application.ActiveWindow.HWND.ToString() == CurrentID))
            {
                IsCloseSave = true;
                PageSlideCount = Pres.Slides.Count;
                // Direct save: an earlier save was recorded, the deck has slides, and no answer
                // request is pending.
                if (IsNeedSave && PageSlideCount != 0 && !IsRequestAnswer)
                {
                    SavePPTResCourse(PPTFileName, Pres);
                }
                else
                {
                    if (PageSlideCount == 0)
                    {
                        // An empty presentation is exited after a 300 ms delay, posted back to the
                        // UI dispatcher from a worker thread.
                        System.Threading.Thread newApplicationThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                        {
                            System.Threading.Thread.Sleep(300);
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ExitCurrentPPTProcess(Pres);
                            }));
                        }));
                        newApplicationThread.Start();
                    }
                    else
                    {
                        //开启线程(有线程关闭)
                        if (WindowsApplicationList != null && WindowsApplicationList[PowerPointID].CallBackEvent == null)
                        {
                            WindowsApplicationList[PowerPointID].CallBackEvent += new Action<string, PowerPoint.Presentation, bool>(ClosePPTTheadMethod);
                            //如果开启新线程的话，后面战前窗口关闭方式出错
                            WindowsApplicationList[PowerPointID].Pres = Pres;
                        }
                        // The flag is set before CloseThreadStart so that ClosePPTTheadMethod
                        // passes its check when the thread reports back.
                        IsCloseThreadPPT = true;
                        WindowsApplicationList[PowerPointID].CloseThreadStart(Pres);
                    }
                }
            }
        }
        /// <summary>
        /// 当前课件是否保存
        /// </summary>
        /// <returns></returns>
        public bool CheckIsSave()
        {
            // Counts client-side saves announced by the marker file, which holds an integer total
            // read once. With "2", the first two calls return true. The third call finds index
            // equal to total, resets both counters, deletes the file and returns false. Without
            // the file, it always returns false.
            if (File.Exists(IsFromClientSavePath))
            {
                if (ExitSaveCountTotal == 0)
                {
                    using (FileStream fs = new FileStream(IsFromClientSavePath, FileMode.Open))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            string content = sr.ReadToEnd();
                            if (!string.IsNullOrEmpty(content))
                            {
                                // Non-numeric content makes Convert.ToInt32 throw out of this
                                // method. Empty content leaves the total at zero, so the file is
                                // neither counted nor deleted.
                                ExitSaveCountTotal = Convert.ToInt32(content);
                            }
                        }
                    }
                }

                if (ExitSaveCountIndex < ExitSaveCountTotal)
                {
                    ExitSaveCountIndex++;
                    return true;
                }
                else if (ExitSaveCountTotal > 0 && ExitSaveCountIndex == ExitSaveCountTotal)
                {
                    ExitSaveCountIndex = 0;
                    ExitSaveCountTotal = 0;
                    File.Delete(IsFromClientSavePath);
                }
            }
            return false;
        }

        private void pa_PresentationSave(PowerPoint.Presentation Pres)
        {
            //客户端保存
            if (File.Exists(IsFromClientSavePath))
            {
                IsNeedSave = true;
            }
            else
            {
                // An ordinary save cancels any thread-based close that is waiting.
                IsCloseThreadPPT = false;
                //判断版本
                double version = 0;
                // A version string such as "16.0" parses to 16, and an unparsable one counts as 0.
                // Below 15, the active window's handle is compared with CurrentID; from 15 on, wid
                // stays CurrentID and the match is assumed.
                double.TryParse(Pres.Application.Version, out version);
                string wid = this.CurrentID;
                if (version < 15)
                {
                    wid = Pres.Application.ActiveWindow.HWND.ToString();
                }
                // A save during close of a deck with slides detaches ClosePPTTheadMethod, sets
                // IsCloseThread on the entry, and then saves. Removing a new delegate instance
                // works because delegates compare by target and method.
                if (wid == this.CurrentID && IsCloseSave && PageSlideCount != 0)
                {
                    if (WindowsApplicationList != null && WindowsApplicationList.ContainsKey(PowerPointID))
                    {
                        WindowsApplicationList[PowerPointID].CallBackEvent -= new Action<string, PowerPoint.Presentation, bool>(ClosePPTTheadMethod);
                        WindowsApplicationList[PowerPointID].IsCloseThread = true;
                    }
                    SavePPTResCourse(PPTFileName, Pres);
                }
                else if (IsCloseSave && PageSlideCount == 0)
                {
                    // A save during close of an empty presentation exits PowerPoint after 300 ms
                    // instead of saving.
                    System.Threading.Thread newApplicationThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                    {
                        System.Threading.Thread.Sleep(300);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ExitCurrentPPTProcess(Pres);
                        }));
                    }));
                    newApplicationThread.Start();
                }
                else if (!IsCloseSave && (wid == this.CurrentID))
                {
                    // An ordinary save of the tracked window before any close records the path and
                    // clears the answer-request flag. The later close can then save directly.
                    IsNeedSave = true;
                    this.IsRequestAnswer = false;
                    PPTFileName = Pres.FullName;
                }
            }
        }
        /// <summary>
        /// 关闭PPT回调
        /// </summary>
        /// <param name="PC"></param>
        public void ClosePPTCallBack(PPTThreadClose PC)
        {
            // Releases the presentation and application COM references held by a PPTThreadClose,
            // calling ReleaseComObject until the count reaches zero. It then nulls pa and runs two
            // collect-and-finalize passes. Errors are logged as warnings; pa is cleared either
            // way, while PC.Pres is left set.
            if (PC.pa != null)
            {
                try
                {
                    int i = 0;
                    if (PC.Pres != null)
                    {
                        i = Marshal.ReleaseComObject(PC.Pres);
                        while (i > 0)
                        {
                            i = Marshal.ReleaseComObject(PC.Pres);
                        }
                    }
                    i = Marshal.ReleaseComObject(PC.pa);
                    while (i > 0)
                    {
                        i = Marshal.ReleaseComObject(PC.pa);
                    }
                }
                catch (Exception e)
                {
                    Log.Warn(e.Message);
                }
                finally
                {
                    PC.pa = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        /// <summary>
        /// 只退出ppt，不保存
        /// </summary>
        public void ExitAndClosePPTFile()
        {
            if (pa != null)
            {
                try
                {
                    // Quits PowerPoint, releases one reference to pa and runs one collection pass.
                    // Unlike ClosePPT, it does not loop the release or touch a presentation.
                    pa.Quit();
                    Marshal.ReleaseComObject(pa);
                    pa = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception ex)
                {
                    Log.Warn("ExitAndClosePPTFile" + ex.Message);
                }
            }
        }
        /// <summary>
        /// 关闭ppt
        /// </summary>
        public void ClosePPT(PowerPoint.Presentation Pres = null)
        {
            // Same release loop as ClosePPTCallBack, but for this instance's pa and an optional
            // presentation. When pa is null, nothing is released, not even Pres.
            if (pa != null)
            {
                try
                {
                    int i = 0;
                    if (Pres != null)
                    {
                        i = Marshal.ReleaseComObject(Pres);
                        while (i > 0)
                        {
                            i = Marshal.ReleaseComObject(Pres);
                        }
                    }
                    i = Marshal.ReleaseComObject(pa);
                    while (i > 0)
                    {
                        i = Marshal.ReleaseComObject(pa);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn(ex.Message);
                }
                finally
                {
                    pa = null;

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                } 
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="resfilename"></param>
        /// <param name="Pres"></param>
        public void SavePPTResCourse(string resfilename, PowerPoint.Presentation Pres)
        {
            //保存之后 刷新课件素材状态
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // ExitCurrentPPTProcess runs synchronously on the UI thread through
                // Dispatcher.Invoke, so it finishes before either follow-up branch starts.
                ExitCurrentPPTProcess(Pres);
            }));
            if (EditPPTCallBackEvent != null)
            {
                // With an edit callback set, the callback runs once on a new thread after 300 ms.
                // If the previous callback thread is still alive, the method returns and this save
                // triggers nothing more.
                if (EditSaveThread != null)
                {
                    if (EditSaveThread.IsAlive)
                    {
                        return;
                    }
                }
                EditSaveThread = new System.Threading.Thread(() =>
                {
                    System.Threading.Thread.Sleep(300);
                    EditPPTCallBackEvent();
                });
                EditSaveThread.Start();
            }
            else
            {
                // Without a callback, a thread polls every 800 ms until FileIsUsed reports the
                // file free. It then publishes CreateCoursewareEvent on the UI dispatcher.
                System.Threading.Thread newApplicationThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    //检测是否已经关闭该文档
                    var iseffectlived = FileIsUsed(resfilename);
                    while (iseffectlived)
                    {
                        System.Threading.Thread.Sleep(800);
                        iseffectlived = FileIsUsed(resfilename);
                    }
                    string p = Path.GetDirectoryName(resfilename);
                    // The id is the last folder name. For example,
                    // ...\Courseware\<guid>\Chapter.pptx gives <guid>, the folder created in
                    // StartPPTCourse.
                    string id = p.Substring(p.LastIndexOf('\\') + 1);
                    //添加教材信息，课件保存为临时课件
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        App.GetEvent<CreateCoursewareEvent>().Publish(new Tuple<TeachingChapter, string, bool, string, bool>(this.SelectTeachingChapter, resfilename, true, id, false));
                    }));
                }));
                newApplicationThread.Start();
            }
        }

        /// <summary>
        /// 判断是否存在PPT进程
        /// </summary>
        /// <returns></returns>
        public bool IsExistPPTProcess()
        {
            bool result = false;
            try
            {
                // Returns true if any process named powerpnt is running. Errors while listing
                // processes give false.
                var pslist = Process.GetProcessesByName("powerpnt");
                for (int i = 0; i < pslist.Length; i++)
                {
                    if (pslist[i].ProcessName.ToLower() == "powerpnt")
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// 判断是否安装Office
        /// </summary>
        /// <returns></returns>
        public bool IsInstallOffice(out string office_Version, out string office_Path, out string extension)
        {
            // True only when the probe found both a path and a version label; otherwise both
            // outputs stay empty. The extension is passed through whatever the result.
            bool result = false;
            string str_OfficePath = string.Empty;
            string str_OfficeVersion = string.Empty;
            office_Version = office_Path = string.Empty;
            GetOfficePath(out str_OfficePath, out str_OfficeVersion,out extension);
            if (!(string.IsNullOrEmpty(str_OfficePath) || string.IsNullOrEmpty(str_OfficeVersion)))
            {
                result = true;
                office_Version = str_OfficeVersion;
                office_Path = str_OfficePath;
            }
            return result;
        }

        private static void GetOfficePath(out string str_OfficePath, out string str_OfficeVersion,out string extension)
        {
            string strRegPath = string.Empty;
            string ExePath = string.Empty;
            string RegPathValue = "Path";
            object objValue = null;
            RegistryValueKind rvk;
            RegistryKey reg = null;
            RegistryKey regsub = null;
            // Probes HKLM PowerPoint InstallRoot keys from Office 8.0 up to 20.0 and stops at the
            // first key that opens. The extension starts as ".ppt", and every block from 12.0 on
            // sets ".pptx".
            extension = ".ppt";
            try
            {
                reg = Registry.LocalMachine;
                if (regsub == null)//Office 97
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\8.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office97";
                    RegPathValue = "OfficeBin";
                }

                if (regsub == null)//Office 2000
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\9.0\PowerPoint\InstallRoot", false);
                    ExePath = "Pffice2000";
                    RegPathValue = "Path";
                }

                if (regsub == null)//Office XP
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\10.0\PowerPoint\InstallRoot", false);
                    ExePath = "OfficeXP";
                    RegPathValue = "Path";
                }

                if (regsub == null)//Office 2003
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\11.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2003";
                    RegPathValue = "Path";
                    // For 11.0, the value is read at once. If that throws, the key is dropped and
                    // probing continues with 12.0.
                    try
                    {
                        objValue = regsub.GetValue(RegPathValue);
                        rvk = regsub.GetValueKind(RegPathValue);

                    }
                    catch (Exception exinstall)
                    {
                        regsub = null;
                    }

                }
                if (regsub == null)//Office 2007
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2007";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }
                if (regsub == null)//Office 2010
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\14.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2010";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }
                if (regsub == null)//Office 2011
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\15.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2011";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }
                if (regsub == null)//Office 2012
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\16.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2012";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }
                if (regsub == null)//Office 2013
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\17.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2013";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }
                if (regsub == null)//Office 2014
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\18.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2014";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }
                if (regsub == null)//Office 2015
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\19.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2015";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }
                if (regsub == null)//Office 2016
                {
                    regsub = reg.OpenSubKey(@"SOFTWARE\Microsoft\Office\20.0\PowerPoint\InstallRoot", false);
                    ExePath = "Office2016";
                    RegPathValue = "Path";
                    extension = ".pptx";
                }

                // Only a string value is taken: "OfficeBin" for 8.0, "Path" otherwise. When no key
                // opened, regsub is null here, the exception is caught, and the path stays empty.
                objValue = regsub.GetValue(RegPathValue);
                rvk = regsub.GetValueKind(RegPathValue);
                if (rvk == RegistryValueKind.String)
                {
                    strRegPath = objValue.ToString();
                }
            }
            catch (Exception e)
            {

            }
            finally
            {
                if (reg != null)
                {
                    reg.Close();
                    reg = null;
                }
                if (regsub != null)
                {
                    {
                        regsub.Close();
                        regsub = null;
                    }
                }
            }
            // The version output is the label of the last block tried, for example "Office2016"
            // when nothing opened. For that reason, IsInstallOffice also requires a non-empty
            // path.
            str_OfficePath = strRegPath;
            str_OfficeVersion = ExePath;
        }
    }
}
