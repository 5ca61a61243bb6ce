using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Quanevel.Common.NetTask;
using System.Windows.Input;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Modules.PreResource.InnerView
{
    /// <summary>
    /// The view model of one classic (or educational cloud) resource: the platform's ClassicFile,
    /// the ResFile filed in the library when it is collected or downloaded, and its menu.
    /// </summary>
    public class ClassicResFile : TransportViewModel
    {
        /// <summary>Handles a menu choice (Key "1" collects, "2" downloads).</summary>
        public Action<CbxMainItem, ClassicResFile> ItemAction;

        public ClassicResFile(ClassicFile file, bool initMenu)
        {
            CourseIdClassic = file.CourseId;
            resIdList = file.ResIdList ?? new List<string>();
            ProductCode = file.ProductCode;
            CollectedCount = file.CollectedCount;
            ViewCount = file.ViewCount;
            Res = new ResFile
            {
                CourseId = file.CourseId,
                ResId = resIdList.FirstOrDefault(),
                Title = file.Title,
                Intro = file.Intro,
                FileExt = file.FileExt,
                FileSize = file.FileSize,
                FileLength = file.FileLength,
                Fid = file.Fid,
                Md5 = file.Md5,
                ThumbnailUrl = file.ThumbnailUrl,
                ClassfiitonId = file.ClassfiitonId,
                CreatorName = file.CreatorName,
                CreateTime = file.CreateTime,
                Source = "2",
                CollectedCount = file.CollectedCount,
                ViewCount = file.ViewCount,
                DownCount = file.DownCount
            };
            if (initMenu) InitCbxSource();
        }

        /// <summary>A copy of file for another list (the suggestions) or for filing; Res is copied too.</summary>
        public ClassicResFile(ClassicResFile file, bool initMenu)
        {
            CourseIdClassic = file.CourseIdClassic;
            resIdList = file.resIdList;
            ProductCode = file.ProductCode;
            CollectedCount = file.CollectedCount;
            ViewCount = file.ViewCount;
            IsCollected = file.IsCollected;
            ItemAction = file.ItemAction;
            Res = new ResFile(file.Res);
            if (initMenu) InitCbxSource();
        }

        public ResFile Res { get; private set; }

        public string Title { get { return Res.Title; } }

        public string FileExt { get { return Res.FileExt; } }

        public string CreatorName { get { return Res.CreatorName; } }

        public string CourseIdClassic { get; set; }

        public List<string> resIdList { get; set; }

        public string ProductCode { get; set; }

        private int _CollectedCount;
        public int CollectedCount
        {
            get { return _CollectedCount; }
            set { _CollectedCount = value; this.RaisePropertyChanged(r => r.CollectedCount); }
        }

        private int _ViewCount;
        public int ViewCount
        {
            get { return _ViewCount; }
            set { _ViewCount = value; this.RaisePropertyChanged(r => r.ViewCount); }
        }

        /// <summary>A menu entry (CbxSource) chosen on the item: ItemAction handles it.</summary>
        public ICommand MenuCommand
        {
            get { return new DelegateCommand<CbxMainItem>(item => ItemAction?.Invoke(item, this)); }
        }

        private bool _IsCollected;
        public bool IsCollected
        {
            get { return _IsCollected; }
            set { _IsCollected = value; this.RaisePropertyChanged(r => r.IsCollected); }
        }

        /// <summary>The element the fly-to-menu animation starts from (a suggestion's image).</summary>
        public new UIElement ImageControl
        {
            get { return base.ImageControl as UIElement; }
            set { base.ImageControl = value; }
        }

        /// <summary>"true" once collected from this list.</summary>
        public string Collect { get; set; }

        /// <summary>Shown among the four suggestions at the top of the first page.</summary>
        public bool IsSuggest { get; set; }

        public int Index { get; set; }

        public bool IsCollectEnble { get; set; }

        public ImageSource SuggestImgBack { get; set; }

        /// <summary>Downloads Res; the item shows the task.</summary>
        public void ActionToDownload(TeachingChapter chapter, string saveFileName, string downType, Action completedAction = null)
        {
            DownloadNetTask = Res.StartDownload(chapter, saveFileName, downType, completedAction);
            ProgressState = TaskState.Queued;
        }

        protected override void InitCbxSource()
        {
            CbxSource.Clear();
            CbxSource.Add(new CbxMainItem { Key = "1", Name = "收藏", AppendValue = CollectedCount.ToString() });
            CbxSource.Add(new CbxMainItem { Key = "2", Name = "下载" });
        }

        protected override void CbxChange(CbxMainItem item)
        {
            ItemAction?.Invoke(item, this);
        }
    }
}
