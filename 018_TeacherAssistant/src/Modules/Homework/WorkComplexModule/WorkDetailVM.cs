/*
 * Backs the homework detail screen, which lists a homework's attachments and lets the user preview
 * or download them. Setting HomeWorkNow wraps each ResourceItem in a ResourceUpDownItem and, for
 * attachments whose FileType is not "0", fetches their download URLs in the background while the
 * attachment area is disabled. Preview and download both look for a local copy in the same order:
 * an offline resource by Fid, then a local homework record by Fid, then by ResourceId. The local
 * file is used when it still exists on disk. Otherwise the item is previewed from the network or
 * downloaded from the server, and after a network preview the stale local record is deleted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Tool.Preview;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Commands;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Services;
using System.Windows;
using Quanevel.Common.Controls;
using System;
using System.IO;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.Modules.Homework.WorkComplexModule
{
    /// <summary>
    /// Creates and binds its own WorkDetailView. The preview and download commands receive the
    /// clicked item as their command parameter.
    /// </summary>
    public class WorkDetailVM : ViewModelBase
    {
        #region public params

        /// <summary>
        /// The ResourceUpDownItem list is rebuilt only when the new homework has at least one
        /// resource. A null homework or an empty list leaves the previous ResItemsource in place.
        /// </summary>
        public HomeworkEntity HomeWorkNow
        {
            get
            {
                return _homeWorkNow;
            }
            set
            {
                _homeWorkNow = value;
                if (value != null)
                {
                    if (value.ResourceList != null && value.ResourceList.Count > 0)
                    {
                        List<ResourceUpDownItem> items = new List<ResourceUpDownItem>();
                        foreach (ResourceItem item in value.ResourceList)
                        {
                            ResourceUpDownItem updown = new ResourceUpDownItem(item, null, null);
                            items.Add(updown);
                        }
                        // ResItemsource must be assigned before GetRreAndDownUrl runs, because
                        // that method reads it to build the Fid list.
                        ResItemsource = items;

                        GetRreAndDownUrl();
                    }
                }
                this.RaisePropertyChanged(t=>t.HomeWorkNow);
            }
        }

        /// <summary>
        /// The same item objects are shown by the view and updated in place when download URLs
        /// arrive.
        /// </summary>
        public List<ResourceUpDownItem> ResItemsource
        {
            get
            {
                return _resItemsource;
            }
            set
            {
                _resItemsource = value;
                this.RaisePropertyChanged(t=>t.ResItemsource);
            }
        }

        /// <summary>
        /// These flags raise change notices by string name, so renaming a property also means
        /// changing its string.
        /// </summary>
        public bool WorkMixing
        {
            get
            {
                return _workMixing;
            }
            set
            {
                _workMixing = value;
                RaisePropertyChanged("WorkMixing");
            }
        }

        public bool WorkImage
        {
            get
            {
                return _workImage;
            }
            set
            {
                _workImage = value;
                RaisePropertyChanged("WorkImage");

            }
        }

        public bool WorkVoice
        {
            get
            {
                return _workVoice;
            }
            set
            {
                _workVoice = value;
                RaisePropertyChanged("WorkVoice");
            }
        }

        public bool WorkVideo
        {
            get
            {
                return _workVideo;
            }
            set
            {
                _workVideo = value;
                RaisePropertyChanged("WorkVideo");
            }
        }

        public bool WorkMessge
        {
            get
            {
                return _workMessge;
            }
            set
            {
                _workMessge = value;
                RaisePropertyChanged("WorkMessge");
            }
        }

        /// <summary>
        /// Worked out from HomeWorkNow on every read. It is Collapsed when there is no homework, no
        /// resource list, or an empty one, and it raises no change notice of its own.
        /// </summary>
        public Visibility VisFujianTxt
        {
            get
            {
                if(HomeWorkNow == null)
                    return Visibility.Collapsed;

                if (HomeWorkNow.ResourceList == null || HomeWorkNow.ResourceList.Count < 1)
                {
                    return Visibility.Collapsed;
                }
                else
                    return Visibility.Visible;
                
            }
        }

        public ICommand PreviewCom
        {
            get { return previewCom; }
            set { previewCom = value; }
        }

        public ICommand DownLoadCom
        {
            get { return downLoadCom; }
            set { downLoadCom = value; }
        }

        /// <summary>
        /// Starts as true and is cleared while download URLs are being fetched.
        /// </summary>
        public bool IsFujianEnabled
        {
            get { return _IsFujianEnabled; }
            set
            {
                _IsFujianEnabled = value;
                RaisePropertyChanged("IsFujianEnabled");
            }
        }
        #endregion

        #region View

        private WorkDetailView _view;
        public WorkDetailView View
        {
            get { return _view; }
            private set { _view = value; }
        }
        #endregion

        #region local params
        private HomeworkEntity _homeWorkNow;
        private List<ResourceUpDownItem> _resItemsource;
        private bool _workMixing;
        private bool _workImage;
        private bool _workVoice;
        private bool _workVideo;
        private bool _workMessge;
        private Visibility _visFujianTxt;
        private bool _IsFujianEnabled = true;

        private ICommand previewCom;
        private ICommand downLoadCom;
        #endregion

        /// <summary>
        /// Compared with the upper-cased ResourceExt in PreviewNet, so "mp4" and "MP4" both match.
        /// </summary>
        private string[] arrVideoFilter = new string[] { "MP4", "MP3" };

        /// <summary>
        /// PreviewCom expects a ResourceItem parameter and DownLoadCom a ResourceUpDownItem. A
        /// parameter of another type will not reach the handlers.
        /// </summary>
        public WorkDetailVM()
        {
            View = new WorkDetailView();
            View.DataContext = this;
            PreviewCom = new DelegateCommand<ResourceItem>(onPreviewCom);
            DownLoadCom = new DelegateCommand<ResourceUpDownItem>(onDownLoadCom);
        }


        /// <summary>
        /// Collects the Fid of each item whose FileType is not "0" and fetches their resource info
        /// in one call. For example, items with types "0", "1" and "2" send two Fids. When every
        /// item has type "0", no request is made and IsFujianEnabled is not changed.
        /// </summary>
        private void GetRreAndDownUrl()
        {
            if (ResItemsource != null && ResItemsource.Count > 0)
            {
                List<string> fidList = new List<string>();
                foreach (ResourceUpDownItem res in ResItemsource)
                {
                    if (res.FileType != "0")
                    {
                        fidList.Add(res.Fid);
                    }
                }

                if (fidList.Count > 0)
                {
                    // The attachments are disabled before the request starts, so nothing can be
                    // acted on before DownUrl is filled in.
                    IsFujianEnabled = false;
                    AsyncHelper.DoAsync<Dictionary<string, TeacherAssistant.Services.ResourceInfo>>(delegate()
                    {
                        return ResourceInfoManager.Instance.GetResourceInfoDicByFids(fidList.ToArray());
                    }, delegate(AsyncEventArgs<Dictionary<string, ResourceInfo>> e)
                    {
                        if (e.Error == null)
                        {
                            // IsFujianEnabled is set back to true only on a non-empty, error-free
                            // result.
                            if(e.Result!=null && e.Result.Count>0)
                            {
                                IsFujianEnabled = true;
                                foreach (ResourceUpDownItem res in ResItemsource)
                                {
                                    // The result is keyed by Fid. Items missing from it keep their
                                    // existing DownUrl.
                                    if (e.Result.ContainsKey(res.Fid))
                                    {
                                        ResourceInfo info = e.Result[res.Fid];
                                        res.DownUrl = info.DownUrl;
                                    }
                                }
                            }
                        }
                    });
                }
            }
        }
        #region 预览

        /// <summary>
        /// Ignores a null item. The lookup runs on a background thread and returns the first of: an
        /// offline resource matched by Fid, a local homework record matched by Fid, or one matched
        /// by ResourceId (which may be null).
        /// </summary>
        void onPreviewCom(ResourceItem obj)
        {
            if (obj != null)
            {
                AsyncHelper.DoAsync(delegate ()
                {
                    List<MyResourceEx> list = MyResourceManager.GetOfflineResourceByFid(obj.Fid, App.User.UserId, App.User.PlatformData.LoginPlantFormCode);
                    if (list.Count > 0)
                    {
                        return new LocalHomeWork() { FilePath = list[0].ResFullPath, FileExt = list[0].FileExt, Id = list[0].Fid };
                    }
                    else
                    {
                        LocalHomeWork itemLocal = HomeworkManager.Instance.GetLocalHomeWorkList(App.User.UserId, obj.Fid, App.User.PlatformData.LoginPlantFormCode);
                        if (itemLocal != null)
                            return itemLocal;
                        else
                            return HomeworkManager.Instance.GetLocalHomeWorkList(App.User.UserId, obj.ResourceId, App.User.PlatformData.LoginPlantFormCode);
                    }
                }, e =>
                {
                    if (e.Error == null)
                    {
                        if (e.Result != null)
                        {
                            // An Office file counts as available locally only if an .xps file with
                            // the same name sits beside it. For example, C:\a\b.docx needs
                            // C:\a\b.xps.
                            if (Quanevel.Common.Utility.OfficeToXps.IsOffice(Path.GetExtension(e.Result.FileFullPath)))
                            {
                                string saveName = Path.GetDirectoryName(e.Result.FileFullPath) + "\\" +
                                                  Path.GetFileNameWithoutExtension(e.Result.FileFullPath) + ".xps";
                                if (File.Exists(saveName))
                                    PreviewLocal(e.Result);
                                else
                                {
                                    PreviewNet(obj);
                                    // The file is gone, so the network preview is shown and the
                                    // stale local record is removed.
                                    HomeworkManager.Instance.DeleteLocalHomeWork(e.Result);
                                }
                            }
                            else
                            {
                                if (File.Exists(e.Result.FileFullPath))
                                    PreviewLocal(e.Result);
                                else
                                {
                                    PreviewNet(obj);
                                    HomeworkManager.Instance.DeleteLocalHomeWork(e.Result);
                                }
                            }
                        }
                        else
                            PreviewNet(obj);
                    }
                    else
                    {
                        Logger.Log.Error("课后作业附件预览出现异常。");
                        Msg.ShowConfirm("该资源暂时无法预览，请下载后进行查看。");
                    }
                    
                });
            }
        }

        /// <summary>
        /// Opens the local file when its extension matches one of the listed preview types, passing
        /// the lower-cased extension and the Id. Any other extension gets a message and a log
        /// entry.
        /// </summary>
        private void PreviewLocal(LocalHomeWork item)
        {
            if (PreviewType.CheckControlType(PreviewControlType.Image, item.FileExt) ||
               PreviewType.CheckControlType(PreviewControlType.Word, item.FileExt) || PreviewType.CheckControlType(PreviewControlType.Ppt, item.FileExt) || PreviewType.CheckControlType(PreviewControlType.Excel, item.FileExt) ||
               PreviewType.CheckControlType(PreviewControlType.Pdf, item.FileExt) ||                
               PreviewType.CheckControlType(PreviewControlType.Txt, item.FileExt) ||
               PreviewType.CheckControlType(PreviewControlType.Video, item.FileExt) ||
               PreviewType.CheckControlType(PreviewControlType.Music, item.FileExt) ||
               PreviewType.CheckControlType(PreviewControlType.Music, item.FileExt))
            {
                PreviewView view = new PreviewView(item.FileFullPath,item.FileExt.ToLower(),item.Id);
                view.ShowDialog();
            }
            else
            {
                Msg.ShowConfirm("该资源不支持预览，请直接下载！");
                Logger.Log.Error("课后作业附件本地预览出现异常。" + item.FileExt);
            }
        }

        /// <summary>
        /// Chooses how to preview from the server based on FileType "0", "1" or "2". Any other
        /// FileType does nothing.
        /// </summary>
        private void PreviewNet(ResourceItem obj)
        {
            if (obj.FileType == "0")
            {
                // For type "0", an image is opened from AppConfig.ResourcePlayUrl2 followed by
                // ResourceId, and MP4 or MP3 from FileUrl.
                if (PreviewType.CheckControlType(PreviewControlType.Image, obj.ResourceExt))
                {
                    PreviewView view = new PreviewView(obj.ResourceId, AppConfig.ResourcePlayUrl2 + obj.ResourceId,true);
                    view.ShowDialog();
                }
                else if (arrVideoFilter.Contains(obj.ResourceExt.ToUpper()))
                {
                    PreviewView view = new PreviewView(obj.ResourceId,obj.FileUrl,false);
                    view.ShowDialog();
                }
                else
                {
                    Msg.ShowConfirm("该资源不支持预览，请直接下载！");
                }
            }
            else if (obj.FileType == "1")
            {
                // For type "1", documents and images are opened by Fid and extension, and MP4 or
                // MP3 by FileUrl. Each view gets the item's IsUseH5 setting.
                if (PreviewType.CheckControlType(PreviewControlType.Word, obj.ResourceExt) || PreviewType.CheckControlType(PreviewControlType.Ppt, obj.ResourceExt) || PreviewType.CheckControlType(PreviewControlType.Excel, obj.ResourceExt) ||
                    PreviewType.CheckControlType(PreviewControlType.Pdf, obj.ResourceExt) ||
                    PreviewType.CheckControlType(PreviewControlType.Txt, obj.ResourceExt))
                {
                    PreviewView view = new PreviewView(obj.Fid, obj.ResourceExt);
                    view.IsUseH5 = obj.IsUseH5;
                    view.ShowDialog();
                }
                else if (arrVideoFilter.Contains(obj.ResourceExt.ToUpper()))
                {
                    PreviewView view = new PreviewView(obj.ResourceId, obj.FileUrl, false);
                    view.IsUseH5 = obj.IsUseH5;
                    view.ShowDialog();
                }
                else if (PreviewType.CheckControlType(PreviewControlType.Image, obj.ResourceExt))
                {
                    PreviewView view = new PreviewView(obj.Fid, obj.ResourceExt);
                    view.IsUseH5 = obj.IsUseH5;
                    view.ShowDialog();
                }
                else
                {
                    Msg.ShowConfirm("该资源不支持预览，请直接下载！");
                }
            }
            else if (obj.FileType == "2")
            {
                // Type "2" is opened by Fid without checking the extension.
                PreviewView view = new PreviewView(obj.Fid, obj.ResourceExt);
                view.IsUseH5 = obj.IsUseH5;
                view.ShowDialog();
            }
        }

        #endregion

        #region 下载

        /// <summary>
        /// MessageQueue is called before the null check, so the behavior code is recorded even for
        /// a null item. The reference count is raised in the background only when Fid is not blank,
        /// and nothing waits for it.
        /// </summary>
        void onDownLoadCom(ResourceUpDownItem obj)
        {
            MessageQueueManage.MessageQueue("KHZY-PC0013");
            if (obj != null)
            {
                if ((obj.Fid ?? "").Trim().Length > 0)
                {
                    AsyncHelper.DoAsync(delegate ()
                    {
                        PreResourceManager.Instance.AddResourceReferenceCount(obj.Fid);
                    });
                }                    

                //获取文件保存对话框
                SaveFileDialog dialog = new SaveFileDialog();
                // The suggested file name is ResourceOldName passed through
                // FileHelper.FilterTittleErroChar. If the dialog is cancelled, the method stops
                // here.
                dialog.FileName = FileHelper.FilterTittleErroChar(obj.ResourceOldName);
                bool? result = dialog.ShowDialog();
                if (result == true)
                {
                    AsyncHelper.DoAsync(delegate ()
                    {
                        List<MyResourceEx> list = MyResourceManager.GetOfflineResourceByFid(obj.Fid, App.User.UserId, App.User.PlatformData.LoginPlantFormCode);
                        if (list.Count > 0)
                        {
                            return new LocalHomeWork() { FilePath = list[0].ResFullPath, FileExt = list[0].FileExt, Id = list[0].Fid };
                        }
                        else
                        {
                            LocalHomeWork itemLocal = HomeworkManager.Instance.GetLocalHomeWorkList(App.User.UserId, obj.Fid, App.User.PlatformData.LoginPlantFormCode);
                            if (itemLocal != null)
                                return itemLocal;
                            else
                                return HomeworkManager.Instance.GetLocalHomeWorkList(App.User.UserId, obj.ResourceId, App.User.PlatformData.LoginPlantFormCode);
                        }
                    }, delegate(AsyncEventArgs<LocalHomeWork> e)
                    {
                        if (e.Error == null)
                        {
                            if (e.Result != null)
                            {
                                if (File.Exists(e.Result.FileFullPath))
                                {
                                    // LocalRes is set before DownLocal, which saves to the chosen
                                    // path.
                                    obj.LocalRes = e.Result;
                                    DownLocal(obj, dialog.FileName);
                                }
                                else
                                {
                                    // The file recorded locally no longer exists, so it is
                                    // downloaded from the server instead.
                                    DownNet(obj, dialog.FileName);
                                }
                            }
                            else
                                DownNet(obj, dialog.FileName);
                        }
                        else
                        {
                            // When the lookup fails, the error is logged and the user is shown a
                            // message.
                            Logger.Log.Error("课后作业附件预览出现异常。");
                            Msg.ShowConfirm("无法识别的资源，暂时不能预览。");
                        }
                       
                    });
                }
            } 
        }

        /// <summary>
        /// 从服务器端下载
        /// </summary>
        /// <param name="item"></param>
        /// <param name="saveName"></param>
        private void DownNet(ResourceUpDownItem item,string saveName)
        {
            // Passes the path the user chose in the save dialog, with null as the second argument.
            item.ActionToDownload(saveName,null);
        }

        private void DownLocal(ResourceUpDownItem item, string saveName)
        {
            item.DownLoadLoacl(saveName);
        }
        #endregion



    }
}
