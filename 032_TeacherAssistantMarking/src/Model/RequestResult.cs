/*
 * Holds a server reply parsed by Json.NET: the constructor maps the JSON fields retCode, msg and
 * result onto Result, Desc and Data, and derives IsSuccess from the code.
 */
using Newtonsoft.Json;
using System.Diagnostics;

namespace TeacherAssistant.Marking.Model
{
	[DebuggerDisplay("IsSuccess: {IsSuccess}, Result: {Result}, Desc: {Desc}")]
	public sealed class RequestResult<T> : IRequestResult<T>, IRequestResult
	{
		public bool IsSuccess
		{
			get;
		}

		public string Result
		{
			get;
		}

		public string Desc
		{
			get;
		}

		public T Data
		{
			get;
		}

		[JsonConstructor]
		public RequestResult([JsonProperty("retCode")] string result, [JsonProperty("msg")] string desc, [JsonProperty("result")] T data)
		{
			// Only the exact code "000000" counts as success, so the "Failed" results built by the
			// services always have IsSuccess false.
			this.IsSuccess = (result == "000000");
			this.Result = result;
			this.Desc = desc;
			this.Data = data;
		}
	}
}
