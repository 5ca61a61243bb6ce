/*
 * Backs the classic-resources page: a code-behind view that only sends a fixed tracking code when
 * a format or type filter changes or a drop-down opens, and a view model that holds the page's
 * data and actions. The view model loads one page of classic resources per query and moves the
 * first four of page one into a separate suggestion list. Its preview, collect and download
 * actions each return early when the app is offline. A successful collect or download saves a
 * local "my resource" record, places the file at that record's path, makes an XPS copy of Office
 * files and refreshes the my-resources view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Services;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Controls;
using System.Windows.Controls.Primitives;

namespace TeacherAssistant.Modules.PreResource
{
    /// <summary>
    /// 经典资源视图
    /// </summary>
    public partial class ClassicResourcesView : TUserControl
    {
        /// <summary>
        /// Created once in the constructor and used both as the DataContext and by the selection
        /// handlers to read the current filter choices.
        /// </summary>
        private ClassicResourcesViewModel viewModel;

        public ClassicResourcesView()
        {
            InitializeComponent();
            this.viewModel = new ClassicResourcesViewModel();
            this.DataContext = viewModel;
        }


        /// <summary>
        /// Reads the format from the view model rather than from the event arguments, so the
        /// binding must already have written the new selection; nothing is sent for a null
        /// selection or a key outside "0" to "5".
        /// </summary>
        private void ResFormatComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.viewModel != null&&this.viewModel.SelectedResFormat!=null)
            {
                switch (this.viewModel.SelectedResFormat.Key)
                {
                    case "0"://格式切换：——全部
                        MessageQueueManage.MessageQueue("JCZY-PC101");
                        break;
                    case "1"://格式切换：——ppt
                        MessageQueueManage.MessageQueue("JCZY-PC102");
                        break;
                    case "2"://格式切换：——doc
                        MessageQueueManage.MessageQueue("JCZY-PC103");
                        break;
                    case "3"://格式切换：——pdf
                        MessageQueueManage.MessageQueue("JCZY-PC104");
                        break;
                    case "4"://格式切换：——mp4
                        MessageQueueManage.MessageQueue("JCZY-PC105");
                        break;
                    case "5"://格式切换：——其他
                        MessageQueueManage.MessageQueue("JCZY-PC106");
                        break;
                }
            }
        }

        /// <summary>
        /// Matches on the type's display name, so a renamed type or a name not listed here sends no
        /// code.
        /// </summary>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.viewModel != null && this.viewModel.SelectedResType!=null)
            {
                switch (this.viewModel.SelectedResType.ResTypeName)
                {
                    case "全部":
                        MessageQueueManage.MessageQueue("JCZY-PC108");
                        break;
                    case "教案":
                        MessageQueueManage.MessageQueue("JCZY-PC109");
                        break;
                    case "学案":
                        MessageQueueManage.MessageQueue("JCZY-PC110");
                        break;
                    case "课件":
                        MessageQueueManage.MessageQueue("JCZY-PC111");
                        break;
                    case "习题":
                        MessageQueueManage.MessageQueue("JCZY-PC112");
                        break;
                    case "素材":
                        MessageQueueManage.MessageQueue("JCZY-PC113");
                        break;
                    case "其他":
                        MessageQueueManage.MessageQueue("JCZY-PC114");
                        break;
                }
            }
        }

        /// <summary>
        /// Sends one fixed code whenever the format drop-down opens, whether or not a selection
        /// follows.
        /// </summary>
        private void ComboBox_OnDropDownOpenedGeshi(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC100");
        }

        /// <summary>
        /// The type drop-down counterpart of the format handler above.
        /// </summary>
        private void ComboBox_OnDropDownOpenedLeibie(object sender, EventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC107");
        }
    }

    /// <summary>
    /// 经典资源视图模式
    /// </summary>
    public class ClassicResourcesViewModel : ResourcesListViewModelBase<ClassicResFile>
    {
        /// <summary>
        /// Backing field for the suggestion cards shown above the main list.
        /// </summary>
        private ObservableCollection<ClassicResFile> _SuggestItemSource;
        public ObservableCollection<ClassicResFile> SuggestItemSource
        {
            get => _SuggestItemSource;
            // The setter raises a change notice because the collection is sometimes swapped for a
            // new empty one rather than cleared, and bindings must pick up the new instance.
            set
            {
                _SuggestItemSource = value;
                RaisePropertyChanged("SuggestItemSource");
            }
        }

        /// <summary>
        /// 预览课件
        /// </summary>
        public ICommand Preview { get; private set; }

        /// <summary>
        /// 收藏
        /// </summary>
        public ICommand Collect { get; private set; }

        /// <summary>
        /// 下载
        /// </summary>
        public ICommand DownLoaded { get; private set; }

        public ClassicResourcesViewModel()
        {
            MainItemsType = MainItemsType.StandardResources;
            // Builds Preview; the other two commands are created right after it.
            InitCommandAndEvent();
            DownLoaded = new Quanevel.Common.Utility.Commands.DelegateCommand<ClassicResFile>(OnDownLoaded);
            Collect = new Quanevel.Common.Utility.Commands.DelegateCommand<ClassicResFile>(ActionToCollectResource);
            SuggestItemSource = new ObservableCollection<ClassicResFile>();
        }
        /// <summary>
        /// 下拉通用方法
        /// </summary>
        /// <param name="item"></param>
        /// <param name="res"></param>
        private void DropDownCommon(CbxMainItem item, ClassicResFile res)
        {
            // Key "1" collects the resource; key "2" downloads it with the fly-in animation turned
            // on. Any other key does nothing.
            if (item.Key == "1"/*收藏*/)
            {
                MessageQueueManage.MessageQueue("JCZY-PC095"/*点击精品资源收藏*/);
                ActionToCollectResource(res);
            }
            else if (item.Key == "2"/*下载*/)
            {
                OnDownLoaded(res, true);
            }
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="rf"></param>
        private void OnDownLoaded(ClassicResFile rf)
        {
            // Download without the animation flag; used by the Download command and by the preview
            // dialog's download button.
            OnDownLoaded(rf, false);
        }

        /// <summary>
        /// Asks for a save path, downloads there, then records the download on the server and
        /// mirrors the file into the user's own resource store. beginStoryboard only affects
        /// non-suggested items, which animate from their image only when it is true and an image
        /// control exists.
        /// </summary>
        private void OnDownLoaded(ClassicResFile rf, bool beginStoryboard)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            MessageQueueManage.MessageQueue("JCZY-PC122");
            // The chapter is captured now, so the callbacks below use the chapter that was
            // selected when the download started.
            var sChapter = SelectedChapter;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = Quanevel.Common.Utility.FileHelper.FilterTittleErroChar(rf.Title);
            // The filter shows and matches only the resource's own extension; with FileExt "pdf"
            // it becomes "pdf|*.pdf".
            dialog.Filter = rf.FileExt + "|*." + rf.FileExt;
            if (dialog.ShowDialog() == true)
            {
                // The action passed here runs after the download, and only then is the server call
                // made.
                rf.ActionToDownload(sChapter, dialog.FileName, "0", new Action(() =>
                {
                    AsyncHelper.DoAsync(() => TeacherAssistant.Services.PreResourceManager.Instance.CollectionResDown(sChapter.ChapterId, sChapter.ChapterName
                    , rf.CourseIdClassic, rf.CreatorName, "2"), e =>
                    {
                        if (e.Error == null)
                        {
                            // "000001" and "000002" are the failure and already-collected replies;
                            // any other reply is taken as the id of the user's copy and drives all
                            // the steps below.
                            if (e.Result != "000001" && e.Result != "000002")
                            {
                                rf.CollectedCount = rf.CollectedCount + 1;
                                // The first drop-down entry shows the collect count, so it is
                                // refreshed together with the counter.
                                rf.CbxSource[0].AppendValue = rf.CollectedCount.ToString();
                                rf.IsCollected = true;
                                if (rf.IsSuggest)
                                {
                                    // TranslatePoint gives the image's offset relative to the main
                                    // window; absolute values are taken so the animation starts at
                                    // that position.
                                    var location = App.Current.MainWindow.TranslatePoint(new Point(0, 0), rf.ImageControl);
                                    MainWindowSbUtility.Instance.StartSbByPoint(new Point(Math.Abs(location.X), Math.Abs(location.Y)), new BitmapImage(new Uri("/TeacherAssistant;component/Images/NewImage/Commonlittle/Busy_OK.png", UriKind.RelativeOrAbsolute)), AnimationFlyEnum.Tab1, 0, null);
                                }
                                else if (beginStoryboard && rf.ImageControl != null)
                                    MainWindowSbUtility.Instance.StartSbBySize64(rf.ImageControl, AnimationFlyEnum.Tab1, 0);
                                rf.Res.CourseIdForMy = e.Result;
                                var fileFullPath = "";
                                // CheckRes replies "0" when no local record exists; otherwise the
                                // reply is used as the existing file path.
                                var isExist = MyResourceManager.CheckRes(rf.Res.CourseIdForMy, App.User.UserId);
                                if (isExist == "0")
                                {
                                    var resClone = rf.Res;
                                    resClone.CourseId = rf.Res.CourseIdForMy;
                                    // A new local record is saved and its file path returned; its
                                    // folder is created because the copy below needs it to exist.
                                    fileFullPath = MyResourceManager.SaveRes(rf.Res.CloneToMyResourceEx(sChapter.ChapterId, resClone), false);
                                    var directory = Path.GetDirectoryName(fileFullPath);
                                    if (!Directory.Exists(directory))
                                        Directory.CreateDirectory(directory);
                                }
                                else
                                {
                                    fileFullPath = isExist;
                                }
                                // Overwrites any existing file, so downloading again replaces the
                                // stored copy.
                                File.Copy(dialog.FileName, fileFullPath, true);
                                if (OfficeToXps.IsOffice(Path.GetExtension(fileFullPath)))
                                {
                                    // The XPS file sits next to the source with the same base
                                    // name, for example lesson.ppt gives lesson.xps in the same
                                    // folder.
                                    string newFile = (Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps");
                                    OfficeToXps.ConvertToXps(fileFullPath, newFile, null);
                                }
                                // Refreshes the my-resources view model so the new entry appears
                                // there.
                                RefreshManager.AddToRefreshOrNow(typeof(MyResourcesViewModel).Name);
                            }
                        }
                        else
                        {
                            // Only a failed call is logged; the two error replies handled above
                            // leave the item unchanged without a log entry.
                            Quanevel.Common.Utility.Logger.Log.Error("收藏失败！", e.Error);
                        }
                    });

                }));
            }
        }
        private void InitCommandAndEvent()
        {
            // Preview opens the comment and score dialog, whose download button is wired to the
            // non-animated download path.
            Preview = new Quanevel.Common.Utility.Commands.DelegateCommand<ClassicResFile>(obj =>
            {
                try
                {
                    if (!App.IsOnline)
                    {
                        App.ShowUnOnlineSb();
                        return;
                    }
                    var sChapter = SelectedChapter;
                    PreResourceCommentScoreVMForClassical fileComments = new PreResourceCommentScoreVMForClassical(obj, "2", sChapter)
                    {
                        DownloadCommand = new Quanevel.Common.Utility.Commands.DelegateCommand<ClassicResFile>(OnDownLoaded)
                    };
                    fileComments.ShowDialog();
                    // The view count is raised on screen right away, without waiting for the
                    // server; a failed server call is only logged, so the two can differ.
                    obj.ViewCount = obj.ViewCount + 1;
                    AsyncHelper.DoAsync(() =>
                    {
                        // Only the first id in resIdList is counted; an empty list passes null.
                        return TeacherAssistant.Services.PreResourceManager.Instance.AddResourceViewCount(obj.resIdList.FirstOrDefault());
                    }, e =>
                    {
                        if (e.Error != null)
                        {
                            Quanevel.Common.Utility.Logger.Log.Error("增加精品资源预览次数出错", e.Error);
                        }
                    });
                    MessageQueueManage.MessageQueue("JCZY-PC094");
                }
                catch (Exception ex)
                {
                    Quanevel.Common.Utility.Logger.Log.Error("预览精品资源时出错", ex);
                }
            });
        }
        /// <summary>
        /// Collects with an empty score. The refresh is queued as soon as the call starts, not when
        /// the server replies.
        /// </summary>
        private void ActionToCollectResource(ClassicResFile obj)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            CollectResource(obj, "");
            RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
        }

        private void CollectResource(ClassicResFile rfile, string collectionScore)
        {
            // Captured before the async call, so a chapter change while it runs does not redirect
            // the saved record.
            var sChapter = SelectedChapter;

            try
            {
                // Shows a busy tip on the item; every result path below replaces it with a success
                // or failure tip.
                rfile.ShowAsyncTipsWorking("收藏中，请稍候...");
                AsyncHelper.DoAsync(() =>
                {
                    // Returns "000001" on failure, "000002" when already collected, or otherwise
                    // the id of the user's copy, as handled in the callback.
                    var result = TeacherAssistant.Services.PreResourceManager.Instance.CollectClassicResource(rfile.resIdList.FirstOrDefault(), sChapter.ChapterId, sChapter.ObjectName, collectionScore,
                        rfile.CreatorName, rfile.ProductCode, "2");
                    return result;
                }, e =>
                {
                    if (e.Error == null)
                    {
                        if (e.Result == "000001")
                        {
                            Quanevel.Common.Utility.Logger.Log.Error("收藏失败！", e.Error);
                            rfile.ShowAsyncTipsCallback("收藏失败！", false);
                        }
                        else if (e.Result == "000002")
                        {
                            Quanevel.Common.Utility.Logger.Log.Error("您已经收藏该资源！", e.Error);
                            rfile.ShowAsyncTipsCallback("该资源已收藏过！", false);
                        }
                        else
                        {
                            rfile.CollectedCount = rfile.CollectedCount + 1;
                            rfile.CbxSource[0].AppendValue = rfile.CollectedCount.ToString();
                            rfile.ShowAsyncTipsCallback("收藏成功", true);
                            if (rfile.IsSuggest)
                            {
                                var location = App.Current.MainWindow.TranslatePoint(new Point(0, 0), rfile.ImageControl);
                                MainWindowSbUtility.Instance.StartSbByPoint(new Point(Math.Abs(location.X), Math.Abs(location.Y)), new BitmapImage(new Uri("/TeacherAssistant;component/Images/NewImage/Commonlittle/Busy_OK.png", UriKind.RelativeOrAbsolute)), AnimationFlyEnum.Tab1, 0, null);
                            }
                            else if (rfile.ImageControl != null)
                                MainWindowSbUtility.Instance.StartSbBySize64(rfile.ImageControl, AnimationFlyEnum.Tab1, 0);
                            // Works on a copy of the item, so the record id written below is not
                            // set on the displayed item.
                            var clone = new ClassicResFile(rfile, true);
                            clone.Res.CourseIdForMy = e.Result;
                            string fileFullPath = ""; 
                            var isExist = MyResourceManager.CheckRes(clone.Res.CourseIdForMy, App.User.UserId);
                            if (isExist == "0") 
                            {
                                var resClone = clone.Res;
                                resClone.CourseId = clone.Res.CourseIdForMy;
                                fileFullPath = MyResourceManager.SaveRes(clone.Res.CloneToMyResourceEx(sChapter.ChapterId, resClone), false);
                                var directory = Path.GetDirectoryName(fileFullPath);
                                if (!Directory.Exists(directory))
                                    Directory.CreateDirectory(directory);
                            }
                            else 
                            {
                                fileFullPath = isExist;
                            }
                            // Unlike the download path, the file is downloaded straight to the
                            // store path, and the XPS copy is made only after that download
                            // finishes.
                            clone.ActionToDownload(sChapter, fileFullPath, "0", () =>
                            {
                                if (OfficeToXps.IsOffice(Path.GetExtension(fileFullPath)))
                                {
                                    string newFile = (Path.GetDirectoryName(fileFullPath) + "//" + Path.GetFileNameWithoutExtension(fileFullPath) + ".xps");
                                    OfficeToXps.ConvertToXps(fileFullPath, newFile, null);
                                }
                            });

                        }
                    }
                    else
                    {
                        Quanevel.Common.Utility.Logger.Log.Error("收藏失败！", e.Error);
                        rfile.ShowAsyncTipsCallback("收藏失败！", false);
                    }
                });
            }
            catch (Exception e)
            {
                rfile.ShowAsyncTipsCallback("收藏失败！", false);
                Quanevel.Common.Utility.Logger.Log.Error("收藏精品资源出错", e);
            }
        }
        /// <summary>
        /// Runs the server query in the background and applies the result on completion; offline it
        /// yields an empty list with total 0.
        /// </summary>
        public override void QueryData()
        {
            DoAsyncWithBusy(() =>
            {
                ObservableCollection<ClassicResFile> resultFiles;
                var total = 0;
                if (App.IsOnline)
                {
                    // All filters come from the current selections, so SelectedResType,
                    // SelectedChapter, OrderByItem and SelectedResFormat must be set before
                    // querying.
                    var result = PreResourceManager.Instance.GetClassicResource(SelectedResType.ResTypeId, SelectedChapter.ChapterId, OrderByItem.Key,
                         SelectedResFormat.Key, PageIndex, PageSize, "");
                    resultFiles = new ObservableCollection<ClassicResFile>();
                    if (result.DataList != null)
                    {
                        foreach (var classicFile in result.DataList)
                        {
                            var file = new ClassicResFile(classicFile, true);
                            // Each item's drop-down routes through DropDownCommon, which gives
                            // collect and download from the menu.
                            file.ItemAction = DropDownCommon;
                            resultFiles.Add(file);
                        }
                    }
                    if (result.PageInfo != null)
                    {
                        total = result.PageInfo.RecordCount;
                    }
                    else
                    {
                        // Without page info the loaded items are dropped, so the page shows empty
                        // with total 0.
                        resultFiles = new ObservableCollection<ClassicResFile>();
                    }
                }
                else
                {
                    resultFiles = new ObservableCollection<ClassicResFile>();
                }

                // Item1 is the total count and Item2 the items, read back in that order below.
                return Tuple.Create(total, resultFiles);
            }, o =>
            {
                if (o.Error == null)
                {
                    CurrentObjectList = o.Result.Item2;
                    TotalCount = o.Result.Item1;
                    SuggestItemSource.Clear();
                    // Suggestions exist only on page one. With ten items, the first four become
                    // suggestions and six stay in the main list; with four or fewer, all stay in
                    // the main list and there are no suggestions.
                    if (TotalCount > 0 && this.PageIndex == 1)
                    {
                        if (CurrentObjectList != null && CurrentObjectList.Count > 4)
                        {
                            var tempLists = new ObservableCollection<ClassicResFile>(CurrentObjectList.Take(4));
                            int id = 1;
                            // One distinct background number per suggestion, in the range 1 to 12.
                            var numberList = GenerateNumber(tempLists.Count);
                            foreach (var file in tempLists)
                            {
                                // Suggestions are copies, with Index counting 1 to 4 and a
                                // background image chosen by the random number at the same
                                // position.
                                var suggestRes = new ClassicResFile(file, true)
                                {
                                    ItemAction = DropDownCommon,
                                    IsSuggest = true,
                                    Index = id,
                                    IsCollectEnble = true,
                                    SuggestImgBack = new BitmapImage(new Uri(string.Format("/TeacherAssistant;component/Images/NewImage/CommonBig/SuggestBack{0}.png", numberList[id - 1]), UriKind.Relative))
                                };
                                // The list was cleared above and at most four items are taken, so
                                // at most four cards are added.
                                if (SuggestItemSource.Count < 4)
                                {
                                    SuggestItemSource.Add(suggestRes);
                                }
                                id++;
                            }
                            //移除匹配到的元素
                            CurrentObjectList = new ObservableCollection<ClassicResFile>(CurrentObjectList.Skip(4));
                        }
                        else
                        {
                            SuggestItemSource = new ObservableCollection<ClassicResFile>();
                        }
                    }
                }
                else
                {
                    // On a failed query the page is emptied rather than keeping the previous
                    // results.
                    TotalCount = 0;
                    CurrentObjectList.Clear();
                    SuggestItemSource.Clear();
                }
            });
        }


        /// <summary>
        /// 生成机制随机数
        /// </summary>
        public List<int> GenerateNumber(int count)
        {
            // Returns count distinct values from 1 to 12, since Next's upper bound 13 is excluded;
            // count must not exceed 12 or the loop cannot finish. For count 4 a possible result is
            // 7, 2, 11, 5.
            List<int> list = new List<int>(count);
            Random ran = new Random();
            int ranNum = 0;
            while (list.Count < count)
            {
                ranNum = ran.Next(1, 13);
                // Repeats are rejected and drawn again, which keeps the values distinct.
                if (!list.Contains(ranNum))
                {
                    list.Add(ranNum);
                }
            }
            return list;
        }

        /// <summary>
        /// 查询需要的 
        /// </summary>
        public void QueryYouNeedItemList()
        {
            // Fetches up to four pushed resources for the current chapter (page 1, size 4) as
            // suggestion cards.
            AsyncHelper.DoAsync(() =>
            {
                return PreResourceManager.Instance.GetMyPushClassicResource(SelectedChapter.ChapterId, 1, 4, false);
            }, r =>
            {
                if (r.Error == null)
                {
                    var data = r.Result;
                    if (data.DataList != null && data.DataList.Count > 0)
                    {
                        int id = 1;
                        var numberList = GenerateNumber(data.DataList.Count);
                        foreach (var classicFile in data.DataList)
                        {
                            var suggestRes = new ClassicResFile(classicFile, true)
                            {
                                ItemAction = DropDownCommon,
                                IsSuggest = true,
                                Index = id,
                                IsCollectEnble = true,
                                SuggestImgBack = new BitmapImage(new Uri(string.Format("/TeacherAssistant;component/Images/NewImage/CommonBig/SuggestBack{0}.png", numberList[id - 1]), UriKind.Relative))
                            };
                            // The list is not cleared first, so new cards are added only while
                            // fewer than four are present.
                            if (SuggestItemSource.Count < 4)
                            {
                                SuggestItemSource.Add(suggestRes);
                            }
                            id++;
                        }
                    }
                    else
                    {
                        // An empty reply swaps in a new empty collection; a failed call changes
                        // nothing and is not logged.
                        SuggestItemSource = new ObservableCollection<ClassicResFile>();
                    }
                }
            });
        }

        /// <summary>
        /// Required override; this view model does no work when the view loads.
        /// </summary>
        protected override void Load(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Required override; nothing is released when the view unloads.
        /// </summary>
        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Takes an argument it does not use and reloads with the current filters and page.
        /// </summary>
        public void RefreshView(object o)
        {
            QueryData();
        }
        /// <summary>
        /// Only sends the paging tracking code; it does not itself reload the page.
        /// </summary>
        public override void PageSwitch()
        {
            MessageQueueManage.MessageQueue("JCZY-PC096"/*翻页*/);
        }
    }
}
