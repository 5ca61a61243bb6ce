/*
 * Opens a courseware item for editing with one of two editors. It first clears a stale Editing
 * state when no window titled "课件编辑" is open. Once CheckResSyncState passes, it sends Net and
 * NetNew items to DownloadForEdit, or shows an offline notice, and opens local items directly.
 * PPT-type items go to PPTCourseWareManager, which edits an extracted .ppt when the path contains
 * "edux"; every other type goes through the "CoursewareEditor" plugin event facade. On the plugin
 * path, three handlers are registered before the open action fires, and they later reset
 * ResSyncState, refresh file metadata after an upload save, or start a lesson.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using TeacherAssistant.Controls;
using TeacherAssistant.Core;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.Models;
using TeacherAssistant.Modules.Beike.InnerView;
using TeacherAssistant.Modules.Classroom;
using TeacherAssistant.Modules.PreResource.InnerView;
using TeacherAssistant.Services;
using Quanevel.Common.Controls;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Events;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Utility;
using Quanevel.Common.Utility.Logger;
namespace TeacherAssistant.Modules.Beike
{
    public partial class CoursewareModel : TransportViewModel
    {
        /// <summary>
        /// 编辑课件
        /// </summary>
        public virtual void Edit()
        {
            // Only the Editing state is checked here; if a window with the editor title exists,
            // the state is left as it is.
            if (ResSyncState == ResSyncState.Editing)
            {
                //防止多个课件出现编辑状态，先遍历窗口，看是否有课件编辑窗口，若没有则重置
                //无课件编辑窗口，但是课件状态还是编辑状态时，将课件状态重置为默认状态
                bool isTure = false;
                // Scans every application window by title; one match is enough, hence the break.
                foreach (var w in App.Current.Windows)
                {
                    if (((Window)w).Title == "课件编辑")
                    {
                        isTure = true;
                        break;
                    }
                }
                // With no editor window open, the Editing flag is stale, so it is cleared before
                // the state check that follows.
                if (!isTure)
                {
                    ResSyncState = ResSyncState.Default;
                }
            }
            // The operation log entry is queued on every call, whether or not editing goes ahead.
            MessageQueueManage.MessageQueue("TBBK-PC017");//操作日志
            if (this.CheckResSyncState())
            {
                // When online, Net and NetNew items are routed to DownloadForEdit; offline, only a
                // notice is shown and nothing opens.
                if (this.ResFileState == ResFileState.Net || this.ResFileState == ResFileState.NetNew)
                {
                    if (!App.IsOnline)
                    {
                        App.ShowUnOnlineSb();
                    }
                    else
                        this.DownloadForEdit();
                }
                else
                {
                    // Local items need no download, so the view's flag is cleared before an editor
                    // opens.
                    if (this.View != null)
                        this.View.IsNeedDownload = false;

                    if (coursetype == CourseTypeStatus.ppt)
                    {
                        // Only one PPT editor window may be open at a time; a second request just
                        // shows a message and leaves ResSyncState unchanged.
                        if (PPTCourseWareManager.IsWindowsOpen)
                        {
                            Msg.ShowInfo("当前正在编辑其它课件！请关闭后重试！");
                        }
                        else
                        {
                            // By default the file itself is edited; this is replaced below only
                            // when an extracted .ppt is found.
                            string editPath = LocalRes.FileFullPath;
                            //判断是否是标准格式的课件，并且备课端解压过
                            if (LocalRes.FileFullPath.Contains("edux"))
                            {
                                // Extracted files are searched recursively under the app base
                                // directory in Users\<UserId>\Courseware\<Res.Id>; for example,
                                // user 42 and resource abc give Users\42\Courseware\abc.
                                string currentPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("Users\\{0}\\Courseware\\{1}", App.User.UserId, Res.Id));
                                string[] Coursewarefiles = Directory.GetFiles(currentPath, "*.ppt", SearchOption.AllDirectories);
                                // If no .ppt exists there yet, the package is extracted through
                                // CreatePPTThumbnail with CourseID set first, and the folder is
                                // scanned again.
                                if (Coursewarefiles.Length == 0)//不存在文件就解压
                                {
                                    PPTManager.CourseID = Res.Id;//指定课件ID
                                    string tip = string.Empty;//指定变量Tip
                                    PPTManager.CreatePPTThumbnail(LocalRes.FileFullPath, ref tip, true);
                                    Coursewarefiles = Directory.GetFiles(currentPath, "*.ppt", SearchOption.AllDirectories);//重新获取文件列表
                                }
                                // If extraction still yields no .ppt, editPath stays the original
                                // file; otherwise the first path GetFiles returned is used.
                                if (Coursewarefiles.Length > 0) editPath = Coursewarefiles[0];//解压后的文件替换原来的文件作为编辑的文件
                            }
                            //格式用通用格式(.edux)时，编辑解压后的文件，否则直接编辑文件（要么.edux，要么.ppt）
                            PPTCourseStart.Instance.SelectTeachingChapter = Parent.SelectedChapter;
                            // EditSaveMethod and ReceverState are passed in as callbacks; Editing
                            // is set only after the editor has been asked to open.
                            PPTCourseWareManager.Instance.EditPPTCourse(editPath, Parent.SelectedChapter, EditSaveMethod, ReceverState);
                            ResSyncState = ResSyncState.Editing;
                        }
                    }
                    else
                    {
                        var editor = "CoursewareEditor";
                        // Everything below runs against the plugin's event facade, so all
                        // registrations and the open call target the editor plugin.
                        Action<IEventFacade> act = (ef) =>
                        {

                            // The editor reports the id it currently has open; a non-empty id that
                            // differs from Res.Id blocks opening a second courseware.
                            var result = ef.Func<string>("CoursewareEditor_Func_GetCurrentId");
                            if (result != string.Empty && result != Res.Id)
                            {
                                Msg.ShowInfo("当前正在编辑其它课件！请关闭后重试！");
                                return;
                            }
                            //班级为空，就让用户到个人中心中加入班级
                            if (string.IsNullOrEmpty(App.User.OrgId))
                            {
                                NoClassTipView view = new NoClassTipView("您尚未加入学校，快去个人空间绑定吧！");
                                view.ShowDialog(null, true);
                                return;
                            }
                            // Save handler: it forwards the result to a matching list item, or for
                            // this item resets the state and refreshes metadata after an upload.
                            App.Current.EventFacade.AddAction("CoursewareEditor_Func_SaveCoursewareResult", (p) =>
                            {
                                try
                                {
                                    var ls = Parent.CurrentObjectList;
                                    // Finds the list entry with the same resource id; if that
                                    // entry is a different object, the result is forwarded to it.
                                    // If more than one entry matches, SingleOrDefault throws and
                                    // the catch below logs it.
                                    var res = ls.SingleOrDefault(f => f.Res.Id == this.Res.Id);
                                    if (res != null && res != this)
                                    {
                                        res.SetChangeCharpeterData(p.EduxPath, p.IsUpload);
                                        return;
                                    }
                                    // The state change is marshalled synchronously onto the UI
                                    // dispatcher.
                                    App.Current.Dispatcher.Invoke(new System.Action(() =>
                                    {
                                        ResSyncState = ResSyncState.Default;
                                    }));
                                    var saveResult = p.EduxPath;
                                    var isUpload = p.IsUpload;

                                    // Saves without an upload stop after the reset; the metadata
                                    // refresh below runs only for uploads.
                                    if (!isUpload)
                                        return;

                                    // When online, non-local items fetch the server creation time
                                    // into Res.Timestamp; local-only items keep theirs.
                                    if (this.ResFileState != ResFileState.Local)
                                    {
                                        if (App.IsOnline)
                                        {
                                            DateTime time = TeacherAssistant.Services.CoursewareManager.Instance.GetCoursewareCreateTime(this.Res.Id);
                                            this.Res.Timestamp = time;
                                        }
                                    }
                                    // The MD5 check and property-change notification run before
                                    // the date and size are reread from the saved file at
                                    // LocalRes.FileFullPath.
                                    this.CheckMd5AndUpdate();
                                    this.OnRaisePropertyChanged();

                                    this.Res.UpdateDate = File.GetLastWriteTime(this.LocalRes.FileFullPath);
                                    this.Res.FileSize = new FileInfo(this.LocalRes.FileFullPath).Length;
                                    this.Res.UpdateCoursewareShowTimeAndSize();
                                    UnzipCoursewareCopyPreviewImage();
                                }
                                catch
                                {
                                    // Any exception in this handler, including a failed member
                                    // access on the dynamic p, is logged with p's text and
                                    // otherwise swallowed.
                                    Log.Error("返回值解析失败!\r\n" + p.ToString());
                                }
                            });

                            App.Current.EventFacade.AddAction("CoursewareEditor_Func_OpenErrorInfo", (p) =>
                            {
                                // An error report resets the state only when p.Error is true.
                                // Otherwise the item stays in Editing.
                                if (p.Error)
                                {
                                    ResSyncState = ResSyncState.Default;
                                }
                            });

                            // Teaching handler: it marks the item Editing, hands the path and
                            // owner window to static fields on MyClassroomViewListModel, and
                            // starts a lesson for the chosen chapter.
                            App.Current.EventFacade.AddAction("CoursewareEditor_Action_Teaching", (p) =>
                            {
                                try
                                {
                                    ResSyncState = ResSyncState.Editing;
                                    string filePath = p.Path;
                                    TeachingChapter chapter = p.Selectedchapter;
                                    Window ownwindow = p.Window;
                                    MyClassroomViewListModel.CoursewarePath = filePath;
                                    MyClassroomViewListModel.ShowDialogOnwer = ownwindow;
                                    bool b = MyClassroomViewListModel.StartNewPreLearning(chapter, null, true, false);
                                    // When the lesson starts, any open edux preview is closed and
                                    // its reference dropped; the classroom list is queued for
                                    // refresh whether or not the lesson started.
                                    if (b)
                                    {
                                        if (this.eduxPreviewWindow != null)
                                        {
                                            eduxPreviewWindow.ClosePreview();
                                        }
                                        this.eduxPreviewWindow = null;
                                    }
                                    //课件编辑器进行授课后，我的课堂中的列表进行刷新
                                    RefreshManager.AddToRefresh(typeof(MyClassroomViewListModel));
                                }
                                catch
                                {
                                    // A failure anywhere in this handler skips the refresh and is
                                    // only logged.
                                    Log.Error("返回值解析失败!\r\n" + p.ToString());
                                }

                            });

                            // A new Guid is generated for every open request.
                            // The names are those the editor plug-in (011, OpenCourseware) reads.
                            dynamic coursewareInfo = new System.Dynamic.ExpandoObject();
                            // Falls back to an empty string when there is no entry assembly.
                            coursewareInfo.exePath = System.Reflection.Assembly.GetEntryAssembly()?.Location ?? string.Empty;
                            coursewareInfo.Id = Res.Id;
                            coursewareInfo.EduxPath = LocalRes.FileFullPath;
                            coursewareInfo.CoursewareVersion = string.Empty;
                            coursewareInfo.TextbookId = Parent.SelectedChapter.TextbookId;
                            coursewareInfo.SubjectID = Parent.SelectedChapter.SubjectId; //学科
                            coursewareInfo.VolumeID = Parent.SelectedChapter.VolumeId;
                            coursewareInfo.GradeID = Parent.SelectedChapter.GradeId;
                            coursewareInfo.CoursewareGuid = Guid.NewGuid().ToString();
                            dynamic readerParam = new System.Dynamic.ExpandoObject();
                            // The chapter tree is loaded from the root
                            // App.CurrentTeachingChapterId, and OfType drops any entries that are
                            // not ITeachingChapter.
                            readerParam.ChapterTree = UserManager.Instance.GetTeachingChapterByRootId(App.CurrentTeachingChapterId).OfType<ITeachingChapter>().ToList();
                            readerParam.SelectedChapter = this.Parent.SelectedChapter;
                            readerParam.User = App.User;
                            readerParam.AuthorisedModelList = CustomConfiguration.AuthorisedModelList;
                            readerParam.CoursewareInfo = coursewareInfo;
                            readerParam.XueyouCoursePack = null;
                            readerParam.OpenSubItem = null;
                            object dynamicReader = readerParam;
                            // Editing is set before the open action, so it stays set until the
                            // save or error handler resets it.
                            ResSyncState = ResSyncState.Editing;
                            ef.Action("CoursewareEditor_Func_OpenOldCourseware", dynamicReader);
                        };
                        // The callback is handed to FirePluginEvent under the editor name; inside
                        // it, the checks and handler registrations come before the open request,
                        // so the handlers are in place when the editor reports back.
                        App.FirePluginEvent(editor, act);
                    }

                }
            }
        }
    }
}
