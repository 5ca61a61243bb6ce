/*
 * Lets a physics or chemistry tool palette place lab-instrument images on the current page's
 * designer canvas, either by clicking or by dragging radio buttons. Both routes end in AddTool.
 * AddTool first moves the key to the end of a most-recent-use list, which is saved per subject to
 * a file beside the assembly. It then builds a canvas item from the locally cached image, or asks
 * a server for a download URL and places a placeholder control. When that download finishes, the
 * file is copied into the cache and the placeholder is swapped for the real image. Subject IDs "4"
 * and "5" select the cache folder, the recent-use file and the node type. The isDoingClick flag
 * and a Drop subscription that lives only for one press keep mouse-up from adding the item again
 * once a drop has done it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.IO;

using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.BasicElements.FileControls;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using System.Windows.Input;
using System.Reflection;
using System.Configuration;

using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using Quanevel.Common.Network;
using TeacherAssistant.CoursewareEditor.SubjectTools;

using Quanevel.Common.NetTaskCore;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.UIBaseLib;

namespace TeacherAssistant.CoursewareEditor.Comm.ViewModel.SubjectTools
{
    /// <summary>
    /// The mouse handlers and AddTool read Course.CurrentPage, CurrentControl, DicResources and
    /// DicThumbnails without null checks, so all four must be set before any button wired by
    /// InitRadioButtonEvents is used.
    /// </summary>
    public class ChePhySubjectToolViewModel
    {
        public Courseware Course { get; set; }
        /// <summary>
        /// Maps a tool key (a radio button's Tag) to the path stored in recent-use items;
        /// Add2RecentUse indexes it directly, so a key with no entry throws KeyNotFoundException
        /// there. The 6 is only the initial capacity.
        /// </summary>
        private Dictionary<string, string> dicThumbnails = new Dictionary<string, string>(6);
        public Dictionary<string, string> DicResources
        {
            get { return dicResources; }
            set { dicResources = value; }
        }
 
        public Dictionary<string, string> DicThumbnails
        {
            get { return dicThumbnails; }
            set { dicThumbnails = value; }
        }
        /// <summary>
        /// Maps a tool key to a "category/fileName" path; AddTool joins it to ImageCacheDir for the
        /// cache file and splits it on '/' to build the server query.
        /// </summary>
        private Dictionary<string, string> dicResources = new Dictionary<string, string>();

        /// <summary>
        /// Add2RecentUse drops the oldest entry when the list already holds this many.
        /// </summary>
        private const int RECENT_USE_SIZE = 6;//最近使用项的个数

        /// <summary>
        /// Ordered oldest first, most recent last; SaveRecentUse writes it in this order.
        /// </summary>
        private List<RecentUseItem> lstRecentUse = new List<RecentUseItem>(RECENT_USE_SIZE);

        public List<RecentUseItem> LstRecentUse
        {
            get
            {
                return lstRecentUse;
            }
            set 
            {
                lstRecentUse = value;
            }
        }
        /// <summary>
        /// 当ItemsChanged以后调用，刷新显示
        /// </summary>
        public System.Action OnUpdateRecentUse { get; set; }
        //true 是在进行单击事件
        //false 进行拖动事件
        private bool isDoingClick = true;

        /// <summary>
        /// Click handling asks it whether a key may be added and disables the key around AddTool;
        /// AddTool re-enables the key itself on a cache hit.
        /// </summary>
        public IChePhyUserContrl CurrentControl { get; set; }
        
        /// <summary>
        /// 保存最近使用项到本地文件中，每行为key#path
        /// </summary>
        public void SaveRecentUse()
        { 
            // For subjects other than "4" and "5" the path is null and the FileStream constructor
            // throws ArgumentNullException.
            var recentUse_FileNameWithPath = GetRecentFileNameWithPath(CoursewareEditorApp.SubjectID);
            // FileMode.Create truncates any existing file, so each save rewrites the whole list.
            using (FileStream fs = new FileStream(recentUse_FileNameWithPath, FileMode.Create))//FileStream在using代码块执行完后将关闭，并释放任何由其使用的资源.
            {
                StreamWriter sw = new StreamWriter(fs);
                foreach (var item in lstRecentUse)
                {
                    var line = item.Key + "#" + item.Path;
                    sw.WriteLine(line);
                }
                // Closing the writer flushes its buffer; disposing only the FileStream would not
                // write the buffered lines.
                sw.Close();
            }
        }

        /// <summary>
        /// 从本地文件读取最近使用项
        /// </summary>
        public void ReadRecentUse()
        {
            // A missing file, including the null path given for other subjects (File.Exists
            // returns false), leaves the list unchanged.
            var filename = GetRecentFileNameWithPath(CoursewareEditorApp.SubjectID);
            if (File.Exists(filename)) 
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open)) 
                {
                    StreamReader sr = new StreamReader(fs);
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // A line with no '#' splits into one element, and words[1] then throws
                        // IndexOutOfRangeException.
                        var words = line.Split(new char[] { '#' });
                        // Entries are appended to whatever the list already holds, with no size
                        // cap applied here.
                        lstRecentUse.Add(new RecentUseItem() { Key = words[0], Path = words[1] });
                    }

                    sr.Close();
                }
            } 
        }

        /// <summary>
        /// 获取最近使用项缓存文件的路径，物理为recentphy.dat，化学为recentche.dat
        /// </summary>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        public static string GetRecentFileNameWithPath(string subjectId)
        {
            // Returns null for any subject other than "4" and "5"; callers pass the value on
            // unchecked.
            string assemblypath = GetAssemblyPath();
            if (subjectId == "4")   // 物理
            {
                return Path.Combine(assemblypath, "recentphy.dat");
            }
            else if (subjectId == "5")    // 化学
            {
                return Path.Combine(assemblypath, "recentche.dat");
            }

            return null;
        }
        
        /// <summary>
        /// Moves imgKey to the end of the list. Full list [A,B,C,D,E,F] plus new G: shift left
        /// gives [B,C,D,E,F,F], removing index 5 gives [B,C,D,E,F], and appending gives
        /// [B,C,D,E,F,G]. Existing C in [A,B,C,D]: foundIndex 2, shift gives [A,B,D,D], removing
        /// the last gives [A,B,D], and appending gives [A,B,D,C]. Either way the new item's Path is
        /// re-read from dicThumbnails.
        /// </summary>
        private void Add2RecentUse(string imgKey)
        {
            if (string.IsNullOrEmpty(imgKey))
            {
                return;
            }
            // Case-sensitive match on Key.
            int foundIndex = lstRecentUse.FindIndex(item => item.Key.Equals(imgKey));

             
            if (foundIndex < 0)//没有在缓存中找到
            {
                #region 原始数据项增加
                if (lstRecentUse.Count == RECENT_USE_SIZE)//已经达到最大存储数
                {
                    for (int i = 0; i < RECENT_USE_SIZE - 1; i++)
                    {
                        lstRecentUse[i] = lstRecentUse[i + 1];
                    }
                    lstRecentUse.RemoveAt(RECENT_USE_SIZE - 1);
                } 
                RecentUseItem item = new RecentUseItem() { Key = imgKey, Path = dicThumbnails[imgKey] };
                lstRecentUse.Add(item);
                #endregion
            }
            else
            {
                #region 原始数据项替换顺序
                for (int i = foundIndex; i < lstRecentUse.Count - 1; i++)
                {
                    lstRecentUse[i] = lstRecentUse[i + 1];//替换成下一个数据
                }
                lstRecentUse.RemoveAt(lstRecentUse.Count - 1);
                RecentUseItem item = new RecentUseItem() { Key = imgKey, Path = dicThumbnails[imgKey] };
                lstRecentUse.Add(item);//将选中的数据置于最后一位。
                #endregion
            }
        }

        /// <summary>
        /// 启用开始界面拖和单击左键事件
        /// </summary>
        /// <param name="rb"></param>
        public void InitRadioButtonEvents(RadioButton rb)
        {
            // Preview (tunnelling) events run before the button's own handling; mouse-down marks
            // the event handled, so the button never checks itself, which is why mouse-up sets
            // IsChecked explicitly.
            rb.PreviewMouseMove += rb_MouseMove;
            rb.PreviewMouseLeftButtonDown += rb_PreviewMouseLeftButtonDown;
            rb.PreviewMouseLeftButtonUp += rb_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// 启用拖放事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rb_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts on any move while the left button is held; there is no
            // minimum-distance threshold.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {

                if (sender is RadioButton)
                {
                    var rb = sender as RadioButton;
                    // The data is keyed by the RadioButton type, which is the same key DropItem
                    // uses to read it back.
                    DataObject data = new DataObject(typeof(RadioButton), rb);

                    //绘图区变为可见性
                    Course.CurrentPage.DesingerCanvas.SetHitTestVisible();
                    // DoDragDrop blocks until the drop or a cancel, so DropItem runs inside this
                    // call and hit testing is cleared only afterwards.
                    var dragRes = System.Windows.DragDrop.DoDragDrop(rb, data, System.Windows.DragDropEffects.Copy);

                    //绘图区不可见
                    Course.CurrentPage.DesingerCanvas.ClearHitTestVisible();
                }
            }
        }

        /// <summary>
        /// Resets the click flag and attaches DropItem for this press; the -= before += keeps a
        /// single subscription if an earlier press left one attached.
        /// </summary>
        void rb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isDoingClick = true;
            Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
            Course.CurrentPage.DesingerCanvas.Drop += DropItem;
            e.Handled = true;
        }

        void rb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null)
            {
                return;
            }
            
            //如果是拖动事件的话在DropItem中会修改isDoingClick为false
            if (isDoingClick)
            {
                try
                {
                    try
                    {
                        rb.IsChecked = true;
                        // Cleared at once so a second mouse-up without a new press adds nothing.
                        isDoingClick = false;
                        string tag = rb.Tag as string;

                        if (!CurrentControl.CanClickForDownload(tag))
                        {
                            // Returning here still runs the outer finally, which detaches
                            // DropItem.
                            return;
                        }
                        CurrentControl.ForbidenForDownload(tag, true);
                        try
                        {
                            AddTool(tag);
                        }
                        finally
                        {
                            // Re-enables the key even when AddTool throws; that exception is then
                            // logged by the catch below, not rethrown.
                            CurrentControl.ForbidenForDownload(tag, false);
                        }
                    }
                    catch (Exception exc)
                    {
                        TeacherAssistant.CoursewareEditor.CommonUtils.Logger.Log.Error(exc);
                    }
                }
                finally
                {
                    // Detaches DropItem on every click path, so a later drop needs a fresh
                    // mouse-down.
                    Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
                }
            }
        }

        /// <summary>
        /// Adds the dragged tool at the pointer position. Every exit path detaches the handler so
        /// that it fires only for the press that attached it.
        /// </summary>
        private void DropItem(object sender, DragEventArgs e)
        {
            // Clearing the flag makes the pending mouse-up skip the click path.
            isDoingClick = false;
            var rb = e.Data.GetData(typeof(RadioButton)) as RadioButton;
            if (rb == null)
            {
                TeacherAssistant.CoursewareEditor.CommonUtils.Logger.Log.Error("拖放操作Data异常");
                Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
                return;
            }
            // The position is relative to the canvas and becomes the item's location because
            // AddTool gets isPtValid = true.
            Point p = e.GetPosition(Course.CurrentPage.DesingerCanvas);
            string imgIndex = rb.Tag as string;
            if (!dicResources.ContainsKey(imgIndex))
            {
                Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
                return;
            }
            
            try
            {
                AddTool(imgIndex, p, true);
            }
            catch (Exception ex)
            {
                TeacherAssistant.CoursewareEditor.CommonUtils.Logger.Log.Error(ex);
            }
            finally
            {
                Course.CurrentPage.DesingerCanvas.Drop -= DropItem;
            }
        }

        /// <summary>
        /// Directory of the assembly holding this class; it is the root for the recent-use file and
        /// the image cache.
        /// </summary>
        public static string GetAssemblyPath()
        {
            Assembly asm = Assembly.GetAssembly(typeof(ChePhySubjectToolViewModel));
            return Path.GetDirectoryName(asm.Location);
        }

        /// <summary>
        /// Throws for any subject other than "4" and "5", so AddTool fails before touching files or
        /// the network.
        /// </summary>
        private string ImageCacheDir
        {
            get
            {
                string path = null;
                if (CoursewareEditorApp.SubjectID == "4")   // 物理
                {
                    //【物理资源文件的保存路径】
                    path = Path.Combine(GetAssemblyPath(), @"data\courseware_editor\subject_tools\physics");
                }
                else if(CoursewareEditorApp.SubjectID == "5")    // 化学
                {
                    //【化学资源文件的保存路径】
                    path = Path.Combine(GetAssemblyPath(), @"data\courseware_editor\subject_tools\chemistry");
                }
                else
                {
                    throw new Exception("在非物理化学学科中调用物理化学实验仪器图片！");
                }
                return path;
            }
        }

        /// <summary>
        /// Encodes to UTF-8 and decodes back; ordinary text returns unchanged, and null or empty
        /// input is returned as is.
        /// </summary>
        string GetUTF8String(string cnString)
        {
            if (string.IsNullOrEmpty(cnString))
            {
                return cnString;
            }
            byte[] bytesOfCnString = System.Text.Encoding.UTF8.GetBytes(cnString);
            return System.Text.Encoding.UTF8.GetString(bytesOfCnString);
        }

        /// <summary>
        /// Posts subject name, category and image name as JSON and returns the download URL from
        /// the reply. Any failure, including a non-success result (thrown and caught at once), is
        /// logged and yields null.
        /// </summary>
        private string GetImageUrl(string category, string imageName)
        {
            string url = null;
            try
            {
                string subjectName = "";
                if (CoursewareEditorApp.SubjectID == "4")   // 物理
                {
                    subjectName = "物理";
                }
                else if (CoursewareEditorApp.SubjectID == "5")    // 化学
                {
                    subjectName = "化学";
                }
                subjectName = GetUTF8String(subjectName);
                category = GetUTF8String(category);
                imageName = GetUTF8String(imageName);
                // The endpoint is the concatenation of two appSettings values; a missing key
                // contributes nothing to the string.
                string postUrl = ConfigurationManager.AppSettings["HTDomain"] + ConfigurationManager.AppSettings["ChePhyLaboratoryImage"];
                JObject jObj = new JObject(
                        new JProperty("subjectName", subjectName),
                        new JProperty("typeName", category),
                        new JProperty("imageName", imageName));
                var retResult = HttpHelperEx.HttpPost(postUrl, jObj.ToString(), 10000, "application/json;charset=utf-8");
                if (retResult.IsSucceed)
                {
                    var remotePicInfo = retResult.GetData<RemoteChePhyPictureInfo>();
                    url = remotePicInfo.UrlForDownload;
                }
                else
                {
                    throw new Exception(string.Format("获取服务端理化实验仪器图片时出现异常，接口为：{0}，接口返回消息：{1}", postUrl, retResult.ResultMsg));
                }
            }
            catch (Exception ex)
            {
                url = null;
                TeacherAssistant.CoursewareEditor.CommonUtils.Logger.Log.Error(ex);
            }

            return url;
        }

        //实现拖动或者点击添加的图片缓存机制 
        private void AddTool(string imgIndex, Point pt, bool isPtValid = false)
        {
            // Updates recent use and notifies the view before checking the cache, so the list
            // changes even if the image cannot be fetched.
            Add2RecentUse(imgIndex);
            if (OnUpdateRecentUse != null)
            {
                OnUpdateRecentUse();
            }
            //实际的资源文件
            string imgFileNameWithCategory = dicResources[imgIndex];
            //期待的本地缓存路径
            string expectedImageCacheFile = Path.Combine(ImageCacheDir, imgFileNameWithCategory);
            // Example: ImageCacheDir ending in physics and the value "optics/lens.png" give
            // physics\optics/lens.png; Windows accepts the mixed separators.
            if (File.Exists(expectedImageCacheFile))//本地是否已经缓存
            { 
                //缓存文件图片添加
                AddCachedToolImage(expectedImageCacheFile, pt, isPtValid);

                CurrentControl.ForbidenForDownload(imgIndex, false); 
            }
            else//本地缓存不存在
            { 
                #region 从Web获取资源

                //生成资源本地缓存路径
                string cachedFilePath = Path.GetDirectoryName(expectedImageCacheFile);
                // Creates the category subfolder so the later copy into expectedImageCacheFile has
                // a target directory.
                if(!Directory.Exists(cachedFilePath))
                {
                    Directory.CreateDirectory(cachedFilePath);
                }

                //资源路径解析分离类别和图片名
                string[] itemFileInfos = imgFileNameWithCategory.Split(new char[] { '/' });
                // Element 0 is the category and element 1 the file; for "optics/lens.png" the
                // query uses "optics" and "lens". A value without '/' throws
                // IndexOutOfRangeException at itemFileInfos[1].
                var imageName = Path.GetFileNameWithoutExtension(itemFileInfos[1]);

                string urlForDownLoad = GetImageUrl(itemFileInfos[0], imageName);//目标路径
                // On failure nothing is placed on the canvas; the recent-use change made above
                // stays.
                if (string.IsNullOrEmpty(urlForDownLoad))
                {
                    TeacherAssistant.CoursewareEditor.CommonUtils.Logger.Log.Error(string.Format("获取实验仪器图片{0}时出错，请稍后重试！", imageName));
                    LocalMessageBoxShow.Show("提示", "网络异常，请稍候重试或检查网络设置！", false, null);
                    return;
                }

                //资源add 
                AddRemoteToolImage(imgIndex, urlForDownLoad, 
                    imgFileNameWithCategory, expectedImageCacheFile, 
                    pt, isPtValid);

                #endregion
            }
        }

        //添加需要从网络下载的实验仪器图片到编辑区
        private void AddRemoteToolImage(string imgIndex, string imgUrl,
            string imgFileNameWithCategory, string expectedImageCacheFile, Point pt, bool isPtValid)
        {
            // Places a fixed-size placeholder that downloads the image; fileControl_DownLoadEnded
            // later turns it into a cached image item.
            string imgFileName = Path.GetFileName(imgFileNameWithCategory);

            // ResourceInfoOBJ carries the cache path to fileControl_DownLoadEnded, which copies
            // the download there.
            NetworkTempCtrl fileControl = new NetworkTempCtrl(Course, 0, null)
                { 
                    NetworkFileName = imgFileName,
                    uri = new Uri(imgUrl),
                    ResourceInfoOBJ = new ResourceInfoOBJ() { imgIdx = imgIndex, expectedFilePath = expectedImageCacheFile },//自定义参数
                };
            
            fileControl.DownLoadEnded -= fileControl_DownLoadEnded;
            fileControl.DownLoadEnded += fileControl_DownLoadEnded;

            fileControl.DownloadingError -= networkCtrl_DownloadingError;
            fileControl.DownloadingError += networkCtrl_DownloadingError;
            fileControl.DownloadResume -= networkCtrl_DownloadResume;
            fileControl.DownloadResume += networkCtrl_DownloadResume;
            
            fileControl.Width = 170;
            fileControl.Height = 130;
            DesignerCanvas designerCanvas = Course.CurrentPage.DesingerCanvas;
            DesignerItemType designerItemType = DesignerItemType.Node;
            // Uses the same subject-to-node-type mapping as AddCachedToolImage; it is set on the
            // canvas before CreateDesignerItem is called.
            if (CoursewareEditorApp.SubjectID == "4")   // 物理
            {
                designerItemType = DesignerItemType.PhyNode;
            }
            else if (CoursewareEditorApp.SubjectID == "5")    // 化学
            {
                designerItemType = DesignerItemType.CheNode;
            }
            designerCanvas.designerItemType = designerItemType;

            DesignerItem fileExplorerResourceTemp = designerCanvas.CreateDesignerItem(fileControl);
            FileModel fileControlModel = new FileModel(); 
            fileControlModel.ArrangeVM = fileExplorerResourceTemp.ItemArrangementModel;
            //拖动下载图片
            if (isPtValid)
            {
                fileControlModel.ArrangeVM.LocationX = pt.X;
                fileControlModel.ArrangeVM.LocationY = pt.Y;
            }
            else//点击下载图片
            {
                doRandomXYForDownload(fileExplorerResourceTemp, fileControl, fileControlModel);
            }
            var fileModel = ((System.Windows.Controls.ContentControl)(fileExplorerResourceTemp.Content)).Content as Control;
            // fileControl_DownLoadEnded later reads the item location back through the control's
            // DataContext as a FileModel.
            fileModel.DataContext = fileControlModel;
            FileControlFactory.SetFileParent(fileControl, fileExplorerResourceTemp, designerItemType);

            #region 下载中的播件禁止调整大小、复制和旋转
            fileExplorerResourceTemp.CanResizeHeight = false;
            fileExplorerResourceTemp.CanResizeWidth = false;
            fileExplorerResourceTemp.CanCopy = false;
            fileExplorerResourceTemp.AllowedRotate = false;
            // The same type value is set for both subjects.
            fileExplorerResourceTemp.ChildTypeExtend = DesignerItemType.PhyInvalidNode;
            #endregion
        }

        #region 下载区域操作

        /// <summary>
        /// Ignores senders that are not a NetworkTempCtrl, and senders that carry no
        /// ResourceInfoOBJ. Otherwise it moves the downloaded file into the cache (overwriting),
        /// then replaces the placeholder with a cached image at the placeholder's location.
        /// </summary>
        private void fileControl_DownLoadEnded(object sender, EventArgs e)
        {
            var networkCtrl = sender as NetworkTempCtrl;
            if (networkCtrl == null)
            {
                return;
            }
            //已确认是自己的文件转存
            var resourceInfo = networkCtrl.ResourceInfoOBJ as ResourceInfoOBJ;
            if (resourceInfo == null)
            {
                return;
            }
            var expectedFilePath = resourceInfo.expectedFilePath;
            if (string.IsNullOrEmpty(expectedFilePath))
            {
                throw new Exception("无法将远程的物理化学实验仪器图片保存到本地，因为缺少本地路径");
            }
            File.Copy(Path.Combine(networkCtrl.resourcelocation, networkCtrl.realname), expectedFilePath,true);
            File.Delete(Path.Combine(networkCtrl.resourcelocation, networkCtrl.realname));
            // With no parent item the file is only cached; the next AddTool for that key takes the
            // cache branch.
            if (networkCtrl.ParentDesignerItem != null)
            {
                var itemParnet = networkCtrl.ParentDesignerItem as DesignerItem;
                var parentDesignCanvas = networkCtrl.ParentDesignerCanvas as DesignerCanvas;
                var fileModel = networkCtrl.DataContext as FileModel;
                Point pt = new Point(0, 0); 
                    pt.X = fileModel.ArrangeVM.LocationX; 
                    pt.Y= fileModel.ArrangeVM.LocationY;
                //用下载完成的图片替换临时播件
                 parentDesignCanvas.Children.Remove(itemParnet);
                 // isPtValid = true keeps the placeholder's position instead of taking a new
                 // staggered offset.
                 AddCachedToolImage(expectedFilePath, pt, true);

            }
        }

        //执行启动下载动作
        void networkCtrl_DownloadResume(object sender, EventArgs e)
        {
            // Restarts the sender control's downloader.
            var networkCtrl = sender as NetworkTempCtrl;
            if (networkCtrl == null)
            {
                return;
            }
            networkCtrl.DownLoader.Start();
        }

        void networkCtrl_DownloadingError(object sender, EventArgs e)
        {
            if (IsNetWorking.IsConectNet == false)
            {
                return;
            }
        }

        /// <summary>
        /// The default Point is ignored because isPtValid is false, so the item gets a staggered
        /// position.
        /// </summary>
        private void AddTool(string imgIndex)
        {
            AddTool(imgIndex, new Point(), false);
        }

        //将已缓存的不用网络下载的图片添加到编辑区
        private void AddCachedToolImage(string imageCacheFile, Point pt, bool isPtValid = false)
        {
            // Copies the cached image to a new file in the temp directory under a GUID name, so
            // the canvas item works on its own copy and the cache file is never handed to it.
            string fileName = "";

            var skinPath = CommonUtils.RootPathConfig.GetResourcePath();
            DesignerCanvas designerCanvas = Course.CurrentPage.DesingerCanvas;
            DesignerItemType designerItemType = DesignerItemType.Node;
           
            
            //资源拷贝到临时文件，播件使用拷贝后的文件
            string ext =  Path.GetExtension(imageCacheFile);
            string sourceNewPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);
            File.Copy(imageCacheFile, sourceNewPath,true);


            #region 创建播件

            // The factory may set designerItemType through ref; for subjects "4" and "5" the
            // branch below overwrites that value.
            UserControl fileExplorerResource = FileControlFactory.CreateFileControl(Course, 
                ref designerItemType,
                ref sourceNewPath, ref fileName, skinPath, 
                sourceNewPath);
 
            if (CoursewareEditorApp.SubjectID == "4")   // 物理
            {
                designerItemType = DesignerItemType.PhyNode;
            }
            else if (CoursewareEditorApp.SubjectID == "5")    // 化学
            {
                designerItemType = DesignerItemType.CheNode;
            }
            designerCanvas.designerItemType = designerItemType;

            var size = FileControlFactory.GetImageSize(imageCacheFile);
            // Scales the image to 20 percent of its size; for example, an 850×650 image becomes
            // 170×130.
            fileExplorerResource.Width = (double)size.Width * 0.2;
            fileExplorerResource.Height = (double)size.Height * 0.2;
            DesignerItem fileExplorerResourceTemp = designerCanvas.CreateDesignerItem(fileExplorerResource);
            FileModel fileControlModel = new FileModel();
            fileControlModel.ArrangeVM = fileExplorerResourceTemp.ItemArrangementModel;
            //拖动下载图片
            if (isPtValid)
            {
                fileControlModel.ArrangeVM.LocationX = pt.X;
                fileControlModel.ArrangeVM.LocationY = pt.Y;
            }
            else//点击下载图片
            {
                doRandomXYForDownload(fileExplorerResourceTemp, fileExplorerResource, fileControlModel);
            }

            fileControlModel.SourcePath = sourceNewPath;
            fileControlModel.SourceName = Path.GetFileName(sourceNewPath);
            var fileModel = ((System.Windows.Controls.ContentControl)(fileExplorerResourceTemp.Content)).Content as Control;
            fileModel.DataContext = fileControlModel;
            FileControlFactory.SetFileParent(fileExplorerResource, fileExplorerResourceTemp, designerItemType);

            #endregion
        }
        #endregion


        #region 添加播件公共
        //点击添加时依次错开设置播件位置
        private void doRandomXYForDownload(DesignerItem fileExplorerResourceTemp, UserControl fileExplorerResource,
            FileModel fileControlModel)
        {
            // Places the item at the canvas's current offsets, then advances them by (5,10).
            // Example: offsets (10,0) place the item at (10,0) and leave (15,10) for the next one.
            fileControlModel.ArrangeVM.LocationX = Course.CurrentPage.DesingerCanvas.XOffset;
            fileControlModel.ArrangeVM.LocationY = Course.CurrentPage.DesingerCanvas.YOffset;

            Course.CurrentPage.DesingerCanvas.XOffset += 5;
            Course.CurrentPage.DesingerCanvas.YOffset += 10;

            // The wrap tests the advanced offsets against this item's size: crossing the right
            // edge resets to (10,0), and otherwise crossing the bottom resets to (0,10).
            if (Course.CurrentPage.DesingerCanvas.XOffset + fileExplorerResource.Width > Course.CurrentPage.DesingerCanvas.Width)
            {
                Course.CurrentPage.DesingerCanvas.XOffset = 10;
                Course.CurrentPage.DesingerCanvas.YOffset = 0;
            }
            else if (Course.CurrentPage.DesingerCanvas.YOffset + fileExplorerResource.Height > Course.CurrentPage.DesingerCanvas.Height)
            {
                Course.CurrentPage.DesingerCanvas.YOffset = 10;
                Course.CurrentPage.DesingerCanvas.XOffset = 0;
            }
        }

        #endregion

        /// <summary>
        /// Attached to a download placeholder; fileControl_DownLoadEnded reads expectedFilePath
        /// from it.
        /// </summary>
        private class ResourceInfoOBJ
        {
            public string imgIdx { get; set; }

            public string expectedFilePath { get; set; }
        }
    }
}
