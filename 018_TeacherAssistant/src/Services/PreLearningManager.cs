/*
 * Builds JSON request bodies for a set of study-plan record operations and posts them with
 * HttpHelperEx.HttpPost, using a JSON UTF-8 content type. The operations are paged queries,
 * creating, editing, pushing, deleting, moving, sharing, collecting, comments and praise. Each
 * method copies the current user's id, session id and platform codes from App.User into a fresh
 * JObject. It then adds its own arguments, with nested arrays for resources, questions, classes
 * and students, serializes the body and posts it. The response is turned into a page of PLearning
 * items, a single object, a list, a raw string or a success flag. No state is kept between calls,
 * so the methods can be called in any order as long as App.User and App.User.PlatformData are set.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quanevel.Common.Network;
using TeacherAssistant.Core;
using TeacherAssistant.Models.PreLearning;
using TeacherAssistant.Models;
using TeacherAssistant.Models.OnlineTest;
using TeacherAssistant.Controls.ResourceControl;

namespace TeacherAssistant.Services
{
    /// <summary>
    /// The class keeps no per-instance data; its only field is the static Instance. Each call
    /// depends only on its arguments and on whatever App.User holds at that moment, so a change of
    /// user or session is picked up by the next request without any reset.
    /// </summary>
    public class PreLearningManager
    {
        /// <summary>
        /// 我下载的预学案
        /// </summary>
        /// <param name="chapterId"></param>
        /// <param name="shareType"></param>
        /// <param name="type"></param>
        /// <param name="order"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PageListAgent<PLearning> GetMyGuidance(string chapterId, string shareType, string type, string order, int currentPage, int pageSize)
        {
            // The user id is read once into uid, while the session id and platform codes are read
            // straight from App.User. Because members are read directly, a null App.User or
            // PlatformData throws NullReferenceException while the body is still being built,
            // before anything is posted.
            var uid = App.User.UserId;
            // These six keys are always present. chapterId and type are passed through unchecked,
            // and a null argument becomes a JSON null value rather than a missing key.
            var jobjectPara = new JObject(
                new JProperty("userId", uid),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("chapterId", chapterId),
                new JProperty("type", type),
                new JProperty("platformCode", App.User.PlatformCode),new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode)
            );

            // A null shareType skips the whole block, so none of shareType, orgId, areaId or
            // ignoreCollect is sent. Any non-null shareType adds itself and ignoreCollect, and the
            // exact string then chooses the scope id.
            if (shareType != null)
            {
                jobjectPara.Add(new JProperty("shareType", shareType));
                // The match is ordinal string equality. For example, "1" adds orgId, "2" adds
                // areaId, and any other value such as "0" or "" adds neither but still sends
                // shareType and ignoreCollect.
                if (shareType == "1")
                {
                    jobjectPara.Add(new JProperty("orgId", App.User.OrgId));
                }
                else if (shareType == "2")
                {
                    jobjectPara.Add(new JProperty("areaId", App.User.AreaId));
                }
                // ignoreCollect is always the string "1" and is sent only when shareType is
                // non-null. It follows orgId or areaId in the JSON when either was added.
                jobjectPara.Add(new JProperty("ignoreCollect", "1"));
            }
            // Unlike chapterId and type, a null order is left out of the body entirely instead of
            // being sent as JSON null.
            if (order != null)
            {
                jobjectPara.Add(new JProperty("order", order));
            }
            // Paging travels in a nested pageInfo object. For example, currentPage = 2 and
            // pageSize = 20 give "pageInfo": {"currPage": 2, "pageSize": 20}. Neither number is
            // range-checked, so zero or negative values are posted as they are.
            var pageInfo = new JObject(
                new JProperty("currPage", currentPage),
                new JProperty("pageSize", pageSize)
            );
            // pageInfo is added after every optional key, and no earlier step adds the same name.
            // JObject.Add throws ArgumentException if a key already exists, so a second pageInfo
            // would fail here.
            jobjectPara.Add("pageInfo", pageInfo);
            // JObject.ToString() serializes the body as indented JSON. It is posted to the fixed
            // AppConfig.QueryMyGuidance address with a timeout argument of 10 * 1000 = 10000, the
            // value most methods below also use.
            var result = HttpHelperEx.HttpPost(AppConfig.QueryMyGuidance, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            // The response goes straight into GetPageData<PLearning>; this method makes no
            // separate success check or PrintErrorLog call.
            return result.GetPageData<PLearning>();
        }

        /// <summary>
        /// 我收藏的预学案
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PageListAgent<PLearning> GetMyCollectionGuidance(string url, int currPage, int pageSize)
        {
            // The address is the url argument rather than an AppConfig value, so one body shape
            // serves whatever list endpoint the caller names. The body holds only identity fields
            // and paging, with no chapter, order or scope keys.
            var jobjectPara = new JObject(
                new JProperty("userId", App.User.UserId),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode)
                );

            // Same nested layout as in GetMyGuidance, filled from this method's currPage and
            // pageSize parameters.
            var pageInfo = new JObject(
                new JProperty("currPage", currPage),
                new JProperty("pageSize", pageSize));
            jobjectPara.Add("pageInfo", pageInfo);
            // Posts to the caller's url with the shared timeout and converts the reply into a page
            // of PLearning items.
            var result = HttpHelperEx.HttpPost(url, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            return result.GetPageData<PLearning>();
        }

        /// <summary>
        /// 老师分享的预学案
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PageListAgent<PLearning> GetMyShareGuidance(string url, int currPage, int pageSize)
        {
            // The whole request is wrapped in try. The catch rethrows the caught exception object,
            // so callers see the same exception type whether it came from reading App.User,
            // building the body or posting.
            try
            {
                var uid = App.User.UserId;
                // The body matches GetMyCollectionGuidance's exactly; only the url supplied by the
                // caller separates the two queries.
                var jobjectPara = new JObject(
                    new JProperty("userId", uid),
                    new JProperty("userSessionId", App.User.USessionId),
                    new JProperty("platformCode", App.User.PlatformCode),
                    new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode)
                );

                var pageInfo = new JObject(
                    new JProperty("currPage", currPage),
                    new JProperty("pageSize", pageSize));
                jobjectPara.Add("pageInfo", pageInfo);
                var result = HttpHelperEx.HttpPost(url, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
                // Returns the page built by GetPageData<PLearning>, as in the other list queries.
                return result.GetPageData<PLearning>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 已发布的预学案
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PageListAgent<PLearning> GetPublishedGuidance(string chapterId,string classId ,int currentPage, int pageSize)
        {
            var uid = App.User.UserId;
            // chapterId is always in the base body, so a null chapterId is sent as JSON null.
            // classId, below, is optional.
            var jobjectPara = new JObject(
                new JProperty("userId", uid),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("chapterId", chapterId)
                );
            // A null classId leaves the key out of the body. Any non-null value, including "", is
            // sent as classId.
            if (classId != null)
            {
                jobjectPara.Add(new JProperty("classId", classId));
            }
            var pageInfo = new JObject(
                new JProperty("currPage", currentPage),
                new JProperty("pageSize", pageSize));
            jobjectPara.Add("pageInfo", pageInfo);
            // Uses the fixed AppConfig.PublishedGuidance address and returns the page from
            // GetPageData<PLearning>.
            var result = HttpHelperEx.HttpPost(AppConfig.PublishedGuidance, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            return result.GetPageData<PLearning>();
        }

        /// <summary>
        /// 经典预学案
        /// </summary>
        /// <param name="chapterId"></param>
        /// <param name="order"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PageListAgent<PLearning> GetClassicGuidance(string chapterId, string order, int currentPage, int pageSize)
        {
            var uid = App.User.UserId;
            // Both order and chapterId go into the base body without a null check, so a null order
            // is sent as "order": null. GetMyGuidance, by contrast, drops a null order.
            var jobjectPara = new JObject(
                new JProperty("userId", uid),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("order", order),
                new JProperty("chapterId", chapterId)
                );
            // Same nested paging object as the other list queries; the values are not validated.
            var pageInfo = new JObject(
                new JProperty("currPage", currentPage),
                new JProperty("pageSize", pageSize)
                );
            jobjectPara.Add("pageInfo", pageInfo);
            // Uses the fixed AppConfig.QueryClassicGuidance address with the shared timeout.
            var result = HttpHelperEx.HttpPost(AppConfig.QueryClassicGuidance, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            return result.GetPageData<PLearning>();
        }

        /// <summary>
        /// 我的收藏移除预学案
        /// </summary>
        /// <param name="idList"></param> 
        public bool CancelMyGuidance(string url, List<string> idList)
        {
            var uid = App.User.UserId;
            // The address again comes from the caller. The body carries identity fields plus the
            // ids to remove.
            JObject jobjectPara = new JObject(
                new JProperty("userId", uid),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode)
                );
            // Ids go out as a flat string array under "ids". For example, ["a","b"] gives "ids":
            // ["a","b"]. DeleteGuidance and MoveGuidance instead wrap each id in an object.
            JArray jArray = new JArray();
            // A null idList throws NullReferenceException here, before any request is made. An
            // empty list is not rejected locally and sends "ids": [].
            foreach (var itemId in idList)
            {
                jArray.Add(itemId);
            }
            jobjectPara.Add("ids", jArray);

            var result = HttpHelperEx.HttpPost(url, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            // PrintErrorLog runs on the result before the flag is read. IsSucceed is the only
            // outcome the caller receives.
            result.PrintErrorLog();
            return result.IsSucceed;
        }

        /// <summary>
        /// 我的分享移除预学案
        /// </summary>
        /// <param name="idList"></param> 
        public bool CancelMySharedGuidance(string url, List<string> idList, string source)
        {
            var uid = App.User.UserId;
            // Same body as CancelMyGuidance plus source, which is passed through unchanged. The
            // url also comes from the caller.
            JObject jobjectPara = new JObject(
                new JProperty("userId", uid),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("source", source),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode)
                );
            // Ids are sent as a flat string array under "ids", with the same null and empty
            // behaviour as in CancelMyGuidance.
            JArray jArray = new JArray();
            foreach (var itemId in idList)
            {
                jArray.Add(itemId);
            }
            jobjectPara.Add("ids", jArray);

            var result = HttpHelperEx.HttpPost(url, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();
            // Returns IsSucceed after the result has been logged through PrintErrorLog.
            return result.IsSucceed;
        }

        /// <summary>
        /// 添加预学案
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="guidance"></param>
        /// <returns></returns>
        public bool AddGuidance(TeachingChapter tc, PLearning guidance)
        {
            // chapterId, subject and textbook fields come from tc, but chapterName, title,
            // content, needAnswer and answerType come from guidance. The user's organisation and
            // area ids are added from App.User.
            var jobjectPara = new JObject(
               new JProperty("userId", App.User.UserId),
               new JProperty("userName", App.User.RealName),
               new JProperty("chapterId", tc.ChapterId),
               new JProperty("chapterName", guidance.ChapterName),
               new JProperty("title", guidance.Title),
               new JProperty("subjectId", tc.SubjectId),
               new JProperty("subjectName", tc.SubjectName),
               new JProperty("textbookId", tc.TextbookId),
               new JProperty("textbookName", tc.TextbookName),
               new JProperty("userSessionId", App.User.USessionId),
               new JProperty("platformCode", App.User.PlatformCode),
               new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
               new JProperty("content", guidance.Content),
               new JProperty("needAnswer", guidance.NeedAnswer),
               new JProperty("answerType", guidance.AnswerType),
               new JProperty("orgId", App.User.OrgId),
               new JProperty("orgName", App.User.OrgName),
               new JProperty("areaId", App.User.AreaId)
           );
            // Each item of guidance.ResourceList is copied field by field into a resource object
            // under the same JSON names. The list must be non-null because the foreach
            // dereferences it; an empty list sends "resourceList": [].
            var resourceList = new JArray();
            foreach (var res in guidance.ResourceList)
            {
                var resource = new JObject(
                    new JProperty("resourceId", res.ResourceId),
                    new JProperty("resourceName", res.ResourceName),
                    new JProperty("resourceSize", res.ResourceSize),
                    new JProperty("resourceExt", res.ResourceExt),
                    new JProperty("resourceUrl", res.ResourceUrl)
                );
                resourceList.Add(resource);
            }
            jobjectPara.Add("resourceList", resourceList);
            // questionList is sent only when AnswerType is exactly the string "5" and CheckList
            // holds at least one item. For example, "5" with two exercises sends two
            // {"questionId": ...} objects. "5" with an empty or null CheckList, or any other
            // AnswerType, leaves the key out rather than sending an empty array.
            if (guidance.AnswerType == "5" && guidance.CheckList != null && guidance.CheckList.Count > 0)
            {
                var questions = new JArray();
                foreach (var exercise in guidance.CheckList)
                {
                    // Only QuesId is taken from each exercise; no other question data is posted.
                    var question = new JObject(
                                new JProperty("questionId", exercise.QuesId)
                            );
                    questions.Add(question);
                }
                jobjectPara.Add("questionList", questions);
            }

            // Always posts to AppConfig.AddGuidance, with no class list and no push.
            var result = HttpHelperEx.HttpPost(AppConfig.AddGuidance, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");

            // Unlike most methods here, the result is not passed to PrintErrorLog, and
            // CheckIsSucceed is returned rather than IsSucceed.
            return result.CheckIsSucceed;


        }

        /// <summary>
        /// 添加预学案
        /// </summary>
        /// <param name="tc"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="needAnswer"></param>
        /// <param name="answerType"></param>
        /// <param name="resourceList"></param>
        /// <param name="questionList"></param>
        /// <param name="classList"></param>
        /// <returns></returns>
        public bool AddPLearning(TeachingChapter tc, string title, string content, string needAnswer, string answerType,
            ObservableCollection<LearnResModel> resourceList,List<ClassicExercise> questionList,
            List<Class> classList = null)
        {
            

            // All chapter fields, including chapterName, come from tc. title, content, needAnswer
            // and answerType come from the separate string arguments instead of a PLearning
            // object.
            var jobjectPara = new JObject(
               new JProperty("userId", App.User.UserId),
               new JProperty("userName", App.User.RealName),
               new JProperty("chapterId", tc.ChapterId),
               new JProperty("chapterName", tc.ChapterName),
               new JProperty("title", title),
               new JProperty("subjectId", tc.SubjectId),
               new JProperty("subjectName", tc.SubjectName),
               new JProperty("textbookId", tc.TextbookId),
               new JProperty("textbookName", tc.TextbookName),
               new JProperty("userSessionId", App.User.USessionId),
               new JProperty("platformCode", App.User.PlatformCode),
               new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
               new JProperty("content", content),
               new JProperty("needAnswer", needAnswer),
               new JProperty("answerType", answerType),
               new JProperty("orgId", App.User.OrgId),
                new JProperty("orgName", App.User.OrgName),
                new JProperty("areaId", App.User.AreaId)
           );
            // The resource array is created unconditionally but attached only inside the null
            // check.
            var resource_List = new JArray();
            // A null resourceList leaves the resourceList key out of the body. A non-null but
            // empty collection sends "resourceList": [].
            if (resourceList != null)
            {
                foreach (var res in resourceList)
                {
                    // LearnResModel maps CourseId to resourceId, ResName to resourceName, FileSize
                    // to resourceSize, ResExt to resourceExt and Fid to resourceUrl. The JSON
                    // names therefore differ from the model's property names.
                    var resource = new JObject(
                        new JProperty("resourceId", res.CourseId),
                        new JProperty("resourceName", res.ResName),
                        new JProperty("resourceSize", res.FileSize),
                        new JProperty("resourceExt", res.ResExt),
                        new JProperty("resourceUrl", res.Fid)
                    );
                    resource_List.Add(resource);
                }

                jobjectPara.Add("resourceList", resource_List);
            }
            // Same rule as AddGuidance: the question list is attached only for answerType "5" with
            // a non-empty questionList.
            if (answerType == "5" && questionList != null && questionList.Count > 0)
            {
                var questions = new JArray();
                foreach (var exercise in questionList)
                {
                    var question = new JObject(
                                new JProperty("questionId", exercise.QuesId)
                            );
                    questions.Add(question);
                }
                jobjectPara.Add("questionList", questions);
            }
            // classList chooses both the payload and the endpoint. A null list omits classList and
            // posts to AppConfig.AddGuidance. Any non-null list, even an empty one, adds classList
            // and posts to AppConfig.CreateAndPush; for example, new List<Class>() sends
            // "classList": [] to CreateAndPush.
            if (classList != null)
            {
                var clist = new JArray();
                foreach (var cls in classList)
                {
                    // Each class becomes {"classId", "className", "studentList"}, with students
                    // nested inside their own class rather than in one flat list.
                    var c = new JObject(
                        new JProperty("classId", cls.ClassId),
                        new JProperty("className", cls.ClassName)
                        );
                    var studentList = new JArray();
                    // Each class's StudentList must be non-null or this loop throws. Each student
                    // contributes UserId as studentId and RealName as studentName.
                    foreach (var stu in cls.StudentList)
                    {
                        var student = new JObject(
                            new JProperty("studentId", stu.UserId),
                            new JProperty("studentName", stu.RealName)
                            );
                        studentList.Add(student);
                    }
                    c.Add("studentList", studentList);
                    clist.Add(c);
                }
                jobjectPara.Add("classList", clist);
            }
            // The same null test on classList that decided whether classList was added also
            // decides the endpoint, so the payload and the address always agree.
            var result = HttpHelperEx.HttpPost(classList == null ? AppConfig.AddGuidance : AppConfig.CreateAndPush,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            // As in AddGuidance, CheckIsSucceed is returned without a PrintErrorLog call.
            return result.CheckIsSucceed;
        }

        /// <summary>
        /// 编辑预学案
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="needAnswer"></param>
        /// <param name="answerType"></param>
        /// <param name="resourceList"></param>
        /// <param name="questionList"></param>
        /// <param name="classList"></param>
        /// <returns></returns>
        public bool UpdatePLearning(string id, string title, string content, string needAnswer, string answerType,
            ObservableCollection<LearnResModel> resourceList,List<ClassicExercise> questionList,
            List<Class> classList = null)
        {
           
            // The record is named only by guidanceId. No userId, chapter, subject or organisation
            // fields are sent, only the editable content fields and session identity.
            var jobjectPara = new JObject(
                new JProperty("title", title),
                new JProperty("platformCode",App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId",App.User.USessionId),
                new JProperty("content", content),
                new JProperty("needAnswer", needAnswer),
                new JProperty("answerType", answerType),
                new JProperty("guidanceId", id)
            );
            // Same LearnResModel-to-JSON mapping as AddPLearning (CourseId to resourceId, Fid to
            // resourceUrl).
            var resource_List = new JArray();
            // Unlike AddPLearning, resourceList is not null-checked here, so a null collection
            // throws NullReferenceException. An empty one sends "resourceList": [].
            foreach (var res in resourceList)
            {
                var resource = new JObject(
                    new JProperty("resourceId", res.CourseId),
                    new JProperty("resourceName", res.ResName),
                    new JProperty("resourceSize", res.FileSize),
                    new JProperty("resourceExt", res.ResExt),
                    new JProperty("resourceUrl", res.Fid)
                    );
                resource_List.Add(resource);
            }
            jobjectPara.Add("resourceList", resource_List);
            // The question list is attached only for answerType "5" with at least one question,
            // exactly as when adding.
            if (answerType == "5" && questionList != null && questionList.Count > 0)
            {
                var questions = new JArray();
                foreach (var exercise in questionList)
                {
                    var question = new JObject(
                                new JProperty("questionId", exercise.QuesId)
                            );
                    questions.Add(question);
                }
                jobjectPara.Add("questionList", questions);
            }
            // Mirrors AddPLearning: a null classList sends no classes and posts to UpdateGuidance.
            // A non-null list, even an empty one, adds classList and posts to UpdateAndPush.
            if (classList != null)
            {
                var clist = new JArray();
                foreach (var cls in classList)
                {
                    var c = new JObject(
                        new JProperty("classId", cls.ClassId),
                        new JProperty("className", cls.ClassName)
                        );
                    var studentList = new JArray();
                    // Every class's StudentList must be non-null; students are nested per class
                    // with studentId and studentName.
                    foreach (var stu in cls.StudentList)
                    {
                        var student = new JObject(
                              new JProperty("studentId", stu.UserId),
                              new JProperty("studentName", stu.RealName)
                            );
                        studentList.Add(student);
                    }
                    c.Add("studentList", studentList);
                    clist.Add(c);
                }
                jobjectPara.Add("classList", clist);
            }
            var result = HttpHelperEx.HttpPost(classList == null ? AppConfig.UpdateGuidance : AppConfig.UpdateAndPush
                , jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");

            // This edit path logs through PrintErrorLog and returns IsSucceed, unlike
            // AddPLearning, which returns CheckIsSucceed.
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 创建并推送
        /// </summary>                         
        public bool AddandPushGuidance(TeachingChapter tc, PLearning guidance, List<Class> classList)
        {
            // Builds the same base body as AddGuidance, with chapterName taken from guidance and
            // the other chapter fields from tc. Unlike AddGuidance, this method always sends a
            // class list and always uses the push endpoint.
            var jobjectPara = new JObject(
                    new JProperty("userId", App.User.UserId),
                    new JProperty("userName", App.User.RealName),
                    new JProperty("chapterId", tc.ChapterId),
                    new JProperty("chapterName", guidance.ChapterName),
                    new JProperty("title", guidance.Title),
                    new JProperty("subjectId", tc.SubjectId),
                    new JProperty("subjectName", tc.SubjectName),
                    new JProperty("textbookId", tc.TextbookId),
                    new JProperty("textbookName", tc.TextbookName),
                    new JProperty("platformCode", App.User.PlatformCode),
                    new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", App.User.USessionId),
                    new JProperty("content", guidance.Content),
                    new JProperty("needAnswer", guidance.NeedAnswer),
                    new JProperty("answerType", guidance.AnswerType),
                    new JProperty("orgId", App.User.OrgId),
                    new JProperty("orgName", App.User.OrgName),
                    new JProperty("areaId", App.User.AreaId)
                );

            var resourceList = new JArray();
            // guidance.ResourceList must be non-null; each item keeps its ResourceId,
            // ResourceName, ResourceSize, ResourceExt and ResourceUrl under the matching JSON
            // names.
            foreach (var res in guidance.ResourceList)
            {
                var resource = new JObject(
                    new JProperty("resourceId", res.ResourceId),
                    new JProperty("resourceName", res.ResourceName),
                    new JProperty("resourceSize", res.ResourceSize),
                    new JProperty("resourceExt", res.ResourceExt),
                    new JProperty("resourceUrl", res.ResourceUrl)
                    );
                resourceList.Add(resource);
            }
            jobjectPara.Add("resourceList", resourceList);

            var clist = new JArray();
            // classList is required here: a null list throws in this foreach, while an empty list
            // still posts "classList": [] to CreateAndPush.
            foreach (var cls in classList)
            {
                var c = new JObject(
                    new JProperty("classId", cls.ClassId),
                    new JProperty("className", cls.ClassName)
                    );
                var studentList = new JArray();
                // Each class's StudentList must be non-null; students are nested inside their
                // class object.
                foreach (var stu in cls.StudentList)
                {
                    var student = new JObject(
                          new JProperty("studentId", stu.UserId),
                          new JProperty("studentName", stu.RealName)
                        );
                    studentList.Add(student);
                }
                c.Add("studentList", studentList);
                clist.Add(c);
            }
            jobjectPara.Add("classList", clist);
            // The question list follows the same answerType "5", non-empty CheckList rule as the
            // other builders.
            if (guidance.AnswerType == "5" && guidance.CheckList != null && guidance.CheckList.Count > 0)
            {
                var questions = new JArray();
                foreach (var exercise in guidance.CheckList)
                {
                    var question = new JObject(
                                new JProperty("questionId", exercise.QuesId)
                            );
                    questions.Add(question);
                }
                jobjectPara.Add("questionList", questions);
            }

            // Always posts to AppConfig.CreateAndPush, the same address AddPLearning uses when it
            // is given a non-null classList.
            var result = HttpHelperEx.HttpPost(AppConfig.CreateAndPush,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");

            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 查询单个预学案
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <returns></returns>
        public PLearning GetGuidance(string guidanceId)
        {
            
            var uid = App.User.UserId;
            // Only guidanceId and userId are sent. Unlike every other request in this class, the
            // body has no session id or platform codes.
            var jobjectPara = new JObject(
                new JProperty("guidanceId", guidanceId),
                new JProperty("userId", uid)
            );

            var result = HttpHelperEx.HttpPost(AppConfig.GetGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            // The single record is read from the response with GetData<PLearning>.
            return result.GetData<PLearning>();
        }


        /// <summary>
        /// 编辑并保存预学案
        /// </summary>
        /// <param name="guidance"></param>
        /// <returns></returns>
        public bool UpdateGuidance(PLearning guidance)
        {
            // Same key set as UpdatePLearning, but the values come from a PLearning object, and
            // GuidanceId names the record to edit.
            var jobjectPara = new JObject(
                    new JProperty("title", guidance.Title),
                    new JProperty("platformCode", App.User.PlatformCode),
                    new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", App.User.USessionId),
                    new JProperty("content", guidance.Content),                    
                    new JProperty("needAnswer", guidance.NeedAnswer),
                    new JProperty("answerType", guidance.AnswerType),
                    new JProperty("guidanceId", guidance.GuidanceId)
                );

            var resourceList = new JArray();
            // guidance.ResourceList must be non-null; the PLearning resource items use ResourceId
            // and ResourceUrl directly, not LearnResModel's CourseId and Fid.
            foreach (var res in guidance.ResourceList)
            {
                var resource = new JObject(
                    new JProperty("resourceId", res.ResourceId),
                    new JProperty("resourceName", res.ResourceName),
                    new JProperty("resourceSize", res.ResourceSize),
                    new JProperty("resourceExt", res.ResourceExt),
                    new JProperty("resourceUrl", res.ResourceUrl)
                    );
                resourceList.Add(resource);
            }
            jobjectPara.Add("resourceList", resourceList);
            // Questions are attached only for AnswerType "5" with a non-empty CheckList; otherwise
            // the key is absent.
            if (guidance.AnswerType == "5" && guidance.CheckList != null && guidance.CheckList.Count > 0)
            {
                var questions = new JArray();
                foreach (var exercise in guidance.CheckList)
                {
                    var question = new JObject(
                                new JProperty("questionId", exercise.QuesId)
                            );
                    questions.Add(question);
                }
                jobjectPara.Add("questionList", questions);
            }

            // Always posts to UpdateGuidance, the same address UpdatePLearning uses when its
            // classList is null.
            var result = HttpHelperEx.HttpPost(AppConfig.UpdateGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 编辑并保存预学案并推送
        /// </summary>
        /// <param name="guidance"></param>
        /// <param name="classList"></param>
        /// <returns></returns>
        public bool UpdateAndPushGuidance(PLearning guidance, List<Class> classList)
        {
            // Same body as UpdateGuidance plus a classList. Both guidance.ResourceList and
            // classList must be non-null for the loops below.
            var jobjectPara = new JObject(
                    new JProperty("platformCode", App.User.PlatformCode),
                    new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", App.User.USessionId),
                    new JProperty("title", guidance.Title),
                    new JProperty("content", guidance.Content),
                    new JProperty("needAnswer", guidance.NeedAnswer),
                    new JProperty("answerType", guidance.AnswerType),
                    new JProperty("guidanceId", guidance.GuidanceId)
                );

            var resourceList = new JArray();
            foreach (var res in guidance.ResourceList)
            {
                var resource = new JObject(
                    new JProperty("resourceId", res.ResourceId),
                    new JProperty("resourceName", res.ResourceName),
                    new JProperty("resourceSize", res.ResourceSize),
                    new JProperty("resourceExt", res.ResourceExt),
                    new JProperty("resourceUrl", res.ResourceUrl)
                    );
                resourceList.Add(resource);
            }
            jobjectPara.Add("resourceList", resourceList);

            var clist = new JArray();
            // Classes and their students are nested exactly as in the other push methods; each
            // StudentList must be non-null.
            foreach (var cls in classList)
            {
                var c = new JObject(
                    new JProperty("classId", cls.ClassId),
                    new JProperty("className", cls.ClassName)
                    );
                var studentList = new JArray();
                foreach (var stu in cls.StudentList)
                {
                    var student = new JObject(
                          new JProperty("studentId", stu.UserId),
                          new JProperty("studentName", stu.RealName)
                        );
                    studentList.Add(student);
                }
                c.Add("studentList", studentList);
                clist.Add(c);
            }
            jobjectPara.Add("classList", clist);
            // Question ids are added under the same answerType "5" rule after the class list.
            if (guidance.AnswerType == "5" && guidance.CheckList != null && guidance.CheckList.Count > 0)
            {
                var questions = new JArray();
                foreach (var exercise in guidance.CheckList)
                {
                    var question = new JObject(
                                new JProperty("questionId", exercise.QuesId)
                            );
                    questions.Add(question);
                }
                jobjectPara.Add("questionList", questions);
            }

            // Always posts to UpdateAndPush, the same address UpdatePLearning uses when given a
            // non-null classList.
            var result = HttpHelperEx.HttpPost(AppConfig.UpdateAndPush,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 删除预学案
        /// </summary>
        /// <param name="guidanceIdList"></param>
        public bool DeleteGuidance(List<string> guidanceIdList)
        {
            var uid = App.User.UserId;
            // The body identifies the user and session; the records to delete go in the list
            // below.
            var jobjectPara = new JObject(
                    new JProperty("userId", uid),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId",App.User.USessionId)
                );
            // Each id is wrapped as {"guidanceId": id}. For example, ["a","b"] gives "list":
            // [{"guidanceId":"a"},{"guidanceId":"b"}]. A null list throws, and an empty one sends
            // "list": [].
            var list = new JArray();
            foreach (var guidanceId in guidanceIdList)
            {
                var jobj = new JObject(new JProperty("guidanceId", guidanceId));
                list.Add(jobj);
            }

            jobjectPara.Add("list", list);

            var result = HttpHelperEx.HttpPost(AppConfig.DeleteGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            // The outcome is logged through PrintErrorLog, then reduced to IsSucceed.
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 收藏
        /// </summary>
        /// <param name="guidance"></param>
        /// <returns></returns>
        public string CollectGuidance(PLearning guidance,string collectionScore,string source)
        {
            // The collecting user's id and real name are sent as userId and userName.
            // collectionScore and source are passed through as strings without checks.
            var doerId = App.User.UserId;
            var doerName = App.User.RealName;
            // chapterName, subjectId and subjectName are copied from the guidance object alongside
            // its GuidanceId.
            var jobjectPara = new JObject(
                    new JProperty("guidanceId", guidance.GuidanceId),
                    new JProperty("chapterName", guidance.ChapterName),
                    new JProperty("subjectId", guidance.SubjectId),
                    new JProperty("subjectName", guidance.SubjectName),
                    new JProperty("collectionScore", collectionScore),
                    new JProperty("source", source),
                    new JProperty("platformCode", App.User.PlatformCode),
                    new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", App.User.USessionId),
                    new JProperty("userId", doerId),
                    new JProperty("userName", doerName)
            );

            var result = HttpHelperEx.HttpPost(AppConfig.CollectGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            // Returns the response's Result string instead of a success flag, so the caller has to
            // interpret it. PrintErrorLog has already been called on the same result.
            return result.Result;
        }

        /// <summary>
        /// 教师库分享预学案
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <param name="guidanceType"></param>
        /// <returns></returns>
        public bool ShareGuidance(string guidanceId, string guidanceType)
        {
            // Sends guidanceId, guidanceType and the user's area id, organisation id and
            // organisation name. UpdateShareScope builds an identical body; the two differ only in
            // the endpoint, which here is AppConfig.ShareGuidance.
            var jobjectPara = new JObject(
                new JProperty("userId", App.User.UserId),
                new JProperty("guidanceId", guidanceId),
                new JProperty("guidanceType", guidanceType),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("areaId", App.User.AreaId),
                new JProperty("orgName", App.User.OrgName),
                new JProperty("orgId", App.User.OrgId)
            );

            var result = HttpHelperEx.HttpPost(AppConfig.ShareGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 分享预学案
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <param name="guidanceType"></param>
        /// <returns></returns>
        public bool UpdateShareScope(string guidanceId, string guidanceType)
        {
            // Same body as ShareGuidance, posted instead to AppConfig.UpdateShareGuidance.
            var jobjectPara = new JObject(
                new JProperty("userId", App.User.UserId),
                new JProperty("guidanceId", guidanceId),
                new JProperty("guidanceType", guidanceType),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("areaId", App.User.AreaId),
                new JProperty("orgName", App.User.OrgName),
                new JProperty("orgId", App.User.OrgId)
            );

            var result = HttpHelperEx.HttpPost(AppConfig.UpdateShareGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }
        /// <summary>
        /// 教研中心分享预学案
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <param name="guidanceType"></param>
        /// <returns></returns>
        public bool CenterUpdateShareScope(string guidanceId, string guidanceType)
        {
            // Identical to UpdateShareScope except for the fixed "source": "1" key. Both post to
            // AppConfig.UpdateShareGuidance, so the presence of source is the only difference in
            // the request.
            var jobjectPara = new JObject(
                new JProperty("userId", App.User.UserId),
                new JProperty("guidanceId", guidanceId),
                new JProperty("guidanceType", guidanceType),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("areaId", App.User.AreaId),
                new JProperty("orgName", App.User.OrgName),
                new JProperty("source", "1"),
                new JProperty("orgId", App.User.OrgId)
            );

            var result = HttpHelperEx.HttpPost(AppConfig.UpdateShareGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }
        /// <summary>
        /// 预学案发布
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <param name="classList"></param>
        /// <returns></returns>
        public bool PublishGuidance(string guidanceId, List<Class> classList)
        {
            var uid = App.User.UserId;
            var username = App.User.RealName;
            // The publishing user's id and real name accompany guidanceId. The target classes and
            // students come only from classList.
            var jobjectPara = new JObject(
                    new JProperty("guidanceId", guidanceId),
                    new JProperty("platformCode", App.User.PlatformCode),
                    new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                    new JProperty("userSessionId", App.User.USessionId),
                    new JProperty("userId", uid),
                    new JProperty("userName", username)

                );
            var clist = new JArray();
            // classList must be non-null, and so must each class's StudentList. An empty classList
            // still posts "classList": [].
            foreach (var cls in classList)
            {
                var c = new JObject(
                    new JProperty("classId", cls.ClassId),
                    new JProperty("className", cls.ClassName)
                    );
                var studentList = new JArray();
                foreach (var stu in cls.StudentList)
                {
                    var student = new JObject(
                          new JProperty("studentId", stu.UserId),
                          new JProperty("studentName", stu.RealName)
                        );
                    studentList.Add(student);
                }
                c.Add("studentList", studentList);
                clist.Add(c);
            }
            jobjectPara.Add("classList", clist);

            // Uses a timeout argument of 15 * 1000 = 15000, longer than the 10000 used by most
            // methods.
            var result = HttpHelperEx.HttpPost(AppConfig.PublishGuidance,
                jobjectPara.ToString(), 15 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }
        

        /// <summary>
        /// 移动预学案
        /// </summary>
        /// <param name="chapterId"></param>
        /// <param name="chapterName"></param>
        /// <param name="guidanceList"></param>
        /// <returns></returns>
        public bool MoveGuidance(string chapterId, string chapterName, List<string> guidanceList)
        {
            var uid = App.User.UserId;
            // One chapterId and chapterName apply to the whole batch, so every id in guidanceList
            // is sent with the same target chapter.
            var jobjectPara = new JObject(
                new JProperty("chapterId", chapterId),
                new JProperty("chapterName", chapterName),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("userId", uid)
            );

            // Ids are wrapped as {"guidanceId": id} objects under "list", the same shape as
            // DeleteGuidance. A null guidanceList throws before posting.
            var list = new JArray();
            foreach (var itemId in guidanceList)
            {
                var jobj = new JObject(
                    new JProperty("guidanceId", itemId)
                );
                list.Add(jobj);
            }
            jobjectPara.Add("list", list);
            var result = HttpHelperEx.HttpPost(AppConfig.MoveGuidance,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 查询推送记录
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PageListAgent<PLearning> QueryHistoryPush(string guidanceId, int currentPage, int pageSize)
        {
            // The push records are looked up by guidanceId together with the user's identity and
            // session.
            var jobjectPara = new JObject(
                new JProperty("userId", App.User.UserId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", App.User.USessionId),
                new JProperty("guidanceId", guidanceId)
                );

            // Paging uses the same nested pageInfo object as the list queries, with no range
            // checks.
            var pageInfo = new JObject(
                new JProperty("currPage", currentPage),
                new JProperty("pageSize", pageSize)
                );
            jobjectPara.Add("pageInfo", pageInfo);
            // Uses a timeout argument of 30 * 1000 = 30000, the longest in this class.
            var result = HttpHelperEx.HttpPost(AppConfig.HistoryPushByPage,
                jobjectPara.ToString(), 30 * 1000, "application/json;charset=utf-8");
            // Each push record is read into the PLearning model through GetPageData<PLearning>.
            return result.GetPageData<PLearning>();
        }

        /// <summary>
        /// 删除推送记录
        /// </summary>
        /// <param name="historyId"></param>
        /// <returns></returns>
        public bool DeletePush(string historyId)
        {
            // The push record is named only by historyId; no userId is sent.
            var jobjectPara = new JObject(
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId",App.User.USessionId),
                new JProperty("historyId", historyId)
                );

            var result = HttpHelperEx.HttpPost(AppConfig.DeletePublish,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        /// <summary>
        /// 添加评论
        /// </summary>
        /// <param name="answerId"></param>
        /// <param name="commentContent"></param>
        /// <returns></returns>
        public string AddComment(string answerId,string commentContent)
        {
            var userId = App.User.UserId;
            // Sends the answer id, the comment text and the commenter's RealName and UserId with
            // the session fields.
            var jobPara = new JObject(
                    new JProperty("answerId", answerId),
                    new JProperty("commentContent", commentContent),
                    new JProperty("userName", App.User.RealName),
                    new JProperty("userId", App.User.UserId),
                    new JProperty("userSessionId", App.User.USessionId),
                     new JProperty("platformCode", App.User.PlatformCode),
                     new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode)
                );
            var result = HttpHelperEx.HttpPost(AppConfig.AddComment, jobPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            // The response data is read as a string with GetData<String> and returned without a
            // success check or PrintErrorLog.
            return result.GetData<String>();
        }

        /// <summary>
        /// 删除评论
        /// </summary>
        /// <param name="commentId"></param>
        /// <returns></returns>
        public bool DelComment(string commentId)
        {
            // Only commentId and the session fields identify the comment to delete; no userId is
            // included.
            JObject jobjectPara = new JObject(
                new JProperty("commentId",commentId),
                new JProperty("userSessionId",App.User.USessionId),
                new JProperty("platformCode", App.User.PlatformCode),
                new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode)
                );
            var result = HttpHelperEx.HttpPost(AppConfig.DelComment, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();
            return result.IsSucceed;
        }

        /// <summary>
        /// 查询评论
        /// </summary>
        /// <param name="answerId"></param>
        /// <returns></returns>
        public List<TeacherAssistant.Models.PreLearning.Comment> QueryComment(string answerId)
        {
            // Comments are requested by answerId with session fields only.
            JObject jobPara = new JObject(
                new JProperty("answerId", answerId),
                new JProperty("userSessionId", App.User.USessionId),
                 new JProperty("platformCode", App.User.PlatformCode),
                 new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode)
                );
                    var resultComment = HttpHelperEx.HttpPost(AppConfig.QueryComment, jobPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
                    // The response is read as a list of the Comment model from
                    // TeacherAssistant.Models.PreLearning, named in full here and in the
                    // signature.
                    return resultComment.GetData< List<TeacherAssistant.Models.PreLearning.Comment>>();
        }

        /// <summary>
        /// 增加预览或者使用次数
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public PLearning AddViewCount(string guidanceId,string type)
        {
            // type is passed through unchanged; the server's reply is read back as a PLearning.
            var jobjectPara = new JObject(
                 new JProperty("guidanceId", guidanceId),
                 new JProperty("userSessionId", App.User.USessionId),
                 new JProperty("platformCode", App.User.PlatformCode),
                 new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode),
                 new JProperty("type", type)
             );
            var result = HttpHelperEx.HttpPost(AppConfig.AddViewCount, jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            
            // Returns whatever GetData<PLearning> yields, with no PrintErrorLog call.
            return result.GetData<PLearning>();
        }

        /// <summary>
        /// 编辑学案标题
        /// </summary>
        /// <param name="guidanceId"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool EditTtitle(string guidanceId,string title)
        {
            // Only guidanceId, the new title and the session fields are sent; content and
            // resources are not touched by this request.
            var jobjectPara = new JObject(
                 new JProperty("guidanceId", guidanceId),
                 new JProperty("userSessionId",App.User.USessionId),
                 new JProperty("platformCode", App.User.PlatformCode),
                 new JProperty("loginPlatformCode",App.User.PlatformData.LoginPlantFormCode),
                 new JProperty("title",title)
             );
            var result = HttpHelperEx.HttpPost(AppConfig.EditTitle,
                jobjectPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            // Logged through PrintErrorLog before IsSucceed is returned.
            result.PrintErrorLog();

            return result.IsSucceed;
        }

        public bool Praise(string answerId)
        {
            // userName here comes from App.User.UserName, whereas the other requests in this class
            // put RealName under that key.
            JObject positionPara = new JObject(
                new JProperty("answerId", answerId),
                new JProperty("userId", App.User.UserId),
                new JProperty("userName", App.User.UserName),
                new JProperty("userSessionId", App.User.USessionId),
                 new JProperty("platformCode", App.User.PlatformCode),
                 new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode)
            );
            var result = HttpHelperEx.HttpPost(AppConfig.PraiseGuidanceAnswer,
                positionPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();
            // Returns IsSucceed after PrintErrorLog, as the other write requests do.
            return result.IsSucceed;
        }
        
        /// <summary>
        /// 取消点赞
        /// </summary>
        /// <param name="answerId"></param>
        /// <returns></returns>
        public bool CancelPraise(string answerId)
        {
            // Same body as Praise minus userName, posted to the cancel endpoint.
            JObject positionPara = new JObject(
                new JProperty("answerId", answerId),
                new JProperty("userId", App.User.UserId),
                new JProperty("userSessionId", App.User.USessionId),
                 new JProperty("platformCode", App.User.PlatformCode),
                 new JProperty("loginPlatformCode", App.User.PlatformData.LoginPlantFormCode)
                );
            var result = HttpHelperEx.HttpPost(AppConfig.CancelPraiseGuidanceAnswer,
                positionPara.ToString(), 10 * 1000, "application/json;charset=utf-8");
            result.PrintErrorLog();
            return result.IsSucceed;
        }

        /// <summary>
        /// Created once by the static field initializer. Because the class holds no instance data,
        /// every caller sharing this object behaves the same as calling a new one; the implicit
        /// public constructor still allows other instances.
        /// </summary>
        public static readonly PreLearningManager Instance = new PreLearningManager();
    }
}
