/*
 * Acts as the single shared gateway for lesson-preparation resources. Most methods build a JSON
 * request body from their arguments plus the logged-in user's session id, user id and platform
 * codes read from AppState.User, post or get it through HttpHelperEx to a URL taken from AppConfig
 * or CustomConfiguration, and unwrap the JsonResultAgent into a page list, a single value or a
 * success flag. ResTypeDict is filled from the server by InitResourceDictionary and then topped up
 * from configuration by GetAllResTypes. The last five methods read and write LocalRes rows in a
 * local SQLite database, and each opens and disposes its own TDbContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using TeacherAssistant.Core;
using Quanevel.Common.Network;
using Quanevel.Common.Data.Interface;

using Newtonsoft.Json.Linq;
using TeacherAssistant.Core.DbContext;
using TeacherAssistant.Models.PreResource;
using TeacherAssistant.Modules.ResBase;

namespace TeacherAssistant.Services
{
    /// <summary>
    /// 备课资源管理器
    /// </summary>
    public sealed class PreResourceManager
    {
        /// <summary>
        /// Created once by the static initializer and exposed through Instance. The private
        /// constructor below stops callers from making a second copy, so every caller shares the
        /// same lists and the same ResTypeDict.
        /// </summary>
        private static readonly PreResourceManager _Instance = new PreResourceManager();

        /// <summary>
        /// The only way to reach the manager. Any state written through it, such as ResTypeDict, is
        /// seen by every other caller.
        /// </summary>
        public static PreResourceManager Instance
        {
            get { return _Instance; }
        }

        public List<ResFileModel> ResModelsCache = new List<ResFileModel>();

        public List<ResFile> ResFileListForQueryData = new List<ResFile>();

        /// <summary>
        /// 当前使用到的资源类型
        /// </summary>
        public Dictionary<string, ResType> ResTypeDict = new Dictionary<string, ResType>();

        /// <summary>
        /// Kept private so that Instance stays the only instance.
        /// </summary>
        private PreResourceManager() { }

        /// <summary>
        /// 初始化资源类型
        /// </summary>
        /// <param name="uSessionId"></param>
        /// <param name="platformcCode"></param>
        /// <param name="LoginPlatformCode"></param>
        public void InitResourceDictionary(string uSessionId, string platformcCode, string LoginPlatformCode)
        {
            // Replaces the whole dictionary with the server's list, keyed by ResTypeId, so any
            // entries GetAllResTypes added from configuration are dropped. ToDictionary throws
            // ArgumentException if the server returns two types with the same ResTypeId. Call this
            // before GetAllResTypes if the config types are meant to be merged on top of the
            // server types.
            ResTypeDict = QueryResourceType(uSessionId, platformcCode, LoginPlatformCode).ToDictionary(r => r.ResTypeId);
        }

        public List<ResType> GetAllResTypes()
        {
            // Compared as an exact, case-sensitive string. When it matches, a fixed list of ten
            // types is built on every call and returned without reading or changing ResTypeDict.
            // Any other chapter, including a null id, falls through to the configuration branch.
            if (App.CurrentTeachingChapterId == "TEX94")
            {
                // A new list on each call, so a caller can change the returned list without
                // affecting later calls. The ids are not in numeric order, and jl23 does not
                // appear.
                List<ResType> resTypes = new List<ResType>
                {

                    new ResType {ResTypeId = "jl15", ResTypeName = "原始史料"},
                    new ResType{ResTypeId = "jl16", ResTypeName = "名家史论"},
                    new ResType{ResTypeId = "jl17", ResTypeName = "资源视频"},
                    new ResType{ResTypeId = "jl18", ResTypeName = "史学讲坛"},
                    new ResType{ResTypeId = "jl19", ResTypeName = "中学课堂"},
                    new ResType{ResTypeId = "jl20", ResTypeName = "课题研究"},
                    new ResType{ResTypeId = "jl21", ResTypeName = "推荐阅读"},
                    new ResType{ResTypeId = "jl22", ResTypeName = "作业设计"},
                    new ResType{ResTypeId = "jl24", ResTypeName = "一师一优课"},
                    new ResType{ResTypeId = "jl13", ResTypeName = "其他"},
                };
                // Only this branch returns a list that does not come from ResTypeDict.
                return resTypes;
            }
            else
            {
                // Any exception in the parsing below, including a null config string or a short id
                // list, is swallowed by the empty catch. The method then still returns whatever
                // ResTypeDict holds at that point.
                try
                {
                    // The names and ids come from two parallel configuration strings and are
                    // paired by position.
                    var ResName = AppConfig.ResourceTypeName;
                    var ResCode = AppConfig.ResourceTypeID;

                    // Splits on the full-width comma '，' only, so ASCII commas stay inside a
                    // single name. For example, names "文字，图片" and ids "1，2" yield the pairs (1,
                    // 文字) and (2, 图片).
                    string[] names = ResName.Split('，');
                    // Must use the same separator as the names so that positions line up. An extra
                    // separator in only one string shifts every later pair.
                    string[] ids = ResCode.Split('，');
                    // names.Count() is the LINQ count of the array, which equals names.Length.
                    int count = names.Count();
                    // The loop runs over the name count. If there are fewer ids than names,
                    // ids[i] throws, the empty catch swallows it, and the pairs added before
                    // that point stay in ResTypeDict. Ids beyond the name count are never read.
                    for (int i = 0; i < count; i++)
                    {
                        // A fresh ResType is made for each pair, even when its id turns out to be
                        // a duplicate that is not added.
                        var rType = new ResType();
                        rType.ResTypeName = names[i];
                        rType.ResTypeId = ids[i];
                        // The first entry for an id wins. A type already loaded from the server
                        // keeps its server name, and a repeated id later in the config is ignored.
                        // For example, if the server gave id 1 the name "文档", the config pair (1,
                        // 文字) leaves "文档" in place.
                        if (!this.ResTypeDict.ContainsKey(rType.ResTypeId))
                        {
                            // Changes the shared singleton dictionary, so the config types stay in
                            // ResTypeDict for later calls until InitResourceDictionary replaces
                            // it.
                            this.ResTypeDict.Add(rType.ResTypeId, rType);
                        }
                    }
                    
                }
                catch
                {
                }
                // Returns a new list holding both the server types and the config types. Its order
                // is Dictionary enumeration order, which the framework does not guarantee.
                return this.ResTypeDict.Values.ToList();
            }
            
        }

        /// <summary>
        /// 获取我的资源
        /// </summary>
        /// <param name="chapterId">章Id</param>
        /// <param name="courseType">哪一科的课程</param>
        /// <param name="resFormat">资源类型（文字，图片，视频，音频，压缩包，H5课件，动画课件，其他）</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSzie">每页的数量</param>
        /// <param name="queryString">查询关键词</param>
        /// <returns></returns>
        public PageListAgent<ResFile> GetMyResource(string chapterId, string courseType, string resFormat, int pageIndex,
                                                    int pageSzie, string queryString)
        {
            // Paging goes in a nested pageInfo object as currPage and pageSize, counted as the
            // server expects. When resFormat is null, "0" is sent. "type" is fixed to "0", and
            // GetShareResource sends "1" to the same URL. "order" is fixed to "3".
            JObject submitObject = new JObject(
                 new JProperty("pageInfo", new JObject(
                 new JProperty("currPage", pageIndex),
                 new JProperty("pageSize", pageSzie)
                 )),
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("from", resFormat ?? "0"),
                 new JProperty("type", "0"),
                 new JProperty("title", queryString),//根据标题查询
                 new JProperty("order", "3"), //按更新时间排序
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode)
                 );

            // Both filters are added only when they are non-empty, so a null or empty chapter or
            // course is left out of the body rather than sent as an empty value.
            if (!string.IsNullOrEmpty(chapterId)) submitObject.Add(new JProperty("chapterId", chapterId));
            if (!string.IsNullOrEmpty(courseType)) submitObject.Add(new JProperty("courseType", courseType));

            // This is the same endpoint GetShareResource posts to. The "type" value set above
            // tells the two kinds of query apart.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QueryMyResourceListUrl, submitObject.ToString());
            // Only a successful reply updates the flag. A failed reply leaves the previous value
            // of CustomConfiguration.IsApplyActivity unchanged.
            if (jsonResult.CheckIsSucceed)
            {
                // Read through dynamic, so a reply without data.registerActivity is only found at
                // run time, when the assignment below runs.
                dynamic result = jsonResult.JObject;
                // This changes global configuration as a side effect of fetching a page. Every
                // successful call overwrites the flag with the latest server value.
                TeacherAssistant.Core.CustomConfiguration.IsApplyActivity = result.data.registerActivity;
            }
            // Runs whether or not the request succeeded. Whatever GetPageData does with a failed
            // reply is what the caller receives.
            return jsonResult.GetPageData<ResFile>();
        }

        /// <summary>
        /// 干部推送过来的资源
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="chapterId">章Id</param>
        /// <param name="resId">资源Id</param>
        /// <returns></returns>
        public PageListAgent<ResFile> GetMyPushResource(string type, string chapterId, string resId)
        {
            // Takes no paging fields. type, chapterId and resId are sent exactly as given, and any
            // null argument becomes a JSON null.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("type", type),
                 new JProperty("chapterId", chapterId),
                 new JProperty("resId", resId),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode)
                 );

            // A push list has its own endpoint but comes back in the same ResFile page shape as
            // the other resource lists.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QueryMyPushResourceListUrl, submitObject.ToString());
            return jsonResult.GetPageData<ResFile>();
        }

        public PageListAgent<ClassicFile> GetMyPushClassicResource(string chapterId, int pageIndex,
                                                 int pageSzie, bool isEduResource)
        {
            // This family of ClassicFile endpoints uses a different body shape from the ResFile
            // queries: paging goes under "page" as curPage and numPerPage, and filters go under
            // "query". The sort order is fixed to modifyTime, and no userId is sent.
            JObject submitObject = new JObject(
                new JProperty("page", new JObject(
                new JProperty("curPage", pageIndex),
                new JProperty("numPerPage", pageSzie)
                )),
                new JProperty("query", new JObject(
                new JProperty("chapterId", chapterId),
                new JProperty("orderBy", "modifyTime")//按更新时间排序
                )),
                new JProperty("platformCode", AppState.User.PlatformCode),//平台编号
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),//登录平台编号
                new JProperty("userSessionId", AppState.User.USessionId)//第一次登录sessionId
                );
            // Starts as null and is always set by one of the two branches below before it is used.
            string url = null;
            // The flag picks only the endpoint. Both endpoints receive exactly the same body.
            if (isEduResource)
            {
                url = AppConfig.QueryMyPushEduResourceListUrl;
            }
            else
            {
                url = AppConfig.QueryMyPushClassicResourceListUrl;
            }
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(url, submitObject.ToString());
            return jsonResult.GetPageData<ClassicFile>();
        }

        /// <summary>
        /// 获取分享资源
        /// </summary>
        /// <param name="chapterId">章Id</param>
        /// <param name="courseType">哪一科的课程</param>
        /// <param name="shareType">1：校本资源 ，2：区本资源  4：S派共享 5：互动问卷</param>
        /// <param name="order">排序方式  0：按照评分排序 1：按照上传日期排序 2：按按照分享日期排序</param>
        /// <param name="resFormat">资源类型（文字，图片，视频，音频，压缩包，H5课件，动画课件，其他）</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSzie">每页的数量</param>
        /// <param name="queryString">查询关键词</param>
        /// <returns></returns>
        public PageListAgent<ResFile> GetShareResource(string chapterId, string courseType, string shareType,
                                                       string order, string resFormat, int pageIndex, int pageSzie, string queryString)
        {
            // Unlike GetMyResource, "from" is sent even when resFormat is null, and the sort order
            // comes from the caller. ignoreCollect is "1" and type is "1" on every call.
            JObject submitObject = new JObject(
                new JProperty("pageInfo", new JObject(
                new JProperty("currPage", pageIndex),
                new JProperty("pageSize", pageSzie)
                )),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("from", resFormat),
                new JProperty("shareType", shareType),
                new JProperty("type", "1"),
                new JProperty("ignoreCollect", "1"),//查询结果中忽略已被收藏
                new JProperty("order", order),
                new JProperty("title", queryString), //根据关键字查询资源
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
                );

            // As in GetMyResource, an empty chapter or course filter is left out instead of being
            // sent as an empty value.
            if (!string.IsNullOrEmpty(chapterId)) submitObject.Add(new JProperty("chapterId", chapterId));
            if (!string.IsNullOrEmpty(courseType)) submitObject.Add(new JProperty("courseType", courseType));

            // The share scope picks which user id goes with the query. Types "1", "7" and "8" add
            // orgId, type "2" adds areaId, and any other type, such as "4" or "5", adds neither.
            // For example, shareType "2" sends areaId and no orgId.
            if (shareType == "1" || shareType == "7" || shareType == "8")
            {
                submitObject.Add(new JProperty("orgId", AppState.User.OrgId)); //根据组织机构Id进行查询
            }
            else if (shareType == "2")
            {
                submitObject.Add(new JProperty("areaId", AppState.User.AreaId)); //根据行政区划Id进行查询
            }

            // Posts to the same URL as GetMyResource. The server separates the two queries by the
            // "type" value.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QueryMyResourceListUrl, submitObject.ToString());
            return jsonResult.GetPageData<ResFile>();
        }


        /// <summary>
        /// 获取原始资源的fid
        /// </summary>
        /// <param name="courseId"></param>
        /// <returns></returns>
        public string GetfIdByCourseId(string courseId)
        {
            // The lookup sends only courseId with the session and platform fields, and no userId.
            JObject submitObject = new JObject(
                new JProperty("courseId", courseId),//根据原始资源的courseId查询fid
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)//第一次登录sessionId
                );

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QueryfIdByCourseId, submitObject.ToString());

            // The data field is read straight as a string, so a reply whose data is an object or
            // an array will not bind to string.
            return jsonResult.GetData<string>();
        }

        /// <summary>
        /// 获取我收藏的或我的共享资源
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="userId">用户Id</param>
        /// <param name="sessonId">登录sessionId</param>
        /// <param name="currPage">页码</param>
        /// <param name="pageSize">每页的数量</param>
        /// <returns></returns>
        public PageListAgent<ResFile> GetMyCollectOrShareResource(string url, string userId, string sessonId, int currPage, int pageSize)
        {
            // The URL passed in decides whether collected or shared resources come back. The
            // session id comes from the argument, and the user id from AppState.User.
            JObject submitObject = new JObject(
          new JProperty("pageInfo", new JObject(
          new JProperty("currPage", currPage),
          new JProperty("pageSize", pageSize)
          )),
          new JProperty("userSessionId", sessonId),
          new JProperty("userId", AppState.User.UserId),
          new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
          new JProperty("platformCode", AppState.User.PlatformCode)
          );

            // The caller chooses the endpoint, so the same body serves both the collected list and
            // the shared list.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(url, submitObject.ToString());
            return jsonResult.GetPageData<ResFile>();
        }



        /// <summary>
        /// 取消收藏资源
        /// </summary>
        /// <param name="userId">用户Id</param>
        ///<param name="courseId">资源Id</param>
        /// <returns></returns>
        public bool CancelMyCollectedResource(string url, string userId, string sessonId, string courseId)
        {
            // Posts to a URL given by the caller and reports IsSucceed. Most other methods here
            // report CheckIsSucceed, and the code does not show how the two differ.
            JObject submitObject = new JObject(
                new JProperty("userSessionId", sessonId),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("courseId", courseId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
            );

            // The result is only a flag, and nothing in the reply body reaches the caller.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(url, submitObject.ToString());
            return jsonResult.IsSucceed;
        }

        /// <summary>
        /// 取消收藏资源
        /// </summary>
        /// <param name="userId">用户Id</param>
        ///<param name="courseId">资源Id</param>
        /// <returns></returns>
        public bool CancelMyCollectedResources(string url, string userId, string sessonId, string courseId)
        {
            // Builds the same body as CancelMyCollectedResource, including a single courseId, and
            // likewise posts it to the caller's URL.
            JObject submitObject = new JObject(
                new JProperty("userSessionId", sessonId),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("courseId", courseId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
            );

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(url, submitObject.ToString());
            return jsonResult.IsSucceed;
        }

        /// <summary>
        /// 取消共享资源
        /// </summary>
        /// <param name="userId">用户Id</param>
        ///  <param name="courseId">资源Id</param>
        /// <param name="shareId">共享Id</param>
        /// <returns></returns>
        public bool CancelMySaredResource(string url, string userId, string sessonId, string courseId, string shareId)
        {
            // Same as the collected cancel, with shareId added so that the request names a single
            // share of the resource.
            JObject submitObject = new JObject(
                new JProperty("userSessionId", sessonId),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("courseId", courseId),
                new JProperty("shareId", shareId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
            );

            // As with the other cancel calls, only IsSucceed is returned.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(url, submitObject.ToString());
            return jsonResult.IsSucceed;
        }

        /// <summary>
        /// 取消共享资源
        /// </summary>
        /// <param name="userId">用户Id</param>
        ///  <param name="courseId">资源Id</param>
        /// <param name="shareId">共享Id</param>
        /// <returns></returns>
        public bool CancelMySaredResources(string url, string userId, string sessonId, string courseId, string shareId)
        {
            // Builds the same body as CancelMySaredResource and posts it to whatever URL the
            // caller passes.
            JObject submitObject = new JObject(
                new JProperty("userSessionId", sessonId),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("courseId", courseId),
                new JProperty("shareId", shareId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
            );

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(url, submitObject.ToString());
            return jsonResult.IsSucceed;
        }

        /// <summary>
        /// 获取经典资源
        /// </summary>
        /// <param name="resType">资源类型</param>
        /// <param name="chapterId">章Id</param>
        /// <param name="order">排序类型5最近收藏10最近下载15最受欢迎20最新上线25下载最多</param>
        /// <param name="resFormat">视频：2，音频：3，文档：1，教案：4</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSzie">每页的数量</param>
        /// <param name="keyword">关键字</param>
        /// <returns>经典资源列表</returns>
        public PageListAgent<ClassicFile> GetClassicResource(string resType, string chapterId, string order,
                                                 string resFormat, int pageIndex, int pageSzie, string keyword)
        {
            // Follows the page/query shape of the ClassicFile endpoints. resType from the caller
            // goes into classificationId, and resFormat goes into the query's resType, defaulting
            // to "0" when null. isCollect is the fixed comma list "2,3,5". isLocal "1" is sent
            // here but not in GetEduCloudResource.
            JObject submitObject = new JObject(
                new JProperty("page", new JObject(
                new JProperty("curPage", pageIndex),
                new JProperty("numPerPage", pageSzie)
                )),
                new JProperty("query", new JObject(
                new JProperty("chapterId", chapterId),
                new JProperty("resType", resFormat ?? "0"),
                new JProperty("keyword", keyword),
                new JProperty("classificationId", resType),
                new JProperty("isCollect","2,3,5"),
                new JProperty("orderBy", order))),
                new JProperty("ignoreCollect", "1"),//查询结果中忽略已被收藏
                new JProperty("isLocal", "1"),
                new JProperty("userSessionId", AppState.User.USessionId),//第一次登录sessionId
                new JProperty("userId", AppState.User.UserId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
                );

            // Although the URL name differs, the reply is read as the same ClassicFile page type
            // that GetEduCloudResource returns.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QuerySHMyResourceListUrl, submitObject.ToString());
            return jsonResult.GetPageData<ClassicFile>();
        }

        /// <summary>
        /// 获取经典课程包
        /// </summary>
        /// <param name="chapterId">章Id</param>
        /// <returns>课程包信息</returns>
        public ClassicCourse GetClassicCoursePackage(string chapterId)
        {
            // The login platform code here comes from AppState.User.LoginPlatformCode, while most
            // requests in this class take it from PlatformData.LoginPlantFormCode.
            JObject submitObject = new JObject(
                new JProperty("chapterId", chapterId),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("loginPlatformCode", AppState.User.LoginPlatformCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
                );
            // The reply's data is bound straight to a ClassicCourse. There is no paging, and one
            // package is returned per chapter.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QueryClassicPackageListListUrl, submitObject.ToString());
            return jsonResult.GetData<ClassicCourse>();
        }

        /// <summary>
        /// 判断当前教材是否存在课程包
        /// </summary>
        /// <param name="chapterId"></param>
        /// <returns></returns>
        public bool CheckHaveCoursePackage(string chapterId)
        {
            // The login platform code is taken from AppState.User.LoginPlatformCode, as in
            // GetClassicCoursePackage.
            JObject submitObject = new JObject(
               new JProperty("chapterId", chapterId),
               new JProperty("userId", AppState.User.UserId),
               new JProperty("userSessionId", AppState.User.USessionId),
               new JProperty("loginPlatformCode", AppState.User.LoginPlatformCode),
               new JProperty("platformCode", AppState.User.PlatformCode)
               );
            // Sends the same body as GetClassicCoursePackage, but to an endpoint that only answers
            // whether a package exists.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.CheckHaveCoursePackageUrl, submitObject.ToString());
            // The server answers with a string flag in data rather than a JSON boolean.
            string isExist = jsonResult.GetData<string>();
            // Only the exact string "1" means a package exists. Any other value, including null
            // from a failed or empty reply, gives false.
            if (isExist == "1")
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 获取远程智慧资源
        /// </summary>
        /// <param name="resType">资源类型</param>
        /// <param name="chapterId">章Id</param>
        /// <param name="order">排序类型5最近收藏10最近下载15最受欢迎20最新上线25下载最多</param>
        /// <param name="resFormat">视频：2，音频：3，文档：1，教案：4</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSzie">每页的数量</param>
        /// <param name="keyword">关键字</param>
        /// <returns>经典资源列表</returns>
        public PageListAgent<ClassicFile> GetEduCloudResource(string resType, string chapterId, string order,
                                                 string resFormat, int pageIndex, int pageSzie, string keyword)
        {
            // Builds the same body as GetClassicResource except that isLocal is left out. The
            // reply is read as the same ClassicFile page type.
            JObject submitObject = new JObject(
                new JProperty("page", new JObject(
                new JProperty("curPage", pageIndex),
                new JProperty("numPerPage", pageSzie)
                )),
                new JProperty("query", new JObject(
                new JProperty("chapterId", chapterId),
                new JProperty("resType", resFormat ?? "0"),
                new JProperty("keyword", keyword),
                new JProperty("classificationId", resType),
                new JProperty("isCollect", "2,3,5"),
                new JProperty("orderBy", order))),
                new JProperty("ignoreCollect", "1"),//查询结果中忽略已被收藏
                new JProperty("userSessionId", AppState.User.USessionId),//第一次登录sessionId
                new JProperty("userId", AppState.User.UserId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
                );
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QueryEduCloudResListUrl, submitObject.ToString());
            return jsonResult.GetPageData<ClassicFile>();
        }

        /// <summary>
        /// 收藏S派远程资源
        /// </summary>
        /// <param name="productCode"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        public bool CollectSHResource(string productCode, string resId)
        {
            // Carries only the user id, product code and resource id, with collectionType fixed to
            // "2". No session id or platform codes are sent, unlike most requests in this class.
            JObject submitObject = new JObject(
                new JProperty("collectionType", "2"),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("productCode", productCode),
                new JProperty("resId", resId)
                );

            // Success is judged by CheckIsSucceed. No collected id comes back, unlike the
            // string-returning collect methods further down.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.CollectSHResourceUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 更新缩略图
        /// </summary>
        /// <param name="thumbnailUrl"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        public bool UpdateResourceThumbnail(string thumbnailUrl, string resId)
        {
            // Identifies the resource by resId and sends no userId. Only the session fields scope
            // the change.
            JObject submitObject = new JObject(
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("resId", resId),
                new JProperty("thumbnailUrl", thumbnailUrl)
            );

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.UpdateResourceThumbnail, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 上传资源
        /// </summary>
        /// <param name="res">资源</param>
        /// <param name="chapter">所属章节</param>
        /// <returns>新添加的资源模型</returns>
        public ResFile UploadResource(ResFile res, ITeachingChapter chapter)
        {
            // File fields come from res, placement fields from the chapter (chapter, subject and
            // textbook ids and names), and owner and organisation fields from AppState.User. The
            // "account" field is sent here but not in UploadJiBeiResource.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("title", res.Title),
                 new JProperty("intro", res.Intro),
                 new JProperty("fileSize", res.FileSize),
                 new JProperty("fileLength", res.FileLength),
                 new JProperty("userName", AppState.User.RealName),
                 new JProperty("fId", res.Fid),
                 new JProperty("courseChapterId", chapter.ChapterId),
                 new JProperty("courseChapterName", chapter.ObjectName),
                 new JProperty("subjectId", chapter.SubjectId),
                 new JProperty("subjectName", chapter.SubjectName),
                 new JProperty("textbookId", chapter.TextbookId),
                 new JProperty("textbookName", chapter.TextbookName),
                 new JProperty("fileExt", res.FileExt), //资源格式
                 new JProperty("thumbnailUrl", res.ThumbnailUrl),
                 new JProperty("classfiitonTypeId", res.ClassfiitonId),
                 new JProperty("md5", res.Md5),
                 new JProperty("areaId", AppState.User.AreaId), //经典资源传参数行政区划ID
                 new JProperty("orgName", AppState.User.OrgName),//经典资源传参数组织机构名称
                 new JProperty("account", AppState.User.UserName),//S派资源账号必传 手机号 邮箱
                 new JProperty("orgId", AppState.User.OrgId), //经典资源传参数组织机构Id
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode)
              );
            //若采用组织资源上传， 则需要修改appconfig中的uploadpath
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.UploadResourceUrl, submitObject.ToString());

            // The reply carries only part of the resource. The caller keeps res as the main record
            // and uses this result to pick up the server-assigned ids.
            ResFile returnModel = jsonResult.GetData<ResFile>();//只是返回了部分数据 传递进来的对象为主，返回的对象用以更新id-courseid

            // The server does not return fId, so it is copied from the input. Without this line
            // the returned model would have an empty Fid.
            returnModel.Fid = res.Fid; //最后就不返回了！
            return returnModel;
        }

        /// <summary>
        /// Builds the same body as UploadResource without the "account" field and posts it to its
        /// own upload URL. The reply is handled the same way, with Fid copied from the input.
        /// </summary>
        public ResFile UploadJiBeiResource(ResFile res, ITeachingChapter chapter)
        {
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("title", res.Title),
                 new JProperty("intro", res.Intro),
                 new JProperty("fileSize", res.FileSize),
                 new JProperty("fileLength", res.FileLength),
                 new JProperty("userName", AppState.User.RealName),
                 new JProperty("fId", res.Fid),
                 new JProperty("courseChapterId", chapter.ChapterId),
                 new JProperty("courseChapterName", chapter.ObjectName),
                 new JProperty("subjectId", chapter.SubjectId),
                 new JProperty("subjectName", chapter.SubjectName),
                 new JProperty("textbookId", chapter.TextbookId),
                 new JProperty("textbookName", chapter.TextbookName),
                 new JProperty("fileExt", res.FileExt), //资源格式
                 new JProperty("thumbnailUrl", res.ThumbnailUrl),
                 new JProperty("classfiitonTypeId", res.ClassfiitonId),
                 new JProperty("md5", res.Md5),
                 new JProperty("areaId", AppState.User.AreaId), //经典资源传参数行政区划ID
                 new JProperty("orgName", AppState.User.OrgName),//经典资源传参数组织机构名称
                 new JProperty("orgId", AppState.User.OrgId), //经典资源传参数组织机构Id
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode)
              );
            //若采用组织资源上传， 则需要修改appconfig中的uploadpath
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.UploadJiBeiResourceUrl, submitObject.ToString());

            // As in UploadResource, the reply is partial and is used only to learn the ids the
            // server assigned.
            ResFile returnModel = jsonResult.GetData<ResFile>();//只是返回了部分数据 传递进来的对象为主，返回的对象用以更新id-courseid

            // Fid is again taken from the caller's resource, because the reply does not carry it.
            returnModel.Fid = res.Fid; //最后就不返回了！
            return returnModel;
        }

        /// <summary>
        /// 提交参赛作品
        /// </summary>
        /// <param name="res">参赛作品</param>
        /// <returns>是否提交成功</returns>
        public bool SubmitCansaiZuopin(CansaiZuopinEntity res)
        {

            // Every field goes inside a single "params" wrapper, and all values come from the
            // entity, including userId. No session or platform fields are sent. knowledgeName is
            // read from res.kKnowledgeName.
            JObject submitObject = new JObject(
                new JProperty("params", new JObject(
                 new JProperty("activityId", res.ActivityId),
                 new JProperty("userId", res.UserId),
                 new JProperty("type", res.Type),
                 new JProperty("title", res.Title),
                 new JProperty("introduce", res.Introduce),
                 new JProperty("grade", res.Grade),
                 new JProperty("periodId", res.PeriodId),
                 new JProperty("subjectId", res.SubjectId),
                 new JProperty("subjectName", res.SubjectName),
                 new JProperty("editionId", res.EditionId),
                 new JProperty("editionName", res.EditionName),
                 new JProperty("volumeId", res.VolumeId),
                 new JProperty("volumeName", res.VolumeName),
                 new JProperty("chapterId", res.ChapterId),
                 new JProperty("chapterName", res.ChapterName),
                 new JProperty("knowledgeId", res.KnowledgeId),
                 new JProperty("knowledgeName", res.kKnowledgeName),
                 new JProperty("imageUrl", res.ImageUrl),
                 new JProperty("addTime", res.AddTime),
                 new JProperty("resId", res.ResId),
                 new JProperty("name", res.Name),
                 new JProperty("ext", res.Ext),
                 new JProperty("size", res.Size),
                 new JProperty("userType", res.UserType)
                 ))
              );
            // Posts to a URL from CustomConfiguration rather than AppConfig.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(CustomConfiguration.SubmitCansaiZuopinUrl, submitObject.ToString());
            // Parses the raw reply text instead of using CheckIsSucceed, because this endpoint
            // reports its status in a top-level "code" field. Text that is not JSON makes
            // JObject.Parse throw, and that exception reaches the caller.
            dynamic reply = Newtonsoft.Json.Linq.JObject.Parse(jsonResult.JsonString);
            // Only a code equal to the string "000000" counts as success. Any other code, or a
            // missing code, returns false.
            if (reply.code == "000000")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 撤消参赛作品
        /// </summary>
        /// <param name="activityId">活动Id</param>
        /// <param name="resId">资源Id</param>
        /// <returns>是否撤消成功</returns>
        public bool CancelCansai(string activityId, string resId)
        {

            // The user id is sent under the key "personid", inside the same "params" wrapper used
            // by SubmitCansaiZuopin.
            JObject submitObject = new JObject(
                new JProperty("params", new JObject(
                 new JProperty("activityId", activityId),
                 new JProperty("personid", AppState.User.UserId),
                 new JProperty("resId", resId)))
              );
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(CustomConfiguration.CancelCansaiUrl, submitObject.ToString());
            // Reads the raw reply the same way as SubmitCansaiZuopin, and applies the same
            // "000000" check below.
            dynamic reply = Newtonsoft.Json.Linq.JObject.Parse(jsonResult.JsonString);
            if (reply.code == "000000")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 编辑资源
        /// </summary>
        /// <param name="res">资源</param>
        /// <param name="chapter">所属章节</param>
        /// <returns>编辑后的资源模型</returns>
        public ResFile EditResource(ResFile res, ITeachingChapter chapter)
        {
            // Sends courseId so the server knows which resource to change. Unlike the upload body,
            // it leaves out subject, textbook, area and organisation fields, so only the listed
            // fields are sent to the server.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("title", res.Title),
                 new JProperty("intro", res.Intro),
                 new JProperty("fileSize", res.FileSize),
                 new JProperty("fileLength", res.FileLength),
                 new JProperty("userName", AppState.User.RealName),//操作人姓名
                 new JProperty("fId", res.Fid),
                 new JProperty("courseId", res.CourseId),
                 new JProperty("courseChapterId", chapter.ChapterId),
                 new JProperty("courseChapterName", chapter.ObjectName),
                 new JProperty("fileExt", res.FileExt), //资源格式
                 new JProperty("thumbnailUrl", res.ThumbnailUrl),//资源缩略图
                 new JProperty("classfiitonTypeId", res.ClassfiitonId),
                 new JProperty("md5", res.Md5),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode)
              );

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.EditResourceUrl, submitObject.ToString());
            // Returns the server's view of the edited resource. Unlike the upload methods, no
            // field is copied back from the input.
            return jsonResult.GetData<ResFile>();
        }

        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="resIdList">资源Id列表</param>
        /// <returns></returns>
        public bool DeleteResource(List<string> resIdList)
        {
            // Common fields are sent once at the top level, and the ids follow in a "list" array.
            JObject submitObject = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
             );
            // Each id becomes its own object. For example, ["a","b"] is sent as list:
            // [{"courseId":"a"},{"courseId":"b"}]. An empty list sends an empty array, and a null
            // list makes the foreach throw before any request is made.
            JArray jarray = new JArray();
            foreach (string resId in resIdList)
            {
                JObject iJson = new JObject(
                    new JProperty("courseId", resId)
                );
                jarray.Add(iJson);
            }
            // Added after construction because the array is built in the loop above.
            submitObject.Add("list", jarray);

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.DeleteResourceUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        public bool MoveResource(List<string> resIdList, string chapterId)
        {
            // One request moves every listed resource to the single target chapterId.
            JObject submitObject = new JObject(
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("chapterId", chapterId)
             );

            // Uses the same list shape as DeleteResource, with one courseId object per id, in the
            // order given.
            JArray jarray = new JArray();
            foreach (string resId in resIdList)
            {
                JObject iJson = new JObject(
                    new JProperty("courseId", resId)
                );
                jarray.Add(iJson);
            }
            submitObject.Add("list", jarray);

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.MoveResourceUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 新建共享资源
        /// </summary>
        /// <param name="id"></param>
        /// <param name="shareType"></param>
        /// <returns></returns>
        public bool ShareResource(string id, string shareType)
        {
            // The share type goes under the key "resType". Area, organisation and account are sent
            // together, and the code does not pick between them by share type the way
            // GetShareResource does.
            JObject submitObject = new JObject(
                 new JProperty("courseId", id),
                 new JProperty("resType", shareType),
                 new JProperty("areaId", AppState.User.AreaId),
                 new JProperty("orgName", AppState.User.OrgName),
                 new JProperty("orgId", AppState.User.OrgId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("account", AppState.User.UserName),
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode)
              );

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.ShareResourceUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 修改共享资源的分享类型
        /// </summary>
        /// <param name="id">分享Id</param>
        /// <param name="shareType"></param>
        /// <returns></returns>
        public bool UpdateResourceShareType(string id, string shareType)
        {
            // Addresses an existing share by shareId rather than by courseId. userId and account
            // are not sent.
            JObject submitObject = new JObject(
                new JProperty("shareId", id),
                new JProperty("resType", shareType),
                new JProperty("areaId", AppState.User.AreaId),
                new JProperty("orgName", AppState.User.OrgName),
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", AppState.User.PlatformCode)
              );
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.UpdateResourceShareTypeUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 收藏共享资源
        /// </summary>
        /// <param name="courseId">资源ID</param>
        /// <param name="chapterId">章Id</param>
        /// <param name="shareId">分享Id</param>
        /// <param name="collectionScore">收藏评分</param>
        /// <param name="userName">资源创建者</param>
        /// <returns></returns>
        public string CollectResource(string courseId, string chapterId, string shareId, string collectionScore, string userName)
        {
            // The share id goes under "id", and type is fixed to "1". userName is the resource's
            // creator, not the current user, whose own id is sent as userId.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("userName", userName), //收藏的资源创建者
                 new JProperty("courseId", courseId),
                 new JProperty("chapterId", chapterId),
                 new JProperty("id", shareId),
                 new JProperty("type", "1"),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode));

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.CollectResourceUrl, submitObject.ToString());
            // The reply is parsed a second time so that its top-level "result" code can be read
            // directly.
            dynamic res = Newtonsoft.Json.Linq.JObject.Parse(jsonResult.JsonString);
            // On success the new course id is read from data and returned.
            if (res.result == "000000")
            {
                return jsonResult.GetData<CollectionResDownItem>().CourseId;
            }
            // On failure the result code itself is returned in place of a course id. The same
            // string return therefore carries either a course id or an error code, and callers
            // have to tell them apart.
            return res.result;
        }

        /// <summary>
        /// 收藏共享资源-经典资源的收藏
        /// </summary>
        /// <param name="chapterId">章Id</param>
        /// <param name="chapterName">章名</param>
        /// <param name="shareId">分享Id</param>
        /// <param name="userName">资源创建者</param>
        /// <param name="cType">收藏类型</param>
        /// <returns></returns>
        public string CollectionResDown(string chapterId, string chapterName, string shareId, string userName, string cType)
        {
            // The collect type comes from cType rather than being fixed, and chapterName is sent
            // as well. isLocal "1" is added, as the existing comment notes.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("userName", userName), //收藏的资源创建者
                 new JProperty("chapterId", chapterId),
                 new JProperty("chapterName", chapterName),
                 new JProperty("id", shareId),
                 new JProperty("type", cType),
                 new JProperty("isLocal", "1"), //忽略已被收藏但仍需下载的
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode));

            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.CollectionResDownUrl, submitObject.ToString());
            // Uses the same "result" handling as CollectResource: a course id on success,
            // otherwise the result code.
            dynamic res = Newtonsoft.Json.Linq.JObject.Parse(jsonResult.JsonString);
            if (res.result == "000000")
            {
                return jsonResult.GetData<CollectionResDownItem>().CourseId;
            }
            return res.result;
        }

        /// <summary>
        /// 添加经典资源下载次数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool AddClassicResDownCount(string id)
        {
            // Sends only the download id with downType fixed to "1". No user or session fields are
            // sent.
            JObject submitObject = new JObject(
                 new JProperty("downId", id),
                 new JProperty("downType", "1"));
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.AddClassicResDownCountUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 收藏经典资源
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <param name="chapterId">章Id</param>
        /// <param name="chapterName">章名</param>
        /// <param name="collectionScore">收藏评分</param>
        /// <param name="createUserName">资源创建者</param>
        /// <param name="productCode">产品编号</param>
        /// <param name="type">收藏类型</param>
        /// <returns></returns>
        public string CollectClassicResource(string resId, string chapterId, string chapterName, string collectionScore, string createUserName, string productCode, string type)
        {
            // userName is the current user's real name, and createUserName is the resource's
            // creator. The resource id goes under "id", and productCode identifies the product.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("userId", AppState.User.UserId),
                 new JProperty("userName", AppState.User.RealName),
                 new JProperty("productCode", productCode),
                 new JProperty("createUserName", createUserName),
                 new JProperty("chapterId", chapterId),
                 new JProperty("chapterName", chapterName),
                 new JProperty("id", resId),
                 new JProperty("type", type),
                 new JProperty("isLocal", "1"), //忽略已被收藏但仍需下载的

                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode));

            // Posts to the same endpoint as CollectResource but with a different body, which adds
            // productCode, createUserName, chapterName and isLocal.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.CollectResourceUrl, submitObject.ToString());
            dynamic res = Newtonsoft.Json.Linq.JObject.Parse(jsonResult.JsonString);
            // Same return rule as the other collect methods: a course id on success, otherwise the
            // result code.
            if (res.result == "000000")
            {
                return jsonResult.GetData<CollectionResDownItem>().CourseId;
            }
            return res.result;
        }

        /// <summary>
        /// 通过资源ID获取fid
        /// </summary>
        /// <param name="resId">资源Id</param>
        /// <returns></returns>
        public string GetFidByResId(string resId)
        {
            // A GET with the id added as a path segment after a slash. For example, base
            // "…/detail" with resId "42" requests "…/detail/42". The id is not URL-encoded.
            JsonResultAgent jResultAgent = HttpHelperEx.HttpGet(string.Format("{0}/{1}", AppConfig.QuerySHResourceDetailUrl, resId));

            // Reads "fid" from the top level of the reply object rather than from a data wrapper.
            return jResultAgent.JObject.Value<string>("fid");
        }

        /// <summary>
        /// 添加S派远程资源浏览次数
        /// </summary>
        /// <param name="productCode"></param>
        /// <returns></returns>
        public bool AddClassicResourceViewCount(string productCode)
        {
            // A GET with the product code added as the last path segment. Success is judged by
            // IsSucceed.
            JsonResultAgent jResultAgent = HttpHelperEx.HttpGet(string.Format("{0}/{1}", AppConfig.AddClassicResourceViewCountUrl, productCode));

            return jResultAgent.IsSucceed;
        }

        /// <summary>
        /// 编辑点击率
        /// </summary>
        /// <param name="productCode"></param>
        /// <param name="addViewCountUrl"></param>
        /// <returns></returns>
        public bool AddEduCloudResourceViewCount(string productCode, string addViewCountUrl)
        {
            // Same as AddClassicResourceViewCount except that the caller supplies the base URL.
            JsonResultAgent jResultAgent = HttpHelperEx.HttpGet(string.Format("{0}/{1}", addViewCountUrl, productCode));

            return jResultAgent.IsSucceed;
        }


        /// <summary>
        /// 添加资源点击次数
        /// </summary>
        /// <param name="resId">资源Id</param>
        /// <returns></returns>
        public bool AddResourceViewCount(string resId)
        {

            // Counts a view of a local-platform resource by resId. Reports CheckIsSucceed, unlike
            // the GET-based view counters, which report IsSucceed.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                 new JProperty("resId", resId)
              );
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.AddResourceViewCountUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        public bool AddResourceReferenceCount(string fId)
        {

            // Identifies the file by its file id under the key "fid", while the upload and edit
            // bodies send it as "fId".
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                 new JProperty("fid", fId)
              );
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.AddResourceReferenceCountUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 更改资源的标题
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="newTitle"></param>
        /// <returns></returns>
        public bool UpdateResourceTitle(string resId, string newTitle)
        {
            // The new title goes under the key "name", not "title".
            JObject submitObject = new JObject(
                 new JProperty("resId", resId),
                 new JProperty("name", newTitle),
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("platformCode", AppState.User.PlatformCode)
              );
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.UpdateResourceTitleUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 获取资源类型
        /// </summary>
        /// <param name="uSessionId"></param>
        /// <param name="platformCode"></param>
        /// <param name="LoginPlatformCode"></param>
        /// <returns></returns>
        private List<ResType> QueryResourceType(string uSessionId, string platformCode, string LoginPlatformCode)
        {
            // The session and platform codes come from the arguments, not AppState.User.
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", uSessionId),
                 new JProperty("loginPlatformCode", LoginPlatformCode),
                 new JProperty("platformCode", platformCode)
              );

            // Posts to the resource-type endpoint. InitResourceDictionary is the only caller
            // shown.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.QueryResourceTypeUrl, submitObject.ToString());

            // The data field is bound straight to a list of ResType. InitResourceDictionary then
            // keys it by ResTypeId.
            return jsonResult.GetData<List<ResType>>();
        }

        public bool UpdateResourceType(string uSessionId, string resId, string classfiitonId, string LoginPlatformCode, string platformCode)
        {
            // Every value is passed in explicitly instead of read from AppState.User. The type is sent
            // as "classfiitonId", while upload and edit send it as "classfiitonTypeId".
            JObject submitObject = new JObject(
                 new JProperty("userSessionId", uSessionId),
                 new JProperty("resId", resId),
                 new JProperty("classfiitonId", classfiitonId),
                 new JProperty("loginPlatformCode", LoginPlatformCode),
                 new JProperty("platformCode", platformCode)
              );

            // Returns the reply's CheckIsSucceed. Nothing in ResTypeDict or any cached list is
            // updated here.
            JsonResultAgent jsonResult = HttpHelperEx.HttpPost(AppConfig.UpdateResourceTypeUrl, submitObject.ToString());
            return jsonResult.CheckIsSucceed;
        }

        /// <summary>
        /// 获取备课上传资源用资源文件及目录
        /// </summary>
        /// <param name="resType">资源种类（视频、音频等）</param>
        /// <returns></returns>
        public List<LocalRes> GetLocalResList(string userId, string textbookId, string chapterId,
                                                   string isUploading, string resType, string resFormat, string loginPlantFormCode, string isJiBeiRes)
        {
            // Placeholders are matched by position to the arguments at the Query call: @0 userId,
            // @1 textbookId, @2 chapterId, @4 resType, @5 resFormat, @6 loginPlantFormCode and @7
            // isJiBeiRes. Reordering either the SQL or the argument list breaks the match.
            string sql = "select * from LocalRes where UserId = @0 and TextbookId =@1 and ChapterId =@2 and LoginPlantFormCode =@6 and IsJiBeiRes =@7";
            // The type filter is added only when resType is non-empty, so an empty or null value
            // returns every type.
            if (!String.IsNullOrEmpty(resType))
            {
                sql += " and resType =@4";
            }
            // A resFormat of "0" means all formats and adds no clause, the same as null or empty.
            // For example, resType "" with resFormat "2" adds only the format clause.
            if (resFormat != "0" && !string.IsNullOrEmpty(resFormat))
            {
                sql += " and resFormat =@5";
            }
            using (TDbContext context = new TDbContext())
            {
                // ToList loads every row before the pool is cleared and the context is disposed,
                // so the returned list does not depend on the open connection.
                var list = context.Database.Query<LocalRes>(sql, userId, textbookId, chapterId, isUploading, resType, resFormat, loginPlantFormCode, isJiBeiRes).ToList();
                // Clears the SQLite connection pool for this connection before disposal, so no
                // pooled connection for the database stays open after the method returns. Every
                // local database method here does the same.
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
                return list;
            }
        }

        public bool ExistLocalRes(string userId, string id,string loginPlantFormCode)
        {
            // Matches on user, id and login platform together, so the same id under another user
            // or platform counts as absent.
            string sql = "select * from LocalRes where UserId = @0 and Id =@1 and LoginPlantFormCode =@2 ";
            using (TDbContext context = new TDbContext())
            {
              // Only checks whether a row exists. Any matching row gives true, and its contents
              // are not returned.
              bool returnBool = context.Database.FirstOrDefault<LocalRes>(sql, userId, id, loginPlantFormCode) != null;
              System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
              return returnBool;
            }
        }

        public void AddLocalRes(LocalRes res)
        {
            using (TDbContext context = new TDbContext())
            { 
                // Inserts the record as given. The caller may check ExistLocalRes first to avoid
                // adding a second copy.
                context.Database.Insert(res);
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
            }
        }

        public void UpdateLocalRes(LocalRes res)
        {
            using (TDbContext context = new TDbContext())
            {
                // Writes the record back through the context's Update. Which row is matched
                // depends on how LocalRes is mapped.
                context.Database.Update(res);
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
            }
        }

        public void DeleteLocalRes(LocalRes res)
        {
            using (TDbContext context = new TDbContext())
            {
                // Removes the row matching the given record through the context's Delete, then
                // clears the pool as the other local methods do.
                context.Database.Delete(res);
                System.Data.SQLite.SQLiteConnection.ClearPool(context.connection);
            }
        }



    }
}
