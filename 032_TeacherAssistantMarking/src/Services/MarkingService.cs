/*
 * Wraps the scoring-mark endpoints used while marking: reading papers, their history and class
 * progress, and posting scores, graffiti marks and annotations. Every call goes through one
 * HttpClient rooted at the scoring-mark path, so request URIs are relative names such as
 * "getExamPaper?...". Private GET and POST helpers turn exceptions into RequestResult values with
 * code "Failed" and the exception message, so the public methods return results rather than throw.
 * GetNowAsync alone returns null on failure.
 */
using MireRa.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Properties;

namespace TeacherAssistant.Marking.Services
{
	internal static class MarkingService
	{
		private static readonly HttpClient httpClient;

		static MarkingService()
		{
			MarkingService.httpClient = new HttpClient();
			// The base ends with "/", so a relative URI like "addGraffiti" resolves to
			// .../normal-marking-service/scoringMark/addGraffiti. Without the slash the last path
			// segment would be replaced.
			MarkingService.httpClient.BaseAddress = new Uri(Settings.Default.BaseAddress + "/normal-marking-service/scoringMark/");
		}

		internal static async Task<DateTime?> GetNowAsync()
		{
			try
			{
				// A HEAD request is sent and only the response Date header is read. The TickCount
				// value makes the query differ between calls.
				DateTimeOffset? date = (await MarkingService.httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Head, string.Format("?t={0}", Environment.TickCount)), HttpCompletionOption.ResponseHeadersRead)).Headers.Date;
				if (date.HasValue)
				{
					DateTimeOffset valueOrDefault = date.GetValueOrDefault();
					// The header's offset time is converted to the machine's local time zone. A
					// reply without a Date header, or any exception (logged as an error), yields
					// null.
					return new DateTime?(valueOrDefault.LocalDateTime);
				}
			}
			catch (Exception ex)
			{
				Log<Default>.Error("获取服务器时间时产生异常：", ex);
			}
			return null;
		}

		internal static async Task<IRequestResult<ReadOnlyCollection<Raw>>> GetRawAsync(string sheetID)
		{
			// Unlike the calls that use ToQueryString, this one sends only examId, sheetId and a
			// TickCount value.
			return await MarkingService.GetAsync<ReadOnlyCollection<Raw>>(string.Format("getExamPaper?examId={0}&sheetId={1}&t={2}", Argument.Current.ExamID, sheetID, Environment.TickCount));
		}

		internal static async Task<IRequestResult<Paper>> GetPaperAsync(ExamType examType, string sheetID, bool byPerson)
		{
			return await MarkingService.GetAsync<Paper>(MarkingService.GetRequestUriForPaper(examType, sheetID, byPerson));
		}

		internal static async Task<IRequestResult<ReadOnlyCollection<Paper>>> GetHistoryAsync(ExamType examType, string sheetID, bool byPerson)
		{
			return await MarkingService.GetAsync<ReadOnlyCollection<Paper>>(MarkingService.GetRequestUriForHistory(examType, sheetID, byPerson));
		}

		internal static async Task<IRequestResult<ReadOnlyCollection<Examination>>> GetExaminationsAsync()
		{
			return await MarkingService.GetAsync<ReadOnlyCollection<Examination>>("queryCtProgressByMarkItem?" + Argument.Current.ToQueryString());
		}

		internal static async Task<IRequestResult<ReadOnlyCollection<ClassInfo>>> GetClassesAsync(string platformCode, string examID, int type)
		{
			// The platform and exam come from the arguments here, not from Argument.Current.
			return await MarkingService.GetAsync<ReadOnlyCollection<ClassInfo>>(string.Format("queryCtProgressByPeople?type={0}&examId={1}&platformCode={2}", type, examID, platformCode));
		}

		internal static async Task<IRequestResult> SubmitAsync(Submit submit, bool review)
		{
			return await MarkingService.PostAsync(review ? "reSubmit" : "reSubmit", submit);
		}

		/// <summary>
		/// Saves the marks (right, wrong, circle ...) placed on a paper.
		/// </summary>
		internal static async Task<IRequestResult> SaveGraffitisAsync(System.Collections.Generic.IList<Graffiti> graffitis)
		{
			return await MarkingService.PostAsync("addGraffiti", graffitis);
		}

		/// <summary>
		/// Saves the text notes placed on a paper.
		/// </summary>
		internal static async Task<IRequestResult> SaveAnnotationsAsync(GraffitiAdds annotations)
		{
			return await MarkingService.PostAsync("addAnnotation", annotations);
		}

		private static string GetRequestUriForPaper(ExamType examType, string sheetID, bool byPerson)
		{
			string result;
			// Picks the endpoint by exam type. 网阅 always uses the ...Web item endpoint. 在线 uses
			// sheetId when byPerson is true and answerSheetItemId otherwise. Any other type
			// returns null.
			if (examType != ExamType.网阅)
			{
				if (examType != ExamType.在线)
				{
					result = null;
				}
				else if (byPerson)
				{
					result = "getByPerson?" + Argument.Current.ToQueryString("&sheetId=" + sheetID);
				}
				else
				{
					result = "getByAnswerSheetItemId?" + Argument.Current.ToQueryString("&answerSheetItemId=" + sheetID);
				}
			}
			else
			{
				result = "getByAnswerSheetItemIdWeb?" + Argument.Current.ToQueryString("&answerSheetItemId=" + sheetID);
			}
			return result;
		}

		private static string GetRequestUriForHistory(ExamType examType, string sheetID, bool byPerson)
		{
			string result;
			if (examType != ExamType.网阅)
			{
				if (examType != ExamType.在线)
				{
					result = null;
				}
				else if (byPerson)
				{
					// Each history variant adds isAdditionalGraffiti=0. The branching by exam type
					// and byPerson matches GetRequestUriForPaper.
					result = "getHistoryByPeople?" + Argument.Current.ToQueryString("&sheetId=" + sheetID + "&isAdditionalGraffiti=0");
				}
				else
				{
					result = "getHistoryByAnswerSheetItemId?" + Argument.Current.ToQueryString("&answerSheetItemId=" + sheetID + "&isAdditionalGraffiti=0");
				}
			}
			else
			{
				result = "getHistoryByAnswerSheetItemIdWeb?" + Argument.Current.ToQueryString("&answerSheetItemId=" + sheetID + "&isAdditionalGraffiti=0");
			}
			return result;
		}

		private static async Task<RequestResult> GetAsync(string requestUri)
		{
			RequestResult result;
			try
			{
				result = await MarkingService.httpClient.GetAsync<RequestResult>(requestUri, null);
			}
			catch (Exception ex)
			{
				// The exception is not logged here; only its message is kept in the "Failed"
				// result.
				result = new RequestResult("Failed", ex.Message);
			}
			return result;
		}

		private static async Task<RequestResult<TResult>> GetAsync<TResult>(string requestUri)
		{
			RequestResult<TResult> result;
			try
			{
				result = await MarkingService.httpClient.GetAsync<RequestResult<TResult>>(requestUri, null);
			}
			catch (Exception ex)
			{
				Log<Default>.Warn("向“" + requestUri + "”发送（GET）请求时产生异常：", ex);
				result = new RequestResult<TResult>("Failed", ex.Message, default(TResult));
			}
			return result;
		}

		private static async Task<RequestResult> PostAsync(string requestUri, object parameters)
		{
			RequestResult result;
			try
			{
				result = await MarkingService.httpClient.PostAsync<RequestResult>(requestUri, parameters.ToStringContent(), null);
			}
			catch (Exception ex)
			{
				// The parameters are serialized again with Json.NET only so the warning shows what
				// was posted.
				Log<Default>.Warn("向“" + requestUri + "”发送（POST）" + JsonConvert.SerializeObject(parameters) + " 请求时产生异常：", ex);
				result = new RequestResult("Failed", ex.Message);
			}
			return result;
		}

		private static async Task<RequestResult<TResult>> PostAsync<TResult>(string requestUri, object parameters)
		{
			RequestResult<TResult> result;
			try
			{
				result = await MarkingService.httpClient.PostAsync<RequestResult<TResult>>(requestUri, parameters.ToStringContent(), null);
			}
			catch (Exception ex)
			{
				// No log entry is written here; only the exception message is kept.
				result = new RequestResult<TResult>("Failed", ex.Message, default(TResult));
			}
			return result;
		}
	}
}
