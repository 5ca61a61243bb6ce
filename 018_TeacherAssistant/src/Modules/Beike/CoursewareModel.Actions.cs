/*
 * Carries out the actions a courseware list item offers: sharing and cancelling a share,
 * cancelling a favourite, moving, deleting, renaming, and the download, upload and difference-sync
 * transfers. Most actions first pass CheckResSyncState and, for server work, App.IsOnline. Server
 * calls run through AsyncHelper.DoAsync, report through ShowAsyncTipsCallback, and end with
 * Parent.QueryData to reload the owning list. Local data lives under
 * BaseDirectory\Users\{UserId}\Courseware\{Res.Id}, and page images live under
 * TempPreview\{Res.Id}; several methods rebuild or remove these folders. Transfers are queued with
 * TransportService, and this model subscribes its handlers to the returned task and sets
 * ResSyncState and the progress fields that drive the progress bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
using TeacherAssistant.Core;
using System.Windows;
using Quanevel.Common.NetTask;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.Services;
using TeacherAssistant.Controls;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Models.Beike;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Controls.ProgressBarWithButton;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using Microsoft.Win32;
using TeacherAssistant.Modules.Beike;
using TeacherAssistant.Modules.Classroom;
using ICSharpCode.SharpZipLib.Zip;//新建PPT添加
using Quanevel.Common.Data.Interface;
using BusyPromptControl = TeacherAssistant.Controls.BusyPromptControl;
using ProgressBarWithButton = TeacherAssistant.Controls.ProgressBarWithButton;

namespace TeacherAssistant.Modules.Beike
{
    public partial class CoursewareModel : TransportViewModel
    {

        /// <summary>
        /// 修改章节后课件的上下传
        /// </summary>
        /// <param name="path"></param>
        /// <param name="IsUpload"></param>
        public void SetChangeCharpeterData(string path, bool IsUpload)
        {
            // The state is reset on the UI thread before IsUpload is checked, so every caller gets
            // ResSyncState back to Default even when nothing else is done.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ResSyncState = ResSyncState.Default;
            }));
            if (IsUpload == false)
                return;

            //只有在线文件，才获取服务器端的时间戳
            if (ResFileState != ResFileState.Local)
            {
                // The server timestamp is fetched only for courseware that is not purely local and
                // only while online; otherwise Res.Timestamp keeps its current value.
                if (App.IsOnline)
                {
                    DateTime datetime = CoursewareManager.Instance.GetCoursewareCreateTime(Res.Id);
                    Res.Timestamp = datetime;
                }
            }
            CheckMd5AndUpdate();
            OnRaisePropertyChanged();
            // This method has no catch. FileInfo.Length throws FileNotFoundException when
            // LocalRes.FileFullPath does not exist, and that exception reaches the caller.
            Res.UpdateDate = File.GetLastWriteTime(LocalRes.FileFullPath);
            Res.FileSize = new FileInfo(LocalRes.FileFullPath).Length;
            Res.UpdateCoursewareShowTimeAndSize();
            // Rebuilds the list thumbnail and the TempPreview page images from the saved package,
            // so the preview matches the file just uploaded.
            UnzipCoursewareCopyPreviewImage();
        }
        /// <summary>
        /// 触发UI修改
        /// </summary>
        public void ReceverState()
        {
            // Does the same reset as the first step of SetChangeCharpeterData: ResSyncState goes
            // back to Default, assigned through the dispatcher so it runs on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ResSyncState = ResSyncState.Default;
            }));
        }

        /// <summary>
        /// Refreshes Res after an edit: its update date, size and thumbnail come from the edited
        /// file. Any exception ends the method through the empty catch, with no message and no log
        /// entry.
        /// </summary>
        public void EditSaveMethod()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ResSyncState = ResSyncState.Default;
                }));
                // Res.LocalPath takes priority when it is non-empty; otherwise the path held by
                // the local database entry is used.
                string FilePath = string.IsNullOrEmpty(Res.LocalPath) ? LocalRes.FileFullPath : Res.LocalPath;
                string thumImgPath;
                // A path containing "edux" anywhere, including in a folder name, is treated as a
                // package. Date, size and thumbnail then come from the first .ppt found under the
                // courseware folder rather than from the package itself. On Windows, a
                // three-letter extension pattern such as *.ppt also matches .pptx files.
                if (FilePath.Contains("edux"))
                {
                    string directoryName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, String.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id));
                    string[] dirFiles = Directory.GetFiles(directoryName, "*.ppt", SearchOption.AllDirectories);
                    // If no .ppt is found, dirFiles[0] throws IndexOutOfRangeException, and the
                    // empty catch ends the method with Res unchanged.
                    Res.UpdateDate = File.GetLastWriteTime(dirFiles[0]);
                    Res.FileSize = new FileInfo(dirFiles[0]).Length;
                    thumImgPath = CreatePPTThumbnail(dirFiles[0], false);
                }
                else
                {

                    // Here the thumbnail is made before the date and size are read. Both steps use
                    // the same FilePath.
                    thumImgPath = CreatePPTThumbnail(FilePath, false);
                    Res.UpdateDate = File.GetLastWriteTime(FilePath);
                    Res.FileSize = new FileInfo(FilePath).Length;
                }


                // The UI-bound updates are queued with BeginInvoke, so EditSaveMethod returns
                // without waiting for them. An exception inside this delegate is not caught by the
                // surrounding try.
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    Res.Preview = thumImgPath;
                    Res.UpdateCoursewareShowTimeAndSize();
                    UnzipCoursewareCopyPreviewImage();
                    this.RaisePropertyChanged(p => p.CourseCount);
                }));
            }
            catch
            {

            }


        }

        /// <summary>
        /// Unpacks the package held in the courseware folder and copies its page images to
        /// TempPreview\{Res.Id} as 1.jpg, 2.jpg and so on. It then picks Thumbnail.jpg for the
        /// list, saves that path to the local database, and deletes the unpacked folder. Every
        /// failure inside the try is only logged.
        /// </summary>
        private void UnzipCoursewareCopyPreviewImage()
        {
            //拷贝缩略图
            var unzipSubPath = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
            string unzipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, unzipSubPath);
            if (!Directory.Exists(unzipPath))
            {
                Directory.CreateDirectory(unzipPath);
            }
            // Only the file name is taken from LocalRes.FileFullPath. The package is expected
            // inside the per-user courseware folder under that same name.
            var fileName = Path.GetFileName(LocalRes.FileFullPath);
            string filePath = Path.Combine(unzipPath, fileName);
            try
            {
                // The archive's top folder name is read first so a copy left by an earlier unpack
                // can be removed before extracting again.
                string unZipTopFolderName = Quanevel.Common.Utility.Ziplib.GetUnZipTopFolderName(filePath, "ZIP_PASSWORD_PLACEHOLDER");

                string unZipTopFolderPath = Path.Combine(unzipPath, unZipTopFolderName);
                if (Directory.Exists(unZipTopFolderPath))
                {
                    Directory.Delete(unZipTopFolderPath, true);
                }
                Ziplib.UnZip(filePath, unzipPath, "ZIP_PASSWORD_PLACEHOLDER");
                //解压成功后，把文件目录拷贝到TempPreview下
                var dir = Path.Combine(unzipPath, unZipTopFolderName, "Thumbnails");
                // Without a Thumbnails folder the method stops here. The unpacked folder stays on
                // disk, and Res and LocalRes keep their old thumbnail.
                if (!Directory.Exists(dir))
                {
                    return;
                }
                string coursewareTempPreviewPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempPreview", Res.Id);
                //先删除旧目录
                if (Directory.Exists(coursewareTempPreviewPath))
                {
                    // Deleting the old folder keeps no stale pages from a longer earlier version.
                    // The Exists check that follows is therefore always true, and the folder is
                    // recreated empty.
                    Directory.Delete(coursewareTempPreviewPath, true);
                }
                if (!Directory.Exists(coursewareTempPreviewPath))
                {
                    Directory.CreateDirectory(coursewareTempPreviewPath);
                }
                string[] sfilesNames = Directory.GetFiles(dir);
                int dirnumber = 0;
                string dirnam = string.Empty;
                // Only the number of files is used. Each page is looked up by the name page_N plus
                // the extension of the first file listed. For example, three files whose first
                // ends in ".png" lead to page_1.png, page_2.png and page_3.png being copied as
                // 1.jpg, 2.jpg and 3.jpg. The bytes are copied without conversion, and numbers
                // with no matching file are skipped.
                for (var j = 0; j < sfilesNames.Length; j++)
                {
                    dirnumber = j + 1;
                    // If the first file name has no dot, LastIndexOf returns -1 and Substring
                    // throws; the catch logs it.
                    dirnam = Path.Combine(dir, "page_" + dirnumber + sfilesNames[0].Substring(sfilesNames[0].LastIndexOf('.')));
                    if (File.Exists(dirnam))
                    {
                        File.Copy(dirnam, Path.Combine(coursewareTempPreviewPath, (j + 1) + ".jpg"), true);
                    }
                }

                // page_1_12090.png in ShowInServerThumbnails is preferred as the list thumbnail.
                // Otherwise the first file returned for Thumbnails is used, and Directory.GetFiles
                // does not guarantee its order. An empty Thumbnails folder makes sfilesNames[0]
                // throw, and the catch logs it.
                string dir1 = Path.Combine(unzipPath, unZipTopFolderName, "ShowInServerThumbnails");
                if (Directory.Exists(dir1))
                {
                    dirnam = Path.Combine(dir1, "page_1_12090.png");
                    if (File.Exists(dirnam))
                    {
                        File.Copy(dirnam, Path.Combine(unzipPath, "Thumbnail.jpg"), true);
                    }
                    else
                    {
                        File.Copy(sfilesNames[0], Path.Combine(unzipPath, "Thumbnail.jpg"), true);
                    }
                }
                else
                {
                    File.Copy(sfilesNames[0], Path.Combine(unzipPath, "Thumbnail.jpg"), true);
                }



                // The thumbnail path is written to both Res and LocalRes, then saved through
                // UpdateLocalCourseware so the list shows it the next time it loads.
                Res.ThumbnailId = Path.Combine(unzipPath, "Thumbnail.jpg");
                LocalRes.ThumbnailPath = Res.ThumbnailId;
                CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                Res.ShowThumbnailId();
                // Only the unpacked folder is removed. The package and Thumbnail.jpg stay in
                // unzipPath.
                Directory.Delete(Path.Combine(unzipPath, unZipTopFolderName), true);
                this.RaisePropertyChanged(p => p.CourseCount);
            }
            catch (Exception ex)
            {
                Logger.Log.Error(@"缩略图复制失败！", ex);
            }

        }

        /// <summary>
        /// 分享预习课件
        /// </summary>
        public virtual void Share()
        {
            // CourseCount is compared as the text "0". Empty courseware is rejected before the
            // online check.
            if (CourseCount == "0")
            {
                Msg.ShowInfo("不能分享空文件!");
                return;
            }
            else if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            else
            {
                // An Editing state is cleared only when no open window has the editor title
                // "课件编辑". This way the state does not stay at Editing after the editor has closed.
                if (ResSyncState == ResSyncState.Editing)
                {
                    var isEdit = false;
                    foreach (Window item in App.Current.Windows)
                    {
                        if (item.Title == "课件编辑")
                        {
                            isEdit = true;
                            break;
                        }
                    }
                    if (!isEdit)
                    {
                        ResSyncState = ResSyncState.Default;
                    }
                }
                // The event code is queued before the state check, so it is queued even when
                // sharing stops at a later check.
                MessageQueueManage.MessageQueue("TBBK-PC018");
                if (CheckResSyncState())
                {
                    if (ResSyncState == ResSyncState.Default)
                    {
                        // Only courseware that also exists on the server (Same or Net) can be
                        // shared; every other state gets the "upload first" tip.
                        if (ResFileState == ResFileState.Same || ResFileState == ResFileState.Net)
                        {
                            // Source "0" marks the user's own courseware. Any other value is
                            // treated as a favourite, which cannot be shared.
                            if (Res.Source != "0")
                            {
                                ShowAsyncTipsCallback("该课件来自收藏，不能分享！", false);
                                return;
                            }

                            if (string.IsNullOrEmpty(App.User.OrgId))
                            {
                                NoClassTipView tip = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                                tip.ShowDialog();
                            }
                            else
                            {
                                var share = new ShareView();
                                // On success, the shared list is marked for refresh and the parent
                                // list reloads. Cancelling only queues an event code.
                                share.ClosedSuccessEvent += () =>
                                {
                                    RefreshManager.AddToRefresh(typeof(ShareCoursewareViewListModel));
                                    Parent.QueryData();
                                };
                                share.CloseCancelEvent += () =>
                                {
                                    MessageQueueManage.MessageQueue("TBBK-PC035");
                                };
                                share.ShowDialog();
                            }

                        }
                        else
                        {
                            MyCoursewareViewListModel source = this.Parent;
                            // SingleOrDefault throws if the list holds more than one item with
                            // this Res.Id. When the list's instance differs from this one, the tip
                            // is shown on the list's instance, which is the item on screen.
                            CoursewareModel courseware = source.CurrentObjectList.SingleOrDefault(f => f.Res.Id == Res.Id);
                            if (courseware != null && courseware != this)
                            {
                                courseware.ShowAsyncTipsCallback("请上传后再分享！", false);
                            }
                            else
                            {
                                ShowAsyncTipsCallback("请上传后再分享！", false);
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// 取消分享
        /// </summary>
        public void CancelShare()
        {
            // The try covers only the setup and the scheduling. Results and errors from the server
            // call are handled inside the callback.
            try
            {
                if (!App.IsOnline)
                {
                    App.ShowUnOnlineSb();
                    return;
                }
                BusyPrompyVis = Visibility.Visible;
                ShowAsyncTipsWorking("取消分享中，请稍候...");
                Func<bool> fuc = () =>
                {
                    return CoursewareManager.Instance.CancelMyShareCourseware(Res.ShareId);
                };
                AsyncHelper.DoAsync(fuc, (e) =>
                {
                    if (e.Error == null)
                    {
                        try
                        {
                            // A false result with no error logs e.Error, which is null at this
                            // point, so the log entry carries no exception.
                            if (e.Result)
                            {
                                ShowAsyncTipsCallback("取消分享成功", true);
                                Parent.QueryData();
                                RefreshManager.AddToRefresh(typeof(ShareCoursewareViewListModel));
                            }
                            else
                            {
                                ShowAsyncTipsCallback("取消分享失败", false);
                                Logger.Log.Error("取消分享失败！", e.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log.Error(ex);
                        }
                    }
                    else
                    {
                        ShowAsyncTipsCallback("取消分享失败", false);
                        Logger.Log.Error("取消分享失败！", e.Error);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                ShowAsyncTipsCallback("取消分享失败", false);
            }

        }

        /// <summary>
        /// 取消收藏
        /// </summary>
        private void CancelCollect()
        {
            // Unlike CancelShare, there is no online check here; a failing server call reaches the
            // callback through e.Error.
            try
            {
                if (!CheckResSyncState())
                {
                    return;
                }
               
                BusyPrompyVis = Visibility.Visible;
                ShowAsyncTipsWorking("取消收藏中，请稍候...");
                Func<bool> fuc = () =>
                {
                    return CoursewareManager.Instance.CancelCollectCourseware(Res.Id);
                };
                AsyncHelper.DoAsync(fuc, (e) =>
                {
                    try
                    {
                        if (e.Error == null)
                        {

                            if (e.Result)
                            {
                                ShowAsyncTipsCallback("取消收藏成功", true);

                                //本地存在收藏的课件时，同时删除本地数据
                                if (LocalRes != null)
                                {
                                    CoursewareManager.Instance.DeleteLocalCourseware(LocalRes);
                                    if (File.Exists(LocalRes.FileFullPath))
                                    {
                                        File.Delete(LocalRes.FileFullPath);
                                    }
                                }

                                Parent.QueryData();

                                //取消收藏时候刷新收藏课机列表
                                if (Res.Source == "1")
                                {
                                    RefreshManager.AddToRefresh(typeof(ShareCoursewareViewListModel));
                                }
                                else if (Res.Source == "2")
                                {
                                    RefreshManager.AddToRefresh(typeof(ClassicalCoursewareViewListModel));
                                }
                            }
                            else
                            {
                                ShowAsyncTipsCallback("取消收藏失败", false);
                                Logger.Log.Error("取消收藏失败！", e.Error);
                            }

                        }
                        else
                        {
                            ShowAsyncTipsCallback("取消收藏失败", false);
                            Logger.Log.Error("取消收藏失败！", e.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error(ex);
                    }

                });
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
                ShowAsyncTipsCallback("取消收藏失败", false);
            }
        }


        /// <summary>
        /// 移动
        /// </summary>
        protected virtual void Move()
        {
            // Move runs no state check. The parent list reloads only when the dialog closes
            // successfully.
            MessageQueueManage.MessageQueue("TBBK-PC021");
            MoveView view = new MoveView();
            view.TitleContainer.ItemsSource = new List<string>() { Res.Title.Trim() };
            view.ClosedSuccessEvent += () =>
            {
                Parent.QueryData();
            };
            view.ShowDialog();
        }
        /// <summary>
        /// 删除
        /// </summary>
        protected virtual void Delete()
        {
            MessageQueueManage.MessageQueue("TBBK-PC022");
            // The event code is queued first, so it is queued even when the state check stops the
            // deletion.
            if (!CheckResSyncState())
            { return; }
            var deleteView = new DeleteView();
            deleteView.ClosedSuccessEvent += () =>
            {
                // All deletion runs only after the confirmation dialog closes successfully. Server
                // deletion goes through Parent.DeleteCourseware and is skipped for local-only
                // courseware.
                var resIDs = new List<string> { Res.Id };
                //删除服务器端
                if (ResFileState != ResFileState.Local)
                {
                    Parent.DeleteCourseware(resIDs);
                }

                //刷新收藏课机
                if (Res.Source != "0")
                {
                    RefreshManager.AddToRefresh(typeof(ShareCoursewareViewListModel));
                    RefreshManager.AddToRefresh(typeof(ClassicalCoursewareViewListModel));
                }

                // The local cleanup removes the database entry, the per-user courseware folder
                // (package included), and the TempPreview folders keyed by both Res.Id and
                // Res.ResId. Parent.QueryData is inside this try, so an exception earlier in the
                // cleanup skips the list reload.
                try
                {
                    if (LocalRes != null)
                    {
                        CoursewareManager.Instance.DeleteLocalCourseware(LocalRes);
                    }

                    if (Res != null)
                    {
                        var unzipSubPath = @"Users\" + App.User.UserId + @"\Courseware\" + Res.Id;
                        var unzipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, unzipSubPath);
                        if (Directory.Exists(unzipPath))
                        {
                            Directory.Delete(unzipPath, true);
                        }
                        var tempPreViewPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                            @"TempPreview\" + Res.Id);
                        if (Directory.Exists(tempPreViewPath))
                        {
                            Directory.Delete(tempPreViewPath, true);
                        }

                        tempPreViewPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                            @"TempPreview\" + Res.ResId);
                        if (Directory.Exists(tempPreViewPath))
                        {
                            Directory.Delete(tempPreViewPath, true);
                        }
                        Parent.QueryData();
                    }

                }
                catch (Exception ex)
                {
                    Logger.Log.Error("删除本地课件出错", ex);
                }               
            };

            deleteView.ShowDialog();
        }

        /// <summary>
        /// 共享类型
        /// </summary>
        protected virtual void UpdateShareType()
        {
            // 1. 检查状态
            if (!CheckResSyncState())
            { return; }
            // Res.ShareType is converted with Convert.ToInt32 to set the dialog's starting choice,
            // so it must hold a numeric value.
            var view = new ShareChangeView(Convert.ToInt32(Res.ShareType));
            view.ClosedSuccessEvent += () =>
            {
                RefreshManager.AddToRefresh(typeof(ShareCoursewareViewListModel));
                Parent.QueryData();
            };
            view.ShowDialog();
        }

#region 编辑


        /// <summary>
        /// 修改名称
        /// </summary>
        private void UpdateTitle()
        {
            // When the state check fails, Res.Title is set back to the local file's name, as long
            // as LocalRes exists.
            MessageQueueManage.MessageQueue("TBBK-PC023");
            if (!CheckResSyncState())
            {
                if (LocalRes != null)
                {
                    Res.Title = Path.GetFileNameWithoutExtension(LocalRes.FilePath);
                }
                return;
            }
            // Local-only courseware is renamed on disk alone. Success is always shown because
            // ActionToUpdateLocalCoursewareTitle logs its own errors and does not rethrow.
            if (ResFileState == ResFileState.Local)
            {
                ShowAsyncTipsWorking("更新中，请稍候...");
                ActionToUpdateLocalCoursewareTitle();
                ShowAsyncTipsCallback("更新成功", true);
            }
            else
            {
                if (App.IsOnline)
                {
                    // Server courseware is renamed on the server first; the local rename follows
                    // only after the server reports success.
                    ActionToUpdateTitle();
                }
                else
                {
                    App.ShowUnOnlineSb();
                }
            }
        }

        /// <summary>
        /// 修改远程课件名
        /// </summary>
        private void ActionToUpdateTitle()
        {
            try
            {
                ShowAsyncTipsWorking("更新中，请稍候...");

                Func<bool> fuc = () =>
                {
                    // The server rename is keyed by Res.PerresId, not by Res.Id or Res.ResId.
                    return CoursewareManager.Instance.UpdateCoursewareTitle(Res.PerresId, Res.Title.Trim());
                };

                AsyncHelper.DoAsync(fuc, (e) =>
                {
                    if (e.Error != null) Logger.Log.Error("更新标题失败！", e.Error);
                    // An error and a false result both show the failure tip, but only an error is
                    // logged.
                    if (e.Error != null || e.Result == false)
                    {
                        ShowAsyncTipsCallback("更新失败", false);
                    }
                    else
                    {
                        ShowAsyncTipsCallback("更新成功", true);
                        ActionToUpdateLocalCoursewareTitle();
                        Parent.QueryData();
                    }
                });
            }
            catch (Exception ex)
            {
                ShowAsyncTipsCallback("更新失败", false);
                Logger.Log.Error("更新课件名出错！", ex);
            }
        }

        /// <summary>
        /// 修改本地课件名
        /// </summary>
        private void ActionToUpdateLocalCoursewareTitle()
        {
            // Net-only courseware has no local file, so there is nothing to rename.
            if (ResFileState != ResFileState.Net)
            {
                try
                {
                    var unzipSubPath = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                    string unzipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, unzipSubPath);
                    if (!Directory.Exists(unzipPath)) Directory.CreateDirectory(unzipPath);

                    string extension = Path.GetExtension(LocalRes.FileFullPath);
                    // The new name is the trimmed title plus the old extension. Unlike the inner
                    // .ppt rename below, this name is not passed through
                    // FileHelper.FilterTittleErroChar.
                    string fileName = Res.Title.Trim() + extension;
                    var fileFullPath = Path.Combine(unzipPath, fileName);
                    // File.Move throws IOException if the target already exists, for example when
                    // the title is unchanged. The catch then logs it, and LocalRes.FilePath is not
                    // updated.
                    File.Move(LocalRes.FileFullPath, fileFullPath);//更改本地文件名

                    if (ResFileState != ResFileState.Local)//更改上课使用的压缩包文件名（此条是针对预习课件，修改名称下次同步下去的是原来已经下载到本地的老压缩包授课的时候学生端看到的还是老名字解决大BUG的代码）
                    {
                        if (coursetype == CourseTypeStatus.ppt)
                        {
                            // Only the first .ppt found under the courseware folder is renamed. If
                            // none exists, only the main file was moved.
                            string[] dirFiles = Directory.GetFiles(unzipPath, "*.ppt", SearchOption.AllDirectories);
                            if (dirFiles.Length > 0)
                            {
                                string directionaryName = Path.GetDirectoryName(dirFiles[0]);
                                string newFileName = FileHelper.FilterTittleErroChar(Res.Title.Trim()) + Path.GetExtension(dirFiles[0]);
                                string sourceFilePath = Path.Combine(directionaryName, newFileName);
                                File.Move(dirFiles[0], sourceFilePath);
                            }
                        }
                    }

                    // The database keeps a path relative to the base directory, while the moves
                    // above used absolute paths.
                    LocalRes.FilePath = Path.Combine(unzipSubPath, fileName);//更改数据库中的路径
                    CoursewareManager.Instance.UpdateLocalCourseware(LocalRes);
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("更新本地课件名出错！", ex);
                }
            }
        }
#endregion

        #region 上传下载

        /// <summary>
        /// 更新数据时候下载课件
        /// </summary>
        /// <param name="saveFielName"></param>
        public void ActionToDownloadWhenSync(string saveFielName)
        {
            // Uses download type "1", the same as the edit download; the pre-learning download
            // uses "2".
            ActionToDownload(saveFielName, @"1");
        }

        /// <summary>
        /// 为编辑下载课件
        /// </summary>
        /// <param name="saveFielName"></param>
        public void ActionToDownloadForEdit(string saveFielName)
        {
            // Resetting to Default first makes sure the CheckResSyncState at the start of
            // ActionToDownload is not blocked by a leftover state.
            ResSyncState = ResSyncState.Default;
            ActionToDownload(saveFielName, "1", () =>
            {
                Edit();
            });
        }

        /// <summary>
        /// 下载预习课件
        /// </summary>
        /// <returns></returns>
        public void ActionToDownloadForNewPreLearning(string saveFielName)
        {
            // The downloaded courseware starts the new pre-learning, as a local one does
            // (View.NewPreLearningCommand). The scheduler/plan dialog this once opened belongs to a
            // module that is not part of this program.
            ActionToDownload(saveFielName, "2", () =>
            {
                // The completion work is queued on the UI thread, because it changes static list
                // state and opens or closes windows.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MyClassroomViewListModel.CoursewarePath = saveFielName;
                    MyClassroomViewListModel.ShowDialogOnwer = null;
                    // The preview window is closed only when StartNewPreLearning returns true. The
                    // classroom list is marked for refresh either way.
                    if (MyClassroomViewListModel.StartNewPreLearning(Parent.SelectedChapter, null, true, false))
                    {
                        if (eduxPreviewWindow != null)
                        {
                            eduxPreviewWindow.ClosePreview();
                        }
                        eduxPreviewWindow = null;
                    }
                    RefreshManager.AddToRefresh(typeof(MyClassroomViewListModel));
                }));
            });
        }

        /// <summary>
        /// Builds the download URL from Res.ResId and the user's session, queues a task that saves
        /// Res.Title plus ".edux" to saveFielName, and wires this model's handlers to it.
        /// completedAction, when given, runs on Completed in addition to DownloadNetTaskCompleted.
        /// </summary>
        public void ActionToDownload(string saveFielName, string downType, Action completedAction = null)
        {
            if (!CheckResSyncState()) { return; }
            string uri = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}", AppConfig.DownCoursewareUrl, Res.ResId, App.User.USessionId, App.User.PlatformCode);
            TeachingChapter section = Parent.SelectedChapter;
            IUser user = App.User;
            CoursewareDownloadTaskInfo info = new CoursewareDownloadTaskInfo().Create(uri, Res.Title.Trim() + ".edux", saveFielName, Res, App.User, Parent.SelectedChapter, downType);
            if (coursetype == CourseTypeStatus.ppt)
            {
                info.coursetype = "ppt";
            }
            DownloadNetTask = TransportService.AddToDownload(info);
            // The -= before += keeps at most one DownloadNetTaskCompleted subscription on the task
            // object. ProgressChanged, StateChanged, NetError, Canceled and the completedAction
            // lambda are added without removal.
            DownloadNetTask.Completed -= DownloadNetTaskCompleted;
            DownloadNetTask.Completed += DownloadNetTaskCompleted;

            DownloadNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
            DownloadNetTask.StateChanged += DownloadNetTask_StateChanged;
            DownloadNetTask.NetError += SyncNetTask_NetError;
            ProgressValue = 0;
            ProgressState = TaskState.Queued;
            DownloadNetTask.Completed += t => completedAction?.Invoke();
            DownloadNetTask.Canceled += DownloadNetTaskCanceled;

            // State and progress display are set only after the task is queued. A null
            // completedAction adds a handler that does nothing.
            ResSyncState = ResSyncState.Downdowning;
            ProgressType = ProgressBarWithButton.ProgressType.Bar_Value_Button;
            ProgressTextType = ProgressBarWithButton.ProgressTextType.DownLoad;

        }

        /// <summary>
        /// 执行同步任务
        /// </summary>
        /// <param name="path"></param>
        public void ActionToSync(string path,bool IsDiffCourseUpload = false)
        {
            var title = Path.GetFileNameWithoutExtension(path);
            // The state is set to UpLoading before the task is created, without a
            // CheckResSyncState call.
            ResSyncState = ResSyncState.UpLoading;
            TeachingChapter chapter = Parent.SelectedChapter;
            CoursewareAddOrEditTaskInfo CourseWareAndMedataInfo = new CoursewareAddOrEditTaskInfo().Create(path, Res, null, App.User, chapter, false);
            
            if (ResFileState == ResFileState.Local)
            {
                CourseWareAndMedataInfo.IsDeleteTemp = true;
                
            }
            if (coursetype == CourseTypeStatus.ppt)
            {
                CourseWareAndMedataInfo.coursetype = "ppt";
            }
            else
            {
                CourseWareAndMedataInfo.coursetype = "edux";
            }
            SyncNetTask = TransportService.AddToUpload(CourseWareAndMedataInfo);
            // Exactly one of the two completion handlers is attached: the difference-sync handler
            // when IsDiffCourseUpload is true, the normal sync handler otherwise.
            if (IsDiffCourseUpload == true)
            {
                SyncNetTask.Completed -= DifferenceSyncUploadCompleteHandler;
                SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
            }
            else {
                SyncNetTask.Completed -= SyncNetTaskCompleted;
                SyncNetTask.Completed += SyncNetTaskCompleted;
            }
            SyncNetTask.Canceled += SyncNetTaskCanceled;
            SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
            SyncNetTask.StateChanged += DownloadNetTask_StateChanged;
            SyncNetTask.NetError += SyncNetTask_NetError;
            ProgressValue = 0;
            ProgressState = TaskState.Queued;
        }

        //取消操作
        public void CancerState()
        {
            // With a tokenSource present, the comparison work is cancelled through it. Otherwise
            // only the manifest download's completion handler is detached and the reference
            // cleared; the download task itself is not cancelled here.
            if (tokenSource != null)//比对模块用到的取消方法
            {
                tokenSource.Cancel();
            }
            else {
                if (DownloadCoursewareManiFestTask != null)
                {
                    DownloadCoursewareManiFestTask.Completed -= DownloadCoursewareMd5Task_Completed;
                    DownloadCoursewareManiFestTask = null;

                }
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ResSyncState = ResSyncState.Default;
            }));
          }

        /// <summary>
        /// Uploads the difference package after the manifest step. Any queued task with the key
        /// Res.Id + "DiffUP", the same key the manifest download in ActionToUpSync uses, is removed
        /// first.
        /// </summary>
        public void ActionToUpSyncNew()
        {
            ProgressValue = 0;
            ProgressState = TaskState.Queued;
            ResSyncState = ResSyncState.UpLoading;
            ProgressType = ProgressBarWithButton.ProgressType.Bar_Value_Button;
            ProgressTextType = ProgressBarWithButton.ProgressTextType.Upload;
            //同步为增量 上课为增量压缩包，将取回的结果赋值进去
            CoursewareUploadMatchResultTaskInfoNew info = new CoursewareUploadMatchResultTaskInfoNew().Create("", Res, LocalRes, "", App.User);
            Quanevel.Common.NetTask.TransportManager<Uploader, UploadManager>.Instance.RemoveTask(Res.Id + "DiffUP");
            SyncNetTask = TransportService.AddToUpload(info);
            // Completed is added without a prior removal. Canceled is removed and then re-added,
            // so it holds only one subscription on this task object.
            SyncNetTask.Completed += DifferenceSyncUploadCompleteHandler;
            SyncNetTask.Canceled -= SyncNetTaskCanceled;
            SyncNetTask.CourseExchanged += SyncNetTask_CourseExchanged;
            SyncNetTask.Canceled += SyncNetTaskCanceled;
            SyncNetTask.ProgressChanged += DownloadNetTask_ProgressChanged;
            // State changes go to DownloadNetTask_StateChangedDiffUP instead of the handler the
            // other transfers use.
            SyncNetTask.StateChanged += DownloadNetTask_StateChangedDiffUP;
            SyncNetTask.NetError += SyncNetTask_NetError;
        }
        /// <summary>
        /// 上载提取的md5文件
        /// </summary>
        /// <param name="path"></param>
        public void ActionToUpSync(string path)
        {
            // The first step of a difference upload is to download the server's manifest into the
            // courseware folder. DownloadCoursewareMd5Task_Completed continues from there. Any
            // exception here returns silently, with state and progress left unchanged.
            try
            {
                string uri = string.Format("{0}?fId={1}&userSessionId={2}&platformCode={3}", AppConfig.SyncDownLoadManiFestUrlNew, Res.ResId, App.User.USessionId, App.User.PlatformCode);

                var subPath = string.Format(@"Users\{0}\Courseware\{1}", App.User.UserId, Res.Id);
                var unzipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, subPath);
                if (!Directory.Exists(unzipPath))
                    Directory.CreateDirectory(unzipPath);
                string diffManiFestFileName = "dst-etadata.manifest";

                string localdiffManiFestPath = Path.Combine(unzipPath, diffManiFestFileName);
                // The manifest's local path is kept in _dstMetadataFile for the later difference
                // steps.
                _dstMetadataFile = localdiffManiFestPath;
                DownloadInfo download = new DownloadInfo().Create(uri, diffManiFestFileName, localdiffManiFestPath,
                     Res.Id + "DiffUP", App.User.UserId, null);
                download.IsShowMyRecord = true;
                DownloadCoursewareManiFestTask = TransportService.AddToDownload(download);

                DownloadCoursewareManiFestTask.Completed -= DownloadCoursewareMd5Task_Completed;
                DownloadCoursewareManiFestTask.Completed += DownloadCoursewareMd5Task_Completed;
                DownloadCoursewareManiFestTask.NetError += DownloadCoursewareManiFestTask_NetError;
                ProgressValue = 0;
                ProgressState = TaskState.Queued;

                ResSyncState = ResSyncState.UpLoading;
                // The bar uses Bar_Value, with no button, while the other transfers here use
                // Bar_Value_Button.
                ProgressType = ProgressBarWithButton.ProgressType.Bar_Value;
                ProgressTextType = ProgressBarWithButton.ProgressTextType.Upload;

            }
            catch (Exception)
            {
                return;
            }

        }

        private void DownloadCoursewareManiFestTask_NetError(INetTask obj)
        {
            // A network error during the manifest download puts the item back to Default and shows
            // the error prompt; no further difference step runs from this task.
            ResSyncState = ResSyncState.Default;
            ShowSbErooInfo(BusyPromptControl.BusyPromptState.CustomErro, "网络发生异常,请稍后再试!");
        }

        #endregion
    }
}
