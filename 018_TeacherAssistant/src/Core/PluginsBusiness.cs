/*
 * Connects the host application to its plugins. Register subscribes handlers to shared events and
 * registers named functions and actions on the event facades. Through these, plugins can get the
 * current user, report saved courseware, create homework, upload resources and remove them. On a
 * user change it restores that user's network transfer tasks and logs the login, or on logout it
 * clears chapter and refresh state. The handlers read their arguments from dynamic objects by
 * member name, so callers must supply those members. Register must run before any plugin calls
 * these names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.Plugins.Interface.Events;
using Quanevel.Common.Business;
using Quanevel.Common.Controls;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Events;
using Quanevel.Common.ManageMyResource;
using Quanevel.Common.NetTask;
using Quanevel.Common.Utility;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using TeacherAssistant.Plugins;
using TeacherAssistant.CoursewareEditor.BookReader;
using TeacherAssistant.Services;
using TeacherAssistant.Models.Homework;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Models;
using Quanevel.Common.Model;
using TeacherAssistant.Modules.PreResource.InnerView;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 对插件模块提供设置方法
    /// </summary>
    public class PluginsBusiness
    {
        /// <summary>
        /// 注册插件模块方法
        /// </summary>
        public static void Register()
        {
            // 通过编辑器发布的一般事件，做为参数传过来，不再添加新的事件
            App.GetEvent<GeneralPluginsEvent>().Subscribe(new Action<EventParameter>(GeneralOperation));

            // 提供获取当前用户的方法
            ((IFuncAggregator)App.Current.EventFacade).AddFunc<IUser>("Common_Func_GetUser", () =>
            {
                // App.User is read when the function is called, not when it is registered, so
                // callers get whoever is logged in at that moment.
                return App.User;
            });

            // 注册处理课件编辑器返回结果的方法
            ((IFuncAggregator)App.Current.EventFacade).AddAction("CoursewareEditor_Func_SaveCoursewareResult", new Action<object>(ActionToSaveCoursewareResult));
            // A non-null user means a login and triggers task restore; a null user means logout
            // and clears per-user state.
            App.Current.EventFacade.GetEvent<UserChanagedEvent>().Subscribe((IUser u) =>
            {
                if (u != null)
                {
                    // Task files are looked up beside the executing assembly, e.g. user id 7 gives
                    // <assembly folder>\Users\7\Task\UploadTask.dat and DownloadTask.dat.
                    var directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    var uploadTaskPath = string.Format("Users\\{0}\\Task\\UploadTask.dat", u.UserId);
                    var uploadTaskFile = Path.Combine(directoryName, uploadTaskPath);
                    var downloadTaskPath = string.Format("Users\\{0}\\Task\\DownloadTask.dat", u.UserId);
                    var downloadTaskFile = Path.Combine(directoryName, downloadTaskPath);
                    // If either old-format file exists, tasks are restored through
                    // OldVersionRestore and both files are deleted, so the migration runs once;
                    // otherwise the normal Restore reads the current store.
                    if (File.Exists(uploadTaskFile) || File.Exists(downloadTaskFile))
                    {
                        Quanevel.Common.NetTask.NetTaskStore.OldVersionRestore(u.UserId);
                        try
                        {
                            File.Delete(uploadTaskFile);
                            File.Delete(downloadTaskFile);
                        }
                        catch (Exception e)
                        {

                            // A failed delete is only logged and the login continues, so the old
                            // files will still be present and be found again at the next login.
                            Logger.Log.Error("删除旧的上传、下载记录文件出错!", e);
                        }
                    }
                    else
                    {
                        NetTaskStore.Restore(u.UserId);
                    }
                    UserManager.Instance.UserBehaviorLogin(u as TeacherAssistant.Models.User);
                }
                if (u == null)
                {

                    // Resetting the chapter id and clearing the selector cache and pending
                    // refreshes keeps the previous user's selections from reaching the next
                    // session.
                    App.CurrentTeachingChapterId = string.Empty;
                    Controls.TeachingSelectorControl.ClearCache();
                    RefreshManager.Clear();
                }
            });

            // 通过  备课
            ((IFuncAggregator)PluginContext.Current.EventFacade).AddAction("IntelligetClass_Func_CreateHomework", new Action<object>(ActionToCreateHomework));
            // 上传资源
            ((IFuncAggregator)PluginContext.Current.EventFacade).AddFunc("IntelligetClass_Func_UploadResource", new Func<object, Uploader>(ActionToUploadResource));
            // 删除上传资源
            ((IFuncAggregator)PluginContext.Current.EventFacade).AddAction("IntelligetClass_Func_RemoveResource", new Action<object>(ActionToRemoveResource));
        }

        /// <summary>
        /// Expects FilePath, ResType, ChapterId and TextbookId members. Returns the Uploader queued
        /// by TransportService, or null when the chapter is not cached or any step inside the try
        /// throws.
        /// </summary>
        private static Uploader ActionToUploadResource(object obj)
        {
            dynamic aObj = obj;
            string filepath = aObj.FilePath;
            string restype = aObj.ResType;
            string chapterId = aObj.ChapterId;
            string textbookId = aObj.TextbookId;
            FileInfo file = new FileInfo(filepath);
            var resourceItem = new ResourceItem();
            resourceItem.ResourceNewName = file.FullName;
            resourceItem.ResourceExt = file.Extension.ToUpper().TrimStart('.');
            resourceItem.ResourceOldNameForUpload = Path.GetFileNameWithoutExtension(file.Name);
            resourceItem.ResourceSize = file.Length;
            try
            {
                // The chapter must be in the user's cached chapter dictionary; otherwise nothing
                // is recorded or queued.
                if (!UserManager.Instance.UserCacheData.ChapterDict.ContainsKey(chapterId)) return null;
                var teachingChapters = UserManager.Instance.GetTeachingChapterByRootId(chapterId);
                TeachingChapter teachingChapter = null;
                // Prefers the exact chapter among those under the root and falls back to the first
                // one; if the list is empty it stays null, the initializer below throws, and the
                // catch turns that into a null result.
                teachingChapter = teachingChapters
                   .FirstOrDefault(r => r.ChapterId == chapterId) ??
                   teachingChapters.FirstOrDefault();
                string resourcePath = file.FullName;

                var resType = restype;
                // Builds the local record with a fresh GUID, the file's MD5 and IsUploading "1"
                // marking it as in progress; its Id is what links the upload task back to this
                // record.
                var res = new LocalRes()
                {
                    Id = Guid.NewGuid().ToString(),
                    FilePath = resourcePath,
                    Md5 = SerializableHelper.GetMD5HashFromFile(resourcePath),
                    ChapterId = teachingChapter.ChapterId,
                    TextbookId = teachingChapter.TextbookId,
                    UserId = App.User.UserId,
                    UploadTime = DateTime.Now.ToString(),
                    LoginPlantFormCode = App.User.PlatformData.LoginPlantFormCode,
                    IsUploading = "1"
                };
                // The record is stored before the task is created, so if queuing fails afterwards
                // the record remains while the method returns null.
                PreResourceManager.Instance.AddLocalRes(res);
                UploaderInfo resourceUploaderInfo = new ResourceAddTaskInfo().Create(resourcePath, res.Id, resType,
                  App.User, teachingChapter);
                return TransportService.AddToUpload(resourceUploaderInfo);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("上传资源出错", ex);
            }
            return null;
        }

        /// <summary>
        /// Expects TaskId and CourseId. A non-empty CourseId deletes an uploaded resource on a
        /// background thread, both through PreResourceManager and from the user's resource records;
        /// otherwise the running upload with TaskId is cancelled, if one exists.
        /// </summary>
        private static void ActionToRemoveResource(object obj)
        {
            dynamic aObj = obj;
            string taskId = aObj.TaskId;
            string courseId = aObj.CourseId;
            if (!string.IsNullOrEmpty(courseId))
            {
                AsyncHelper.DoAsync(() =>
                {
                    PreResourceManager.Instance.DeleteResource(new List<string>() { courseId });
                    MyResourceManager.DeleteResByCourseIdAndUserId(courseId, App.User.UserId);
                }, (AsyncCompletedEventArgs e) =>
                {
                    // Only on success are the share, classic and cloud resource views queued for
                    // refresh; errors are logged and no view is refreshed.
                    if (e.Error == null)
                    {
                        RefreshManager.AddToRefresh(typeof(ShareResourcesViewModel));
                        RefreshManager.AddToRefresh(typeof(Modules.PreResource.ClassicResourcesViewModel));
                        RefreshManager.AddToRefresh(typeof(Modules.PreResource.EduCloudResourcesViewModel));
                    }
                    else
                    {
                        Logger.Log.Error("删除失败！", e.Error);
                    }
                });
            }
            else
            {
                var uploader = TransportService.GetUploader(taskId);
                if (uploader != null) uploader.Cancel();
            }
        }

        /// <summary>
        /// Expects AttachmentFiles (items with Name and FilePath), ClassId, ClassName, HomeType,
        /// FinishDate and Title. Each attachment is uploaded synchronously and its returned URL is
        /// used as the resource id, e.g. Name "notes.docx" uploads under the title "notes" with
        /// extension "docx".
        /// </summary>
        private static void ActionToCreateHomework(object obj)
        {
            dynamic aObj = obj;
            List<string> resourceIds = new List<string>();
            // 上传附件资源，生成新的资源链接
            foreach (dynamic item in aObj.AttachmentFiles)
            {
                string name = item.Name;
                dynamic filePath = item.FilePath;
                string url = HomeworkManager.Instance.UploadFile(filePath, System.IO.Path.GetFileNameWithoutExtension(name), null);
                var resourceItem = new ResourceItem();
                resourceItem.ResourceId = url;
                resourceItem.ResourceExt = Path.GetExtension(name).TrimStart('.');
                if (resourceItem != null)
                {
                    // After its upload, the local file is deleted if it still exists, since it may
                    // be a copy made for the upload.
                    resourceIds.Add(resourceItem.ResourceId);
                    // 如果上传时，是拷贝资源的情况，需要在这里进行删除
                    if (File.Exists(filePath)) File.Delete(filePath);
                }
            }

            // 填充家庭作业
            List<Class> Classes = new List<Class>();
            // The homework targets exactly one class, built from the caller's ClassId and
            // ClassName.
            Classes.Add(new Class() { ClassId = aObj.ClassId, ClassName = aObj.ClassName });
            var query = Classes;

            // Uploaded attachment URLs are passed as the homework's resource list.
            HomeworkManager.Instance.AddHomework(
                aObj.HomeType, aObj.FinishDate, aObj.Title, null, query, resourceIds);

            // After the homework is added, views listening for this refresh key are told to
            // reload.
            App.GetEvent<Events.RefreshEvent>().Publish("Event_Refresh_Homework");
        }

        /// <summary>
        /// 一般的沟通操作
        /// </summary>
        /// <param name="parmeter"></param>
        private static void GeneralOperation(EventParameter parmeter)
        {
        }

        /// <summary>
        /// 显示编辑器返回的结果
        /// </summary>
        /// <param name="obj"></param>
        private static void ActionToSaveCoursewareResult(dynamic obj)
        {
            // The editor's save result (011's ShellModule) carries the saved package as EduxPath.
            var value = obj.EduxPath;
            // The returned package path is only displayed to the user, not stored.
            Msg.ShowInfo("编辑器返回结果：" + obj.EduxPath);
        }

        /// <summary>
        /// 检测是否打开了备课编辑器
        /// </summary>
        /// <returns></returns>
        public static bool IsOpenCoursewareEditor()
        {
            // The editor's current-id function is queried only after InitConfig succeeds; a
            // non-empty id counts as the editor being open, and any other case returns false.
            if (PluginsManager.Instance.InitConfig("CoursewareEditor"))
            {
                var courseId = ((IFuncAggregator)App.Current.EventFacade).Func<string>("CoursewareEditor_Func_GetCurrentId");
                if (!string.IsNullOrEmpty(courseId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检测是否打开了黑板窗口
        /// </summary>
        /// <returns></returns>
        public static bool IsOpenIntelligetClass()
        {
            // The class window is treated as open only when the plugin config initializes and its
            // check function returns true.
            if (PluginsManager.Instance.InitConfig("IntelligetClass"))
            {
                if
                    (((IFuncAggregator)App.Current.EventFacade).Func<bool>("IntelligetClass_Func_CheckWindowIsOpen", false)) return true;
            }
            return false;
        }
    }
}
