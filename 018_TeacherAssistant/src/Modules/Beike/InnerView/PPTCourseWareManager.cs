/*
 * Opens a courseware PowerPoint file in an external PowerPoint process and detects when editing
 * has ended. A lazily created shared instance holds the file path, the selected chapter, and MD5
 * hashes taken before and after editing. StartPPTCourse and EditPPTCourse refuse to start while a
 * session is flagged open. Otherwise they write the chapter ids to a temp text file and a user
 * data file, launch POWERPNT.EXE, and start a thread running CheckPPTFileExist, which waits for
 * the file to become locked and then unlocked. Comparing the two hashes then decides between the
 * edit callback or a CreateCoursewareEvent, and the recover callback or deleting the file's
 * folder. When PPTVersion is unknown, probing the Office install roots in the registry supplies
 * the .ppt or .pptx extension.
 */
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using System;
using System.IO;
using System.Diagnostics;
using TeacherAssistant.Models;
using System.Reflection;
using Quanevel.Common.Utility;
using System.Security.Cryptography;
using System.Windows;
using Microsoft.Win32;
using System.Threading;
using Quanevel.Common.Controls;
using TeacherAssistant.Events;
using System.ServiceModel.Syndication;
using Microsoft.Office.Core;
namespace TeacherAssistant.Modules.Beike.InnerView
{
    /// <summary>
    /// PPT课件管理类
    /// </summary>
    public partial class PPTCourseWareManager
    {
        /// <summary>
        /// Backing field for Instance, created on the first read and reused after that.
        /// </summary>
        static PPTCourseWareManager _PPTCourseWareManager;
        /// <summary>
        /// 实例
        /// </summary>
        public static PPTCourseWareManager Instance
        {
            get
            {
                if (_PPTCourseWareManager == null)
                {
                    _PPTCourseWareManager = new PPTCourseWareManager();
                }

                return _PPTCourseWareManager;
            }
        }

        /// <summary>
        /// Ppt课件路径
        /// </summary>
        private string _PPTCourseWarePath;

        /// <summary>
        /// Ppt课件路径
        /// </summary>
        public string PPTCourseWarePath
        {
            get
            {
                return this._PPTCourseWarePath;
            }
            set
            {
                this._PPTCourseWarePath = value;
            }
        }

        /// <summary>
        /// 编辑前的md5
        /// </summary>
        private string _FirstMd5;

        /// <summary>
        /// Hash taken in StartPPTDocument before PowerPoint opens the file. CheckPPTFileExist
        /// compares it with EndMd5 to decide whether the file was changed.
        /// </summary>
        public string FirstMd5
        {
            get
            {
                return this._FirstMd5;
            }
            set
            {
                this._FirstMd5 = value;
            }
        }

        /// <summary>
        /// 编辑后的md5
        /// </summary>
        private string _EndMd5;

        /// <summary>
        /// Hash taken by CheckPPTFileExist once PowerPoint has released the file.
        /// </summary>
        public string EndMd5
        {
            get
            {
                return this._EndMd5;
            }
            set
            {
                this._EndMd5 = value;
            }
        }


        /// <summary>
        /// 拷贝后的md5
        /// </summary>
        private string _CopyMd5;

        /// <summary>
        /// Compared in the abort handler of CheckPPTFileExist. If the file still hashes to this
        /// value, its whole folder is deleted.
        /// </summary>
        public string CopyMd5
        {
            get
            {
                return this._CopyMd5;
            }
            set
            {
                this._CopyMd5 = value;
            }
        }

        /// <summary>
        /// 课件ID
        /// </summary>
        private string _PPTCourseID;

        /// <summary>
        /// Sent as the fourth item of the CreateCoursewareEvent tuple when a changed file is
        /// reported with no edit callback set.
        /// </summary>
        public string PPTCourseID
        {
            get
            {
                return this._PPTCourseID;
            }
            set
            {
                this._PPTCourseID = value;
            }
        }

        /// <summary>
        /// Static session flag. StartPPTDocument sets it and CheckPPTFileExist clears it at the
        /// end. Start and edit calls reset it first when no powerpnt process is running, so a flag
        /// left over from a session that never finished does not block new sessions.
        /// </summary>
        public static bool IsWindowsOpen = false;
        /// <summary>
        /// Watcher thread running CheckPPTFileExist. StartPPTCourse aborts a live one before
        /// replacing it, while EditPPTCourse replaces it directly.
        /// </summary>
        public Thread PPTThread = null;

        /// <summary>
        /// 类型为 Action 的Event
        /// 编辑课件的回调
        /// </summary>
        public static Action EditPPTCallBackEvent = null;

        /// <summary>
        /// 类型为 Action 的Event
        /// 编辑课件还原的回调
        /// </summary>
        public static Action EditRecoverCallBackEvent = null;


        /// <summary>
        /// Version number that picks the file format: below 12 gives .ppt and 12 or above gives
        /// .pptx. A value of zero or less makes GetPPTExtension fall back to the registry probe.
        /// </summary>
        public double PPTVersion;

        /// <summary>
        /// 当前选择的章节
        /// </summary>
        public TeachingChapter SelectTeachingChapter = null;


        #region 课件模式

        /// <summary>
        /// 课件临时地址
        /// </summary>
        public string PreParePPTPath
        {
            get
            {
                // Per-user folder under the application base directory. For example, user id 42
                // gives BaseDirectory\Users\42\Courseware\PreparePPTDirectory.
                return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\PreparePPTDirectory", App.Current.UserId));
            }
        }

        /// <summary>
        /// Copies sourcefile into the prepare folder under a fresh name, creating the folder when
        /// needed. Any failure is logged and swallowed, so callers get no sign that the copy did
        /// not happen.
        /// </summary>
        public void CopyPreparePPTDir(string sourcefile)
        {
            try
            {
                if (!Directory.Exists(this.PreParePPTPath))
                {
                    Directory.CreateDirectory(this.PreParePPTPath);
                }

                var fileExtension = ".pptx";

                // PPTVersion 11 gives a .ppt copy, and 12, 14 or the default 0 gives .pptx.
                if (this.PPTVersion < 12)
                {
                    fileExtension = ".ppt";
                }
                // The "N" format is 32 hex digits without hyphens, so each copy gets a distinct
                // file name and earlier copies stay in the folder.
                var filename = System.Guid.NewGuid().ToString("N");

                var fullfileName = Path.Combine(this.PreParePPTPath, filename + fileExtension);
                File.Copy(sourcefile, fullfileName, true);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("CopyPreparePPTDir:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the first entry Directory.GetFiles lists. That order is not guaranteed, so with
        /// several copies present any one of them may come back. Returns an empty string when the
        /// folder is missing or empty.
        /// </summary>
        public string GetPrepareFile()
        {
            if (Directory.Exists(this.PreParePPTPath))
            {
                var files = Directory.GetFiles(this.PreParePPTPath);
                if (files.Length > 0)
                {
                    return files[0];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Removes the folder and everything in it. Does nothing when the folder does not exist.
        /// </summary>
        public void DeletePrepareDir()
        {
            if (Directory.Exists(this.PreParePPTPath))
            {
                Directory.Delete(this.PreParePPTPath,true);
            }
        }

        public void CreatePreparePPT()
        {
            new Thread(() =>
            {
                try
                {
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("CreatePreparePPT:" + ex.Message);
                    CreatePrepareCallback(string.Empty, false);
                    return;
                }
            }).Start();
        }
        #endregion

        /// <summary>
        /// 直接打开ppt课件
        /// </summary>
        public void StartPPTDocument()
        {
            // The flag is set before hashing and launching, so a start or edit call arriving
            // meanwhile sees the session as open.
            IsWindowsOpen = true;
            // Baseline hash, taken before PowerPoint can touch the file.
            this.FirstMd5 = SerializableHelper.GetMD5HashFromFile(this.PPTCourseWarePath);
            System.Diagnostics.Process m_Process = new System.Diagnostics.Process();
            m_Process.EnableRaisingEvents = false;
            // The executable is named without a directory, so Process.Start has to resolve it. The
            // path is quoted so that spaces in it survive as one argument.
            m_Process.StartInfo.FileName = "POWERPNT.EXE";
            m_Process.StartInfo.Arguments = "\"" + this.PPTCourseWarePath + "\"";
            m_Process.Start();
        }

        /// <summary>
        /// 将教材id和章节id写入临时文件中
        /// </summary>
        public void WriteTeacherChapter()
        {
            // Fixed folder under the user temp path, created on demand. FileMode.Create truncates
            // any earlier contents, so the file always holds just two lines: the textbook id, then
            // the chapter id. SelectTeachingChapter must be set before this is called.
            var dirPath = Path.Combine(Path.GetTempPath(), "TeacherAssisantAddin");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            var teacherCharpterPath = Path.Combine(dirPath, "TeacherCharpter.txt");
            using (FileStream TA_FileStream = new FileStream(teacherCharpterPath, FileMode.Create))
            {
                using (StreamWriter TA_StreamWriter = new StreamWriter(TA_FileStream))
                {
                    TA_StreamWriter.WriteLine(this.SelectTeachingChapter.TextbookId);
                    TA_StreamWriter.WriteLine(this.SelectTeachingChapter.ChapterId);
                }
            }
        }

        /// <summary>
        /// 获取ppt的版本号
        /// </summary>
        public void GetPPTExtension(out string extension)
        {
            // PPTVersion 14 gives ".pptx" and 11 gives ".ppt". At zero or below, the extension
            // from the registry probe is used and the probed path and version are discarded.
            if (PPTVersion > 0)
            {
                if (this.PPTVersion < 12)
                {
                    extension = ".ppt";
                }
                else
                {
                    extension = ".pptx";
                }
            }
            else
            {
                string str_OfficePath = string.Empty;
                string str_OfficeVersion = string.Empty;
                this.IsInstallOffice(out str_OfficeVersion, out str_OfficePath, out extension);
            }
            
        }

        /// <summary>
        /// 检测是否安装了PPT
        /// </summary>
        /// <returns></returns>
        public bool IsInstallOffice(out string office_Version, out string office_Path, out string extension)
        {
            bool flag = false;
            string str_OfficePath = string.Empty;
            string str_OfficeVersion = string.Empty;
            office_Version = string.Empty;
            office_Path = string.Empty;

            // 不用判断是否小于office13
            GetOfficePath(out str_OfficePath, out str_OfficeVersion, out extension);
            // Succeeds only when a path was read. For example, when no InstallRoot key exists, the
            // version label is still set to the last probed name but the path stays empty, so this
            // returns false.
            if (!string.IsNullOrEmpty(str_OfficePath) && !string.IsNullOrEmpty(str_OfficeVersion))
            {
                flag = true;
                office_Version = str_OfficeVersion;
                office_Path = str_OfficePath;
            }
            return flag;
        }

        /// <summary>  
        /// 获取ppt的版本号，用于区分用哪个安装包
        /// </summary>  
        /// <param name="str_OfficePath">office安装路径</param>  
        /// <param name="str_OfficeVersion">office版本</param>  
        private static void GetOfficePath(out string str_OfficePath, out string str_OfficeVersion,out string extension)
        {
            // Probes HKLM PowerPoint InstallRoot keys in rising order from 8.0 to 20.0, skipping
            // 13.0, and stops at the first key that opens. The 8.0 key is read at OfficeBin and
            // the others at Path. Each block from 12.0 on sets .pptx even when its key is absent,
            // so only a hit on 8.0 through 11.0 keeps .ppt. For example, with only 14.0 present,
            // the 12.0 and 14.0 blocks run and the result is "Office2010" with .pptx.
            string officePath = string.Empty;
            string officeVersion = string.Empty;
            string sLocation = "Path";

            //我们要引用的注册表项的路径
            //与该路径下的具体信息。 office97的注册表位置不适用，自11.0开始可用
            Microsoft.Win32.RegistryKey RKey = null;
            Microsoft.Win32.RegistryKey RCKey = null;
            object value = null;
            RegistryValueKind kind;
            // Starting value. It survives only if a key from 8.0 to 11.0 is the one found.
            extension = ".ppt";

            try
            {
                RKey = Microsoft.Win32.Registry.LocalMachine;
                //office97
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\8.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office97";
                    sLocation = "OfficeBin";
                }
                //office2000
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\9.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Pffice2000";
                    sLocation = "Path";
                }
                //officexp
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\10.0\PowerPoint\InstallRoot", false);
                    officeVersion = "OfficeXP";
                    sLocation = "Path";
                }
                //office2003
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\11.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2003";
                    sLocation = "Path";
                    // For 11.0 the value is read right away. If the key is missing or has no Path
                    // value, the read throws and RCKey becomes null, so probing continues with
                    // 12.0.
                    try
                    {
                        value = RCKey.GetValue(sLocation);
                        kind = RCKey.GetValueKind(sLocation);
                    }
                    catch (Exception ex)
                    {
                        RCKey = null;
                    }
                }

                //office2007
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2007";
                    sLocation = "Path";
                    extension = ".pptx";
                }
                //office2010
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\14.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2010";
                    sLocation = "Path";
                    extension = ".pptx";
                }
                //office2011
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\15.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2011";
                    sLocation = "Path";
                    extension = ".pptx";
                }
                //office2012
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\16.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2012";
                    sLocation = "Path";
                    extension = ".pptx";
                }
                //office2013
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\17.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2013";
                    sLocation = "Path";
                    extension = ".pptx";
                }
                //office2014
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\18.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2014";
                    sLocation = "Path";
                    extension = ".pptx";
                }
                //office2015
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\19.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2015";
                    sLocation = "Path";
                    extension = ".pptx";
                }
                //office2016
                if (RCKey == null)
                {
                    RCKey = RKey.OpenSubKey(@"SOFTWARE\Microsoft\Office\20.0\PowerPoint\InstallRoot", false);
                    officeVersion = "Office2016";
                    sLocation = "Path";
                    extension = ".pptx";
                }

                // When every probe failed, RCKey is null here and the exception is swallowed
                // below, leaving the path empty while the version and extension keep the last
                // probed values.
                value = RCKey.GetValue(sLocation);
                kind = RCKey.GetValueKind(sLocation);

                // Only a plain string value yields a path. Any other value kind leaves officePath
                // empty.
                if (kind == RegistryValueKind.String)
                {
                    officePath = value.ToString();
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Both keys are closed whether or not the probe succeeded.
                if (RKey != null)
                {
                    RKey.Close();
                    RKey = null;
                }
                if (RCKey != null)
                {
                    RCKey.Close();
                    RCKey = null;
                }
            }
            str_OfficePath = officePath;
            str_OfficeVersion = officeVersion;
        }


        /// <summary>
        /// 新建PPT课件
        /// </summary>
        /// <param name="TeacherWareChapter"></param>
        public void StartPPTCourse(TeacherAssistant.Models.TeachingChapter TeacherWareChapter)
        {
            // Clears callbacks left by an earlier edit, so this new-course session reports through
            // CreateCoursewareEvent and its cleanup branch instead.
            EditPPTCallBackEvent = null;
            EditRecoverCallBackEvent = null;

            // If no powerpnt process exists, the session flag cannot be accurate, so it is cleared
            // before the check below.
            if (!IsExistPPTProcess())
            {
                IsWindowsOpen = false;
            }

            // 如果当前正在编辑页面则先弹出提示信息不允许创建新课件
            if (IsWindowsOpen == true)
            {
                Msg.ShowInfo("当前正在编辑其它课件！请关闭后重试！");
            }
            else
            {
                this.SelectTeachingChapter = TeacherWareChapter;

                // 写课件表格id和脚本ID到文件  
                this.WriteTeacherChapter();

                // 传递用户信息到ppt
                this.PassParamToPPTAddin();

                // StartPPTDocument and the watcher both use PPTCourseWarePath as it stands after
                // this call.
                if (this.CreatePPTDocument())
                {
                    // Stops the previous watcher. Its abort handler deletes the watched file's
                    // folder only when the file still hashes to CopyMd5.
                    if (this.PPTThread != null && PPTThread.IsAlive)
                    {
                        PPTThread.Abort();
                    }

                    // 打开ppt课件
                    this.StartPPTDocument();

                    // 轮询课件ppt的状态
                    this.PPTThread = new Thread(new ParameterizedThreadStart(CheckPPTFileExist));
                    // A background thread does not keep the process alive after the application
                    // exits.
                    PPTThread.IsBackground = true;
                    this.PPTThread.Start(this.PPTCourseWarePath);
                }
            }
        }


        /// <summary>
        /// Opens an existing file for editing. It stores the two callbacks, either of which may be
        /// null, so that CheckPPTFileExist can report through them.
        /// </summary>
        public void EditPPTCourse(string filename, TeachingChapter SelectedTeaching, Action CallBackEvent = null, Action RecoverEvent = null)
        {

            if (!IsExistPPTProcess())
            {
                IsWindowsOpen = false;
            }

            // 如果当前正在编辑页面则先弹出提示信息不允许创建新课件
            if (IsWindowsOpen == true)
            {
                Msg.ShowInfo("当前正在编辑其它课件！请关闭后重试！");
            }
            else
            {
                // 编辑完成后的回调函数
                EditPPTCallBackEvent = CallBackEvent;
                EditRecoverCallBackEvent = RecoverEvent;

                // 当前选择章节
                this.SelectTeachingChapter = SelectedTeaching;

                // 写课件表格id和脚本ID到文件  
                this.WriteTeacherChapter();

                // 传递用户信息到ppt
                this.PassParamToPPTAddin();

                // The path is assigned before StartPPTDocument, because that method hashes and
                // launches this path.
                this.PPTCourseWarePath = filename;

                // 打开ppt课件
                this.StartPPTDocument();

                // 轮询课件ppt的状态
                this.PPTThread = new Thread(new ParameterizedThreadStart(CheckPPTFileExist));
                this.PPTThread.Start(this.PPTCourseWarePath);
            }
        }

        /// <summary>
        /// 选择课件章节弹出课件页面,
        /// </summary>
        public void CheckPPTFileExist(object obj)
        {
            // Works in two phases, polling once a second: first until the file is locked, meaning
            // PowerPoint has opened it, then until it is unlocked again. If the file does not
            // exist, this returns at once and leaves IsWindowsOpen true until a later call finds
            // no powerpnt process.
            var pptpath = obj.ToString();
            if (!File.Exists(pptpath))
            {
                return;
            }

            var flag = FileHelper.IsFileLocked(new FileInfo(pptpath));
            try
            {
                while (!flag)
                {
                    Thread.Sleep(1000);
                    flag = FileHelper.IsFileLocked(new FileInfo(pptpath));
                }
            }
            catch (ThreadAbortException abortException)
            {
                // Reached when StartPPTCourse aborts this watcher during the first phase. The
                // runtime raises the abort again at the end of this block, so the rest of the
                // method does not run.
                var md5 = SerializableHelper.GetMD5HashFromFile(pptpath);

                if (md5 == this.CopyMd5)
                {
                    var dir = Path.GetDirectoryName(pptpath);

                    Directory.Delete(dir, true);
                }
            }

            // Second phase: wait for PowerPoint to release the file.
            while (flag)
            {
                Thread.Sleep(1000);
                flag = FileHelper.IsFileLocked(new FileInfo(pptpath));
            }

            this.EndMd5 = SerializableHelper.GetMD5HashFromFile(pptpath);
            // A different hash means the file was saved with changes.
            if (this.FirstMd5 != this.EndMd5)
            {
                if (EditPPTCallBackEvent != null)
                {
                    EditPPTCallBackEvent();
                }
                else
                {
                    // This runs on the watcher thread, so the event is queued to the UI dispatcher
                    // and published asynchronously. The tuple carries the chapter, the file path,
                    // true, the course id and false.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        App.GetEvent<CreateCoursewareEvent>().Publish(new Tuple<TeachingChapter, string, bool, string, bool>(this.SelectTeachingChapter
                                      , pptpath, true, this.PPTCourseID, false));

                    }));
                }
            }
            else
            {
                // The hashes match, so the file was not changed.
                if (EditRecoverCallBackEvent != null)
                {
                    EditRecoverCallBackEvent();
                }

                // With no callbacks set, the file's whole folder is deleted on a separate thread
                // after one second. Any error there is only logged.
                if (EditPPTCallBackEvent == null && EditRecoverCallBackEvent == null)
                {
                    new Thread(() =>
                    {
                        try
                        {
                            Thread.Sleep(1000);
                            var dir = Path.GetDirectoryName(pptpath);

                            Directory.Delete(dir, true);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error("删除PPT文件：" + ex.Message);
                        }

                    }).Start();
                }
            }
            // Cleared last, so the next start or edit call is allowed through.
            IsWindowsOpen = false;
        }

        /// <summary>
        /// 传递信息
        /// </summary>
        private void PassParamToPPTAddin()
        {
            try
            {
                // Stores the user, book id and chapter id in a data file named userdata in the
                // base directory. Any failure is only logged, so PowerPoint still launches without
                // these values.
                string tempPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "userdata");

                DatEx dat = new DatEx(tempPath);
                dat.SetData("userinfo", App.User);
                dat.SetData("bookid", this.SelectTeachingChapter.TextbookId);
                dat.SetData("chapterid", this.SelectTeachingChapter.ChapterId);
                dat.SaveDataInfo("");

                Logger.Log.Info("启动PPT课件，初始教材id = " + this.SelectTeachingChapter.TextbookId + ", 章节id = " + this.SelectTeachingChapter.ChapterId);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("启动PPT课件时写入传递的参数失败" + ex.ToString());
            }
        }

        public bool IsExistPPTProcess()
        {
            bool flag = false;
            try
            {
                // Stops at the first process whose lowercased name is "powerpnt". Any exception
                // leaves the result false.
                Process[] ps = System.Diagnostics.Process.GetProcessesByName("powerpnt");
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps[i].ProcessName.ToLower() == "powerpnt")
                    {
                        flag = true;
                        break;
                    }
                }
            }
            catch { }
            return flag;
        }
    }
}
