/*
 * Defines the string keys that name calls and notifications between modules. Keys follow a
 * Module_Func_Name or Module_Action_Name pattern, with modules such as IntelligetClass, PreBook,
 * WeCourse, CoursewareEditor, BookStorn, Book and Edux. Every value is spelled exactly like its
 * constant's identifier. The class holds only constants, so it never needs an instance.
 */
namespace TeacherAssistant.Events
{
    /// <summary>
    /// Members are const, so their values are compiled into every assembly that references them;
    /// after a string changes, those assemblies must be rebuilt to see the new value.
    /// </summary>
    public class EventNames
    {
        //IntelligetClass_Func_

        /// <summary>
        ///  获取当前登录用户
        /// </summary>
        public const string Common_Func_GetUser = "Common_Func_GetUser";
        /// <summary>
        /// 获取授课章节信息
        /// </summary>
        public const string Common_Func_GetTeachingChapterTree = "Common_Func_GetTeachingChapterTree";
        /// <summary>
        /// 检查智慧课堂窗口是否打开
        /// </summary>
        public const string IntelligetClass_Func_CheckWindowIsOpen = "IntelligetClass_Func_CheckWindowIsOpen";

        /// <summary>
        /// 启动智慧课堂窗口
        /// </summary>
        public const string IntelligetClass_Func_CreateIntelligetClassWindow = "IntelligetClass_Func_CreateIntelligetClassWindow";
        /// <summary>
        /// 智慧课堂窗口结果
        /// </summary>
        public const string IntelligetClass_Func_IntelligetClassWindowResult = "IntelligetClass_Func_IntelligetClassWindowResult";

        /// <summary>
        /// 创建作业
        /// </summary>
        public const string IntelligetClass_Func_CreateHomework = "IntelligetClass_Func_CreateHomework";
        /// <summary>
        /// 上传资源
        /// </summary>
        public const string IntelligetClass_Func_UploadResource = "IntelligetClass_Func_UploadResource";
        /// <summary>
        /// 删除资源
        /// </summary>
        public const string IntelligetClass_Func_RemoveResource = "IntelligetClass_Func_RemoveResource";
        /// <summary>
        /// 添加课堂互动资源
        /// </summary>
        public const string IntelligetClass_Func_InteractClassResource = "IntelligetClass_Func_InteractClassResource";

        //PreBook_Func_
        /// <summary>
        /// 通过图书Id获取图书所在目录
        /// </summary>
        public const string PreBook_Func_GetBookPathById = "PreBook_Func_GetBookPathById";
        /// <summary>
        /// 打开图书预览主界面
        /// </summary>
        public const string PreBook_Func_OpenBookMainWin = "PreBook_Func_OpenBookMainWin";
        /// <summary>
        /// 图书预览主界面结果
        /// </summary>
        public const string PreBook_Func_BookMainWinResult = "PreBook_Func_BookMainWinResult";

 
        /// <summary>
        /// 启动屏幕录制控件
        /// </summary>
        public const string WeCourse_Func_CreateScreenRecorder = "WeCourse_Func_CreateScreenRecorder";
        /// <summary>
        /// 屏幕录制结果
        /// </summary>
        public const string WeCourse_Func_ScreenRecordResult = "WeCourse_Func_ScreenRecordResult";

        /// <summary>
        /// Like every key here, each CoursewareEditor key is a plain string. No two keys may share
        /// a value, or code matching on the string could not tell them apart.
        /// </summary>
        public const string CoursewareEditor_Func_GetCurrentId = "CoursewareEditor_Func_GetCurrentId";
        public const string CoursewareEditor_Func_CreateNewCourseware = "CoursewareEditor_Func_CreateNewCourseware";
        public const string CoursewareEditor_Func_OpenOldCourseware = "CoursewareEditor_Func_OpenOldCourseware";
        public const string CoursewareEditor_Func_OpenErrorInfo = "CoursewareEditor_Func_OpenErrorInfo";
        public const string CoursewareEditor_Func_MainWinClose = "CoursewareEditor_Func_MainWinClose";
        public const string CoursewareEditor_Func_MainWinCloseResult = "CoursewareEditor_Func_MainWinCloseResult";
        public const string CoursewareEditor_Func_SaveCoursewareResult = "CoursewareEditor_Func_SaveCoursewareResult";
        public const string CoursewareEditor_Func_GetBookPathByBookId = "CoursewareEditor_Func_GetBookPathByBookId";//BookResource

        /// <summary>
        /// Action keys sit beside Func keys under the same module prefix, and the Func or Action
        /// word is part of the compared string. Swapping one for the other therefore gives a
        /// different key.
        /// </summary>
        public const string CoursewareEditor_Action_OpenBookLibrary = "CoursewareEditor_Action_OpenBookLibrary";
        public const string CoursewareEditor_Action_Teaching = "CoursewareEditor_Action_Teaching";

        //BookStorn_Func_
        public const string BookStorn_Func_Open = "BookStorn_Func_Open";

        //BookStorn_Action_

        public const string BookStorn_Action_DownloadOver = "BookStorn_Action_DownloadOver";
        /// <summary>
        /// 图书预览界面打开的事件
        /// </summary>
        public const string BookStorn_Action_BookOpend = "BookStorn_Action_BookOpend"; 
        /// <summary>
        /// 图书商城界面打开的事件
        /// </summary>
        public const string BookStorn_Action_StoreOpend = "BookStorn_Action_StoreOpend";
        //Book_Func_
        public const string Book_Func_Open = "Book_Func_Open";
        /// <summary>
        /// BookStorn_Func_Open has its own string, so book-store handlers are told apart from
        /// Book_Func_Open's.
        /// </summary>
        public const string Book_Func_Close = "Book_Func_Close";

        #region Edux

        /// <summary>
        /// The region only groups these keys in the editor; it has no effect on the compiled
        /// constants or their values.
        /// </summary>
        public const string Edux_Func_ShowLocal = "Edux_Func_ShowLocal";
        public const string Edux_Func_ShowShare = "Edux_Func_ShowShare";
        public const string Edux_Func_ShowDemonstrate = "Edux_Func_ShowDemonstrate";
        /// <summary>
        /// 关闭教育云
        /// </summary>
        public const string Edux_Func_Close = "Edux_Func_Close";
        #endregion
        /// <summary>
        /// Unlike the keys above, this one starts with Event rather than a module name followed by
        /// Func or Action, so it is outside the prefix pattern the other keys share.
        /// </summary>
        public const string Event_Refresh_Homework = "Event_Refresh_Homework";
    }
}
