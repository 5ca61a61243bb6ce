/*
 * Turns teacher actions on questions and exam papers into requests to AppConfig endpoints:
 * listing, adding, editing, sharing, collecting, moving and deleting questions, and assembling,
 * saving, pushing and publishing papers, plus one file import. Most bodies carry userSessionId,
 * platformCode and loginPlatformCode. GetClassicQuesList, GetAnalysisById, RandomQueryQuesList,
 * QueryCount, ChangeQuestion and RandomSixQuestions never read AppState.User; they describe the
 * query by question type and TeachingChapter fields only. Replies come back in one of four forms:
 * a page through GetPageData, a single object through GetData, a bool through IsSucceed or
 * CheckIsSucceed, or the whole JsonResultAgent. Calls need no set order between them.
 */
using System;
using System.Collections.Generic;
using Quanevel.Common.Network;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Models.OnlineTest;
using System.Collections.Specialized;
using TeacherAssistant.Core;
using Quanevel.Common.Utility;
using TeacherAssistant.Models;
namespace TeacherAssistant.Services
{
    /// <summary>
    /// Each method builds a JSON body, posts it with HttpHelperEx.HttpPost and returns the parsed
    /// result. The class keeps no fields besides Instance, so user and session values are read from
    /// AppState.User on every call. AppState.User and AppState.User.PlatformData must be set, or building the body
    /// throws before anything is sent.
    /// </summary>
    public class OnlineTestManager
    {
        /// <summary>
        /// Shared instance used by callers. The class keeps its implicit public constructor, so
        /// other instances can be made, and with nothing stored they would behave the same.
        /// </summary>
        public static readonly OnlineTestManager Instance = new OnlineTestManager();
        /// <summary>
        ///  获取我的题库列表
        /// </summary>
        /// <param name="chapterId">章节筛选(教材变化后需要同步更改)</param>
        /// <param name="dataType">数据归属:我的，分享，推送等</param>
        /// <param name="difficulty">难易程度筛选</param>
        /// <param name="quesType">题型筛选</param>
        /// <param name="pageIndex">分页—当前页</param>
        /// <param name="pageSize">分页—每页数量</param>
        /// <returns></returns>
        public PageListAgent<Exercise> GetmyQuesList(string chapterId, int dataType, int difficulty, string quesType, int pageIndex, int pageSize)
        {
            #region 获取我的题库Josn
            // Filters and the user's session fields sit at the top level. Paging goes into a
            // nested pageInfo object: pageIndex 3 and pageSize 20 give
            // "pageInfo":{"currPage":3,"pageSize":20}. Filter values are sent exactly as given;
            // nothing here checks, clamps or defaults them.
            JObject JP1 = new JObject(
                 new JProperty("userId", AppState.User.UserId),
                new JProperty("chapterId", chapterId),
                new JProperty("dataType", dataType),
                new JProperty("difficulty", difficulty),
                new JProperty("quesType", quesType),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );
            JObject JP2 = new JObject(
                new JProperty("currPage", pageIndex),
                new JProperty("pageSize", pageSize)
                );
            // JObject.Add throws when the object already has a property with that name. pageInfo
            // must therefore not also appear in the constructor list above.
            JP1.Add("pageInfo", JP2);
            #endregion
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetMyQuestionList, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            // Errors are not logged here. Failure shows only in what GetPageData<Exercise>
            // returns, unlike the write methods further down, which call PrintErrorLog.
            return agent.GetPageData<Exercise>();
        }

        /// <summary>
        ///  获取我的题库列表
        /// </summary> 
        /// <param name="dataType">数据归属:我的，分享，推送等</param>
        /// <param name="currPage">分页—当前页</param>
        /// <param name="pageSize">分页—每页数量</param>
        /// <returns></returns>
        public PageListAgent<Exercise> GetmyQuesList(int dataType, int currPage, int pageSize)
        {

            // Uses the same endpoint as the filtered overload. chapterId, difficulty and quesType
            // are left out of the body entirely rather than sent with placeholder values, so this
            // request names only data ownership and paging.
            JObject queryCon = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("dataType", dataType),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );
            JObject pageInfo = new JObject(
                new JProperty("currPage", currPage),
                new JProperty("pageSize", pageSize)
                );
            queryCon.Add("pageInfo", pageInfo);

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetMyQuestionList, queryCon.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<Exercise>();
        }

        /// <summary>
        /// 批量取消推送题目
        /// </summary>
        /// <param name="idlist">试题Id列表</param>
        /// <param name="url">取消推送时上传的地址</param>
        /// <returns>成功返回 <c>true</c>，否则返回 <c>false</c>。</returns>
        public bool CancelmyQuestion(List<string> idlist, string url)
        {
            // The endpoint comes from the caller's url argument, not from AppConfig. The same body
            // shape is posted to whichever address the caller passes.
            string userId = AppState.User.UserId;
            JObject json = new JObject(
               new JProperty("userId", userId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );
            // Ids are copied into a JSON string array in list order. An empty list still sends
            // "questionIdList":[]. A null list throws at the foreach, after the user fields were
            // read but before any request is made.
            JArray arry = new JArray();
            foreach (string id in idlist)
            {
                arry.Add(id);
            }

            json.Add("questionIdList", arry);

            JsonResultAgent agent = HttpHelperEx.HttpPost(url, json.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            // PrintErrorLog runs before the result is read. A failed cancel is logged here, and
            // the caller sees only false.
            agent.PrintErrorLog();
            return agent.IsSucceed;
        }

        /// <summary>
        /// 分享题库题目列表
        /// </summary>
        /// <param name="chapterId">章节Id{0:(章节及其下级节点),非0:在章节选择框指定章节}</param>
        /// <param name="quesType">题型筛选</param>
        /// <param name="quesScope">范围筛选{-1：全部 0:本校 1:区县 2:外校 4:推荐}</param>
        /// <param name="quesOrder">排序规则:{1:时间降序，2:最新分享：3：最多下载，4：最多推送}</param>
        /// <param name="difficulty">难易程度筛选</param>
        /// <param name="pageIndex">分页—当前页</param>
        /// <param name="pageSize">分页—每页数量</param>
        /// <returns></returns>
        public PageListAgent<Exercise> GetshareQuesList(string chapterId, string quesType, int quesScope, int quesOrder, int difficulty, int pageIndex, int pageSize)
        {
            #region 获取分享题库Josn
            // Unlike the own-bank query, this body also carries the user's areaId and orgId. It
            // also sends ignoreCollect as the string "1", not as a number. quesScope and quesOrder
            // go through unchecked, so any integer is posted as given.
            JObject JP1 = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("chapterId", chapterId),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("quesType", quesType),
                new JProperty("quesScope", quesScope),
                new JProperty("difficulty", difficulty),
                new JProperty("quesOrder", quesOrder),
                new JProperty("areaId", AppState.User.AreaId),
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("ignoreCollect", "1")
                );
            JObject JP2 = new JObject(
                new JProperty("currPage", pageIndex),
                new JProperty("pageSize", pageSize)
                );
            JP1.Add("pageInfo", JP2);
            #endregion
            // Shares its endpoint with GetMyshareQuesList, which posts a fixed subset of these
            // keys.
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetShareQuestionList, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<Exercise>();
        }

        /// <summary>
        /// 获取我的分享列表
        /// </summary>
        public PageListAgent<Exercise> GetMyshareQuesList(int currPage, int pageSize)
        {
            #region 获取分享题库Josn
            // Reuses the shared-bank endpoint with fixed values: quesType and quesScope of -1 and
            // quesOrder of 2. By the codes listed on GetshareQuesList these mean all scopes,
            // ordered by newest share. chapterId, difficulty, areaId, orgId and ignoreCollect are
            // not sent.
            JObject JP1 = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("quesType", -1),
                new JProperty("quesScope", -1),
                new JProperty("quesOrder", 2)
                );
            JObject JP2 = new JObject(
                new JProperty("currPage", currPage),
                new JProperty("pageSize", pageSize)
                );
            JP1.Add("pageInfo", JP2);
            #endregion
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetShareQuestionList, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<Exercise>();
        }


        /// <summary>
        /// Queries the classic bank by question type, difficulty band, and either exam point or
        /// chapter. tc supplies only periodId, subjectId and chapterId. No user or session field is
        /// sent, so AppState.User need not be set.
        /// </summary>
        public PageListAgent<ClassicExercise> GetClassicQuesList(string questypeId, Difficulty level, string quesOrder, TeachingChapter tc, int pageIndex, int pageSize, string exampointId)
        {
            #region 获取经典题库查询Josn

            // Paging here is flat and string-typed: pageIndex 2 and pageSize 10 become
            // "pageNum":"2" and "pageSize":"10". The own-bank calls instead use a nested numeric
            // pageInfo. quesOrder is forwarded under the key sortField.
            JObject JP1 = new JObject(
                new JProperty("pageNum", pageIndex.ToString()),
                new JProperty("pageSize", pageSize.ToString()),
                new JProperty("questypeId", questypeId),
                new JProperty("sortField", quesOrder),
                new JProperty("periodId", tc.PeriodId),
                new JProperty("subjectId", tc.SubjectId)
                );
            //一般或复杂
            if (!string.IsNullOrEmpty(level.Id))
            {
                // The degree bounds are added only when level.Id is non-empty. A Difficulty with a
                // null or empty Id leaves the body with no minDegree or maxDegree at all. level
                // itself must not be null, since level.Id is read first.
                JP1.Add(new JProperty("minDegree", level.MinDegree));
                JP1.Add(new JProperty("maxDegree", level.MaxDegree));
            }
            //根据考点Id查询还是章节Id查询
            if (!string.IsNullOrEmpty(exampointId))
            {
                // A non-empty exampointId selects treeType "1" and sends the exam point;
                // tc.ChapterId is then left out. With exampointId null or "", the body uses
                // treeType "2" with the chapter. Exactly one branch runs, so neither key is ever
                // added twice.
                JP1.Add(new JProperty("treeType", "1"));
                JP1.Add(new JProperty("exampointId", exampointId));
            }
            else
            {
                JP1.Add(new JProperty("treeType", "2"));
                JP1.Add(new JProperty("chapterId", tc.ChapterId));
            }
            #endregion
            // The third argument is 30000 here, where the other list calls pass 10000.
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetClassicExerciseList, JP1.ToString(), 30000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<ClassicExercise>();
        }

        /// <summary>
        /// Sends only quesId, with no user or session fields, so AppState.User is never read.
        /// GetQuesAnaly, by contrast, names its key questionId and adds the session fields.
        /// </summary>
        public Analysis GetAnalysisById(string questionId)
        {
            JObject jobj = new JObject(
                new JProperty("quesId", questionId)
                );



            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetQuestionDetailById, jobj.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetData<Analysis>();
        }

        /// <summary>
        /// 获取试题解析
        /// </summary>
        public Analysis GetQuesAnaly(string questionId)
        {
            // The reply is parsed as one Analysis through GetData rather than as a page. A failed
            // call shows only in what GetData returns, since nothing is logged.
            JObject jobj = new JObject(
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("questionId", questionId)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetQuesAnaly, jobj.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetData<Analysis>();
        }

        //  老师已出题目列表
        public PageListAgent<PushedCheck> GetpublishedQuesList(string chapterId, int currPage, int pageSize)
        {
            // Same request shape as GetExamPapersList: user, chapter, session fields and a nested
            // pageInfo. It is posted to PublishedExam and never sends a published filter.
            JObject requery = new JObject(
                 new JProperty("userId", AppState.User.UserId),
                new JProperty("chapterId", chapterId),
              new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );
            var JsonPageInfo = new JObject(
                new JProperty("currPage", currPage),
                new JProperty("pageSize", pageSize)
                );
            requery.Add("pageInfo", JsonPageInfo);
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.PublishedExam, requery.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<PushedCheck>();
        }


        /// <summary>
        /// 添加新题目
        /// </summary>
        public bool AddExercise(TeachingChapter tc, Exercise ex)
        {
            // Chapter, subject and textbook ids and names come from tc, with chapterName taken
            // from tc.ObjectName. Question text, analysis, answer, type and level come from ex
            // unchanged. The author's name and organisation come from AppState.User.
            JObject JP1 = new JObject(
                new JProperty("userId", AppState.User.UserId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("userName", AppState.User.RealName),
                new JProperty("chapterId", tc.ChapterId),
                new JProperty("chapterName", tc.ObjectName),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("subjectName", tc.SubjectName),
                new JProperty("textbookId", tc.TextbookId),
                new JProperty("textbookName", tc.TextbookName),
                new JProperty("type", ex.QuestionType),
                new JProperty("difficulty", ex.Level),
                new JProperty("content", ex.Title),
                new JProperty("analysis", ex.Analysis),
                new JProperty("answer", ex.RightAnswer),
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("orgName", AppState.User.OrgName)
                );
            // Options are attached only when ex.HasOptions is true. Otherwise no optionList key is
            // sent at all, rather than an empty array. When it is true, ex.Options must not be
            // null, or the foreach throws before posting.
            if (ex.HasOptions)//选项模式
            {
                JArray jarr = new JArray();
                foreach (ChoiceItem ci in ex.Options)
                {
                    // Each option becomes {content, orderABC, isRight}. isRight is the string "1"
                    // for a correct option and "0" otherwise, not a JSON boolean. Options keep
                    // their order from ex.Options.
                    JObject jopt = new JObject(
                        new JProperty("content", ci.Content),
                        new JProperty("orderABC", ci.Number),
                        new JProperty("isRight", (ci.IsRight ? "1" : "0"))
                        );
                    jarr.Add(jopt);
                }
                JP1.Add("optionList", jarr);
            }

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.AddQuestion, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            // Errors are logged first, and the caller receives only IsSucceed.
            agent.PrintErrorLog();

            return agent.IsSucceed;
        }

        /// <summary>
        /// 更新题目
        /// </summary>
        public bool UpdateExercise(Exercise ex)
        {
            // Identifies the question by ex.QuestionId and sends only the content fields. Chapter,
            // subject, textbook, author name and organisation are not part of this body.
            JObject JP1 = new JObject(
               new JProperty("userId", AppState.User.UserId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("type", ex.QuestionType),
                new JProperty("difficulty", ex.Level),
                new JProperty("content", ex.Title),
                new JProperty("analysis", ex.Analysis),
                new JProperty("answer", ex.RightAnswer),
                new JProperty("questionId", ex.QuestionId)
                );
            // Uses the same option encoding as AddExercise, isRight included. A format change in
            // one loop has to be copied to the other, or added and edited questions will be sent
            // differently.
            if (ex.HasOptions)//选项模式
            {
                JArray jarr = new JArray();
                foreach (ChoiceItem ci in ex.Options)
                {
                    JObject jopt = new JObject(
                        new JProperty("content", ci.Content),
                        new JProperty("orderABC", ci.Number),
                        new JProperty("isRight", (ci.IsRight ? "1" : "0"))
                        );
                    jarr.Add(jopt);
                }
                JP1.Add("optionList", jarr);
            }

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.UpdateQuestion, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();

            return agent.IsSucceed;
        }

        /// <summary>
        /// 批量删除题目
        /// </summary>
        /// <param name="questionIdList">试题Id列表</param>
        public bool BatDelExercise(List<string> questionIdList)
        {
            // The body is the user and session fields plus questionIdList in list order. An empty
            // list is still posted as an empty array, and a null list throws at the foreach.
            string userId = AppState.User.UserId;
            string ussid = AppState.User.USessionId;

            JObject requery = new JObject(
                new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userId", userId)
                );
            JArray arry = new JArray();
            foreach (string id in questionIdList)
            {
                arry.Add(id);
            }

            requery.Add("questionIdList", arry);

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.DelQuestions, requery.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent.IsSucceed;
        }
        /// <summary>
        /// 批量移动题目
        /// </summary>
        /// <param name="questionIdList">试题Id列表</param>
        /// <param name="chapterId">章节Id</param>
        /// <param name="chapterName">章节名</param>
        public bool BatMoveExercise(List<string> questionIdList, string chapterId, string chapterName)
        {
            string userId = AppState.User.UserId;
            string ussid = AppState.User.USessionId;

            // The target chapter is sent as both id and name, taken from the arguments and not
            // from a TeachingChapter. The code does not check that the two belong together.
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userId", userId),
                new JProperty("chapterId", chapterId),
                new JProperty("chapterName", chapterName)
                );
            JArray arry = new JArray();
            foreach (string id in questionIdList)
            {
                arry.Add(id);
            }

            JP1.Add("questionIdList", arry);

            // Errors are logged here, and success is reported through IsSucceed, as in the other
            // batch question calls.
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.MoveQuestions, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent.IsSucceed;
        }

        /// <summary>
        /// 试题分享
        /// </summary>
        /// <param name="questionId">试题Id</param>
        /// <param name="shareType">分享范围类型-》0:本校 1:区县 2:外校</param>
        public bool ShareExercise(string questionId, string shareType)
        {
            // shareType is a string and is forwarded without parsing or checking against the
            // listed scope codes. The user's area and organisation are sent with it.
            string userId = AppState.User.UserId;
            string ussid = AppState.User.USessionId;
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userId", userId),
                new JProperty("questionId", questionId),
                new JProperty("shareType", shareType),
                new JProperty("areaId", AppState.User.AreaId),
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("orgName", AppState.User.OrgName)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.ShareQuestion, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent.IsSucceed;
        }
        /// <summary>
        /// 修改分享范围
        /// </summary>
        public bool UpdateShareScope(string questionId, string shareType)
        {
            string userId = AppState.User.UserId;
            string ussid = AppState.User.USessionId;
            // Builds exactly the same body as ShareExercise; only the endpoint, UpdatesShareType,
            // differs.
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userId", userId),
                new JProperty("questionId", questionId),
                new JProperty("shareType", shareType),
                new JProperty("areaId", AppState.User.AreaId),
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("orgName", AppState.User.OrgName)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.UpdatesShareType, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent.IsSucceed;
        }

        /// <summary>
        /// 推送题目-》生成一张试卷
        /// </summary>
        public bool PushExercise(TeachingChapter tc, List<string> questionList, List<int> questionScoreList, string pushTitle, List<Class> classList, int questionIdType)
        {
            // Creates and pushes a paper in one request. Header fields come from the session and
            // tc, followed by the question ids, their scores, and the target classes with their
            // students.
            string userId = AppState.User.UserId;
            string userName = AppState.User.RealName;
            string ussid = AppState.User.USessionId;
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("title", pushTitle),
                new JProperty("userId", userId),
                new JProperty("userName", userName),
                new JProperty("chapterId", tc.ChapterId),
                new JProperty("chapterName", tc.ObjectName),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("subjectName", tc.SubjectName),
                new JProperty("textbookId", tc.TextbookId),
                new JProperty("textbookName", tc.TextbookName),
                new JProperty("questionIdType", questionIdType),
                new JProperty("periodId", tc.PeriodId)
                );
            // questionIdList and questionScoreList are written as two separate arrays, each in its
            // list's order, and their counts are never compared. Ids ["a","b"] with scores [5,10]
            // give "questionIdList":["a","b"] and "questionScoreList":[5,10].
            JArray arry = new JArray();
            foreach (string id in questionList)
            {
                arry.Add(id);
            }
            JP1.Add("questionIdList", arry);

            JArray arryScore = new JArray();
            foreach (int id in questionScoreList)
            {
                arryScore.Add(id);
            }

            JP1.Add("questionScoreList", arryScore);

            JArray arryClass = new JArray();
            // Each class is nested with its own studentList of {studentId, studentName} objects. A
            // class whose StudentList is null makes the foreach throw before anything is posted.
            // An empty list sends "studentList":[], and an empty classList sends "classList":[].
            foreach (Class cls in classList)
            {
                JObject jsonCls = new JObject(
                 new JProperty("id", cls.ClassId),
                 new JProperty("name", cls.ClassName)
                );

                JArray arryStus = new JArray();
                foreach (Student stu in cls.StudentList)
                {
                    JObject jsonStu = new JObject(
                     new JProperty("studentId", stu.UserId),
                     new JProperty("studentName", stu.RealName)
                    );

                    arryStus.Add(jsonStu);
                }

                jsonCls.Add("studentList", arryStus);

                arryClass.Add(jsonCls);
            }

            JP1.Add("classList", arryClass);
            // Passes 20000 as the third argument, where most calls here pass 10000. Errors are
            // logged before IsSucceed is returned.
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.PublishExam, JP1.ToString(), 20000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent.IsSucceed;
        }

        /// <summary>
        /// 收藏自定义试题
        /// </summary>
        public JsonResultAgent CollectExercise(string questionId, string quesScore, string favorite)
        {
            // Returns the whole JsonResultAgent instead of a bool, after logging errors, so the
            // caller can read more from the reply than success alone.
            string userId = AppState.User.UserId;
            string userName = AppState.User.RealName;
            string ussid = AppState.User.USessionId;
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userId", userId),
                new JProperty("userName", userName),
                new JProperty("questionId", questionId),
                new JProperty("favorite", favorite), //0收藏 1取消收藏
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("orgName", AppState.User.OrgName)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.FavQuestion, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent;
        }

        /// <summary>
        /// 收藏经典题库题目
        /// </summary>
        public JsonResultAgent CollectClassicExercise(string questionId, string quesScore, TeachingChapter tc)
        {
            // Besides the user and organisation fields, sends the current chapter, subject, period
            // and textbook from tc, with chapterName from tc.ObjectName. tc must not be null.
            string userId = AppState.User.UserId;
            string userName = AppState.User.RealName;
            string ussid = AppState.User.USessionId;
            JObject JP1 = new JObject(
                  new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userId", userId),
                new JProperty("userName", userName),
                new JProperty("questionId", questionId),
                new JProperty("areaId", AppState.User.AreaId),
                new JProperty("orgId", AppState.User.OrgId),
                new JProperty("orgName", AppState.User.OrgName),

                new JProperty("chapterId", tc.ChapterId),
               new JProperty("chapterName", tc.ObjectName),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("subjectName", tc.SubjectName),
                new JProperty("periodId", tc.PeriodId),
                 new JProperty("textbookId", tc.TextbookId),
                new JProperty("textbookName", tc.TextbookName)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.FavClassicExercise, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent;
        }

        /// <summary>
        /// 试卷状态分析
        /// </summary>
        public PushedCheck CompleteStatusAnalysis(string paperId)
        {
            // Posts paperId with the session fields to AnalyzeView and reads back a single
            // PushedCheck. EditExamPaper builds the same body for the same endpoint.
            string ussid = AppState.User.USessionId;
            JObject JP1 = new JObject(
               new JProperty("userSessionId", ussid),
               new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("paperId", paperId)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.AnalyzeView, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetData<PushedCheck>();
        }

        /// <summary>
        /// 获取学生答题分析详情
        /// </summary>
        public Stu_AnalizeDetail AnalyzeDatail(string memberId)
        {
            // Looks up by memberId plus the session fields only. The reply is parsed as one
            // Stu_AnalizeDetail, and nothing is logged.
            JObject JP1 = new JObject(
                new JProperty("userSessionId", AppState.User.USessionId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("memberId", memberId)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.AnalyzeDetail, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetData<Stu_AnalizeDetail>();
        }
        /// <summary>
        /// 删除试卷
        /// </summary>
        public bool DelExam(List<string> questionIdList)
        {
            string ussid = AppState.User.USessionId;

            // No userId is included here, only the session fields.
            JObject JP1 = new JObject(
               new JProperty("userSessionId", ussid),
               new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode)


                );
            JArray arry = new JArray();
            foreach (string id in questionIdList)
            {
                arry.Add(id);
            }

            // The ids passed in questionIdList are sent under the key paperIdList, in list order.
            JP1.Add("paperIdList", arry);

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.DelExam, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent.IsSucceed;

        }

        /// <summary>
        /// 修改试卷标题
        /// </summary>
        public bool UpdatePaperTitle(string paperId, string title)
        {
            // Sends paperId and the new title as given. An empty title is posted unchanged.
            JObject JP1 = new JObject(
                new JProperty("paperId", paperId),
                new JProperty("title", title),
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.UpdatePaperTitle, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);

            agent.PrintErrorLog();
            return agent.IsSucceed;

        }

        /// <summary>
        /// 取得当前章节对应的考点集合
        /// </summary>
        public PageListAgent<QuesPoint> GetExamPointByChapterId(string chapterId, string childNodesFlag)
        {
            // childNodesFlag is forwarded unchanged as a string. The reply is parsed as a page of
            // QuesPoint, although no paging fields are sent.
            JObject JP1 = new JObject(
                new JProperty("chapterId", chapterId),
                new JProperty("childNodesFlag", childNodesFlag),
                 new JProperty("userSessionId", AppState.User.USessionId),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.GetExampointByChapterId, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<QuesPoint>();
        }

        /// <summary>
        /// 判断题目是否被收藏
        /// </summary>
        public JsonResultAgent IsExerciseCollected(string questionId)
        {
            // Returns the raw agent after logging errors. Whether the question is collected must
            // be read from that agent by the caller.
            string userId = AppState.User.UserId;
            string ussid = AppState.User.USessionId;
            JObject requery = new JObject(
                 new JProperty("userSessionId", ussid),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userId", userId),
                new JProperty("questionId", questionId)
                );

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.QuestionHaveFav, requery.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent;
        }

        /// <summary>
        /// 随机查询一道组卷子题目
        /// </summary>
        public PageListAgent<ClassicExercise> RandomQueryQuesList(string questypeId, Difficulty level, TeachingChapter tc, int pageSize, string exampointId, string notIncludeQuesIds)
        {
            #region Josn

            // Unlike GetClassicQuesList, minDegree and maxDegree are always sent. level must not
            // be null, and its bounds are used even when its Id is empty. pageSize is sent as a
            // string, and there is no page number.
            JObject JP1 = new JObject(
                new JProperty("pageSize", pageSize.ToString()),
                new JProperty("questypeId", questypeId),
                new JProperty("periodId", tc.PeriodId),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("minDegree", level.MinDegree),
                new JProperty("maxDegree", level.MaxDegree)
                );
            //根据考点Id查询还是章节Id查询
            if (!string.IsNullOrEmpty(exampointId))
            {
                // Chooses between exam point and chapter with the same rule as GetClassicQuesList:
                // a non-empty exampointId gives treeType "1", and anything else gives "2" with
                // tc.ChapterId.
                JP1.Add(new JProperty("treeType", "1"));
                JP1.Add(new JProperty("exampointId", exampointId));
            }
            else
            {
                JP1.Add(new JProperty("treeType", "2"));
                JP1.Add(new JProperty("chapterId", tc.ChapterId));
            }
            //要排除的试题Id
            if (!string.IsNullOrEmpty(notIncludeQuesIds))
            {
                // notIncludeQuesIds is one string passed through unsplit. It is added only when
                // non-empty, so null or "" leaves the key out.
                JP1.Add(new JProperty("notIncludeQuesIds", notIncludeQuesIds));
            }
            #endregion
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.RandomQuery, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<ClassicExercise>();
        }

        /// <summary>
        /// 查询难度比例Count
        /// </summary>
        public PageListAgent<Difficulty> QueryCount(string questypeId, List<Difficulty> degreeList, TeachingChapter tc, string exampointId)
        {
            #region Josn

            // Requests counts for every band in degreeList in a single call. The reply is parsed
            // back as a page of Difficulty items. The tree choice below follows the same exam
            // point or chapter rule as the other classic queries.
            JObject JP1 = new JObject(
                new JProperty("questypeId", questypeId),
                new JProperty("periodId", tc.PeriodId),
                new JProperty("subjectId", tc.SubjectId)
                );
            //根据考点Id查询还是章节Id查询
            if (!string.IsNullOrEmpty(exampointId))
            {
                JP1.Add(new JProperty("treeType", "1"));
                JP1.Add(new JProperty("exampointId", exampointId));
            }
            else
            {
                JP1.Add(new JProperty("treeType", "2"));
                JP1.Add(new JProperty("chapterId", tc.ChapterId));
            }
            JArray arry = new JArray();
            // Each band becomes {id, minDegree, maxDegree} in list order. An empty degreeList
            // sends "degreeList":[], while a null one throws before posting.
            foreach (Difficulty deget in degreeList)
            {
                JObject dif = new JObject(
                    new JProperty("id", deget.Id),
                    new JProperty("minDegree", deget.MinDegree),
                    new JProperty("maxDegree", deget.MaxDegree)
                    );
                arry.Add(dif);
            }
            JP1.Add(new JProperty("degreeList", arry));

            #endregion
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.QueryCount, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<Difficulty>();
        }

        /// <summary>
        /// 换一换试题
        /// </summary>
        public PageListAgent<ClassicExercise> ChangeQuestion(string questypeId, float currDegree, string changeType, TeachingChapter tc, string notIncludeQuesIds)
        {
            #region Josn

            // Always uses the chapter, with no treeType or exam point. notIncludeQuesIds is always
            // sent, so null becomes a JSON null. currDegree goes as the float passed in, and
            // changeType is forwarded unchanged.
            JObject JP1 = new JObject(
                new JProperty("changeType", changeType),
                new JProperty("questypeId", questypeId),
                new JProperty("periodId", tc.PeriodId),
                new JProperty("chapterId", tc.ChapterId),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("currDegree", currDegree),
                new JProperty("notIncludeQuesIds", notIncludeQuesIds)
                );

            #endregion
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.ChangeQues, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<ClassicExercise>();
        }


        /// <summary>
        /// 一键组卷
        /// </summary>
        public PageListAgent<ClassicExercise> RandomSixQuestions(string questypeId, TeachingChapter tc)
        {
            #region Josn

            // Sends only the question type plus the period, chapter and subject from tc. No count,
            // paging, difficulty or session field is in the body.
            JObject JP1 = new JObject(
                new JProperty("questypeId", questypeId),
                new JProperty("periodId", tc.PeriodId),
                 new JProperty("chapterId", tc.ChapterId),
                new JProperty("subjectId", tc.SubjectId)
                );


            #endregion
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.RandomQuestion, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<ClassicExercise>();
        }


        /// <summary>
        /// 纠错申请
        /// </summary>
        public bool SubmitExerciseErrInfo(string questionId, TeachingChapter tc, string businessType, string errorTypeId, string errDescription)
        {
            #region Josn

            // chapterName comes from tc.ChapterName here, while AddExercise, PushExercise and
            // CollectClassicExercise read tc.ObjectName for the same key.
            JObject JP1 = new JObject(
                new JProperty("questionId", questionId),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("businessType", businessType),
                new JProperty("errorTypeId", errorTypeId),
                new JProperty("content", errDescription),
                new JProperty("account", AppState.User.UserName),
                new JProperty("realName", AppState.User.RealName),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("chapterId", tc.ChapterId),
                new JProperty("chapterName", tc.ChapterName),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("subjectName", tc.SubjectName),
                new JProperty("textbookId", tc.TextbookId),
                new JProperty("textbookName", tc.TextbookName),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );

            #endregion
            // Success is read through CheckIsSucceed and nothing is logged here. "account" is
            // AppState.User.UserName, while "realName" is AppState.User.RealName.
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.SaveQuestionErrorRec, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.CheckIsSucceed;
        }

        /// <summary>
        /// 我的试卷页面表格列表
        /// </summary>
        /// <param name="chapterId">The chapter identifier.</param>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="publishStatus">0:未发布；1：已发布</param>
        /// <returns></returns>
        public PageListAgent<PushedCheck> GetExamPapersList(string chapterId, int currPage, int pageSize, int publishStatus)
        {
            #region 获取试卷Josn
            // Paging follows the nested pageInfo form used by the own-bank calls.
            JObject JP1 = new JObject(
                   new JProperty("userId", AppState.User.UserId),
                new JProperty("chapterId", chapterId),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );
            var JsonPageInfo = new JObject(
                new JProperty("currPage", currPage),
                new JProperty("pageSize", pageSize)
                );
            JP1.Add("pageInfo", JsonPageInfo);
            // published is added only for 0 or 1. Any other value, such as -1 or 2, leaves the key
            // out of the body.
            if (publishStatus == 0 || publishStatus == 1)
            {
                JP1.Add(new JProperty("published", publishStatus));
            }

            #endregion
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.ExamPapersList, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<PushedCheck>();
        }


        /// <summary>
        /// 保存试卷
        /// </summary>
        public bool SaveExamPaper(int questionIdType, TeachingChapter tc, string title, List<string> questionList, List<int> questionScoreList)
        {
            // Saves without publishing. It sends the same question and score arrays as
            // PushExercise but no class list and no periodId. chapterName comes from
            // tc.ChapterName.
            JObject JP1 = new JObject(
                 new JProperty("questionIdType", questionIdType),
                new JProperty("title", title),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("userName", AppState.User.RealName),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("chapterId", tc.ChapterId),
               new JProperty("chapterName", tc.ChapterName),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("subjectName", tc.SubjectName),
                new JProperty("textbookId", tc.TextbookId),
                new JProperty("textbookName", tc.TextbookName),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );
            JArray arry = new JArray();
            foreach (string id in questionList)
            {
                arry.Add(id);
            }
            JP1.Add("questionIdList", arry);

            JArray arryScore = new JArray();
            foreach (int id in questionScoreList)
            {
                arryScore.Add(id);
            }
            JP1.Add("questionScoreList", arryScore);

            // Success is read through CheckIsSucceed, and nothing is logged here.
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.SaveExamPaper, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);

            return agent.CheckIsSucceed;
        }


        /// <summary>
        /// 列表 我的试卷 发布
        /// </summary>
        public bool PublishExamPaperInList(string paperId, List<Class> classList)
        {
            string ussid = AppState.User.USessionId;
            // Publishes an existing paper by paperId. Only the session fields, paperId and the
            // nested class and student arrays are sent; the questions are not.
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("paperId", paperId)
                );
            // Class and student nesting matches PushExercise: {id, name, studentList:[{studentId,
            // studentName}]}. A null StudentList throws before posting.
            JArray arryClass = new JArray();
            foreach (Class cls in classList)
            {
                JObject jsonCls = new JObject(
                 new JProperty("id", cls.ClassId),
                 new JProperty("name", cls.ClassName)
                );

                JArray arryStus = new JArray();
                foreach (Student stu in cls.StudentList)
                {
                    JObject jsonStu = new JObject(
                     new JProperty("studentId", stu.UserId),
                     new JProperty("studentName", stu.RealName)
                    );

                    arryStus.Add(jsonStu);
                }

                jsonCls.Add("studentList", arryStus);

                arryClass.Add(jsonCls);
            }

            JP1.Add("classList", arryClass);
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.PublishExamPaperInList, JP1.ToString(), 20000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);

            return agent.CheckIsSucceed;
        }


        /// <summary>
        /// 导入习题
        /// </summary>
        /// <param name="fileUrl">文件路径</param>
        public string ImportExercises(string fileUrl, TeachingChapter tc, Action<int> progressAction)
        {
            // Builds form fields in a NameValueCollection rather than a JSON body. They are passed
            // with the file to HttpHelper.HttpUploadFile, not to HttpHelperEx.HttpPost.
            NameValueCollection nameValueCollection = new NameValueCollection();
            nameValueCollection.Add("userId", AppState.User.UserId);
            nameValueCollection.Add("userName", AppState.User.RealName);
            nameValueCollection.Add("orgId", AppState.User.OrgId);
            nameValueCollection.Add("orgName", AppState.User.OrgName);
            nameValueCollection.Add("areaId", AppState.User.AreaId);
            nameValueCollection.Add("chapterId", tc.ChapterId);
            nameValueCollection.Add("chapterName", tc.ObjectName);
            nameValueCollection.Add("subjectId", tc.SubjectId);
            nameValueCollection.Add("subjectName", tc.SubjectName);
            nameValueCollection.Add("textbookId", tc.TextbookId);
            nameValueCollection.Add("textbookName", tc.TextbookName);
            nameValueCollection.Add("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode);
            nameValueCollection.Add("userSessionId", AppState.User.USessionId);
            nameValueCollection.Add("platformCode", AppState.User.PlatformCode);

            // The file at fileUrl is sent under the field name docFile. progressAction is handed
            // through unchanged, and the returned string goes back to the caller without parsing.
            return HttpHelper.HttpUploadFile(AppConfig.ImportExercise, fileUrl, "docFile", nameValueCollection, progressAction);
        }

        /// <summary>
        /// 通过paperId获取当前试卷的历史推送试卷列表
        /// </summary>
        public PageListAgent<PushedCheck> QueryHistoryPush(string paperId, int pageIndex, int pageSize)
        {
            string ussid = AppState.User.USessionId;
            // Posts paperId with the session fields and a nested pageInfo to
            // ListExamPaperByOriginalId. The reply is parsed as a page of PushedCheck.
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("paperId", paperId)
               );
            JObject JP2 = new JObject(
                 new JProperty("currPage", pageIndex),
                 new JProperty("pageSize", pageSize)
                );
            JP1.Add("pageInfo", JP2);
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.ListExamPaperByOriginalId, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetPageData<PushedCheck>();
        }

        /// <summary>
        /// 批量移动试卷
        /// </summary>
        /// <param name="paperIdList">试卷Id列表</param>
        /// <param name="chapterId">章节Id</param>
        /// <param name="chapterName">章节名</param>
        public bool BatMoveExamPaper(List<string> paperIdList, string chapterId, string chapterName)
        {
            string ussid = AppState.User.USessionId;

            // Unlike BatMoveExercise, no userId is sent. The target chapter id and name come from
            // the arguments, and paperIdList keeps list order.
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                 new JProperty("chapterId", chapterId),
                new JProperty("chapterName", chapterName)
                );
            JArray arry = new JArray();
            foreach (string id in paperIdList)
            {
                arry.Add(id);
            }

            JP1.Add("paperIdList", arry);

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.MoveExamPaper, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            agent.PrintErrorLog();
            return agent.IsSucceed;
        }


        /// <summary>
        /// Builds the same body as CompleteStatusAnalysis and posts it to the same AnalyzeView
        /// endpoint. The reply is parsed into a PushedCheck in the same way.
        /// </summary>
        public PushedCheck EditExamPaper(string paperId)
        {
            string ussid = AppState.User.USessionId;
            JObject JP1 = new JObject(
               new JProperty("userSessionId", ussid),
               new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("paperId", paperId)
                );
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.AnalyzeView, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);
            return agent.GetData<PushedCheck>();
        }

        /// <summary>
        /// 保存试卷 --列表我的试卷编辑
        /// </summary>
        public bool SaveExamPaperInUpdate(string paperId, int questionIdType, TeachingChapter tc, string title, List<string> questionList, List<int> questionScoreList)
        {
            // Like SaveExamPaper, but it names the paper by paperId and also sends tc.PeriodId.
            // chapterName still comes from tc.ChapterName.
            JObject JP1 = new JObject(
                new JProperty("paperId", paperId),
                 new JProperty("questionIdType", questionIdType),
                new JProperty("title", title),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("userName", AppState.User.RealName),
                new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("chapterId", tc.ChapterId),
               new JProperty("chapterName", tc.ChapterName),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("subjectName", tc.SubjectName),
                new JProperty("textbookId", tc.TextbookId),
                new JProperty("textbookName", tc.TextbookName),
                new JProperty("periodId", tc.PeriodId),
                 new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("userSessionId", AppState.User.USessionId)
                );
            // Ids and scores are again two independent arrays in list order, with no check that
            // their counts match.
            JArray arry = new JArray();
            foreach (string id in questionList)
            {
                arry.Add(id);
            }
            JP1.Add("questionIdList", arry);

            JArray arryScore = new JArray();
            foreach (int id in questionScoreList)
            {
                arryScore.Add(id);
            }
            JP1.Add("questionScoreList", arryScore);

            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.SaveExamPaperInUpdate, JP1.ToString(), 10000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);

            return agent.CheckIsSucceed;
        }



        /// <summary>
        /// 更新 --列表我的试卷发布
        /// </summary>
        public bool PublishExamPaperInUpdate(string paperId, List<Class> classList, int questionIdType, TeachingChapter tc, string title, List<string> questionList, List<int> questionScoreList)
        {
            string ussid = AppState.User.USessionId;
            // Sends everything SaveExamPaperInUpdate sends together with the class list, all in
            // one request. Paper contents and publish targets are therefore posted together.
            JObject JP1 = new JObject(
                 new JProperty("userSessionId", ussid),
                 new JProperty("platformCode", AppState.User.PlatformCode),
                new JProperty("loginPlatformCode", AppState.User.PlatformData.LoginPlantFormCode),
                new JProperty("paperId", paperId),
                 new JProperty("questionIdType", questionIdType),
                new JProperty("title", title),
                new JProperty("userId", AppState.User.UserId),
                new JProperty("userName", AppState.User.RealName),
                new JProperty("chapterId", tc.ChapterId),
               new JProperty("chapterName", tc.ChapterName),
                new JProperty("subjectId", tc.SubjectId),
                new JProperty("subjectName", tc.SubjectName),
                new JProperty("textbookId", tc.TextbookId),
                new JProperty("textbookName", tc.TextbookName),
                new JProperty("periodId", tc.PeriodId)
                );
            JArray arry = new JArray();
            foreach (string id in questionList)
            {
                arry.Add(id);
            }
            JP1.Add("questionIdList", arry);

            JArray arryScore = new JArray();
            foreach (int id in questionScoreList)
            {
                arryScore.Add(id);
            }
            JP1.Add("questionScoreList", arryScore);

            // Same class and student nesting as PushExercise. A null StudentList on any class
            // throws before the request is posted.
            JArray arryClass = new JArray();
            foreach (Class cls in classList)
            {
                JObject jsonCls = new JObject(
                 new JProperty("id", cls.ClassId),
                 new JProperty("name", cls.ClassName)
                );

                JArray arryStus = new JArray();
                foreach (Student stu in cls.StudentList)
                {
                    JObject jsonStu = new JObject(
                     new JProperty("studentId", stu.UserId),
                     new JProperty("studentName", stu.RealName)
                    );

                    arryStus.Add(jsonStu);
                }

                jsonCls.Add("studentList", arryStus);

                arryClass.Add(jsonCls);
            }

            JP1.Add("classList", arryClass);


            // Passes 20000 as the third argument, as the other calls with class lists do. Success
            // is read through CheckIsSucceed, and nothing is logged.
            JsonResultAgent agent = HttpHelperEx.HttpPost(AppConfig.PublishExamPaperInUpdate, JP1.ToString(), 20000, HttpHelperEx.HTTP_CONTENTTYPE_JSON);

            return agent.CheckIsSucceed;
        }
    }
}
