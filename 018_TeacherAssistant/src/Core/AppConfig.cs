/*
 * Builds the client's table of service endpoints and settings from the application's appSettings
 * section. Two lookup methods read a key by name: the string overload returns the raw value, and
 * the generic one converts it and falls back to the type's default on any failure. Most static
 * fields join a domain key (HTDomain, WebAPIDomain, CMSDomain, UserBehaviorDomain, EDUDomain,
 * EditorDomain or MHDomain) with a path key by plain string concatenation, while a few hold a raw
 * value with no domain. All fields are filled once, when the type is initialized, so edits to the
 * configuration made while the program runs do not reach them.
 */
using System;
using System.Configuration;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 应用程序设置类
    /// </summary>
    public sealed class AppConfig
    {
        #region 配置信息获取

        /// <summary>
        /// 获取泛型配置信息
        /// </summary>
        /// <typeparam name="T">泛型类型</typeparam>
        /// <param name="name">配置信息标识</param>
        /// <returns>配置信息,如果失败则返回默认值</returns>
        public static T Get<T>(string name)
        {
            // The bare catch takes every exception raised by the lookup or by the conversion.
            // Callers therefore get default(T) instead of an exception, and a missing key, a badly
            // formatted value and an unsupported target type all look the same. Code that must
            // tell an absent setting apart from a real 0 or false has to use the string overload
            // and test for null itself.
            try
            {
                // AppSettings yields null for an absent key. Convert.ChangeType then returns null
                // when T is a reference type such as string, but throws when T is a value type, so
                // Get<int> on a missing key ends in the catch. Parsing uses the current thread
                // culture. String-to-bool goes through Boolean.Parse, so "True" or "true" gives
                // true, while "1" throws and ends as false. Nullable targets such as int? are not
                // supported by ChangeType, so they also end in the catch and come back as null.
                dynamic value = Convert.ChangeType(ConfigurationManager.AppSettings[name], typeof(T));
                // ChangeType returns its result boxed as object. Holding it in a dynamic lets the
                // return statement cast it to T at run time, and because ChangeType has already
                // produced an instance of exactly T, that cast succeeds whenever the line above
                // did. Example: a setting "42" read with T = int becomes a boxed 42 and is
                // returned as 42.
                return value;
            }
            catch
            {
                // default(T) is 0 for numeric types, false for bool, and null for reference and
                // nullable types. A setting "abc" read as int therefore comes back as 0, with
                // nothing to show that parsing failed.
                return default(T);
            }
        }

        /// <summary>
        /// 获取字符类型配置信息
        /// </summary>
        /// <param name="name">配置信息标识</param>
        /// <returns>配置信息,如果不存在则返回null</returns>
        public static string Get(string name)
        {
            // Returns the raw text without conversion or error handling, and returns null when the
            // key is absent. A call written as Get("key"), with no type argument, binds to this
            // overload because T in the generic overload cannot be inferred from a string
            // argument. The field initializers below use that form to get plain strings. Unlike
            // Get<T>, this overload lets any exception from reading the configuration propagate to
            // the caller.
            return ConfigurationManager.AppSettings[name];
        }
        #endregion 配置信息获取

            #region 登录服务      
            /// <summary>
            /// 获取密匙方式
            /// </summary>
            public static readonly string GetEncryptionUrl = Get("GetEncryptionUrl");

            /// <summary>
            /// 登陆教育云
            /// </summary>
            public static readonly string LoginUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("LoginUrl");

            /// <summary>
            /// web登陆教育云
            /// </summary>
            public static readonly string WebLoginUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("WebLoginUrl");

            /// <summary>
            /// 用户分类方式
            /// </summary>
            public static readonly string UserType = AppConfig.Get("UserType");

            /// <summary>
            /// 用户层级获取方式
            /// </summary>
            public static readonly string UserLevel = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("UserLevel");

            /// <summary>
            /// 注销方式
            /// </summary>
            public static readonly string LoginOUtUrl = Get("LoginOUtUrl");

            /// <summary>
            /// 查询班级学生列表URL
            /// </summary>
            public static readonly string queryClassStudentReq = AppConfig.Get("queryClassStudentReq");
            #endregion
            #region CMS通道

            /// <summary>
            /// 文件详情获取方式
            /// </summary>
            public static readonly string GetFileDetail = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("GetFileDetail");

            /// <summary>
            /// 获取配置项方式
            /// </summary>
            public static readonly string ConfigListUrl = AppConfig.Get("ConfigListUrl");

            /// <summary>
            /// 帮助文档GET方式
            /// </summary>
            public static readonly string GetHelpUrl = AppConfig.Get("GetHelpUrl");

            #endregion

            #region 用户中心

            /// <summary>
            /// 用户发生改变，调用接口方式
            /// </summary>
            public static readonly string UserInfoUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("UserInfoUrl");

            /// <summary>
            /// 客户端修改密码接口调用方式
            /// </summary>
            public static readonly string ClientInterfaceUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("ClientInterfaceUrl");

            /// <summary>
            /// 同步用户信息URL
            /// </summary>
            public static readonly string SynUserInfoUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("SynUserInfoUrl");

            /// <summary>
            /// 批量同步用户信息URL
            /// </summary>
            public static readonly string BatchSynUserInfoUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("BatchSynUserInfoUrl");
            /// <summary>
            /// 查询合作伙伴
            /// </summary>
            public static readonly string QueryPartner = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("QuertPartner");
            #endregion

            #region 用户行为系统相关接口
            /// <summary>
            /// 客户端登录标记检查接口
            /// </summary>
            public static readonly string LoginFlagCheck = ConfigurationManager.AppSettings["UserBehaviorDomain"] + AppConfig.Get("LoginFlagCheck");
            /// <summary>
            /// 获取用户平台参数
            /// </summary>
            public static readonly string GetUserPlatformParamsUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("GetUserPlatformParamsUrl");
            /// <summary>
            /// 心跳检测地址
            /// </summary>
            public static readonly string Heartbeat = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("Heartbeat");
            /// <summary>
            /// 检查录播室主机与从机签到地址
            /// </summary>
            public static readonly string CheckIn = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CheckIn");
            /// <summary>
            /// 测试前置机是否正常
            /// </summary>
            public static readonly string TestNetWorkUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("TestNetWorkUrl");
            /// <summary>
            /// 错误日志地址
            /// </summary>
            public static readonly string ErrorLogUrl = ConfigurationManager.AppSettings["UserBehaviorDomain"] + AppConfig.Get("ErrorLogUrl");
            /// <summary>
            /// 客户端行为记录接口
            /// </summary>
            public static readonly string UserBehaviorAdd = ConfigurationManager.AppSettings["UserBehaviorDomain"] + AppConfig.Get("UserBehaviorAdd");
            /// <summary>
            /// As with the other UserBehaviorDomain entries, the value is the domain text followed
            /// directly by the path text. No slash is inserted, so one of the two configured values
            /// must supply the separator. Example: if UserBehaviorDomain is D and
            /// UserBehaviorUpdate is P, the field is DP.
            /// </summary>
            public static readonly string UserBehaviorUpdate = ConfigurationManager.AppSettings["UserBehaviorDomain"] + AppConfig.Get("UserBehaviorUpdate");
            //记录客户端软件活跃程度的接口
            public static readonly string QueryClientActivityInfo = ConfigurationManager.AppSettings["UserBehaviorDomain"] + AppConfig.Get("QueryClientActivityInfo");
            //根据教师Id获取班级接口
            public static readonly string QueryClassByTeacher = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryClassByTeacher");
            
            #endregion
            #region 更新

            /// <summary>
            /// The update settings are read with no domain prefix, so each field equals the
            /// configured text exactly and is null when the key is absent. The concatenated URL
            /// fields behave differently: they are never null, because concatenation treats null
            /// operands as contributing nothing.
            /// </summary>
            public static readonly string Version = AppConfig.Get("Version");
            /// <summary>
            /// SoftType is stored as text. Code that needs a number must convert it, for instance
            /// through Get&lt;T&gt;. That method turns a malformed value into default(T) instead of
            /// throwing.
            /// </summary>
            public static readonly string SoftType = AppConfig.Get("SoftType");
            /// <summary>
            /// UpgradeFlag stays a string even if it holds a boolean-like value. Comparing it with
            /// == is ordinal and case-sensitive, whereas Get&lt;bool&gt; goes through Boolean.Parse
            /// and accepts "true" in any letter case.
            /// </summary>
            public static readonly string UpgradeFlag = AppConfig.Get("UpgradeFlag");
            /// <summary>
            /// SoftName is copied once, during type initialization. Changing the configuration file
            /// while the program runs does not update this field or any other field in the class.
            /// </summary>
            public static readonly string SoftName = AppConfig.Get("SoftName");
            #endregion

            #region 指导方案相关

            /// <summary>
            /// From here through the end of the guidance region, the fields are declared without
            /// readonly, so they are ordinary writable statics. Any assignment anywhere in the
            /// program replaces the URL for every later reader, and the configured value is only
            /// the starting value. Example: if WebAPIDomain is D and QueryMyGuidance is P, the
            /// field starts as DP.
            /// </summary>
            public static string QueryMyGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyGuidance");
            /// <summary>
            /// Each initializer reads WebAPIDomain itself; no shared field caches the domain.
            /// Renaming that configuration key therefore means changing every line that mentions
            /// it.
            /// </summary>
            public static string AddGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddGuidance");
            /// <summary>
            /// Writing a reference to a static string field is atomic in .NET. A thread reading
            /// GetGuidance while another reassigns it sees either the whole old string or the whole
            /// new one, never a mixture.
            /// </summary>
            public static string GetGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetGuidance");
            /// <summary>
            /// These writable fields have no property wrapper and raise no change notification. Any
            /// code that copied UpdateGuidance into its own variable keeps the old string after the
            /// field is reassigned.
            /// </summary>
            public static string UpdateGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateGuidance");
            /// <summary>
            /// In this group each key string matches its field name, so the configuration entry
            /// behind DeleteGuidance is the key DeleteGuidance. Elsewhere in the class that pairing
            /// does not always hold, so check the literal before editing configuration.
            /// </summary>
            public static string DeleteGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeleteGuidance");
            /// <summary>
            /// A missing path key is not reported. If CollectGuidance is absent and WebAPIDomain is
            /// D, the field is just D, so requests would go to the bare domain instead of failing
            /// when the type initializes.
            /// </summary>
            public static string CollectGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CollectGuidance");
            /// <summary>
            /// Sharing and cancelling a share read unrelated keys: ShareGuidance here and
            /// CancleMyGuidanceShareUrl further down. Beyond both using the WebAPIDomain prefix,
            /// nothing ties them to the same service.
            /// </summary>
            public static string ShareGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ShareGuidance");
            /// <summary>
            /// PublishGuidance and PublishedGuidance differ by only a few letters, yet they read
            /// different keys. Configuration has to provide both separately.
            /// </summary>
            public static string PublishGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PublishGuidance");
            public static string MoveGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("MoveGuidance");
            /// <summary>
            /// HistoryPush and HistoryPushByPage are independent keys. The paged variant is not
            /// derived from the plain one, so each needs its own entry.
            /// </summary>
            public static string HistoryPush = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HistoryPush");
            public static string HistoryPushByPage = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HistoryPushByPage");
            public static string PublishedGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PublishedGuidance");
            /// <summary>
            /// AddComment, DelComment and QueryComment belong to the guidance block. They are
            /// distinct from AddCommentUrl and QueryCommentAndReplyUrl in the general-service
            /// region, which read different keys, so configuring one set leaves the other
            /// untouched.
            /// </summary>
            public static string AddComment = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddComment");
            public static string DelComment = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DelComment");
            public static string QueryComment = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryComment");
            /// <summary>
            /// Because this field is writable, a value assigned at run time stays until another
            /// assignment or the end of the process. The CreateAndPush key is consulted only once,
            /// during type initialization.
            /// </summary>
            public static string CreateAndPush = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CreateAndPush");
            /// <summary>
            /// UpdateAndPush is read independently of CreateAndPush. Nothing here checks that the
            /// two paths point at compatible endpoints.
            /// </summary>
            public static string UpdateAndPush = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateAndPush");
            public static string GetMyCollectGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetMyCollectGuidance");
            /// <summary>
            /// The key string is spelled exactly as the field name, including Cancle. The
            /// configuration must contain the key in this spelling; otherwise AppSettings returns
            /// null and the field holds only the WebAPIDomain text.
            /// </summary>
            public static string CancleMyGuidanceCollectUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancleMyGuidanceCollectUrl");
            public static string CancleMyGuidanceShareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancleMyGuidanceShareUrl");
            public static string GetmyShareGuidanceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetmyShareGuidanceUrl");
            /// <summary>
            /// DeletePublish lacks the Guidance suffix of its neighbours but is built the same way.
            /// A field's name has no effect on how its URL is assembled; only the two keys on its
            /// line do.
            /// </summary>
            public static string DeletePublish = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeletePublish");
            /// <summary>
            /// If both WebAPIDomain and QueryClassicGuidance are absent, the field still holds a
            /// string, never null, because concatenating two null strings in C# yields
            /// String.Empty.
            /// </summary>
            public static string QueryClassicGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryClassicGuidance");

            /// <summary>
            /// Unlike its WebAPIDomain neighbours, this field takes its prefix from MHDomain, so
            /// image lookups can point at a different host. If MHDomain is missing, the field is
            /// just the text of the GetImageById key.
            /// </summary>
            public static string GetImageById = ConfigurationManager.AppSettings["MHDomain"] + AppConfig.Get("GetImageById");
            /// <summary>
            /// 指导方案点击数的添加
            /// </summary>
            public static string AddViewCount = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddViewCount");
            /// <summary>
            /// 指导方案修改名称
            /// </summary>
            public static string EditTitle = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("EditTitle");

            /// <summary>
            /// UpdateShareGuidance is writable like the rest of this block. A caller that replaces
            /// it changes every later request made through the field on any thread, and the class
            /// provides no locking around the assignment.
            /// </summary>
            public static string UpdateShareGuidance = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateShareGuidance");
            /// <summary>
            /// If PraiseGuidanceAnswer is absent and WebAPIDomain is D, the expression is D plus
            /// null, which C# evaluates to D. Praise requests would then target the bare domain.
            /// </summary>
            public static string PraiseGuidanceAnswer = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PraiseGuidanceAnswer");
            /// <summary>
            /// CancelPraiseGuidanceAnswer has its own key. Configuring only PraiseGuidanceAnswer
            /// leaves this field resolving to the WebAPIDomain text alone.
            /// </summary>
            public static string CancelPraiseGuidanceAnswer = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancelPraiseGuidanceAnswer");
            #endregion

            #region 备课

            /// <summary>
            /// 导出预习学案应答接口
            /// </summary>
            public static readonly string ExportPreLearning = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ExportPreLearning");

            /// <summary>
            /// 查询我的课件列表URL 
            /// </summary>
            public static readonly string QueryMyCoursewareListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyCoursewareListUrl");

             /// <summary>
            /// 查询演示课件列表URL
            /// </summary>
            public static readonly string QueryDemoCoursewareListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetDemoCourseware");

            /// <summary>
            /// 查询我推送的课件列表URL
            /// </summary>
            public static readonly string QueryMyPushCoursewareListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyPushCoursewareListUrl");
            /// <summary>
            /// 上传课件URL
            /// </summary>
            public static readonly string UploadCoursewareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UploadCoursewareUrl");
            /// <summary>
            /// 删除课件URL
            /// </summary>
            public static readonly string DeleteCoursewareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeleteCoursewareUrl");
            /// <summary>
            /// 移动课件URL
            /// </summary>
            public static readonly string MoveCoursewareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("MoveCoursewareUrl");

            /// <summary>
            /// 获取单个课件的url
            /// </summary>
            public static readonly string GetCoursewareByIdUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetCoursewareByIdUrl");
            /// <summary>
            /// 获取文件详情
            /// </summary>
            public static readonly string GetFileResourceTime = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetFileResourceTime");
            /// <summary>
            /// 收藏课件URL
            /// </summary>
            public static readonly string CollectionCoursewareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CollectionCoursewareUrl");
            /// <summary>
            /// 收藏经典课件URL
            /// </summary>
            public static readonly string CollectionClassicalCoursewareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CollectionClassicalCoursewareUrl");
            /// <summary>
            /// 分享课件URL
            /// </summary>
            public static readonly string ShareCoursewareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ShareCoursewareUrl");

            /// <summary>
            /// 更新课件共享类型URL
            /// </summary>
            public static readonly string UpdateCoursewareShareTypeUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateCoursewareShareTypeUrl");

            /// <summary>
            /// 课件预览URL
            /// </summary>
            public static readonly string CoursePreviewUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CoursePreviewUrl");
            /// <summary>
            /// 下载
            /// </summary>
            public static readonly string DownCoursewareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DownCoursewareUrl");
            /// <summary>
            /// 向上同步
            /// </summary>
            public static readonly string SyncDownLoadManiFestUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("SyncDownLoadManiFestUrl");
          /// <summary>
            /// 向上同步
            /// </summary>
            public static readonly string SyncDownLoadManiFestUrlNew = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("SyncDownLoadManiFestUrlNew");

          /// <summary>
          /// The field name and the key differ here: the value comes from the key
          /// DownloadDifferencePack. A search of the configuration for DownloadDifferenceUrl finds
          /// nothing. The result is the WebAPIDomain text followed by that key's text.
          /// </summary>
          public static readonly string DownloadDifferenceUrl= ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DownloadDifferencePack");

          /// <summary>
          /// DeleteServerTempUrl is filled from the key DeleteServiceTempFile. The string literal
          /// is the only link between them, so renaming the field or the key on its own leaves the
          /// other side unchanged.
          /// </summary>
          public static readonly string DeleteServerTempUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeleteServiceTempFile");


            /// <summary>
            /// 向上同步备课前准备URL
            /// </summary>
            public static readonly string UpwardSyncPreparationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpwardSyncPreparationUrl");

           

			 /// <summary>
            ///(2014新增)向上同步备课前准备URL（新版 ，不返回文件）
            /// </summary>
			public static readonly string UpwardSyncPreparationUrlNew = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpwardSyncPreparationUrlNew");

			/// <summary>
            ///(2014新增)向上同步备课前准备URL(异步，返回设备日志)
            /// </summary>
            public static readonly string UpwardSyncPreparationUrlNewAsyn = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpwardSyncPreparationUrlNewAsyn");

            /// <summary>
            /// 向下同步备课前准备URL
            /// </summary>
            public static readonly string DownwardSyncPreparationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DownwardSyncPreparationUrl");
            /// <summary>
            /// (2014新增)向下同步备课前准备URL(新版 ，不返回文件)
            /// </summary>
            public static readonly string DownwardSyncPreparationUrlNew = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DownwardSyncPreparationUrlNew");

            /// <summary>
            /// 删除备课URL
            /// </summary>
            public static readonly string ExTaskAndReplacePreparationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ExTaskAndReplacePreparationUrl");

            /// <summary>
            /// 添加或修改备课URL
            /// </summary>
            public static readonly string addOrModifyPreparation = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("addOrModifyPreparation");

             /// <summary>
            /// 添加CMS文件到指定课件接口
            /// </summary>
            public static readonly string addCmsFileToCourse = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("addCMSFileToCourse");
            /// <summary>
            /// 添加课件点击数URL
            /// </summary>
            public static readonly string AddViewCountUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddViewCountUrl");
            /// <summary>
            /// 修改课件标题URL
            /// </summary>
            public static readonly string UpdateCoursewareTitleUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateCoursewareTitleUrl");
            /// <summary>
            /// 创建视频流文件接口URL
            /// </summary>
            public static readonly string CreateStreamSourceFileUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CreateStreamSourceFileUrl");

            /// <summary>
            /// 查询我收藏的备课课件列表URL
            /// </summary>
            public static readonly string GetMyFavPreparationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetMyFavPreparationUrl");
            /// <summary>
            /// 查分享我的备课列表URL
            /// </summary>
            public static readonly string GetMySharePreparationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetMySharePreparationUrl");
            /// <summary>
            /// 取消分享备课列表URL
            /// </summary>
            public static readonly string CancelSharePreparationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancelSharePreparationUrl");
            /// <summary>
            /// 取消收藏备课列表URL
            /// </summary>
            public static readonly string CancelCollectPreparationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancelCollectPreparationUrl");


            
            /// <summary>
            /// preparationCreateFidNew keeps the lower-case initial in both the field name and the
            /// key. The two are the same text, so a rename must change both together.
            /// </summary>
            public static readonly string preparationCreateFidNew = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("preparationCreateFidNew");

            /// <summary>
            /// No initializer in this class reads another field; each calls only the configuration
            /// indexer or Get. The textual order of these declarations therefore does not affect
            /// their values, and they can be regrouped freely.
            /// </summary>
            public static readonly string preparationFileResumeNew = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("preparationFileResumeNew");
            /// <summary>
            /// A static readonly field can be assigned only in its initializer or in a static
            /// constructor, and this class has no static constructor. queryFileLogger is therefore
            /// fixed for the life of the process once the type is initialized.
            /// </summary>
            public static readonly string queryFileLogger = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("queryFileLogger");
            #endregion

            #region 课堂
            /// <summary>
            /// 查询我的课堂课件列表URL 
            /// </summary>
            public static readonly string QueryMyClassroomListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyClassroomListUrl");
            /// <summary>
            /// 获取单个课堂课件
            /// </summary>
            public static readonly string QueryMyClassRoomDetailUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyClassRoomDetailUrl");
            /// <summary>
            /// 上传课堂课件URL
            /// </summary>
            public static readonly string UploadClassroomUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UploadClassroomUrl");
            /// <summary>
            /// 移动课堂课件URL
            /// </summary>
            public static readonly string MoveClassroomUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("MoveClassroomUrl");
            /// <summary>
            /// 删除课堂课件URL
            /// </summary>
            public static readonly string DeleteClassroomUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeleteClassroomUrl");

            /// <summary>
            /// The batch move endpoint has its own key, separate from MoveClassroomUrl. Configuring
            /// the single-item endpoint does not configure the batch one.
            /// </summary>
            public static readonly string BatchMoveClassroomUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("BatchMoveClassroomUrl");
            /// <summary>
            /// Likewise, BatchDeleteClassroomUrl does not fall back to DeleteClassroomUrl when its
            /// key is missing. It becomes the bare WebAPIDomain text instead.
            /// </summary>
            public static readonly string BatchDeleteClassroomUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("BatchDeleteClassroomUrl");
            /// <summary>
            /// 课堂课件修改标题URL
            /// </summary>
            public static readonly string UpdateClassroomTitleUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateClassroomTitleUrl");
            /// <summary>
            /// 推送课堂课件
            /// </summary>
            public static readonly string PushClassroomUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PushClassroomUrl");
            /// <summary>
            /// 取消推送课堂课件
            /// </summary>
            public static readonly string CancelPushClassroomUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancelPushClassroomUrl");
            /// <summary>
            /// These initializers read configuration through the indexer directly and through the
            /// string Get, and neither catches errors. If reading the appSettings section throws,
            /// the exception surfaces as a TypeInitializationException on the first use of
            /// AppConfig, and the type stays unusable for the rest of the process.
            /// </summary>
            public static readonly string ClassroomCreate = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ClassroomCreate");
            /// <summary>
            /// ClassroomCreate and ClassroomFileResume are independent keys under WebAPIDomain.
            /// Nothing checks that the two resolve to the same service.
            /// </summary>
            public static readonly string ClassroomFileResume = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ClassroomFileResume");
            /// <summary>
            /// QueryClassRoomFileLogger keeps the capital R in both the field and the key. Field
            /// and key names match, so a rename must also update the string literal.
            /// </summary>
            public static readonly string QueryClassRoomFileLogger = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryClassRoomFileLogger");
            /// <summary>
            /// With WebAPIDomain D and ClassroomDownloadVideo P, the field is DP. With WebAPIDomain
            /// absent it is P alone, because a null left operand contributes nothing to the
            /// concatenation.
            /// </summary>
            public static readonly string ClassroomDownloadVideo = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ClassroomDownloadVideo");
            #endregion

            #region 学生分组

            /// <summary>
            /// 查询我的班级列表URL
            /// </summary>
            public static readonly string StudentGetClassesUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("StudentGetClassesUrl");

            /// <summary>
            /// 查询我的班级学生列表URL
            /// </summary>
            public static readonly string StudentGetStudensUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("StudentGetStudensUrl");

            #endregion

            #region CMS通道

            /// <summary>
            /// 云平台获是否允许预览资源接口
            /// </summary>
            public static readonly string CanPreview = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("CanPreview");
            /// <summary>
            /// 获取是否允许下载资源接口URL
            /// </summary>
            public static readonly string CanDownload = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("CanDownload");
            /// <summary>
            /// 视频资源预览URL
            /// </summary>
            public static readonly string VedioResourcePreviewUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("VedioResourcePreviewUrl");
            /// <summary>
            /// 图片资源预览URL
            /// </summary>
            public static readonly string ImageResourcePreviewUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("ImageResourcePreviewUrl");
            /// <summary>
            /// 获取资源的缩略图URL
            /// </summary>
            public static readonly string GetResourceThumbnailUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("GetResourceThumbnailUrl");

            /// <summary>
            /// 触发CMS通道删除缓存
            /// </summary>
            public static readonly string DeleteCache = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("DeleteCache");
            

            /// <summary>
            /// 上传资源
            /// </summary>
            public static readonly string UploadResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UploadResourceUrl");

            /// <summary>
            ///  学币上传资源
            /// </summary>
            public static readonly string UploadJiBeiResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UploadJiBeiResourceUrl");

            /// <summary>
            /// 资源编辑URL
            /// </summary>
            public static readonly string EditResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("EditResourceUrl");
            /// <summary>
            /// 修改资源缩略图URL
            /// </summary>
            public static readonly string UpdateResourceThumbnail = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateResourceThumbnail");

            /// <summary>
            /// 获取当前登陆人所教课对于的老师列表
            /// </summary>
            public static readonly string TeacherByCourseUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetTeacherByCourse");

            /// <summary>
            /// 查询个人通道所用资源列表URL
            /// </summary>
            public static readonly string QuerySHMyResourceListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QuerySHMyResourceListUrl");

            /// <summary>
            /// 查询个人通道资源详情URL
            /// </summary>
            public static readonly string QuerySHResourceDetailUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("QuerySHResourceDetailUrl");

            /// <summary>
            /// 查询我推送的教育资源列表URL
            /// </summary>
            public static readonly string QueryMyPushEduResourceListUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("QueryMyPushEduResourceListUrl");

            /// <summary>
            /// 收藏个人通道资源
            /// </summary>
            public static readonly string CollectSHResourceUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("CollectSHResourceUrl");

            /// <summary>
            /// 查询我的资源列表URL
            /// </summary>
            public static readonly string QueryMyResourceListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyResourceListUrl");
	 /// <summary>
            /// 查询用虚拟服务返回的课件数据
            /// </summary>
            public static readonly string QueryClassicPackageListListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryClassicPackageListListUrl");

            /// <summary>
            /// This field sits in a CMS-named region but takes the WebAPIDomain prefix, as do most
            /// entries in the region. The region heading does not decide the host; only the domain
            /// key on each line does.
            /// </summary>
            public static readonly string CheckHaveCoursePackageUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CheckHaveCoursePackageUrl");
             //查询我的资源URL
            public static readonly string QueryMyPushResourceListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyPushResourceListUrl");

            //查询经典包我的资源URL
            public static readonly string QueryMyPushClassicResourceListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyPushClassicResourceListUrl");
             //根据课件id获取对应的课件包fid
            public static readonly string QueryfIdByCourseId = AppConfig.Get("QueryfIdByCourseId");
            


            /// <summary>
            /// 查询资源详情URL
            /// </summary>
            public static readonly string QueryResourceDetailUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryResourceDetailUrl");

            /// <summary>
            /// 查询资源类型URL
            /// </summary>
            public static readonly string QueryResourceTypeUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryResourceTypeUrl");

            /// <summary>
            /// 修改资源类型URL
            /// </summary>
            public static readonly string UpdateResourceTypeUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateResourceTypeUrl");

            /// <summary>
            /// 修改资源URL
            /// </summary>
            public static readonly string UpdateResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateResourceUrl");

            /// <summary>
            /// 删除资源URL
            /// </summary>
            public static readonly string DeleteResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeleteResourceUrl");

            /// <summary>
            /// 移动资源URL
            /// </summary>
            public static readonly string MoveResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("MoveResourceUrl");

            /// <summary>
            /// 分享资源URL
            /// </summary>
            public static readonly string ShareResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ShareResourceUrl");

            /// <summary>
            /// 修改资源共享类型URL
            /// </summary>
            public static readonly string UpdateResourceShareTypeUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateResourceShareTypeUrl");

            /// <summary>
            /// 下载资源URL
            /// </summary>
            public static readonly string DownResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DownResourceUrl");

            /// <summary>
            /// 收藏资源URL
            /// </summary>
            public static readonly string CollectResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CollectResourceUrl");

            /// <summary>
            /// 修改资源标题URL
            /// </summary>
            public static readonly string UpdateResourceTitleUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateResourceTitleUrl");

            /// <summary>
            /// 资源点击添加URL
            /// </summary>
            public static readonly string AddResourceViewCountUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddResourceViewCountUrl");

            /// <summary>
            /// 资源被引用量添加URL
            /// </summary>
            public static readonly string AddResourceReferenceCountUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddResourceReferenceCountUrl");

            /// <summary>
            /// 经典课件下载接口URL
            /// </summary>
            public static readonly string ClassicCourseDesignDownloadUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ClassicCourseDesignDownloadUrl");

            /// <summary>
            /// This view-count URL is built on CMSDomain, whereas AddResourceViewCountUrl and
            /// AddResourceReferenceCountUrl above use WebAPIDomain. The count endpoints can
            /// therefore live on different hosts.
            /// </summary>
            public static readonly string AddClassicResourceViewCountUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("AddClassicResourceViewCountUrl");


            /// <summary>
            /// 下载备课包资源URL
            /// </summary>
            public static readonly string CollectionResDownUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CollectionResDownUrl");

            /// <summary>
            /// 经典高品下载接口URL
            /// </summary>
            public static readonly string AddClassicResDownCountUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("AddClassicResDownCountUrl");


            /// <summary>
            /// 查询优质资源列表URL
            /// </summary>
            public static readonly string QueryShareResourceListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryShareResourceListUrl");

            /// <summary>
            /// 查询优质产品列表URL
            /// </summary>
            public static readonly string QueryExcellentProductsListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryExcellentProductsListUrl");

            /// <summary>
            /// 资源下载URL，格式化
            /// </summary>
            public static readonly string ResourceDownUrlFormat = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("ResourceDownUrlFormat");

            /// <summary>
            /// 资源播放URL，格式化
            /// </summary>
            public static readonly string ResourcePlayUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("ResourcePlayUrl");
            /// <summary>
            /// h5资源播放URL，格式化
            /// </summary>
            public static readonly string ResourceH5PlayUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("ResourceH5PlayUrl");

            /// <summary>
            /// 查询我的云端资源收藏列表URL
            /// </summary>
            public static readonly string GetMyCloudCollectUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetMyCloudCollectUrl");

            /// <summary>
            /// 查询我的云端资源分享列表URL
            /// </summary>
            public static readonly string GetMyCloudShareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetMyCloudShareUrl");

            /// <summary>
            /// 取消云端资源收藏URL
            /// </summary>
            public static readonly string CancleMyCloudCollectUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancleMyCloudCollectUrl");

            /// <summary>
            /// 取消云端资源分享URL
            /// </summary>
            public static readonly string CancleMyCloudShareUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancleMyCloudShareUrl");

            /// <summary>
            /// 批量取消云端课件收藏URL
            /// </summary>
            public static readonly string CancleMyCloudCollectsUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancleMyCloudCollectsUrl");

            /// <summary>
            /// 批量取消云端课件分享URL
            /// </summary>
            public static readonly string CancleMyCloudSharesUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancleMyCloudSharesUrl");






            //资源类型
            public static readonly string ResourceTypeName = AppConfig.Get("ResourceTypeName");

            /// <summary>
            /// ResourceTypeID is a raw value with no domain prefix, kept as text, and it is null
            /// when the key is absent. Reading it as a number would need Get&lt;int&gt;, which
            /// returns 0 for a missing or malformed value.
            /// </summary>
            public static readonly string ResourceTypeID = AppConfig.Get("ResourceTypeID");

            /// <summary>
            /// 查询教育云资源列表URL
            /// </summary>
            public static readonly string QueryEduCloudResListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryEduCloudResListUrl");

            #endregion CMS通道

            #region 慕课

            /// <summary>
            /// 查询题库列表URL
            /// </summary>
            public static readonly string GetMyQuestionList = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetMyQuestionList");

            /// <summary>
            /// 题目添加URL
            /// </summary>
            public static readonly string AddQuestion = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddQuestion");

            /// <summary>
            /// 根据Id获取题库URL
            /// </summary>
            public static readonly string GetQuestionById = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetQuestionById");

            /// <summary>
            /// 修改题目URL
            /// </summary>
            public static readonly string UpdateQuestion = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdateQuestion");

            /// <summary>
            /// 删除题目URL
            /// </summary>
            public static readonly string DelQuestions = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DelQuestions");

            /// <summary>
            /// 移动题目URL
            /// </summary>
            public static readonly string MoveQuestions = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("MoveQuestions");

            /// <summary>
            /// 分享试卷URL
            /// </summary>
            public static readonly string ShareQuestion = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ShareQuestion");

            /// <summary>
            /// 分享给我试卷URL
            /// </summary>
            public static readonly string GetShareQuestionList = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetShareQuestionList");


            /// <summary>
            /// 收藏试卷URL
            /// </summary>
            public static readonly string FavQuestion = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("FavQuestion");

            /// <summary>
            /// 新建发布试卷URL
            /// </summary>
            public static readonly string PublishExam = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PublishExam");

            /// <summary>
            /// 我发布的试卷URL
            /// </summary>
            public static readonly string PublishedExam = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PublishedExam");

            /// <summary>
            /// 阅卷查看基类URL
            /// </summary>
            public static readonly string AnalyzeView = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AnalyzeView");

            /// <summary>
            /// 主观题阅卷URL
            /// </summary>
            public static readonly string AnalyzeDetail = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AnalyzeDetail");

            /// <summary>
            /// 客观题分析阅读URL
            /// </summary>
            public static readonly string QuestionAnalyze = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QuestionAnalyze");

            /// <summary>
            /// 删除我发布的题目URL
            /// </summary>
            public static readonly string DelExam = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DelExam");

            /// <summary>
            /// 修改发布的试卷标题URL
            /// </summary>
            public static readonly string UpdatePaperTitle = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdatePaperTitle");

            /// <summary>
            /// 修改发布题目的共享方式URL
            /// </summary>
            public static readonly string UpdatesShareType = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("UpdatesShareType");


            /// <summary>
            /// 查询经典习题青云习题列表URL
            /// </summary>
            public static readonly string GetClassicExerciseList = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("GetClassicExerciseList");

            /// <summary>
            /// 根据Id获取题目详细URL
            /// </summary>
            public static readonly string GetQuestionDetailById = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("GetQuestionDetailById");

            /// <summary>
            /// 根据章节Id获取知识点URL
            /// </summary>
            public static readonly string GetExampointByChapterId = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("GetExampointByChapterId");


            /// <summary>
            /// 经典习题收藏URL
            /// </summary>
            public static readonly string FavClassicExercise = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("FavClassicExercise");

            /// <summary>
            /// 题目分析URL
            /// </summary>
            public static readonly string GetQuesAnaly = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetQuesAnaly");

            /// <summary>
            /// 查看题目是否已经收藏URL
            /// </summary>
            public static readonly string QuestionHaveFav = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QuestionHaveFav");

            /// <summary>
            /// 记录错题URL
            /// </summary>
            public static readonly string SaveQuestionErrorRec = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("SaveQuestionErrorRec");

            /// <summary>
            /// 我的试卷，试卷列表URL
            /// </summary>
            public static readonly string ExamPapersList = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ExamPapersList");

            
            /// <summary>
            /// 保存试卷
            /// </summary>
            public static readonly string SaveExamPaper = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("SaveExamPaper");


            /// <summary>
            /// 我的试卷，发布试卷URL
            /// </summary>
            public static readonly string PublishExamPaperInList = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PublishExamPaperInList");

            /// <summary>
            /// 试卷展开详细URL
            /// </summary>
            public static readonly string ListExamPaperByOriginalId = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ListExamPaperByOriginalId");

            /// <summary>
            /// 移动试卷URL
            /// </summary>
            public static readonly string MoveExamPaper = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("MoveExamPaper");
         
            /// <summary>
            /// 根据试卷的Id获取试卷详细URL
            /// </summary>
            public static readonly string EditExamPaper = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("EditExamPaper");

            /// <summary>
            /// 重新编辑保存试卷URL
            /// </summary>
            public static readonly string SaveExamPaperInUpdate = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("SaveExamPaperInUpdate");

            /// <summary>
            /// 试卷发布URL
            /// </summary>
            public static readonly string PublishExamPaperInUpdate = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PublishExamPaperInUpdate");

            /// <summary>
            /// 导出WORDURL
            /// </summary>
            public static readonly string ExportCheckToWord = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ExportCheckToWord");

            /// <summary>
            /// 导入试题URL
            /// </summary>
            
            public static readonly string ImportExercise = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ImportExercise");

            /// <summary>
            /// The randomisation endpoints use EDUDomain as their prefix, the same domain as
            /// GetClassicExerciseList and the other exercise lookups. Saving and publishing papers
            /// go through WebAPIDomain instead.
            /// </summary>
            public static readonly string RandomQuery = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("RandomQuery");

            /// <summary>
            /// The value is the EDUDomain text followed directly by the QueryCount text. If
            /// EDUDomain ends with a slash and QueryCount starts with one, the URL contains a
            /// doubled slash, because nothing trims or joins the parts.
            /// </summary>
            public static readonly string QueryCount = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("QueryCount");

            /// <summary>
            /// ChangeQues reads a key of the same name. As with every concatenated field here, a
            /// missing key is not reported, and the field becomes the domain text alone.
            /// </summary>
            public static readonly string ChangeQues = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("ChangeQues");

            /// <summary>
            /// RandomQuestion and RandomQuestionOne are separate keys. The second is not derived
            /// from the first, so each must be present in configuration.
            /// </summary>
            public static readonly string RandomQuestion = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("RandomQuestion");
            public static readonly string RandomQuestionOne = ConfigurationManager.AppSettings["EDUDomain"] + AppConfig.Get("RandomQuestionOne");



            /// <summary>
            /// The editor endpoints from here to the end of the region use EditorDomain as their
            /// prefix. Moving the editor service therefore means changing only that one key,
            /// provided each path key stays relative.
            /// </summary>
            public static readonly string CKEditorUploadImage = ConfigurationManager.AppSettings["EditorDomain"] + AppConfig.Get("CKEditorUploadImage");

            /// <summary>
            /// WrsConfEditorPath and the WrsConf fields after it each pair EditorDomain with a key
            /// of the same name as the field, so the configuration entries can be found by field
            /// name.
            /// </summary>
            public static readonly string WrsConfEditorPath = ConfigurationManager.AppSettings["EditorDomain"] + AppConfig.Get("WrsConfEditorPath");

            
            /// <summary>
            /// With EditorDomain D and WrsConfCASPath P, the field is DP. If EditorDomain is absent
            /// the field is P, so a complete address placed in the path key still produces a usable
            /// value.
            /// </summary>
            public static readonly string WrsConfCASPath = ConfigurationManager.AppSettings["EditorDomain"] + AppConfig.Get("WrsConfCASPath");

           
            /// <summary>
            /// Each WrsConf field is independent; none is computed from WrsConfEditorPath. Changing
            /// the editor base path does not move the image, CAS or MathML paths.
            /// </summary>
            public static readonly string WrsConfCreateimagePath = ConfigurationManager.AppSettings["EditorDomain"] + AppConfig.Get("WrsConfCreateimagePath");

            
            /// <summary>
            /// WrsConfCreatecasimagePath uses the same lower-case spelling in its key as in its
            /// field, so field and key names must change together.
            /// </summary>
            public static readonly string WrsConfCreatecasimagePath = ConfigurationManager.AppSettings["EditorDomain"] + AppConfig.Get("WrsConfCreatecasimagePath");

            
            /// <summary>
            /// WrsConfGetmathmlPath is read once at type initialization, like the other fields.
            /// Being readonly, it cannot be reassigned afterwards.
            /// </summary>
            public static readonly string WrsConfGetmathmlPath = ConfigurationManager.AppSettings["EditorDomain"] + AppConfig.Get("WrsConfGetmathmlPath");

           
            /// <summary>
            /// This is the last EditorDomain entry. The question-bank region ends here, and the
            /// textbook fields below return to WebAPIDomain.
            /// </summary>
            public static readonly string WrsConfServicePath = ConfigurationManager.AppSettings["EditorDomain"] + AppConfig.Get("WrsConfServicePath");
            #endregion 慕课

            #region 学科教材体系

            /// <summary>
            /// 获取学段列表URL
            /// </summary>
            public static readonly string QueryPeriodsUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryPeriodsUrl");

            /// <summary>
            /// 获取学科列表URL
            /// </summary>
            public static readonly string QuerySubjectsUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QuerySubjectsUrl");

            /// <summary>
            /// 获取教材版本URL
            /// </summary>
            public static readonly string QueryEditionsUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryEditionsUrl");
            
            /// <summary>
            /// 获取教材册URL
            /// </summary>
            public static readonly string QueryVolumesUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryVolumesUrl");

            /// <summary>
            /// 获取我的教材列表URL
            /// </summary>
            public static readonly string QueryMyBooksUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryMyBooksUrl");

            /// <summary>
            /// 获取我的教材目录URL
            /// </summary>
            public static readonly string QueryCatalogUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryCatalogUrl");

            /// <summary>
            /// 添加教材URL
            /// </summary>
            public static readonly string AddBookUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddBookUrl");

            /// <summary>
            /// 删除我的教材URL
            /// </summary>
            public static readonly string DeleteBookUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeleteBookUrl");

            /// <summary>
            /// 查询教材详情URL
            /// </summary>
            public static readonly string QueryBookUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryBookUrl");
            /// <summary>
            /// 取消分享导学案
            /// </summary>
            public static readonly string CancelShareExseciseUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancelShareExseciseUrl");

            #endregion

            #region 作业

            /// <summary>
            /// HomeworkHWTime resolves against WebAPIDomain, as do the other homework endpoints.
            /// The exceptions are the playback and download addresses at the end of the region,
            /// which use CMSDomain.
            /// </summary>
            public static readonly string HomeworkHWTime = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkHWTime");

		    
            /// <summary>
            /// 查询作业列表URL
            /// </summary>
            public static readonly string HomeworkListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkListUrl");
            /// <summary>
            /// HomeWorkListPageNoCmsUrl has its own key, separate from HomeworkListUrl, and both
            /// use the WebAPIDomain prefix. This class only stores the two addresses and does not
            /// choose between them.
            /// </summary>
            public static readonly string HomeWorkListPageNoCmsUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeWorkListPageNoCmsUrl");

            /// <summary>
            /// 作业删除URL
            /// </summary>
            public static readonly string HomeworkDeleteUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkDeleteUrl");
            /// <summary>
            /// 作业添加URL
            /// </summary>
            public static readonly string HomeworkAddUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkAddUrl");

            /// <summary>
            /// 作业详细URL
            /// </summary>
            public static readonly string HomeworkDetailUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkDetailUrl");

            /// <summary>
            /// 作业批阅添加URL
            /// </summary>
            public static readonly string HomeworkAddEvaluationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkAddEvaluationUrl");

            /// <summary>
            /// 作业批阅删除URL
            /// </summary>
            public static readonly string HomeworkDeleteEvaluationUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkDeleteEvaluationUrl");


            /// <summary>
            /// 资源播放URL
            /// </summary>
            public static readonly string ResourcePlayUrl2 = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("ResourcePlayUrl2");

            /// <summary>
            ///学生完成作业URL
            /// </summary>
            public static readonly string HomeworkStudentCompleteUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkStudentCompleteUrl");

            
            /// <summary>
            /// 学生上传作业
            /// </summary>
            public static readonly string HomeworkUploadUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkUploadUrl");

            /// <summary>
            /// 学生上传作业
            /// </summary>
            public static readonly string HomeworkUploadByCMSUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkUploadByCMSUrl");
            
            /// <summary>
            /// 老师点赞作业URL
            /// </summary>
            public static readonly string HomeworkPraisedUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkPraisedUrl");

            /// <summary>
            /// 老师取消点赞作业URL
            /// </summary>
            public static readonly string HomeworkDeletePraisedUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkDeletePraisedUrl");

             /// <summary>
            /// 讲评笔记记载列表URL
            /// </summary>
            public static readonly string HomeworkNotesListUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkNotesListUrl");
             /// <summary>
            /// 讲评笔记得分
            /// </summary>
            public static readonly string HomeworkHwScoreUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkHwScoreUrl");
            /// <summary>
            /// 讲评笔记删除URL
            /// </summary>
            public static readonly string HomeworkDeleteNotesUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkDeleteNotesUrl");
            /// <summary>
            /// 讲评笔记插入URL
            /// </summary>
            public static readonly string HomeworkInsertNotesUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkInsertNotesUrl");


            /// <summary>
            /// 删除学生答题URL
            /// </summary>
            public static readonly string HomeworkDeleteAnswerUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("HomeworkDeleteAnswerUrl");
            /// <summary>
            /// 播放地址
            /// </summary>
            public static readonly string GetPlayPrevAndThumbUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("GetPlayPrevAndThumbUrl");
            /// <summary>
            /// 下载地址
            /// </summary>
            public static readonly string GetDownloadUrl = ConfigurationManager.AppSettings["CMSDomain"] + AppConfig.Get("GetDownloadUrl");
            
            #endregion

            #region 授权服务
            /// <summary>
            /// 授权绑定
            /// </summary>
            public static readonly string LicenceBinding = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("LicenceBinding");

            /// <summary>
            /// 授权恢复
            /// </summary>
            public static readonly string LicenceRecover = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("LicenceRecover");

            /// <summary>
            /// 服务授权变更
            /// </summary>
            public static readonly string ServicesAuthorization = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("ServicesAuthorization");

            #endregion
            #region 消息服务

            /// <summary>
            /// 获取消息列表
            /// </summary>
            public static readonly string MessageQueryList = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("MessageQueryList");

            /// <summary>
            /// 消息操作
            /// </summary>
            public static readonly string MessageOperate = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("MessageOperate");

            #endregion
            #region 通用服务

            /// <summary>
            /// 添加评论
            /// </summary>
            public static readonly string AddCommentUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddCommentUrl");

            /// <summary>
            /// 分页查询评论
            /// </summary>
            public static readonly string QueryCommentAndReplyUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryCommentAndReplyUrl");

            /// <summary>
            /// 查看评分
            /// </summary>
            public static readonly string QueryScoreUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryScoreUrl");
            /// <summary>
            /// 赞
            /// </summary>
            public static readonly string PraiseUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("PraiseUrl");
            /// <summary>
            /// 删除赞
            /// </summary>
            public static readonly string DeletePraiseUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("DeletePraiseUrl");

            /// <summary>
            /// 查询赞的信息URL
            /// </summary>
            public static readonly string GetPraiseInfoUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("GetPraiseInfoUrl");

            /// <summary>
            /// 取消赞
            /// </summary>
            public static readonly string CancelPraiseUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("CancelPraiseUrl");         
         
            /// <summary>
            /// 添加标签
            /// </summary>
            public static readonly string AddLabelUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("AddLabelUrl");

            /// <summary>
            /// 查询标签列表
            /// </summary>
            public static readonly string QueryLabelsUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryLabelsUrl");

            /// <summary>
            /// 查询在线工具
            /// </summary>
            public static readonly string OnlineThemesList = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("OnlineThemesList");

            #endregion

            #region 物理实验室
            /// <summary>
            /// 获取在线工具总共多少条记录数
            /// </summary>
            public static readonly string QueryAllCountUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("QueryAllCount");
            /// <summary>
            /// 获取在线工具使用了多少条记录数
            /// </summary>
            public static readonly string QueryUseCountUrl = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("QueryUseCount");
            /// <summary>
            /// 分页获取资源信息
            /// </summary>
            public static readonly string QueryAllResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryAllResource");

            /// <summary>
            /// 分页获取物理
            /// </summary>
            public static readonly string QueryResourceUrl = ConfigurationManager.AppSettings["WebAPIDomain"] + AppConfig.Get("QueryResource");
              

            /// <summary>
            /// 获取图片
            /// </summary>
            public static readonly string ChePhyLaboratoryImage = ConfigurationManager.AppSettings["HTDomain"] + AppConfig.Get("ChePhyLaboratoryImage");

            #endregion       
    }
}
