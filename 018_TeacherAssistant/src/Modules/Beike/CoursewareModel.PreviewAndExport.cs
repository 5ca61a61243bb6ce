/*
 * Generates page previews, exports and downloads for one courseware item of the signed-in user.
 * Most steps work in the per-user folder Users\<UserId>\Courseware\<Res.Id> under the application
 * base. Page images go to TempPreview\<Res.Id>, and Preview counts them to size its view model. A
 * packaged course is unzipped with Ziplib and its Thumbnails folder is copied. A plain PowerPoint
 * file is opened over COM and its slides are exported as JPG files. Export uses a local copy, or
 * downloads one first, and hands the file to CopyFileState.ExcuteCopyThread; ResSyncState and the
 * progress fields report each stage to the UI.
 */
#region

using System;
using System.IO;
using System.Linq;
using TeacherAssistant.Beike.View;
using TeacherAssistant.Beike.ViewModel;
using TeacherAssistant.Controls.ProgressBarWithButton;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.Beike.InnerView;
using TeacherAssistant.Modules.Classroom;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Plugins;
using TeacherAssistant.Services;
using TestApp.EduxView.ViewModel;
using Quanevel.Common.Authorization;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using System.Reflection;

#endregion

namespace TeacherAssistant.Modules.Beike
{
    //课件数据模型数据绑定对象
    public partial class CoursewareModel : TransportViewModel
    {
        /// <summary>
        /// Returns the per-user courseware folder after it fills TempPreview\&lt;Res.Id&gt; with
        /// page_N.jpg files and copies page 1 to Thumbnail.jpg in that folder. With IsZip, filename
        /// is a package to unpack. Otherwise filename is a PowerPoint file that is rendered here.
        /// The non-zip path returns "" when PowerPoint cannot open the file or the file has no
        /// slides.
        /// </summary>
        public string CreatePPTThumbnail(string filename, bool IsZip = false)
        {
            string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
            string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);

            if (IsZip)
            {
                // Any .ppt below the courseware folder means an earlier unpack. The folder that
                // holds the first match is deleted so that the new unpack does not mix with old
                // files.
                string[] fileInTopFolder = Directory.Exists(targetDir)
                    ? Directory.GetFiles(targetDir, "*.ppt", SearchOption.AllDirectories) : new string[0];
                if (fileInTopFolder.Length > 0)
                {
                    string unzipdirTemp = Path.GetDirectoryName(fileInTopFolder[0]);
                    Directory.Delete(unzipdirTemp, true);
                }
                // The package is unpacked into the courseware folder with the fixed archive
                // password. The paths below are built under the top folder name that Ziplib
                // reports for the same package.
                Ziplib.UnZip(filename, targetDir, "ZIP_PASSWORD_PLACEHOLDER");
                var topFolderName = Ziplib.GetUnZipTopFolderName(filename, "ZIP_PASSWORD_PLACEHOLDER");

                #region 得到课件目录中的preview 用于课件预览
                string previewdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                 "TempPreview\\" + Res.Id);
                // The preview folder is created, or its files are deleted; subfolders are left
                // alone. This matters because File.Copy without overwrite below throws when a file
                // of the same name already exists.
                if (!Directory.Exists(previewdir))
                {
                    Directory.CreateDirectory(previewdir);
                }
                else
                {
                    string[] picfilenames = Directory.GetFiles(previewdir);//如果存放预览图片的文件存在则清空已经存在的预览文件 
                    foreach (string picfile in picfilenames)
                    {
                        File.Delete(picfile);
                    }
                }

                // The package must carry pre-rendered page images in <top>\Thumbnails. GetFiles
                // throws when that folder is missing, and the exception goes to the caller.
                string[] provewfiles = Directory.GetFiles(Path.Combine(targetDir, topFolderName, "Thumbnails"));

                // copy preview 文件夹中的文件
                foreach (string picfile in provewfiles)
                {
                    File.Copy(picfile, Path.Combine(previewdir, Path.GetFileName(picfile)));
                }

                // page_1.jpg is used as the cover. If it is absent, the old Thumbnail.jpg is still
                // removed and nothing replaces it.
                string firstthumbnail = Path.Combine(previewdir, "page_1.jpg");

                string targetfirstpath = Path.Combine(targetDir, "Thumbnail.jpg");
                if (File.Exists(targetfirstpath))
                {
                    File.Delete(targetfirstpath);
                }
                if (File.Exists(firstthumbnail))
                {
                    File.Copy(firstthumbnail, targetfirstpath);
                }
                #endregion
                return targetDir;
            }
            else
            {
                // Non-package branch. The file is opened read-only in PowerPoint, and its slides
                // are rendered into the same preview folder.
                string resFilePath = filename;
                string newFileDic = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempPreview\\" + Res.Id);
                if (Directory.Exists(newFileDic))
                {
                    //如果存放预览图片的文件存在则清空已经存在的预览文件 
                    string[] pictrues = Directory.GetFiles(newFileDic);
                    foreach (string picfile in pictrues)
                    {
                        File.Delete(picfile);
                    }
                }
                else
                {
                    Directory.CreateDirectory(newFileDic);
                }
                string targetImagePath = Path.Combine(targetDir, "Thumbnail.jpg");
                if (File.Exists(targetImagePath))
                {
                    File.Delete(targetImagePath);
                }
                //打开PPT
                PowerPoint.Presentation openPresentation = GetPowerPoint(resFilePath, MsoTriState.msoTrue);
                // A null presentation counts as zero slides. In that case the method returns ""
                // after the preview folder has been emptied and the old cover deleted.
                int slideIndex = openPresentation == null ? 0 : openPresentation.Slides.Count;
                if (slideIndex == 0) return "";
                //导出图片
                string fileDir = Path.GetDirectoryName(resFilePath);
                // Files in a Thumbnails folder beside the source file are deleted. This method
                // writes no images there.
                string fileThumbnailDir = Path.Combine(fileDir, "Thumbnails");
                //清空目标文件
                if (Directory.Exists(fileThumbnailDir))
                {
                    string[] fileto = Directory.GetFiles(fileThumbnailDir);
                    foreach (string picfile in fileto)
                    {
                        File.Delete(picfile);
                    }
                }
                // PowerPoint writes one 640x480 JPG per slide into the preview folder. The loop
                // below expects these to be named 幻灯片N.JPG.
                openPresentation.Export(newFileDic, "jpg", 640, 480);

                //关闭不用了应该
                openPresentation.Close();

                // The number of files after export sets the highest slide number tried. For
                // example, 3 files lead to checks for 幻灯片1 to 幻灯片3.JPG, and each is renamed to
                // page_1.jpg to page_3.jpg by an overwriting copy and then a delete.
                string[] images = Directory.GetFiles(newFileDic);
                string imagesTarget = string.Empty;
                string strOrgPath = string.Empty;
                string fileimagePath = string.Empty;
                //修改以及文件名
                for (int i = 1; i < images.Length + 1; i++)
                {
                    fileimagePath = Path.Combine(newFileDic, "幻灯片" + i.ToString() + ".JPG");
                    if (File.Exists(fileimagePath))
                    {
                        imagesTarget = Path.Combine(newFileDic, "page_" + i.ToString() + ".jpg");
                        File.Copy(fileimagePath, imagesTarget, true);
                        File.Delete(fileimagePath);
                    }
                }
                //拷贝缩略图
                string sourceImagePath = Path.Combine(newFileDic, "page_1.jpg");
                // The first page becomes the cover. The old cover was deleted earlier, so this
                // copy without overwrite does not collide.
                if (File.Exists(sourceImagePath))
                {
                    File.Copy(sourceImagePath, targetImagePath);
                }
                return targetDir;
            }


        }

        /// <summary>
        /// Starts PowerPoint late-bound from its ProgID and opens FileName through
        /// Presentations.Open. The arguments are ReadOnly = pptReadOnly, Untitled = false and
        /// WithWindow = false. Returns null when PowerPoint is not registered or any step throws.
        /// The caller closes the presentation.
        /// </summary>
        public PowerPoint.Presentation GetPowerPoint(string FileName, MsoTriState pptReadOnly)
        {
            try
            {
                Type objClassType = Type.GetTypeFromProgID("PowerPoint.Application");
                if (objClassType == null) return null;
                object objInstance = Activator.CreateInstance(objClassType);
                object objDocuments = objClassType.InvokeMember("Presentations",
                 BindingFlags.GetProperty, null, objInstance, null);
                object objDocument = objDocuments.GetType().InvokeMember("Open",
                 BindingFlags.InvokeMethod, null, objDocuments,
                 new object[] { FileName, pptReadOnly, MsoTriState.msoFalse,
                 MsoTriState.msoFalse });
                Presentation doc = (Presentation)objDocument;
                return doc;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 甩屏课件专用函数
        /// </summary>
        /// <returns></returns>
        public string CreateThumbnailId()
        {
            // Unpacks the package into the shared Users\Courseware\<Res.Id> folder, which has no
            // user id in it. It then moves the lesson-plan folder into the per-user folder and
            // copies page images to TempPreview\<Res.Id> as 1.jpg, 2.jpg and so on. Returns the
            // per-user folder, or null when the package has no page images.
            string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
            string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);

            string tempString1 = string.Format(@"Users\Courseware\{0}", Res.Id);
            string unzipDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString1);
            // Res.LocalPath is preferred; when it is null or empty, the file path of LocalRes is
            // used.
            string filePath = string.IsNullOrEmpty(Res.LocalPath) ? LocalRes.FileFullPath : Res.LocalPath;
            Ziplib.UnZip(filePath, unzipDir, "ZIP_PASSWORD_PLACEHOLDER");

            var topFolderName = Ziplib.GetUnZipTopFolderName(filePath, "ZIP_PASSWORD_PLACEHOLDER");//这里解压出来的文件夹名称可能不是课件的名称

            // TeacherResFile is moved, not copied, into the per-user folder. Any existing target
            // is deleted first because Directory.Move fails when the destination exists.
            // TeacherPath then points at the first .doc file found there.
            string targetDockFileDir = Path.Combine(unzipDir, topFolderName, "TeacherResFile"); //教案文件应该保存的目录 
            if (Directory.Exists(targetDockFileDir))
            {
                string dockFileTargetDir = Path.Combine(targetDir, "TeacherResFile");
                if (Directory.Exists(dockFileTargetDir))
                {
                    Directory.Delete(dockFileTargetDir, true);
                }
                Directory.Move(targetDockFileDir, dockFileTargetDir);
                var resultDocFiles = Directory.GetFiles(dockFileTargetDir, "*.doc");
                TeacherPath = resultDocFiles[0];
            }

            string sourceDir = Path.Combine(unzipDir, topFolderName, "Thumbnails");

            if (!Directory.Exists(sourceDir))
            {
                return null;
            }

            string newFileDic = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempPreview", Res.Id);
            if (!Directory.Exists(newFileDic))
            {
                Directory.CreateDirectory(newFileDic);
            }
            string[] sourcesPath = Directory.GetFiles(sourceDir);
            
            if (sourcesPath.Length == 0)
            {
                return null;
            }
            int pageIndex = 0;
            string pageImagePath = String.Empty;
            // 拷贝预览图

            for (int i = 0; i < sourcesPath.Length; i++)
            {
                pageIndex = i + 1;
                // The extension comes from the first listed file, and pages are looked up by
                // number. For example, if the first file is page_1.png, then i = 0 looks for
                // page_1.png and copies it as 1.jpg. Page numbers with no matching file are
                // skipped.
                pageImagePath = Path.Combine(sourceDir, "page_" + pageIndex + sourcesPath[0].Substring(sourcesPath[0].LastIndexOf('.')));
                if (File.Exists(pageImagePath))
                {
                    File.Copy(pageImagePath, Path.Combine(newFileDic, (i + 1) + ".jpg"), true);
                }
            }
            try
            {
                // The cover prefers a fixed image in ShowInServerThumbnails and falls back to the
                // first file listed in Thumbnails. A failed copy is only logged, so the method
                // still returns the per-user folder.
                string showInServer = Path.Combine(unzipDir, topFolderName, "ShowInServerThumbnails");
                if (Directory.Exists(showInServer))
                {
                    pageImagePath = Path.Combine(showInServer, "page_1_12090.png");
                    if (File.Exists(pageImagePath))
                    {
                        File.Copy(pageImagePath, Path.Combine(targetDir, "Thumbnail.jpg"), true);
                    }
                    else
                    {
                        File.Copy(sourcesPath[0], Path.Combine(targetDir, "Thumbnail.jpg"), true);
                    }

                }
                else
                {
                    File.Copy(sourcesPath[0], Path.Combine(targetDir, "Thumbnail.jpg"), true);
                }
            }
            catch (Exception oex)
            {
                Logger.Log.Error("缩略图复制失败！", oex);
            }

            return targetDir;
        }

        /// <summary>
        /// Marks this item as Editing when the editor plugin reports that it has this course open.
        /// Otherwise the state is left as it is.
        /// </summary>
        public void CheckEditing()
        {
            if (IsEditing())
            {
                ResSyncState = ResSyncState.Editing;
            }
        }

        /// <summary>
        /// Returns true only when the CoursewareEditor plugin configuration loads and the id the
        /// editor reports as open, if not empty, equals Res.Id.
        /// </summary>
        public bool IsEditing()
        {
            if (PluginsManager.Instance.InitConfig("CoursewareEditor"))
            {
                string currentId = App.Current.EventFacade.Func<string>("CoursewareEditor_Func_GetCurrentId");
                if (currentId != string.Empty && currentId == Res.Id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// source "0" and "1" log different usage codes before the preview opens; any other value
        /// logs nothing. A window is built only when none exists. ShowDialog blocks until that
        /// window closes.
        /// </summary>
        protected virtual void Preview(string source)
        {
            if (source == "0")
            {
                MessageQueueManage.MessageQueue("TBBK-PC016");
            }
            else if (source == "1")
            {
                MessageQueueManage.MessageQueue("TBBK-PC015");
            }
            try
            {
                if (eduxPreviewWindow == null)
                {
                    eduxPreviewWindow = new EduxPreviewSecondaryWindowForMy();
                    // On close, the thumbnail is refreshed and the preview is shut down. The field
                    // is cleared so that the next Preview call builds a new window.
                    eduxPreviewWindow.Closed += (o, ev) =>
                    {
                        Res.ShowThumbnailId();
                        if (eduxPreviewWindow != null)
                        {
                            eduxPreviewWindow.ClosePreview();
                        }
                        eduxPreviewWindow = null;
                    };
                    // For items that are not cloud-only, the page count comes from the files in
                    // TempPreview\<Res.Id>, then TempPreview\<Res.ResId>, and is 0 if neither
                    // exists. Cloud items always start with 0 pages. The id passed tells
                    // LocalViewModel which folder to read.
                    if (ResFileState != ResFileState.Net && ResFileState != ResFileState.NetNew)
                    {
                        string imagepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                        "TempPreview", Res.Id);
                        if (Directory.Exists(imagepath))
                        {
                            int length = Directory.GetFiles(imagepath).Length;
                            View = new LocalViewModel(Res.Id, true, false,this, length);
                        }
                        else
                        {
                            imagepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                        "TempPreview", Res.ResId);
                            if (Directory.Exists(imagepath))
                            {
                                int length = Directory.GetFiles(imagepath).Length;
                                View = new LocalViewModel(Res.ResId, true, false, this, length);
                            }
                            else
                            {
                                View = new LocalViewModel(Res.ResId, true, false, this, 0);
                            }
                        
                        }
                
                    }
                    else
                    {
                        View = new LocalViewModel(Res.ResId, true, false, this, 0);
                    }
                    View.Res = this.Res;
                    View.EditCommand = new DelegateCommand(() =>
                    {

                        // An Editing state can outlast the editor. If no open window is titled
                        // 课件编辑, the state is reset to Default before the check below.
                        if (ResSyncState == ResSyncState.Editing)
                        {
                            bool flag = false;
                            foreach (var win in Application.Current.Windows)
                            {
                                if (((System.Windows.Window) win).Title == @"课件编辑")
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag == false)
                            {
                                ResSyncState = ResSyncState.Default;
                            }
                        }

                        if (ResSyncState == ResSyncState.Editing || TempEditing)
                        {
                            Msg.ShowInfo("有课件正在编辑，请关闭后再重试");
                            Logger.Log.Error("有课件正在编辑，请关闭后再重试ressyncstate:" + Convert.ToInt32(ResSyncState)+"tempediting:" + TempEditing);

                        }
                        else
                        {
                            // Online cloud copies need a download before editing, so the view is
                            // told that before Edit runs.
                            if (App.IsOnline && (ResFileState == ResFileState.Net || ResFileState == ResFileState.NetNew))
                            {
                                View.IsNeedDownload = true;
                            }
                            else
                            {
                                View.IsNeedDownload = false;
                            }
                            Edit();
                        }
                    });
                    View.ShareCommand = new DelegateCommand(() =>
                    {
                        if (ResSyncState == ResSyncState.Downdowning)
                        {
                            Msg.ShowInfo("有课件正在下载，请稍后再重试");

                        }
                        else
                        {
                            // The preview is closed before sharing. Close fires the Closed
                            // handler, which calls ClosePreview again and clears the field.
                            if (eduxPreviewWindow != null)
                            {
                                eduxPreviewWindow.ClosePreview();
                                eduxPreviewWindow.Close();
                            }
                            Share();
                        }

                    });
                    // Checks run in this order: an edit in progress blocks; the download flag is
                    // set; an offline Net item is blocked, although NetNew is not; then
                    // CheckResSyncState. After that, Net items are downloaded first and all others
                    // start from the local file.
                    View.NewPreLearningCommand = new DelegateCommand(() =>
                    {
                        if (ResSyncState == ResSyncState.Editing || TempEditing)
                        {
                            Msg.ShowInfo("有课件正在编辑，请关闭后再重试");
                            return;
                        }
                        if (App.IsOnline && (ResFileState == ResFileState.Net || ResFileState == ResFileState.NetNew))
                        {
                            View.IsNeedDownload = true;
                        }
                        else
                        {
                            View.IsNeedDownload = false;
                        }
                        if (!App.IsOnline && ResFileState == ResFileState.Net)
                        {
                            App.ShowUnOnlineSb();
                            return;
                        }
                        if (!CheckResSyncState())
                        {
                            return;
                        }
                    
                        if (ResFileState == ResFileState.Net)
                        {
                            DownloadForNewPreLearning();
                        }
                        else
                        {
                            
                            View.IsNeedDownload = false;
                            if (LocalRes != null)
                            {
                                // The classroom gets the local file path. For a ppt course stored
                                // as a package (path contains "edux"), the first .ppt unpacked
                                // under the per-user folder is used instead, when one exists.
                                MyClassroomViewListModel.CoursewarePath = LocalRes.FileFullPath;
                                if (coursetype == CourseTypeStatus.ppt)
                                {
                                    //兼容zip格式的ppt
                                    if (LocalRes.FileFullPath.Contains("edux"))
                                    {
                                        var FileResTempleteFolderName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                            string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id));
                                        var fp = Directory.GetFiles(FileResTempleteFolderName, "*.ppt", SearchOption.AllDirectories);
                                        if (fp.Length > 0)
                                        {
                                            MyClassroomViewListModel.CoursewarePath = fp[0];
                                        }
                                    }
                                }
                            }
                            MyClassroomViewListModel.ShowDialogOnwer = null;
                            // When starting the pre-learning succeeds, the preview is shut down
                            // and its reference dropped. The window itself is not closed here. The
                            // classroom list is queued for refresh in either case.
                            var tabIndex = MyClassroomViewListModel.StartNewPreLearning(Parent.SelectedChapter, null,true, false);
                            if (tabIndex)
                            {
                                if (eduxPreviewWindow != null)
                                {
                                    eduxPreviewWindow.ClosePreview();
                                }
                                eduxPreviewWindow = null;
                            }
                            RefreshManager.AddToRefresh(typeof(MyClassroomViewListModel));
                        }
                       
                        

                    });
                    View.Courseware = this;
                    // The window binds to an EduxViewModel that wraps the configured
                    // LocalViewModel and the course title.
                    var vm = new EduxViewModel();
                    vm.View = View;
                    vm.Title = Res.Title;
                    eduxPreviewWindow.DataContext = vm;
                    eduxPreviewWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Any error while building or showing the preview is logged and not rethrown.
                Logger.Log.Error("预览课件时出错", ex);
            }
        }

        /// <summary>
        /// Downloads the cloud copy for syncing, after CheckResSyncState allows it. The file is
        /// saved as the title, cleaned by FileHelper.FileFullName, with the edux extension in the
        /// per-user folder, which is created if missing. The progress texts are set before the
        /// download starts.
        /// </summary>
        public virtual void DownloadForSync()
        {
            if (CheckResSyncState())
            {
                NormalText = "云端课件下载中，请稍候...";
                PauseText = "下载已暂停";
                OkText = "课件下载成功！";

                string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);
                if (!Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);

                //某些中文文件通过GetFileName会出错
                string fileName = FileHelper.FileFullName(Res.Title.Trim(), "edux");

                var saveDir = Path.Combine(targetDir, fileName);

                ActionToDownloadWhenSync(saveDir);
            }
        }

        /// <summary>
        /// Same as DownloadForSync, but the file name is the trimmed title plus ".edux" without
        /// cleaning, and the edit download action runs.
        /// </summary>
        public virtual void DownloadForEdit()
        {
            if (CheckResSyncState())
            {
                NormalText = "云端课件下载中，请稍候...";
                PauseText = "下载已暂停";
                OkText = "课件下载成功！";

                string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);
                if (!Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);

                //某些中文文件通过GetFileName会出错
                string fileName = Res.Title.Trim() + ".edux";

                var saveDir = Path.Combine(targetDir, fileName);

                ActionToDownloadForEdit(saveDir);
            }
        }

        /// <summary>
        /// Same folder and file name as DownloadForSync, but it runs the action that starts a new
        /// pre-learning after the download.
        /// </summary>
        public virtual void DownloadForNewPreLearning()
        {
            if (CheckResSyncState())
            {
                NormalText = "云端课件下载中，请稍候...";
                PauseText = "下载已暂停";
                OkText = "课件下载成功！";

                string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);
                if (!Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);

                string fileName = FileHelper.FileFullName(Res.Title.Trim(), "edux");

                var saveDir = Path.Combine(targetDir, fileName);

                ActionToDownloadForNewPreLearning(saveDir);
            }
        }


        /// <summary>
        /// Asks the user for a destination and exports the course there. The course is copied from
        /// the local copy when there is one, and downloaded first when there is not.
        /// </summary>
        public virtual void Export()
        {
            MessageQueueManage.MessageQueue("TBBK-PC020");
            if (CheckResSyncState())
            {
                var dialog = new SaveFileDialog { AddExtension = true };

                // An edux course filters on its own extension, so ".edux" gives "edux|*.edux". A
                // ppt course offers pptx and ppt only when Res.FileExt contains pptx.
                if (coursetype == CourseTypeStatus.edux)
                    dialog.Filter = Res.FileExt.TrimStart('.') + "|*." + Res.FileExt.TrimStart('.');
                else if (coursetype == CourseTypeStatus.ppt)
                {
                    if (Res.FileExt.Contains("pptx"))
                        dialog.Filter = "pptx,ppt|*.pptx;*.ppt;";
                    else
                        dialog.Filter = "ppt|*.ppt;";
                }
                //某些中文文件通过GetFileNameWithoutExtension会出错

                dialog.FileName = FileHelper.FilterTittleErroChar(Res.Title.Trim());
                dialog.DefaultExt = "";

                if (dialog.ShowDialog() == true)
                {
                    //20150127 附属窗口可以导课件了 在主窗口里面本地无课件则去下载云端课件导出
                    if (LocalRes != null)
                    {
                        NormalText = "课件正在导出中，请稍候...";
                        PauseText = "导出已暂停";
                        OkText = "课件导出成功！";

                        ProgressValue = 0.0;
                        ProgressState = TaskState.Start;
                        ResSyncState = ResSyncState.Export;
                        ProgressType = ProgressType.Bar_Value;
                        ProgressTextType = ProgressTextType.Export;
                        CoursewareManager.Instance.CoursewareModelsCache.Add(this);
                        Parent.SetCourseCopyStatus(Res.Id, true);
                        IsFileExport = true;

                        if (coursetype == CourseTypeStatus.edux)
                        {
                            ExportFilePath = dialog.FileName;
                            // When the chosen file exists, the export goes to a sibling named with
                            // "- 副本". For example, D:\a.edux becomes D:\a- 副本.edux.
                            if (File.Exists(ExportFilePath))
                            {
                                ExportFilePath = Path.Combine(Path.GetDirectoryName(ExportFilePath),
                                            Path.GetFileNameWithoutExtension(ExportFilePath) + "- 副本" + Path.GetExtension(ExportFilePath));
                            }
                            ExportCourseByTeacher();

                        }
                        else if (coursetype == CourseTypeStatus.ppt)
                        {
                            string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                            string pptPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);

                            // The pattern "*.ppt" also matches .pptx files, because .NET treats a
                            // three-letter extension in a search pattern this way. When no match
                            // is found, the package is unpacked under objLock, and
                            // PPTManager.CourseID is set first, before searching again.
                            string[] fileInTopFolder =
                                Directory.GetFiles(pptPath, "*.ppt", SearchOption.AllDirectories);
                            if (fileInTopFolder.Length == 0)
                            {
                                PPTManager.CourseID = Res.Id;

                                lock (objLock)
                                {
                                    CreatePPTThumbnail(LocalRes.FileFullPath, IsZip: true);
                                }

                                fileInTopFolder =
                                Directory.GetFiles(pptPath, "*.ppt", SearchOption.AllDirectories);
                            }
                            if (fileInTopFolder.Length > 0)
                            {

                                // The copy keeps the extension of the unpacked file and not the
                                // one chosen in the dialog; see GetExportFilePath.
                                var choosefilepath = GetExportFilePath(fileInTopFolder[0], dialog.FileName);
                                IsFileExport = true;
                                CopyFileState.ExcuteCopyThread(fileInTopFolder[0], choosefilepath);
                            }
                        }
                    }
                    else
                    {
                        // No local copy exists. Export needs the network. An edux course downloads
                        // straight to the chosen path and then runs ExportCourseByTeacher. A ppt
                        // course downloads to <Title>.edux in the per-user folder, and
                        // CopyPPTFileToDeskTop copies from there.
                        if (!App.IsOnline)
                        {
                            App.ShowUnOnlineSb();
                            return;
                        }
                        NormalText = "本地无此课件，正在导出云端课件...";
                        PauseText = "导出已暂停";
                        OkText = "课件导出成功！";
                        if (coursetype == CourseTypeStatus.edux)
                        {
                            ExportFilePath = dialog.FileName;
                            ActionToDownload(dialog.FileName, "0", ExportCourseByTeacher);
                            ResSyncState = TeacherAssistant.Models.ResSyncState.Export;
                        }
                        else if (coursetype == CourseTypeStatus.ppt)
                        {
                            string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                            string dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);
                            string eduxpath = Path.Combine(dirPath,"" + Res.Title + ".edux");
                            ExportFilePath = dialog.FileName;
                            ActionToDownload(eduxpath, "1", CopyPPTFileToDeskTop);
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Swaps the extension of the export path for the source file's extension. For example, a
        /// source of lesson.pptx and a chosen path of D:\out\my.ppt give D:\out\my.pptx. Replace
        /// swaps every occurrence of that extension text in the path, not only the last one.
        /// </summary>
        public string GetExportFilePath(string sourcefilname, string exportfilename)
        {
            string sourceExt = Path.GetExtension(sourcefilname);
            string exportExt = exportfilename.Substring(exportfilename.LastIndexOf("."));
            string result = exportfilename.Replace(exportExt, sourceExt);
            return result;
        }

        /// <summary>
        /// Runs after a cloud ppt download. It copies the first .ppt or .pptx under the per-user
        /// folder to ExportFilePath, using the source extension. Nothing happens when no such file
        /// exists.
        /// </summary>
        public void CopyPPTFileToDeskTop()
        {
            IsFileExport = true;
            string tempString = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
            string pptDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tempString);

            var fp = Directory.GetFiles(pptDir, "*.ppt", SearchOption.AllDirectories);
            if (fp.Length > 0)
            {
                ResSyncState = ResSyncState.Export;

                string filepath = GetExportFilePath(fp[0], ExportFilePath);

                CopyFileState.ExcuteCopyThread(fp[0], filepath);

            }
        }

        /// <summary>
        /// Copies to ExportFilePath either the first file in the local lesson-plan folder or the
        /// course file. A background lookup finds the first file; if that lookup fails, for example
        /// because the folder is empty, the course file is copied instead.
        /// </summary>
        public void ExportLocalCourseAndTeacher()
        {
            var tempdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                            string.Format(@"Users\{0}\Courseware\{1}\TeacherResFile",
                            App.User.UserId, Res.Id));
            ResSyncState = TeacherAssistant.Models.ResSyncState.Export;

            if (Directory.Exists(tempdir))
            {
                AsyncHelper.DoAsync(() =>
                {
                    var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        string.Format(@"Users\{0}\Courseware\{1}\TeacherResFile",
                        App.User.UserId, Res.Id));
                    string[] teacherdocpath = Directory.GetFiles(dir);
                    return teacherdocpath[0];
                }, e =>
                {
                    IsFileExport = true;
                    if (e.Error == null)
                    {
                        CopyFileState.ExcuteCopyThread(e.Result, ExportFilePath);
                    }
                    else
                    {
                        CopyFileState.ExcuteCopyThread(LocalRes.FileFullPath, ExportFilePath);
                    }

                });
            }
            else
            {
                IsFileExport = true;
                CopyFileState.ExcuteCopyThread(LocalRes.FileFullPath, ExportFilePath);
            }

        }


        

        /// <summary>
        /// Exports the course with a current lesson plan inside it. When offline, or when the item
        /// is purely local, it copies the local data. When online and the server has a lesson plan
        /// for this course, the local .doc is compared with the server's MD5. A match is repacked
        /// into the export file; a mismatch or a missing local folder downloads the server's copy
        /// instead.
        /// </summary>
        public void ExportCourseByTeacher()
        {
            // 如果本地有课件 则判断本地教案的Md5是否与文件日志的教案md5一致 一致则则本地操作  不一致则文件缺失 去下载
            if (!App.IsOnline)
            {

                ExportLocalCourseAndTeacher();
                return;
            }
            try
            {
                if (ResFileState == ResFileState.Local)
                {
                    ExportLocalCourseAndTeacher();
                    return;
                }

                //先解压课件包，得到网络课件包中的教案，和本地课件保存路径中的教案进行比较
                ResourceFileMode serverResInfo = null;
                // Only a course with a non-empty TeacherName asks the server for its lesson plan.
                // Without a server record, the package is exported unchanged.
                if (!string.IsNullOrEmpty(Res.TeacherName))
                {
                    var TeacherInfo = new PPTCourseAddTaskInfo();
                    serverResInfo = TeacherInfo.GetTeacherByCourse(Res.ResId);
                }
                if (serverResInfo != null)
                {
                    // The package is unpacked into a separate Users\Courseware\<Res.Id>Res folder,
                    // so the lesson plan can be replaced without touching the stored package.
                    string resExtractedupDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        @"Users\Courseware\" + Res.Id + "Res");
                    if (!Directory.Exists(resExtractedupDir))
                    {
                        Directory.CreateDirectory(resExtractedupDir);
                    }
                    Ziplib.UnZip(LocalRes.FileFullPath, resExtractedupDir, "ZIP_PASSWORD_PLACEHOLDER");
                    var topFolderName = Ziplib.GetUnZipTopFolderName(LocalRes.FileFullPath, "ZIP_PASSWORD_PLACEHOLDER");

                    string teacherFileDir = Path.Combine(resExtractedupDir, topFolderName, "TeacherResFile");
                    if (!Directory.Exists(teacherFileDir))
                    {
                        Directory.CreateDirectory(teacherFileDir);
                    }
                    string saveresfile = Path.Combine(teacherFileDir, Path.GetFileName(serverResInfo.fileName));
                    string sourceresfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        @"Users\" + App.User.UserId + @"\Courseware\" + Res.Id + @"\TeacherResFile");
                    if (Directory.Exists(sourceresfile))
                    {
                        var sourceResFiles = Directory.GetFiles(sourceresfile, "*.doc");
                        if (sourceResFiles.Length > 0)
                        {
                            var md5 = SerializableHelper.GetMD5HashFromFile(sourceResFiles[0]);

                            // The hashes match, so the local .doc and its XPS pages are copied
                            // into the unpacked TeacherResFile with overwrite.
                            if (serverResInfo.md5 == md5)
                            {
                                ResSyncState = ResSyncState.Export;
                                File.Copy(sourceResFiles[0], saveresfile, true);

                                var xpsDir = Path.Combine(teacherFileDir, "XPS");
                                if (!Directory.Exists(xpsDir))
                                {
                                    Directory.CreateDirectory(xpsDir);
                                }
                                var sourceXpsDir = Path.Combine(sourceresfile, "XPS");
                                if (Directory.Exists(sourceXpsDir))
                                {
                                    sourceResFiles = Directory.GetFiles(sourceXpsDir);
                                    foreach (var fileName in sourceResFiles)
                                    {
                                        File.Copy(fileName, Path.Combine(xpsDir, new FileInfo(fileName).Name), true);
                                    }
                                }
                           
                                string NewCoursePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format(@"Users\{0}\Courseware\{1}\tempresfile.edux", App.User.UserId, Res.Id));
                                resExtractedupDir = Path.Combine(resExtractedupDir, topFolderName);
                                // The top folder is packed again with the same password into
                                // tempresfile.edux in the per-user folder. This repacked file is
                                // the one copied to the export path.
                                Ziplib.ZipFileDictory(resExtractedupDir, NewCoursePath, "ZIP_PASSWORD_PLACEHOLDER");

                                IsFileExport = true;
                                CopyFileState.ExcuteCopyThread(NewCoursePath, ExportFilePath);
                            }
                            else
                            {

                                // The hashes differ, so the server's document is downloaded into
                                // the unpacked TeacherResFile and the export continues from that
                                // download.
                                NetTeacherDocDownload(serverResInfo, saveresfile);
                            }
                        }

                    }
                    else
                    {
                        NetTeacherDocDownload(serverResInfo, saveresfile);
                    }
                }
                else
                {
                    IsFileExport = true;
                    CopyFileState.ExcuteCopyThread(LocalRes.FileFullPath, ExportFilePath);
                }

            }
            catch (Exception exx)
            {
                // Errors, including those from NetTeacherDocDownload, are logged by message only.
                // The export is then left unfinished.
                Logger.Log.Error(exx.Message);
            }


        }


        /// <summary>
        /// Builds a ResFile from the server's lesson-plan record and queues a download of it to
        /// saveresfile. It wires this model's progress, state, cancel and completion handlers to
        /// the task. A createTime that cannot be parsed makes Convert.ToDateTime throw, and the
        /// exception goes to the caller.
        /// </summary>
        public void NetTeacherDocDownload(ResourceFileMode rfm, string saveresfile)
        {

            // The download URL is AppConfig.ResourceDownUrlFormat filled with the record's cmsFid.
            var downloadPath = string.Format(TeacherAssistant.Core.AppConfig.ResourceDownUrlFormat, rfm.cmsFid);

            ResFile ppr = new ResFile();
            ppr.Fid = rfm.cmsFid;
            ppr.FileExt = rfm.fileExt;
            ppr.FileSize = rfm.fileSize.ToString();
            ppr.CreatorName = rfm.userName;
            ppr.Title = rfm.fileName;
            ppr.ClassfiitonId = "jl01";//病例去std_group=jl01的范围查询，写入到resource表中一定要写这个，不然查不到所有的教案文档
            ppr.CreateTime = Convert.ToDateTime(rfm.createTime);
            ppr.FileLength = rfm.fileSize;
            var ptd = new PPTCourseDownloadTask().Create(ppr, downloadPath, rfm.fileName, saveresfile, null, Res, App.User, Parent.SelectedChapter, isPreDown: true);

            // Handlers are attached after the task is queued, and progress is reset to 0.
            ResSyncNetTask = TeacherAssistant.Core.TransportService.AddToDownload(ptd);
            ProgressValue = 0.0;
            ResSyncNetTask.Canceled += DownloadNetTaskCanceled;
            ResSyncNetTask.StateChanged += DownloadNetTask_StateChanged;
            ResSyncNetTask.Completed += ResPPTSyncNetTaskCompleted;
            ResSyncNetTask.ProgressChanged += ResSyncNetTask_ProgressChanged;
            ResSyncState = ResSyncState.Export;

        }

        /// <summary>
        /// The task reports progress as a double. Dispatcher.Invoke sets the bound ProgressValue on
        /// the UI thread and waits until it is applied.
        /// </summary>
        private void ResSyncNetTask_ProgressChanged(INetTask arg1, double arg2)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ProgressValue = arg2;
            }));
        }

    }
}
