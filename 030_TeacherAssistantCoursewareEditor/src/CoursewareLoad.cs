using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.BasicElements.PageLayoutControl;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View;
using TeacherAssistant.CoursewareEditor.BasicElements.PPT.View;
using TeacherAssistant.CoursewareEditor.BasicElements.ReferenceMaterials.View;
using TeacherAssistant.CoursewareEditor.BasicElements.RichEditorBox.View;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.View;
using TeacherAssistant.CoursewareEditor.BasicElements.Table.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.Common;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PlateControls.Model;
using TeacherAssistant.CoursewareEditor.SaveAndLoad.Ziplib;
using TeacherAssistant.CoursewareEditor.UIBaseLib.BusyLoadControl;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;


namespace TeacherAssistant.CoursewareEditor.SaveAndLoad
{
    public class CoursewareLoad
    {
        //加载课件服务ID
        public static string EditorCoursewareID = "";
        /// <summary>
        /// Read only when a PPT item is built, as the second entry of the ID array passed to
        /// PPTControl.LoadNew alongside EditorCoursewareID; no method in this class assigns it.
        /// </summary>
        public static string ShowCoursewareID = "";


        /// <summary>
        /// Set to false after the first attempt in GetAtomicStructControl even when Assembly.Load
        /// throws. The atom assembly is therefore tried once per process, and after a failed load
        /// every later atomic-structure item ends in that method's catch and gets null content.
        /// </summary>
        private static bool _isAtomClassFirstLoad = true;
        /// <summary>
        /// The assembly holding the four atomic-structure control types; it stays null until the
        /// first atomic-structure item is loaded, or for good if that load fails.
        /// </summary>
        private static Assembly _atomAssembly = null;
        /// <summary>
        /// One-time guard for the reflection in GetMathEditor. Dispose sets it back to true and
        /// clears MathLoadClass, so the next math item resolves the editor type again.
        /// </summary>
        private static bool first = true;
        //数学公式编辑器
        private static System.Reflection.MethodInfo MathLoadMethod = null;
        /// <summary>
        /// Instance whose LoadNew method is invoked for each math formula item; GetMathEditor uses
        /// it only while both it and MathLoadMethod are non-null.
        /// </summary>
        private static object MathLoadClass = null;
        public delegate void BuildThumbnailByOpenWindow(CoursePage page, CoursePage CurrentPage);
        public static BuildThumbnailByOpenWindow
                             BuildThumbnailByOpenWindowMethod;
        //数学公式加载方法
        public static Func<XElement, bool, Courseware, object> MathLoad = null;
        /// <summary>
        /// Must be set before any loader runs: the loaders read and fill its ID, paths and page
        /// list, and the XDocument-list loadClassFiles copies PageGuid values from its PageList by
        /// position.
        /// </summary>
        public Courseware Course { get; set; }
        public CoursewareLoad()
        {
        }
        //加载课件全部包 加载目录
        // targetdir 解压文件时要解压到的路径
        public Courseware loadClassFiles(string dirpath, bool IsPresenter, string targetdir = null)
        {
            // Any exception outside the per-page try blocks is logged and makes the method return
            // null. A failure inside one page is caught there, so that page stays in PageList,
            // possibly half built, and loading moves on to the next item.
            try
            {
                // The same Courseware instance is reused: it is cleared and the file factory is
                // reset before new pages are appended, so pages from a previous load do not
                // remain.
                if (Course != null)
                    Course.Clear();
                FileControlFactory.ResetCourseFile(this.Course);
                XDocument xd = null;
                // The extension check is an exact string comparison, so ".edux" matches and
                // ".EDUX" falls through to the manifest test and then to the bare return of
                // Course.
                if (Path.GetExtension(dirpath) == ".edux")
                {
                    //如果是处理双师版的教育包，需要重新设置TmpRootGuid路径
                    string tmpRootGId = Guid.NewGuid().ToString();
                    // A fresh GUID makes each opened package unpack into its own folder under
                    // EduRootPath. SetRootPath has to run before the page loop, because LoadPage
                    // resolves page files through RootPathConfig.GetPagePath.
                    RootPathConfig.PathType = RootPathType.PathType.TeachingPath;
                    RootPathConfig.EduRootGuid = tmpRootGId;
                    RootPathConfig.SetRootPath(RootPathConfig.PathType, Course.CoursewareID.ToString());
                    // targetdir is appended to the GUID folder as given, so a null targetdir
                    // yields EduRootPath\<guid>. The combined path is never empty, so
                    // UnzipEduPackage keeps it and does not fall back to its default folder.
                    targetdir = this.UnzipEduPackage(dirpath, RootPathConfig.EduRootPath + "\\" + tmpRootGId + targetdir);

                    //课件编辑器打开教育包，只解密资源文件
                    string tmpResourceDir = targetdir + "\\Resources";
                    // Only the Resources folder is decrypted; the manifest and page XML files are
                    // read as they came out of the archive.
                    FileEncrypt.DecryptDir(tmpResourceDir);

                    Course.RootPath = targetdir;
                    Course.CoursewarePackagePath = dirpath;
                    //加载教育包里面的xml文件
                    string manifestpath = targetdir + "\\imsmanifest.xml.manifest";
                    //Initial Courseware working path
                    Course.WorkingPath = Path.GetDirectoryName(manifestpath).Split('\\').Last();
                    //加载清单文件
                    xd = XDocument.Load(manifestpath);
                    //加载课件名称
                    Course.CoursewareName = xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().FirstOrDefault(x => x.Name.LocalName == "title").Value;
                    // FirstOrDefault(...).Value throws when the organization has no SubjectID
                    // element, and that exception reaches the outer catch, which returns null for
                    // the whole load. The same holds for a missing title just above.
                    Course.SubjectID = xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().FirstOrDefault(x => x.Name.LocalName == "SubjectID").Value;
                    // Every item element under organizations/organization becomes one page, in
                    // document order. identifierref names the page file and identifier supplies
                    // the PageGuid.
                    foreach (XElement item in (xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().Where(x => x.Name.LocalName == "item")))
                    {
                        // In this branch the page has no canvas yet; the string-path LoadPage
                        // creates one and attaches it.
                        CoursePage page = new CoursePage();
                        //给page编号
                        page.PageGuid = item.Attribute("identifier").Value.Substring(3);
                        Course.PageList.Add(page);
                        // PageCount already includes the page just added, so the current index
                        // points at the newest page while it is being built; the thumbnail number
                        // set after the load uses the same count.
                        Course.PageIndex = Course.PageCount;
                        try
                        {
                            // This overload builds a brand-new DesignerCanvas in editing or
                            // presenting mode and swallows its own errors, so this outer catch
                            // only sees failures that escape it.
                            LoadPage(RootPathConfig.GetPagePath() + "\\" + item.Attribute("identifierref").Value + ".xml", page, IsPresenter);
                        }
                        catch (Exception ex)
                        {
                            CommonUtils.Logger.Log.Error(ex);
                        }
                        //获取当前所有页面的缩略图编号，作为该页的编号
                        page.ThumbnailsNumber = (Course.PageCount).ToString();
                    }
                }
                else if (Path.GetFileName(dirpath) == "imsmanifest.xml.manifest")//加载教室端课件文件夹
                {
                    //课件文件是从服务器下载的，所以切换到服务器缓存目录
                    if (Application.Current.ToString() == "TeacherAssistant.CoursewareEditor.Play.App")
                    {
                        // In the player app, page and resource paths resolve under a WorkingCopy
                        // folder next to the running executable.
                        RootPathConfig.PathType = RootPathType.PathType.CoursewarePath;
                        // MainModule.FileName is the full path of the host exe; GetDirectoryName
                        // drops the exe name before "\WorkingCopy" is appended.
                        string pth = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\WorkingCopy";
                        RootPathConfig.ExeRootPath = pth;
                    }
                    //编辑器
                    else
                    {
                        // In the editor, the folder that contains the manifest must be named by
                        // the courseware GUID. For "D:\prep\<guid>\imsmanifest.xml.manifest", the
                        // second-to-last segment is that GUID. A name that is not a GUID makes new
                        // Guid throw, and the load returns null.
                        RootPathConfig.PathType = RootPathType.PathType.PreparationPath;
                        string[] CoursewareIdArray = dirpath.Split('\\');
                        Course.CoursewareID = new Guid(CoursewareIdArray[CoursewareIdArray.Length - 2]);
                    }
                    xd = XDocument.Load(dirpath);
                    // t is the folder that contains the manifest; Resources, and the root path set
                    // just below, are resolved against it.
                    var t = dirpath.Substring(0, dirpath.LastIndexOf("\\"));

                    //针对教室端的加载课件进行解密处理
                    string tmpResourceDir = t + "\\Resources";
                    FileEncrypt.DecryptDir(tmpResourceDir);
                    //加载课件名称
                    string CoursewareName = xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().First(x => x.Name.LocalName == "title").Value;
                    string dirtmp = dirpath.Substring(0, dirpath.LastIndexOf("\\"));
                    var jj = dirtmp.Substring(0, dirtmp.LastIndexOf("\\"));
                    // RootPath is the manifest's own folder, the same value as t.
                    Course.RootPath = dirtmp;
                    Course.SubjectID = xd.Root.Elements()
                        .First(x => x.Name.LocalName == "organizations")
                        .Elements().First(x => x.Name.LocalName == "organization")
                        .Elements().FirstOrDefault(x => x.Name.LocalName == "SubjectID").Value;
                    // ThemeIndex is optional: without it, ThemeId and LastRecordThemeIndex keep
                    // the values they had after Course.Clear.
                    if (xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().FirstOrDefault(x => x.Name.LocalName == "ThemeIndex") != null)
                    {
                        // The "renjiao" token is removed from the stored theme ID, so "renjiao3"
                        // becomes "3"; an empty value is left as it is.
                        Course.ThemeId = xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().FirstOrDefault(x => x.Name.LocalName == "ThemeIndex").Value;
                        if (!string.IsNullOrEmpty(Course.ThemeId))
                        {
                            //为了使备课加载的课件不受影响但是在课件编辑器中却能与mturl相对应，我们设置课件编辑器加载xml文件是作用人教
                            Course.ThemeId = Course.ThemeId.Replace("renjiao", "");
                        }
                        //加载课件主题模板
                        Course.LastRecordThemeIndex = Course.ThemeId;
                    }
                    //获取使用过的媒体文件列表
                    if (!IsPresenter)
                    {
                        // Only in editing mode, the media files listed in the manifest are
                        // recorded; the out flag says whether the manifest carried such a list.
                        Course.CoursewareStaticList.ExistFileList = Ziplib.Ziplib.GetExistFileNamesByXdocument(xd, out Course.CoursewareStaticList.IsExistFileRecorded);
                    }
                    //将课件工程文件夹作为课件名称返回
                    string[] coursewaredirs = t.Split('\\');
                    // WorkingPath keeps the last two folder names of t. For t = "D:\root\A\B" it
                    // becomes "A\B". A t with fewer than two segments would throw on the negative
                    // index.
                    int lendir = coursewaredirs.Length;
                    Course.WorkingPath = coursewaredirs[lendir - 2] + "\\" + coursewaredirs[lendir - 1];//课件包文件夹 

                    // Must run after PathType and CoursewareID are settled above and before the
                    // loop, since GetPagePath, GetThumbnailPath and GetReserveThumbnailPath all
                    // depend on it.
                    RootPathConfig.SetRootPath(RootPathConfig.PathType, Course.CoursewareID.ToString());
                    int j = 1;
                    // Clears the cached page XML first, so AddSerializeXml in the loop fills the
                    // cache only with pages from this manifest.
                    Course.ClearPageSerializeXml();
                    // Pages in this branch get no PageGuid from the manifest. Each page is built
                    // with the XElement LoadPage overload at scale 1,1, on the canvas the
                    // CoursePage already holds.
                    foreach (XElement item in (xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().Where(x => x.Name.LocalName == "item")))
                    {
                        CoursePage page = new CoursePage();
                        Course.PageList.Add(page);
                        //此处应为从页面缩略图列表中点击后面的页面将该页设为当前编辑页
                        //否则在课件正常加载时焦点出错，无法正常编辑 如果加载的xml文件的页面不是第一页，标记为已经加载过数据
                        Course.PageIndex = j++;
                        try
                        {
                            // The page XML is cached per page before it is built, so later code
                            // can rebuild the page from the cached document without reading the
                            // file again.
                            XDocument xdpage = XDocument.Load(RootPathConfig.GetPagePath() + "\\" + item.Attribute("identifierref").Value + ".xml");
                            Course.AddSerializeXml(page, xdpage);
                            page.ThumbnailsNumber = (Course.PageCount).ToString();
                            page.IsLoaded = true;
                            // LoadPage returns null on failure; the next access to
                            // page.DesingerCanvas then throws into the empty catch below, and the
                            // page stays in the list with no thumbnail.
                            page = LoadPage(xdpage.FirstNode as XElement, page, 1, 1, IsPresenter);
                            if (!IsPresenter)
                            {
                                // The canvas undo/redo stack is tied to the course only when
                                // editing; presenting pages skip this and the thumbnail lookup.
                                page.DesingerCanvas.UndoRedo.Course = Course;
                                //加载缩略图
                                string pngpath = string.Format("{1}\\page_{0}", page.ThumbnailsNumber, RootPathConfig.GetThumbnailPath());
                                // With ThumbnailsNumber "4" the bases are <thumbnail dir>\page_4
                                // and <reserve dir>\ReservePage_4; ".png" is tried before ".jpg"
                                // for each.
                                string newpngpath = string.Format("{1}\\ReservePage_{0}", page.ThumbnailsNumber, RootPathConfig.GetReserveThumbnailPath());
                                // A page that still has an empty plate placeholder (set by
                                // GetBasicControl) prefers its reserve thumbnail. continue skips
                                // the normal thumbnail only when a reserve file was found;
                                // otherwise the normal lookup below still runs.
                                if (page.DesingerCanvas.IsHasEmptyPlate)
                                {
                                    if (File.Exists(newpngpath + ".png"))
                                    {
                                        page.ThumbnailImage = LoadImage(newpngpath + ".png");
                                        continue;
                                    }
                                    else if (File.Exists(newpngpath + ".jpg"))
                                    {
                                        page.ThumbnailImage = LoadImage(newpngpath + ".jpg");
                                        continue;
                                    }
                                }
                                // Normal thumbnail lookup. If neither file exists, ThumbnailImage
                                // keeps whatever value the page already had.
                                if (File.Exists(pngpath + ".png"))
                                {
                                    page.ThumbnailImage = LoadImage(pngpath + ".png");
                                }
                                else if (File.Exists(pngpath + ".jpg"))
                                {
                                    page.ThumbnailImage = LoadImage(pngpath + ".jpg");
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    //当加载全部文件完成后，将其从后一页设置为第一页，用于优化网络课件
                    Course.PageIndex = 1;
                    // Only editor loads publish their courseware ID to the static field that PPT
                    // items later receive.
                    if (!IsPresenter)
                    {
                        EditorCoursewareID = Course.CoursewareID.ToString(); //加载课件服务ID
                    }
                }
                // When dirpath is neither a .edux file nor a manifest, neither branch runs and the
                // Course cleared at the start is returned, not null.
                return Course;

            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                return null;
            }
        }
        //加载优化，包括页面的背景，名称，备注
        public Courseware loadClassFilesFaster(string dirpath)
        {
            // Quick load: every page gets only canvas-level data and a thumbnail, and its XML is
            // cached so items can be built later; only the first page is fully built before
            // returning. Only a manifest path is handled here, and any other path returns the
            // cleared Course.
            try
            {
                if (this.Course != null)
                    this.Course.Clear();
                FileControlFactory.ResetCourseFile(this.Course);
                XDocument xd = null;
                // The file name must be exactly "imsmanifest.xml.manifest". Root path setup,
                // decryption and theme handling follow the same steps as loadClassFiles.
                if (Path.GetFileName(dirpath) == "imsmanifest.xml.manifest")//加载教室端课件文件夹
                {
                    if (Application.Current.ToString() == "TeacherAssistant.CoursewareEditor.Play.App")
                    {
                        RootPathConfig.PathType = RootPathType.PathType.CoursewarePath;
                        string pth = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\WorkingCopy";
                        RootPathConfig.ExeRootPath = pth;
                    }
                    else
                    {
                        RootPathConfig.PathType = RootPathType.PathType.PreparationPath;
                        string[] CoursewareIdArray = dirpath.Split('\\');
                        Course.CoursewareID = new Guid(CoursewareIdArray[CoursewareIdArray.Length - 2]);
                    }
                    xd = XDocument.Load(dirpath);
                    var t = dirpath.Substring(0, dirpath.LastIndexOf("\\"));
                    // Unlike loadClassFiles, RootPath is set before decryption; both branches end
                    // up with the manifest folder.
                    Course.RootPath = t;
                    //针对教室端的加载课件进行解密处理
                    string tmpResourceDir = t + "\\Resources";
                    FileEncrypt.DecryptDir(tmpResourceDir);
                    //加载课件名称
                    string CoursewareName = xd.Root.Elements().First(x => x.Name.LocalName == "organizations")
                        .Elements().First(x => x.Name.LocalName == "organization")
                        .Elements().First(x => x.Name.LocalName == "title").Value;
                    // In this method the title becomes the course name, while the full loader's
                    // manifest branch reads the title without storing it.
                    Course.CoursewareName = CoursewareName;
                    var jj = t.Substring(0, t.LastIndexOf("\\"));
                    Course.SubjectID = xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().FirstOrDefault(x => x.Name.LocalName == "SubjectID").Value;
                    if (xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().FirstOrDefault(x => x.Name.LocalName == "ThemeIndex") != null)
                    {
                        Course.ThemeId = xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().FirstOrDefault(x => x.Name.LocalName == "ThemeIndex").Value;
                        if (!string.IsNullOrEmpty(Course.ThemeId))
                        {
                            //为了使备课加载的课件不受影响但是在课件编辑器中却能与mturl相对应，我们设置课件编辑器加载xml文件是作用人教
                            Course.ThemeId = Course.ThemeId.Replace("renjiao", "");
                        }
                        //加载课件主题模板
                        Course.LastRecordThemeIndex = Course.ThemeId;
                    }
                    //将课件工程文件夹作为课件名称返回
                    string[] coursewaredirs = t.Split('\\');
                    int lendir = coursewaredirs.Length;
                    // Same two-segment rule as the full loader: "D:\root\A\B" gives "A\B".
                    Course.WorkingPath = coursewaredirs[lendir - 2] + "\\" + coursewaredirs[lendir - 1];//课件包文件夹 
                    // Sets the global root before the loop reads thumbnail paths; page files in
                    // this method are read through Course.RootPath instead.
                    RootPathConfig.SetRootPath(RootPathConfig.PathType, Course.CoursewareID.ToString());
                    int j = 1;
                    Course.ClearPageSerializeXml();
                    foreach (XElement item in (xd.Root.Elements().First(x => x.Name.LocalName == "organizations").Elements().First(x => x.Name.LocalName == "organization").Elements().Where(x => x.Name.LocalName == "item")))
                    {
                        CoursePage page = new CoursePage();
                        //给page编号
                        page.PageGuid = item.Attribute("identifier").Value.Substring(3);
                        Course.PageList.Add(page);
                        Course.PageIndex = j++;
                        try
                        {
                            // Page files are read from <RootPath>\Pages\<identifierref>.xml, built
                            // from Course.RootPath instead of RootPathConfig.GetPagePath.
                            XDocument xdpage = XDocument.Load(Course.RootPath + "\\Pages\\" + item.Attribute("identifierref").Value + ".xml");
                            Course.AddSerializeXml(page, xdpage);
                            page.ThumbnailsNumber = (Course.PageCount).ToString();
                            // LastRecordIndex holds the page's 1-based position at load time; the
                            // fifth item stores 5.
                            page.DesingerCanvas.LastRecordIndex = Course.PageCount;
                            // Only root attributes and page animation are applied; no DesignerItem
                            // is built, so IsLoaded stays false for these pages.
                            this.LoadCanvasData(page, xdpage.FirstNode as XElement);
                            page.DesingerCanvas.UndoRedo.Course = Course;
                            //加载缩略图
                            string pngpath = string.Format("{1}\\page_{0}", page.ThumbnailsNumber, RootPathConfig.GetThumbnailPath());
                            string newpngpath = string.Format("{1}\\ReservePage_{0}", page.ThumbnailsNumber, RootPathConfig.GetReserveThumbnailPath());
                            //计算是否存在缩略图
                            if (File.Exists(newpngpath + ".png"))
                            {
                                page.ThumbnailImage = LoadImage(newpngpath + ".png");
                            }
                            else if (File.Exists(newpngpath + ".jpg"))
                            {
                                page.ThumbnailImage = LoadImage(newpngpath + ".jpg");
                            }
                            else if (File.Exists(pngpath + ".png"))
                            {
                                page.ThumbnailImage = LoadImage(pngpath + ".png");
                            }
                            else if (File.Exists(pngpath + ".jpg"))
                            {
                                page.ThumbnailImage = LoadImage(pngpath + ".jpg");
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Resets the current page to the first one after the loop left it on the last.
                    Course.PageIndex = 1;
                    // The first page is built from its cached XML. IsCanvasDataLoaded is passed
                    // true because LoadCanvasData already ran for it in the loop; IsPresenter and
                    // IsCopy are false.
                    if (!Course.CurrentPage.IsLoaded)
                    {//从xml序列化里面加载第一页
                        Course.CurrentPage = LoadPage(Course.PageSerializeXml[Course.CurrentPage].FirstNode as XElement, Course.CurrentPage, 1, 1, false, false, true);
                        Course.CurrentPage.IsLoaded = true;
                    }
                    // Unlike loadClassFiles, this runs with no presenter check, since this method
                    // only serves editing.
                    EditorCoursewareID = Course.CoursewareID.ToString(); //加载课件服务ID
                    // This overload takes the course itself and records the manifest's file list
                    // on it, the counterpart of the out-parameter call in the full loader.
                    Ziplib.Ziplib.GetExistFileNamesByXdocument(xd, Course);
                }
                return Course;
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// 加载缩略图到IMAGE
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public BitmapImage LoadImage(string filePath)
        {
            // Any failure, including a missing or unreadable file, returns null, so callers simply
            // end up with no thumbnail.
            try
            {
                BitmapImage image;
                // The file is first reduced to 88 by 66 pixels and returned as encoded bytes, so
                // each thumbnail is decoded at that small size.
                byte[] bytes = SaveAndLoadBase.ResizeImageBySize(filePath, 88, 66);
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    // OnLoad makes EndInit decode the whole image right away, which lets the using
                    // block dispose the stream without breaking the returned BitmapImage.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                }
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
        //解压文件夹加载全过程
        public string UnzipEduPackage(string sourcePath, string targetdir)
        {
            // With no target folder, the package goes to the default courseware path for the
            // current CoursewareID, which SetRootPath also returns.
            if (string.IsNullOrEmpty(targetdir))
            {
                var path = RootPathConfig.SetRootPath(RootPathType.PathType.CoursewarePath, Course.CoursewareID.ToString());
                targetdir = path;
            }
            // RootPath points at the extraction folder even if the unzip below throws; that
            // exception is not caught here and reaches the caller.
            Course.RootPath = targetdir;

            try
            {
                // A failure to create the folder is only logged, and the unzip is still attempted.
                if (!Directory.Exists(targetdir))
                {
                    Directory.CreateDirectory(targetdir);
                }

            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
            }
            // The third argument is passed as an empty string.
            Ziplib.Ziplib.UnZip(sourcePath, targetdir,"");
            return targetdir;
        }

        /// <summary>
        /// Builds a page from a file path on a brand-new DesignerCanvas, which is attached to the
        /// page before anything is parsed. Every failure is logged and swallowed, so the caller
        /// always keeps the page, possibly empty.
        /// </summary>
        void LoadPage(string path, CoursePage cp, bool IsPresenter)
        {
            try
            {
                DesignerCanvas designer = new DesignerCanvas();
                designer.DisplayMode = IsPresenter ? CoursewareEditor.Core.Model.DisplayMode.Presenting : CoursewareEditor.Core.Model.DisplayMode.Editing;
                cp.DesingerCanvas = designer;
                XDocument xd;
                try
                {
                    // An unreadable or malformed file ends the load silently and leaves the page
                    // with an empty canvas in the chosen mode.
                    xd = XDocument.Load(path);
                }
                catch
                {
                    return;
                }
                // The first node must be the page's root element; anything else there fails the
                // cast and ends in the outer catch.
                var rootElement = (XElement)xd.FirstNode;
                // The order is canvas data, then background, then plate style. LoadPlateStyle
                // reads a required PageStyleType attribute, so a file without it stops here, after
                // the background is set.
                LoadCanvasData(cp, rootElement);
                SetBackground(cp, designer, rootElement);
                LoadPlateStyle(designer, rootElement);
                #region 节点加载
                // Each child must be an element: a comment or text node fails the cast and ends
                // the page in the outer catch, keeping the items already added.
                foreach (XNode node in rootElement.Nodes())
                {
                    var element = (XElement)node;
                    if (element.Name == "DesignerItem")
                    {
                        // The item is put on the canvas before its type and content are read, so a
                        // failure inside the try below still leaves a positioned item without
                        // content.
                        DesignerItem item = new DesignerItem(Guid.Parse(element.Attribute("ID").Value));
                        // The item's source element is kept unchanged as its last recorded state.
                        item.LastRecordProperty = element;
                        designer.Children.Add(item);
                        SetArrangementModel(element, item);
                        try
                        {
                            var type = element.Attribute("ChildTypeExtend").Value;
                            // The enum parse is case-sensitive; an unknown name throws, is logged,
                            // and skips both the reflected properties and the content of this
                            // item.
                            item.ChildTypeExtend = (DesignerItemType)Enum.Parse(typeof(DesignerItemType), element.Attribute("ChildTypeExtend").Value, false);
                            SetDesignerItemProperty(element, item);
                            // IsCopy is true here, so GetBasicControl loads animations from the
                            // item's Animations and NewAnimations elements.
                            GetBasicControl(designer, element, item, type, IsPresenter, true);
                        }
                        catch (Exception ex)
                        {
                            CommonUtils.Logger.Log.Error(ex);
                            CommonUtils.Logger.Log.Info("加载控件内容出错");
                        }
                        // Presenting pages make items non-editable. An item whose
                        // AnimationShowStatus is set starts hidden, to be shown by its animation.
                        SetPlay(IsPresenter, item);
                        if (IsPresenter && item.AnimationShowStatus)
                        {
                            item.Visibility = Visibility.Hidden;
                        }
                    }
                    else if (element.Name != "NewPageAnimation")
                    {
                        // Any unexpected root child aborts more than this page: the whole course
                        // is cleared and the file factory is reset.
                        CommonUtils.Logger.Log.Info("加载的文件错误");
                        Course.Clear();
                        FileControlFactory.ResetCourseFile(this.Course);
                        return;
                    }
                }
                #endregion
                #region 动画列表重新排序
                // Runs after every item has registered its animations, so both lists are complete
                // before they are merged and sorted.
                ReorderAnimationList(designer.AniManager.AnimationList, designer.AniManager.OldAnimationList);
                #endregion
                #region 生成组
                //向下兼容旧组
                GroupService.GroupTheItems(rootElement, designer);
                #endregion
                // Baseline values taken right after loading: item count, comment, name and
                // background.
                designer.LastRecordCount = designer.Children.Count;
                designer.LastRecordComment = cp.PageComment;
                designer.LastRecordName = cp.PageName;

                // An image background is recorded by the page's image path; any other brush by its
                // ToString text, such as "#FFFFFFFF" for white.
                if (designer.Background is ImageBrush)
                {
                    designer.LastRecordBackground = cp.BackgroundImagePath;
                }
                else
                {
                    designer.LastRecordBackground = designer.Background.ToString();
                }
                // Forces a layout pass before focus is moved to the freshly built canvas.
                designer.UpdateLayout();
                designer.Focus();

            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("从文件中加载页面失败", ex);
            }
        }

        void SetBackground(CoursePage page, DesignerCanvas designer, XElement rootelement)
        {
            // A BackgroundColor attribute wins over the image attributes. ThemeImage is applied
            // after either branch and can replace the image path. With none of the three
            // attributes the canvas turns white. Parse errors are logged and leave the page as far
            // as it got.
            try
            {
                if (rootelement.Attribute("BackgroundColor") != null)
                {
                    // The attribute uses WPF color syntax, such as "#FF336699" or a named color
                    // like "Red"; an invalid value throws into the catch.
                    Brush bg = new SolidColorBrush((Color)ColorConverter.ConvertFromString(rootelement.Attribute("BackgroundColor").Value));
                    // In editing mode the color fills the canvas directly. In presenting mode the
                    // canvas is transparent and the color goes to BackgroundFull instead.
                    if (designer.DisplayMode == DisplayMode.Editing)
                    {
                        designer.Background = bg;
                    }
                    else
                    {
                        designer.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                        designer.BackgroundFull = bg;
                    }

                    // A page with an explicit color is marked so that later theme changes leave
                    // its background alone.
                    page.IsBKChangeWithThemeChange = false;
                }

                else
                {
                    //导入页面背景图，相对路径转绝对路径 
                    if (rootelement.Attribute("BackgroundImage") != null)
                    {
                        // The stored path is tried as written, then by file name in the resource
                        // folder, then in the editor's Images\Theme folder. For "C:\old\bg.jpg"
                        // missing from disk, the resource folder's bg.jpg is used if it exists,
                        // otherwise <EditorRoot>\Images\Theme\bg.jpg.
                        string tmpBackgroundImagePath = rootelement.Attribute("BackgroundImage").Value;
                        string tmpBackgroundImageName = Path.GetFileName(tmpBackgroundImagePath);
                        if (File.Exists(tmpBackgroundImagePath))
                        {
                            page.BackgroundImagePath = tmpBackgroundImagePath;
                        }
                        else if (File.Exists(RootPathConfig.GetResourcePath() + "\\" + tmpBackgroundImageName))
                        {
                            page.BackgroundImagePath = RootPathConfig.GetResourcePath() + "\\" + tmpBackgroundImageName;
                        }
                        else
                        {
                            page.BackgroundImagePath = Path.Combine(RootPathConfig.EditorRootPath, @"Images\Theme\") + tmpBackgroundImageName;
                        }
                    }
                    // The large image follows the same three-step lookup. Without the attribute it
                    // is set to null, even when BackgroundImage was present.
                    if (rootelement.Attribute("BackgroundImageBig") != null)
                    {
                        string tmpBackgroundImagePath = rootelement.Attribute("BackgroundImageBig").Value;
                        string tmpBackgroundImageName = Path.GetFileName(tmpBackgroundImagePath);
                        if (File.Exists(tmpBackgroundImagePath))
                        {
                            page.BackgroundImagePathBig = tmpBackgroundImagePath;
                        }
                        else if (File.Exists(RootPathConfig.GetResourcePath() + "\\" + tmpBackgroundImageName))
                        {
                            page.BackgroundImagePathBig = RootPathConfig.GetResourcePath() + "\\" + tmpBackgroundImageName;
                        }
                        else
                        {
                            page.BackgroundImagePathBig = Path.Combine(RootPathConfig.EditorRootPath, @"Images\Theme\") + tmpBackgroundImageName;
                        }
                    }
                    else
                    {
                        page.BackgroundImagePathBig = null;
                    }
                }
                if (rootelement.Attribute("ThemeImage") != null)
                {
                    // ThemeImage always resolves to the editor theme folder by file name, and
                    // overrides any BackgroundImagePath set just above.
                    page.BackgroundImagePath = Path.Combine(RootPathConfig.EditorRootPath, @"Images\Theme\") + Path.GetFileName(rootelement.Attribute("ThemeImage").Value);
                }
                if (rootelement.Attribute("BackgroundColor") == null
                    && rootelement.Attribute("BackgroundImage") == null
                    && rootelement.Attribute("ThemeImage") == null)
                {
                    // This branch sets the canvas brush only when none of the three attributes
                    // exist; with BackgroundImage or ThemeImage alone, the brush is left as the
                    // canvas had it.
                    designer.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                }

            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
            }
        }

        void SetPropertybyName(object entity, XElement temp, string[] attributes)
        {
            // Copies XML attributes onto same-named public properties by reflection. With
            // attributes null, every attribute on the element is used. Properties of types other
            // than string, Boolean, Guid, Double and the integer names below are skipped without a
            // log entry.
            if (entity == null)
            {
                return;
            }
            if (attributes == null)
            {//元素节点属性全部赋值
                attributes = temp.Attributes().Select(x => x.Name.LocalName).ToArray();
            }

            var properties = entity.GetType().GetProperties();
            foreach (var name in attributes)
            {
                try
                {
                    // Names with no matching property are skipped without logging.
                    var item = entity.GetType().GetProperty(name);
                    if (item != null)
                    {
                        // An attribute missing from the element is logged as info, except for
                        // PlateControlIndex and AnimationShowStatus, which older files may lack.
                        if (temp.Attributes().Count(x => x.Name == name) > 0)
                        {
                            var value = temp.Attribute(name).Value;
                            // Types are matched by their short name, case-insensitively, so
                            // "String" matches "STRING". Values are parsed invariant of the type's
                            // own converters: "true" and "False" both parse as Boolean.
                            if (item.PropertyType.Name.ToUpper() == "string".ToUpper())
                            {
                                item.SetValue(entity, value, null);
                            }
                            else if (item.PropertyType.Name.ToUpper() == "boolean".ToUpper())
                            {
                                bool bol = Boolean.Parse(value);
                                item.SetValue(entity, bol, null);
                            }
                            else if (item.PropertyType.Name.ToUpper() == "guid".ToUpper())
                            {
                                // A Guid property named ID is never overwritten here, because the
                                // DesignerItem already received its ID in its constructor.
                                if (name == "ID") continue;
                                Guid gid = Guid.Parse(value);
                                item.SetValue(entity, gid, null);
                            }
                            else if (item.PropertyType.Name.ToUpper() == "double".ToUpper())
                            {
                                double bl = Double.Parse(value);
                                item.SetValue(entity, bl, null);
                            }
                            else if (item.PropertyType.Name.ToUpper() == "int".ToUpper()
                                || item.PropertyType.Name.ToUpper() == "int16".ToUpper()
                                || item.PropertyType.Name.ToUpper() == "int32".ToUpper()
                                || item.PropertyType.Name.ToUpper() == "int64".ToUpper()
                                )
                            {
                                // All integer names are parsed with Int32.Parse. Any parse or
                                // SetValue error is caught per property, logged, and the loop goes
                                // on to the next name.
                                int bl = Int32.Parse(value);
                                item.SetValue(entity, bl, null);
                            }

                        }
                        else
                        {
                            if (name != "PlateControlIndex" && name != "AnimationShowStatus") //向下兼容
                                CommonUtils.Logger.Log.Info("所选节点不包括此属性:" + name);
                            continue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonUtils.Logger.Log.Error(ex);
                    continue;
                }

            }
        }

        void SetDesignerItemProperty(XElement temp, DesignerItem item)
        {
            try
            {
                // The property list comes from SerializablePage.designerItemProperties, so only
                // those names are copied onto the item.
                SetPropertybyName(item, temp, SerializablePage.designerItemProperties);
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("设置item属性失败", ex);
            }
        }

        void LoadCanvasData(CoursePage page, XElement rootNode)
        {
            // PlateStyleType, PageComment, PageName and FillBrushType are required. A missing one
            // throws and is logged, and every later step is skipped, including LoadPageAnimation
            // and the optional flags below it.
            try
            {
                page.DesingerCanvas.PlateStyleType = (PlateStyleType)Enum.Parse(typeof(PlateStyleType), rootNode.Attribute("PlateStyleType").Value);
                page.PageComment = rootNode.Attribute("PageComment").Value;
                page.PageName = rootNode.Attribute("PageName").Value;
                if (rootNode.Attribute("IsChangedBackground") != null)
                {
                    page.IsChangedBackground = Boolean.Parse(rootNode.Attribute("IsChangedBackground").Value);
                }
                if (rootNode.Attribute("IsPageNameChanged") != null)
                {
                    page.DesingerCanvas.IsPageNameChanged = bool.Parse(rootNode.Attribute("IsPageNameChanged").Value);
                }
                // The page animation name defaults to "无", meaning none; only AnimationName below
                // replaces PageAnimation.
                page.DesingerCanvas.AnimationName = "无";
                page.DesingerCanvas.FillBrushType = rootNode.Attribute("FillBrushType").Value;
                if (page.DesingerCanvas.PlateControlInfo != null)
                {
                    // A plate title, when the canvas has one, mirrors the page name just read.
                    page.DesingerCanvas.PlateControlInfo.TitleText = page.PageName;
                }
                // ThemeIndex is stored on the course, not the page, so after a full load it holds
                // the value of the last page that had the attribute.
                if (rootNode.Attribute("ThemeIndex") != null)
                {
                    //设置页面主题之前的ThemeID值
                    Course.ThemeIdReserve = rootNode.Attribute("ThemeIndex").Value;

                }
                if (rootNode.Attribute("AnimationName") != null)
                {
                    // Older page files store an animation name; it is converted into the newer
                    // page animation object. A NewPageAnimation element read in LoadPageAnimation
                    // replaces it.
                    page.DesingerCanvas.AniManager.PageAnimation = AnimationBase.ConvertOldPageAniToNewPageAni(rootNode.Attribute("AnimationName").Value);
                }
                if (rootNode.Attribute("AnimationShowStatus") != null)
                {
                    page.DesingerCanvas.AnimationShowStatus = bool.Parse(rootNode.Attribute("AnimationShowStatus").Value);
                }
                LoadPageAnimation(page.DesingerCanvas, rootNode);
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("加载页面错误", ex);
            }
        }

        void SetArrangementModel(XElement temp, DesignerItem item)
        {
            try
            {
                // Every load gives the item a new arrangement model. RotateAngle, LocationX,
                // LocationY, Width, Height and ZIndex must all be present and parse, or the catch
                // leaves the model partly filled.
                item.ItemArrangementModel = new ArrangementModel();
                item.ItemArrangementModel.RotateAngle = Double.Parse(temp.Attribute("RotateAngle").Value);
                string tmpLocationX = temp.Attribute("LocationX").Value;
                string tmpLocationY = temp.Attribute("LocationY").Value;
                string tmpWidth = temp.Attribute("Width").Value;
                string tmpHeight = temp.Attribute("Height").Value;
                string tmpZIndex = temp.Attribute("ZIndex").Value;
                item.ItemArrangementModel.LocationX = Double.Parse(tmpLocationX);
                item.ItemArrangementModel.LocationY = Double.Parse(tmpLocationY);
                // Width and Height go through UInt32.Parse, so "120" works while "120.5" or "-1"
                // throws, leaving size, ZIndex, OriginalPoint and Link unset.
                item.ItemArrangementModel.Width = UInt32.Parse(tmpWidth);
                item.ItemArrangementModel.Height = UInt32.Parse(tmpHeight);
                item.ItemArrangementModel.ZIndex = Int32.Parse(tmpZIndex);
                // OriginalPoint records the loaded position as a Point.
                item.OriginalPoint = new Point(item.ItemArrangementModel.LocationX, item.ItemArrangementModel.LocationY);
                // A missing Link attribute becomes an empty string, not null.
                item.Link = temp.Attribute("Link") != null ? temp.Attribute("Link").Value : "";
            }
            catch (Exception)
            {
                CommonUtils.Logger.Log.Info("加载排列属性出错");
            }
        }

        //素材xml文件添加特定标识符用来标识素材加载出错
        public void GetBasicControl(DesignerCanvas designer, XElement temp, DesignerItem item, string type, bool IsPresent, bool IsCopy)
        {
            // The whole element text is searched for the marker strings that GetFiles writes when
            // a resource was missing or could not be copied. For any type except TestQuestion a
            // hit shows the message and skips animations and content.
            if (type != "TestQuestion")
            {
                if (temp.ToString().Contains("源文件不存在@30415586-2a06-4afd-b2e5-ae5258b36fa0"))
                {
                    SetMessageInItem(item, "源文件不存在");
                    return;
                }
                else if (temp.ToString().Contains("文件复制失败@30415586-2a06-4afd-b2e5-ae5258b36fa0"))
                {
                    SetMessageInItem(item, "文件复制失败");
                    return;
                }
            }
            // From here on the item counts as loaded and the canvas carries the course ID.
            item.IsItemLoad = true;
            designer.CoursewareID = Course.CoursewareID.ToString();
            //加载基础素材
            try
            {
                // Animations are loaded before the content control is created, and their errors
                // are logged without stopping content creation.
                LoadAnimation(designer, temp, item, IsPresent, IsCopy);
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
            }
            // Setting presenting mode here overrides whatever mode the canvas had when IsPresent
            // is true; it is never switched back to editing here.
            if (IsPresent)
            {
                designer.DisplayMode = DisplayMode.Presenting;
            }
            // The switch uses the raw attribute string, not the parsed enum. Several cases rewrite
            // ChildTypeExtend to a different enum value. An unknown string hits default and leaves
            // Content null.
            switch (type)
            {
                case "Table":
                    // Tables are loaded with editing false, whatever the mode, and cannot be
                    // rotated.
                    TableControl tablectl = new TableControl(designer);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Table;
                    var tablectrl = tablectl.Load(temp.FirstNode as XElement, false) as TableControl;
                    tablectrl.DesignerItem = item;
                    tablectrl.DesingerCanvas = designer;
                    item.Content = tablectrl;
                    item.AllowedRotate = false;
                    break;
                case "TestQuestion":
                    designer.IsVisualWrong = true;
                    // The question kind is the local name of the first child element, matched
                    // case-insensitively against QuestionsType; an unknown name throws to the
                    // caller.
                    object questionType = Enum.Parse(typeof(QuestionsType), (temp.FirstNode as XElement).Name.LocalName, true);
                    Control control = TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel.QuestionCreator.CreateQuestion(Course, (QuestionsType)questionType, IsPresent, false);
                    var testQuestionControl = (control as IElementControl).Load(temp.FirstNode as XElement, !IsPresent);
                    item.Content = testQuestionControl;
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.SampleQuestion;

                    item.AllowedRotate = false;
                    break;
                case "Shape":
                    var commonShapeCtrl = new CommonShape();
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Shape;
                    // Shapes are editable only when not presenting. Their view model gets the
                    // course ID and the item, and records undo steps only while editing.
                    var ctrl = commonShapeCtrl.Load(temp.FirstNode as XElement, !IsPresent);
                    var vm = ((FrameworkElement)ctrl as CommonShape).DataContext as CommonShapeViewModel;
                    vm.ShapeModel.CourseID = Course.CoursewareID.ToString();
                    vm.ShapeModel.IsPushStack = !IsPresent;
                    vm.Item = item;
                    item.Content = ctrl;
                    break;
                case "Line":
                    var twoNodeLineCtrl = new TwoNodeLine();
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Line;
                    // Lines load with editing false, unlike shapes. Their view model still gets
                    // the course, the item and an undo flag that is on only while editing.
                    var twoNodeLineCtl = twoNodeLineCtrl.Load(temp.FirstNode as XElement, false);
                    var lineVm = ((FrameworkElement)twoNodeLineCtl as TwoNodeLine).DataContext as CoursewareEditor.BasicElements.Shapes.ViewModel.NodeLineViewModel;
                    lineVm.LineModel.CourseID = Course.CoursewareID.ToString();
                    lineVm.LineModel.IsPushStack = !IsPresent;
                    lineVm.Item = item;
                    lineVm.Course = this.Course;
                    item.Content = twoNodeLineCtl;
                    break;
                case "Image":
                case "PhysicalTool":
                case "ChemistryTool":
                case "Flash":
                case "NBExperiment":
                case "Audio":
                case "Media":
                case "Other":
                    // The file is located by joining the resource folder and the Content
                    // attribute, so "a.mp4" becomes <resource dir>\a.mp4. The same path and the
                    // bare name go into a FileModel.
                    item.Content = FileControlFactory.GetOldControl(Course, RootPathConfig.GetResourcePath() + "\\" + (temp.FirstNode as XElement).Attribute("Content").Value, item.ChildTypeExtend, IsPresent);
                    FileControlFactory.SetFileParent(item.Content as UIElement, item, item.ChildTypeExtend);
                    var model = new FileModel();
                    model.SourcePath = RootPathConfig.GetResourcePath() + "\\" + (temp.FirstNode as XElement).Attribute("Content").Value;
                    model.SourceName = (temp.FirstNode as XElement).Attribute("Content").Value;
                    var controlTemp = item.Content as Control;
                    if (controlTemp != null)
                    {
                        // Flash keeps its own view model and only receives the FileModel; every
                        // other file control gets the FileModel as its whole DataContext.
                        if (type == "Flash")
                        {
                            (controlTemp.DataContext as FlashDisplayerViewModel).FileModel = model;
                        }
                        else
                        {
                            controlTemp.DataContext = model;
                        }
                        // A video's total time comes from the optional VideoTotalTime attribute.
                        // If the attribute is absent or not numeric, TryParse fails and the
                        // displayer keeps its own value.
                        if (controlTemp is VideoDisplayer)
                        {
                            VideoDisplayer tempVD = (controlTemp as VideoDisplayer);
                            XAttribute tempXA = (temp.FirstNode as XElement).Attribute("VideoTotalTime");
                            string tempVT = "";
                            if (tempXA != null)
                            {
                                tempVT = tempXA.Value;
                            }
                            double doublet = 0;
                            bool blp = double.TryParse(tempVT, out doublet);
                            if (blp)
                            {
                                tempVD.videoDisplayerData.TotalTimeValue = doublet;
                            }
                        }
                    }
                    break;
                case "Text":
                case "ReadonlyText":
                case "TextEditor":
                    // The text control is created at 40 by 40, left-aligned, before its saved
                    // content is loaded. Child 1 of its Grid is taken as the RichTextBox and made
                    // read-only when presenting.
                    RTBText rtbText = new RTBText(40, 40, HorizontalAlignment.Left);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.TextEditor;
                    var rtbctr = (rtbText as IElementControl).Load(temp.FirstNode as XElement, false) as RTBText;
                    var tb = ((rtbctr.Content as Grid).Children[1] as RichTextBox);
                    if (IsPresent)
                    { tb.IsReadOnly = true; }

                    //获取最新的值
                    var rtbdatamodel = rtbctr.DataContext as RTBTextDataModel;
                    if (rtbdatamodel != null)
                    {
                        // Text styles are tagged with the course ID and record undo steps only
                        // while editing.
                        rtbdatamodel.StylesItemModel.CourseID = Course.CoursewareID.ToString();
                        rtbdatamodel.StylesItemModel.IsPushStack = !IsPresent;

                    }
                    item.Content = rtbctr;
                    item.IsEditing = false;
                    break;
                case "PlateContent":
                case "PlateImage":
                case "PlateMedia":
                    // Plates read an IsPresent attribute that is written into the element just
                    // below and removed again after the if/else chain. An exception between the
                    // two leaves that attribute in the item's XML.
                    PlateControl plate = new PlateControl();
                    plate.ParentDesignerItem = item;
                    plate.ParentDesignerCanvas = designer;
                    PlateControlViewModel pvm = null;
                    var temppagefactory = new PageLayoutFactory(Course, designer);
                    (temp.FirstNode as XElement).SetAttributeValue("IsPresent", IsPresent);
                    // Three cases follow: content plates; old records without PlateControlType,
                    // which are loaded as plain file controls; and typed media or image plates.
                    if (type == "PlateContent")
                    {
                        plate = (plate as IElementControl).Load(temp.FirstNode as XElement, false) as PlateControl;
                        item.Content = plate;
                        pvm = plate.DataContext as PlateControlViewModel;
                        pvm.PlateControlModel.StylesItemModel.CourseID = Course.CoursewareID.ToString();
                        pvm.PlateControlModel.StylesItemModel.IsPushStack = !IsPresent;
                        if (IsPresent)
                        {
                            pvm.RecVisibility = Visibility.Collapsed;
                            // In presenting mode the plate's frame is collapsed and its text is
                            // read-only, with child 1 of the inner Grid taken as the RichTextBox.
                            var textBox = ((plate.Content as PlateTextControl).Content as Grid).Children[1] as RichTextBox;
                            if (textBox != null)
                            {
                                textBox.IsReadOnly = true;
                            }

                        }
                        // Focus and lost-focus handlers from a page layout factory are hooked only
                        // for plates whose IsPlateControlCopy is "false" in editing mode.
                        if (((temp.FirstNode as XElement).Attribute("IsPlateControlCopy").Value == "false") && !IsPresent) // 判断是否是页面副本
                        {
                            item.PlateControlFocus -= new EventHandler(temppagefactory.designerItem_PlateControlFocus);
                            item.PlateControlLostFocus -= new EventHandler(temppagefactory.designerItem_PlateControlLostFocus);
                            item.PlateControlFocus += new EventHandler(temppagefactory.designerItem_PlateControlFocus);
                            item.PlateControlLostFocus += new EventHandler(temppagefactory.designerItem_PlateControlLostFocus);
                        }
                        plate.DataContext = pvm;
                    }
                    else if ((temp.FirstNode as XElement).Attribute("PlateControlType") == null)
                    {
                        //向下兼容旧版本的记录
                        string filepath = (temp.FirstNode as XElement).Attribute("Content").Value;
                        // Records without PlateControlType are loaded as file controls. Their
                        // FileModel shares the item's arrangement model, and the delete handler
                        // comes from the page layout factory.
                        item.Content = FileControlFactory.GetOldControl(Course, RootPathConfig.GetResourcePath() + "\\" + (temp.FirstNode as XElement).Attribute("Content").Value, item.ChildTypeExtend, IsPresent);
                        model = new FileModel();
                        model.ArrangeVM = item.ItemArrangementModel;
                        model.SourcePath = RootPathConfig.GetResourcePath() + "\\" + filepath;
                        controlTemp = item.Content as Control;
                        if (controlTemp != null)
                        {
                            controlTemp.DataContext = model;
                        }
                        item.Deleted -= new EventHandler(temppagefactory.designerItem_Deleted);
                        item.Deleted += new EventHandler(temppagefactory.designerItem_Deleted);
                        FileControlFactory.SetFileParent(item.Content as UIElement, item, item.ChildTypeExtend);
                    }
                    else
                    {
                        // Typed plates load their own view model, hide the frame when presenting,
                        // and get the factory's plate-file creation handler.
                        plate = (plate as IElementControl).Load(temp.FirstNode as XElement, false) as PlateControl;
                        item.Content = plate;
                        pvm = plate.DataContext as PlateControlViewModel;
                        if (IsPresent)
                        {
                            pvm.RecVisibility = Visibility.Collapsed;
                        }
                        item.CreatePlateFile -= new EventHandler(temppagefactory.designerItem_CreatePlateFile);
                        item.CreatePlateFile += new EventHandler(temppagefactory.designerItem_CreatePlateFile);
                        plate.DataContext = pvm;

                    }
                    // A plate whose frame is still visible counts as an empty placeholder.
                    // loadClassFiles uses this flag to pick the reserve thumbnail.
                    if ((pvm != null) && (pvm.RecVisibility == Visibility.Visible))
                    {
                        designer.IsHasEmptyPlate = true;
                    }
                    (temp.FirstNode as XElement).Attribute("IsPresent").Remove();
                    break;

                // The PDF material control gets its parent item and canvas before loading, and
                // always loads with editing false.
                case "ReferenceMaterials":
                    PdfMaterialControl referenceMaterials = new PdfMaterialControl();
                    referenceMaterials.ParentDesignerItem = item;
                    referenceMaterials.ParentDesignerCanvas = designer;
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.ReferenceMaterial;
                    item.Content = referenceMaterials.Load((XElement)temp.FirstNode, false);
                    break;
                // A MathLoad delegate takes priority; without one, the formula editor is found by
                // reflection, which may yield null content.
                case "MathFomulor":
                    designer.IsVisualWrong = true;
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.MathControl;
                    if (MathLoad != null)
                    {
                        //加载数学公式
                        item.Content = MathLoad((XElement)temp.FirstNode, IsPresent, Course);

                    }
                    else
                    {
                        //反射加载数学公式编辑
                        item.Content = GetMathEditor((XElement)temp.FirstNode, IsPresent, Course);
                    }
                    item.IsEditing = false;
                    break;
                // The Uri attribute must be an absolute URI; new Uri throws otherwise.
                case "NetMedia":
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.NetVideo;
                    item.Content = FileControlFactory.GetNetworkIElementControl(Course, new Uri(((XElement)temp.FirstNode).Attribute("Uri").Value));
                    break;
                // PPT content receives both the editor and the show courseware IDs, keeps its size
                // fixed, and is limited to 1024 by 768.
                case "PPT":
                    designer.IsVisualWrong = true;
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.PPT;
                    PPTControl pPTControl = new PPTControl();
                    item.Content = pPTControl.LoadNew((XElement)temp.FirstNode, IsPresent, Course, new string[] { EditorCoursewareID, ShowCoursewareID });
                    item.IsAutoSizeChange = false;
                    item.ItemArrangementModel.ItemMaxWidth = 1024;
                    item.ItemArrangementModel.ItemMaxHeight = 768;
                    break;
                // Gallery, time axis, knowledge tree, dial, flop, classification, sort and
                // sentence items share one pattern: canvas IsVisualWrong set, editable only when
                // not presenting, no rotation.
                case "Gallery":
                    designer.IsVisualWrong = true;
                    item.Content = GalleryControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Gallery;
                    item.AllowedRotate = false;
                    break;
                case "TimeAxis":
                    designer.IsVisualWrong = true;
                    item.Content = TimeAxisControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.TimeAxis;
                    item.AllowedRotate = false;
                    break;
                case "KnowledgeTree":
                    designer.IsVisualWrong = true;
                    item.Content = KnowledgeTreeControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.KnowledgeTree;
                    item.AllowedRotate = false;
                    break;
                case "Dial":
                    designer.IsVisualWrong = true;
                    item.Content = DialControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Dial;
                    item.AllowedRotate = false;
                    break;
                case "Flop":
                    designer.IsVisualWrong = true;
                    item.Content = FlopControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Flop;
                    item.AllowedRotate = false;
                    break;
                // This control is fixed at 656 by 480 and scaled by 1.5, so it is laid out at 984
                // by 720 plus a 10-unit padding. Its FileModel shares the item's arrangement
                // model. Errors are logged and leave whatever content was set.
                case "CefGlueBrowser":
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.HaiCiTool;
                    try
                    {
                        HaiCiItemControl HaiCiCont = new HaiCiItemControl();
                        HaiCiCont.Load((XElement)temp.FirstNode, IsPresent);
                        item.Content = HaiCiCont;
                        var cont = item.Content as UserControl;
                        cont.Height = 480;
                        cont.Width = 656;
                        item.LayoutTransform = new System.Windows.Media.ScaleTransform { ScaleY = 1.5, ScaleX = 1.5 };
                        item.Padding = new Thickness(10);
                        var myModel = new FileModel();
                        myModel.ArrangeVM = item.ItemArrangementModel;
                        (item.Content as UserControl).DataContext = myModel;
                    }
                    catch (Exception ex)
                    {
                        CommonUtils.Logger.Log.Error(ex);
                    }
                    break;
                // The atomic structure control is created by reflection and receives the item
                // itself; a failure gives null content.
                case "AtomicStructureTool":
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.AtomicStructure;
                    item.Content = GetAtomicStructControl((XElement)temp.FirstNode, IsPresent, Course, item);
                    break;
                case "Classification":
                    designer.IsVisualWrong = true;
                    item.Content = ClassificationBasketControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Classification;
                    item.AllowedRotate = false;
                    break;
                // The cloze, objective-fill and drag-fill tests each get their parent item on
                // their view model and cannot be rotated. Cloze and objective fill receive
                // IsPresent itself, while drag fill receives its inverse.
                case "ClozeTest"://完型填空
                    item.ChildTypeExtend = DesignerItemType.CompleteTheSpace;
                    item.Content = ClozeTest.Loads((XElement)temp.FirstNode, Course, IsPresent) as ClozeTest;
                    ClozeTestViewModel vend = (item.Content as ClozeTest).DataContext as ClozeTestViewModel;
                    if (vend != null)
                    {
                        vend.ParentItem = item;
                    }

                    item.AllowedRotate = false;

                    break;
                //目标填空
                case "ObjectiveFillTest":
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.TargetFillTest;
                    var oft = ObjectiveFillTest.Loads((XElement)temp.FirstNode, Course, IsPresent) as ObjectiveFillTest;
                    item.Content = oft;
                    ObjectiveFillTestViewMoel ovend = (item.Content as ObjectiveFillTest).DataContext as ObjectiveFillTestViewMoel;
                    if (ovend != null)
                    {
                        ovend.ParentItem = item;
                    }

                    item.AllowedRotate = false;
                    break;
                //拖放填空
                case "FillTest":
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.DragFillTest;
                    //将拖放填空题转为不进行缩放的类型
                    item.Content = FillTest.Loads((XElement)temp.FirstNode, Course, !IsPresent) as FillTest;

                    FillTestViewMoel fvend = (item.Content as FillTest).DataContext as FillTestViewMoel;
                    if (fvend != null)
                    {
                        fvend.ParentItem = item;
                    }
                    item.AllowedRotate = false;
                    break;
                case "SortQuestion":
                    designer.IsVisualWrong = true;
                    item.Content = SortQuestionControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.SortQuestion;
                    item.AllowedRotate = false;
                    break;
                case "MakeSentence":
                    designer.IsVisualWrong = true;
                    item.Content = MakeSentenceControl.Load((XElement)temp.FirstNode, Course, !IsPresent);
                    item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.Sentence;
                    item.AllowedRotate = false;
                    break;
                default:
                    break;
            }
            // Any content that implements IParentControl is linked back to its item and canvas,
            // whatever case created it.
            if (item.Content is IParentControl)
            {
                (item.Content as IParentControl).ParentDesignerItem = item;
                (item.Content as IParentControl).ParentDesignerCanvas = designer;
            }
        }
        // 原子结构加载
        object GetAtomicStructControl(XElement xe, bool isPresent, Courseware course, DesignerItem item)
        {
            MethodInfo mth = null;
            object obj = null;
            // The atom assembly is loaded on the first call only; later calls reuse _atomAssembly
            // as it was left, possibly null.
            if (_isAtomClassFirstLoad)
            {
                try
                {
                    try
                    {
                        _atomAssembly = Assembly.Load("TeacherAssistant.CoursewareEditor.AtomStruct");
                    }
                    catch (Exception ex)
                    {
                        CommonUtils.Logger.Log.Error("反射原子结构加载方法失败", ex);
                    }
                }
                finally
                {
                    _isAtomClassFirstLoad = false;
                }
            }
            object result;
            try
            {
                // The Type element selects the control: 0 to A, 1 to B, 2 to C, 3 to D. Any other
                // value leaves the name empty, so creating the instance fails and the method logs
                // and returns null, as it does for a missing or non-numeric Type.
                int iType = int.Parse(xe.Element("Type").Value);
                string ctlTypeName = "";
                switch (iType)
                {
                    case 0:
                        ctlTypeName = "TeacherAssistant.CoursewareEditor.AtomStruct.AtomicStructureControlA";
                        break;
                    case 1:
                        ctlTypeName = "TeacherAssistant.CoursewareEditor.AtomStruct.AtomicStructureControlB";
                        break;
                    case 2:
                        ctlTypeName = "TeacherAssistant.CoursewareEditor.AtomStruct.AtomicStructureControlC";
                        break;
                    case 3:
                        ctlTypeName = "TeacherAssistant.CoursewareEditor.AtomStruct.AtomicStructureControlD";
                        break;
                    default:
                        break;
                }

                obj = _atomAssembly.CreateInstance(ctlTypeName, false);
                mth = obj.GetType().GetMethod("LoadNew");
                // LoadNew is invoked with the element, the presenting flag, the course and the
                // owning item, in that order.
                result = mth.Invoke(obj, new object[] { xe, isPresent, course, item });
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("反射原子结构加载失败2", ex);
                return null;
            }

            return result;
        }
        /// <summary>
        /// Clears the cached math editor instance and re-arms the one-time lookup, so the next
        /// GetMathEditor call loads it again.
        /// </summary>
        public static void Dispose()
        {
            MathLoadClass = null;
            first = true;
        }
        //更换新编辑器
        object GetMathEditor(XElement ele, bool isPresent, Courseware course)
        {
            // The reflection lookup runs once until Dispose. A failed lookup is logged and leaves
            // the instance or method null, so later calls return null without retrying.
            if (first)
            {
                try
                {
                    MathLoadClass = Assembly.Load("TeacherAssistant.CoursewareEditor.PropertyGridMath")
                    .CreateInstance("TeacherAssistant.CoursewareEditor.FormulaEditor.EditorControlNew", false);
                    MathLoadMethod = MathLoadClass.GetType().GetMethod("LoadNew");
                }
                catch (Exception ex)
                {
                    CommonUtils.Logger.Log.Error("反射数学公式加载方法失败", ex);
                }
                finally
                {
                    first = false;
                }
            }
            try
            {
                if (MathLoadMethod != null && MathLoadClass != null)
                {
                    // LoadNew is invoked with the element, the presenting flag and the course; an
                    // exception it throws is logged and gives null.
                    return MathLoadMethod.Invoke(MathLoadClass, new object[] { ele, isPresent, course });
                }
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("反射数学公式加载方法失败", ex);
            }
            return null;

        }

        #region 加载动画
        /// <summary>
        /// Two modes. With IsCopy false, legacy models are built from the item's stored animation
        /// names; the loaders in this class always pass true. With IsCopy true, animation elements
        /// are read from the item XML. Any exception is logged with its message only.
        /// </summary>
        static void LoadAnimation(DesignerCanvas designer, XElement temp, DesignerItem item, bool IsPresent, bool IsCopy)
        {
            try
            {
                if (!IsCopy)//加载动画
                {
                    // With no item or no name model there is nothing to build, so the method
                    // returns without touching the canvas.
                    if (item == null || item.ItemAnimationNameModel == null)
                    {
                        return;
                    }
                    AnimationModel animodel = new AnimationModel();

                    //动画加载
                    if (item.ItemAnimationNameModel.ShowUpName != "无")
                    {
                        animodel = new AnimationModel();
                        animodel.AnimationType = AnimationType.ShowUp;
                        animodel.AnimationName = item.ItemAnimationNameModel.ShowUpName;
                        animodel.AnimationItem = item;
                        animodel.ItemName = item.ItemName;
                        int aniIndex = 0;
                        if (designer.AnimationService.ListAnimationModel.Count > 0)
                        {
                            aniIndex = designer.AnimationService.ListAnimationModel[designer.AnimationService.ListAnimationModel.Count - 1].AnimationIndex + 1;
                        }
                        else
                        {
                            aniIndex = 1;
                        }
                        animodel.AnimationIndex = aniIndex;
                        designer.AnimationService.CreateAnimation(animodel);
                    }
                    if (item.ItemAnimationNameModel.StressName != "无")
                    {
                        animodel = new AnimationModel();
                        animodel.AnimationType = AnimationType.Stress;
                        animodel.AnimationName = item.ItemAnimationNameModel.StressName;
                        animodel.AnimationItem = item;
                        animodel.ItemName = item.ItemName;
                        if (designer.AnimationService.ListAnimationModel.Count > 0)
                        {
                            animodel.AnimationIndex = designer.AnimationService.ListAnimationModel[designer.AnimationService.ListAnimationModel.Count - 1].AnimationIndex + 1;
                        }
                        designer.AnimationService.CreateAnimation(animodel);
                    }
                    if (item.ItemAnimationNameModel.DisapperName != "无")
                    {
                        animodel = new AnimationModel();
                        animodel.AnimationType = AnimationType.Disappear;
                        animodel.AnimationName = item.ItemAnimationNameModel.DisapperName;
                        animodel.AnimationItem = item;
                        animodel.ItemName = item.ItemName;
                        if (designer.AnimationService.ListAnimationModel.Count > 0)
                        {
                            animodel.AnimationIndex = designer.AnimationService.ListAnimationModel[designer.AnimationService.ListAnimationModel.Count - 1].AnimationIndex + 1;
                        }
                        designer.AnimationService.CreateAnimation(animodel);
                    }
                }
                //新的课件单独保存动画的数据
                else
                {
                    // Every load replaces the name model, so only names found in this item's XML
                    // remain.
                    item.ItemAnimationNameModel = new AnimationNameModel();
                    if (temp.Nodes().Select(x => x as XElement).Count(x => x.Name == "Animations") > 0)
                    {
                        // Only the last Animations element is read when there are several.
                        var xe = temp.Nodes().Select(x => x as XElement).Last(x => (x.Name == "Animations"));
                        foreach (var aniEle in xe.Nodes().Select(x => x as XElement))
                        {
                            string type = aniEle.Attribute("AnimationType").Value;
                            string name = aniEle.Attribute("AnimationName").Value;
                            string index = aniEle.Attribute("AnimationIndex").Value;
                            string itemName = string.Empty;
                            if (aniEle.Attribute("ItemName") != null)
                            {
                                itemName = aniEle.Attribute("ItemName").Value;
                            }

                            // The type is parsed case-insensitively, and AnimationIndex must be an
                            // integer, or the exception ends the whole method in its catch.
                            AnimationType animationType = (AnimationType)System.Enum.Parse(typeof(AnimationType), type, true);
                            AnimationModel model = new AnimationModel()
                            {
                                AnimationName = name,
                                AnimationIndex = int.Parse(index),
                                AnimationType = animationType,
                                ItemName = itemName,
                                AnimationItem = item,
                            };

                            //修改进入、退出、强调动画的相关值
                            switch (animationType)
                            {
                                case AnimationType.ShowUp:
                                    // A show-up animation hides its item in presenting mode, so
                                    // the item appears only when the animation plays.
                                    item.Visibility = IsPresent ? System.Windows.Visibility.Hidden : item.Visibility;
                                    item.ItemAnimationNameModel.ShowUpName = name;
                                    break;
                                case AnimationType.Disappear:
                                    item.ItemAnimationNameModel.DisapperName = name;
                                    break;
                                case AnimationType.Stress:
                                    item.ItemAnimationNameModel.StressName = name;
                                    break;
                            }
                            //如果是组内的动画需要将动画赋与组内的每个成员
                            if (item.ParentID == Guid.Empty)
                            {
                                // Only items with an empty ParentID are converted, that is, items
                                // outside a group. Every group member gets its own child animation
                                // flagged IsChild under the leader's animation, and the item
                                // itself takes the model's index.
                                AnimationBase aniBase = AnimationBase.ConvertOldAniToNewAni(model);
                                if (aniBase != null)
                                {
                                    List<IGroupable> groupmembers = GroupService.GetGroupMembers(item, designer);
                                    groupmembers.ForEach(t =>
                                    {
                                        //对组内成员的动画重新赋值
                                        if (t == item)
                                        {
                                            aniBase.UiControl = t as DesignerItem;
                                            aniBase.Index = model.AnimationIndex;
                                        }
                                        else
                                        {
                                            AnimationBase ChildAniBase = AnimationBase.ConvertOldAniToNewAni(model);
                                            if (ChildAniBase != null)
                                            {
                                                ChildAniBase.UiControl = t as DesignerItem;
                                                ChildAniBase.IsChild = true;
                                                aniBase.ChildAnimationList.Add(ChildAniBase);
                                            }
                                        }
                                    });

                                    //将该动画添加到动画播放序列中
                                    var itemAnimation = designer.AniManager.OldAnimationList.Where(t => t.Index == aniBase.Index).LastOrDefault();
                                    // A new animation goes after the last existing one with the
                                    // same Index and starts after it. With indices 1,2,2,3 a new 2
                                    // is inserted at position 3; with no match it is appended.
                                    if (itemAnimation != null)
                                    {
                                        aniBase.AnimationStartType = TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum.AnimatioanEnum.StartType.AfterLast;
                                        designer.AniManager.OldAnimationList.Insert(designer.AniManager.OldAnimationList.IndexOf(itemAnimation) + 1, aniBase);
                                    }
                                    else
                                    {
                                        designer.AniManager.OldAnimationList.Add(aniBase);
                                    }
                                }
                            }
                        }
                    }
                    //新的课件单独保存的动画数据
                    var newAnims = temp.Elements("NewAnimations");
                    // Only the first NewAnimations element is used. Each child is deserialized,
                    // bound to this item and appended to AnimationList; children with
                    // ChildAnimations also get their member animations set through CommonClass.
                    if (newAnims != null && newAnims.Count() > 0)
                    {
                        var root = newAnims.FirstOrDefault();

                        if (root != null)
                        {
                            foreach (var sub in root.Elements())
                            {
                                var umgAnim = AnimationBase.DeserializeFromXml(sub.ToString());
                                umgAnim.UiControl = item;
                                designer.AniManager.AnimationList.Add(umgAnim);

                                //如果该动画是父动画那么设置所有子动画
                                if (sub.Elements("ChildAnimations").Count() > 0)
                                {
                                    CommonClass.SetAllChildItemAnimation(designer, item, umgAnim, sub);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error("LoadAnimation 加载动画错误" + ex.Message);
            }
        }
        #endregion
        //CoursewareClone的加载方法，没有考虑版本兼容
        public Courseware loadClassFiles(List<XDocument> xdocuments, double perwidth, double perheight)
        {
            // Builds a separate courseware from page documents. Page n takes the PageGuid of page
            // n in this.Course, so passing more documents than Course has pages throws and returns
            // null. Pages are built in presenting mode at the given scale.
            Courseware courseware = new Courseware();
            try
            {
                foreach (var xd in xdocuments)
                {
                    CoursePage page = new CoursePage();
                    //加载page编号
                    page.PageGuid = Course.PageList[courseware.PageList.Count].PageGuid;
                    courseware.PageList.Add(page);
                    //调用重载方法
                    page = LoadPage(xd.FirstNode as XElement, page, perwidth, perheight, true);
                }
                // Only the current index, ID and root path are copied from the source course.
                courseware.PageIndex = Course.PageIndex;
                courseware.CoursewareID = Course.CoursewareID;
                courseware.RootPath = Course.RootPath;
                return courseware;
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// Builds items on the canvas the page already holds. Model stack pushes are switched off
        /// for the whole load and back on at both exits, and the method returns null on failure or
        /// on an unexpected root child.
        /// </summary>
        public CoursePage LoadPage(XElement xd, CoursePage page, double perwidth, double perheight, bool IsPresenter = true, bool IsCopy = false, bool IsCanvasDataLoaded = false)
        {
            try
            {
                ModelStack.IsPushStack = false;
                DesignerCanvas designer = page.DesingerCanvas;
                if (IsPresenter) { designer.DisplayMode = DisplayMode.Presenting; }
                // Here the background is applied before canvas data, the reverse of the
                // string-path overload. IsCanvasDataLoaded skips the second step when the caller
                // already ran it.
                SetBackground(page, designer, xd);
                if (!IsCanvasDataLoaded)//若已经加载
                {
                    LoadCanvasData(page, xd);
                }
                foreach (XNode node in xd.Nodes())
                {
                    var element = (XElement)node;
                    if (element.Name == "DesignerItem")
                    {
                        // Unlike the string-path overload, type parsing here is not wrapped per
                        // item, so one unknown type fails the page and returns null.
                        DesignerItem item = new DesignerItem(Guid.Parse(element.Attribute("ID").Value));
                        designer.Children.Add(item);
                        SetArrangementModel(element, item);
                        var type = element.Attribute("ChildTypeExtend").Value;
                        //实现从配置文件里面拿到类型
                        item.ChildTypeExtend = (DesignerItemType)Enum.Parse(typeof(DesignerItemType), element.Attribute("ChildTypeExtend").Value, false);
                        SetDesignerItemProperty(element, item);
                        GetBasicControl(designer, element, item, type, IsPresenter, true);
                        // In editing mode every non-Group item is handed the message, but
                        // SetMessageInItem acts only when the item has no content yet, for example
                        // when its type hit the default case.
                        if (!IsPresenter)
                        {
                            if (type != "Group")
                            {
                                SetMessageInItem(item, "学科工具不支持\n跨学科复制");
                            }
                        }
                        SetPlay(IsPresenter, item);
                        if (IsPresenter && item.AnimationShowStatus)
                        {
                            item.Visibility = Visibility.Hidden;
                        }
                        // Only with IsCopy false is the source element stored as
                        // LastRecordProperty. Teaching-template items first have each
                        // ContentImageName repointed at the resource folder by file name, then
                        // their children and attributes sorted.
                        if (!IsCopy)
                        {
                            //主题的文件处理
                            if (item.Content is ITeachingTemplate)
                            {
                                List<XElement> filesInSource = null;
                                GetAllChildElementFromParentByName(element, "ContentImageName", ref filesInSource);
                                if (filesInSource != null && filesInSource.Count > 0)
                                {
                                    foreach (var itemx in filesInSource)
                                    {
                                        itemx.Value = Path.Combine(RootPathConfig.GetResourcePath(), Path.GetFileName(itemx.Value));
                                    }
                                }
                                XElementOrderByName(element);
                            }
                            item.LastRecordProperty = element;
                            //为Files节点添加
                            if ((item.LastRecordProperty.Element("Files") != null)
                                    && (!item.LastRecordProperty.ToString().Contains("IsWidthAuto"))
                                    && (item.LastRecordProperty.ToString().Contains("PageNo"))
                                    && (item.LastRecordProperty.ToString().Contains("Scaln"))
                                )
                            {
                                // A Files element whose item XML mentions PageNo and Scaln but not
                                // IsWidthAuto gets three sizing attributes: width and height auto
                                // false, combined auto true.
                                item.LastRecordProperty.Element("Files").Add(new XAttribute("IsWidthAuto", false));
                                item.LastRecordProperty.Element("Files").Add(new XAttribute("IsHeightAuto", false));
                                item.LastRecordProperty.Element("Files").Add(new XAttribute("IsWidthHeightAuto", true));
                            }
                        }
                    }
                    else if (element.Name != "NewPageAnimation")
                    {
                        // Only the file factory is reset here, while the string-path overload also
                        // clears the whole course.
                        CommonUtils.Logger.Log.Warning("未知错误，加载已停止");
                        FileControlFactory.ResetCourseFile(this.Course);
                        return null;
                    }
                }
                #region 动画列表重新排序
                ReorderAnimationList(designer.AniManager.AnimationList, designer.AniManager.OldAnimationList);
                #endregion
                #region 生成组
                //向下兼容旧组
                GroupService.GroupTheItems(xd, designer);
                #endregion
                page.DesingerCanvas.LastRecordCount = page.DesingerCanvas.Children.Count;
                page.DesingerCanvas.LastRecordComment = page.PageComment;
                page.DesingerCanvas.LastRecordName = page.PageName;
                if (designer.Background is ImageBrush)
                {
                    page.DesingerCanvas.LastRecordBackground = page.BackgroundImagePath;
                }
                else
                {
                    page.DesingerCanvas.LastRecordBackground = designer.Background.ToString();

                }
                // A presenting page whose AnimationShowStatus is set starts hidden, like items
                // with the same flag.
                if (IsPresenter && page.DesingerCanvas.AnimationShowStatus)
                {
                    page.DesingerCanvas.Visibility = Visibility.Hidden;
                }
                ModelStack.IsPushStack = true;
                // Processes pending dispatcher work after each page, so the UI can update during
                // multi-page loads.
                CommonUtils.WpfApplication.DoEvents();
                return page;
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                ModelStack.IsPushStack = true;
                return null;
            }
        }

        /// <summary>
        /// 通过父搜索子节点集合
        /// </summary>
        /// <param name="parentXE"></param>
        /// <param name="childName"></param>
        /// <param name="result"></param>
        private void GetAllChildElementFromParentByName(XElement parentXE, string childName, ref List<XElement> result)
        {
            // Depth-first search. Matching elements are collected but not searched inside. For
            // <a><b><c/></b><c/></a> with name "c", both c elements are found.
            if (result == null)
            {
                result = new List<XElement>();
            }
            foreach (var item in parentXE.Elements())
            {
                if (item.Name == childName)
                {
                    result.Add(item);
                }
                else
                {
                    GetAllChildElementFromParentByName(item, childName, ref result);
                }
            }
        }
        /// <summary>
        /// 循环设置子节点按照属性名称排序，这是为了解决文件不配置问题
        /// </summary>
        /// <param name="xe"></param>
        private void XElementOrderByName(XElement xe)
        {
            // Recursion works bottom-up. An element without child elements is left untouched,
            // which keeps its text value.
            int i = 0;
            foreach (var item in xe.Elements())
            {
                XElementOrderByName(item);
                ++i;
            }
            if (i == 0)
            {
                return;
            }
            // Children are sorted by local name and attributes by name, and both are written back
            // in that order. <a z="1" b="2"><y/><x/></a> becomes <a b="2" z="1"><x/><y/></a>.
            // RemoveAll drops any text mixed in beside child elements.
            List<XElement> els = xe.Elements().OrderBy(x => x.Name.LocalName).ToList();
            List<XAttribute> xas = xe.Attributes().OrderBy(x => x.Name.LocalName).ToList();
            xe.RemoveAll();
            foreach (var item in els)
            {
                xe.Add(item);
            }
            foreach (var item in xas)
            {
                xe.SetAttributeValue(item.Name, item.Value);
            }
        }
        public void SetMessageInItem(DesignerItem item, string message)
        {
            // The placeholder is set only while the item has no content, so an item whose control
            // loaded keeps it. The item becomes StringNone with its decorators shown.
            if (item.Content == null)
            {
                Grid grid = new Grid();
                TextBlock tb = new TextBlock();
                tb.VerticalAlignment = VerticalAlignment.Center;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                tb.TextAlignment = TextAlignment.Center;
                tb.FontSize = 14;
                tb.Text = message;
                grid.Children.Add(tb);
                grid.Background = Brushes.White;
                item.Content = grid;
                item.ChildTypeExtend = CoursewareEditor.Core.Model.DesignerItemType.StringNone;
                item.ShowDecorator = true;
                item.HideDecoratorAlways = false;
                item.ShowDragDecorator = true;
            }
        }

        void SetPlay(bool IsPresenter, DesignerItem item)
        {
            // Nothing changes in editing mode. In presenting mode, items that
            // SaveAndLoadInstance.CanClick rejects also lose hit testing and focus, and every item
            // loses rotation, drop and decorators and shows a hand cursor.
            if (IsPresenter)
            {
                if (!SaveAndLoadInstance.CanClick(item))
                {
                    item.IsHitTestVisible = false;
                    item.ShowDecorator = false;
                    item.Focusable = false;
                }
                item.AllowedRotate = false;
                item.AllowDrop = false;
                item.ShowDecorator = false;
                item.HideDecoratorAlways = true;
                item.ShowDragDecorator = false;
                item.Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        public Courseware GetCoursewareClone(List<XDocument> data)
        {
            // Clones at scale 1 by 1, through the XDocument-list loader.
            return this.loadClassFiles(data, 1, 1);
        }

        void LoadPlateStyle(DesignerCanvas designer, XElement rootelement)
        {
            // Reads PageStyleType, a different attribute from the PlateStyleType read in
            // LoadCanvasData. A missing attribute throws to LoadPage's outer catch.
            designer.PlateStyleType = (PlateStyleType)Enum.Parse(typeof(PlateStyleType), rootelement.Attribute("PageStyleType").Value);
        }

        void LoadPageAnimation(DesignerCanvas designer, XElement rootelement)
        {
            // Defaults when the attributes are absent: mouse click advances the animation, page
            // delay is off, and the delay is 1.
            designer.AniManager.IsEnableMouseClick = rootelement.Attribute("IsEnableMouseClick") != null ? bool.Parse(rootelement.Attribute("IsEnableMouseClick").Value) : true;
            designer.AniManager.IsEnablePageDelay = rootelement.Attribute("IsEnablePageDelay") != null ? bool.Parse(rootelement.Attribute("IsEnablePageDelay").Value) : false;
            designer.AniManager.PageDelay = rootelement.Attribute("PageDelay") != null ? double.Parse(rootelement.Attribute("PageDelay").Value) : 1;
            // Only the first child of the first NewPageAnimation element is used. It is bound to
            // the canvas and replaces any page animation taken from the older AnimationName
            // attribute.
            var newAni = rootelement.Elements("NewPageAnimation").FirstOrDefault();
            if (newAni != null)
            {
                var subNew = newAni.Elements().FirstOrDefault();
                if (subNew != null)
                {
                    var aniBase = AnimationBase.DeserializeFromXml(subNew.ToString());
                    aniBase.UiControl = designer;
                    designer.AniManager.PageAnimation = aniBase;
                }
            }

            // The recorded page state is a copy of the root with its attributes only. The page
            // animation element is added back only when it is the root's first child; adding it
            // while it belongs to the source tree stores a copy.
            designer.LastPageProperty = new XElement(rootelement);
            designer.LastPageProperty.Elements().Remove();
            var firstNode = (XElement)rootelement.FirstNode;
            if (firstNode != null && firstNode.Name == "NewPageAnimation")
            {
                designer.LastPageProperty.Add(firstNode);
            }
        }
        //动画加载没完毕 ，要确保一定加载后才能执行，这里是再次重排
        void ReorderAnimationList(List<AnimationBase> aniBaseList, List<AnimationBase> oldAniBaseList)
        {
            // Stable bubble sort of the new-style list by Index. The old-style list is then sorted
            // and put in front. New [3,1,2] with old [5,4] gives [4,5,1,2,3]. A null new list is
            // left alone.
            if (aniBaseList != null)
            {
                if (aniBaseList.Count > 1)
                {
                    for (int i = 0; i < aniBaseList.Count - 1; i++)
                    {
                        for (int j = 0; j < aniBaseList.Count - 1 - i; j++)
                        {
                            if (aniBaseList[j].Index > aniBaseList[j + 1].Index)
                            {
                                var temp = aniBaseList[j];
                                aniBaseList[j] = aniBaseList[j + 1];
                                aniBaseList[j + 1] = temp;
                            }
                        }
                    }
                }
                if (oldAniBaseList != null && oldAniBaseList.Count > 0)
                {
                    aniBaseList.InsertRange(0, oldAniBaseList.OrderBy(t => t.Index));
                }
            }
        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            try
            {
                // Both paths are made absolute, and the base gets a single trailing backslash, so
                // "C:\res" does not match "C:\resources\x". "C:\res\..\x.png" resolves to
                // "C:\x.png" and returns false. An empty base means the current directory; an
                // invalid path returns false.
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd('\\', '/') + "\\";
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public List<List<string>> GetFiles(XElement xd)
        {
            // Returns two-string entries: either [old file name, new file name] for a copy that
            // had to be renamed, or [file name, marker] for a file that was missing or failed to
            // copy. GetBasicControl checks those markers in item XML.
            var tmp = new List<List<string>>();

            // The first resources/resourcepath element gives the folder the files came from;
            // without one this line throws to the caller.
            string srcpath = xd.Descendants("resources").FirstOrDefault().Descendants("resourcepath").FirstOrDefault().Value;
            // Files are copied only when the source folder differs from the current resource
            // folder; otherwise existing files are only checked.
            if (srcpath != RootPathConfig.GetResourcePath())
            {
                string destpath = RootPathConfig.GetResourcePath();
                List<string> list = Ziplib.Ziplib.GetExistFileNamesByXElement(xd);
                // The busy window is created every time but shown only when the files add up to
                // more than 100,000,000 bytes. Files whose size can't be read count as zero. It is
                // closed after the copy loop.
                BusyLoadWindow busyLoadWindow = new BusyLoadWindow(Course.EditorWindow.Top, Course.EditorWindow.Left, Course.EditorWindow.Width, Course.EditorWindow.Height, "正在拷贝文件，请稍候...");
                long length = 0;
                foreach (string filename in list)
                {
                    try
                    {
                        FileInfo fileinfo = new FileInfo(srcpath + "\\" + filename);
                        length += fileinfo.Length;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (length > 100000000)
                {
                    busyLoadWindow.Show();
                }
                foreach (string file in list)
                {
                    // A file is copied only if its relative name stays inside both the source and
                    // the destination folders and exists at the source; every other name is
                    // reported as missing.
                    if (IsInsideFolder(srcpath, srcpath + "\\" + file)
                        && IsInsideFolder(destpath, destpath + "\\" + file)
                        && File.Exists(srcpath + "\\" + file))
                    {
                        // sourcePath is the destination path; its name, extension and folder make
                        // up the copy target.
                        string sourcePath = destpath + "\\" + file;
                        string fileNameSource = Path.GetFileNameWithoutExtension(sourcePath);
                        string fileNameRecordInGuid = fileNameSource;
                        // The base name is cut to 30 characters, then a number is appended until
                        // the name is free. If photo.png exists, photo1.png is tried, then
                        // photo2.png. A rename adds an [old, new] pair, even when the copy then
                        // fails.
                        if (fileNameSource.Length > 30)
                        {
                            fileNameSource = fileNameSource.Remove(30);
                        }
                        string fileExtensionSource = Path.GetExtension(sourcePath);
                        string directoryNameSource = Path.GetDirectoryName(sourcePath);
                        if (File.Exists(directoryNameSource + "\\" + fileNameSource + fileExtensionSource))
                        {
                            int count = 1;
                            while (File.Exists(directoryNameSource + "\\" + fileNameSource + count.ToString() + fileExtensionSource))
                            {
                                count++;
                            }
                            fileNameSource = fileNameSource + count.ToString();
                        }
                        try
                        {
                            if (!Directory.Exists(directoryNameSource))
                                Directory.CreateDirectory(directoryNameSource);
                            // The copy is decrypted in place after copying; a failure in either
                            // step records a failed-copy pair for the file name.
                            File.Copy(srcpath + "\\" + file, directoryNameSource + "\\" + fileNameSource + fileExtensionSource);
                            FileEncrypt.Decrypt(directoryNameSource + "\\" + fileNameSource + fileExtensionSource);
                        }
                        catch (Exception)
                        {
                            List<string> templist = new List<string>();
                            templist.Add(Path.GetFileName(file));
                            templist.Add("文件复制失败@30415586-2a06-4afd-b2e5-ae5258b36fa0");
                            tmp.Add(templist);
                        }
                        //如果文件名不同，记录原名称与新名称
                        if (fileNameRecordInGuid != fileNameSource)
                        {
                            List<string> templist = new List<string>();
                            templist.Add(fileNameRecordInGuid + fileExtensionSource);
                            templist.Add(fileNameSource + fileExtensionSource);
                            tmp.Add(templist);
                        }
                    }
                    else
                    {
                        List<string> templist = new List<string>();
                        templist.Add(Path.GetFileName(file));
                        templist.Add("源文件不存在@30415586-2a06-4afd-b2e5-ae5258b36fa0");
                        tmp.Add(templist);
                    }
                }
                busyLoadWindow.Close();
            }
            else
            {
                // Same folder as the current resources: nothing is copied, and each listed file
                // missing on disk gets a missing-source pair.
                List<string> list = Ziplib.Ziplib.GetExistFileNamesByXElement(xd);
                foreach (string file in list)
                {
                    if (!File.Exists(srcpath + "\\" + file))
                    {
                        List<string> templist = new List<string>();
                        templist.Add(Path.GetFileName(file));
                        templist.Add("源文件不存在@30415586-2a06-4afd-b2e5-ae5258b36fa0");
                        tmp.Add(templist);
                    }
                }
            }
            return tmp;
        }

    }
}
