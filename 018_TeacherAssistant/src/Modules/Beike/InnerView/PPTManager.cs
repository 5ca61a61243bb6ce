/*
 * Builds slide preview images for a courseware item and watches a PowerPoint session until it
 * closes. CreatePPTThumbnail works in Users\<user>\Courseware\<CourseID> and
 * TempPreview\<CourseID> beside the assembly. In archive mode it unpacks a zip and copies its
 * Thumbnails folder. Otherwise it opens the presentation through late-bound COM and exports each
 * slide to JPG. Either way, page_1.jpg becomes Thumbnail.jpg. PPTThreadClose polls on a thread
 * until the PowerPoint window disappears, checks whether the file is still locked, and reports the
 * outcome through CallBackEvent on the UI dispatcher.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Office.Interop.PowerPoint;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Quanevel.Common.Utility;
namespace TeacherAssistant.Modules.Beike.InnerView
{
    public class PPTManager
    {
        /// <summary>
        /// Static and shared by every caller. It must be set before CreatePPTThumbnail runs,
        /// because it names both the courseware folder and the preview folder.
        /// </summary>
        public static string CourseID;

        /// <summary>
        /// 生成ppt缩略图
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <param name="MD5">MD5码</param>
        /// <returns>目录名</returns>
        public static string CreatePPTThumbnail(string filename, ref string MD5, bool IsZip = false)
        {
            // Returns the courseware folder in both modes, except an empty string when a
            // presentation has no slides or cannot be opened. MD5 changes only in archive mode, and only when a
            // matching file is found.
            string path = string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, CourseID);
            // Resolved against the folder of the executing assembly, not the current directory.
            string dir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path);
            if (IsZip)
            {
                string standardPath = Path.GetDirectoryName(filename);
                // GetFiles with a three-letter extension pattern such as *.ppt also matches .pptx.
                // The folder of the first match in the courseware folder is removed before unpacking.
                string[] pptFiles = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.ppt", SearchOption.AllDirectories) : new string[0];
                if (pptFiles.Length > 0)
                {
                    string pptDir = Path.GetDirectoryName(pptFiles[0]);
                    Directory.Delete(pptDir, true);
                }

                Ziplib.UnZip(filename, dir, "ZIP_PASSWORD_PLACEHOLDER", false);

                string[] pptDirs = Directory.GetFiles(dir, "*.ppt", SearchOption.AllDirectories);
                if (pptDirs.Length > 0)
                {
                    MD5 = SerializableHelper.GetMD5HashFromFile(pptDirs[0]);
                }

                // Thumbnails are read from dir\<top folder of the archive>\Thumbnails. GetFiles
                // throws if that folder does not exist.
                string unzippath = Ziplib.GetUnZipTopFolderName(filename, "ZIP_PASSWORD_PLACEHOLDER");
                string temppath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    string.Format(@"TempPreview\{0}", CourseID));

                if (!Directory.Exists(temppath))
                {
                    Directory.CreateDirectory(temppath);
                }
                else
                {
                    // Only files are removed here. Subfolders of the preview folder are left in
                    // place.
                    string[] fs = Directory.GetFiles(temppath);
                    foreach (var f in fs)
                    {
                        File.Delete(f);
                    }
                }

                string[] files = Directory.GetFiles(Path.Combine(dir, unzippath, "Thumbnails"));
                foreach (var fn in files)
                {
                    // The copy does not overwrite, which works because the preview folder was just
                    // emptied.
                    File.Copy(fn, Path.Combine(temppath, Path.GetFileName(fn)));
                }

                string pagefirst = Path.Combine(temppath, "page_1.jpg");

                string thumbnail = Path.Combine(dir, "Thumbnail.jpg");
                // The old thumbnail is removed first. If the archive has no page_1.jpg, no
                // thumbnail is left afterwards.
                if (File.Exists(thumbnail))
                {
                    File.Delete(thumbnail);
                }

                if (File.Exists(pagefirst))
                {
                    File.Copy(pagefirst, thumbnail);
                }

                return dir;
            }
            else
            {
                string pptPath = filename;
                // Opened read-only. A null result, from a missing PowerPoint registration or a
                // failed open, counts as zero slides and returns an empty string.
                PowerPoint.Presentation pptPres = GetPowerPoint(pptPath, MsoTriState.msoTrue);
                int count = pptPres == null ? 0 : pptPres.Slides.Count;
                if (count == 0) return "";
                string temppath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                              string.Format(@"TempPreview\{0}", CourseID));

                if (Directory.Exists(temppath))
                {
                    string[] fs = Directory.GetFiles(temppath);
                    foreach (var f in fs)
                    {
                        File.Delete(f);
                    }

                }
                else
                {
                    Directory.CreateDirectory(temppath);

                }

                string thumbnail = Path.Combine(dir, "Thumbnail.jpg");
                if (File.Exists(thumbnail))
                {
                    File.Delete(thumbnail);
                }
                // Writes one 640x480 JPG per slide into the preview folder. The loop below expects
                // the exported files to be named 幻灯片N.JPG.
                pptPres.Export(temppath, "jpg", 640, 480);
                pptPres.Close();

                string[] files = Directory.GetFiles(temppath);

                string name = string.Empty;
                string src = string.Empty;
                // Renames by number. For example, three exported files give i = 1, 2, 3 and
                // produce page_1.jpg to page_3.jpg. Each file is copied and then deleted instead
                // of moved.
                for (int i = 1; i < files.Length + 1; i++)
                {
                    src = Path.Combine(temppath, string.Format("幻灯片{0}.JPG", i));
                    if (File.Exists(src))
                    {
                        name = Path.Combine(temppath, string.Format("page_{0}.jpg", i));
                        File.Copy(src, name);
                        File.Delete(src);
                    }
                }


                string pagefirst = Path.Combine(temppath, "page_1.jpg");

                if (File.Exists(pagefirst))
                {
                    File.Copy(pagefirst, thumbnail);
                }


                return dir;
            }
        }

        /// <summary>
        /// Starts PowerPoint through its ProgID with late binding. Open receives the file name, the
        /// read-only flag, msoFalse for untitled and msoFalse for the window flag, so no
        /// presentation window is shown. Any exception returns null.
        /// </summary>
        public static PowerPoint.Presentation GetPowerPoint(string FileName, MsoTriState pptReadOnly)
        {
            try
            {
                Type type = Type.GetTypeFromProgID("PowerPoint.Application");

                // Null when the PowerPoint.Application ProgID is not registered.
                if (type == null) return null;

                //动态实例化PowerPoint

                object objApp = Activator.CreateInstance(type);

                //获取Presentations对象

                object objBooks = type.InvokeMember("Presentations", BindingFlags.GetProperty, null, objApp, null);

                //调用Presentations的Open方法,打开一个现存的演示文稿

                object objBook = objBooks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, objBooks, new object[] { FileName, pptReadOnly, MsoTriState.msoFalse, MsoTriState.msoFalse });

                return (PowerPoint.Presentation)objBook;
            }
            catch
            {
                return null;
            }
        }
    }
    /// <summary>
    /// State for one watcher thread. ClosePPTThread sets IsCloseThread, and both polling loops
    /// check it on each pass.
    /// </summary>
    public class PPTThreadClose
    {
        /// <summary>
        /// 关闭课件线程
        /// </summary>
        public bool IsCloseThread = false;

        public Action<string, PowerPoint.Presentation, bool> CallBackEvent;

        public System.Threading.Thread pptThread;

        /// <summary>
        /// Sets SleepTime in CloseThreadStart. Under 30 slides gives 600 ms. Otherwise it is 150 ms
        /// per slide, so 40 slides give 6000 ms.
        /// </summary>
        public int PageSlideCount;//备课课件页数
        public int SleepTime = 1500;
        public System.Threading.CancellationTokenSource tokenSource;


        private string _ID;
        public string ID { get { return _ID; } set { _ID = value; } }

        private PowerPoint.Application _pa;
        public PowerPoint.Application pa
        {
            get { return _pa; }
            set { _pa = value; }
        }

        private Presentation _Pres;
        public Presentation Pres
        {
            get { return _Pres; }
            set { _Pres = value; }
        }

        private string _ApplicationName;
        public string ApplicationName
        {
            get { return _ApplicationName; }
            set { _ApplicationName = value; }
        }

        private string _PPTFile;
        public string PPTFile
        {
            get { return _PPTFile; }
            set { _PPTFile = value; }
        }

        /// <summary>
        /// Matches a top-level window by exact title. A null class name matches any class, and zero
        /// means no window was found.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindow")]
        private extern static IntPtr FindWindow(string lpClassName, string lpWindowName);


        /// <summary>
        /// 关闭课件线程,
        /// </summary>
        public void ClosePPTThread()
        {
            if (this.pptThread != null && this.pptThread.IsAlive)
            {
                this.IsCloseThread = true;
            }
        }

        /// <summary>
        /// Does nothing while a watcher is alive. Otherwise it clears any old close request and
        /// computes the wait from the slide count.
        /// </summary>
        public void CloseThreadStart(PowerPoint.Presentation Pres)
        {
            if (this.pptThread != null && this.pptThread.IsAlive)
            {
                return;
            }

            this.IsCloseThread = false;
            if (this.PageSlideCount < 30)
            {
                this.SleepTime = 600;
            }
            else
            {
                this.SleepTime = this.PageSlideCount * 150;
            }
            this.pptThread = new System.Threading.Thread(() =>
            {
                var flag = false;

                while (true)
                {
                    // Polls every 1.5 s. A close request ends the loop with false.
                    System.Threading.Thread.Sleep(1500);

                    if (this.IsCloseThread)
                    {
                        flag = false;
                        break;
                    }

                    // When no window titled exactly "Microsoft PowerPoint" remains, the loop waits
                    // SleepTime and then checks the file. If the file is still locked the result
                    // is false, and if it is released the result is true.
                    System.IntPtr ptr = PPTThreadClose.FindWindow(null, "Microsoft PowerPoint");
                    if (ptr.ToInt32() == 0)
                    {
                        System.Threading.Thread.Sleep(this.SleepTime);
                        bool IsLocked = FileHelper.IsFileLocked(new FileInfo(this.PPTFile));

                        if (IsLocked)
                        {
                            flag = false;
                            break;
                        }
                        flag = true;
                        break;
                    }
                }

                // Invoke blocks this thread until the callback has run on the UI thread. The
                // callback receives ID, the presentation passed to CloseThreadStart, and the
                // outcome.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.CallBackEvent != null)
                    {
                        this.CallBackEvent(this.ID, Pres, flag);
                    }
                }));
            });
            this.pptThread.Start();
        }

        public bool IsExistPPTProcess()
        {
            bool flag = false;
            try
            {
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

        /// <summary>
        /// Blocks the caller, checking once a second. It returns true when both a window titled
        /// ApplicationName and a powerpnt process exist. It returns false when neither exists or a
        /// close has been requested. Mixed states keep it waiting.
        /// </summary>
        public bool CheckPPTExists()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(1000);

                if (this.IsCloseThread)
                {
                    return false;
                }

                IntPtr ptr = FindWindow(null, this.ApplicationName);
                bool foundProcess = this.IsExistPPTProcess();

                if (ptr.ToInt32() != 0 && foundProcess)
                {
                    return true;
                }
                else if (ptr.ToInt32() == 0 && !foundProcess)
                {
                    return false;
                }
            }
        }

    }
}
