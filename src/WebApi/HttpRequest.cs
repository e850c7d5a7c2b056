/*
 * Builds the signed WWW requests for the game server and the unsigned ones for master data. Build
 * carries the verb in a form field, encrypts any JSON body with a fresh random IV, and attaches
 * headers whose signature covers the endpoint, the encrypted body and a timestamp; SessionID is
 * added as a header only when it is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Boomlagoon.JSON;
using System.Text;

namespace WebApi
{
	public static class HttpRequest
	{
		public static string SessionID { get; set; }

		public static WWW Build(RequestMethod method, string endpoint, JSONObject postJson = null, WWWForm form = null, bool sign = true)
		{
			// sign only picks the base URL here; the signature header below is computed and sent
			// either way.
			string url = sign ? WWWTemplete.url : WWWTemplete.ToHttp(WWWTemplete.url);
			string iv32 = Crypto.RandomIV();
			string ivBase64 = Crypto.GetBase64(iv32);
			if (form == null) { form = new WWWForm(); }
			// Because the form always holds at least this field, WWW sends each request as a POST
			// with the intended verb carried in _method, which is why the signature message always
			// begins with POST.
			form.AddField("_method", method.ToString());
			var postDataEncrypted = string.Empty;
			if (method != RequestMethod.get && postJson != null)
			{
				// The body is encrypted with the raw IV while the server gets its Base64 form in
				// the iv field; a GET or a call without JSON sends neither, and the signature then
				// covers an empty string.
				postDataEncrypted = Crypto.Encryptor(postJson.ToString(), Crypto.key, iv32);
				form.AddField("iv", ivBase64);
				form.AddField("data", postDataEncrypted);
			}
			if (WWWTemplete.isLog)
			{
				Debug.Log("[WWWLog] &log& method ::" + method + ", url :: " + url);
				Debug.Log("[WWWLog] &log& Request json = " + (postJson == null ? "NULL" : postJson.ToString()));
			}
			Dictionary<string, string> header = Header(form, postDataEncrypted, endpoint);
			WWW request = new WWW(url + endpoint, form.data, header);
			return request;
		}

		/// <summary>
		/// Master data requests carry no form, headers or signature, so WWW issues a plain GET;
		/// method appears only in the log line.
		/// </summary>
		public static WWW BuildForMaster(RequestMethod method, string endpoint)
		{
			string url = WWWTemplete.masterUrl;
			if (WWWTemplete.isLog)
			{
				Debug.Log("[WWWLog] " + method + " : /" + endpoint);
			}
			WWW request = new WWW(url + endpoint);
			return request;
		}

		private static Dictionary<string, string> Header(WWWForm form, string dataEncrypted, string endPoint)
		{
			var timeStamp = SystemTime.UnixTimeStamp();
			Dictionary<string, string> header = new Dictionary<string, string>();
			header["Accept-Encoding"] = "gzip,deflate";
			header["USER-AGENT"] = UserAgent.GetUserAgent();
			header["X-TIMESTAMP"] = timeStamp;
			header["X-SIGNATURE"] = GetBaseHash(endPoint, dataEncrypted, timeStamp);
			if (!string.IsNullOrEmpty(SessionID))
			{
				header["X-SESSION"] = SessionID;
			}
			return header;
		}

		private static string GetBaseHash(string endpoint, string encryptedData, string timeStamp)
		{
			// Example: endpoint "user", no body and timestamp T give the message "POST&/user&&T".
			var message = "POST&/" + endpoint + "&" + encryptedData + "&" + timeStamp;
			// The header value is the Base64 of the UTF-8 bytes of the string createCode returns.
			byte[] secret = System.Text.Encoding.UTF8.GetBytes(HMACSHA1.createCode(message));
			return Convert.ToBase64String(secret);
		}
	}
}
