/*
 * Turns a file into a display control for the courseware designer and keeps a per-course registry
 * of those controls in Course.CoursewareStaticList.FileList. Each registry key pairs the original
 * file path with its control, and each value is the name of the stored copy. Insertion runs from
 * GetFileControl through CreateFileControl, which copies the file into the resource folder, then
 * SelectDisplayer, which picks a control by extension, and finally the registry add. SetFileParent
 * then ties the control to its designer item and hooks cleanup on deletion. The save, stop,
 * release and clear methods all read the same registry, so a control that was never registered is
 * skipped by them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.UIBaseLib.BusyLoadControl;
using Microsoft.Win32;
using System.IO;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Xml;
using TeacherAssistant.CoursewareEditor.BasicElements.NBExperiment.View;
using TeacherAssistant.CoursewareEditor.BasicElements.PPT.View;
using System.Windows.Threading;
using System.Drawing;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls
{
    /// <summary>
    /// 文件组件工厂,包括ppt、word等的创建和选择销毁
    /// </summary>
    public class FileControlFactory
    {
        /// <summary>
        /// Reads the Media Player upgrade key under HKLM and takes the major version as the text
        /// before the first comma of PlayerVersion: "12,0,…" gives 12 and passes, "9,…" gives 9 and
        /// shows the upgrade prompt. SelectDisplayer calls this for every video extension, so the
        /// check repeats on each video insertion.
        /// </summary>
        public static void CheckWMPVersion()
        {
            RegistryKey playerRK = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MediaPlayer\\PlayerUpgrade");
            if (playerRK != null)
            {
                object version = playerRK.GetValue("PlayerVersion");
                string versionStr = version.ToString();
                string[] vArray = versionStr.Split(',');
                string verNo = vArray[0];
                int ver = 0;
                // A prefix that is not a number fails TryParse and skips the prompt without any
                // message.
                if (int.TryParse(verNo, out ver) && ver < 10)
                {
                    LocalMessageBoxShow.Show("系统提示", "系统Window Media Player版本低于10，为了确保视频的正确播放，请手动升级播放器版本后重新打开客户端");
                }
            }
            else
            {
                Logger.Log.Info("未找到合适的Window Media Player");
            }
        }
        //延迟执行
        private void DelayDo(int interval, Action func)
        {
            // Runs func once on the dispatcher thread after the given milliseconds; the handler
            // stops the timer on its first tick so func does not repeat.
            System.Windows.Threading.DispatcherTimer time = new System.Windows.Threading.DispatcherTimer();
            time.Interval = TimeSpan.FromMilliseconds(interval);
            time.Tick += (s, e) =>
            {
                func();
                time.Stop();
            };
            time.Start();
        }
        
        /// <summary>
        /// 文件选择
        /// </summary>
        /// <returns></returns>
        public static UIElement GetFileControl(Courseware Course, ref DesignerItemType itemType, ref string source, ref string filename, string resourcePath, string fileType, bool isNeedOpenFileDialog = true, string filePath = "")
        {
            // Either shows a file dialog (isNeedOpenFileDialog) or uses filePath, then builds the
            // control through CreateFileControl. source is set to the chosen path first because
            // CreateFileControl measures and copies that file, and on return it holds the stored
            // copy's path. Returns null on cancel or on any logged exception.
            UIElement returnctrl;
            try
            {
                if (isNeedOpenFileDialog)
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.RestoreDirectory = true;
                    // The case labels are matched exactly, case-sensitive. ResetFileControl passes
                    // enum names, so Image, Flash and Audio match their filters, while a value
                    // such as VideoDisplayer falls to the combined default filter.
                    switch (fileType)
                    {
                        case "ppt":
                            openFileDialog.Filter = "PPT文件(*.ppt;*.pptx)|*.ppt;*.pptx";break;
                        case "Image":
                            openFileDialog.Filter = "图片文件(*.jpg;*.png;*.gif;*.bmp)|*.jpg;*.png;*.gif;*.bmp";break;
                        case "Media":
                            openFileDialog.Filter = "视频文件(*.wmv;*.avi;*.mp4;*.mkv;*.rmvb;*.mpg;*.3gp;*.flv;*.mov;)|*.wmv;*.avi;*.mp4;*.mkv;*.rmvb;*.mpg;*.3gp;*.flv;*.mov;";break;
                        case "Flash":
                            openFileDialog.Filter = "动画文件(*.swf)|*.swf";break;
                        case "Audio":
                            openFileDialog.Filter = "音频文件(*.mp3;*.wav;*.wma;)|*.mp3;*.wav;*.wma;";break;
                        default: openFileDialog.Filter = "所有文件(*.*)|*.*|视频文件(*.wmv;*.avi;*.mp4;*.mkv;*.rmvb;*.mpg;*.3gp;*.flv;*.mov)|*.wmv;*.avi;*.mp4;*.mkv;*.rmvb;*.mpg;*.3gp;*.flv;*.mov|动画文件(*.swf)|*.swf|图片文件(*.jpg;*.png;*.gif;*.bmp)|*.jpg;*.png;*.gif;*.bmp|文档(*.doc;*.docx;*.xls;*.xlsx;*.pdf;*.ppt;*.pptx;*.pps;*.ppsx)|*.doc;*.docx;*.xls;*.xlsx;*.pdf;*.ppt;*.pptx;*.pps;*.ppsx|音频文件(*.mp3;*.wav;*.wma)|*.mp3;*.wav;*.wma";break; 
                    }
                    openFileDialog.Multiselect = false;
                    // ShowDialog returns a nullable bool; Value is true only when the user
                    // confirmed a file.
                    if (openFileDialog.ShowDialog().Value)
                    {
                        string resources = openFileDialog.FileName;

                        source = resources;
                        // Audio files also come back as a VideoDisplayer, with MediaType.Audio;
                        // the flag is set only on that path and on the filePath path below.
                        UserControl Ctrl = CreateFileControl(Course, ref itemType, ref source, ref filename, resourcePath, resources);
                        //增加音频控件判断选中文件是否是音频，赋值给其父类
                        if (Ctrl is VideoDisplayer)
                        {
                            VideoDisplayer videoDisplayer = Ctrl as VideoDisplayer;
                            if (videoDisplayer.mediaType == MediaType.Audio)
                            {
                                videoDisplayer.IsAddAudioByAddFile = true;
                            }
                        }
                        returnctrl = Ctrl;
                    }
                    else
                    {
                        // Cancelling overwrites the caller's itemType with Rectangle, so callers
                        // must test the returned control for null rather than trust itemType.
                        itemType = DesignerItemType.Rectangle;
                        returnctrl = null;
                    }
                }
                else
                {
                    // filePath is not checked here. A missing file fails in CreateFileControl's
                    // copy branch, which shows a message and returns null.
                    string resources = filePath;
                    source = resources;
                    UserControl Ctrl = CreateFileControl(Course, ref itemType, ref source, ref filename, resourcePath, resources);
                    //增加音频控件判断选中文件是否是音频，赋值给其父类
                    if (Ctrl is VideoDisplayer)
                    {
                        VideoDisplayer videoDisplayer = Ctrl as VideoDisplayer;
                        if (videoDisplayer.mediaType == MediaType.Audio)
                        {
                            videoDisplayer.IsAddAudioByAddFile = true;
                        }
                    }
                    returnctrl = Ctrl;
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error("文件资源选择出错", ex);
                returnctrl = null;
            }
            return returnctrl;
        }
        public static UserControl CreateFileControl(Courseware Course, ref DesignerItemType itemType, ref string source, ref string filename, string resourcePath, string path)
        {
            // filename receives the original name, not cleaned. filename_copy is the version that
            // gets sanitized and numbered for disk.
            filename = System.IO.Path.GetFileNameWithoutExtension(path);
            string filename_copy = GetFileNameWithoutExt(path);
            string ext = GetFileExt(path);
            // The comparison ignores case, so ".PPTX" counts. PPT files never take the reuse
            // branch, so each insertion gets its own copy.
            bool IsPPTFileType = (ext.Equals(".ppt", StringComparison.OrdinalIgnoreCase) || ext.Equals(".pptx", StringComparison.OrdinalIgnoreCase));
            string resourceName;

            try
            {
                // The existing copy is reused only when the file is not PPT, a registry key
                // already holds this original path, and a file with the original file name exists
                // in resourcePath. resourceName is then read from the first matching entry.
                if (!IsPPTFileType && !Course.CoursewareStaticList.FileList.Where(x => x.Key.Key == path).Count().Equals(0) && File.Exists(resourcePath + "\\" + Path.GetFileName(path)))
                {
                    //PPT文件可以重复插入
                    resourceName = Course.CoursewareStaticList.FileList.FirstOrDefault(x => x.Key.Key == path).Value;
                }
                else
                {
                    // Each run of characters other than ASCII letters, digits, the CJK range and
                    // space becomes one underscore, for example "Lesson #1 (final)" becomes
                    // "Lesson _1 _final_".
                    filename_copy = Regex.Replace(filename_copy, @"[^a-zA-Z0-9一-鿿 ]+", "_");
                    // The base name is cut to 30 characters before any numeric suffix is added, so
                    // the final name can be longer than 30.
                    if (filename_copy.Length > 30)
                    {
                        filename_copy = filename_copy.Remove(30);
                    }

                    if (!Directory.Exists(resourcePath))
                    {
                        Directory.CreateDirectory(resourcePath);
                    }

                    // On a name clash, suffixes 1, 2, … are tried until one is free. With a.mp4
                    // and a1.mp4 present, the new copy becomes a2.mp4.
                    if (File.Exists(resourcePath + "\\" + filename_copy + ext))
                    {
                        int i = 1;
                        while (File.Exists(resourcePath + "\\" + filename_copy + i.ToString() + ext))
                        {
                            i++;
                        }
                        filename_copy = filename_copy + i.ToString();
                    }

                    // The busy window is built over the editor window's current bounds.
                    double _courseWindowTop = Course.EditorWindow.Top;
                    double _courseWindowLeft = Course.EditorWindow.Left;
                    double _courseWindowWidth = Course.EditorWindow.Width;
                    double _courseWindowHeight = Course.EditorWindow.Height;

                    BusyLoadWindow _showBusy = new BusyLoadWindow(_courseWindowTop, _courseWindowLeft, _courseWindowWidth, _courseWindowHeight, "插入文件中，请稍候...");
                    FileInfo fi = new FileInfo(source);
                    long size = fi.Length;
                    // The busy window appears only for files larger than 100,000,000 bytes (about
                    // 95 MB), yet Close is called after every successful copy.
                    if (size > 100000000)
                    {
                        _showBusy.Show();
                    }
                    // The overwrite flag rarely matters because the name was already made unique
                    // above.
                    File.Copy(source, resourcePath + "\\" + filename_copy + ext, true);
                    resourceName = filename_copy + ext;
                    _showBusy.Close();
                }
            }
            catch (Exception ex)
            {
                // Any naming or copy failure logs, shows a permission message and returns null
                // without touching the registry. filename has already been changed by then.
                Logger.Log.Error("文件插入失败", ex);
                LocalMessageBoxShow.Show("系统提示", "控件插入失败，请检查是否有足够的权限。");
                return null;
            }
            // source points at the stored copy in both branches, including the reuse branch.
            source = resourcePath + "\\" + resourceName;
            string thePath = path;
            // PPT controls open the stored copy and get itemType forced to PPT so SelectDisplayer
            // returns a PPTControl; every other type is built from the original path.
            if (IsPPTFileType)
            {
                itemType = DesignerItemType.PPT;
                thePath = resourcePath + "\\" + resourceName;
            }
            // SelectDisplayer may rewrite itemType to match the extension, for example Audio for
            // ".mp3".
            UserControl dip = SelectDisplayer(Course, thePath, ref itemType, Path.GetFileName(path));
            KeyValuePair<string, UserControl> KeyFile = new KeyValuePair<string, UserControl>(path, dip);
            // SaveFileControl later finds this entry by its control and writes the stored name as
            // the Content attribute.
            Course.CoursewareStaticList.FileList.Add(KeyFile, resourceName);

            return dip;
        }

        //change file
        /// <summary>
        /// 修改当前包含文件控件的控件，使他变成一个没有设置文件的控件
        /// 如果当前的父控件有设置好的文件，原来的文件不会被删除。
        /// </summary>
        public static void ResetFileControl(DesignerItem ParentItem, DesignerItemType ItemType, DesignerCanvas ParentCanvas, Courseware Course)
        {
            // Swaps the item's content for a newly chosen file of the same kind, stored under the
            // global resource path; a cancelled or failed choice leaves the item untouched. The
            // old content goes to ResetWrapper before replacement, SetFileParent wires the new
            // control, and a FileModel carrying the item's arrangement becomes its data.
            string source = string.Empty;
            UserControl returnCtrl = (ParentItem.Content) as UserControl;
            string filename = string.Empty;
            // PPT items map to the "ppt" filter; every other item type passes its enum name as the
            // filter key.
            UIElement ui = GetFileControl(Course, ref ItemType, ref source, ref filename, RootPathConfig.GetResourcePath(), ItemType == DesignerItemType.PPT ? "ppt" : ItemType.ToString());
            if (ui != null)
            {
                FileModel model = new FileModel();
                model.ArrangeVM = ParentItem.ItemArrangementModel;
                model.SourcePath = source;
                // The original base name is joined to the extension of the stored copy, so "My
                // Clip" stored as "My Clip1.mp4" gives "My Clip.mp4".
                model.SourceName = filename + Path.GetExtension(source);
                ParentCanvas.ResetWrapper(returnCtrl, ParentItem);
                ParentItem.Content = ui as UserControl;
                FileControlFactory.SetFileParent(ui, ParentItem, ItemType);
                Control uiControl = ParentItem.Content as Control;
                if (uiControl != null)
                {
                    // Flash controls keep their own view model, so the model is assigned to it
                    // instead of replacing DataContext. The test uses the item's ChildTypeExtend,
                    // not ItemType.
                    if (ParentItem.ChildTypeExtend == DesignerItemType.Flash)
                    {
                        (uiControl.DataContext as FlashDisplayerViewModel).FileModel = model;
                    }
                    else
                    {
                        uiControl.DataContext = model;
                    }
                }
                // The previous video is stopped only after the new content is in place.
                if (returnCtrl != null && returnCtrl is VideoDisplayer)
                {
                    (returnCtrl as VideoDisplayer).StopAtPlayMode();
                }
            }
        }
        /// <summary>
        /// 网络文件控件重载函数
        /// </summary>
        /// <returns></returns>
        public static UIElement GetNetworkFileControl(Courseware Course, string networkurl, string source, ref DesignerItemType itemtype, string FileName)
        {
            {
                // No copy is made: source must already be a local file. The control is registered
                // under the network URL, with source's file name as the stored name.
                UserControl dip = SelectDisplayer(Course, source, ref itemtype, FileName);
                KeyValuePair<string, UserControl> KeyFile = new KeyValuePair<string, UserControl>(networkurl, dip);
                Course.CoursewareStaticList.FileList.Add(KeyFile, Path.GetFileName(source));
                return dip;
            }
        }

        //新写的选择控件函数，主要是选择控件
        public static UserControl SelectDisplayer(Courseware Course, string filepath, ref DesignerItemType itemType, string FileName = null, bool isPresenter = false)
        {

            // PPT and NBExperiment are chosen by itemType before any extension check. Otherwise
            // the extension is the text after the last dot, so "C:\a.b\clip.MP4" gives "mp4" and a
            // video control.
            if (itemType == DesignerItemType.PPT)
            {
                return new PPTControl(filepath, Course, FileName);
            }
            if (itemType == DesignerItemType.NBExperiment)
            {
                return new NBExperimentControl(filepath, Course);
            }
            string[] fileTypes = filepath.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string fileExtension = fileTypes.Last();
            switch (fileExtension.ToLower())
            {
                case "avi":
                case "wmv":
                case "mpg":
                case "mov":
                case "flv":
                case "mp4":
                case "rmvb":
                case "3gp":
                case "mkv":
                    // Runs the Media Player version prompt before every video control is created.
                    CheckWMPVersion();
                    itemType = DesignerItemType.VideoDisplayer;
                    // Uri needs an absolute path or URI here; a relative path makes the
                    // constructor throw.
                    return new VideoDisplayer(Course, MediaType.Video, new Uri(filepath));
                case "mp3":
                case "wma":
                case "wav":
                case "m4a":
                    itemType = DesignerItemType.Audio;
                    return new VideoDisplayer(Course, MediaType.Audio, new Uri(filepath));
                case "jpg":
                case "jpeg":
                case "bmp":
                case "png":
                case "ico":
                case "gif":
                    itemType = DesignerItemType.Image;
                    // The image control receives no path from this method; only the presenter flag
                    // is passed.
                    return new ImageDisplayer(Course, isPresenter);
                case "swf":
                    itemType = DesignerItemType.Flash;
                    return new FlashDisplayer { MediaSource = filepath, CourseInFlash = Course };
                default://not exist;
                    // Any extension not listed, including documents and PDFs, becomes an
                    // OtherSourceDisplay with itemType Rectangle. Its title is empty when FileName
                    // is null.
                    string FileTitle = string.Empty;
                    if (FileName != null)
                    {
                        FileTitle = FileName;
                    }

                    itemType = DesignerItemType.Rectangle;
                    return new OtherSourceDisplay(Course) { FileName = FileTitle, mPath = filepath };
            }
        }

        /// <summary>
        /// Maps an extension without its dot to an item type: ".mp4" falls to Rectangle while "mp4"
        /// gives VideoDisplayer. Unlike SelectDisplayer it maps pdf to PdfReader and office or text
        /// files to Other, and returns None for null.
        /// </summary>
        public static DesignerItemType FileHelper(string ext)
        {
            if (ext == null)
                return DesignerItemType.None;
            switch (ext.ToLower())
            {
                case "avi":
                case "wmv":
                case "mpg":
                case "mov":
                case "flv":
                case "mp4":
                case "rmvb":
                case "3gp":
                case "mkv":
                    return DesignerItemType.VideoDisplayer;
                case "mp3":
                case "wma":
                case "wav":
                case "m4a":
                    return DesignerItemType.Audio;
                case "jpg":
                case "jpeg":
                case "bmp":
                case "png":
                case "ico":
                case "gif":
                    return DesignerItemType.Image;
                case "swf":
                    return DesignerItemType.Flash;
                case "doc":
                case "docx":
                    return DesignerItemType.Other;
                case "ppt":
                case "pptx":
                    return DesignerItemType.Other;
                case "xls":
                case "xlsx":
                    return DesignerItemType.Other;
                case "txt":
                    return DesignerItemType.Other;
                case "pdf":
                    return DesignerItemType.PdfReader;
                default:
                    return DesignerItemType.Rectangle;
            }

        }
        /// <summary>
        /// Builds a File element whose Content is the stored name registered for uc, plus
        /// VideoTotalTime for video controls. Flash controls are unselected first when the course
        /// is saving with a prompt.
        /// </summary>
        public static XElement SaveFileControl(UserControl uc, Courseware Course)
        {
            XElement xe = new XElement("File");
            try
            {
                #region 统一关闭插入过的flash
                if (uc is FlashDisplayer && Course != null && Course.IsSavingWithPrompt)
                {
                    (uc as FlashDisplayer).UnSelected();
                }
                #endregion

                if (Course.CoursewareStaticList.FileList.Count > 0)
                {
                    // If uc is not registered, FirstOrDefault yields a default pair, nickName is
                    // null, and no Content attribute is written.
                    string nickName = Course.CoursewareStaticList.FileList.FirstOrDefault(x => x.Key.Value == uc).Value;
                    string path = Course.CoursewareStaticList.FileList.FirstOrDefault(x => x.Key.Value == uc).Key.Key;
                    if (nickName != null)
                        xe.Add(new XAttribute("Content", nickName));
                }

                if (uc is VideoDisplayer)
                {
                    // The total time is written using the value's default ToString form.
                    string durationSeconds = (uc as VideoDisplayer).videoDisplayerData.TotalTimeValue.ToString();
                    xe.Add(new XAttribute("VideoTotalTime", durationSeconds));
                }

            }
            catch (Exception e)
            {
                // On any exception, Content is taken instead from the SourceName of an IFileModel
                // DataContext, and only for IParentControl controls. Attributes added before the
                // exception stay on the element.
                Logger.Log.Error("在保存文件控件时出错，试图用另外一种方法保存", e);
                if (uc is IParentControl)
                {
                    IFileModel fm = uc.DataContext as IFileModel;
                    if (fm != null)
                    {
                        xe.Add(new XAttribute("Content", fm.SourceName));
                    }
                }
            }
            return xe;
        }

        /// <summary>
        /// Returns false as soon as any child of xn has a source attribute equal to source, and
        /// true otherwise, including when xn has no children.
        /// </summary>
        private static bool CheckSource(string source, XmlNode xn)
        {
            foreach (object x in xn.ChildNodes)
            {
                if ((x as XmlElement).GetAttribute("source") == source)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The three helpers wrap System.IO.Path. GetFileExt keeps the leading dot (".mp4"), which
        /// is the form CreateFileControl compares against and appends to names.
        /// </summary>
        public static string GetFileNameWithExt(string path)
        {
            return Path.GetFileName(path);
        }

        public static string GetFileNameWithoutExt(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public static string GetFileExt(string path)
        {
            return Path.GetExtension(path);
        }

        /// <summary>
        /// 为某个控件设置父控件
        /// </summary>
        /// <param name="ui">孩子</param>
        /// <param name="di">父亲</param>
        public static void SetFileParent(UIElement ui, DesignerItem di, DesignerItemType dit)
        {
            // Each call adds another Deleted handler, so calling it twice for the same item runs
            // the cleanup twice.
            di.Deleted += new EventHandler(di_Deleted);
            if (DesignerItemType.VideoDisplayer == dit)
            {
                // Only video items are made copyable here; other types keep their existing CanCopy
                // value.
                di.CanCopy = true;
            }
            // The canvas is the item's visual parent. If the item is not yet in the visual tree,
            // dc is null: the Flash play switch is skipped and the control gets a null canvas.
            DesignerCanvas dc = VisualTreeHelper.GetParent(di) as DesignerCanvas;
            if (DesignerItemType.Flash == dit && dc != null && dc.DisplayMode == DisplayMode.Play)
            {
                (ui as FlashDisplayer).SwitchStatus(false);
                (ui as FlashDisplayer).Host1.Visibility = System.Windows.Visibility.Visible;
            }
            if (di.Content is IParentControl)
            {
                (di.Content as IParentControl).ParentDesignerItem = di;
                (di.Content as IParentControl).ParentDesignerCanvas = dc;
            }
        }




        /// <summary>
        /// 当有ui控件删除时，触发的动作
        /// </summary>
        private static void di_Deleted(object sender, EventArgs e)
        {
            // Cleans up after a designer item is deleted: it stops a playing video, releases Flash
            // or network-Flash content that supports release, and removes a PDF control and stops
            // its download. Exceptions are swallowed so deletion carries on. The registry entry
            // for the control is not removed.
            DesignerItem di = sender as DesignerItem;
            try
            {
                if (di.Content is VideoDisplayer)
                {
                    VideoDisplayer vd = di.Content as VideoDisplayer;
                    if (vd.playerStatus == PlayerStatus.Playing)
                    {
                        vd.wmStop();
                    }
                }
                if (di.Content is FlashDisplayer || di.ChildTypeExtend == DesignerItemType.NetworkFlashRemoveFormView)
                {
                    if (di.Content is IDeleteRelease)
                    {
                        (di.Content as IDeleteRelease).ReleaseObject();
                    }
                }
                if (di.Content is PdfMaterialControl)
                {
                    PdfMaterialControl pdf = di.Content as PdfMaterialControl;
                    pdf.Remove();
                    pdf.StopDownloadThread();
                }
            }
            catch (Exception)
            { 
            }
        }



        /// <summary>
        /// Builds a control for a saved file path. In presenter mode the control is not registered,
        /// so registry-based stopping, saving lookups and release do not reach it.
        /// </summary>
        public static IElementControl GetOldControl(Courseware Course, string filepath, DesignerItemType itemType, bool isPresenter)
        {
            UserControl dip = SelectDisplayer(Course, filepath, ref itemType, null, isPresenter);
            KeyValuePair<string, UserControl> KeyFile = new KeyValuePair<string, UserControl>(filepath, dip);
            if (!isPresenter)
            {
                // The stored name recorded here is just the file name of filepath.
                Course.CoursewareStaticList.FileList.Add(KeyFile, GetFileNameWithExt(filepath));
            }
            return dip as IElementControl;
        }

        public static void ResetCourseFile(Courseware Course)
        {
            // Only empties the file registry. Unlike ClearResources it releases no controls and
            // leaves the PPT lists as they are.
            if (Course != null)
            {
                Course.CoursewareStaticList.FileList.Clear();
            }
        }


        /// <summary>
        /// Returns the MD5 of the file as 32 lowercase hex characters, for example byte 0x0A
        /// becomes "0a". Any failure is rethrown as a plain Exception carrying the original
        /// message.
        /// </summary>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // The original exception is kept only as text in the message, not as an inner
                // exception.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
        /// <summary>
        /// Loads the whole image through System.Drawing just to read its pixel size, and disposes
        /// it before returning.
        /// </summary>
        public static System.Drawing.Size GetImageSize(string source)
        {
            using (System.Drawing.Image newImage = System.Drawing.Image.FromFile(source))
            {
                return newImage.Size;
            }
        }
        //清除当前ctrl对象
        public static void ClearResources(Courseware Course)
        {
            // Releases every registered control that supports release, then clears the file
            // registry and both PPT lists. The collection calls and WaitForPendingFinalizers make
            // finalizers of the dropped controls run before the method returns.
            foreach (UserControl ctrl in Course.CoursewareStaticList.FileList.Keys.Select(x => x.Value))
            {
                if (ctrl is IDeleteRelease)
                {
                    (ctrl as IDeleteRelease).ReleaseObject();
                }
            }

            Course.CoursewareStaticList.FileList.Clear();
            Course.CoursewareStaticList.ExistPPTList.Clear();
            Course.CoursewareStaticList.PPTList.Clear();
            GC.Collect();
            GC.Collect(2);
            //确保完成
            GC.WaitForPendingFinalizers();
        }

        //停止当前保存的所有媒体
        public static void StopAllMedias(Courseware Course)
        {
            // Reaches every registered control across the whole course, not just the visible page;
            // controls not in the registry are skipped.
            foreach (UserControl ctrl in Course.CoursewareStaticList.FileList.Keys.Select(x => x.Value))
            {
                IPlayStop x = ctrl as IPlayStop;
                if (x != null)
                {
                    x.StopAtPlayMode();
                }

            }
        }
        /// <summary>
        /// Walks only the DesignerItem children of the page's canvas. With stopAll false only Flash
        /// content is stopped, so audio and video keep playing.
        /// </summary>
        public static void StopCurrentPageMedias(CoursePage page, bool stopAll = true)
        {
            foreach (var item in page.DesingerCanvas.Children)
            {
                if (item is DesignerItem)
                {
                    IPlayStop ctrl = (item as DesignerItem).Content as IPlayStop;
                    if (ctrl != null)
                    {
                        if (stopAll)
                        {
                            ctrl.StopAtPlayMode();
                        }
                        else
                        {
                            //只能暂停FLASH相关的，不能把音视频暂停
                            if ((item as DesignerItem).Content is FlashDisplayer)
                            {
                                ctrl.StopAtPlayMode();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Calls Remove on each image-capable control among the canvas's direct DesignerItem
        /// children; LoadCurrentPageImage below is the matching Load pass.
        /// </summary>
        public static void RemoveCurrentPageImage(DesignerCanvas pageDesingerCanvas)
        {
            foreach (var item in pageDesingerCanvas.Children)
            {
                if (item is DesignerItem)
                {
                    IImageControlLoadRemove ctrl = (item as DesignerItem).Content as IImageControlLoadRemove;
                    if (ctrl != null)
                    {
                        ctrl.Remove();
                    }
                }
            }
        }
        /// <summary>
        /// Calls Load on the same set of controls that RemoveCurrentPageImage clears.
        /// </summary>
        public static void LoadCurrentPageImage(DesignerCanvas pagepageDesingerCanvas)
        {
            foreach (var item in pagepageDesingerCanvas.Children)
            {
                if (item is DesignerItem)
                {
                    IImageControlLoadRemove ctrl = (item as DesignerItem).Content as IImageControlLoadRemove;
                    if (ctrl != null)
                    {
                        ctrl.Load();
                    }
                }
            }
        }



        //停止除开当前控件的所有播放媒体
        public static void StopMediasExcept(Courseware Course, UserControl ctrl)
        {
            // The excluded control is matched by reference, so only that exact instance keeps
            // playing.
            foreach (UserControl con in Course.CoursewareStaticList.FileList.Keys.Select(x => x.Value))
            {
                IPlayStop x = con as IPlayStop;
                if (x != null)
                {
                    if (con != ctrl)
                        x.StopAtPlayMode();
                }

            }
        }

        public static void LoadResource(UserControl uc)
        {
        }

        /// <summary>
        /// /获取NetworkTemControl
        /// </summary>
        /// <param name="Course">页面</param>
        /// <param name="uri">URI</param>
        /// <returns></returns>
        public static IElementControl GetNetworkIElementControl(Courseware Course, Uri uri)
        {
            // Network placeholders of saved pages are media downloads (source type 0).
            return new NetworkTempCtrl(Course, 0, null) { uri = uri };
        }
    }
}
