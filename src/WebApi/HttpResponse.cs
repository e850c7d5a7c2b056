/*
 * Decodes a server reply and picks the response class for it. Parse<T> looks at the top-level
 * "code": a string code names an ErrorCode and yields Maintenance, AppUpdate or ErrorResponse; a
 * numeric -1 yields an untrapped ErrorResponse; a reply without "data" yields EmptyResponse;
 * anything else goes to T's IDictionary constructor, which chains to HttpResponse(IDictionary) for
 * the envelope fields shared by successful replies. Parse<T> returns the base type, so the result
 * must be type-tested, for example with isError or isEmpty, before it is cast to T.
 */
using UnityEngine;
using System;
using System.Collections;
using MiniJSON;

namespace WebApi
{
	public class HttpResponse
	{
		public enum ApiCode
		{
			SUCCESS = 1,
			ERROR = -1,
		}

		public ApiCode code;
		public string message;
		public DateTime? last_master_update;
		public DateTime? current_time;
		public Common.Friend friends;
		public bool hasFriend;
		public Common.GachaWinner[] gacha_winners;
		public bool hasWinner;
		public long[] achieve_mission_ids;
		public int freeMagicStones;
		public int paidMagicStones;

		public HttpResponse()
		{
			this.code = ApiCode.SUCCESS;
			this.message = string.Empty;
		}

		/// <summary>
		/// Only "code" is required, and it must be numeric here, since Parse&lt;T&gt; sends string
		/// codes to the error types instead; the other envelope keys are read when present and
		/// otherwise keep their defaults.
		/// </summary>
		public HttpResponse(IDictionary dic)
		{
			bool YES = true;
			int  code;

			Helper.Parse(dic, "code", out code);
			this.code = (ApiCode)code;
			if (dic.Contains("message")) { Helper.Parse		(dic, "message", out this.message); }
			if (dic.Contains("last_master_update")) { Helper.ParseNullable(dic, "last_master_update", out this.last_master_update); }
			if (dic.Contains("current_time")) { Helper.ParseNullable(dic, "current_time", out this.current_time);  }
			// The assignment inside the condition records whether "friends" was present, so
			// hasFriend is false and friends stays null when it is absent; hasWinner below works
			// the same way.
			if (this.hasFriend = (dic.Contains("friends") == YES)) { this.friends = new Common.Friend(Helper.Cast<IDictionary>(dic, "friends")); }
			if (this.hasWinner = (dic.Contains("winner_users") == YES)) { this.gacha_winners = Helper.ParseArray<Common.GachaWinner>(dic, "winner_users"); }
			if (dic.Contains("achieve_mission_ids")) { this.achieve_mission_ids = Helper.ParseArrayStruct<long>(dic, "achieve_mission_ids"); }
			// Both stone counts are read together from "dpoint"; without it they stay 0.
			if (dic.Contains("dpoint")){

				IDictionary dpoint = Helper.Cast<IDictionary>(dic, "dpoint");
				Helper.Parse(dpoint, "free_point", out freeMagicStones);
				Helper.Parse(dpoint, "paid_point", out paidMagicStones);
			}
		}

		/// <summary>
		/// A runtime type test on this object, so for a Maintenance reply
		/// isOk&lt;ErrorResponse&gt;() is also true.
		/// </summary>
		public bool isOk<T>()
		{
			return this is T;
		}

		public bool isEmpty()
		{
			return this.isOk<EmptyResponse>();
		}

		/// <summary>
		/// Also true for Maintenance and AppUpdate replies, since both derive from ErrorResponse.
		/// </summary>
		public bool isError()
		{
			return this.isOk<ErrorResponse>();
		}

		public bool isMaintenance()
		{
			return this.isOk<Maintenance>();
		}

		public bool isForceUpdate()
		{
			return this.isOk<AppUpdate>();
		}

		public static HttpResponse Parse<T>(string http_response_body) where T : HttpResponse
		{
			// The body must decode to a JSON object, since the result is cast to IDictionary.
			IDictionary dic = (IDictionary)Json.Deserialize(http_response_body);
			return Parse<T>(dic);
		}

		public static HttpResponse Parse<T>(IDictionary json) where T : HttpResponse
		{
			string message = string.Empty;
			if (json.Contains("message"))
			{
				message = (string)json["message"];
			}

			// A string code marks an error reply; its text must be an ErrorCode member name, or
			// Enum.Parse throws ArgumentException.
			if (json["code"] is string) // single error case
			{
				ErrorCode	code = (ErrorCode)Enum.Parse(typeof(ErrorCode), (string)json["code"]);
				HttpResponse response;

				switch (code)
				{
				case ErrorCode.CAE_SM:
					response = new Maintenance(message, json);
					break;
				case ErrorCode.CAE_IAV:
					response = new AppUpdate(message, json);
					break;
				default:
					response = new ErrorResponse(code, message, json);
					break;
				}
				return response;
			}
			else
			{
				// Only -1 is treated as failure; any other number, not just 1, falls through to
				// the data check.
				ApiCode code = (ApiCode)Convert.ChangeType(json["code"], typeof(int));
				if (code == ApiCode.ERROR)
				{
					return new ErrorResponse(ErrorCode.UNTRAPPED, message, json);
				}

				// A non-error reply with no "data" becomes an EmptyResponse, so T's constructor
				// runs only when there is data to read.
				if (!json.Contains("data"))
				{
					return new EmptyResponse(json);
				}
				// T must have a public constructor taking the IDictionary; the new object is
				// returned as the base type.
				return (T)Activator.CreateInstance(typeof(T), json);
			}
		}

		#region Specialized Response Types
		/// <summary>
		/// Never produced by Parse; its parameterless constructor marks a reply as failed without
		/// reading any JSON.
		/// </summary>
		public class Disconnect : HttpResponse
		{
			public Disconnect() { code = ApiCode.ERROR; }
		}

		public class EmptyResponse : HttpResponse
		{
			public EmptyResponse() : base() { }
			public EmptyResponse(IDictionary dic) : base(dic)
			{
				Helper.ParseNullable(dic, "current_time", out this.current_time);
			}
		}

		public class ErrorResponse : HttpResponse
		{
			public ErrorCode error_code;

			/// <summary>
			/// Error with fixed defaults for cases where no reply dictionary is available.
			/// </summary>
			public ErrorResponse()
			{
				code = ApiCode.ERROR;
				error_code = ErrorCode.UNTRAPPED;
				message = "Untrapped Error.";
				current_time = null;
			}

			/// <summary>
			/// Does not chain to HttpResponse(IDictionary), so friends, winners, missions and
			/// dpoint are never read for error replies; only current_time is taken from dic.
			/// </summary>
			public ErrorResponse(ErrorCode code, string message, IDictionary dic)
			{
				this.code = ApiCode.ERROR;
				error_code = code;
				this.message = message;
				Helper.ParseNullable(dic, "current_time", out this.current_time);
			}
		}

		public class Maintenance : ErrorResponse
		{
			public DateTime	start_time;
			public DateTime	end_time;
			/// <summary>
			/// This field hides the inherited message: the base keeps the top-level message passed
			/// in, while this one holds the message inside "data".
			/// </summary>
			public string message;

			public Maintenance(string message, IDictionary dic) : base(ErrorCode.CAE_SM, message, dic)
			{
				// Maintenance replies must carry "data" with start and end times that convert to
				// DateTime, or the constructor throws.
				IDictionary data = Helper.Cast<IDictionary>(dic, "data");
				Helper.Parse(data, "start_time", out this.start_time);
				Helper.Parse(data, "end_time", out this.end_time);
				Helper.Parse(data, "message", out this.message);
			}
		}

		public class AppUpdate : ErrorResponse
		{
			public string server_message;
			public string app_url;

			public AppUpdate(string message, IDictionary dic) : base(ErrorCode.CAE_IAV, message, dic)
			{
				IDictionary data = Helper.Cast<IDictionary>(dic, "data");
				// The message inside "data" goes to server_message, leaving the inherited message
				// with the top-level one.
				Helper.Parse(data, "message", out this.server_message);
				Helper.Parse(data, "app_url", out this.app_url);
			}
		}
		#endregion
	}
}
