/*
 * Wraps the classroom web-service calls and a local SQLite table of classrooms behind one shared
 * instance. Each remote method builds a JSON body from its arguments plus the current user's
 * session and platform codes read from App.User, posts it through HttpHelperEx with the same 10 *
 * 1000 third argument, and reduces the reply to a success flag, the raw result string, a page of
 * entities or one field. Every local method opens a fresh TDbContext, runs one query or write, and
 * clears the SQLite connection pool before the context is disposed. App.User and its PlatformData
 * must be set before any remote call, since building the body reads them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Core;
using TeacherAssistant.Core.DbContext;
using TeacherAssistant.Models.Classroom;
using Quanevel.Common.Network;
using Quanevel.Common.Utility.Logger;

namespace TeacherAssistant.Services

{
    /// <summary>
    /// 课堂的管理器
    /// </summary>
    public sealed class ClassroomManager
    {
        //单例
        private static readonly ClassroomManager _Instance = new ClassroomManager();

        /// <summary>
        /// The instance is built once, during static initialization of the class, and every caller
        /// shares it.
        /// </summary>
        public static ClassroomManager Instance
        {
            get
            {
                return _Instance;
            }
        }

        private List<ClassRoomEntity> classRoomEntityList;
        /// <summary>
        /// Holds whatever list a caller assigns; no method in this class reads or fills it.
        /// </summary>
        public List<ClassRoomEntity> ClassRoomEntityList
        {
            set { this.classRoomEntityList = value; }
            get { return this.classRoomEntityList; }
        }

        /// <summary>
        /// 批量删除课堂
        /// </summary>
        public bool BatchDeleteClassroom(List<string> classroomIdList)
        {
            // The session fields identify the caller to the server; this body also carries userId,
            // which the single-item delete and move calls take from their argument instead.
            JObject paramer = new JObject(new JProperty("userId", App.User.UserId),
                                  new JProperty("userSessionId", App.User.USessionId),
                                  new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                  new JProperty("platformCode", App.User.PlatformCode));
            JArray jarray = new JArray();
            // Each id becomes its own object, so the ids "a" and "b" give "list":
            // [{"classRoomId":"a"},{"classRoomId":"b"}]; an empty list still posts with an empty
            // array.
            foreach (var item in classroomIdList)
            {
                JObject contentItem = new JObject(new JProperty("classRoomId", item));
                jarray.Add(contentItem);
            }
            paramer.Add("list", jarray);
            var entity = HttpHelperEx.HttpPost(AppConfig.BatchDeleteClassroomUrl,
                paramer.ToString(), 10 * 1000);
            // Only the success flag reaches the caller; any message from the server is dropped
            // here.
            return entity.CheckIsSucceed;
        }

        /// <summary>
        /// 批量移动课堂
        /// </summary>
        public bool BatchMoveClassroom(string chapterId, List<string> classroomIdList)
        {
            // Same body shape as the batch delete, with chapterId added as the target the listed
            // classrooms move to.
            JObject paramer = new JObject(new JProperty("chapterId", chapterId),
                                  new JProperty("userSessionId", App.User.USessionId),
                                  new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                  new JProperty("platformCode", App.User.PlatformCode),
                                  new JProperty("userId", App.User.UserId));
            JArray jarray = new JArray();
            foreach (var item in classroomIdList)
            {
                JObject contentItem = new JObject(new JProperty("classRoomId", item));
                jarray.Add(contentItem);
            }
            paramer.Add("list", jarray);
            var entity = HttpHelperEx.HttpPost(AppConfig.BatchMoveClassroomUrl,
                paramer.ToString(), 10 * 1000);
            return entity.CheckIsSucceed;
        }

        //修改课堂标题
        public bool UpdateClassroomTitle(string id, string newTitle)
        {
            // Unlike the batch calls, this body carries no userId, only the classroom id, the new
            // name and the session fields.
            JObject paramer = new JObject(new JProperty("id", id),
                        new JProperty("name", newTitle),
                        new JProperty("userSessionId", App.User.USessionId),
                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                        new JProperty("platformCode", App.User.PlatformCode));
            var entity = HttpHelperEx.HttpPost(AppConfig.UpdateClassroomTitleUrl,
                paramer.ToString(), 10 * 1000);
            return entity.CheckIsSucceed;
        }

        //推送课堂
        public string PushClassroom(string id, List<Models.Class> classList)
        {
            string pushChatUserId = App.User.UserId;
            string pushChatUserName = App.User.RealName;
            // The request nests classes inside the body and students inside each class, so every
            // selected student is sent under the class it was chosen from.
            JObject paramer = new JObject(new JProperty("id", id),
                                        new JProperty("platformCode", App.User.PlatformCode),
                                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                        new JProperty("userSessionId", App.User.USessionId)
                                        );
            JArray jarray = new JArray();
            foreach (var item in classList)
            {
                // One class with two students becomes {"classId":…, "className":…,
                // "studentList":[{"studentId":…,"studentName":…}, {…}]}; each class's StudentList
                // must be non-null, because a foreach over null throws.
                JObject contentItem = new JObject(new JProperty("classId", item.ClassId),
                                                    new JProperty("className", item.ClassName)
                                                    );
                JArray studentJArray = new JArray();
                foreach (var u in item.StudentList)
                {
                    JObject su = new JObject(new JProperty("studentId", u.UserId),
                                                new JProperty("studentName", u.RealName)
                                                );
                    studentJArray.Add(su);
                }
                contentItem.Add("studentList", studentJArray);


                jarray.Add(contentItem);
            }
            paramer.Add("classList", jarray);


            var entity = HttpHelperEx.HttpPost(AppConfig.PushClassroomUrl,
                paramer.ToString(), 10 * 1000);
            // The raw Result string is returned unparsed, leaving the caller to decide what counts
            // as success.
            return entity.Result;
        }

        //取消推送课堂
        public string CancelPushClassroom(string id)
        {
            // Needs only the classroom id and session fields; the server is left to know which
            // classes the push went to.
            JObject paramer = new JObject(new JProperty("id", id),
                                        new JProperty("userSessionId", App.User.USessionId),
                                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                        new JProperty("platformCode", App.User.PlatformCode)
                                        );

            var entity = HttpHelperEx.HttpPost(AppConfig.CancelPushClassroomUrl,
                paramer.ToString(), 10 * 1000);
            return entity.Result;
        }

        //获取我的课堂列表
        public PageListAgent<ClassRoomEntity> GetMyClassroomList(string chapterId, string userId, int currentPage, int pageSize)
        {
            // Paging values pass through unchecked, so currentPage 2 with pageSize 20 is sent as
            // "pageInfo":{"currPage":2,"pageSize":20}; whether pages count from 0 or 1 is up to
            // the server.
            JObject paramer = new JObject(new JProperty("chapterId", chapterId),
                                        new JProperty("userId", userId),
                                        new JProperty("userSessionId", App.User.USessionId),
                                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                        new JProperty("platformCode", App.User.PlatformCode),
                                        new JProperty("pageInfo", new JObject(
                                                          new JProperty("currPage", currentPage),
                                                          new JProperty("pageSize", pageSize)))
                                        );
            var entity = HttpHelperEx.HttpPost(AppConfig.QueryMyClassroomListUrl, paramer.ToString(), 10 * 1000);
            // The page wrapper is built from the reply by GetPageData, typed here as
            // ClassRoomEntity.
            return entity.GetPageData<ClassRoomEntity>();
        }


        //上传课堂
        public string UploadClassroom(UploadClassroomModel classroom)
        {
            // Key spellings such as "classname" and "createUserid" must match the server exactly;
            // the creator fields come from App.User rather than the model, and classTime is sent
            // on a 24-hour clock with seconds and no time-zone mark.
            JObject paramer = new JObject(new JProperty("classId", classroom.ClassId),
                                        new JProperty("classname", classroom.ClassName),
                                        new JProperty("textbookId", classroom.TextbookId),
                                        new JProperty("textbookName", classroom.TextbookName),
                                        new JProperty("subjectId", classroom.SubjectId),
                                        new JProperty("subjectName", classroom.SubjectName),
                                        new JProperty("chapterId", classroom.ChapterId),
                                        new JProperty("chapterName", classroom.ChapterName),
                                        new JProperty("title", classroom.Title),
                                        new JProperty("context", classroom.Context), new JProperty("createUserid", App.User.UserId),
                                        new JProperty("creator", App.User.RealName),
                                        new JProperty("resourceId", classroom.ResourceId),
                                        new JProperty("classTime", classroom.ClassTime.ToString("yyyy-MM-dd HH:mm:ss")),
                                        new JProperty("userSessionId", App.User.USessionId),
                                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                        new JProperty("platformCode", App.User.PlatformCode),
                                        new JProperty("push", classroom.IsAutoPush));
            var entity = HttpHelperEx.HttpPost(AppConfig.UploadClassroomUrl,
                paramer.ToString(), 10 * 1000);

            // The new classroom's id is read from data.cid; if data is absent the lookup throws,
            // and the handler logs the URL with the reply before throwing again to the caller.
            try
            {
                JToken jdata = entity.JObject.GetValue("data");
                return jdata.Value<string>("cid");
            }
            catch (Exception ex)
            {
                // The reply entity is written into the log so the malformed response can be
                // inspected afterwards.
                Logger.Log.Error(
                    string.Format("接口:{0}数据返回有误!\r\n{1}", AppConfig.UploadClassroomUrl, entity));
                throw ex;
            }
        }

        //获取课堂详情
        public ClassRoomEntity GetClassroomDetail(string classroomId)
        {
            JObject paramer = new JObject(new JProperty("id", classroomId),
                                        new JProperty("userSessionId", App.User.USessionId),
                                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                        new JProperty("platformCode", App.User.PlatformCode)
                                        );
            var entity = HttpHelperEx.HttpPost(AppConfig.QueryMyClassRoomDetailUrl, paramer.ToString(), 10 * 1000);

            // Unlike UploadClassroom, a reply without "data" is neither caught nor logged here;
            // the exception goes straight to the caller.
            JToken jdata = entity.JObject.GetValue("data");
            return jdata.ToObject<ClassRoomEntity>();
        }

        /// <summary>
        /// 移动课堂
        /// </summary>
        /// <param name="chapterId"></param>
        /// <param name="classroomId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool MoveClassroom(string chapterId, string classroomId, string userId)
        {
            // The userId argument is sent as given, not taken from App.User, so a caller can act
            // on another user's record.
            JObject paramer = new JObject(new JProperty("chapterId", chapterId),
                                        new JProperty("userSessionId", App.User.USessionId),
                                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                        new JProperty("platformCode", App.User.PlatformCode),
                                        new JProperty("id", classroomId),
                                        new JProperty("userId", userId)
                                        );
            var entity = HttpHelperEx.HttpPost(AppConfig.MoveClassroomUrl, paramer.ToString(), 10 * 1000);
            return entity.CheckIsSucceed;
        }

        /// <summary>
        /// 删除课堂
        /// </summary>
        /// <param name="chapterId"></param>
        /// <param name="classroomId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool DeleteClassroom(string chapterId, string classroomId, string userId)
        {
            // The body is built exactly like MoveClassroom's; only the target URL differs.
            JObject paramer = new JObject(new JProperty("chapterId", chapterId),
                                        new JProperty("userSessionId", App.User.USessionId),
                                        new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                                        new JProperty("platformCode", App.User.PlatformCode),
                                        new JProperty("id", classroomId),
                                        new JProperty("userId", userId)
                                        );
            var entity = HttpHelperEx.HttpPost(AppConfig.DeleteClassroomUrl, paramer.ToString(), 10 * 1000);
            return entity.CheckIsSucceed;
        }

        //获取所有虚拟班级
        public string GetAllVirtualClass()
        {
            // This body carries only the user id and login platform code, with no session id,
            // unlike the other remote calls.
            JObject paramer = new JObject();
            paramer.Add("userId", App.User.UserId);
            paramer.Add("userPlatformCode", App.User.PlatformData.LoginPlantFormCode);
            string code = string.Empty;
            string message = string.Empty;
            string content = string.Empty;
            // The anonymous object acts as a type template: the returned entity has the same three
            // string properties, and only content is handed back.
            var template = new { code, message, content };
            var entity = HttpHelperEx.HttpPostEx(AppConfig.StudentGetClassesUrl,
                paramer.ToString(), template, 10 * 1000);
            return entity.content;
        }

        //获取班级所有学生
        public string GetAllStudent(string classid, string classType)
        {
            // HttpPostNew returns the reply as a plain string, which is passed back to the caller
            // unparsed.
            JObject paramer = new JObject();
            paramer.Add("classId", classid);
            paramer.Add("platformCode", App.User.PlatformCode);
            paramer.Add("classType", classType);
            var entity = HttpHelperEx.HttpPostNew(AppConfig.StudentGetStudensUrl,
                paramer.ToString(), 10 * 1000);
            return entity;
        }


        //获取本地化课堂列表
        public List<LocalClassroom> GetLocalClassroomList(string userId, string textbookId, string chapterId, string isUploading, string loginPlantFormCode)
        {
            // Parameters @0 to @4 are bound by position, so the argument order in the Query call
            // must follow this order; all five columns must match for a row to be returned.
            string sql = "select * from LocalClassroom where UserId = @0 and TextbookId =@1 and ChapterId =@2 and isUploading =@3 and LoginPlantFormCode =@4";
            using (var context = new TDbContext())
            {
                List<LocalClassroom> localClassroomList = context.Database.Query<LocalClassroom>(sql, userId, textbookId, chapterId, isUploading, loginPlantFormCode).ToList();
                // Clearing the pool before the context is disposed keeps pooled connections to the
                // database file from being kept open for reuse; every local method here does the
                // same.
                SQLiteConnection.ClearPool(context.connection);
                return localClassroomList;
            }
        }

        //判断本地化课堂是否存在
        public bool ExistLocalClassroom(string userId, string id, string loginPlantFormCode)
        {
            string sql = "select * from LocalClassroom where UserId = @0 and Id =@1 and LoginPlantFormCode =@2 ";
            using (var context = new TDbContext())
            {
                // Only the presence of a first matching row matters; a null result gives false.
                bool localClassroom = context.Database.FirstOrDefault<LocalClassroom>(sql, userId, id, loginPlantFormCode) != null ? true : false;
                SQLiteConnection.ClearPool(context.connection);
                return localClassroom;
            }
        }

        //添加本地化课堂
        public void AddLocalClassroom(LocalClassroom res)
        {
            using (var context = new TDbContext())
            {
                // The row is written as given; any key handling is left to the data layer.
                context.Database.Insert(res);
                SQLiteConnection.ClearPool(context.connection);
            }
        }

        //修改本地化课堂
        public void UpdateLocalClassroom(LocalClassroom res)
        {
            using (var context = new TDbContext())
            {
                context.Database.Update(res);
                SQLiteConnection.ClearPool(context.connection);
            }
        }

        //删除本地化课堂
        public void DeleteLocalClassroom(LocalClassroom res)
        {
            using (var context = new TDbContext())
            {
                context.Database.Delete(res);
                SQLiteConnection.ClearPool(context.connection);
            }
        }

        //批量修改目录ID
        public bool UpdateChapterId(List<string> id, string chapterId)
        {
            string sql = "update LocalClassroom set ChapterId =@0 where Id in(@1) ";
            using (var context = new TDbContext())
            {

                // The whole id list is bound to @1 as a single argument; the result is true only
                // when at least one row changed, so unknown ids give false.
                bool result = context.Database.Execute(sql, chapterId, id) > 0;
                SQLiteConnection.ClearPool(context.connection);
                return result;
            }
        }
        //批量删除目录ID
        public bool DeleteLocalClassroom(List<string> id)
        {
            string sql = "delete from LocalClassroom where Id in(@0) ";
            using (var context = new TDbContext())
            {
                // Same binding as UpdateChapterId, with the list as @0; false means no row was
                // deleted.
                bool result = context.Database.Execute(sql, id) > 0;
                SQLiteConnection.ClearPool(context.connection);
                return result;
            }
        }
    }
}
