/*
 * Defines the string keys that modules pass to PluginContext.Current.EventFacade to register and
 * raise named actions, as ShellModule does with the two WeCourse keys. Every value is spelled
 * exactly like its constant's name, which keeps all keys distinct from one another. Constants are
 * grouped by feature area in regions and named Area_Func_Name or Area_Action_Name.
 */
namespace TeacherAssistant.Events
{
    /// <summary>
    /// Holds only const fields, which C# copies into every referencing assembly at compile time, so
    /// after changing a value all of those assemblies must be rebuilt or the two sides of one key
    /// can hold different strings.
    /// </summary>
    public class EventNames
    {
        #region Common
        public const string Common_Func_GetUser = "Common_Func_GetUser";
        public const string Common_Func_GetTeachingChapterTree = "Common_Func_GetTeachingChapterTree";
        #endregion

        #region 智能课堂
        /// <summary>
        /// The IntelligetClass prefix is part of each string value, so editing it here changes the
        /// key for every registrant and caller at once.
        /// </summary>
        public const string IntelligetClass_Func_CheckWindowIsOpen = "IntelligetClass_Func_CheckWindowIsOpen";
        public const string IntelligetClass_Func_CreateIntelligetClassWindow = "IntelligetClass_Func_CreateIntelligetClassWindow";
        public const string IntelligetClass_Func_IntelligetClassWindowResult = "IntelligetClass_Func_IntelligetClassWindowResult"; //智能课堂窗体关闭后返回选择的课程信息
        public const string IntelligetClass_Func_CreateHomework = "IntelligetClass_Func_CreateHomework";
        public const string IntelligetClass_Func_UploadResource = "IntelligetClass_Func_UploadResource";
        public const string IntelligetClass_Func_RemoveResource = "IntelligetClass_Func_RemoveResource";
        public const string IntelligetClass_Func_InteractClassResource = "IntelligetClass_Func_InteractClassResource";
        #endregion

        #region 预习课件类型预备课
        /// <summary>
        /// PreBook_Func_GetBookPathById and CoursewareEditor_Func_GetBookPathByBookId are separate
        /// strings, so a handler added under one is not reached through the other.
        /// </summary>
        public const string PreBook_Func_GetBookPathById = "PreBook_Func_GetBookPathById";
        public const string PreBook_Func_OpenBookMainWin = "PreBook_Func_OpenBookMainWin";
        public const string PreBook_Func_BookMainWinResult = "PreBook_Func_BookMainWinResult";
        #endregion

        #region 微课录制
        /// <summary>
        /// ShellModule registers its window-creating handler under the first key and, when that
        /// window closes, raises the second with the window's DstFilePath.
        /// </summary>
        public const string WeCourse_Func_CreateScreenRecorder = "WeCourse_Func_CreateScreenRecorder";
        public const string WeCourse_Func_ScreenRecordResult = "WeCourse_Func_ScreenRecordResult";
        #endregion

        #region 新备课事件编辑器
        public const string CoursewareEditor_Func_GetCurrentId = "CoursewareEditor_Func_GetCurrentId";
        public const string CoursewareEditor_Func_GetCurrentWin = "CoursewareEditor_Func_GetCurrentWin";
        /// <summary>
        /// 创建备课窗口
        /// </summary>
        public const string CoursewareEditor_Func_CreateNewCourseware = "CoursewareEditor_Func_CreateNewCourseware";
        /// <summary>
        /// 打开备课窗口
        /// </summary>
        public const string CoursewareEditor_Func_OpenOldCourseware = "CoursewareEditor_Func_OpenOldCourseware";
        /// <summary>
        ///打开错误提示
        /// </summary>
        public const string CoursewareEditor_Func_OpenErrorInfo = "CoursewareEditor_Func_OpenErrorInfo";
        /// <summary>
        /// 备课窗口关闭
        /// </summary>
        public const string CoursewareEditor_Func_MainWinClose = "CoursewareEditor_Func_MainWinClose";
        /// <summary>
        /// 备课窗口关闭向外返回操作结果
        /// </summary>
        public const string CoursewareEditor_Func_MainWinCloseResult = "CoursewareEditor_Func_MainWinCloseResult";

        /// <summary>
        /// 备课窗口关闭嫩向外返回备课保存操作结果
        /// </summary>
        public const string CoursewareEditor_Func_SaveCoursewareResult = "CoursewareEditor_Func_SaveCoursewareResult";
        public const string CoursewareEditor_Func_GetBookPathByBookId = "CoursewareEditor_Func_GetBookPathByBookId";
        /// <summary>
        /// Uses the Action segment while its neighbours use Func; here the segment is only text in
        /// the key and changes nothing in this class.
        /// </summary>
        public const string CoursewareEditor_Action_OpenBookLibrary = "CoursewareEditor_Action_OpenBookLibrary";

        /// <summary>
        /// 进入授课模式
        /// </summary>
        public const string CoursewareEditor_Action_Teaching = "CoursewareEditor_Action_Teaching";
        #endregion

        #region 课件商城
        /// <summary>
        /// This value has its own string, so book-store handlers are told apart from Book_Func_Open's.
        /// </summary>
        public const string BookStorn_Func_Open = "BookStorn_Func_Open";
        public const string BookStorn_Action_DownloadOver = "BookStorn_Action_DownloadOver";

        /// <summary>
        /// Opend is spelled this way in both identifier and value, so any code matching the literal
        /// must use the same spelling.
        /// </summary>
        public const string BookStorn_Action_BookOpend = "BookStorn_Action_BookOpend";

        public const string BookStorn_Action_StoreOpend = "BookStorn_Action_StoreOpend";
        #endregion

        #region 课件事件

        public const string Book_Func_Open = "Book_Func_Open";

        public const string Book_Func_Close = "Book_Func_Close";

        #endregion

        #region Edux教学
        /// <summary>
        /// The four Edux keys are linked only by prefix and region; nothing in this class ties them
        /// together.
        /// </summary>
        public const string Edux_Func_ShowLocal = "Edux_Func_ShowLocal";
        public const string Edux_Func_ShowShare = "Edux_Func_ShowShare";
        public const string Edux_Func_ShowDemonstrate = "Edux_Func_ShowDemonstrate";
        public const string Edux_Func_Close = "Edux_Func_Close";
        #endregion

        #region 资源点插件
        public const string Resource_Func_NetpadUpload = "Resource_Func_NetpadUpload";
        public const string Resource_Func_OneMoviUpload = "Resource_Func_OneMoviUpload";
        #endregion

        #region Paper
        /// <summary>
        /// Conversion keys come in Async, Cancel and Callback triples for Doc and Paper, plus
        /// Paper_Action_CheckPaperCallback, and each is a distinct string.
        /// </summary>
        public const string Paper_Action_ConvertDocAsync = "Paper_Action_ConvertDocAsync";
        public const string Paper_Action_ConvertDocCancel = "Paper_Action_ConvertDocCancel";
        public const string Paper_Action_ConvertDocCallback = "Paper_Action_ConvertDocCallback";
        public const string Paper_Action_ConvertPaperAsync = "Paper_Action_ConvertPaperAsync";
        public const string Paper_Action_ConvertPaperCancel = "Paper_Action_ConvertPaperCancel";
        public const string Paper_Action_ConvertPaperCallback = "Paper_Action_ConvertPaperCallback";
        public const string Paper_Action_CheckPaperCallback = "Paper_Action_CheckPaperCallback";
        /// <summary>
        /// Func and Action keys are mixed within this region as elsewhere, so callers must use the
        /// exact key shown.
        /// </summary>
        public const string Paper_Func_PdfToImage = "Paper_Func_PdfToImage";
        public const string Paper_Func_BuildBarCodePdf = "Paper_Func_BuildBarCodePdf";
        public const string Paper_Action_PrintPdf = "Paper_Action_PrintPdf";
        public const string Paper_Action_EditPaper = "Paper_Action_EditPaper";
        #endregion


    }
}
