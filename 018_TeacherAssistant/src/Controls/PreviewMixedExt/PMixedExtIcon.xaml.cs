/*
 * Shows one mixed-homework resource as a tile and lets the user save it. Setting ResourceItem
 * picks the image, music or video layout and starts loading a thumbnail, which is cached in a temp
 * folder. It also builds the ResourceUpDownItem that reports progress back to the tile. The
 * download button asks for a target path, then copies a matching local homework file if one exists
 * on disk, or else downloads from the network. Progress and state callbacks switch between the
 * progress bar and the download button.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TeacherAssistant.Services;
using Microsoft.Win32;
using TeacherAssistant.Models.Homework;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using Quanevel.Common.Events;
using Quanevel.Common.Utility.Logger;
using System.Net;
using System.IO;

namespace TeacherAssistant.Controls.PreviewMixedExt
{
    public partial class PMixedExtIcon : UserControl
    {
        #region DP

        #region ResourceItem DependencyProperty

        public ResourceItem ResourceItem
        {
            get { return (ResourceItem)GetValue(ResourceItemProperty); }
            set { SetValue(ResourceItemProperty, value); }
        }

        /// <summary>
        /// Each non-null value assigned here rebuilds the whole tile through InitPMixedExtIcon, so
        /// the layout and the download helper follow the latest item.
        /// </summary>
        public static readonly DependencyProperty ResourceItemProperty =
            DependencyProperty.Register("ResourceItem", typeof(ResourceItem), typeof(PMixedExtIcon), new PropertyMetadata(MixedExtModelPropertyCallBack));

        private static void MixedExtModelPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                PMixedExtIcon _this = d as PMixedExtIcon;
                _this.InitPMixedExtIcon((ResourceItem)e.NewValue);
            }
        }

        #endregion

        #region ShowDownload DependencyProperty

        public bool ShowDownload
        {
            get { return (bool)GetValue(ShowDownloadProperty); }
            set { SetValue(ShowDownloadProperty, value); }
        }
        /// <summary>
        /// Defaults to false, so the download area is hidden until a caller sets it to true.
        /// </summary>
        public static readonly DependencyProperty ShowDownloadProperty =
            DependencyProperty.Register("ShowDownload", typeof(bool),
            typeof(PMixedExtIcon), new PropertyMetadata(false, ShowDownloadPropertyCallBack));

        private static void ShowDownloadPropertyCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                PMixedExtIcon _this = d as PMixedExtIcon;
                _this.gridDown.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// The item being shown. It is shared by the thumbnail completion handler and the download
        /// button.
        /// </summary>
        private ResourceItem itemNow;
        /// <summary>
        /// Download helper for itemNow. It is recreated on every InitPMixedExtIcon call and is
        /// wired to this tile's progress callbacks.
        /// </summary>
        private ResourceUpDownItem newItem;

        /// <summary>
        /// Types other than Image, Music and Video match no branch and keep the previous visuals,
        /// but the download helper is still created for them.
        /// </summary>
        private void InitPMixedExtIcon(ResourceItem model)
        {
            itemNow = model;
            if (model.ResourceTypeEnum == ResourceTypeEnum.Image)
            {
                imgShow.Visibility = Visibility.Visible;
                gridTip.Visibility = Visibility.Collapsed;
                imgBack.Source = new BitmapImage(new Uri("../../Images/NewImage/PMixedExtImg/Mixed_Defual_Img.png", UriKind.Relative));
                GetThumbnailsImg(model);
            }
            else if (model.ResourceTypeEnum == ResourceTypeEnum.Music)
            {
                imgShow.Visibility = Visibility.Collapsed;
                gridTip.Visibility = Visibility.Visible;
                if (model.TotalTimeStr > 0)
                {
                    gridTipTimeLong.Visibility = Visibility.Visible;
                    // TotalTimeStr is a count of seconds here. For example, 125 gives minutes 2
                    // and seconds 5, shown as "02:05". Minutes are not capped, so 6000 shows as
                    // "100:00".
                    int seconds = model.TotalTimeStr % 60;
                    int minutes = model.TotalTimeStr / 60;
                    tbkTime.Text = minutes.ToString("D2") + ":" + seconds.ToString("D2");
                }
                else
                {
                    gridTipTimeLong.Visibility = Visibility.Collapsed;
                }
                imgBack.Source = new BitmapImage(new Uri("../../Images/NewImage/PMixedExtImg/Mixed_Defual_music.png", UriKind.Relative));
            }
            else if (model.ResourceTypeEnum == ResourceTypeEnum.Video)
            {
                imgShow.Visibility = Visibility.Visible;
                imgBack.Source = new BitmapImage(new Uri("../../Images/NewImage/PMixedExtImg/Mixed_Defual_video.png", UriKind.Relative));
                gridTip.Visibility = Visibility.Visible;
                if (model.TotalTimeStr > 0)
                {
                    gridTipTimeLong.Visibility = Visibility.Visible;
                    int seconds = model.TotalTimeStr % 60;
                    int minutes = model.TotalTimeStr / 60;
                    tbkTime.Text = minutes.ToString("D2") + ":" + seconds.ToString("D2");
                }
                else
                {
                    gridTipTimeLong.Visibility = Visibility.Collapsed;
                }
                GetThumbnailsImg(model);
            }
            // Passing ProgressValueChange and ProgressStateChange lets the helper drive
            // ProgressCuston while a download runs.
            newItem = new ResourceUpDownItem(itemNow, ProgressValueChange, ProgressStateChange);
        }

        /// <summary>
        /// Shared cache folder for thumbnails under the user's temp path. Files in it are named by
        /// Fid, or by ResourceId when Fid is empty.
        /// </summary>
        private string ImageDir = Path.Combine(Path.GetTempPath(), "preview\\");

        /// <summary>
        /// An empty ThumbnailsUrl leaves the default background image in place. Any exception, such
        /// as a bad URI or a directory that cannot be created, is logged and not rethrown.
        /// </summary>
        private void GetThumbnailsImg(ResourceItem model)
        {
            try
            {
                if (string.IsNullOrEmpty(model.ThumbnailsUrl)) return;
                if (!Directory.Exists(ImageDir)) Directory.CreateDirectory(ImageDir);
                string picGuid = string.IsNullOrEmpty(model.Fid) ? model.ResourceId : model.Fid;
                var file = ImageDir + picGuid;
                // A thumbnail already cached by an earlier tile is shown straight away without a
                // download.
                if (File.Exists(file))
                {
                    FillImage(file);
                }
                else
                {
                    WebClient webClient = new WebClient();
                    // The file is first written as "<id>.tmp" so a partly written download is
                    // never taken for a cached thumbnail. c_DownloadFileCompleted later renames
                    // it.
                    webClient.DownloadFileAsync(new Uri(model.ThumbnailsUrl), file + ".tmp");
                    webClient.DownloadFileCompleted += this.c_DownloadFileCompleted;
                }
            }
            catch (Exception e)
            {
                Log.Error("混合导学/作业获取缩率图失败", e);
            }
        }

        /// <summary>
        /// The .tmp path is rebuilt from itemNow as it is when the download finishes. A failed
        /// download (e.Error set) leaves the default image shown.
        /// </summary>
        private void c_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    if (itemNow != null)
                    {
                        string picGuid = string.IsNullOrEmpty(itemNow.Fid) ? itemNow.ResourceId : itemNow.Fid;
                        FillImage(ImageDir + picGuid + ".tmp");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("预览图片失败", ex);
            }
        }

        /// <summary>
        /// For ".tmp" input the last four characters are removed, for example "…\preview\abc.tmp"
        /// becomes "…\preview\abc". The file is copied to that name and the .tmp file is deleted.
        /// If the target already exists, File.Copy throws, and the exception is logged here.
        /// </summary>
        private void FillImage(string file)
        {
            try
            {
                var extension = Path.GetExtension(file);
                if (extension != null && extension.ToLower() == ".tmp")
                {
                    var fileNew = file.Substring(0, file.Length - 4);
                    File.Copy(file, fileNew);
                    File.Delete(file);
                    imgShow.Source = Quanevel.Common.Utility.Utils.PathToBitmapImage(fileNew);
                }
                else
                {
                    imgShow.Source = Quanevel.Common.Utility.Utils.PathToBitmapImage(file);
                }
            }
            catch (Exception ex)
            {
                Log.Error("预览图片失败", ex);
            }
        }

        /// <summary>
        /// The handlers wired here cover hover effects, the save button and restarting a download
        /// from the progress control.
        /// </summary>
        public PMixedExtIcon()
        {
            InitializeComponent();
            this.gridRoot.MouseEnter += new MouseEventHandler(gridRoot_MouseEnter);
            this.gridRoot.MouseLeave += new MouseEventHandler(gridRoot_MouseLeave);
            BtnDown.Click += new RoutedEventHandler(BtnDown_Click);
            ProgressCuston.ButtonStartClick += ProgressCuston_ButtonStartClick;
            gridDown.MouseEnter += new MouseEventHandler(gridDown_MouseEnter);
            gridDown.MouseLeave += new MouseEventHandler(gridDown_MouseLeave);
        }

        void gridDown_MouseLeave(object sender, MouseEventArgs e)
        {
            BtnDown.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The download button is only offered while no progress bar is visible, so it cannot be
        /// clicked during a running transfer.
        /// </summary>
        void gridDown_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnDown.Visibility = ProgressCuston.Visibility == System.Windows.Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        void BtnDown_Click(object sender, System.Windows.RoutedEventArgs ee)
        {
            if (itemNow != null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                // The suggested name is the stored original name, or "defual." plus the extension
                // when there is none. A name without a dot gets the extension added, so "notes"
                // with ResourceExt "pdf" becomes "notes.pdf".
                string fullName = string.IsNullOrEmpty(itemNow.ResourceOldName) ? ("defual." + itemNow.ResourceExt) : itemNow.ResourceOldName;
                if (fullName.Split('.').Length < 2) fullName = fullName + "." + itemNow.ResourceExt;
                dialog.FileName = fullName;
                if (dialog.ShowDialog() == true)
                {
                    AsyncHelper.DoAsync(() =>
                    {
                        // The local homework record is looked up first by Fid and then by
                        // ResourceId, off the UI thread. The lookup runs only after the user has
                        // confirmed the save dialog.
                        var localWork = HomeworkManager.Instance.GetLocalHomeWorkList(App.User.UserId, itemNow.Fid, App.User.PlatformData.LoginPlantFormCode);
                        if (localWork != null)
                            return localWork;
                        return HomeworkManager.Instance.GetLocalHomeWorkList(App.User.UserId, itemNow.ResourceId,
                            App.User.PlatformData.LoginPlantFormCode);
                    }, e =>
                    {
                        if (e.Error == null)
                        {
                            if (e.Result != null)
                            {
                                // A record whose file is missing on disk falls back to a network
                                // download, the same as when there is no record.
                                if (System.IO.File.Exists(e.Result.FileFullPath))
                                {
                                    this.newItem.LocalRes = e.Result;
                                    DownLocal(newItem, dialog.FileName);
                                }
                                else
                                {
                                    DownNet(newItem, dialog.FileName);
                                }
                            }
                            else
                                DownNet(newItem, dialog.FileName);
                        }
                        else
                        {
                            Quanevel.Common.Controls.Msg.ShowConfirm("暂时不能下载，稍候重试。");
                        }


                    });
                }
            }
        }

        /// <summary>
        /// Infinite progress values are shown as 0. Convert.ToInt32 rounds to the nearest integer,
        /// with halves going to the even value, so 2.5 becomes 2.
        /// </summary>
        void ProgressValueChange(double value)
        {
            if (double.IsInfinity(value)) value = 0;
            ProgressCuston.Value = Convert.ToInt32(value);
        }

        /// <summary>
        /// Every state except Completed shows the progress bar and hides the button. The state is
        /// also forwarded so the control can show it.
        /// </summary>
        void ProgressStateChange(TaskState state)
        {
            if (state != TaskState.Completed)
            {
                ProgressCuston.Visibility = Visibility.Visible;
                BtnDown.Visibility = Visibility.Collapsed;
            }
            else
            {
                ProgressCuston.Visibility = Visibility.Collapsed;
                BtnDown.Visibility = Visibility.Visible;
            }
            ProgressCuston.State = state;
        }

        /// <summary>
        /// Called when a network download finishes. It restores the button layout regardless of the
        /// last state reported.
        /// </summary>
        private void ProgressComplete()
        {
            ProgressCuston.Visibility = Visibility.Collapsed;
            BtnDown.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Restarts the current helper's download from the progress control's start button.
        /// </summary>
        void ProgressCuston_ButtonStartClick(object sender, RoutedEventArgs e)
        {
            if (newItem != null) newItem.DownStart();
        }

        private void DownNet(ResourceUpDownItem item, string saveName)
        {
            item.ActionToDownload(saveName, ProgressComplete);
        }

        private void DownLocal(ResourceUpDownItem item, string saveName)
        {
            item.DownLoadLoacl(saveName);
        }

        /// <summary>
        /// Hovering over the tile swaps the start icon for its highlighted version, and leaving the
        /// tile swaps it back.
        /// </summary>
        void gridRoot_MouseLeave(object sender, MouseEventArgs e)
        {
            img_Strat.Visibility = Visibility.Visible;
            img_Strat_H.Visibility = Visibility.Collapsed;
        }

        void gridRoot_MouseEnter(object sender, MouseEventArgs e)
        {
            img_Strat.Visibility = Visibility.Collapsed;
            img_Strat_H.Visibility = Visibility.Visible;
        }
    }
}
