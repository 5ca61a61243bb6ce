/*
 * Wraps the courseware web API and a local SQLite table of courseware behind one shared instance.
 * Each remote method builds a JObject from its arguments plus the current user's fields on
 * App.User (session id, platform code, login platform code and, where needed, user, org or area
 * ids). It posts that object with HttpHelperEx.HttpPost and turns the JsonResultAgent into a page
 * of results, a success flag, a string, a date or an updated model. Each local method opens a
 * fresh TDbContext, runs one insert, update, delete or query against the LocalCourseware table,
 * and most then clear the SQLite connection pool. Only GetTeacherByCourse and
 * CancelMyShareCourseware catch exceptions, so App.User and its PlatformData must be populated
 * before any remote call.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using TeacherAssistant.Core;
using TeacherAssistant.Core.DbContext;
using Quanevel.Common.Network;
using Quanevel.Common.Utility;
using TeacherAssistant.Modules.Beike;
using TeacherAssistant.Models.Beike;

namespace TeacherAssistant.Services
{
    public sealed class CoursewareManager
    {
        /// <summary>
        /// Created once during type initialization, so every caller of Instance gets this same
        /// object and shares its CoursewareModelsCache list.
        /// </summary>
        private static readonly CoursewareManager _Instance = new CoursewareManager();
        public static CoursewareManager Instance
        {
            get { return _Instance; }
        }
        

        /// <summary>
        /// Builds the paged query for courseware under one chapter. creatorId, chapterId, type and
        /// the session fields always go in, while shareType and order are added only when they are
        /// non-empty. currentPage and pageSize pass through unchanged as pageInfo.currPage and
        /// pageInfo.pageSize.
        /// </summary>
        public PageListAgent<Courseware> GetCoursewareList(string chapterId, string shareType, string order,string type, int currentPage, int pageSize)
        {
            JObject requestJson = new JObject(
                new JProperty("creatorId", App.User.UserId),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("chapterId", chapterId),
                new JProperty("type", type)
            );
            if (!string.IsNullOrEmpty(shareType))
            {
                requestJson.Add(new JProperty("shareType", shareType));
            }
            if (!string.IsNullOrEmpty(order))
            {
                requestJson.Add(new JProperty("order", order));
            }
            // shareType "1" adds the user's OrgId and "2" adds AreaId; any other value, including
            // "3" or null, adds neither. For example, shareType "2" with order "" sends shareType
            // "2" and areaId but no order key, while a null shareType sends none of the three.
            if (shareType == "1")
            {
                requestJson.Add(new JProperty("orgId", App.User.OrgId));
            }
            else if (shareType == "2")
            {
                requestJson.Add(new JProperty("areaId", App.User.AreaId));
            }

            JObject pageInfo = new JObject(
                new JProperty("currPage", currentPage),
                new JProperty("pageSize", pageSize)
            );

            // pageInfo is nested under its own key rather than merged into the top level, the same
            // shape every paged request in this class uses.
            requestJson.Add("pageInfo", pageInfo);
            // Nothing here catches exceptions, so a failed post reaches the caller instead of
            // giving an empty page.
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.QueryMyCoursewareListUrl, requestJson.ToString(), 10000);
            // GetPageData maps the response into a page of Courseware items; the other list
            // methods end the same way with their own item type.
            return json.GetPageData<Courseware>();
        }

		//得到课件对应的教案文件对象
		public TeacherAssistant.Models.Beike.ResourceFileMode GetTeacherByCourse(string fileid)
        {
            // Asks for the lesson-plan file tied to a courseware file id. It returns the first
            // element of the data array when the call succeeds and data is not an empty array. A
            // failed call, an empty list or any exception gives null, and only the exception case
            // is logged.
            JObject requestJson = new JObject(
                new JProperty("fileId", fileid),
                 new JProperty("userSessionId", App.User.USessionId),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", App.User.PlatformCode)
              
            );
			JsonResultAgent json = null;
			try
			{
				json = HttpHelperEx.HttpPost(AppConfig.TeacherByCourseUrl, requestJson.ToString(), 10000);
				if (json.IsSucceed)
				{
					string temp = json.JObject.GetValue("data").ToString();
					// The check compares serialized text, so only a data value that prints exactly
					// as "[]" counts as empty; anything else is deserialized as an array and its
					// first element is returned.
					if (temp!= "[]")
					{
						ResourceFileMode[] modes = JsonHelper.DeSerialize<ResourceFileMode[]>(temp);
						return modes[0];
					}
				}
			}
			catch (Exception error)
			{
				// Exceptions from the post, from a response with no data key (GetValue gives null,
				// then ToString throws) or from deserialization all land here. They are logged
				// with their message and give null, like the other failure paths.
				Logger.Log.Error("获取课件教案失败："+error.Message);
				return null;
			}
			return null;
        }

		//根据模块Id获取
		public PageListAgent<Courseware> GetDemoCoursewareList(string subjectid,string periodID, int currentPage, int pageSize)
        {
            // Lists demo courseware for a subject and period. It is paged like GetCoursewareList
            // but sends no creator, chapter or share filters, and it posts to its own URL.
            JObject requestJson = new JObject(
                new JProperty("subjectId", subjectid),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
				 new JProperty("periodId", periodID)
            );

            JObject pageInfo = new JObject(
                new JProperty("currPage", currentPage),
                new JProperty("pageSize", pageSize)
            );

            requestJson.Add("pageInfo", pageInfo);
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.QueryDemoCoursewareListUrl, requestJson.ToString(), 10000);
            return json.GetPageData<Courseware>();
        }

		/// <summary>
		/// Pages the courseware the current user pushed, filtered by type, chapterId and id.
		/// creatorId always comes from App.User, not from a parameter.
		/// </summary>
		public PageListAgent<Courseware> QueryMyPushCoursewareList(string type,string chapterId, string id,int currentPage, int pageSize)
		{
			JObject requestJson = new JObject(
				 new JProperty("userSessionId", App.User.USessionId),
				 new JProperty("chapterId", chapterId),
				  new JProperty("id", id),
				new JProperty("creatorId", App.User.UserId),
				new JProperty("platformCode", App.User.PlatformCode),
				new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
				new JProperty("type",type)
			);
			
			JObject pageInfo = new JObject(
				new JProperty("currPage", currentPage),
				new JProperty("pageSize", pageSize)
			);

			requestJson.Add("pageInfo", pageInfo);
			JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.QueryMyPushCoursewareListUrl, requestJson.ToString(), 10000);
			return json.GetPageData<Courseware>();
		}

		/// <summary>
		/// Pages preview entries for one file id. fileType is always sent as "2", and the items are
		/// read as PreviewModel rather than Courseware.
		/// </summary>
		public PageListAgent<TeacherAssistant.Models.Beike.PreviewModel> GetPreparationFile(string fId, int currentPage, int pageSize)
		{
			JObject requestJson = new JObject(
				new JProperty("creatorId", App.User.UserId),
				new JProperty("userSessionId", App.User.USessionId),
				new JProperty("platformCode", App.User.PlatformCode),
				new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
				new JProperty("fId", fId),
				new JProperty("fileType","2")
			);

			JObject pageInfo = new JObject(
				new JProperty("currPage", currentPage),
				new JProperty("pageSize", pageSize)
			);

			requestJson.Add("pageInfo", pageInfo);
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.CoursePreviewUrl, requestJson.ToString(), 10000);
            return json.GetPageData<PreviewModel>();
		}


        /// <summary>
        /// 获取我的备课列表
        /// </summary>
        /// <returns></returns>
        public PageListAgent<Courseware> GetMyCourseware(string userId,string url, int currPage, int pageSize)
        {
            //我的备课显示条件：自己创建的，精品资源管理员系统初始化的

            JObject requestJson = new JObject(
                new JProperty("creatorId", userId),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("platformCode", App.User.PlatformCode)
                );

            // Unlike the other list methods, both the creator and the endpoint come from the
            // caller, so this same paged body can be posted to any list URL that accepts it.
            JObject pageInfo = new JObject(
                new JProperty("currPage", currPage),
                new JProperty("pageSize", pageSize)
            );

            requestJson.Add("pageInfo", pageInfo);
            JsonResultAgent json = HttpHelperEx.HttpPost(url, requestJson.ToString(), 10000);
            return json.GetPageData<Courseware>();
        }

        /// <summary>
        /// 取消分享云课件
        /// </summary>
        /// <param name="courseId"></param>
        /// <returns></returns>
        public bool CancelMyShareCourseware(string courseId)
        {
            // The argument is sent under the key shareId, not id.
            JObject requestJson = new JObject(
                new JProperty("shareId", courseId),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode)
            );

            // Any exception from the post is turned into false, so callers get the same result for
            // a network failure as for a refused cancel.
            try
            {
                JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.CancelSharePreparationUrl, requestJson.ToString(), 10000);
                return json.IsSucceed;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 取消引用云课件
        /// </summary>
        /// <param name="coursewareId"></param>
        /// <returns></returns>
        public bool CancelCollectCourseware(string coursewareId)
        {
            // Sends the id with the current user as creator. Unlike CancelMyShareCourseware there
            // is no try/catch, so errors propagate instead of returning false.
            JObject requestJson = new JObject(
                new JProperty("id", coursewareId),
                new JProperty("creatorId", App.User.UserId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.CancelCollectPreparationUrl, requestJson.ToString(), 10000);
            return json.IsSucceed;
        }




        /// <summary>
        /// 获取我的备课列表
        /// </summary>
        /// <returns></returns>
        public PageListAgent<Courseware> GetMyCoursewareList(string userId)
        {
            // Unpaged variant that sends no pageInfo and no userSessionId, only the creator and
            // the two platform codes. It posts to the same URL GetCoursewareList uses.
            JObject requestJson = new JObject(
                new JProperty("creatorId", userId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.QueryMyCoursewareListUrl, requestJson.ToString(), 10000);
            return json.GetPageData<Courseware>();
        }

        /// <summary>
        /// 分享云课件
        /// </summary>
        /// <param name="coursewareId"></param>
        /// <param name="shareType">分享类型 1学校 2区域 3云课堂</param>
        /// <returns></returns>
        public bool ShareCourseware(string coursewareId, string shareType)
        {
            // Sends all three scope fields (areaId, orgName and orgId from App.User) whichever
            // shareType is chosen, and returns only the response's IsSucceed flag.
            JObject requestJson = new JObject(
                new JProperty("creatorId",App.User.UserId),
                new JProperty("id", coursewareId),
                new JProperty("shareType", shareType),
                new JProperty("platformCode",App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("areaId", App.User.AreaId),
                new JProperty("orgName",App.User.OrgName),
                new JProperty("orgId",App.User.OrgId)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.ShareCoursewareUrl, requestJson.ToString(), 10000);
            return json.IsSucceed;
        }

        /// <summary>
        /// 更改分享课件类型：1 学校 2 区域 3 云课堂
        /// </summary>
        /// <param name="shareCoursewareId"></param>
        /// <returns></returns>
        public bool UpdateCoursewareShareType(string shareCoursewareId, string myCoursewareId, string shareType)
        {
            // Needs both ids: the shared record goes out as id and the user's own courseware as
            // sourceId, with the new scope in shareType.
            JObject requestJson = new JObject(
                new JProperty("id", shareCoursewareId),
                new JProperty("sourceId", myCoursewareId),
                new JProperty("shareType", shareType),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.UpdateCoursewareShareTypeUrl, requestJson.ToString(), 10000);
            return json.IsSucceed;
        }

        /// <summary>
        /// 引用分享的课件
        /// </summary>
        /// <param name="coursewareId">共享资源主键ID</param>
        /// <param name="score">积分</param>
        /// <returns></returns>
        public string CollectCourseware(string coursewareId, int score,string source,string userName)
        {
            // Collects a shared courseware for the current user. creatorId and userId are both
            // App.User.UserId, while source and userName come from the caller.
            JObject requestJson = new JObject(
                new JProperty("creatorId", App.User.UserId ),
                new JProperty("id", coursewareId),
                new JProperty("source", source),
                new JProperty("userId", App.User.UserId),
                new JProperty("userName", userName),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.CollectionCoursewareUrl, requestJson.ToString(), 10000);
            // The raw JsonString is parsed again as a dynamic JObject so that result and data can
            // be read by name.
            dynamic resulJObj =JObject.Parse(json.JsonString);

			// A result of "000000" returns the data field as a string, and any other code is
			// returned as is. The caller therefore gets either the data value or the result code
			// in the same string and must tell them apart. For example, result "000000" with data
			// "abc" yields "abc".
			if (resulJObj.result == "000000")
			{
				return (string)resulJObj.data;
			}
			else
			{
				return (string)resulJObj.result;
			}

        }

        /// <summary>
        /// 引用课堂实录
        /// </summary>
        /// <param name="coursewareId">共享资源主键ID</param>
        /// <param name="score">积分</param>
        /// <returns></returns>
        public string CollectClassicalCourseware(string coursewareId, int score)
        {
            // Same flow as CollectCourseware, except that score is sent and userName is always
            // App.User.RealName rather than a parameter.
            JObject requestJson = new JObject(
                new JProperty("creatorId", App.User.UserId),
                new JProperty("id", coursewareId),
                new JProperty("score", score),
                new JProperty("userId", App.User.UserId),
                new JProperty("userName", App.User.RealName),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.CollectionClassicalCoursewareUrl, requestJson.ToString(), 10000);
            dynamic resulJObj = JObject.Parse(json.JsonString);

            if (resulJObj.result == "000000")
            {
                return (string)resulJObj.data;
            }
            else
            {
                return (string)resulJObj.result;
            }
        }

        /// <summary>
        /// 删除备课
        /// </summary>
        /// <param name="coursewareId">备课Id</param>
        /// <returns></returns>
        public bool DeleteCourseware(string coursewareId)
        {
            // Deletes a remote courseware by id with the current user as creator. Success is just
            // the IsSucceed flag, and no local LocalCourseware row is touched.
            JObject requestJson = new JObject(
                new JProperty("id", coursewareId),
                new JProperty("creatorId", App.User.UserId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId)
                );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.DeleteCoursewareUrl, requestJson.ToString(), 10000);
            return json.IsSucceed;
        }

        /// <summary>
        /// 移动资源位置
        /// </summary>
        /// <param name="coursewareId"></param>
        /// <param name="chapterId"></param>
        /// <returns></returns>
        public bool MoveCourseware(string coursewareId, string chapterId)
        {
            // Moves the courseware to chapterId under the current user. Like DeleteCourseware, it
            // does not catch failures in the post.
            JObject requestJson = new JObject(
                new JProperty("id", coursewareId),
                new JProperty("creatorId", App.User.UserId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("chapterId",chapterId)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.MoveCoursewareUrl, requestJson.ToString(), 10000);
            return json.IsSucceed;
        }

        /// <summary>
        /// 添加课件浏览量
        /// </summary>
        /// <param name="coursewareId"></param>
        /// <returns></returns>
        public bool AddViewCount(string coursewareId)
        {
            // The id goes out under the key perresId rather than id, the same key
            // UpdateCoursewareTitle uses.
            JObject requestJson = new JObject(
                new JProperty("perresId", coursewareId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId)
            );
            JsonResultAgent json = HttpHelperEx.HttpPost(AppConfig.AddViewCountUrl, requestJson.ToString(), 10000);
            return json.IsSucceed;
        }

        /// <summary>
        /// 修改课件名称
        /// </summary>
        /// <param name="id"></param>
        /// <param name="newTitle"></param>
        /// <returns></returns>
        public bool UpdateCoursewareTitle(string id,string newTitle)
        {
            // intro is also set to newTitle, so each rename replaces the description with the
            // title. Success is read from CheckIsSucceed rather than IsSucceed.
            JObject json = new JObject(new JProperty("perresId", id), new JProperty("title", newTitle), new JProperty("intro", newTitle),
                                       new JProperty("userSessionId",App.User.USessionId),new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                                       new JProperty("platformCode",App.User.PlatformCode));
            JsonResultAgent result = HttpHelperEx.HttpPost(AppConfig.UpdateCoursewareTitleUrl, json.ToString(), 10000);
            return result.CheckIsSucceed;
        }

        /// <summary>
        /// 查询备课的创建时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetCoursewareCreateTime(string id)
        {
            JObject json = new JObject(new JProperty("id", id), new JProperty("userSessionId", App.User.USessionId), new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                       new JProperty("platformCode", App.User.PlatformCode));
            JsonResultAgent result = HttpHelperEx.HttpPost(AppConfig.GetFileResourceTime, json.ToString(), 10000);
            // The dynamic result lets data.createTime be read by name and converted to DateTime on
            // return. Nothing catches a response without a data object or a value that can't be
            // converted, so those throw to the caller.
            dynamic resultJson = result.JObject;
            return resultJson.data.createTime;
        }


        /// <summary>
        /// Attaches a file, described by its file id, CMS id, md5, size, type and extension, to the
        /// courseware sent as id. userName is always App.User.RealName.
        /// </summary>
        public bool AddCMSFileToCourse(string filename,string fileid,string filetype,string cmsfid,string md5,long filesize,string fileExt,string courseid)
        {
            JObject json = new JObject(new JProperty("fileId", fileid),
                                       new JProperty("fileName", filename),
                                       new JProperty("fileType", filetype),
                                       new JProperty("cmsFid", cmsfid), 
                                       new JProperty("md5",md5),
                                       new JProperty("fileSize",filesize),
                                       new JProperty("userName",App.User.RealName),
                                       new JProperty("fileExt",fileExt),
                                       new JProperty("platformCode",App.User.PlatformCode),
                                       new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                                       new JProperty("userSessionId",App.User.USessionId),
                                       new JProperty("id",courseid));
            JsonResultAgent result = HttpHelperEx.HttpPost(AppConfig.addCmsFileToCourse, json.ToString(), 10000);
            // Returns exactly result.IsSucceed.
            if (result.IsSucceed)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 删除教案
        /// </summary>
        /// <param name="courseid"></param>
        /// <returns></returns>
        public bool DeleteResTeacher(string courseid)
        {
            // Sends the courseware id with status "1" plus the session fields, and returns
            // IsSucceed.
            JObject json = new JObject(
                                       new JProperty("id", courseid),
                                        new JProperty("status", "1"),
                                       new JProperty("platformCode", App.User.PlatformCode),
                                       new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                       new JProperty("userSessionId", App.User.USessionId)
										);
            JsonResultAgent result = HttpHelperEx.HttpPost(AppConfig.addCmsFileToCourse, json.ToString(), 10000);
            if (result.IsSucceed)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 添加或修改课件
        /// </summary>
        /// <param name="courseware"></param>
        /// <returns></returns>
        public Courseware AddOrModifyCourseware(Courseware courseware)
        {
            // Sends the model's descriptive fields, but creator, org and area come from App.User
            // rather than from the model. ResId goes out under the key fId.
            JObject json = new JObject(
                                       new JProperty("title", courseware.Title), 
                                       new JProperty("intro", courseware.Intro),
                                       new JProperty("fileSize", courseware.FileSize),
                                       new JProperty("creatorName", courseware.CreatorName),
                                       new JProperty("creatorId", App.User.UserId),
                                       new JProperty("sectionId", courseware.SectionId),
                                       new JProperty("sectionName", courseware.SectionName),
                                       new JProperty("chapterId", courseware.ChapterId),
                                       new JProperty("chapterName", courseware.ChapterName),
                                       new JProperty("subjectId", courseware.SubjectId),
                                       new JProperty("subjectName", courseware.SubjectName), 
                                       new JProperty("textbookId", courseware.TextbookId),
                                       new JProperty("textbookName", courseware.TextbookName),
                                       new JProperty("orgId", App.User.OrgId),
                                       new JProperty("orgName",App.User.OrgName),
                                       new JProperty("areaId",App.User.AreaId),
                                       new JProperty("fileExt",courseware.FileExt),
                                       new JProperty("fId",courseware.ResId),
                                       new JProperty("platformCode",App.User.PlatformCode),
                                       new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                                       new JProperty("userSessionId",App.User.USessionId));
            // id is added only when the model already has one, so a model with a null or empty Id
            // is sent without any id key.
            if (!string.IsNullOrEmpty(courseware.Id))
            {
                json.Add(new JProperty("id", courseware.Id));
            }
            JsonResultAgent result = HttpHelperEx.HttpPost(AppConfig.addOrModifyPreparation, json.ToString(), 10000);
            // On success, the returned id, perresId and createTime overwrite fields on the same
            // object that was passed in, and that object is returned. On failure the result is
            // null and the object keeps its old values.
            if (result.CheckIsSucceed)
            {
                dynamic resultJson = result.JObject;
                courseware.Id = resultJson.data.id;
                courseware.PerresId = resultJson.data.perresId;
                courseware.UploadTime = resultJson.data.createTime;
                // A Year of 1 means UpdateDate still holds default(DateTime), so it takes the
                // upload time just assigned above; an already set date is left alone. This only
                // works because UploadTime is filled in first.
                if (courseware.UpdateDate.Year == 1)
                {
                    courseware.UpdateDate = courseware.UploadTime;
                }
                return courseware;
            }
            return null;
        }

        /// <summary>
        /// 插入本地课件数据
        /// </summary>
        /// <param name="courseware"></param>
        public void InsertLocalCourseware(LocalCourseware courseware)
        {
            // Each local method opens its own TDbContext and disposes it at the end of its using
            // block, so no context is shared between calls.
            using (TDbContext dbContext = new TDbContext())
            {
                dbContext.Database.Insert(courseware);
                // ClearPool empties the SQLite connection pool for this connection, so pooled
                // connections to the database are closed rather than kept open after the call.
                System.Data.SQLite.SQLiteConnection.ClearPool(dbContext.connection);
            }
        }
        /// <summary>
        /// 删除本地课件数据
        /// </summary>
        /// <param name="courseware"></param>
        public void DeleteLocalCourseware(LocalCourseware courseware)
        {
            using (TDbContext dbContext = new TDbContext())
            {
                dbContext.Database.Delete(courseware);
                System.Data.SQLite.SQLiteConnection.ClearPool(dbContext.connection);
            }
        }

        /// <summary>
        /// 更新本地课件数据
        /// </summary>
        /// <param name="courseware"></param>
        public void UpdateLocalCourseware(LocalCourseware courseware)
        {
            using (TDbContext dbContext = new TDbContext())
            {
                dbContext.Database.Update(courseware);
                System.Data.SQLite.SQLiteConnection.ClearPool(dbContext.connection);
            }
        }

        /// <summary>
        /// 判断本地课件是否已下载
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ExistLocalRes(string userId,string id,string loginPlantFormCode)
        {
            // Matches on user, id and login platform together, so the same courseware id stored
            // under another user or platform doesn't count. The @0, @1 and @2 placeholders bind
            // the arguments in the order they are passed.
            string sql = "select * from LocalCourseware where UserId = @0 and Id =@1 and LoginPlantFormCode =@2";
            using (TDbContext dbContext = new TDbContext())
            {
              // The result is stored first so that the pool can be cleared before returning from
              // inside the using block.
              bool result= dbContext.Database.FirstOrDefault<LocalCourseware>(sql, userId,id,loginPlantFormCode) == null ? false : true;
              System.Data.SQLite.SQLiteConnection.ClearPool(dbContext.connection);
              return result;
            }
        }

        public void DeleteAllRublishCourse()
        {
            using (TDbContext dbContext = new TDbContext())
            {
                // Passes the table name, the IsUploading column and the value 3 to Delete with no
                // object, so rows are matched on that column's value.
                int result = dbContext.Database.Delete("LocalCourseware", "IsUploading",null,3);
            }
        }

        /// <summary>
        /// 删除本地课件管理
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteLocalRes(string id)
        {
            using (TDbContext dbContext = new TDbContext())
            {
                // Deletes by Id alone, without the user or platform scoping ExistLocalRes uses,
                // and returns the int from Delete unchanged.
                return dbContext.Database.Delete("LocalCourseware", "Id",null, id);
            }
        }
        /// <summary>
        /// 获取本地课件列表
        /// </summary>
        /// <returns></returns>
        public List<LocalCourseware> QueryLocalCourseware(string userId, string textbookId, string chapterId,string loginPlantFormCode)
        {
            // A row must match user, textbook, chapter and login platform exactly. ToList runs the
            // query before the pool is cleared and the context is disposed.
            string sql = "select * from LocalCourseware where UserId = @0 and TextbookId =@1 and ChapterId =@2 and LoginPlantFormCode =@3";
            using (TDbContext dbContext = new TDbContext())
            {
                var result = dbContext.Database.Query<LocalCourseware>(sql, userId, textbookId, chapterId, loginPlantFormCode).ToList();
                System.Data.SQLite.SQLiteConnection.ClearPool(dbContext.connection);
                return result;
            }
        }

        /// <summary>
        /// 查询本地资源
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<LocalCourseware> QueryAllLocalCourseware(string userId)
        {
            // Returns the user's rows across every textbook, chapter and login platform.
            string sql = "select * from LocalCourseware where UserId = @0";
            using (TDbContext dbContext = new TDbContext())
            {
                var result=dbContext.Database.Query<LocalCourseware>(sql, userId).ToList();
                System.Data.SQLite.SQLiteConnection.ClearPool(dbContext.connection);
                return result;
            }
        }


        /// <summary>
        /// 获取本地课例数据
        /// </summary>
        /// <param name="CourseWareId"></param>
        /// <returns></returns>
        public LocalCourseware QueryLocalDemoCourseware(string CourseWareId)
        {
             // Looks the id up only among rows with IsUploading = 2, whatever their user or
             // platform.
             string sql = "select * from LocalCourseware where Id = @0 and IsUploading=2";
            using (TDbContext dbContext = new TDbContext())
            {
                var localCourseWares = dbContext.Database.Query<LocalCourseware>(sql, CourseWareId).ToList();
                System.Data.SQLite.SQLiteConnection.ClearPool(dbContext.connection);
                // If nothing matches the result is null; if several rows match, the first in query
                // order is returned.
                if (localCourseWares.Count == 0)
                {
                    return null;
                }
                else
                {
                    return localCourseWares[0];
                }
            }
       }

       /// <summary>
       /// Public list on the shared instance that nothing in this class reads or writes, so its
       /// contents are managed entirely by callers.
       /// </summary>
       public List<CoursewareModel> CoursewareModelsCache = new List<Modules.Beike.CoursewareModel>();  

    }
}
