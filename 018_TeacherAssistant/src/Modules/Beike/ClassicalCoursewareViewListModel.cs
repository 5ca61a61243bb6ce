/*
 * Backs a paged list of classical courseware for the selected chapter. QueryData fetches one page
 * from CoursewareManager when online, wraps each item as a ShareCourseware and attaches
 * DropDownCommon as the item's menu action. Preview opens a score dialog whose collect event lands
 * in csVM_CollectHandler, while the menu path goes through ActionToCollectCourseware and
 * CollectCourseware. Both collect paths send the request asynchronously and read the returned
 * code. On success they download the courseware into a per-user folder, and the paths also flag
 * MyCoursewareViewListModel for refresh. Preview and the menu action check App.IsOnline first.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Modules.Beike.InnerView;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Beike
{
    /// <summary>
    /// The paging state (SelectedChapter, OrderByItem, PageIndex, PageSize, CurrentObjectList,
    /// TotalCount) comes from NavPageVMBase and is read by QueryData and by both collect paths.
    /// </summary>
    public class ClassicalCoursewareViewListModel : NavPageVMBase<ShareCourseware>
    {
        private ICommand previewCommand;
        private ICommand collectCommand;

        /// <summary>
        /// The view binds to this command; its argument is the ShareCourseware row being previewed.
        /// </summary>
        public ICommand Preview
        {
            get { return previewCommand; }
            private set { previewCommand = value; }
        }

        public ICommand Collect
        {
            get { return collectCommand; }
            private set { collectCommand = value; }
        }

        public ClassicalCoursewareViewListModel()
        {
            this.InitCommandAndEvent();
        }

        private void InitCommandAndEvent()
        {
            #region 初始化下拉按钮的响应事件

            Preview = new DelegateCommand<ShareCourseware>(obj =>
                {
                    // When offline, the snackbar is shown and nothing is opened, queued or
                    // counted.
                    if (!App.IsOnline)
                    {
                        App.ShowUnOnlineSb();
                        return;
                    }
                    MessageQueueManage.MessageQueue("TBBK-PC045");

                    try
                    {
       
                        // The dialog is built for the clicked courseware with the literal "4" and
                        // the current chapter id; if SelectedChapter is null this throws, and the
                        // catch below logs it.
                        BeikeCommentScoreVM viewModel = new BeikeCommentScoreVM(obj, "4", SelectedChapter.ChapterId);

                        //防止重复注册
                        viewModel.CollectHandler -= csVM_CollectHandler;
                        viewModel.CollectHandler += csVM_CollectHandler;
                        viewModel.ShowDialog();
                        

                        //课件浏览次数+1
                      
                        obj.PreviewTimes += 1;
                        //异步将该课件浏览次数+1
                        AsyncHelper.DoAsync(() => CoursewareManager.Instance.AddViewCount(obj.PerresId),
                                            e =>
                                            {
                                                // PreviewTimes has already been raised locally; a
                                                // failed server-side increment is only logged.
                                                if (e.Error != null)
                                                {
                                                    Quanevel.Common.Utility.Logger.Log.Error("增加课件预览次数出错", e.Error);
                                                }
                                            }
                                            );
                    }
                    catch (Exception ex)
                    {
                        // Only exceptions raised while building or showing the dialog or starting
                        // the async call reach this catch; errors from the view-count request
                        // arrive in e.Error above.
                        Log.Error("预览课件时出错", ex);
                    }
                }
                );

            Collect = new DelegateCommand<ShareCourseware>(obj =>
            {

            }
               );

            #endregion
        }
        /// <summary>
        /// 精品课件下拉菜单只有‘收藏’
        /// </summary>
        /// <param name="res">当前选中课件</param>
        /// <param name="item">选中菜单</param>
        private void DropDownCommon(CbxMainItem item, ShareCourseware res)
        {
            // Only menu key "1" is handled; any other key does nothing.
            if (item.Key == "1")
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                MessageQueueManage.MessageQueue("TBBK-PC063");
                ActionToCollectCourseware(res);
              
            }
        }

        #region 课件评分回调事件

        private void csVM_CollectHandler(object sender, CoursewareEventArgs c)
        {
            if (c.courseware != null)
            {
                // The chapter is captured now, so the download uses the chapter that was selected
                // when collecting began, even if the selection changes before the callback runs.
                var sChapter = SelectedChapter;
                // The collect button stays disabled while the request is running and is re-enabled
                // first thing in the callback, whatever the outcome.
                c.courseware.IsCollectEnble = false;

                c.courseware.ShowAsyncTipsWorking("收藏中，请稍候...");

                // This path always sends a score of 0.
                AsyncHelper.DoAsync(() => CoursewareManager.Instance.CollectClassicalCourseware(c.courseware.Id,0),
                                    e =>
                                    {
                                        c.courseware.IsCollectEnble = true;

                                        if (e.Error == null)
                                        {
                                            // The returned string is either a status or an id:
                                            // "000001" is reported as a failure, "000002" as
                                            // already collected (the item is then marked
                                            // collected), and any other value is taken as the new
                                            // id of the user's own copy.
                                            if (e.Result == "000001")
                                            {
                                                c.courseware.ShowAsyncTipsCallback("收藏失败！", false);
                                                Log.Error("收藏失败！", e.Error);
                                                return;
                                            }
                                            else if (e.Result == "000002")
                                            {
                                                c.courseware.ShowAsyncTipsCallback("该课件已收藏", false);
                                                c.courseware.isCollect = "1";
                                                Log.Error("该课件已收藏过！", e.Error);
                                                return;
                                            }
                                            else
                                            {
                                                c.courseware.ShowAsyncTipsCallback("收藏成功！", true);
                                                c.courseware.isCollect = "1";
                                                c.courseware.FavTimes += 1;
                                                // The copy, not the listed item, carries the new id
                                                // into the download.
                                                var newShareCour = new ShareCourseware(c.courseware);
                                                newShareCour.CourseIdForMy = e.Result;

                                                var confPath = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId,newShareCour.CourseIdForMy);
                                                // Example: UserId 42 and result "7781" give the
                                                // folder Users\42\Courseware\7781 under the
                                                // directory of the executing assembly, which is
                                                // created if it is missing.
                                                var coursewareDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), confPath);
                                                if (!Directory.Exists(coursewareDir))
                                                    Directory.CreateDirectory(coursewareDir);
                                                // The file name comes from FileHelper.FileFullName
                                                // with the courseware title and "edux", and the file
                                                // is placed inside that folder.
                                                var fName = FileHelper.FileFullName(c.courseware.Title, "edux");
                                                var fileUrl = Path.Combine(coursewareDir, fName);
                                                //下载课件
                                                newShareCour.ActionToDownload(sChapter, fileUrl, "1");
                                                // Only the success branch flags the personal
                                                // courseware list for refresh.
                                                RefreshManager.AddToRefresh(typeof(MyCoursewareViewListModel));
                                            }
                                        }
                                        else
                                        {
                                            // A failed request lands here instead of in the
                                            // result-code checks.
                                            c.courseware.ShowAsyncTipsCallback("收藏失败！", false);
                                            Log.Error("收藏失败！", e.Error);
                                        }
                                    });
            }
        }

        #endregion

        /// <summary>
        /// 单个课件收藏功能
        /// </summary>
        /// <param name="obj"></param>
        private void ActionToCollectCourseware(ShareCourseware obj)
        {
            CollectCourseware(obj, "0");
            // This flag is set right after CollectCourseware returns, without checking the outcome
            // of the request.
            RefreshManager.AddToRefresh(typeof(MyCoursewareViewListModel));
        }

        /// <summary>
        /// 收藏课件
        /// </summary>
        /// <param name="courseware"></param>
        /// <param name="collectionScore">课件评分[1-100]</param>
        private void CollectCourseware(ShareCourseware courseware, string collectionScore)
        {
            // The chapter is captured before the async call, just as in csVM_CollectHandler.
            var sChapter = SelectedChapter;
            try
            {
                courseware.ShowAsyncTipsWorking("收藏中，请稍候...");

                AsyncHelper.DoAsync(() => CoursewareManager.Instance.CollectClassicalCourseware(courseware.Id,System.Convert.ToInt32(collectionScore)),
                                    e =>
                                    {
                                        if (e.Error == null)
                                        {
                                            // The result codes are the same as in
                                            // csVM_CollectHandler, with two differences: "000002"
                                            // does not mark the item collected here, and on
                                            // success the fly animation plays when ImageControl is
                                            // set and the page is reloaded through QueryData.
                                            if (e.Result == "000001")
                                            {
                                                Log.Error("收藏失败！", e.Error);
                                                courseware.ShowAsyncTipsCallback("收藏失败！", false);
                                                return;
                                            }
                                            else if (e.Result == "000002")
                                            {
                                                Log.Error("该课件已收藏过！", e.Error);
                                                courseware.ShowAsyncTipsCallback("该课件已收藏过！", false);
                                                return;
                                            }
                                            else
                                            {
                                                //imagecontrol进行动画结束之后反馈
                                                courseware.ShowAsyncTipsCallback("收藏成功！", true);
                                               
                                                //为了要资料库图标变灰，从而验证状态的切换
                                                if (courseware.ImageControl != null)
                                                    MainWindowSbUtility.Instance.StartSbBySize80_50 (courseware.ImageControl, new BitmapImage (new Uri ("../../Images/ImgMain/kejianGray.png", UriKind.Relative)), AnimationFlyEnum.Tab1,0);

                                                //更新本地数据库cv_CourseDownloaded,课件库状态
                                                var newShareCour = new ShareCourseware(courseware);
                                                newShareCour.CourseIdForMy = e.Result;

                                                // This builds the same per-user folder layout as the
                                                // other collect path, keyed by the id the server
                                                // returned.
                                                var confPath = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, newShareCour.CourseIdForMy);
                                                var coursewareDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), confPath);
                                                if (!Directory.Exists(coursewareDir))
                                                    Directory.CreateDirectory(coursewareDir);
                                                var fName = FileHelper.FileFullName(courseware.Title, "edux");
                                                var fileUrl = Path.Combine(coursewareDir, fName);

                                                //下载课件
                                                newShareCour.ActionToDownload(sChapter, fileUrl, "1");

                                                //刷新本地个人资料库
                                                QueryData();


                                            }
                                        }
                                        else
                                        {
                                            Log.Error("收藏失败！", e.Error);
                                            courseware.ShowAsyncTipsCallback("收藏失败！", false);
                                        }

                                    });

            }
            catch (Exception ex)
            {
                // This catches exceptions raised while showing the working tip or starting the
                // request; errors from the request itself arrive through e.Error.
                courseware.ShowAsyncTipsCallback("收藏失败！", false);
                Log.Error("收藏课件出错", ex);
            }

        }

        #region 刷新部分
        protected override void Load(object sender, RoutedEventArgs e)
        {
        }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
        }

        public override void QueryData()
        {

            this.DoAsyncWithBusy(() =>
                {

                    // When offline, a page agent with a null DataList is returned, so the callback
                    // takes the empty branch and shows no rows.
                    if (App.IsOnline)
                    {
                        // The call passes the chapter id, null, the sort key, "3" and the paging
                        // position from the base class.
                        return CoursewareManager.Instance.GetCoursewareList(SelectedChapter.ChapterId, null, OrderByItem.Key, "3", PageIndex, PageSize);
                    }
                    else
                    {
                        return new PageListAgent<Courseware>
                        {
                            DataList = null
                        };
                    }
                }
                    , e =>
                    {

                        if (e.Error == null)
                        {
                            // PageInfo is read only when rows came back, so the offline agent,
                            // which has no PageInfo set, never reaches it.
                            if (e.Result.DataList != null && e.Result.DataList.Count > 0)
                            {
                                // UploadTime is overwritten with UpdateDate on every row before
                                // the rows are wrapped.
                                e.Result.DataList.ForEach(o => o.UploadTime = o.UpdateDate);
                                var source = new ObservableCollection<ShareCourseware>();
                                foreach (var item in e.Result.DataList)
                                {
                                    var res = new ShareCourseware(item);
                                    // Each row gets DropDownCommon as its menu handler, so a menu
                                    // click calls back into this view model.
                                    res.ItemAction = DropDownCommon;
                                    source.Add(res);
                                }
                                // A new collection is assigned instead of refilling the old one,
                                // which replaces the bound list in one step.
                                CurrentObjectList = source;
                                TotalCount = e.Result.PageInfo.RecordCount;
                            }
                            else
                            {
                                CurrentObjectList = new ObservableCollection<ShareCourseware>();
                                TotalCount = 0;
                            }
                        }
                        else
                        {
                            // On error the existing collection is emptied in place, and TotalCount
                            // keeps its previous value.
                            CurrentObjectList.Clear();
                            Log.Error("获取精品课件失败！", e.Error);
                        }
                    }
                    );
            // The behavior code for the sort key is queued right after DoAsyncWithBusy is called,
            // whether or not data arrives; key "3" queues two codes and any other key queues none.
            switch (OrderByItem.Key)
            {
                case "1":
                    MessageQueueManage.MessageQueue("TBBK-PC065");
                    break;
                case "2":
                    MessageQueueManage.MessageQueue("TBBK-PC064");
                    break;
                case "3":
                    MessageQueueManage.MessageQueue("TBBK-PC066");
                    MessageQueueManage.MessageQueue("TBBK-PC078");
                    break;
                case "4":
                    MessageQueueManage.MessageQueue("TBBK-PC079");
                    break;
                case "5":
                    MessageQueueManage.MessageQueue("TBBK-PC080");
                    break;
                default:
                    break;
            }
        }

        public void RefreshView(object o)
        {
            // Reloads with the current chapter, sort key and page; the argument is ignored.
            QueryData();
        }

        public override void PageSwitch()
        {
            // Switching pages only queues a behavior code here; this method starts no reload.
            MessageQueueManage.MessageQueue("TBBK-PC061");
        }


        #endregion


    }
}
