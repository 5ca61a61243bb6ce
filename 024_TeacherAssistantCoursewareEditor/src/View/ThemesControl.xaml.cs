/*
 * Lets the user pick a theme for the courseware from a list, downloading and unpacking online
 * themes on demand before applying them. InitThemeSource builds a ThemesViewModel, binds
 * ThemesList to its Source and preselects the current theme while IsInit is set, so no undo action
 * is recorded for that selection. A selection change either starts a download through
 * DownloadManager or, for a downloaded theme, sets Course.ThemeId, applies the plate to the pages
 * and pushes a ChangeTheme undo action whose callback is UndoRedoChangeTheme. When a download
 * ends, UnZipThemes extracts the zip, a config.xml is written if needed, and the theme is applied
 * if it is still the selected item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using UndoRedoModelList = TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Quanevel.Common.NetTaskCore;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Media.Imaging;

using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// ThemesControl.xaml 的交互逻辑
    /// </summary>
    public partial class ThemesControl : System.Windows.Controls.UserControl
    {
        #region 变量
        /// <summary>
        /// Set by the Loaded handler; until then ThemesList_SelectionChanged returns at once and
        /// ignores selection changes.
        /// </summary>
        private bool IsLoaded = false;
        public Courseware Course;                               // 课件模型
        /// <summary>
        /// View model created by either InitThemeSource overload and also set as DataContext; it
        /// stays null until one of them runs.
        /// </summary>
        ThemesViewModel data = null;
        /// <summary>
        /// True while code sets the selection itself (initial selection, undo and redo), so the
        /// theme is applied without pushing another undo action.
        /// </summary>
        private bool IsInit = false;
        /// <summary>
        /// Theme id in force before the latest change; it is passed to SetPagePlate and stored as
        /// OldTheme in the undo action.
        /// </summary>
        private string OldId = "";
        /// <summary>
        /// Index of the last accepted selection, restored when the user picks an item that is not a
        /// normal theme.
        /// </summary>
        private int oldSelectedIndex = 0;
        public List<string> ThemeSourceList = null;//主题id集合
        public List<ThemesInfo> ThemeInfoList = null;//主题信息集合
        #endregion
        public ThemesControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ThemesControl_Loaded);
        }
        void ThemesControl_Loaded(object sender, RoutedEventArgs e)
        {
            IsLoaded = true;
        }
         #region 底板列表事件
        /// <summary>
        /// 选择底板选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemesList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }
            if (ThemesList.SelectedIndex != -1 && Course != null)
            {
                ThemesModel tm = ThemesList.SelectedItem as ThemesModel;
                // Items that are not normal themes can't be chosen: the selection snaps back to
                // the previous index, which raises this handler again for that item.
                if (!tm.IsNormalItem)
                {
                    ThemesList.SelectedIndex = oldSelectedIndex;
                    return;
                }
                oldSelectedIndex = ThemesList.SelectedIndex;
                // An online theme that is neither downloading nor downloaded only starts its
                // download here; DownloadEndedDo applies it later if it is still selected. An item
                // that is still downloading skips both branches.
                if (tm.IsOnlineThemeLoaded && !tm.IsDownloading && !tm.IsDownloaded)
                {
                    tm.IsDownloading = true;
                    DownloadThemes(tm);
                    return;
                }
                else if (tm.IsDownloaded)
                {
                    ThemesList.ScrollIntoView(ThemesList.SelectedItem);
                    //记录以前的级联底板id
                    OldId = Course.ThemeId;
                    Course.ThemeId = (ThemesList.SelectedItem as ThemesModel).ThemeId;
                    // If the current page is only previewing a theme, that preview is reverted
                    // before the new theme is applied to the pages.
                    if (data!=null && data.CurrentPageIsPreview && !string.IsNullOrEmpty(data.PreviewId))
                    {
                        data.RevertTheme_Executed(data.PreviewId);
                    }
                    //设置级联底板

                    AddPlateToPage.SetPagePlate(Course, OldId, Course.ThemeId);
                    if (!IsInit)
                    {
                        //添加撤销功能
                        UndoRedoModelList.ChangeTheme chgTheme = new UndoRedoModelList.ChangeTheme()
                        {
                            OldTheme = this.OldId,
                            NewTheme = Course.ThemeId,
                            ChangeThemeMethod = UndoRedoChangeTheme
                        };
                        // The undo action carries both theme ids together with UndoRedoChangeTheme
                        // as the callback that re-applies a theme.
                        Course.UndoRedo.PushPageManagerUndoActionList(chgTheme);
                    }
                }
            }
            //主题选择后恢复还原主题按钮状态
            data.IsNeedRevertTheme = false;
            // Thumbnails are rebuilt after any selection change that gets past the early returns,
            // including one that only started a download.
            AddPlateToPage.BuildAllThumbnailByOpenWindow(Course);
        }

        /// <summary>
        /// Queues the theme zip for download into the common theme folder when the theme has no
        /// subject id, otherwise into the subject theme folder. For example, ThemeId "abc" with no
        /// subject goes to ThemesCommonPath\abc.zip. The theme id is also passed to the Downloader,
        /// and downloader_StateChanged matches loader.Guid against ThemeId to find the item again.
        /// </summary>
        private void DownloadThemes(ThemesModel themesModel) 
        {
            ResourceLocation rl = new ResourceLocation();
            rl.URL = themesModel.ThemeDownloadUri;
            string ThemesPath = string.IsNullOrEmpty(themesModel.SubjectId)? data.ThemesCommonPath:data.ThemesBasePath;
            Downloader download = new Downloader(rl, null, System.IO.Path.Combine(ThemesPath, themesModel.ThemeId + ".zip"),
                1, "-1", themesModel.ThemeId, 0L);
            download.StateChanged += new EventHandler(downloader_StateChanged);
            themesModel.IsDownloadError = false;
            DownloadManager.Instance.Add(download, true, "-1", "");
        }

        /// <summary>
        /// The work is marshalled onto ThemesList's Dispatcher because the items it updates are
        /// bound to the list.
        /// </summary>
        private void downloader_StateChanged(object sender, EventArgs e)
        {
            if (sender is Downloader)
            {
                Downloader loader = sender as Downloader;
                ThemesList.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    ThemesModel tm = (this.DataContext as ThemesViewModel).Source.FirstOrDefault(x => x.ThemeId == loader.Guid);
                    // Only Error and Ended are handled. On error the item goes back to a
                    // not-downloaded state and the download is removed, so selecting it again
                    // meets the download condition in ThemesList_SelectionChanged once more.
                    switch (loader.State)
                    {
                        case DownloaderState.Error:
                            tm.IsDownloadError = true;
                            tm.IsDownloading = false;
                            tm.IsDownloaded = false;
                            DownloadManager.Instance.RemoveDownload(loader);
                            break;
                        case DownloaderState.Ended:
                            DownloadEndedDo(loader, tm);
                            break;
                    }
                }));
            }
        }

        /// <summary>
        /// Extracts the downloaded zip into a folder named after the theme id, under the common or
        /// the subject themes path. It records the index found in the zip and writes a config.xml
        /// when the index is numeric and no such file exists. The changes bound to the UI and the
        /// final apply run inside a BeginInvoke.
        /// </summary>
        private void DownloadEndedDo(Downloader loader, ThemesModel tm)
        {
            string ThemesPath = string.IsNullOrEmpty(tm.SubjectId) ? Path.Combine(data.ThemesCommonPath, tm.ThemeId) : Path.Combine(data.ThemesBasePath, tm.ThemeId);
            string index = UnZipThemes(loader.LocalFile, ThemesPath);
            tm.ThemeIndex = index;
            string configPath = Path.Combine(ThemesPath, "config.xml");
            int it = 0;
            // An index of "-1" still parses, so the default positions are written; only a
            // non-numeric index skips creating config.xml. Example: index "2" with at least three
            // entries in ThemeTextPositions uses entry 2.
            if (int.TryParse(index, out it))
            {
                if (!File.Exists(configPath))//如果配置文件不存在，就创建一个
                {
                    string[] pots = new string[] { "50", "134", "50", "298" };
                    if (it < data.ThemeTextPositions.Count() && it >= 0)
                    {
                        // The entry must split on commas into at least four parts, since pots[0]
                        // to pots[3] fill the template after the show name.
                        pots = data.ThemeTextPositions[it].Split(',');
                    }
                    File.WriteAllText(configPath, string.Format(data.ThemeConfigXmlTemplate,
                           tm.ShowName, pots[0], pots[1], pots[2], pots[3]), Encoding.UTF8);
                }
            }
            
            // BigShow.png is the name UnZipThemes gives to the BS_All_Common_ image.
            tm.ShowImage = Path.Combine(ThemesPath, "BigShow.png"); //大图路径

            BitmapImage image = data.CreateThemesLocalThumbnail(tm);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                tm.IsDownloaded = true;
                tm.ShowBitmapImage = image;
                tm.ShowTip = System.Windows.Visibility.Collapsed; //不显示下载icon
                tm.IsDownloading = false;
                // The download is removed from the manager and its zip is deleted once the files
                // have been extracted.
                DownloadManager.Instance.RemoveDownload(loader);
                if (File.Exists(loader.LocalFile))
                {
                    File.Delete(loader.LocalFile);
                }
                // The theme is applied only if the finished download is still the selected item;
                // if the user moved on, the theme just stays available in the list.
                if (ThemesList != null && ThemesList.SelectedItem != null && ThemesList.SelectedItem is ThemesModel &&
                    (ThemesList.SelectedItem as ThemesModel).ThemeId == loader.Guid)
                {
                    ThemesList.ScrollIntoView(ThemesList.SelectedItem);
                    //记录以前的级联底板id
                    OldId = Course.ThemeId;
                    Course.ThemeId = (ThemesList.SelectedItem as ThemesModel).ThemeId;
                    if (data != null && data.CurrentPageIsPreview && !string.IsNullOrEmpty(data.PreviewId))
                    {
                        data.RevertTheme_Executed(data.PreviewId);
                    }

                    //设置级联底板
                    AddPlateToPage.SetPagePlate(Course, OldId, Course.ThemeId);
                    // These are the same apply-and-record steps as in ThemesList_SelectionChanged,
                    // which returned early to start this download.
                    if (!IsInit)
                    {
                        //添加撤销功能
                        UndoRedoModelList.ChangeTheme chgTheme = new UndoRedoModelList.ChangeTheme()
                        {
                            OldTheme = this.OldId,
                            NewTheme = Course.ThemeId,
                            ChangeThemeMethod = UndoRedoChangeTheme
                        };
                        Course.UndoRedo.PushPageManagerUndoActionList(chgTheme);
                    }
                        // Unlike the selection handler, this rebuilds thumbnails only when the
                        // downloaded theme is actually applied.
                        AddPlateToPage.BuildAllThumbnailByOpenWindow(Course);
                }
            }));
        }
        #endregion
        #region 解压底板zip包
        /// <summary>
        /// 解压底板zip包
        /// </summary>
        /// <param name="FileToUpZip"></param>
        /// <param name="UnZipedFolder"></param>
        public static string UnZipThemes(string FileToUpZip, string UnZipedFolder)
        {
            // Returns the theme index taken from the BS_All_Common_ entry name, or "-1" when the
            // zip file doesn't exist or has no such entry. Example: entry "x/BS_All_Common_3.PNG"
            // gives "BS_All_Common_3.PNG", then "3.png" after the prefix goes and it is
            // lowercased, then "3".
            if (!File.Exists(FileToUpZip)) return "-1";
            string PasswordToUnzip = "THEME_ZIP_PASSWORD_PLACEHOLDER";
            if (!Directory.Exists(UnZipedFolder)) Directory.CreateDirectory(UnZipedFolder);
            ZipEntry ZipEnt = null;
            string zip_index = "-1";//返回这个底板的index值
            try
            {
                using (FileStream fileStreamIn = new FileStream(FileToUpZip, FileMode.Open))
                {
                    using (ZipInputStream zipInStream = new ZipInputStream(fileStreamIn))
                    {
                        zipInStream.Password = PasswordToUnzip;
                        string name = string.Empty;
                        // Entries are read from the stream in order, so each file's bytes must be
                        // copied before GetNextEntry moves to the next one.
                        while ((ZipEnt = zipInStream.GetNextEntry()) != null)
                        {
                            #region MyRegion
                            if (ZipEnt.Name != string.Empty)
                            {
                                string fileOrFulderName = UnZipedFolder;//解压后源文件夹下应包含的文件夹或文件的名字
                                name = ZipEnt.Name;
                                //获取背景名字
                                if (name.Contains("BS_All_Common_"))
                                {
                                    zip_index = Path.GetFileName(name).Replace("BS_All_Common_", "");
                                    zip_index = zip_index.ToLower().Replace(".png", "");
                                }
                                // The first path segment of the entry name is dropped: everything
                                // from the first '/' or '\\', whichever comes first, is appended
                                // to UnZipedFolder. Example: "theme/img/a.png" becomes
                                // UnZipedFolder + "/img/a.png"; names with no separator are
                                // combined directly.
                                if (name.IndexOf('\\') != -1)
                                {
                                    if (name.IndexOf('/') != -1 &&
                                        name.IndexOf('/') < name.IndexOf('\\'))
                                    {
                                        fileOrFulderName = UnZipedFolder +
                                                           name.Substring(name.IndexOf('/'),
                                                                          name.Length - name.IndexOf('/'));
                                    }
                                    else
                                    {
                                        fileOrFulderName = UnZipedFolder +
                                                           name.Substring(name.IndexOf('\\'),
                                                                          name.Length - name.IndexOf('\\'));
                                    }
                                }
                                else if (name.IndexOf('/') != -1)
                                {
                                    fileOrFulderName = UnZipedFolder +
                                        name.Substring(name.IndexOf('/'),
                                                       name.Length - name.IndexOf('/'));
                                }
                                else
                                {
                                    fileOrFulderName = Path.Combine(UnZipedFolder, name);
                                }
                                // Directory entries end with a separator; they only create the
                                // folder and never write data.
                                if ((name.EndsWith("/")) || (name.EndsWith("\\")))
                                {
                                    // Entries whose resolved path falls outside UnZipedFolder are
                                    // skipped.
                                    if (!IsPathUnderFolder(fileOrFulderName, UnZipedFolder))
                                    {
                                        continue;
                                    }
                                    if (!File.Exists(fileOrFulderName))
                                    {
                                        Directory.CreateDirectory(fileOrFulderName);
                                    }
                                    continue;
                                }
                                else
                                {
                                    // Image files are renamed by prefix to fixed names
                                    // (BigShow.png, Child.png, Main.png, SmallShow.png); for
                                    // example, DownloadEndedDo points ShowImage at BigShow.png.
                                    string oldFileName = Path.GetFileName(fileOrFulderName);
                                    string newFileName = oldFileName;
                                    if (oldFileName.Contains("BS_All_Common_"))
                                    {
                                        newFileName = "BigShow.png";
                                    }
                                    else if (oldFileName.Contains("Child_All_Common_"))
                                    {
                                        newFileName = "Child.png";
                                    }
                                    else if (oldFileName.Contains("Main_All_Common_"))
                                    {
                                        newFileName = "Main.png";
                                    }
                                    else if (oldFileName.Contains("SS_All_Common_"))
                                    {
                                        newFileName = "SmallShow.png";
                                    }
                                    fileOrFulderName = fileOrFulderName.Replace(oldFileName, newFileName);
                                    if (!IsPathUnderFolder(fileOrFulderName, UnZipedFolder))
                                    {
                                        continue;
                                    }
                                    // Parent folders are created here as well, because a file
                                    // entry can arrive without a matching directory entry before
                                    // it.
                                    Directory.CreateDirectory(Path.GetDirectoryName(fileOrFulderName));
                                    using (FileStream streamWriter = new FileStream(fileOrFulderName, FileMode.Create))
                                    {
                                        // Copies the entry in 2048-byte chunks until Read returns
                                        // 0 at the end of the entry.
                                        int size = 2048;
                                        byte[] data = new byte[2048];
                                        while (true)
                                        {
                                            size = zipInStream.Read(data, 0, data.Length);
                                            if (size > 0)
                                            {
                                                streamWriter.Write(data, 0, size);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        return zip_index;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the error is logged, and the method still returns whatever index
                // it had found so far.
                Logger.Log.Error("解压课件主题包时出错" + ex.Message);
            }
            finally
            {
                ZipEnt = null;
                GC.Collect(); //垃圾回收清理掉已经释放的内存空间
                GC.Collect(1);
                GC.Collect(2);
                GC.WaitForPendingFinalizers();
            }
            return zip_index;
        }

        /// <summary>
        /// Resolves both paths to full form and trims trailing separators. It accepts the path only
        /// if it equals the folder or starts with the folder plus a separator, ignoring case.
        /// Example: with folder C:\T, the path C:\T\..\x resolves to C:\x and is rejected; C:\T2 is
        /// rejected too, because the separator is required.
        /// </summary>
        private static bool IsPathUnderFolder(string path, string folder)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(full, root, StringComparison.OrdinalIgnoreCase) ||
                   full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        /// <summary>
        /// Builds the view model for a subject and section, generates the theme templates from its
        /// id list, binds the list and selects the current theme while IsInit is set.
        /// </summary>
        public void InitThemeSource(string subject,string section, string themeId)
        {
            data = new ThemesViewModel(subject, section);
            this.DataContext = data;
            ThemeSourceList = data.ThemeSourceList;
            ThemeStaticSources.InitThemeTemplate(Course,ThemeSourceList,subject); //根据主题id列表,生成包含索引字段的主题xml文件,并加入到主题模板xml文件中
            ThemesList.ItemsSource = data.Source;
            // The loop doesn't stop at the first match, so with duplicate ids the last one ends up
            // selected.
            if (ThemeSourceList.Contains(themeId))
            {
                for (int i = 0; i < ThemeSourceList.Count; i++)
                {
                    if (ThemeSourceList[i].Equals(themeId))
                    {
                        IsInit = true;
                        ThemesList.SelectedIndex = i;
                        OldId = themeId;
                        IsInit = false;
                    }
                }
            }
        }

        //打开相应的主题
        public void InitThemeSource(string themeId) 
        {
            // Builds a view model through the other constructor, loads the thumbnails into the
            // list and selects the first item whose ThemeId matches; oldSelectedIndex is recorded
            // here directly.
            data = new ThemesViewModel(false);
            this.DataContext = data;
            
            ThemesList.ItemsSource = data.Source;
            data.LoadThemeBitmapImage(ThemesList);
            ThemeStaticSources.InitThemeTemplate(Course);
            ThemesList.ItemsSource = data.Source;
            foreach (ThemesModel tm in data.Source)
            {
                if (tm.ThemeId == themeId)
                {
                    IsInit = true;
                    ThemesList.SelectedIndex = data.Source.IndexOf(tm);
                    oldSelectedIndex = ThemesList.SelectedIndex;
                    OldId = themeId;
                    IsInit = false;
                    break;
                }
            }
        }

        /// <summary>
        /// 撤销重做当前页的主题
        /// </summary>
        /// <param name="oldThemeId"></param>
        /// <param name="newThemeId"></param>
        public void UndoRedoChangeTheme(string oldThemeId, string newThemeId)
        {
            // Does nothing for an empty target id or one equal to the old id.
            if (string.IsNullOrEmpty(newThemeId) || oldThemeId ==newThemeId)
                return;
            // The position in ThemeInfoList is used as the list index, so ThemeInfoList must be in
            // the same order as the items of ThemesList.
            if (ThemeInfoList != null)
            {
                //根据ID找到底板的位置
                for (int i = 0; i < ThemeInfoList.Count; i++)
                {
                    if(ThemeInfoList[i].id.Equals(newThemeId)) 
                    {
                        // IsInit stays true while SelectedIndex is set below, so the selection
                        // change that follows applies the theme without pushing another undo
                        // action.
                        IsInit = true;
                        if (data != null && data.CurrentPageIsPreview && !string.IsNullOrEmpty(data.PreviewId))
                        {
                            data.RevertTheme_Executed(data.PreviewId);
                        }
                       
                        //重做当前页的主题
                        AddPlateToPage.SetOnePagePlate(Course, Course.CurrentPage, Course.ThemeId, newThemeId, "");
                        ThemesList.SelectedIndex = i;
                        oldSelectedIndex = ThemesList.SelectedIndex;
                        //刷新右边的缩略图 
                        EditorWindow editorWindow =
                            TeacherAssistant.CoursewareEditor.ViewModel.CommMethod.GetEditorWindow(Course);
                        // Thumbnails are rebuilt here only while the editor window's thumbnail
                        // grid is visible.
                        if (editorWindow != null && editorWindow.ThumbnailGrid.Visibility == Visibility.Visible)
                        {
                            AddPlateToPage.BuildAllThumbnailByOpenWindow(Course);
                        }
                        IsInit = false;
                    }
                }
            }
        }

        /// <summary>
        /// 重试加载
        /// </summary>
        private void RetryBTNClick(object sender, RoutedEventArgs e) 
        {
            // Reloads the online theme list for the current page number; nothing happens before a
            // view model exists.
            if (data != null) 
            {
                data.GetOnlineThemesList(data.CurrentPageNum, ThemesList, false);
            }
        }
    }
}
