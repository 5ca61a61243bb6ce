/*
 * Shows a paged list of education-cloud resources for the selected chapter and lets the teacher
 * preview, collect or download each one. The view creates its view model and binds it as
 * DataContext. QueryData fetches a page from PreResourceManager on a background task and wraps
 * every entry in a ClassicResFile whose drop-down action goes to DropDownCommon. Collecting and
 * downloading both register the resource on the server under the chapter, put a copy of the file
 * in the local my-resources store, convert Office files to XPS beside it, and queue
 * MyResourcesViewModel for refresh. Preview, collect and download first check App.IsOnline and
 * show the offline notice instead when it is false.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Modules.ResBase;
using TeacherAssistant.Services;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;


namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// EduCloudResourcesView.xaml 的交互逻辑
    /// </summary>
    public partial class EduCloudResourcesView 
    {

        /// <summary>
        /// View model owned by this view; it is created once, in the constructor, and serves as the
        /// DataContext for every binding in the XAML.
        /// </summary>
        private EduCloudResourcesViewModel viewModel;
        public EduCloudResourcesView()
        {
            InitializeComponent();

             // InitializeComponent runs first so the XAML elements exist before the DataContext
             // they bind to is assigned.
             viewModel = new EduCloudResourcesViewModel();
            this.DataContext = viewModel;
        }

        private void ResFormatComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void GeshiCombobox_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void TypeCombobox_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }





    /// <summary>
    /// 教育云资源VM
    /// </summary>
    public class EduCloudResourcesViewModel : ResourcesListViewModelBase<ClassicResFile>
    {
        public EduCloudResourcesViewModel()
        {
            // Tags the inherited list as the edu-cloud kind, then builds the Preview command
            // before any item can be previewed.
            MainItemsType = Controls.MainItemsType.EduCloudResource;
            InitCommandAndEvent();
        }
       
        /// <summary>
        /// 添加资源并且下载
        /// </summary>
        /// <param name="item"></param>
        /// <param name="res"></param>
        private void DropDownCommon(Models.CbxMainItem item, ClassicResFile res)
        {

            // Key "1" collects the resource, and key "2" downloads it with the fly-to-tab
            // animation; any other key does nothing.
            if (item.Key == "1")//添加资源
            {
                ActionToCollectResource(res);
            }
            else if (item.Key == "2")//下载资源
            {
                this.OnDownLoaded(res, true);
            }
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="rf"></param>
        private void OnDownLoaded(ClassicResFile rf)
        {
            // Used as the preview dialog's download command, so no animation runs.
            this.OnDownLoaded(rf, false);
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="rf"></param>
        private void OnDownLoaded(ClassicResFile rf, bool beginStoryboard)
        {
            if (App.IsOnline == false)
            {
                App.ShowUnOnlineSb();
                return;
            }

            // Captured now so the async callbacks use the chapter that was selected when the
            // download began, even if the selection changes afterwards.
            var sChapter = this.SelectedChapter;
            var dialog = new Microsoft.Win32.SaveFileDialog();
                // The default file name is the title after FileHelper.FilterTittleErroChar; the
                // filter limits the dialog to the resource's own extension, e.g. FileExt "pptx"
                // gives "pptx|*.pptx".
                dialog.FileName = FileHelper.FilterTittleErroChar(rf.Title);
                dialog.Filter = rf.FileExt + "|*." + rf.FileExt;
                Nullable<bool> result = dialog.ShowDialog();
                // ShowDialog returns a nullable bool; only an explicit true goes on, and cancel or
                // null returns with nothing downloaded.
                if (result == true)
                {
                    bool isNewCollect = true;


                    // ActionToDownload gets the user's chosen path and a callback; that callback
                    // registers the resource as collected for the captured chapter and mirrors the
                    // saved file into the local store.
                    rf.ActionToDownload(sChapter, dialog.FileName, "0", () =>
                        {

                            AsyncHelper.DoAsync(() => PreResourceManager.Instance.CollectionResDown(sChapter.ChapterId, sChapter.ChapterName, rf.CourseIdClassic, rf.CreatorName, "3")
                                              , e =>
                                              {
                                                  if (e.Error == null)
                                                  {
                                                      // "000001" and "000002" are the replies
                                                      // CollectResource reports as failure and already
                                                      // collected; any other reply is kept as the
                                                      // my-resource id in CourseIdForMy.
                                                      if (e.Result != "000001" && e.Result != "000002")
                                                      {
                                                          if (isNewCollect)
                                                          {
                                                              // The first drop-down entry shows the collected
                                                              // count, so CbxSource must hold at least one item
                                                              // here.
                                                              rf.CollectedCount += 1;
                                                              rf.CbxSource[0].AppendValue = rf.CollectedCount.ToString();
                                                              rf.IsCollected = true;
                                                              // The fly animation runs only when the caller asked
                                                              // for it and the item has an image control to
                                                              // animate.
                                                              if (beginStoryboard&&rf.ImageControl != null) TeacherAssistant.Core.Utility.MainWindowSbUtility.Instance.StartSbBySize64(rf.ImageControl, Models.AnimationFlyEnum.Tab1);
                                                              rf.Res.CourseIdForMy = e.Result;

                                                              #region-- 暂时不往数据库表InedoorResource中添加，在MyResourcesViewModel中的SyncEduCloudResource中进行添加  ---

                                                              string fileFullPath = "";
                                                              // Looks up an existing local copy for this id and
                                                              // the current user; the code treats "0" as no copy.
                                                              string existFilePath = MyResourceManager.CheckRes(rf.Res.CourseIdForMy, App.User.UserId);

                                                              if (existFilePath == "0")
                                                              {
                                                                  // CourseId is set to the returned id before SaveRes
                                                                  // stores the clone for the captured chapter; SaveRes
                                                                  // yields the local target path, and its folder is
                                                                  // created if missing.
                                                                  Models.PreResource.ResFile myResFile = rf.Res;
                                                                  myResFile.CourseId = rf.Res.CourseIdForMy;

                                                                  fileFullPath = MyResourceManager.SaveRes(rf.Res.CloneToMyResourceEx(sChapter.ChapterId, myResFile), false);
                                                                  var path = Path.GetDirectoryName(fileFullPath);
                                                                  if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                                                              }
                                                              else
                                                              {
                                                                  fileFullPath = existFilePath;
                                                              }
                                                              // Copies the file the user saved into the store path
                                                              // with overwrite on, so an existing local copy is
                                                              // replaced.
                                                              File.Copy(dialog.FileName, fileFullPath, true);

                                                              if (Quanevel.Common.Utility.OfficeToXps.IsOffice(System.IO.Path.GetExtension(fileFullPath)))
                                                              {
                                                                  // The XPS goes next to the file with the same base
                                                                  // name, e.g. a store file lesson.docx gives
                                                                  // lesson.xps in the same folder.
                                                                  string xpsFile = Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps";
                                                                  Quanevel.Common.Utility.OfficeToXps.ConvertToXps(fileFullPath, xpsFile);
                                                              }

                                                              #endregion

                                                              // Queues the my-resources list for refresh so it
                                                              // shows the newly collected item.
                                                              RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
                                                          }
                                                      }
                                                  }
                                                  else
                                                  {
                                                      // Only logged; the user gets no message when this
                                                      // registration fails.
                                                      Logger.Log.Error("收藏失败！", e.Error);
                                                  }
                                              });

                        });
                }
        } 

        /// <summary>
        /// 初始化命令和事件
        /// </summary>
        private void InitCommandAndEvent()
        {
            // Preview opens the comment-and-score dialog for an item, then raises its view count
            // locally and on the server.
            this.Preview = new DelegateCommand<ClassicResFile>(obj =>
            {

                try
                {

                    if (App.IsOnline == false)
                    {
                        App.ShowUnOnlineSb();
                        return;
                    }

                    // The dialog's download button is wired to the one-argument OnDownLoaded, and
                    // isEduResource marks the dialog as showing an edu-cloud item.
                    new PreResourceCommentScoreVMForClassical(obj, "5", this.SelectedChapter) 
                    { DownloadCommand = new DelegateCommand<ClassicResFile>(OnDownLoaded),isEduResource=true }
                    .ShowDialog();

                    // The local count goes up once ShowDialog returns, whether or not the server
                    // call below succeeds; a server error is only logged.
                    obj.ViewCount = obj.ViewCount + 1;
                    AsyncHelper.DoAsync(() => PreResourceManager.Instance.AddClassicResourceViewCount(obj.ProductCode),
                                       e =>
                                       {
                                           if (e.Error != null)
                                           {
                                               Logger.Log.Error("增加精品资源预览次数出错", e.Error);
                                           }
                                       });

                }
                catch (Exception ex)
                {
                    // Any exception from the dialog or the count update is logged and swallowed,
                    // so the command never throws to the UI.
                    Logger.Log.Error("预览教育云资源时出错", ex);
                }

            });

        }


        /// <summary>
        /// 收藏资源
        /// </summary>
        /// <param name="obj"></param>
        private void ActionToCollectResource(ClassicResFile obj)
        {
            if (App.IsOnline == false)
            {
                App.ShowUnOnlineSb();
                return;
            }
            // Collects with an empty score; the refresh is queued right after the async request
            // starts, before the server has replied.
            this.CollectResource(obj, "");
            RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
        }

        /// <summary>
        /// 收藏教育云资源
        /// </summary>
        /// <param name="rfile">资源</param>
        /// <param name="collectionScore">收藏评分</param>
        private void CollectResource(ClassicResFile rfile, string collectionScore)
        {
            // Captured so the callback uses the chapter selected when collecting began.
            var sChapter = this.SelectedChapter;
            try
            {
                // Shows a working tip on the item; every outcome below closes it through
                // ShowAsyncTipsCallback with success or failure.
                rfile.ShowAsyncTipsWorking("收藏中，请稍候...");
                // Sends only the first entry of resIdList, which is the default value if the list
                // is empty.
                AsyncHelper.DoAsync(() => PreResourceManager.Instance.CollectClassicResource(rfile.resIdList.FirstOrDefault(), sChapter.ChapterId, sChapter.ObjectName, collectionScore, rfile.CreatorName, rfile.ProductCode,"3")
                                                 , e =>
                                                 {
                                                     if (e.Error == null)
                                                     {
                                                         // "000001" means the server refused; the item's
                                                         // counts are left unchanged.
                                                         if (e.Result == "000001")
                                                         {
                                                             Logger.Log.Error("收藏失败！", e.Error);
                                                             rfile.ShowAsyncTipsCallback("收藏失败！", false);
                                                             return;
                                                         }
                                                         // "000002" means already collected; no count change
                                                         // and no local copy.
                                                         if (e.Result == "000002")
                                                         {
                                                             Logger.Log.Error("该资源已收藏过！", e.Error);
                                                             rfile.ShowAsyncTipsCallback("该资源已收藏过！", false);
                                                             return;
                                                         }
                                                         // Any other reply is a success: the count and its
                                                         // drop-down label go up by one and Collect becomes
                                                         // the string "true".
                                                         rfile.CollectedCount += 1;
                                                         rfile.CbxSource[0].AppendValue = rfile.CollectedCount.ToString();
                                                         rfile.Collect = "true";
                                                         rfile.ShowAsyncTipsCallback("收藏成功", true);
                                                         if (rfile.ImageControl != null) TeacherAssistant.Core.Utility.MainWindowSbUtility.Instance.StartSbBySize64(rfile.ImageControl, Models.AnimationFlyEnum.Tab1);

                                                         // A new ClassicResFile built from rfile carries the
                                                         // returned id and drives the local download.
                                                         var res = new ClassicResFile(rfile, true);


                                                         #region-- 暂时不往数据库表InedoorResource中添加，在MyResourcesViewModel中的SyncEduCloudResource中进行添加  ---

                                                         res.Res.CourseIdForMy = e.Result;

                                                         string fileFullPath = "";
                                                         string existFilePath = MyResourceManager.CheckRes(res.Res.CourseIdForMy, App.User.UserId);

                                                         if (existFilePath == "0")
                                                         {
                                                             Models.PreResource.ResFile myResFile = res.Res;
                                                             myResFile.CourseId = res.Res.CourseIdForMy;

                                                             fileFullPath = MyResourceManager.SaveRes(res.Res.CloneToMyResourceEx(sChapter.ChapterId, myResFile), false);
                                                             var path = Path.GetDirectoryName(fileFullPath);
                                                             if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                                                         }
                                                         else
                                                         {
                                                             fileFullPath = existFilePath;
                                                         }

                                                         // Unlike OnDownLoaded there is no save dialog: the
                                                         // file downloads straight to the store path, and
                                                         // Office files are converted to XPS once that
                                                         // download's callback runs.
                                                         res.ActionToDownload(sChapter, fileFullPath, "0", () =>
                                                             {
                                                                 if (Quanevel.Common.Utility.OfficeToXps.IsOffice(System.IO.Path.GetExtension(fileFullPath)))
                                                                 {
                                                                     string xpsFile = Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps";
                                                                     Quanevel.Common.Utility.OfficeToXps.ConvertToXps(fileFullPath, xpsFile);
                                                                 }
                                                             });

                                                         #endregion                                                    
                                                        





                                                     }
                                                     else
                                                     {
                                                         Logger.Log.Error("收藏失败！", e.Error);
                                                         rfile.ShowAsyncTipsCallback("收藏失败！", false);
                                                     }

                                                 });




            }
            catch (Exception ex)
            {
                // Catches exceptions thrown before the async work starts, such as a failure while
                // reading the chapter, and closes the working tip as failed.
                rfile.ShowAsyncTipsCallback("收藏失败！", false);
                Logger.Log.Error("收藏教育云资源出错", ex);
            }

        } 



        public override void QueryData()
        {
            // Runs the fetch in the background behind the busy indicator; the worker returns a
            // pair of total record count and page items.
            this.DoAsyncWithBusy(() =>
            {
                if (App.IsOnline)
                {
                    // The query filters by the selected type, chapter, sort key and format, and
                    // asks for the current page and page size.
                    var rt = PreResourceManager.Instance.GetEduCloudResource(
                                                              this.SelectedResType.ResTypeId,
                                                              this.SelectedChapter.ChapterId,
                                                              this.OrderByItem.Key,
                                                              this.SelectedResFormat.Key,
                                                              this.PageIndex,
                                                              this.PageSize, "");

                    var resList = new ObservableCollection<ClassicResFile>();
                    // A null DataList yields an empty page rather than an error.
                    if (rt.DataList != null)
                    {
                        foreach (var res in rt.DataList)
                        {
                            var r = new ClassicResFile(res, true);
                            // Routes each item's drop-down choice to DropDownCommon.
                            r.ItemAction = this.DropDownCommon;
                            resList.Add(r);
                        }
                    }
                    // Preview flag and URLs from the latest reply are kept on the view model.
                    this.canPreview = rt.CanPreview;
                    this.previewUrl = rt.PreviewUrl;
                    this.addViewCountUrl = rt.AddViewCount;
                    // Without PageInfo the result is an empty page with count 0, even if DataList
                    // held items.
                    if (rt.PageInfo != null)
                    {
                        return Tuple.Create(rt.PageInfo.RecordCount, resList);

                    }
                    else
                    {
                        return Tuple.Create(0, new ObservableCollection<ClassicResFile>());
                    }
                }
                else
                {
                    // When offline the list is simply emptied, with no offline notice.
                    return Tuple.Create(0, new ObservableCollection<ClassicResFile>());
                }
            }, e =>
            {
                if (e.Error == null)
                {
                    // Replaces the whole list rather than appending, so paging shows one page at a
                    // time.
                    this.CurrentObjectList = e.Result.Item2;
                    this.TotalCount = e.Result.Item1;
                }
                else
                {
                    // On failure the count is reset and the current list cleared, so stale items
                    // from an earlier query are not shown.
                    this.TotalCount = 0;
                    this.CurrentObjectList.Clear();
                    Logger.Log.Error("获取教育云资源失败！", e.Error);
                }
            },null);
        }


        protected override void Load(object sender, RoutedEventArgs e)
        {
           
        }


        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Re-runs QueryData with the current filters and page.
        /// </summary>
        public void RefreshView(object o)
        {
            this.QueryData();
        }

        public override void PageSwitch()
        {

        }
        /// <summary>
        /// Filled by each QueryData reply.
        /// </summary>
        private string canPreview;
        private string previewUrl;
        private string addViewCountUrl;

        public System.Windows.Input.ICommand Preview
        { get; private set; }
    }
}
