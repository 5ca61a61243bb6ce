using System;
using System.Collections.ObjectModel;
using System.Windows;
using Quanevel.Common.NetTask;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.Beike;

namespace TeacherAssistant.Modules.Beike.InnerView
{
    /// <summary>
    /// 共享课件（及精品课件）列表项：一个平台课件和它的菜单（收藏）、预览和收藏次数
    /// </summary>
    public class ShareCourseware : Courseware
    {
        /// <summary>Handles a menu choice; the item's Key tells the actions apart.</summary>
        public Action<CbxMainItem, ShareCourseware> ItemAction;

        /// <summary>A copy of res for the list (a ShareCourseware keeps its counts and menu action).</summary>
        public ShareCourseware(Courseware res)
        {
            foreach (var p in typeof(Courseware).GetProperties())
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                    p.SetValue(this, p.GetValue(res, null), null);
            }
            var share = res as ShareCourseware;
            if (share != null)
            {
                UserId = share.UserId;
                PreviewTimes = share.PreviewTimes;
                FavTimes = share.FavTimes;
                isCollect = share.isCollect;
                ItemAction = share.ItemAction;
            }
            CbxSource.Add(new CbxMainItem { Key = "1", Name = "收藏" });
        }

        /// <summary>The sharer.</summary>
        public string UserId { get; set; }

        private int _PreviewTimes;
        public int PreviewTimes
        {
            get { return _PreviewTimes; }
            set { _PreviewTimes = value; RaisePropertyChanged("PreviewTimes"); }
        }

        private int _FavTimes;
        public int FavTimes
        {
            get { return _FavTimes; }
            set { _FavTimes = value; RaisePropertyChanged("FavTimes"); }
        }

        private string _isCollect;
        /// <summary>"1" once the user collected it.</summary>
        public string isCollect
        {
            get { return _isCollect; }
            set { _isCollect = value; RaisePropertyChanged("isCollect"); }
        }

        private bool _IsCollectEnble = true;
        public bool IsCollectEnble
        {
            get { return _IsCollectEnble; }
            set { _IsCollectEnble = value; RaisePropertyChanged("IsCollectEnble"); }
        }

        /// <summary>The item's menu, tips and download as shown (bound as Transport.*).</summary>
        public TransportViewModel Transport { get; } = new TransportViewModel();

        public ObservableCollection<CbxMainItem> CbxSource { get { return Transport.CbxSource; } }

        /// <summary>The element the fly-to-menu animation starts from.</summary>
        public object ImageControl
        {
            get { return Transport.ImageControl; }
            set { Transport.ImageControl = value; }
        }

        public void ShowAsyncTipsWorking(string text)
        {
            Transport.ShowAsyncTipsWorking(text);
        }

        public void ShowAsyncTipsCallback(string text, bool succeed)
        {
            Transport.ShowAsyncTipsCallback(text, succeed);
        }

        /// <summary>
        /// Downloads the courseware to saveFileName as the user's copy (CourseIdForMy, see
        /// CoursewareDownloadTaskInfo); the item tells when it is done or failed.
        /// </summary>
        public void ActionToDownload(TeachingChapter chapter, string saveFileName, string downType, Action completedAction = null)
        {
            string uri = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}", AppConfig.DownCoursewareUrl, ResId, App.User.USessionId, App.User.PlatformCode);
            var info = new CoursewareDownloadTaskInfo().Create(uri, Title.Trim() + ".edux", saveFileName, this, App.User, chapter, downType);
            var task = TransportService.AddToDownload(info, t => completedAction?.Invoke());
            Transport.DownloadNetTask = task;
            Transport.ProgressState = TaskState.Queued;
            task.Completed += t => Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowAsyncTipsCallback("下载完成", true)));
            task.NetError += t => Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowAsyncTipsCallback("下载失败！", false)));
        }
    }
}
