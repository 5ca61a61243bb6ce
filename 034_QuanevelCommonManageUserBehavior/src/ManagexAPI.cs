/*
 * Records user actions as xAPI statements and sends them to a remote learning record store through
 * the TinCan library. InitXAPIList fills a static table mapping Chinese action names to verb URIs
 * and display words. ResourcexAPI and TeacherAssistantAPI look an action up there, check the login
 * fields, and queue a worker that builds actor, verb, target and context and calls SaveStatement.
 * Endpoint URIs derive from XAPIDomain, and login, platform and MessageQueueManage values are
 * shared static state read when the worker runs. InitXAPIList must run before either send method,
 * and RefreashAPIValue after any change to XAPIDomain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading;
using TinCan;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.ManageUserBehavior
{
    /// <summary>
    /// All members are static, so every caller in the process shares one set of endpoint,
    /// credential and login values; nothing is held per instance.
    /// </summary>
    public class ManagexAPI
    {
        /// <summary>
        /// Read once when the type is first initialized; assigning it later changes none of the
        /// derived URIs until RefreashAPIValue runs.
        /// </summary>
        public static string XAPIDomain = AppSettings.Current["XAPIDomain"];

        public static string UserName = "<lrs-username>";
        public static string Password = "<lrs-password>";
        public static string Mbox = "mailto:lrs.user@mail.example";

        /// <summary>
        /// Static initializers run in textual order, so XAPIDomain is already set when these four
        /// values are built by appending fixed paths to it; they stay as built until
        /// RefreashAPIValue rebuilds them.
        /// </summary>
        private static string Lrs_uri = XAPIDomain + "/xAPI";
        private static string ExVerb = XAPIDomain + "/expapi/verbs/";
        private static string ExresType = XAPIDomain + "/expapi/activities/";
        private static string Metadatas = XAPIDomain + "/expapi/extensions/kc/metadatas";

        /// <summary>
        /// Set elsewhere after login; both send methods skip sending while LoginUserSpace or
        /// LoginUserName is null, and the worker reads LoginUserSpace again to build the actor
        /// account, so it must be an absolute URI.
        /// </summary>
        public static string LoginUserSpace = null;
        public static string LoginUserName = null;
        public static string LoginUserAccount = null;

        /// <summary>
        /// Both values are copied into every statement's context extensions under "platformCode"
        /// and "loginPlatformCode", read at the moment the worker runs.
        /// </summary>
        public static string PlatformCode = null;
        public static string LoginPlatformCode = null;

        public static string LoginUserType = null;

        public static string LoginUserId = null;

        public static string LoginProvinceName = null;
        public static string LoginSchoolName = null;
        public static string LoginSchoolId = null;

        /// <summary>
        /// Fixed base for the activity type in TeacherAssistantAPI; unlike ExresType it does not
        /// follow XAPIDomain or RefreashAPIValue.
        /// </summary>
        private const string ActivityPort = "http://xapi.eduplatform.example/expapi/activities/";

        /// <summary>
        /// Null until InitXAPIList runs; both send methods call Where on it first, so calling them
        /// earlier throws on the caller's thread rather than inside the logged worker.
        /// </summary>
        public static List<XAPIModel> ManagexAPIList;

        /// <summary>
        /// Replaces any earlier list with a new one, so calling it again resets the table instead
        /// of adding duplicates. Each Verb must parse as an absolute URI, because the worker passes
        /// it to new Uri and a failure there is only logged.
        /// </summary>
        public static void InitXAPIList()
        {
            ManagexAPIList = new List<XAPIModel>();
            // Lookups compare VerbName exactly and take the first match, so entries sharing one
            // Verb, such as the several "created" rows below, remain distinct actions only through
            // their VerbName.
            ManagexAPIList.Add(new XAPIModel { VerbName = "预览资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/launched", DefinitionType = "launched" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "引用资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/referenced", DefinitionType = "referenced" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "编辑资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/edited", DefinitionType = "edited" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "下载资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/downloaded ", DefinitionType = "downloaded" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "收藏资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/collected", DefinitionType = "collected" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "上传资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/uploaded", DefinitionType = "uploaded" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "移动资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/moved", DefinitionType = "moved" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "删除资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/deleted", DefinitionType = "deleted" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "共享资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/shared", DefinitionType = "shared" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "取消共享资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/unshared", DefinitionType = "unshared" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "资源评分", Verb = "http://xapi.eduplatform.example/expapi/verbs/marked", DefinitionType = "marked" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "资源评论", Verb = "http://xapi.eduplatform.example/expapi/verbs/commented", DefinitionType = "commented" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "查询资源", Verb = "http://xapi.eduplatform.example/expapi/verbs/filtrated", DefinitionType = "filtrated" });

            ManagexAPIList.Add(new XAPIModel { VerbName = "新建导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/constructed", DefinitionType = "constructed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "保存导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/created", DefinitionType = "created" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "发送导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/created", DefinitionType = "created" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "查阅导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "批阅导学", Verb = "http://id.tincanapi.com/verb/reviewed", DefinitionType = "reviewed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "预览导学", Verb = "http://id.tincanapi.com/verb/previewed", DefinitionType = "previewed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "编辑导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/edited", DefinitionType = "edited" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "收藏导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/collected", DefinitionType = "collected" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "共享导学", Verb = "http://adlnet.gov/expapi/verbs/shared", DefinitionType = "shared" });

            ManagexAPIList.Add(new XAPIModel { VerbName = "新建检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/created", DefinitionType = "created" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "保存检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/created", DefinitionType = "created" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "发送检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/created", DefinitionType = "created" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "查阅检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "批阅检测", Verb = "http://adlnet.gov/expapi/verbs/launched", DefinitionType = "launched" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "预览检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "编辑检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/edited", DefinitionType = "edited" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "导入检测", Verb = "http://vendor.example/expapi/verbs/upload", DefinitionType = "upload" });

            ManagexAPIList.Add(new XAPIModel { VerbName = "新建习题", Verb = "https://w3id.org/xapi/dod-isd/verbs/created", DefinitionType = "created" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "编辑习题", Verb = "http://adlnet.gov/expapi/verbs/commented", DefinitionType = "commented" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "收藏习题", Verb = "https://w3id.org/xapi/dod-isd/verbs/collected", DefinitionType = "collected" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "共享习题", Verb = "http://adlnet.gov/expapi/verbs/shared", DefinitionType = "shared" });

            ManagexAPIList.Add(new XAPIModel { VerbName = "新建作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/created", DefinitionType = "created" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "保存作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/saved", DefinitionType = "saved" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "发送作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/issued", DefinitionType = "issued" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "查阅作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "批阅作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "预览作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "编辑作业", Verb = "http://adlnet.gov/expapi/verbs/commented", DefinitionType = "commented" });


            ManagexAPIList.Add(new XAPIModel { VerbName = "查看导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "提交导学", Verb = "https://w3id.org/xapi/dod-isd/verbs/submitted", DefinitionType = "submitted" });

            ManagexAPIList.Add(new XAPIModel { VerbName = "查看检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "完成检测", Verb = "https://w3id.org/xapi/dod-isd/verbs/submitted", DefinitionType = "submitted" });

            ManagexAPIList.Add(new XAPIModel { VerbName = "查看作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/displayed", DefinitionType = "displayed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "完成作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/submitted", DefinitionType = "submitted" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "订正作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/changed", DefinitionType = "changed" });
            ManagexAPIList.Add(new XAPIModel { VerbName = "完成口语作业", Verb = "https://w3id.org/xapi/dod-isd/verbs/submitted", DefinitionType = "submitted" });

        }
        /// <summary>
        /// Rebuilds the four derived URIs from the current XAPIDomain; without this call,
        /// statements keep going to the endpoint computed at type initialization. ActivityPort is a
        /// constant and is unaffected.
        /// </summary>
        public static void RefreashAPIValue()
        {
            Lrs_uri = XAPIDomain + "/xAPI";
            ExVerb = XAPIDomain + "/expapi/verbs/";
            ExresType = XAPIDomain + "/expapi/activities/";
            Metadatas = XAPIDomain + "/expapi/extensions/kc/metadatas";
        }

        /// <summary>
        /// Builds the statement for a resource action on a thread-pool thread, where it is sent
        /// with SaveStatement, and returns at once.
        /// An unknown mverbName or a missing login space or name produces nothing.
        /// </summary>
        public static void ResourcexAPI(string mverbName, string downloadUrl, string resName, string resType, JObject mycontext = null)
        {
            // Equals is an exact, case-sensitive match; for example "预览资源" yields one entry whose
            // Verb ends in "launched" and whose DefinitionType is "launched", while a null
            // mverbName matches nothing.
            List<XAPIModel> verbList = ManagexAPIList.Where(x => x.VerbName.Equals(mverbName)).ToList();
            // ToList never returns null, so the real guards are the two login fields and a
            // non-empty match; an unknown name returns without queuing anything.
            if (LoginUserSpace != null && LoginUserName != null && verbList != null && verbList.Count > 0)
            {
                // The caller returns as soon as the item is queued; every later failure, including
                // a bad URI or a failed send, happens on the pool thread and only reaches the log.
                ThreadPool.QueueUserWorkItem(x =>
                {
                    try
                    {
                        //1、创建LRS表述(远程LRS服务)
                        string verb = verbList[0].Verb;

                        // The endpoint and shared credentials are taken as they are when the
                        // worker runs, not when the call was queued.
                        TinCan.RemoteLRS lrs = new TinCan.RemoteLRS(
                            Lrs_uri,
                            UserName,
                            Password
                        );

                        //2、设置name actor
                        Agent actor = new Agent();
                        // The actor carries both the shared mailbox and an account whose home page
                        // is LoginUserSpace and whose name is LoginUserName.
                        actor.mbox = Mbox;
                        AgentAccount AgentAccountinfo = new AgentAccount(new Uri(LoginUserSpace), LoginUserName);
                        actor.account = AgentAccountinfo;

                        //3、设置Activity Verb
                        Verb verb1 = new Verb();
                        verb1.id = new Uri(verbList[0].Verb);
                        verb1.display = new LanguageMap();
                        // The verb display is the English DefinitionType from the table, not the
                        // Chinese VerbName.
                        verb1.display.Add("en-US", verbList[0].DefinitionType);

                        //4、设置name target
                        Activity target = new Activity();
                        target.id = downloadUrl;
                        ActivityDefinition targetDef = new ActivityDefinition();
                        targetDef.name = new LanguageMap();
                        // With a null or empty resName the activity still gets a name map, but it
                        // stays empty.
                        if (!string.IsNullOrEmpty(resName))
                        {
                            targetDef.name.Add("zh-CN", resName);
                        }
                        // The type is ExresType plus the category from GetResTypeForEXT, so
                        // resType "MP4" gives a type ending in "/expapi/activities/media"; a null
                        // resType throws here and the statement is dropped.
                        targetDef.type = new Uri(ExresType + GetResTypeForEXT(resType));
                        target.definition = targetDef;

                        //=====扩展属性======start
                        Context mycontext1 = new Context();
                        JObject resultExtensions = new JObject();
                        JObject extensions = new JObject();
                        // Course context values from MessageQueueManage go into one JSON object
                        // that is later nested under the Metadatas key.
                        extensions.Add("period", MessageQueueManage.Period_Id);
                        extensions.Add("subject", MessageQueueManage.Subject_Id);
                        extensions.Add("edition", MessageQueueManage.Edition_Id);
                        extensions.Add("volume", MessageQueueManage.Volume_Id);
                        extensions.Add("textbook", MessageQueueManage.Textbook_Id);
                        extensions.Add("chapter", MessageQueueManage.Chapter_Id);
                        extensions.Add("platformCode", PlatformCode);
                        extensions.Add("loginPlatformCode", LoginPlatformCode);
                        if (mycontext != null)
                        {
                            foreach (var item in mycontext)
                            {
                                // JObject.Add throws on a property that already exists, so a
                                // caller key such as "subject" or "period" aborts the whole
                                // statement and the error is only logged; callers must use new
                                // keys.
                                extensions.Add(item.Key, item.Value);
                            }
                        }
                        // Every extension sits under the single Metadatas key as one nested object
                        // rather than as separate top-level extensions.
                        resultExtensions.Add(Metadatas, extensions);
                        TinCan.Extensions myExtensions = new TinCan.Extensions(resultExtensions);
                        mycontext1.extensions = myExtensions;

                        //5、组装语句
                        Statement statement = new Statement();
                        statement.actor = actor;
                        statement.verb = verb1;
                        statement.target = target;
                        statement.context = mycontext1;
                        // The statement is sent synchronously from the pool thread, so a slow
                        // store delays only this worker and not the caller.
                        lrs.SaveStatement(statement);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions end here, so the caller never learns that a statement was
                        // dropped.
                        Log.Error(ex);
                    }
                });

            }
        }

        /// <summary>
        /// Works like ResourcexAPI, with one difference. resType is appended to ActivityPort as
        /// given, with no extension mapping.
        /// </summary>
        public static void TeacherAssistantAPI(string mverbName, string portPath, string resName, string resType, JObject mycontext = null)
        {
            // Same lookup and guard as ResourcexAPI: an unknown name or a missing login space or
            // name means nothing is queued.
            List<XAPIModel> verbList = ManagexAPIList.Where(x => x.VerbName.Equals(mverbName)).ToList();
            if (LoginUserSpace != null && LoginUserName != null && verbList != null && verbList.Count > 0)
            {
                ThreadPool.QueueUserWorkItem(x =>
                {
                    try
                    {
                        //1、创建LRS表述(远程LRS服务)
                        string verb = verbList[0].Verb;
                        RemoteLRS lrs = new RemoteLRS(
                                     Lrs_uri,
                                     UserName,
                                     Password
                        );

                        //2、设置name actor
                        Agent actor = new Agent();
                        actor.mbox = Mbox;

                        #region
                        // Built exactly as in ResourcexAPI; a LoginUserSpace that is not an
                        // absolute URI throws here and is logged.
                        AgentAccount AgentAccountinfo = new AgentAccount(new Uri(LoginUserSpace), LoginUserName);
                        actor.account = AgentAccountinfo;

                        //3、设置Activity Verb
                        Verb verb1 = new Verb();
                        verb1.id = new Uri(verbList[0].Verb);
                        verb1.display = new LanguageMap();
                        verb1.display.Add("en-US", verbList[0].DefinitionType);

                        //4、设置name target
                        Activity target = new Activity();
                        // The target id is portPath as given, where ResourcexAPI uses a download
                        // URL.
                        target.id = portPath;
                        ActivityDefinition targetDef = new ActivityDefinition();
                        targetDef.name = new LanguageMap();
                        if (!string.IsNullOrEmpty(resName))
                        {
                            targetDef.name.Add("zh-CN", resName);
                        }
                        // resType is appended verbatim, so passing "file" yields ActivityPort
                        // followed by "file"; GetResTypeForEXT is not consulted and XAPIDomain
                        // plays no part.
                        targetDef.type = new Uri(ActivityPort + resType);

                        target.definition = targetDef;

                        //目录管理的扩展属性
                        Context mycontext1 = new Context();
                        JObject resultExtensions = new JObject();
                        JObject extensions = new JObject();
                        extensions.Add("period", MessageQueueManage.Period_Id);
                        extensions.Add("subject", MessageQueueManage.Subject_Id);
                        extensions.Add("edition", MessageQueueManage.Edition_Id);
                        extensions.Add("volume", MessageQueueManage.Volume_Id);
                        extensions.Add("textbook", MessageQueueManage.Textbook_Id);
                        extensions.Add("chapter", MessageQueueManage.Chapter_Id);
                        extensions.Add("platformCode", PlatformCode);
                        extensions.Add("loginPlatformCode", LoginPlatformCode);
                        if (mycontext != null)
                        {
                            foreach (var item in mycontext)
                            {
                                // As in ResourcexAPI, a caller key repeating one of the standard
                                // keys throws and drops the statement.
                                extensions.Add(item.Key, item.Value);
                            }
                        }
                        resultExtensions.Add(Metadatas, extensions);
                        TinCan.Extensions myExtensions = new TinCan.Extensions(resultExtensions);
                        mycontext1.extensions = myExtensions;

                        //5、保存
                        Statement statement = new Statement();
                        statement.actor = actor;
                        statement.verb = verb1;
                        statement.target = target;
                        statement.context = mycontext1;

                        lrs.SaveStatement(statement);
                        #endregion

                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }

                });

            }
        }

        /// <summary>
        /// Maps a bare extension, without its dot, to an activity category: "mp4", "WAV" and the
        /// other listed media types give "media", "tir" gives "interaction", and anything else,
        /// including ".mp4" with its dot, gives "file".
        /// </summary>
        public static string GetResTypeForEXT(string ext)
        {
            string[] mediaExt = new string[] { "mp4", "avi", "flv", "asf", "wmv", "mp3", "wma", "wav", "m4a" };
            string[] packageExt = new string[] { "tir" };
            // ToLower makes the check case-insensitive; a null ext throws NullReferenceException
            // here.
            if (mediaExt.Contains(ext.ToLower()))
            {
                return "media";
            }
            if (packageExt.Contains(ext.ToLower()))
            {
                return "interaction"; //内容打包资源对应的activity-type
            }
            return "file";
        }

    }

    /// <summary>
    /// One row of the action table: VerbName is the key callers pass, Verb becomes the statement
    /// verb id and must be an absolute URI, and DefinitionType is its English display text.
    /// </summary>
    public class XAPIModel
    {
        public string VerbName { get; set; }
        public string Verb { get; set; }
        public string DefinitionType { get; set; }
    }
}
