/*
 * Wraps the Facebook Unity SDK's static FB calls for initialization, login, logout, permission
 * queries and posting. Initialize, Login, Logout, IsLoggedIn and PostMessage return early
 * (IsLoggedIn with false) unless the app runs on Android or iOS. Login and PostMessage also stop
 * when the current login state makes the call pointless, and in those cases the passed callback is
 * never invoked. Results come back only through the FacebookDelegate the caller supplies.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;

/// <summary>
/// facebookを扱うユーティリティ
/// </summary>
public class DRFacebookUtility {

    public void Initialize() {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
            return;
        }

		if (FB.IsInitialized)
		{
			return;
		}

		// The init callback is OnInitializeComplete, whose body is empty, so nothing here reacts
		// to initialization finishing.
		FB.Init(OnInitializeComplete, null, null);
    }

    public void Login(FacebookDelegate callback) {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
            return;
        }

        if (FB.IsLoggedIn) {
            return;
        }

		// Both permissions are requested as one comma-separated scope string.
		FB.Login("email,publish_actions", callback);
    }

    public void Logout() {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
            return;
        }

        if (!FB.IsLoggedIn) {
            return;
        }

        FB.Logout();
    }

    public bool IsLoggedIn() {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
            return false;
        }

        return FB.IsLoggedIn;
    }

    public void CheckPermission(FacebookDelegate callback) {
		FB.API("me/permissions", HttpMethod.GET, callback, null);
    }

    // FeedDialog はSDK側で "Deprecated" の扱いになったので、受け取ったコールバック(FacebookDelegate型) の内容に一任しておく
    public void FeedDialog(string message, FacebookDelegate callback) {
		FacebookDelegate completeCallback = (callback);
		// Only the second, third and fifth arguments carry values: a fixed link, a fixed title and
		// the caller's message. The rest are empty strings or null, and the outcome goes to the
		// callback.
		FB.Feed(
			string.Empty,
			"http://official.heroes.example/",
			"フルボッコヒーローズX",
			string.Empty,
			message,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			null,
			completeCallback);
    }

    public void PostMessage(string message, FacebookDelegate callback) {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
            return;
        }

        if (!FB.IsLoggedIn) {
            return;
        }

        // The Graph API call sends the text as the "message" POST field to the current user's
        // feed.
        var data = new Dictionary<string, string>();
        data["message"] = message;
		FB.API("/me/feed", Facebook.HttpMethod.POST, callback, data);
    }

	void OnInitializeComplete()
	{
	}
}
