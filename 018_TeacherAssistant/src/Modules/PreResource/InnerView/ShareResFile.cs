using System;
using System.Collections.ObjectModel;
using System.Windows;
using Quanevel.Common.NetTask;
using System.Windows.Input;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;

namespace TeacherAssistant.Modules.PreResource.InnerView
{
    /// <summary>
    /// 共享资源（及集备资源）列表项：一条平台资源和它的菜单（收藏、下载、取消分享）
    /// </summary>
    public class ShareResFile : ResFile
    {
        /// <summary>Handles a menu choice; the item's Key tells the actions apart.</summary>
        public Action<CbxMainItem, ShareResFile> ItemAction;

        /// <summary>
        /// A copy of res for the list; with initMenu its menu (收藏 with the count, 下载) is built.
        /// </summary>
        public ShareResFile(ResFile res, bool initMenu) : base(res)
        {
            var share = res as ShareResFile;
            if (share != null)
            {
                LocalRes = share.LocalRes;
                IsCollected = share.IsCollected;
                ItemAction = share.ItemAction;
            }
            if (initMenu)
            {
                InitCbxSource();
            }
        }

        /// <summary>The item's menu, tips and download as shown (bound as Transport.*).</summary>
        public TransportViewModel Transport { get; } = new TransportViewModel();

        /// <summary>收藏 (Key "1", its count appended), 下载 ("2"), 取消分享 ("3").</summary>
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

        /// <summary>A menu entry (CbxSource) chosen on the item: ItemAction handles it.</summary>
        public ICommand MenuCommand
        {
            get { return new DelegateCommand<CbxMainItem>(item => ItemAction?.Invoke(item, this)); }
        }

        public bool IsCollected { get; set; }

        /// <summary>The local copy (集备资源 uploaded from this computer).</summary>
        public LocalRes LocalRes { get; set; }

        public Visibility VisYourNeedTab { get; set; }

        public Visibility VisScoreArea { get; set; }

        public string ShowSpaceUrl { get; set; }

        /// <summary>
        /// Downloads the file to saveFileName (see ResFile.StartDownload); unless quiet, the item
        /// tells when it is done or failed.
        /// </summary>
        public void ActionToDownload(TeachingChapter chapter, string saveFileName, string downType, Action completedAction = null, bool isQuiet = false)
        {
            var task = StartDownload(chapter, saveFileName, downType, completedAction);
            Transport.DownloadNetTask = task;
            Transport.ProgressState = TaskState.Queued;
            if (!isQuiet)
            {
                ShowAsyncTipsWorking("下载中，请稍候...");
                task.Completed += t => Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowAsyncTipsCallback("下载完成", true)));
                task.NetError += t => Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowAsyncTipsCallback("下载失败！", false)));
            }
        }

        private void InitCbxSource()
        {
            CbxSource.Clear();
            CbxSource.Add(new CbxMainItem { Key = "1", Name = "收藏", AppendValue = CollectedCount.ToString() });
            CbxSource.Add(new CbxMainItem { Key = "2", Name = "下载" });
            // Only the creator cancels a share, from the 集备资源 menu (share type "1").
            CbxSource.Add(new CbxMainItem { Key = "3", Name = "取消分享", IsVisibile = CreatorId == App.User.UserId && ShareType == "1" ? Visibility.Visible : Visibility.Collapsed });
        }
    }
}
