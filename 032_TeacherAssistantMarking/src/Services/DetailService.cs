/*
 * Wraps exam and marking endpoints in static async calls. Each call builds a URI from
 * Argument.Current plus its own values and passes it to one of four private helpers. The helpers
 * send the request through one shared HttpClient and convert the reply into a RequestResult. They
 * never let an exception escape: a failure or empty reply becomes a result with code "Failed", a
 * message naming the URL, and default data. Callers therefore check IsSuccess rather than catching
 * exceptions.
 */
using MireRa.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Properties;

namespace TeacherAssistant.Marking.Services
{
	internal static class DetailService
	{
		/// <summary>
		/// Every call shares this client. It is created once in the static constructor, so the base
		/// address is read from settings only when the class is first used.
		/// </summary>
		private static readonly HttpClient httpClient;

		static DetailService()
		{
			DetailService.httpClient = new HttpClient();
			// Every request URI here begins with "/", so it resolves against the host root of this
			// address, and any path part in the setting is dropped for these requests.
			DetailService.httpClient.BaseAddress = new Uri(Settings.Default.BaseAddress);
		}

		internal static async Task<RequestResult<ExamBaseInfoModel>> SelectExamByExamIdHideAsync()
		{
			// Argument.Current is formatted into the query, so its ToString must produce a query
			// string without a leading "?".
			return await DetailService.GetAsync<ExamBaseInfoModel>(string.Format("/normal-exam-service/exam/selectExamByExamIdHide?{0}", Argument.Current));
		}

		internal static async Task<RequestResult<List<QuestionsModel>>> GetQuestionsDetailAsync()
		{
			return await DetailService.GetAsync<List<QuestionsModel>>(string.Format("/normal-marking-service/native/markTasks?{0}", Argument.Current));
		}

		internal static async Task<RequestResult<List<ExamClassInfoModel>>> GetClassesDetailAsync()
		{
			// The exam and platform identifiers are sent twice: once in the query and once in a
			// JSON body.
			return await DetailService.PostAsync<List<ExamClassInfoModel>>(string.Format("/normal-exam-service/examinee/queryClazzByExaminee?{0}", Argument.Current), new StringContent(JsonConvert.SerializeObject(new
			{
				ExamID = Argument.Current.ExamID,
				PlatformCode = Argument.Current.PlatformCode
			}), Encoding.UTF8, "application/json"));
		}

		internal static async Task<RequestResult<List<ExamClassInfoModel>>> GetStusDetailAsync(string classid, int type)
		{
			// ToQueryString receives the extra pairs with their leading "&". For example, classid
			// "c1" and type 2 give "&classId=c1&type=2", which is added to the shared query.
			return await DetailService.GetAsync<List<ExamClassInfoModel>>("/normal-marking-service/scoringMark/queryCtProgressByPeople?" + Argument.Current.ToQueryString(string.Format("&classId={0}&type={1}", classid, type)));
		}

		internal static async Task<RequestResult<List<ExamClassInfoModel>>> GetKGStusDetailAsync(string classid)
		{
			return await DetailService.GetAsync<List<ExamClassInfoModel>>("/normal-marking-service/scoringMark/queryStudentSubmitProgressByClassId?" + Argument.Current.ToQueryString("&classId=" + classid));
		}

		internal static async Task<RequestResult<AutoMarkModel>> AutoMarkAsync(string answerSheetItemId)
		{
			return await DetailService.GetAsync<AutoMarkModel>("/normal-marking-service/scoringMark/autoMark?" + Argument.Current.ToQueryString("&answerSheetItemId=" + answerSheetItemId));
		}

		internal static async Task<RequestResult> GenerateReportAsync(string subjectid, bool isSync, ReportLevelModel reportLevel = null)
		{
			// The body is given as a plain anonymous object. isSync true sends SyncType 1,
			// otherwise 2. A given reportLevel travels as a JSON string inside PlanLevelContent,
			// and a null one as an empty string.
			return await DetailService.PostAsync("/normal-marking-service/scoringMark/generateReportPost", new
			{
				ExamId = Argument.Current.ExamID,
				PlatformCode = Argument.Current.PlatformCode,
				PersonId = Argument.Current.PersonID,
				SubjectId = subjectid,
				SchoolId = Argument.Current.OrgaID,
				SyncType = (isSync ? 1 : 2),
				PlanLevelContent = (reportLevel != null) ? JsonConvert.SerializeObject(reportLevel) : string.Empty
			});
		}

		internal static async Task<RequestResult<int>> CheckAnswerAsync()
		{
			// On failure Data is default(int), which is 0, so a caller must check IsSuccess before
			// reading the count.
			return await DetailService.GetAsync<int>(string.Format("/normal-marking-service/scoringMark/checkAnswer?{0}", Argument.Current));
		}

		internal static async Task<RequestResult> ReceivingPapersAsync()
		{
			return await DetailService.GetAsync(string.Format("/normal-exam-service/exam/receivingPapers?{0}", Argument.Current));
		}

		internal static async Task<RequestResult> OpenAllReviewsAsync()
		{
			return await DetailService.PostAsync(string.Format("/normal-marking-service/openAllReviews?{0}", Argument.Current), new StringContent(JsonConvert.SerializeObject(new
			{
				ExamID = Argument.Current.ExamID,
				PlatformCode = Argument.Current.PlatformCode
			}), Encoding.UTF8, "application/json"));
		}

		internal static async Task<RequestResult> AllAutoMarkAsync(int flag)
		{
			return await DetailService.GetAsync("/normal-marking-service/scoringMark/allAutoMark?" + Argument.Current.ToQueryString(string.Format("&flag={0}", flag)));
		}

		internal static async Task<RequestResult> EnglishCompositionMarkAsync(string answerSheetItemId)
		{
			// Besides the shared query, the organisation id is sent as orgId along with the item
			// id. The next two calls build their queries the same way.
			return await DetailService.GetAsync("/normal-marking-service/scoringMark/englishCompositionMark?" + Argument.Current.ToQueryString("&orgId=" + Argument.Current.OrgaID + "&answerSheetItemId=" + answerSheetItemId));
		}

		internal static async Task<RequestResult<CompositionMarkModel>> CheckRemainingAmountAsync(string answerSheetItemId)
		{
			return await DetailService.GetAsync<CompositionMarkModel>("/normal-marking-service/scoringMark/checkRemainingAmount?" + Argument.Current.ToQueryString("&orgId=" + Argument.Current.OrgaID + "&answerSheetItemId=" + answerSheetItemId));
		}

		internal static async Task<RequestResult<CompositionMarkModel>> CompositionMarkResultAsync(string answerSheetItemId)
		{
			return await DetailService.GetAsync<CompositionMarkModel>("/normal-marking-service/scoringMark/compositionMarkResult?" + Argument.Current.ToQueryString("&orgId=" + Argument.Current.OrgaID + "&answerSheetItemId=" + answerSheetItemId));
		}

		/// <summary>
		/// Non-generic GET helper. A null reply from the client is replaced by a "Failed" result
		/// whose message carries the URL. An exception is logged as a warning and turned into a
		/// "Failed" result holding the URL and the exception message.
		/// </summary>
		private static async Task<RequestResult> GetAsync(string requestUri)
		{
			try
			{
				RequestResult requestResult;
				if ((requestResult = await DetailService.httpClient.GetAsync<RequestResult>(requestUri, null)) == null)
				{
					requestResult = new RequestResult("Failed", "Url:" + requestUri + ",返回结果为空!");
				}
				return requestResult;
			}
			catch (Exception ex)
			{
				Log<Default>.Warn("向“" + requestUri + "” GET 发送请求时产生异常：", ex);
				return new RequestResult("Failed", "Url:" + requestUri + ",\r\n" + ex.Message);
			}
		}

		/// <summary>
		/// Works like the non-generic GET, but the result carries a typed Data. Data is
		/// default(TResult), for example null for lists, whenever a "Failed" result is built here.
		/// </summary>
		private static async Task<RequestResult<TResult>> GetAsync<TResult>(string requestUri)
		{
			try
			{
				RequestResult<TResult> requestResult;
				if ((requestResult = await DetailService.httpClient.GetAsync<RequestResult<TResult>>(requestUri, null)) == null)
				{
					requestResult = new RequestResult<TResult>("Failed", "Url:" + requestUri + ",返回结果为空!", default(TResult));
				}
				return requestResult;
			}
			catch (Exception ex)
			{
				Log<Default>.Warn("向“" + requestUri + "” GET 发送请求时产生异常：", ex);
				return new RequestResult<TResult>("Failed", "Url:" + requestUri + ",\r\n" + ex.Message, default(TResult));
			}
		}

		/// <summary>
		/// POST helper. The body is made from parameters by ToStringContent. Parameters is
		/// serialized again with Json.NET only for the empty-reply message and the warning log.
		/// </summary>
		private static async Task<RequestResult> PostAsync(string requestUri, object parameters)
		{
			try
			{
				RequestResult requestResult;
				if ((requestResult = await DetailService.httpClient.PostAsync<RequestResult>(requestUri, parameters.ToStringContent(), null)) == null)
				{
					requestResult = new RequestResult("Failed", string.Concat(new string[]
					{
						"Url:",
						requestUri,
						",\r\nPara:",
						JsonConvert.SerializeObject(parameters),
						",返回结果为空!"
					}));
				}
				return requestResult;
			}
			catch (Exception ex)
			{
				Log<Default>.Warn("向“" + requestUri + "” POST 发送 " + JsonConvert.SerializeObject(parameters) + " 请求时产生异常：", ex);
				return new RequestResult("Failed", "Url:" + requestUri + ",\r\n" + ex.Message);
			}
		}

		/// <summary>
		/// Typed counterpart of the POST helper above, with default(TResult) as Data on each
		/// failure path.
		/// </summary>
		private static async Task<RequestResult<TResult>> PostAsync<TResult>(string requestUri, object parameters)
		{
			try
			{
				RequestResult<TResult> requestResult;
				if ((requestResult = await DetailService.httpClient.PostAsync<RequestResult<TResult>>(requestUri, parameters.ToStringContent(), null)) == null)
				{
					requestResult = new RequestResult<TResult>("Failed", string.Concat(new string[]
					{
						"Url:",
						requestUri,
						",\r\nPara:",
						JsonConvert.SerializeObject(parameters),
						",返回结果为空!"
					}), default(TResult));
				}
				return requestResult;
			}
			catch (Exception ex)
			{
				Log<Default>.Warn("向“" + requestUri + "” POST 发送 " + JsonConvert.SerializeObject(parameters) + " 请求时产生异常：", ex);
				return new RequestResult<TResult>("Failed", "Url:" + requestUri + ",\r\n" + ex.Message, default(TResult));
			}
		}

		internal static async Task<RequestResult<List<EachMarkModel>>> GetStudentMarkList(string classId)
		{
			// These three student calls write examId, personId and clazzId into the query by hand
			// instead of using the shared query of Argument.Current.
			return await DetailService.GetAsync<List<EachMarkModel>>("/normal-marking-service/scoringMark/student/studentMarkList?examId=" + Argument.Current.ExamID + "&personId=" + Argument.Current.PersonID + "&clazzId=" + classId);
		}

		internal static async Task<RequestResult> BreakStudentMutualMark(string classId)
		{
			return await DetailService.GetAsync("/normal-marking-service/scoringMark/student/breakStudentMutualMark?examId=" + Argument.Current.ExamID + "&personId=" + Argument.Current.PersonID + "&clazzId=" + classId);
		}

		internal static async Task<RequestResult> BreakStudentSelfMark(string classId)
		{
			return await DetailService.GetAsync("/normal-marking-service/scoringMark/student/breakStudentSelfMark?examId=" + Argument.Current.ExamID + "&personId=" + Argument.Current.PersonID + "&clazzId=" + classId);
		}
	}
}
