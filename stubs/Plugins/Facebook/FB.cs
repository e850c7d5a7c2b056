// Stand-in for the Facebook SDK plug-in (FB, FBResult, Facebook.FacebookDelegate, Facebook.HttpMethod): never logged in; every request calls back with an error.
using System;
using System.Collections.Generic;

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET,
		POST
	}

	public static class FB
	{
		const string NotLoggedIn = "not logged in to Facebook";

		public static bool IsInitialized { get; private set; }

		/// <summary>Always false: there is no Facebook account here.</summary>
		public static bool IsLoggedIn
		{
			get { return false; }
		}

		public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		/// <summary>The login cannot be made; the callback gets an error.</summary>
		public static void Login(string scope, FacebookDelegate callback)
		{
			Answer(callback, "Facebook login is not available");
		}

		public static void Logout()
		{
		}

		public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
		{
			Answer(callback, NotLoggedIn);
		}

		public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
			string picture, string mediaSource, string actionName, string actionLink, string reference,
			Dictionary<string, string> properties, FacebookDelegate callback)
		{
			Answer(callback, NotLoggedIn);
		}

		static void Answer(FacebookDelegate callback, string error)
		{
			if (callback != null)
			{
				callback(new FBResult("", error));
			}
		}
	}
}
