/*
 * Drives the paged list of courseware shared by other teachers. QueryData fetches one page for the
 * selected chapter, share scope and sort order, and wraps each item as a ShareCourseware whose
 * drop-down action leads back to DropDownCommon. Collecting starts from two places: the comment
 * dialog opened by Preview raises CollectHandler, and the drop-down calls
 * ActionToCollectCourseware. Both ask CoursewareManager.CollectCourseware in the background and,
 * on success, copy the item under the returned id and download it into the user's local Users
 * folder. Most actions also queue behavior-tracking codes through MessageQueueManage.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using Quanevel.Common.Utility.Logger;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Beike
{
    public class ShareCoursewareViewListModel : NavPageVMBase<InnerView.ShareCourseware>
    {
        private ICommand m_Preview;

        /// <summary>
        /// Assigned once, by InitCommandAndEvent in the constructor; the setter is private.
        /// </summary>
        public ICommand Preview
        {
            get { return m_Preview; }
            private set { m_Preview = value; }
        }

        /// <summary>
        /// Builds a new command on every read. Executing it switches the shell to the XueXi view at
        /// index 0.
        /// </summary>
        public DelegateCommand GetResourcesCommand
        {
            get
            {
                return new DelegateCommand(new Action(delegate
                    {
                        App.Shell.Select(ShellViewEnum.XueXi, 0);
                    }));
            }
        }

        /// <summary>
        /// Share scope passed to GetCoursewareList. The view changes it before calling QueryData.
        /// It is a field, so changing it raises no property notification.
        /// </summary>
        public string shareType = "6";//6为学校共享，1为省内共享，2为市内共享

        public ShareCoursewareViewListModel()
        {
            this.MainItemsType = TeacherAssistant.Controls.MainItemsType.BkgxView;
            this.InitCommandAndEvent();
        }

        private void InitCommandAndEvent()
        {
            this.Preview = new DelegateCommand<InnerView.ShareCourseware>((obj) =>
            {
                // When offline, the command shows the offline notice and returns without sending a
                // tracking code.
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }

                MessageQueueManage.MessageQueue("TBBK-PC045");
                try
                {
                    // The dialog gets the item, the string "3" and the selected chapter's id. If
                    // SelectedChapter is null, the exception is caught and logged below.
                    BeikeCommentScoreVM csVM = new BeikeCommentScoreVM(obj, "3", SelectedChapter.ChapterId);
                    // Removing before adding leaves exactly one subscription of this handler on
                    // the dialog.
                    csVM.CollectHandler -= new EventHandler<CoursewareEventArgs>(csVM_CollectHandler);
                    csVM.CollectHandler += new EventHandler<CoursewareEventArgs>(csVM_CollectHandler);
                    // The dialog is modal, so the view count below changes only after it closes.
                    csVM.ShowDialog();

                    // The local count goes up at once without waiting for the server. AddViewCount
                    // runs in the background, and an error there is only logged while the local
                    // increment stays.
                    obj.PreviewTimes += 1;
                    AsyncHelper.DoAsync(
                        () =>
                        {
                            return CoursewareManager.Instance.AddViewCount(obj.PerresId); ;
                        },
                        e =>
                        {
                            if (e.Error != null)
                            {
                                Logger.Log.Error("增加课件预览次数出错", e.Error);
                            }
                        });
                }
                catch (Exception e)
                {
                    Logger.Log.Error("预览课件时出错", e);
                }

            });
        }

        /// <summary>
        /// Handles collect requests raised by the preview dialog. The item's collect action is
        /// disabled for the whole request and enabled again in the callback, whatever the outcome.
        /// SelectedChapter is read before going async, so the download uses the chapter that was
        /// selected when collecting began.
        /// </summary>
        private void csVM_CollectHandler(object sender, CoursewareEventArgs c)
        {
            if (c.courseware != null)
            {
                c.courseware.IsCollectEnble = false;
                var sChapter = SelectedChapter;
                c.courseware.ShowAsyncTipsWorking("收藏中，请稍候...");
                AsyncHelper.DoAsync<string>(
                () =>
                {
                    // The score argument is always 0 on this path, while CollectCourseware
                    // converts the string it is given.
                    return TeacherAssistant.Services.CoursewareManager.Instance.CollectCourseware(c.courseware.Id, 0, "1", c.courseware.CreatorName);
                },
                e =>
                {
                    c.courseware.IsCollectEnble = true;
                    if (e.Error == null)
                    {
                        // Result codes: "000001" is handled as a failure and "000002" as already
                        // collected, which marks the item collected. Any other string is the id of
                        // the new copy in the user's own courseware.
                        if (e.Result == "000001")
                        {
                            c.courseware.ShowAsyncTipsCallback("收藏失败！", false);
                            Logger.Log.Error("收藏失败！", e.Error);
                        }
                        else if (e.Result == "000002")
                        {
                            c.courseware.ShowAsyncTipsCallback("该课件已收藏", false);
                            c.courseware.isCollect = "1";
                            Logger.Log.Error("该课件已收藏过！", e.Error);
                        }
                        else
                        {
                            c.courseware.ShowAsyncTipsCallback("收藏成功！", true);
                            c.courseware.isCollect = "1";
                            c.courseware.FavTimes += 1;
                            // The copy carries the new id as CourseIdForMy. It is downloaded to
                            // <app base>\Users\<user id>\Courseware\<new id>\, with a file name
                            // built from the title and the edux extension.
                            InnerView.ShareCourseware ncw = new InnerView.ShareCourseware(c.courseware);
                            ncw.CourseIdForMy = e.Result;
                            string nlocation = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, ncw.CourseIdForMy);
                            string nlocationpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, nlocation);
                            if (!Directory.Exists(nlocationpath))
                                Directory.CreateDirectory(nlocationpath);
                            string nfilename = FileHelper.FileFullName(c.courseware.Title, "edux");
                            string coursewarePath = Path.Combine(nlocationpath, nfilename);
                            ncw.ActionToDownload(sChapter, coursewarePath, "1",null);
                            // Flags the my-courseware list for refresh. This path does not run the
                            // shared-list query again, unlike CollectCourseware.
                            RefreshManager.AddToRefresh(typeof(MyCoursewareViewListModel));
                        }
                    }
                    else
                    {
                        c.courseware.ShowAsyncTipsCallback("收藏失败！", false);
                        Logger.Log.Error("收藏失败！", e.Error);
                    }
                });
            }
        }

        /// <summary>
        /// 收藏课件
        /// </summary>
        private void ActionToCollectCourseware(InnerView.ShareCourseware obj)
        {
            // Offline users get the notice and nothing is sent to the server.
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }

            // Items the current user shared cannot be collected; a message is shown and no request
            // is made.
            if (obj.UserId == App.User.UserId)
            {
                obj.ShowAsyncTipsCallback("不能收藏自己分享的课件！", false);
                return;
            }
            this.CollectCourseware(obj, "0");
            // The refresh is requested as soon as the request starts, not after it succeeds.
            RefreshManager.AddToRefresh(typeof(MyCoursewareViewListModel));
        }

        /// <summary>
        /// collectionScore must parse as an integer. Convert.ToInt32 runs inside the background
        /// call, so a bad value comes back as e.Error, while the outer catch covers the synchronous
        /// steps.
        /// </summary>
        private void CollectCourseware(InnerView.ShareCourseware courseware, string collectionScore)
        {
            // Reads the chapter before the async call, so the later download uses the chapter
            // selected now.
            var sChapter = SelectedChapter;
            try
            {
                courseware.ShowAsyncTipsWorking("收藏中，请稍候...");
                AsyncHelper.DoAsync<string>(
                    () => TeacherAssistant.Services.CoursewareManager.Instance.CollectCourseware(courseware.Id, Convert.ToInt32(collectionScore), "1", courseware.CreatorName), e =>
                    {
                        if (e.Error == null)
                        {
                            if (e.Result == "000001")
                            {
                                Logger.Log.Error("收藏失败！", e.Error);
                                courseware.ShowAsyncTipsCallback("收藏失败！", false);
                            }
                            else if (e.Result == "000002")
                            {
                                Logger.Log.Error("该课件已收藏过！", e.Error);
                                courseware.ShowAsyncTipsCallback("该课件已收藏过！", false);
                            }
                            else
                            {
                                courseware.FavTimes += 1;
                                courseware.ShowAsyncTipsCallback("收藏成功！", true);
                                // The fly-to-tab animation runs only when the item has an image
                                // control to start from.
                                if (courseware.ImageControl != null)
                                    MainWindowSbUtility.Instance.StartSbBySize80_50(courseware.ImageControl,
                                        new BitmapImage(new Uri("../../Images/ImgMain/kejianGray.png",UriKind.Relative)),AnimationFlyEnum.Tab1);
                                InnerView.ShareCourseware ncw = new InnerView.ShareCourseware(courseware);
                                ncw.CourseIdForMy = e.Result;
                                string nlocation = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, ncw.CourseIdForMy);
                                string nlocationpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, nlocation);
                                if (!Directory.Exists(nlocationpath))
                                    Directory.CreateDirectory(nlocationpath);
                                string nfilename = FileHelper.FileFullName(courseware.Title, "edux");
                                string coursewarePath = Path.Combine(nlocationpath, nfilename);
                                ncw.ActionToDownload(sChapter, coursewarePath, "1",null);
                                // Runs the query again so the shared list reloads from the server
                                // after a successful collect.
                                QueryData();
                            }
                        }
                        else
                        {
                            Logger.Log.Error("收藏失败！", e.Error);
                            courseware.ShowAsyncTipsCallback("收藏失败！", false);
                        }
                    });
            }
            catch (Exception e)
            {
                courseware.ShowAsyncTipsCallback("收藏失败！", false);
                Logger.Log.Error("收藏课件出错", e);
            }
        }

        protected override void Load(object sender, RoutedEventArgs e)
        {

        }

        protected override void UnLoad(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Only key "1" of an item's drop-down collects it; other keys do nothing.
        /// </summary>
        private void DropDownCommon(Models.CbxMainItem item, InnerView.ShareCourseware res)
        {
            if (item.Key == "1")
            {
                MessageQueueManage.MessageQueue("TBBK-PC046");
                this.ActionToCollectCourseware(res);
            }
        }

        //查询数据
        public override void QueryData()
        {
            // Fetches in the background with the busy state on. Offline, it returns an agent with
            // a null DataList, which takes the empty branch and sets TotalCount to 0.
            this.DoAsyncWithBusy(
                () =>
                {
                    if (App.IsOnline)
                    {
                        return TeacherAssistant.Services.CoursewareManager.Instance.GetCoursewareList(this.SelectedChapter.ChapterId, this.shareType, this.OrderByItem.Key, "1", this.PageIndex, this.PageSize);
                    }
                    return new PageListAgent<Models.Beike.Courseware>() { DataList = null };
                },
                e =>
                {
                    if (e.Error == null)
                    {
                        // Each result is wrapped and wired to DropDownCommon, and
                        // CurrentObjectList is replaced by a new collection rather than refilled
                        // in place.
                        if (e.Result.DataList != null && e.Result.DataList.Count > 0)
                        {
                            var newresults = new ObservableCollection<InnerView.ShareCourseware>();
                            InnerView.ShareCourseware item;
                            foreach (Models.Beike.Courseware c in e.Result.DataList)
                            {
                                item = new InnerView.ShareCourseware(c);
                                item.ItemAction = DropDownCommon;
                                newresults.Add(item);
                            }
                            this.CurrentObjectList = newresults;
                            // TotalCount is the server's record count, not the number of items on
                            // this page.
                            this.TotalCount = e.Result.PageInfo.RecordCount;
                        }
                        else
                        {
                            this.CurrentObjectList = new ObservableCollection<InnerView.ShareCourseware>();
                            this.TotalCount = 0;
                        }
                    }
                    else
                    {
                        // On error, the current collection is cleared in place and TotalCount
                        // keeps its old value.
                        this.CurrentObjectList.Clear();
                        Logger.Log.Error("获取共享课件失败！", e.Error);
                    }
                });
            // Runs right after the query is started, before its result arrives. Sort keys "1" to
            // "5" queue tracking codes, key "3" queues two, and any other key queues none.
            switch (this.OrderByItem.Key)
            {
                case "1":
                    MessageQueueManage.MessageQueue("TBBK-PC049");
                    break;
                case "2":
                    MessageQueueManage.MessageQueue("TBBK-PC048");
                    break;
                case "3":
                    MessageQueueManage.MessageQueue("TBBK-PC050");
                    MessageQueueManage.MessageQueue("TBBK-PC075");
                    break;
                case "4":
                    MessageQueueManage.MessageQueue("TBBK-PC076");
                    break;
                case "5":
                    MessageQueueManage.MessageQueue("TBBK-PC077");
                    break;
            }
        }

        //供刷新视图调用的
        public void RefreshView(object o)
        {
            // The argument is ignored; this does the same as calling QueryData.
            this.QueryData();
        }

        public override void PageSwitch()
        {
            // This override only queues a tracking code.
            MessageQueueManage.MessageQueue("TBBK-PC047");
        }
    }
}
