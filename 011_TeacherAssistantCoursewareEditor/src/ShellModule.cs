/*
 * Connects the courseware editor to the plugin host through named functions and actions on the
 * shared event facade. The host can ask for the current courseware id or window, and can ask to
 * create or open courseware. Both the create and open handlers read their input from a dynamic
 * object, rebuild the subject and IP configuration from the editor root path, and then call
 * EditorManager.CreateEditor. That call receives three callbacks, which report save results, open
 * errors and teaching requests back to the host as further named facade actions. When the
 * application closes, the handler closes the editor, disposes the word-lookup browsers and deletes
 * two recent-file records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.CoursewareEditor;
using System.Windows;
using Quanevel.Common.Events;
using TeacherAssistant.CoursewareEditor.CommonUtils.Config;
using TeacherAssistant.Plugins;
using Quanevel.Common.Data.Interface;
using TeacherAssistant.Plugins.Interface;
using TeacherAssistant.CoursewareEditor.Editor;
using System.Windows.Threading;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.Plugin
{
    /// <summary>
    /// Initialization registers every entry point, and Unmount has an empty body, so nothing
    /// registered here is removed when the module is unmounted.
    /// </summary>
    public class ShellModule : IPluginModule
    {
        #region IPluginModule Members

        /// <summary>
        /// 用于模块自己的初始化
        /// </summary>
        public void Initialization(IPluginHost host)
        {
            //获取当前正在编辑的课件的ID
            PluginContext.Current.EventFacade.AddFunc<string>("CoursewareEditor_Func_GetCurrentId", GetCurrentId);

            //获取当前正在编辑的窗体
            PluginContext.Current.EventFacade.AddFunc<Window>("CoursewareEditor_Func_GetCurrentWin", GetCurrentWin);

            //新建课件
            PluginContext.Current.EventFacade.AddAction("CoursewareEditor_Func_CreateNewCourseware", CreateCourseware);
            //打开课件
            PluginContext.Current.EventFacade.AddAction("CoursewareEditor_Func_OpenOldCourseware", OpenCourseware);

            //系统关闭事件
            if (PluginContext.Current.EventFacade.GetEvent<TeacherAssistant.Plugins.Interface.Events.ApplicationClosedEvent>() != null)
            {
                // The subscription is made only when the host exposes this event type; if it does
                // not, none of the close-time cleanup in ApplicationClosed runs.
                PluginContext.Current.EventFacade.GetEvent<TeacherAssistant.Plugins.Interface.Events.ApplicationClosedEvent>().Subscribe(ApplicationClosed);
            }
        }

        private void OpenBookStore(object obj)
        {
        }

        private string GetCurrentId()
        {
            // The result comes from the EditorManager singleton, so it reflects whichever editor
            // that manager currently treats as being edited.
            return EditorManager.GetInstances().GetEditingID();
        }

        private Window GetCurrentWin()
        {
            return EditorManager.GetInstances().GetEditingWin();
        }

        /// <summary>
        /// 应用程序关闭的事件
        /// </summary>
        /// <param name="o"></param>
        void ApplicationClosed(object o)
        {
            //关闭的时候关闭当前编辑器
            if (CommonUtils.CommonData.Editor != null)
            {
                (CommonUtils.CommonData.Editor as EditorWindow).IsCloseingOutside = true;
                (CommonUtils.CommonData.Editor as EditorWindow).Close();
            }

            //销毁海词控件
            if (BasicElements.HaiCiTool.View.HaiCiItemControl.theBrowsers != null)
            {
                // Each browser in the static collection is disposed, but the collection itself is
                // left in place.
                foreach (var item in BasicElements.HaiCiTool.View.HaiCiItemControl.theBrowsers)
                {
                    item.Dispose();
                }
            }
            // This single browser is held separately from the collection above, so it needs its
            // own dispose call.
            if (BasicElements.HaiCiTool.View.HaiciToolControl.theBrowser != null)
            {
                BasicElements.HaiCiTool.View.HaiciToolControl.theBrowser.Dispose();
            }

            #region 清除textbox的历史记录

            //细化工具—物理
            string recentFilename = (Comm.ViewModel.SubjectTools.ChePhySubjectToolViewModel.GetRecentFileNameWithPath("4"));
            // File.Exists returns false for a null or empty path, so the delete is skipped when no
            // recent-file path is produced.
            if (System.IO.File.Exists(recentFilename))
            {
                System.IO.File.Delete(recentFilename);
            }
            //细化工具—化学
            string recentFilename2 = (Comm.ViewModel.SubjectTools.ChePhySubjectToolViewModel.GetRecentFileNameWithPath("5"));
            if (System.IO.File.Exists(recentFilename2))
            {
                System.IO.File.Delete(recentFilename2);
            }
            #endregion
        }

        /// <summary>
        /// 创建一个课件
        /// </summary>
        /// <param name="obj">需要创建的课件</param>
        void CreateCourseware(dynamic obj)
        {
            // Because obj is dynamic, each member read is bound at run time and may throw if the
            // member is absent; this is why NewEduxPath is read inside a try block further down.
            Comm.ViewModel.WpsStart.FileName = obj.exePath;

            // The id is passed through string.Format before ToUpper, so the log shows the same
            // text whether Id holds a string or a Guid.
            Logger.Log.Debug(
                string.Format("新建EDUX课件<{0}>（ID：{1}，课件版本：{2}）",
                obj.Title,
                string.Format("{0}", obj.Id).ToUpper(),
                obj.CourseWareVersion
            ));

            //从启动流程中取得初始化的章节目录
            List<ITeachingChapter> chapterTree = obj.ChapterTree;

            //当前章节
            ITeachingChapter selectedChapter = obj.SelectedChapter;

            //当前用户
            IUser user = obj.User;

            //当前用户的使用权限
            List<Quanevel.Common.Model.AuthorisedModel> authorisedModelList = obj.AuthorisedModelList;

            // Subject and IP configuration is rebuilt from the program's settings on every create,
            // before the editor is built.
            SubjectIDConfig.InitSubjectDictionary(CommonUtils.CommonData.EditorRootPath);
            IPConfig.InitIPInfo(CommonUtils.CommonData.EditorRootPath);

            string coursewareId = obj.Id;
            string title = obj.Title;
            string themeId = obj.ThemeId;
            string courseWareVersion = obj.CourseWareVersion;
            // When creating, the same obj.Id is used as both the courseware id and the guid.
            string guid = obj.Id;

            string newEduxPath = "";
            // NewEduxPath is optional; any exception while reading it leaves the path empty, which
            // sends the code to the non-ppt branch.
            try
            {
                newEduxPath = obj.NewEduxPath;
            }
            catch(Exception e)
            {
                Logger.Log.Debug("动态对象中不包含NewEduxPath(新建课件参数)，该异常可以忽略");
                newEduxPath = "";
            }

            // This is a case-sensitive substring test: "D:\cw\a.pptx" matches, but "D:\cw\A.PPT"
            // does not.
            if (!string.IsNullOrEmpty(newEduxPath) && newEduxPath.Contains("ppt"))
            {
                // Every argument in this call is statically typed, so the method groups can be
                // passed directly. The new path fills both path slots, and the last two arguments
                // are null.
                TeacherAssistant.CoursewareEditor.Editor.EditorManager.GetInstances().CreateEditor(
                    selectedChapter.TextbookId.Replace("root_", ""),
                    DataConvertor.ChapterTreeConvertor(chapterTree),
                    DataConvertor.ChapterConvertor(selectedChapter),
                    user,
                    authorisedModelList,
                    selectedChapter.SubjectId,
                    selectedChapter.PeriodId,
                    selectedChapter.GradeId,
                    selectedChapter.VolumeId,
                    coursewareId,
                    title,
                    themeId,
                    NotifySaveCourseware,
                    NotifyOpenError,
                    NotifyCoursewareTeaching,
                    courseWareVersion,
                    guid,
                    newEduxPath,
                    newEduxPath,
                    true,
                    null,
                    null
                );
            }
            else
            {
                // Because obj.XueyouCoursePack is dynamic, this whole call is bound at run time,
                // and a method group cannot be an argument to a dynamically bound call; the
                // callbacks are therefore wrapped in explicit Action instances. This call passes
                // null for the first path slot and one argument fewer than the ppt branch. Replace
                // strips every "root_" occurrence, so "root_ABC" becomes "ABC".
                TeacherAssistant.CoursewareEditor.Editor.EditorManager.GetInstances().CreateEditor(
                    selectedChapter.TextbookId.Replace("root_", ""),
                    DataConvertor.ChapterTreeConvertor(chapterTree),
                    DataConvertor.ChapterConvertor(selectedChapter),
                    user,
                    authorisedModelList,
                    selectedChapter.SubjectId,
                    selectedChapter.PeriodId,
                    selectedChapter.GradeId,
                    selectedChapter.VolumeId,
                    coursewareId,
                    title,
                    themeId,
                    new Action<PageManager.Courseware, string, bool, bool>(NotifySaveCourseware),
                    new Action<bool>(NotifyOpenError),
                    new Action<string, Window>(NotifyCoursewareTeaching),
                    courseWareVersion,
                    guid,
                    null,
                    newEduxPath,
                    true,
                    obj.XueyouCoursePack
                );
            }
        }
        /// <summary>
        /// 系统需要每节微课创建一个课件
        /// 打开课件的方法
        /// </summary>
        /// <param name="obj"></param>
        void OpenCourseware(dynamic obj)
        {
            // For opening, the editor details are read from the nested CoursewareInfo object
            // rather than from obj itself.
            Comm.ViewModel.WpsStart.FileName = obj.CoursewareInfo.exePath;

            Logger.Log.Debug(
                string.Format("打开EDUX课件<{0}>（ID：{1}，课件版本：{2}）",
                System.IO.Path.GetFileName(obj.CoursewareInfo.EduxPath).Replace(".edux", ""),
                string.Format("{0}", obj.CoursewareInfo.Id).ToUpper(),
                obj.CoursewareInfo.CoursewareVersion
            ));

            List<ITeachingChapter> chapterTree = obj.ChapterTree;//必须，可以传进来两类的值，一类有章节树，另外一类有章节+课时树

            ITeachingChapter selectedChapter = obj.SelectedChapter;
            //目标章节或课时,生成编辑窗口后需要定位到章节或课时


            IUser user = obj.User;//必须，当前用户


            List<Quanevel.Common.Model.AuthorisedModel> authorisedModelList = obj.AuthorisedModelList;//必须，当前授权的功能
            SubjectIDConfig.InitSubjectDictionary(CommonUtils.CommonData.EditorRootPath);
            IPConfig.InitIPInfo(CommonUtils.CommonData.EditorRootPath);

            dynamic coursewareInfo = obj.CoursewareInfo;
            // Unlike creation, which takes the theme from obj, opening always uses this fixed
            // theme id.
            string themeId = "1EFEA964E1604D4B9C872382E561F331";//必须，主题Id，也是guid
            // The callbacks are stored in typed delegate locals because the CreateEditor call
            // below has dynamic arguments, and a method group cannot be passed to a dynamically
            // bound call.
            Action<PageManager.Courseware, string, bool,bool> notifySaveCourseware = NotifySaveCourseware;//课件保存、修改内容后的通知到外部事件
            Action<bool> notifyOpenError = NotifyOpenError;//打开错误，通知到外部
            Action<string, Window> notifyCWTeaching = NotifyCoursewareTeaching;//微课

            var newEduxPath = "";
            try
            {
                newEduxPath = obj.NewEduxPath;
            }
            catch
            {
                Logger.Log.Debug("动态对象中不包含NewEduxPath(用户示例课件编辑的参数)，该异常可以忽略");
                newEduxPath = "";
            }
            // Subject, grade and volume come from the courseware record, while the period comes
            // from the selected chapter. The title is empty, the creation flag is false, and
            // OpenSubItem is passed through from obj.
            TeacherAssistant.CoursewareEditor.Editor.EditorManager.GetInstances().CreateEditor(
                coursewareInfo.TextbookId.Replace("root_", ""),
                DataConvertor.ChapterTreeConvertor(chapterTree),
                DataConvertor.ChapterConvertor(selectedChapter),
                user,
                authorisedModelList,
                coursewareInfo.SubjectID,
                selectedChapter.PeriodId,
                coursewareInfo.GradeID,
                coursewareInfo.VolumeID,
                coursewareInfo.Id,
                "",
                themeId,
                notifySaveCourseware,
                notifyOpenError,
                notifyCWTeaching,
                coursewareInfo.CoursewareVersion,
                coursewareInfo.CoursewareGuid,
                coursewareInfo.EduxPath,
                newEduxPath,
                false,
                obj.XueyouCoursePack,
                obj.OpenSubItem
                );
        }

        /// <summary>
        /// 采用协议编辑
        /// </summary>
        /// <param name="courseware"></param>
        void NotifySaveCourseware(PageManager.Courseware courseware,string eduxPath,bool IsUpload,bool IsFirstCreate)
        {
            // A null courseware means nothing is published, so the host receives no save result
            // for that call.
            if (courseware == null)
            {
                return;
            }

            // The courseware fields are repackaged under the property names the receiving side
            // reads, with the id converted to a string.
            dynamic info = DynamicFactory.ToDynamic(new
            {
                Id = courseware.CoursewareID.ToString(),
                COMEXTRA = courseware.RootPath,
                SubjectID = courseware.SubjectID,
                GradeID = courseware.Gridid,
                COMCOMProperty22 = courseware.VersionType
            });

            dynamic obj = DynamicFactory.ToDynamic(new
            {
                Info = info,
                EduxPath = eduxPath,
                IsUpload = IsUpload,
                IsFirstCreate = IsFirstCreate
            });

            // The host receives the save result under this action name, together with the edux
            // path and the upload and first-create flags.
            PluginContext.Current.EventFacade.Action("CoursewareEditor_Func_SaveCoursewareResult", obj);
        }

        /// <summary>
        /// 采用协议编辑
        /// </summary>
        /// <param name="Error"></param>
        void NotifyOpenError(bool Error)
        {
            // The flag is wrapped in an object so the host reads it as an Error property, in the
            // same way as the other notifications.
            dynamic obj = DynamicFactory.ToDynamic(new
            {
                Error = Error
            });

            PluginContext.Current.EventFacade.Action("CoursewareEditor_Func_OpenErrorInfo", obj);
        }

        void NotifyCoursewareTeaching(string path, Window onwer)
        {

            // OutSelectedChapter is read from static state at the moment of the call, so the host
            // receives whatever chapter is stored there at that time.
            dynamic obj = DynamicFactory.ToDynamic(new
            {
                Path = path,
                Window = onwer,
                Selectedchapter=CoursewareEditorApp.OutSelectedChapter
            });
            PluginContext.Current.EventFacade.Action("CoursewareEditor_Action_Teaching", obj);
        }

        #endregion

        #region IPluginBase 成员

        /// <summary>
        /// Unmount does nothing, so the handlers, the close subscription and the static editor
        /// state all remain after it runs.
        /// </summary>
        public void Unmount(IPluginHost host)
        {

        }

        #endregion
    }
}
