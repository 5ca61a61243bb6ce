using System;
using System.IO;
using System.Windows;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Models;
using TeacherAssistant.Models.PreResource;
using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Modules.PreResource;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.ResBase
{
    /// <summary>
    /// The view model of one of my resources: the platform record, its local copy and whether
    /// the copy was changed (then it is uploaded again). Its upload shows on Transport.
    /// </summary>
    public class ResFileModel : NotifyBase
    {
        public ResFileModel(ResFile res, MyResourcesViewModel parent)
        {
            Res = res;
            Parent = parent;
            // An upload still running is only local; everything else comes from the platform.
            _ResFileState = res.IsNewUpload ? ResFileState.LocalNew : ResFileState.Net;
        }

        public ResFile Res { get; private set; }

        /// <summary>The upload of a changed copy and its tips, as shown (bound as Transport.*).</summary>
        public TransportViewModel Transport { get; } = new TransportViewModel();

        public TaskState ProgressState
        {
            get { return Transport.ProgressState; }
        }

        public MyResourcesViewModel Parent { get; private set; }

        private LocalRes _LocalRes;
        public LocalRes LocalRes
        {
            get { return _LocalRes; }
            set { _LocalRes = value; this.RaisePropertyChanged(r => r.LocalRes); }
        }

        private ResFileState _ResFileState;
        public ResFileState ResFileState
        {
            get { return _ResFileState; }
            set { _ResFileState = value; OnRaisePropertyChanged(); }
        }

        private ResSyncState _ResSyncState;
        public ResSyncState ResSyncState
        {
            get { return _ResSyncState; }
            set { _ResSyncState = value; this.RaisePropertyChanged(r => r.ResSyncState); }
        }

        /// <summary>
        /// Compares the local copy with the platform's md5: a changed copy is LocalNew (and its
        /// new md5 is recorded), an unchanged one Same.
        /// </summary>
        public void CheckMd5AndUpdate()
        {
            try
            {
                string md5 = SerializableHelper.GetMD5HashFromFile(LocalRes.FileFullPath);
                if (md5 != LocalRes.Md5)
                {
                    LocalRes.Md5 = md5;
                    PreResourceManager.Instance.UpdateLocalRes(LocalRes);
                }
                if (Res.IsNewUpload) return;
                ResFileState = string.IsNullOrEmpty(Res.Md5) || Res.Md5 == md5 ? ResFileState.Same : ResFileState.LocalNew;
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }

        /// <summary>Tells the view the state-bound values changed.</summary>
        public void OnRaisePropertyChanged()
        {
            this.RaisePropertyChanged(r => r.ResFileState);
            this.RaisePropertyChanged(r => r.ResSyncState);
            this.RaisePropertyChanged(r => r.LocalRes);
        }

        /// <summary>
        /// Uploads the changed local copy in place of the platform file (ResourceEditTaskInfo);
        /// once done the copy and the platform agree again.
        /// </summary>
        public void Upload()
        {
            var info = new ResourceEditTaskInfo().Create(LocalRes.FileFullPath, Res, LocalRes, App.User, Parent.SelectedChapter);
            if (info == null) return;
            ResSyncState = ResSyncState.UpLoading;
            Transport.ProgressState = TaskState.Queued;
            var task = TransportService.AddToUpload(info, t =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ResSyncState = ResSyncState.Default;
                    ResFileState = ResFileState.Same;
                    Transport.ProgressState = t.State;
                }));
            });
            Transport.DownloadNetTask = task;
            task.NetError += t => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ResSyncState = ResSyncState.Default;
                Transport.ShowAsyncTipsCallback("上传失败！", false);
            }));
        }
    }
}
