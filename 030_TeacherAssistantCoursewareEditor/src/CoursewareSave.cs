/*
 * Saves a courseware to its preparation folder as a manifest that lists pages and resource files
 * with MD5 hashes, one XML file per page, and PNG thumbnails in several sizes, then deletes files
 * nothing refers to. SavePages drives a save: CreateListFile rebuilds the manifest, old files get
 * a snap suffix when the page order changed, CopyAllThumbnail moves, copies or renders thumbnails,
 * and changed pages are rewritten. State is shared through Course: each canvas's IsChanged and
 * LastRecordIndex, the tempPageList snapshots, and ExistFileList, which CreateListFile fills and
 * CleanExcessFiles and GetDictSize read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using System.IO;
using Quanevel.Common.Utility;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.Interface;
using System.Text;
using System.Reflection;
using TeacherAssistant.CoursewareEditor.BasicElements.PageLayoutControl;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View;

namespace TeacherAssistant.CoursewareEditor.SaveAndLoad
{
    /// <summary>
    /// Holds no state of its own besides Course. Paths come from the static RootPathConfig; in
    /// SavePages, CreateListFile calls SetRootPath with this courseware's ID before any of its
    /// folder getters are used.
    /// </summary>
    public class CoursewareSave : ObservableObject
    {
        #region 成员   

        /// <summary>
        /// Size of the main page thumbnail, 640 by 480, used by SaveThumbnailImage and
        /// SaveTempThumbnailImage. The three upload sizes (320x240, 160x120, 120x90) are literals
        /// in SaveThumbnailImage, and their sizes also appear in the file names, as in
        /// page_4_320240.png; all keep the same 4:3 ratio.
        /// </summary>
        private const int ThumbnailImageWidth = 640; // 缩略图宽度
        private const int ThumbnailImageHeight = 480;// 缩略图高度
        /// <summary>
        /// Size of the small reserve image ReservePage_N.png, 88 by 66, also 4:3. It is rendered
        /// while recorder plate controls are still on the canvas, unlike the main thumbnail, which
        /// is rendered after they are taken off.
        /// </summary>
        private const int ReserveThumbnailImageWidth = 88; // 缩略图备份宽度
        private const int ReserveThumbnailImageHeight = 66; // 缩略图备份高度
        /// <summary>
        /// The courseware being saved. The constructor does not set it, so it must be assigned
        /// before calling any method here that reads it.
        /// </summary>
        public Courseware Course { get; set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CoursewareSave()
        {
            // The constructor only creates a local DesignerItem; no field is set.
            DesignerItem designeritem = new DesignerItem();
        }

        /// <summary>
        /// 创建Xml头部
        /// </summary>
        /// <returns>Xml头部</returns>
        public string CreateManifestXml()
        {
            // Builds the manifest as plain text, line by line. CreateListFile parses it back and
            // finds nodes by position, not by name: the root's first child must be metadata, the
            // next organizations, holding one organization whose first child is title, and the
            // root's last child must be resources. Reordering, adding or removing top-level
            // elements here breaks that navigation and the lookup of resources in SavePages.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone =\"no\"?>");
            sb.AppendLine("<manifest identifier = \"LMSTestPackage_T-01b\" version = \"1.0\"");
            sb.AppendLine("xmlns=\"http://www.imsglobal.org/xsd/imscp_v1p1\"");
            sb.AppendLine("xmlns:adlcp=\"http://www.adlnet.org/xsd/adlcp_v1p3\"");
            sb.AppendLine("xmlns:adlseq=\"http://www.adlnet.org/xsd/adlseq_v1p3\"");
            sb.AppendLine("xmlns:adlnav=\"http://www.adlnet.org/xsd/adlnav_v1p3\"");
            sb.AppendLine("xmlns:imsss=\"http://www.imsglobal.org/xsd/imsss\"");
            sb.AppendLine("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"");
            sb.AppendLine("xsi:schemaLocation=\"http://www.imsglobal.org/xsd/imscp_v1p1 imscp_v1p1.xsd");
            sb.AppendLine("http://www.adlnet.org/xsd/adlcp_v1p3 adlcp_v1p3.xsd");
            sb.AppendLine("http://www.adlnet.org/xsd/adlseq_v1p3 adlseq_v1p3.xsd");
            sb.AppendLine("http://www.adlnet.org/xsd/adlnav_v1p3 adlnav_v1p3.xsd");
            sb.AppendLine("http://www.imsglobal.org/xsd/imsss imsss_v1p0.xsd\">");
            sb.AppendLine("<metadata>");
            sb.AppendLine("<schema>ADL SCORM</schema>");
            sb.AppendLine("<schemaversion>2004 4th Edition</schemaversion>");
            sb.AppendLine("</metadata>");
            sb.AppendLine("<organizations default=\"DMCE\">");
            sb.AppendLine("<organization identifier=\"DMCE\">");
            // Only the name is escaped, so characters such as & or < in it do not stop
            // CreateListFile from parsing the text; CreateListFile then overwrites the title text
            // with SetValue. The other values are inserted without escaping.
            sb.AppendLine("<title>" + System.Security.SecurityElement.Escape(Course.CoursewareName) + "</title>");
            sb.AppendLine("<ChapterId>" + Course.ChapterId + "</ChapterId>");
            sb.AppendLine("<Gridid>" + Course.Gridid + "</Gridid>");
            sb.AppendLine("<SubjectID>" + Course.SubjectID + "</SubjectID>");
            sb.AppendLine("<Section>" + Course.Section + "</Section>");
            sb.AppendLine("<VersionType>" + Course.VersionType + "</VersionType>");
            sb.AppendLine("<ThemeIndex>" + Course.ThemeId + "</ThemeIndex>");
            sb.AppendLine("<AppVersion>" + Course.Version + "</AppVersion>");
            // Records the OS version string and the runtime version joined by a semicolon.
            // UpdateTime on the next line uses DateTime.Now.ToString(), so its format follows the
            // current culture.
            sb.AppendLine("<SystemEnvironment>" + System.Environment.OSVersion.VersionString + ";" + System.Environment.Version.ToString() + "</SystemEnvironment>");
            sb.AppendLine("<UpdateTime>" + DateTime.Now.ToString() + "</UpdateTime>");
            sb.AppendLine("<imsss:sequencing>");
            sb.AppendLine("<imsss:controlMode choice=\"true\" choiceExit=\"true\" flow=\"true\" forwardOnly=\"false\"/>");
            sb.AppendLine("</imsss:sequencing>");
            sb.AppendLine("</organization>");
            sb.AppendLine("</organizations>");
            // Left empty here. CreateListFile appends one resource element per page, and SavePages
            // reloads the saved file and takes Root.LastNode as this node to add MD5 attributes.
            sb.AppendLine("<resources>");
            sb.AppendLine("</resources>");
            sb.AppendLine("</manifest>");
            return sb.ToString();
        }
        /// <summary>
        /// 保存课件
        /// </summary>
        public void SavePages()
        {
            // Set at the start and cleared only at the very end of the method; there is no
            // try/finally, so an exception in between leaves it true.
            Course.IsSavingWithPrompt = true;
            // When the theme differs from the one recorded at the last save, every page is marked
            // changed. That makes the page loop below rewrite each page file and stops
            // CopyAllThumbnail from skipping any loaded page. Storing the theme in
            // LastRecordThemeIndex keeps the next save from doing this again.
            if (Course.LastRecordThemeIndex != Course.ThemeId)
            {
                foreach (CoursePage page in Course.PageList)
                {
                    page.DesingerCanvas.IsChanged = true;
                }
                Course.LastRecordThemeIndex = Course.ThemeId;
            }
            // The page open in the editor is always marked changed, so its page file is always
            // rewritten. CopyAllThumbnail also renders the current page afresh, provided it is
            // loaded.
            Course.CurrentPage.DesingerCanvas.IsChanged = true;
            // The manifest is rebuilt before any file is renamed. Each resource identifier is
            // page_{ThumbnailsNumber}, which SavePageMD5 matches later, and RootPathConfig's root
            // is set for this courseware before the folder getters below are called.
            CreateListFile();
            //重命名
            if (Course.IsPageIndexChanged)
            {
                //保存页面小图
                foreach (string pathX in Directory.GetFiles(RootPathConfig.GetThumbnailPath()))
                {
                    string pathXName = System.IO.Path.GetFileName(pathX);
                    // Page order changed: every file in the thumbnail folder is renamed by adding
                    // snap before the extension, e.g. page_3.png becomes page_3snap.png. This
                    // frees the plain names so CopyAllThumbnail can move
                    // page_{LastRecordIndex}snap.png to page_{ThumbnailsNumber}.png without
                    // hitting another page's old file. The target is deleted first because
                    // File.Move throws when the destination exists.
                    string newPathX = RootPathConfig.GetThumbnailPath() + "\\" + pathXName.Replace(".png", "snap.png");
                    if (System.IO.File.Exists(newPathX))
                    {
                        System.IO.File.Delete(newPathX);
                    }
                    System.IO.File.Move(pathX, newPathX);
                }
                //保存页面内容
                foreach (string pathY in Directory.GetFiles(RootPathConfig.GetPagePath()))
                {
                    string pathYName = System.IO.Path.GetFileName(pathY);
                    // Same renaming for page XML files, page_3.xml to page_3snap.xml; the page
                    // loop below finds each page's old file by its LastRecordIndex with this
                    // suffix.
                    string newPathY = RootPathConfig.GetPagePath() + "\\" + pathYName.Replace(".xml", "snap.xml");
                    if (System.IO.File.Exists(newPathY))
                    {
                        System.IO.File.Delete(newPathY);
                    }
                    System.IO.File.Move(pathY, newPathY);
                }
                //保存回退页面小图
                foreach (string pathX in Directory.GetFiles(RootPathConfig.GetReserveThumbnailPath()))
                {
                    string pathXName = System.IO.Path.GetFileName(pathX);
                    // Reserve images are renamed the same way, ReservePage_3.png to
                    // ReservePage_3snap.png, which is the source name CopyAllThumbnail builds from
                    // LastRecordIndex.
                    string newPathX = RootPathConfig.GetReserveThumbnailPath() + "\\" + pathXName.Replace(".png", "snap.png");
                    if (System.IO.File.Exists(newPathX))
                    {
                        System.IO.File.Delete(newPathX);
                    }
                    System.IO.File.Move(pathX, newPathX);
                }
                //保存上传的页面小图
                foreach (string pathX in Directory.GetFiles(RootPathConfig.GetThumbnailPathForUpload()))
                {
                    string pathXName = System.IO.Path.GetFileName(pathX);
                    // Upload images keep their size suffix, so page_3_320240.png becomes
                    // page_3_320240snap.png, the form CopyAllThumbnail looks for.
                    string newPathX = RootPathConfig.GetThumbnailPathForUpload() + "\\" + pathXName.Replace(".png", "snap.png");
                    if (System.IO.File.Exists(newPathX))
                    {
                        System.IO.File.Delete(newPathX);
                    }
                    System.IO.File.Move(pathX, newPathX);
                }
            }
            // Called with both flags false: pages that need rendering take the non-temp path of
            // SaveThumbnailImage, which also writes the three upload sizes, and the TempThumbnail
            // folder under Course.RootPath is deleted at the end.
            CopyAllThumbnail(false, false);
            // GC.Collect() with no argument already collects every generation; the next two calls
            // collect generations 1 and 2 again, and WaitForPendingFinalizers blocks until the
            // queued finalizers have run, all before the manifest is reloaded and page files are
            // written.
            GC.Collect();
            GC.Collect(1);
            GC.Collect(2);
            GC.WaitForPendingFinalizers();
            //保存
            {
                //reload xml

                // 变化成新路径
                XDocument document = XDocument.Load(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString()));
                // Reloads the manifest CreateListFile just saved, so MD5 attributes can be added
                // to its resource elements. If the root is missing, resourceNode stays null and
                // SavePageMD5 does nothing.
                XElement resourceNode = null;
                if (document != null && document.Root != null)
                {
                    resourceNode = document.Root.LastNode as XElement;
                }
                //save to pages and resource node
                for (int i = 0; i < Course.PageList.Count; i++)
                {
                    CoursePage coursePage = Course.PageList[i];
                    // Oldpath is where the rename above put this page's file from the last save,
                    // keyed by LastRecordIndex; Newpath is keyed by the page's 1-based position in
                    // PageList. Example: a page saved as third and now dragged to first has
                    // LastRecordIndex 3, so Oldpath ends in page_3snap.xml and Newpath in
                    // page_1.xml.
                    string Oldpath = RootPathConfig.GetPagePath() + "\\page_" + coursePage.DesingerCanvas.LastRecordIndex + "snap.xml";
                    string Newpath = RootPathConfig.GetPagePath() + "\\page_" + (i + 1) + ".xml";
                    // Changed pages are fully serialized again. If the order is unchanged, a file
                    // already at Newpath is deleted first; after a reorder, the old file at that
                    // name was renamed to a snap name above, so the path is normally free.
                    if (coursePage.DesingerCanvas.IsChanged)//如果当前页面内容发生改变
                    {
                        if (!Course.IsPageIndexChanged)
                        {
                            if (File.Exists(Newpath))//如果存在则删除
                            {
                                File.Delete(Newpath);
                            }
                        }
                        XDocument xdoc = new XDocument(new XDeclaration("1.0", "UTF-8", null));
                        XElement xePage = new XElement("Page");
                        // SaveEachPage returns the element to use; its result replaces xePage
                        // before it becomes the document root.
                        xePage = SerializablePage.SaveEachPage(coursePage, xePage, Course.PageSerializeXml, false, false);
                        xdoc.AddFirst(xePage);
                        xdoc.Save(Newpath);

                    }
                    else
                    {
                        // An unchanged page keeps its old content. After a reorder, its snap file
                        // is renamed to the new number unless a file already occupies Newpath; if
                        // the snap file is missing, no page file is written for this position.
                        // Without a reorder, the file at Newpath is left in place.
                        if (Course.IsPageIndexChanged)//如果位置发生改变
                        {
                            if (File.Exists(Oldpath))//如果文件存在则重命名一份
                            {
                                if (!File.Exists(Newpath))//重命名
                                {
                                    File.Move(Oldpath, Newpath);
                                    SavePageMD5(resourceNode, Newpath, coursePage);
                                }
                            }
                        }
                        else
                        {
                            if (File.Exists(Newpath))//如果文件存在
                            {
                                SavePageMD5(resourceNode, Newpath, coursePage);
                            }
                        }
                    }
                    // The MD5 is written again for every page, whichever branch ran, so the
                    // manifest ends up with the hash of whatever file sits at Newpath.
                    // SetAttributeValue replaces the attribute, so repeated calls leave one MD5.
                    SavePageMD5(resourceNode, Newpath, coursePage);
                }
                // Saved only after every page's MD5 is set, overwriting the manifest
                // CreateListFile wrote.
                document.Save(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString()));
                // 删除临时小图文件夹中图片名称中 带 "snap" 和 带 ".jpg" 图片
                foreach (string thumbnailPath in Directory.GetFiles(RootPathConfig.GetThumbnailPath()))
                {
                    string tempPath = Path.GetFileName(thumbnailPath);
                    // Any name still carrying snap was not claimed by a page in CopyAllThumbnail,
                    // e.g. the thumbnail of a deleted page, and is removed; names containing .jpg
                    // are removed from this folder as well.
                    if (tempPath.Contains("snap") || tempPath.Contains(".jpg"))
                    {
                        if (File.Exists(thumbnailPath))
                        {
                            File.Delete(thumbnailPath);
                        }
                    }
                }
                // page 删除snap文件
                foreach (string pagePath in Directory.GetFiles(RootPathConfig.GetPagePath()))
                {
                    string tempPath = Path.GetFileName(pagePath);
                    // Page files of deleted pages, or ones whose Newpath was already taken, still
                    // have snap in their name and are removed here.
                    if (tempPath.Contains("snap"))
                    {
                        if (File.Exists(pagePath))
                        {
                            File.Delete(pagePath);
                        }
                    }
                }
                // reserve 删除临时小图文件夹中图片名称中 带 "snap" 和 带 ".jpg" 图片
                foreach (string thumbnailPath in Directory.GetFiles(RootPathConfig.GetReserveThumbnailPath()))
                {
                    string tempPath = Path.GetFileName(thumbnailPath);
                    // Reserve snap files left over after CopyAllThumbnail are deleted, so the next
                    // reorder starts again from plain names.
                    if (tempPath.Contains("snap") || tempPath.Contains(".jpg"))
                    {
                        if (File.Exists(thumbnailPath))
                        {
                            File.Delete(thumbnailPath);
                        }
                    }
                }
                // upload 删除临时小图文件夹中图片名称中 带 "snap" 和 带 ".jpg" 图片
                foreach (string thumbnailPath in Directory.GetFiles(RootPathConfig.GetThumbnailPathForUpload()))
                {
                    string tempPath = Path.GetFileName(thumbnailPath);
                    // Same cleanup for the upload sizes, removing snap names CopyAllThumbnail did
                    // not move.
                    if (tempPath.Contains("snap") || tempPath.Contains(".jpg"))
                    {
                        if (File.Exists(thumbnailPath))
                        {
                            File.Delete(thumbnailPath);
                        }
                    }
                }
                // set the pages static property 
                foreach (var item in Course.PageList)
                {
                    // Records each page's current number for the next save, where its renamed
                    // files are found as page_{LastRecordIndex}snap. This must run after
                    // CopyAllThumbnail and the page loop, which still need the old numbers.
                    // int.Parse throws FormatException if ThumbnailsNumber is not an integer
                    // string.
                    item.DesingerCanvas.LastRecordIndex = int.Parse(item.ThumbnailsNumber);
                }
                // Both flags are cleared only after the whole save has finished.
                Course.IsPageIndexChanged = false;
                Course.IsSavingWithPrompt = false;
            }
        }
        /// <summary>
        /// Copy All Thumbnail
        /// </summary>
        /// <param name="isCreateTempEdux">是否创建临时课件</param>
        /// <param name="isAutoSave">自动保存</param>
        public void CopyAllThumbnail(bool isCreateTempEdux = false, bool isAutoSave = false)
        {

            // Each page is handled on its own. Source names are the snap names from SavePages'
            // rename, keyed by LastRecordIndex; destination names use ThumbnailsNumber.
            for (int i = 0; i < Course.PageList.Count; i++)
            {
                CoursePage page = Course.PageList[i];
                // Index 图片路径
                string oldThumbnailPath = RootPathConfig.GetThumbnailPath() + "\\page_" + page.DesingerCanvas.LastRecordIndex + "snap.png";
                string oldUploadPath = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.DesingerCanvas.LastRecordIndex + "_320240snap.png";
                // The upload folder holds three sizes per page, told apart by the suffixes
                // _320240, _160120 and _12090.
                string oldUploadPathForX = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.DesingerCanvas.LastRecordIndex + "_160120snap.png";
                string oldUploadPathForZ = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.DesingerCanvas.LastRecordIndex + "_12090snap.png";

                string newThumbnailPath = RootPathConfig.GetThumbnailPath() + "\\page_" + page.ThumbnailsNumber + ".png";
                string newUploadPath = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_320240.png";
                string newUploadPathForX = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_160120.png";
                string newUploadPathForZ = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_12090.png";

                // For the reserve image the naming runs the other way round:
                // oldReserveThumbnailPath is the destination under the new number and
                // reserveThumbnailPath is the renamed snap source.
                string oldReserveThumbnailPath = RootPathConfig.GetReserveThumbnailPath() + "\\ReservePage_" + page.ThumbnailsNumber + ".png";
                string reserveThumbnailPath = RootPathConfig.GetReserveThumbnailPath() + "\\ReservePage_" + page.DesingerCanvas.LastRecordIndex + "snap.png";
                
                // Pages that are unchanged or not yet loaded are not rendered. After a reorder,
                // each renamed image is moved to its new name when that name is free, and the page
                // is done; an image left unmoved keeps its snap name for the cleanup in SavePages.
                // Without a reorder, the page is skipped only if its main thumbnail exists; if it
                // is missing, the code falls through to produce it below.
                if (!page.DesingerCanvas.IsChanged || !page.IsLoaded)//如果内容没有发生更改或页面未加载
                {
                    if (Course.IsPageIndexChanged)//如果发生了索引变更
                    {
                        if (File.Exists(reserveThumbnailPath))//页面内容没有发生改变
                        {
                            if (!File.Exists(oldReserveThumbnailPath))
                            {
                                File.Move(reserveThumbnailPath, oldReserveThumbnailPath);
                            }
                        }
                        if (File.Exists(oldThumbnailPath))//页面内容没有发生改变
                        {
                            if (!File.Exists(newThumbnailPath))
                            {
                                File.Move(oldThumbnailPath, newThumbnailPath);
                            }
                        }
                        if (File.Exists(oldUploadPath))
                        {
                            if (!File.Exists(newUploadPath))
                            {
                                File.Move(oldUploadPath, newUploadPath);
                            }
                        }
                        if (File.Exists(oldUploadPathForX))
                        {
                            if (!File.Exists(newUploadPathForX))
                            {
                                File.Move(oldUploadPathForX, newUploadPathForX);
                            }
                        }
                        if (File.Exists(oldUploadPathForZ))
                        {
                            if (!File.Exists(newUploadPathForZ))
                            {
                                File.Move(oldUploadPathForZ, newUploadPathForZ);
                            }
                        }
                        continue;
                    }
                    if (File.Exists(newThumbnailPath))//缩略图已存在
                    {
                        continue;
                    }
                }
                // Same destination paths as above, except that reserveThumbnailPath now holds the
                // new-number name, so the copy below writes to it.
                newThumbnailPath = RootPathConfig.GetThumbnailPath() + "\\page_" + page.ThumbnailsNumber + ".png";
                newUploadPath = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_320240.png";
                newUploadPathForX = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_160120.png";
                newUploadPathForZ = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_12090.png";
                reserveThumbnailPath = RootPathConfig.GetReserveThumbnailPath() + "\\ReservePage_" + page.ThumbnailsNumber + ".png";
                //temp
                string tempThumbnailPath = RootPathConfig.GetTempThumbnailPath() + "\\page_" + page.PageTempThumbnailImageName + ".png";
                string tempUploadPath = RootPathConfig.GetTempThumbnailPathForUpload() + "\\page_" + page.PageTempThumbnailImageName + "_320240.png";
                string tempUploadPathForX = RootPathConfig.GetTempThumbnailPathForUpload() + "\\page_" + page.PageTempThumbnailImageName + "_160120.png";
                string tempUploadPathForZ = RootPathConfig.GetTempThumbnailPathForUpload() + "\\page_" + page.PageTempThumbnailImageName + "_12090.png";
                string tempReserveThumbnailPath = RootPathConfig.GetTempReserveThumbnailPath() + "\\ReservePage_" + page.PageTempThumbnailImageName + ".png";
                //如果Temp下不存在这个编号的缩略图
                if (!File.Exists(tempThumbnailPath) && !File.Exists(tempReserveThumbnailPath) || Course.CurrentPage.PageGuid == page.PageGuid || page.IsChangeBackgroundAll || page.IsChangedBackground)
                {
                    SaveThumbnailImage(page, isCreateTempEdux);
                    // The flags are cleared after rendering even if SaveThumbnailImage logged a
                    // failure, since it does not throw.
                    page.IsChangeBackgroundAll = false;
                    page.IsChangedBackground = false;
                }
                else
                {
                    if (File.Exists(tempThumbnailPath))
                    {
                        // Each temp file that exists is copied with overwrite, replacing the image
                        // at the destination; a temp size that does not exist is skipped and its
                        // destination is left as it was.
                        File.Copy(tempThumbnailPath, newThumbnailPath, true);
                    }
                    if (File.Exists(tempUploadPath))
                    {
                        File.Copy(tempUploadPath, newUploadPath, true);
                    }
                    if (File.Exists(tempUploadPathForX))
                    {
                        File.Copy(tempUploadPathForX, newUploadPathForX, true);
                    }
                    if (File.Exists(tempUploadPathForZ))
                    {
                        File.Copy(tempUploadPathForZ, newUploadPathForZ, true);
                    }
                    if (File.Exists(tempReserveThumbnailPath))
                    {
                        File.Copy(tempReserveThumbnailPath, reserveThumbnailPath, true);
                    }
                }
            }
            // Auto-save keeps the temp images, so later saves can still copy from them; any other
            // call deletes the TempThumbnail folder under Course.RootPath with all its contents.
            if (!isAutoSave && Directory.Exists(Path.Combine(Course.RootPath, "TempThumbnail")))
            {
                //清除Temp下的缩略图
                Directory.Delete(Path.Combine(Course.RootPath, "TempThumbnail"), true);
            }
        }

        /// <summary>
        /// 创建Resource.xml整文件
        /// </summary>
        public void CreateListFile()
        {
            // Points RootPathConfig at this courseware under the preparation path before any
            // folder getter is used in this method.
            RootPathConfig.SetRootPath(RootPathType.PathType.PreparationPath, Course.CoursewareID.ToString());
            if(File.Exists(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString())))
            {
                try
                {
                    // The manifest is written with AppendAllText below, which appends to an
                    // existing file, so the old file is deleted first; a failed delete is only
                    // logged.
                    File.Delete(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString()));
                }
                catch(Exception ex)
                {
                    Log.Error(ex);
                }
            }
            #region 将页面集合转化成资源文件
            // ExistFileList is rebuilt from scratch: each resource name used by any page is added
            // once below. CleanExcessFiles deletes files not in it, and GetDictSize counts only
            // files in it.
            Course.CoursewareStaticList.ExistFileList.Clear();
            File.AppendAllText(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString()), CreateManifestXml(), Encoding.UTF8);
            // Loaded without preserving whitespace, so the line breaks written by
            // CreateManifestXml leave no text nodes, and the positional lookups below land on
            // elements.
            XDocument document = XDocument.Load(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString()));
            // organizations is the root's second child and organization is its first child; title
            // is organization's first child, and resources is the root's last child. All of these
            // positions are fixed by the order in CreateManifestXml.
            var organizationNode = (document.Root.FirstNode.NextNode as XElement).FirstNode as XElement;
            var titleNode = organizationNode.Nodes().ElementAt(0) as XElement;
            var resourceNode = document.Root.LastNode as XElement;

            // XElement.SetValue throws ArgumentNullException on null, so a null name becomes an
            // empty string, which is also stored back on Course.
            if (Course.CoursewareName == null)
            {
                Course.CoursewareName = string.Empty;
            }
            titleNode.SetValue(Course.CoursewareName);
            foreach (var page in Course.PageList)
            {
                XNamespace ns = "http://www.adlnet.org/xsd/adlcp_v1p3";
                // One item per page in the organization. Its identifierref points to the resource
                // element with the same page_{ThumbnailsNumber} identifier built below, which
                // SavePageMD5 also uses to find it. The item's own identifier is DC- followed by
                // the page GUID.
                XElement itemNode = new XElement("item", new XAttribute("identifier", "DC-" + page.PageGuid),
                                                            new XAttribute("identifierref", "page_" + page.ThumbnailsNumber),
                                                            new XElement("title", page.PageName)
                 );
                organizationNode.Add(itemNode);
                // scormType is placed in the adlcp namespace, and the xmlns:adlcp attribute is
                // added explicitly so the declaration sits on this resource element.
                XElement pageNode = new XElement("resource", new XAttribute("identifier", "page_" + page.ThumbnailsNumber),
                                                     new XAttribute(ns + "scormType", "sco"),
                                                     new XAttribute("type", "webcontent"),
                                                     new XAttribute(XNamespace.Xmlns + "adlcp", ns)
                );
                //文件及文件列表逻辑调整
                if (page.IsLoaded)
                {
                    // A loaded page takes its files from its live controls. Each control
                    // implementing IGetResourceXml gives an element name and file names relative
                    // to the resource folder. Each name becomes an element named by ResourceName,
                    // with a herf of Resources\name and an MD5 attribute when the file exists. A
                    // hashing error is logged, and the element is still added without an MD5.
                    foreach (DesignerItem item in page.DesingerCanvas.Children.OfType<DesignerItem>())
                    {
                        object control = item.Content; //判断是否是需要的控件
                        if (control is IGetResourceXml)
                        {
                            var getResourceXmlElement = control as IGetResourceXml;
                            var resourceName = getResourceXmlElement.ResourceName;
                            var resourceXList = getResourceXmlElement.GetResourceXml();
                            foreach (var resourceXElement in resourceXList)
                            {
                                var element = new XElement(resourceName, new XAttribute("herf", "Resources\\" + resourceXElement));
                                var filepath = RootPathConfig.GetResourcePath() + "\\" + resourceXElement;
                                try
                                {
                                    if (File.Exists(filepath))
                                    {
                                        using (Stream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                                        {
                                            element.Add(new XAttribute("MD5", MD5Security.GetMd5(stream)));
                                            stream.Close();
                                        }
                                    }
                                }
                                catch(Exception ex)
                                {
                                    Log.Error(ex);
                                }
                                pageNode.Add(element);
                                // The Contains check keeps each name once, even when several
                                // controls or pages use the same file.
                                if (!Course.CoursewareStaticList.ExistFileList.Contains(resourceXElement))
                                {
                                    Course.CoursewareStaticList.ExistFileList.Add(resourceXElement);
                                }
                            }
                        }
                    }
                    // An image background is copied into the resource folder unless its path
                    // already equals the resource-folder path; Equals compares the two strings
                    // exactly. Example: D:\pics\bg.jpg is copied as bg.jpg into the resource
                    // folder, overwriting a file of that name, and the manifest refers to
                    // Resources\bg.jpg.
                    if (page.DesingerCanvas.Background is ImageBrush)
                    {
                        var fileName = System.IO.Path.GetFileName(page.BackgroundImagePath);
                        if (File.Exists(page.BackgroundImagePath) && !Equals(page.BackgroundImagePath, System.IO.Path.Combine(RootPathConfig.GetResourcePath(), fileName)))
                        {
                            File.Copy(page.BackgroundImagePath, RootPathConfig.GetResourcePath() + "\\" + fileName, true);
                        }
                        var backgroundImageNode = new XElement("backgroundImage", new XAttribute("herf", "Resources\\" + fileName));
                        var filepath = RootPathConfig.GetResourcePath() + "\\" + fileName;
                        try
                        {
                            if (File.Exists(filepath))
                            {
                                using (Stream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                                {
                                    backgroundImageNode.Add(new XAttribute("MD5", MD5Security.GetMd5(stream)));
                                    stream.Close();
                                }
                            }                            
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                        pageNode.Add(backgroundImageNode);
                        if (!Course.CoursewareStaticList.ExistFileList.Contains(fileName))
                        {
                            Course.CoursewareStaticList.ExistFileList.Add(fileName);
                        }
                        // The large background image is handled only if its file exists. After the
                        // copy, BackgroundImagePathBig is set to the copy in the resource folder,
                        // so at the next save the source equals the destination and the copy is
                        // skipped.
                        string backgroundImageBig = page.BackgroundImagePathBig;
                        if (File.Exists(backgroundImageBig))
                        {
                            var nameBig = System.IO.Path.GetFileName(backgroundImageBig);
                            string desBig = RootPathConfig.GetResourcePath() + "\\" + nameBig;
                            if (!Equals(backgroundImageBig, desBig))
                            {
                                File.Copy(backgroundImageBig, desBig, true);
                            }
                            var backgroundImageNodeBig = new XElement("backgroundImageBig", new XAttribute("herf", "Resources\\" + nameBig));
                            try
                            {
                                if (File.Exists(desBig))
                                {
                                    using (Stream stream = new FileStream(desBig, FileMode.Open, FileAccess.Read))
                                    {
                                        backgroundImageNodeBig.Add(new XAttribute("MD5", MD5Security.GetMd5(stream)));
                                        stream.Close();
                                    }
                                }
                                
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex);
                            }
                            pageNode.Add(backgroundImageNodeBig);
                            page.BackgroundImagePathBig = desBig;
                            if (!Course.CoursewareStaticList.ExistFileList.Contains(nameBig))
                            {
                                Course.CoursewareStaticList.ExistFileList.Add(nameBig);
                            }
                        }
                    }
                }
                else
                {
                    // A page that is not loaded has no live controls, so its file names come from
                    // ExistFilesInPage for that page. Each name is written as a generic file
                    // element, with the same herf and MD5 rules as above.
                    foreach (var fileName in Course.CoursewareStaticList.ExistFilesInPage[page])
                    {
                        var element = new XElement("file", new XAttribute("herf", "Resources\\" + fileName));
                        var filepath = RootPathConfig.GetResourcePath() + "\\" + fileName;
                        try
                        {
                            if (File.Exists(filepath))
                            {
                                using (Stream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                                {
                                    element.Add(new XAttribute("MD5", MD5Security.GetMd5(stream)));
                                    stream.Close();
                                }
                            }                            
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                        pageNode.Add(element);
                        if (!Course.CoursewareStaticList.ExistFileList.Contains(fileName))
                        {
                            Course.CoursewareStaticList.ExistFileList.Add(fileName);
                        }
                    }
                }
                // The resource element is added for every page, even one with no files, so each
                // item has a resource to point to.
                resourceNode.Add(pageNode);
            }
            document.Save(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString()));
            // Tells CleanExcessFiles that ExistFileList now covers every page, which enables its
            // deletion of unlisted resource, test question and reference files.
            Course.CoursewareStaticList.IsExistFileRecorded = true;
            #endregion 
        }
        /// <summary>
        /// 保存页面缩略图
        /// </summary>
        /// <param name="page">需要保存的页面</param>
        /// <param name="isCreateTempEdux">是否临时课件保存</param>
        public void SaveThumbnailImage(CoursePage page, bool isCreateTempEdux = false)
        {
            // Brings the canvas layout up to date before it is rendered.
            page.DesingerCanvas.UpdateLayout();
            page.DesingerCanvas.Focus();
            string thumbnailPath = RootPathConfig.GetThumbnailPath() + "\\page_" + page.ThumbnailsNumber + ".png";
            string uploadPath = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_320240.png";
            string uploadPathForX = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_160120.png";
            string uploadPathForZ = RootPathConfig.GetThumbnailPathForUpload() + "\\page_" + page.ThumbnailsNumber + "_12090.png";
            string reserveThumbnailPath = RootPathConfig.GetReserveThumbnailPath() + "\\ReservePage_" + page.ThumbnailsNumber + ".png";
            try
            {
                List<DesignerItem> hideItemList = new List<DesignerItem>();
                List<DesignerItem> recorderList = new List<DesignerItem>();
                foreach (DesignerItem item in page.DesingerCanvas.Children)
                {
                    // Items of type 地图 and Download are taken off the canvas for all renders.
                    // Audio, Video and 侧栏 items whose PlateControl view model has RecVisibility
                    // Visible are collected as recorders: they stay for the reserve image and are
                    // removed before the main thumbnail and the upload images are rendered.
                    if (item.ChildTypeExtend == Core.Model.DesignerItemType.地图 || item.ChildTypeExtend == Core.Model.DesignerItemType.Download)
                    {// 地图暂时删除隐藏
                        hideItemList.Add(item);
                    }
                    if (item.ChildTypeExtend == Core.Model.DesignerItemType.Audio || item.ChildTypeExtend == Core.Model.DesignerItemType.Video || item.ChildTypeExtend == Core.Model.DesignerItemType.侧栏)
                    {
                        PlateControl plateControl = item.Content as PlateControl;
                        if (plateControl != null)
                        {
                            PlateControlViewModel recorderControl = plateControl.DataContext as PlateControlViewModel;
                            if (recorderControl != null && recorderControl.RecVisibility == Visibility.Visible)
                            {
                                recorderList.Add(item);
                            }
                        }
                    }
                }
                try
                {
                    foreach (DesignerItem item in hideItemList)
                    {
                        page.DesingerCanvas.Children.Remove(item);
                    }
                    //保存回退页面图
                    if (recorderList.Count > 0 && !isCreateTempEdux)
                    {
                        // The 88x66 reserve image is drawn only when at least one visible recorder
                        // is present and this is not a temp courseware save.
                        SaveAndLoadBase.SaveToImage(page.DesingerCanvas, ReserveThumbnailImageWidth, ReserveThumbnailImageHeight, reserveThumbnailPath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    else
                    {
                        // With no visible recorder, or for a temp save, any reserve image left
                        // under this number is deleted, so no earlier one remains beside the new
                        // thumbnail.
                        if (File.Exists(reserveThumbnailPath))
                        {
                            File.Delete(reserveThumbnailPath);
                        }
                    }
                    foreach (DesignerItem item in recorderList)
                    {
                        page.DesingerCanvas.Children.Remove(item);
                    }
                    foreach (DesignerItem item in page.DesingerCanvas.Children)
                    {

                        // Controls implementing IShowHideControl are hidden for the main renders.
                        // The outer finally shows every such control on the canvas again, whether
                        // or not rendering succeeded.
                        IShowHideControl control = item.Content as IShowHideControl;
                        if (control != null)
                        {
                            control.Hide();
                        }
                    }
                    // Main thumbnail at 640x480. For a normal save, three upload sizes follow,
                    // with the size in the file name: _320240, _160120 and _12090. A temp
                    // courseware save writes the main image only.
                    SaveAndLoadBase.SaveToImage(page.DesingerCanvas, ThumbnailImageWidth, ThumbnailImageHeight, thumbnailPath, System.Drawing.Imaging.ImageFormat.Png);
                    if (!isCreateTempEdux)
                    {
                        SaveAndLoadBase.SaveToImage(page.DesingerCanvas, 320, 240, uploadPath, System.Drawing.Imaging.ImageFormat.Png);
                        SaveAndLoadBase.SaveToImage(page.DesingerCanvas, 160, 120, uploadPathForX, System.Drawing.Imaging.ImageFormat.Png);
                        SaveAndLoadBase.SaveToImage(page.DesingerCanvas, 120, 90, uploadPathForZ, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                finally
                {
                    // Items are re-added at the end of Children, so the z-order of removed items can
                    // change. They are put back even if rendering throws, so the page is never
                    // serialized without them. The recorder items are taken off only after the reserve
                    // image is saved, so they are re-added only if they are no longer on the canvas.
                    foreach (DesignerItem item in hideItemList)
                    {
                        page.DesingerCanvas.Children.Add(item);
                    }
                    foreach (DesignerItem item in recorderList)
                    {
                        if (!page.DesingerCanvas.Children.Contains(item))
                        {
                            page.DesingerCanvas.Children.Add(item);
                        }
                    }
                }
                hideItemList.Clear();
                // Setting Visual to null first makes the next assignment an actual value change;
                // assigning the same canvas while the brush already holds it would not change the
                // property.
                page.ThumbnailBrush.Visual = null;
                page.ThumbnailBrush.Visual = page.DesingerCanvas;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a caller such as CopyAllThumbnail goes on
                // with the next page; this page's images may then be missing.
                Log.Error("保存缩略图失败", ex);
            }
            finally
            {
                // Runs after success or failure, so controls hidden for rendering are shown again.
                // It visits every child, so Show is also called on controls that were not hidden.
                foreach (DesignerItem item in page.DesingerCanvas.Children)
                {
                    IShowHideControl control = item.Content as IShowHideControl;
                    if (control != null)
                    {
                        control.Show();
                    }

                }
            }
        }
        
        /// <summary>
        /// 保存临时页面缩略图
        /// </summary>
        /// <param name="page">需要保存的页面</param>
        public void SaveTempThumbnailImage(CoursePage page)
        {
            // Renders the page's 640x480 thumbnail and 88x66 reserve image into the temp folders
            // under the page's temp name, without upload sizes. CopyAllThumbnail later copies
            // these into place for pages that need no fresh render.
            page.DesingerCanvas.UpdateLayout();
            page.DesingerCanvas.Focus();
            string thumbnailPath = "";
            string reserveThumbnailPath = "";
            //如果临时图片名为空则重新生成
            if (string.IsNullOrEmpty(page.PageTempThumbnailImageName))
            {
                DateTime now = DateTime.Now;
                // The temp name is created once per page from the current day, hour, minute,
                // second and millisecond, joined without padding: day 5 at 14:03:07.045 gives 5,
                // 14, 3, 7, 45, that is 5143745. The name then keys both the temp image names and
                // the page's entry in tempPageList.
                page.PageTempThumbnailImageName = now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString() + now.Millisecond.ToString();
            }
            
            // Both temp folders are created the first time they are needed.
            if (!Directory.Exists(RootPathConfig.GetTempThumbnailPath()))
                Directory.CreateDirectory(RootPathConfig.GetTempThumbnailPath());
            if (!Directory.Exists(RootPathConfig.GetTempReserveThumbnailPath()))
                Directory.CreateDirectory(RootPathConfig.GetTempReserveThumbnailPath());
            thumbnailPath = RootPathConfig.GetTempThumbnailPath() + "\\page_" + page.PageTempThumbnailImageName + ".png";
            reserveThumbnailPath = RootPathConfig.GetTempReserveThumbnailPath() + "\\ReservePage_" + page.PageTempThumbnailImageName + ".png";
            try
            {
                List<DesignerItem> hideItemList = new List<DesignerItem>();
                List<DesignerItem> recorderList = new List<DesignerItem>();
                foreach (DesignerItem item in page.DesingerCanvas.Children)
                {
                    if (item.ChildTypeExtend == Core.Model.DesignerItemType.地图 || item.ChildTypeExtend == Core.Model.DesignerItemType.Download)
                    {// 地图暂时删除隐藏
                        hideItemList.Add(item);
                    }
                    if (item.ChildTypeExtend == Core.Model.DesignerItemType.Audio || item.ChildTypeExtend == Core.Model.DesignerItemType.Video || item.ChildTypeExtend == Core.Model.DesignerItemType.侧栏)
                    {
                        PlateControl plateControl = item.Content as PlateControl;
                        if (plateControl != null)
                        {
                            PlateControlViewModel recorderControl = plateControl.DataContext as PlateControlViewModel;
                            if (recorderControl != null && recorderControl.RecVisibility == Visibility.Visible)
                            {
                                recorderList.Add(item);
                            }
                        }
                    }
                }
                try
                {
                    foreach (DesignerItem item in hideItemList)
                    {
                        page.DesingerCanvas.Children.Remove(item);
                    }
                    // Unlike SaveThumbnailImage, the reserve image is always drawn here, with
                    // recorders still on the canvas, after any old one is deleted; recorders are
                    // taken off only after that, for the main thumbnail. SaveToTempImage gets the
                    // page rather than the canvas, and its last argument is false for the reserve
                    // image and true for the thumbnail.
                    if (File.Exists(reserveThumbnailPath))
                    {
                        File.Delete(reserveThumbnailPath);
                    }
                    //保存回退页面图
                    SaveAndLoadBase.SaveToTempImage(page, ReserveThumbnailImageWidth, ReserveThumbnailImageHeight, reserveThumbnailPath, System.Drawing.Imaging.ImageFormat.Png, false);
                    foreach (DesignerItem item in recorderList)
                    {
                        page.DesingerCanvas.Children.Remove(item);
                    }
                    //保存缩略图前保存需要改变的
                    SaveAndLoadBase.SaveToTempImage(page, ThumbnailImageWidth, ThumbnailImageHeight, thumbnailPath, System.Drawing.Imaging.ImageFormat.Png, true);
                }
                finally
                {
                    // The removed items are put back even if rendering throws, so the page is never
                    // serialized without them. The recorder items are taken off only after the reserve
                    // image is saved, so they are re-added only if they are no longer on the canvas.
                    foreach (DesignerItem item in hideItemList)
                    {
                        page.DesingerCanvas.Children.Add(item);
                    }
                    foreach (DesignerItem item in recorderList)
                    {
                        if (!page.DesingerCanvas.Children.Contains(item))
                        {
                            page.DesingerCanvas.Children.Add(item);
                        }
                    }
                }
                hideItemList.Clear();
                recorderList.Clear();
                page.ThumbnailBrush.Visual = null;
                page.ThumbnailBrush.Visual = page.DesingerCanvas;
                // Clears the flag that CopyAllThumbnail reads, so at the next save this page can
                // be copied from temp instead of rendered; an exception before this line leaves
                // the flag set.
                page.IsChangedBackground = false;
            }
            catch (Exception ex)
            {
                Log.Error("保存缩略图失败", ex);
            }
        }
        

        /// <summary>
        /// 设置页面临时XML
        /// </summary>
        /// <param name="page"></param>
        /// <param name="course"></param>
        public void SetTempPage(CoursePage page, Courseware course, XElement xePage = null)
        {
            // Stores a string snapshot of the page's serialized XML in course.tempPageList under
            // its temp name, creating that name as SaveTempThumbnailImage does if the page has
            // none. CheckPageChanged compares against this string. A caller that already
            // serialized the page can pass xePage; otherwise SaveEachPage runs with a sixth
            // argument of true, the same as in CheckPageChanged.
            if(string.IsNullOrEmpty(page.PageTempThumbnailImageName))
            {
                DateTime now = DateTime.Now;
                page.PageTempThumbnailImageName = now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString() + now.Millisecond.ToString();
            }
            if(xePage == null)
            {
                xePage = new XElement("Page");
                xePage = SerializablePage.SaveEachPage(page, xePage, course.PageSerializeXml, false, false, true);
            }
            // The indexer adds the key or replaces an earlier snapshot for the same page.
            course.tempPageList[page.PageTempThumbnailImageName] = xePage.ToString();
        }
        /// <summary>
        /// 检查页面是否被编辑过
        /// </summary>
        /// <param name="page"></param>
        /// <param name="course"></param>
        /// <returns></returns>
        public bool CheckPageChanged(CoursePage page,Courseware course, XElement xePage = null)
        {
            // Returns true unless a stored snapshot exists and matches the current serialization
            // exactly as a string. Example: a page never passed to SetTempPage has no entry, so
            // the empty old value makes it report changed; after SetTempPage with no edit in
            // between, both strings come from the same SaveEachPage call and match, giving false.
            if (string.IsNullOrEmpty(page.PageTempThumbnailImageName))
            {
                DateTime now = DateTime.Now;
                page.PageTempThumbnailImageName = now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString() + now.Millisecond.ToString();
            }
            if (xePage == null)
            {
                xePage = new XElement("Page");
                xePage = SerializablePage.SaveEachPage(page, xePage, course.PageSerializeXml, false, false, true);
            }
            string pageContentModified = xePage.ToString();
            string pageContentOld = "";
            // ContainsKey guards the lookup, so a missing key leaves the old content empty and the
            // method reports a change.
            if (course.tempPageList.ContainsKey(page.PageTempThumbnailImageName))//防止访问不到
                pageContentOld = course.tempPageList[page.PageTempThumbnailImageName];
            if(string.IsNullOrEmpty(pageContentOld))
            {
                return true;
            }
            if(pageContentModified.Equals(pageContentOld))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 清空文件夹
        /// </summary>
        /// <param name="path"></param>
        void ClearPath(string path)
        {
            // Deletes the files directly inside the folder, not its subfolders. Read-only files
            // have all their attributes reset to Normal first, because File.Delete refuses
            // read-only files. Any error is logged and ends the loop, so the remaining files stay.
            try
            {
                if (Directory.Exists(path))
                {
                    foreach (var filePath in Directory.GetFiles(path))
                    {
                        if (File.Exists(filePath))
                        {
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                            // The flags enum prints as a comma-separated list such as ReadOnly,
                            // Archive, so searching the text for ReadOnly detects that flag.
                            if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                                fileInfo.Attributes = System.IO.FileAttributes.Normal;
                            File.Delete(filePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("清空文件夹失败", ex);
            }
        }

        #region 页面列表的保存方法
        /// <summary>
        /// 保存页面
        /// </summary>
        public List<XDocument> SavePagesPresenter()
        {
            // Stops all media in the course first, then serializes each page, in PageList order,
            // into its own XDocument in memory; nothing is written to disk. SaveEachPage gets true
            // as its fourth argument here, where SavePages passes false.
            FileControlFactory.StopAllMedias(this.Course);
            List<XDocument> xmlList = new List<XDocument>();
            foreach (CoursePage page in this.Course.PageList)
            {
                XDocument xdoc = new XDocument(new XDeclaration("1.0", "UTF-8", null));
                XElement xePage = new XElement("Page");
                xePage = SerializablePage.SaveEachPage(page, xePage, this.Course.PageSerializeXml, true, false);
                xdoc.AddFirst(xePage);
                xmlList.Add(xdoc);
            }
            return xmlList;
        }
        #endregion

        #region 页面策划属性

        /// <summary>
        /// 保存页面策划属性
        /// </summary>
        /// <param name="element"></param>
        public void SavePlateInfo(XElement element)
        {
            // The factory first writes the current page's layout values into its canvas's
            // PlateControlInfo, whose public properties are then read by reflection. Title,
            // SubTitle and Content hold XElement values, so their inner text is stored;
            // FirstImage, SecondImage, ThirdImage and FirstMovie are stored as XAttribute converts
            // them. Properties whose value is null add nothing.
            PageLayoutFactory plateFactory = new PageLayoutFactory(this.Course, this.Course.CurrentPage.DesingerCanvas);
            plateFactory.SavePlateControlInfo();
            PropertyInfo[] infos = this.Course.CurrentPage.DesingerCanvas.PlateControlInfo.GetType().GetProperties();
            Object value = null;
            XAttribute attribute = null;
            foreach (PropertyInfo info in infos)
            {
                value = info.GetValue(this.Course.CurrentPage.DesingerCanvas.PlateControlInfo, null);
                if (value != null)
                {
                    switch (info.Name)
                    {
                        case "Title":
                        case "SubTitle":
                        case "Content":
                            attribute = new XAttribute(info.Name, (value as XElement).Value);
                            break;
                        case "FirstImage":
                        case "SecondImage":
                        case "ThirdImage":
                        case "FirstMovie":
                            attribute = new XAttribute(info.Name, value);
                            break;
                        default:
                            break;
                    }
                    element.Add(attribute);
                }
            }
        }
        #endregion

        #region 检查当前编辑页是否发生修改。
        /// <summary>
        /// 检查当前编辑页是否发生修改。
        /// </summary>
        public void CheckChangeStatus(CoursePage coursePage, XElement xePage = null)
        {
            // Sets IsChanged on the page's canvas. Page-level checks run first as an else-if
            // chain, so only the first difference found matters: comment, name, number of
            // children, page attributes other than BackgroundImage, then the background. If none
            // of them differs, each DesignerItem's recorded XML is compared with its current XML.
            bool isChanged = false;
            // This namespace declaration text is removed from both item strings before comparing,
            // so an element that carries it on only one side is not taken as a change.
            string rmvStr = " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"";
            if (coursePage == null) { return; }
            if (coursePage.DesingerCanvas.LastRecordComment != coursePage.PageComment)
            {
                coursePage.DesingerCanvas.IsChanged = true;
                isChanged = true;
            }
            else if (coursePage.DesingerCanvas.LastRecordName != coursePage.PageName)
            {
                coursePage.DesingerCanvas.IsChanged = true;
                isChanged = true;
            }
            else if (coursePage.DesingerCanvas.LastRecordCount != coursePage.DesingerCanvas.Children.Count)
            {
                coursePage.DesingerCanvas.IsChanged = true;
                isChanged = true;
            }
            else if (SetAttributeValue(coursePage.DesingerCanvas.LastPageProperty, "BackgroundImage", "").ToString() != SetAttributeValue(SerializablePage.GetPagElement(coursePage), "BackgroundImage", "").ToString())
            {
                coursePage.DesingerCanvas.IsChanged = true;
                isChanged = true;
            }
            else if (coursePage.DesingerCanvas.Background is ImageBrush)
            {
                if (coursePage.DesingerCanvas.LastRecordBackground != coursePage.BackgroundImagePath)
                {
                    coursePage.DesingerCanvas.IsChanged = true;
                    isChanged = true;
                }
            }
            else if (coursePage.DesingerCanvas.Background != null && coursePage.DesingerCanvas.LastRecordBackground != coursePage.DesingerCanvas.Background.ToString())
            {
                coursePage.DesingerCanvas.IsChanged = true;
                isChanged = true;
            }
            if (!isChanged)
            {
                // IsChanged is reset to false for each item examined and set back to true, with a
                // break, at the first item that differs; a full loop with no difference leaves it
                // false. A page with no DesignerItem children leaves IsChanged as it was.
                var itemCList = coursePage.DesingerCanvas.Children.OfType<DesignerItem>();
                foreach (var pageitem in itemCList)
                {
                    coursePage.DesingerCanvas.IsChanged = false;
                    var lastrecord = pageitem.LastRecordProperty;
                    // Both sides are sorted into a canonical order first, so differences in
                    // element or attribute order do not count. The sort changes LastRecordProperty
                    // itself, not a copy.
                    XElementOrderByName(lastrecord);
                    XElement now;
                    if (xePage != null)
                    {
                        // When the caller passes the page's serialized XML, the item is found in
                        // it by its ID attribute; otherwise the item's XML is built now with
                        // GetControlProperty.
                        now = xePage.Elements("DesignerItem").Where(t =>
                            t.Attribute("ID") != null && t.Attribute("ID").Value == pageitem.ID.ToString()).FirstOrDefault();
                    }
                    else
                    {
                        now = GetControlProperty(pageitem);
                    }

                    XElementOrderByName(now);
                    // Download items never count as changed. For PPT items, every FileName
                    // attribute is cut down to its bare file name on both sides, so
                    // D:\a\slides.pptx and Resources\slides.pptx compare equal.
                    if (pageitem.ChildTypeExtend != Core.Model.DesignerItemType.Download && SetChildElementFileName(lastrecord, "PPT", "FileName").ToString().Replace(rmvStr, "") != SetChildElementFileName(now, "PPT", "FileName").ToString().Replace(rmvStr, ""))
                    {
                        coursePage.DesingerCanvas.IsChanged = true;
                        break;
                    }
                }
            }
        }
        #region  XML 排序
        /// <summary>
        /// Sorts, recursively, the child elements and attributes of each element that has child
        /// elements by local name; OrderBy is stable, so siblings with the same name keep their
        /// order. Example: &lt;a z="1" b="2"&gt;&lt;y/&gt;&lt;x/&gt;&lt;/a&gt; becomes &lt;a b="2"
        /// z="1"&gt;&lt;x/&gt;&lt;y/&gt;&lt;/a&gt;. Elements without child elements are left
        /// untouched, attributes included. RemoveAll also drops the text and other nodes of a
        /// sorted element, and they are not put back.
        /// </summary>
        private void XElementOrderByName(XElement xe)
        {
            int count = 0;
            foreach (var xee in xe.Elements())
            {
                XElementOrderByName(xee);
                count++;
            }
            if (count == 0) return;
            var elementList = xe.Elements().OrderBy(x => x.Name.LocalName).ToList();
            var attributeList = xe.Attributes().OrderBy(x => x.Name.LocalName).ToList();
            xe.RemoveAll();
            foreach (var xee in elementList)
                xe.Add(xee);
            foreach (var xea in attributeList)
                xe.SetAttributeValue(xea.Name, xea.Value);
        }
        #endregion
        /// <summary>
        /// 设置XML某个节点的某个属性的值
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attributeName"></param>
        /// <param name="attributeNewValue"></param>
        /// <returns></returns>
        public XElement SetAttributeValue(XElement element, string attributeName, string attributeNewValue)
        {
            // Works on a deep copy, so the element passed in is never changed; if the attribute is
            // missing, the copy comes back unchanged. CheckChangeStatus uses it to blank
            // BackgroundImage before comparing.
            XElement elementCopy = new XElement(element);
            XAttribute attribute = elementCopy.Attribute(XName.Get(attributeName));
            if (attribute != null)
            {
                attribute.SetValue(attributeNewValue);
            }
            return elementCopy;
        }
        /// <summary>
        /// 设置XML的FileName属性
        /// </summary>
        /// <param name="element"></param>
        /// <param name="itemType"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public XElement SetChildElementFileName(XElement element, string itemType, string attributeName)
        {
            // A copy is made only when ChildTypeExtend equals itemType; any other element is
            // returned as it is. In the copy, each descendant is re-added as a direct child, with
            // its attributeName value cut to the file name. Add clones an element that still has a
            // parent, so nested elements can appear both inside their parent and at the top level;
            // CheckChangeStatus applies the same step to both sides it compares.
            XAttribute childTypeExtend = element.Attribute(XName.Get("ChildTypeExtend"));
            if (childTypeExtend != null && childTypeExtend.Value.Equals(itemType))
            {
                XElement designerItemCopy = new XElement(element);
                List<XElement> elements = designerItemCopy.Descendants().ToList();
                designerItemCopy.RemoveNodes();
                foreach (var e in elements)
                {
                    XAttribute childElementFileName = e.Attribute(XName.Get(attributeName));
                    if (childElementFileName != null)
                    {
                        childElementFileName.SetValue(System.IO.Path.GetFileName(childElementFileName.Value));
                    }
                    designerItemCopy.Add(e);
                }
                return designerItemCopy;
            }
            return element;
        }

        /// <summary>
        /// 获取XML值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public XElement GetControlProperty(DesignerItem item)
        {
            // 初始化节点
            XElement result = new XElement("DesignerItem");
            // Builds an item's current XML for comparison in CheckChangeStatus: arrangement
            // values, a Link attribute if one is set, the control's own IElementControl.Save
            // output, then the common designer item properties. Items of type 地图 give an empty
            // DesignerItem element.
            if (item.ChildTypeExtend == Core.Model.DesignerItemType.地图)
                return result;
            ArrangementModel model = item.ItemArrangementModel;
            SerializablePage.ToXElement(model, result);
            System.Windows.Controls.UserControl itemControl = item.Content as System.Windows.Controls.UserControl;
            if (!string.IsNullOrEmpty(item.Link))
            {
                result.SetAttributeValue("Link", item.Link);
            }
            if (itemControl != null)
            {
                if (itemControl is IElementControl)
                {
                    result.Add((itemControl as IElementControl).Save(result));
                }
            }
            SerializablePage.SaveDesignerItemProperty(item, result);
            return result;
        }
        #endregion
        #region 保存前的判断
        /// <summary>
        /// 判断课件里是否有项目正在下载
        /// </summary>
        /// <returns></returns>
        public bool HasItemDownloading()
        {
            // Checks the canvases of all pages, loaded or not, and returns true at the first item
            // of type Download; a course with no such item returns false.
            foreach (CoursePage page in Course.PageList)
            {
                foreach (DesignerItem item in page.DesingerCanvas.Children.OfType<DesignerItem>())
                {
                    if (item.ChildTypeExtend == Core.Model.DesignerItemType.Download)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        #region 检查冗余文件
        /// <summary>
        /// 检查冗余文件 
        /// </summary>
        public void CleanExcessFiles()
        {
            // When no manifest exists but the root folder does, each PPT control is closed and the
            // whole courseware folder is deleted. Otherwise, once ExistFileList has been recorded,
            // files it does not list are deleted from the resource, test question and reference
            // folders. After either branch, unused PPTPic folders and the auto page folder are
            // removed. Every error is swallowed, and one that escapes the inner catches ends the
            // cleanup.
            try
            {
                if (!File.Exists(RootPathConfig.GetMainXmlPath(Course.CoursewareID.ToString())) && Directory.Exists(RootPathConfig.RootPath))
                {
                    foreach (var control in Course.CoursewareStaticList.PPTList)
                    {
                        control.ControlClose();
                    }
                    Directory.Delete(RootPathConfig.PreparationRootPath + "\\" + Course.CoursewareID.ToString(), true);
                }
                else if (Course.CoursewareStaticList.IsExistFileRecorded)
                {
                    if (Directory.Exists(RootPathConfig.GetResourcePath()))
                    {
                        var files = Directory.GetFiles(RootPathConfig.GetResourcePath());
                        foreach (var path in files)
                        {
                            // Resource files are matched by bare file name, and test questions by
                            // TestQuestions\ followed by the file name.
                            if (!Course.CoursewareStaticList.ExistFileList.Contains(System.IO.Path.GetFileName(path)))
                            {
                                try
                                {
                                    File.Delete(path);
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                    }
                    if (Directory.Exists(RootPathConfig.GetTestQuestionsPath()))
                    {
                        var files = Directory.GetFiles(RootPathConfig.GetTestQuestionsPath());
                        foreach (var path in files)
                        {
                            if (!Course.CoursewareStaticList.ExistFileList.Contains("TestQuestions\\" + System.IO.Path.GetFileName(path)))
                            {
                                try
                                {
                                    File.Delete(path);
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                    }
                    if (Directory.Exists(RootPathConfig.GetReferenceMaterialsPath()))
                    {
                        var directories = Directory.GetDirectories(RootPathConfig.GetReferenceMaterialsPath());
                        foreach (var path in directories)
                        {
                            var files = Directory.GetFiles(path);
                            bool isNeedDelete = false;
                            foreach (var itemPath in files)
                            {
                                var nameSpill = itemPath.Split('\\');
                                var name = nameSpill[nameSpill.Length - 3] + "\\" + nameSpill[nameSpill.Length - 2] + "\\" + nameSpill[nameSpill.Length - 1];
                                if (!Course.CoursewareStaticList.ExistFileList.Contains(name))
                                {
                                    try
                                    {
                                        File.Delete(itemPath);
                                        isNeedDelete = true;
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                            }
                            // A subfolder is removed once any of its files was deleted.
                            // Directory.Delete without recursion throws if files remain, and that
                            // exception reaches the outer catch, which ends the cleanup.
                            if (isNeedDelete)
                            {
                                Directory.Delete(path);
                            }
                        }
                    }
                }
                if (Directory.Exists(RootPathConfig.RootPath + "\\PPTPic"))
                {
                    foreach (var fileName in Course.CoursewareStaticList.ExistFileList)
                    {
                        string extension = System.IO.Path.GetExtension(fileName).ToLower();
                        if (extension == ".ppt" || extension == ".pptx")
                        {
                            // PPTPic folders are named by the PPT file name with every dot
                            // removed: slides.pptx becomes slidespptx, and my.v2.ppt becomes
                            // myv2ppt. Folders that match no listed PPT are deleted with their
                            // contents.
                            var pptNameWithoutExtension = System.IO.Path.GetFileName(fileName).Replace(".", "");
                            if (!Course.CoursewareStaticList.ExistPPTList.Contains(pptNameWithoutExtension))
                            {
                                Course.CoursewareStaticList.ExistPPTList.Add(pptNameWithoutExtension);
                            }
                        }
                    }
                    var directories = Directory.GetDirectories(RootPathConfig.RootPath + "\\PPTPic");
                    foreach (var path in directories)
                    {
                        if (!Course.CoursewareStaticList.ExistPPTList.Contains(System.IO.Path.GetFileName(path)))
                        {
                            try
                            {
                                Directory.Delete(path, true);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                }
                // The auto page folder is removed at the end of each run that gets this far.
                CommonUtils.Utils.RemovePath(RootPathConfig.GetAutoPagePath());
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region 计算文件夹的大小
        /// <summary>
        /// 计算文件夹的大小
        /// </summary> 
        /// <param name="path">文件夹目录</param>
        /// <returns>返回文件夹的大小</returns>
        public long GetDictSize(string path)
        {
            // Sums the sizes of all files under path, subfolders included, and returns 0 for a
            // missing folder. Files in the resource folder count only if ExistFileList lists them
            // by their path relative to it: for a.png in the resource folder the key is a.png,
            // found by dropping the folder path and one separator. The check is a substring test
            // on the full path.
            if (!Directory.Exists(path))
            {
                return 0;
            }
            string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
            long fileSize = 0;
            foreach (string file in files)
            {
                if (!file.Contains(RootPathConfig.GetResourcePath()) || Course.CoursewareStaticList.ExistFileList.Contains(file.Remove(0, RootPathConfig.GetResourcePath().Length + 1)))
                {
                    FileAttributes attributes = File.GetAttributes(file);
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
                    fileSize += fileInfo.Length;
                }
            }
            return fileSize;
        }
        #endregion
        #region PageListToFilesListInXML
        public XElement PageListToFilesListInXML(List<CoursePage> pageList)
        {
            // Builds a resources element that holds the resource folder path and one file list per
            // page from CommonClass.GetFileList. Main.png and Child.png are deleted from the
            // resource folder first. A page's background image is listed and copied into the
            // resource folder only when the background is an image brush and IsChangedBackground
            // is set.
            XElement resources = new XElement("resources");
            XElement resourcepath = new XElement("resourcepath", RootPathConfig.GetResourcePath());
            resources.Add(resourcepath);
            if (System.IO.File.Exists(RootPathConfig.GetResourcePath() + "\\Main.png"))
            {
                System.IO.File.Delete(RootPathConfig.GetResourcePath() + "\\Main.png");
            }
            if (System.IO.File.Exists(RootPathConfig.GetResourcePath() + "\\Child.png"))
            {
                System.IO.File.Delete(RootPathConfig.GetResourcePath() + "\\Child.png");
            }
            foreach (var page in pageList)
            {
                XElement pageResource = TeacherAssistant.CoursewareEditor.Core.Common.CommonClass.GetFileList(page.DesingerCanvas.Children.OfType<DesignerItem>().ToList());
                if (page.DesingerCanvas.Background is ImageBrush && page.IsChangedBackground)
                {
                    var fileName = System.IO.Path.GetFileName(page.BackgroundImagePath);
                    pageResource.Add(new XElement("backgroundImage", new XAttribute("herf", "Resources\\" + fileName)));
                    if (System.IO.File.Exists(page.BackgroundImagePath))
                    {
                        System.IO.File.Copy(page.BackgroundImagePath, RootPathConfig.GetResourcePath() + "\\" + fileName, true);
                    }
                }
                resources.Add(pageResource);
            }
            return resources;
        }
        #endregion

        /// <summary>
        /// Finds the resource element whose identifier is page_{ThumbnailsNumber} and sets its MD5
        /// to the hash of the file's bytes. Nothing happens if resourcenode is null, no such
        /// element exists, or the file is missing; SetAttributeValue replaces an existing MD5.
        /// </summary>
        private void SavePageMD5(XElement resourcenode, string xmlpath, CoursePage page)
        {
            if (resourcenode != null)
            {
                var element = resourcenode.Elements().Where(t =>
                         t.Attribute("identifier") != null && t.Attribute("identifier").Value == "page_" + page.ThumbnailsNumber.ToString()).FirstOrDefault();
                if (element != null)//元素不被删除的时候
                {
                    if (System.IO.File.Exists(xmlpath))//如果文件存在
                    {
                        element.SetAttributeValue("MD5", MD5Security.GetMd5(System.IO.File.ReadAllBytes(xmlpath)));
                    }
                }
            }
        }
    }
}
