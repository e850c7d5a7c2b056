/*
 * A lazily created singleton that holds the chosen SNS type and routes Facebook calls to a
 * DRFacebookUtility. Twitter posting goes through a web intent URL. Initialize must run before any
 * Facebook member, because the helper is null until then. Dispose only drops the static instance,
 * so the next Inst access builds a fresh, uninitialised one. The selected type is static and
 * survives disposal. The Twitter login and logout methods have empty bodies, and IsLoggedInTwitter
 * returns false.
 */
using UnityEngine;

///<summary>
/// SNSで使用するクラス処理統括クラス.
///</summary>
public class DRSNSUtility : System.IDisposable
{
	#region Member

	/// <summary>
	/// Null until Initialize; every Facebook method dereferences it.
	/// </summary>
	DRFacebookUtility FacebookUtility = null;

	///<summary>SNS種別.</summary>
	public enum SelectSNSType
	{
		Facebook,
		Twitter,
		Line,
		Kakao,
	}

	#endregion

	#region Property

	///<summary>選択中のSNS種別.</summary>
	public static SelectSNSType SelectSNSTypeID { get; private set; }

	#endregion

	#region Singleton

	static DRSNSUtility instance = null;
	public static DRSNSUtility Inst
	{
		get
		{
			// Created on first access, with no locking.
			if(instance == null) {
				instance = new DRSNSUtility();	
			}
			return instance;
		}
	}

	private DRSNSUtility() {}
	/// <summary>
	/// Without an access modifier this constructor is private too, so only Inst can create
	/// instances.
	/// </summary>
	DRSNSUtility(DRSNSUtility other) {}

	/// <summary>
	/// Lets callers test for an instance without Inst creating one.
	/// </summary>
	public static bool IsExist {	get { return instance != null; }	}

	#endregion

	#region Method

	public void Initialize()
	{
		// Calling this again replaces the helper with a new one.
		FacebookUtility = new DRFacebookUtility();
		FacebookUtility.Initialize();
	}
	
	///<summary>選択されたSNSタイプを設定する.</summary>
	public void SetSelectSNSType(SelectSNSType type)
	{
		SelectSNSTypeID = type;
	}

	///<summary>FaceBookログイン</summary>
	public void LoginFacebook(Facebook.FacebookDelegate callback)
	{
		FacebookUtility.Login(callback);
	}

	///<summary>TwitterAuthパスワード認証処理.</summary>
	public void LoginTwitter()
	{
	}

	///<summary>FacebookUtilityにアクセスし、ログイン済みかを判定する.</summary>
	public bool IsLoggedInFacebook()
	{
		return FacebookUtility.IsLoggedIn();
	}

	///<summary>TwitterUtilityにアクセスし、ログイン済みかを判定する.</summary>
	public bool IsLoggedInTwitter()
	{
		return false;
	}

	///<summary>FacebooUtilityにアクセスし、ログアウト処理を実行する.</summary>
	public void LogoutFacebook()
	{
		FacebookUtility.Logout();
	}
	
	///<summary>TwitterUtilityにアクセスし、ログアウト処理を実行する.</summary>
	public void LogoutTwitter()
	{
	}

	///<summary>FacebookUtilityにアクセスし、FacebookFeedDialogを実行する.</summary>
	public void FacebookFeedDialog(string message, Facebook.FacebookDelegate callback)
	{
		FacebookUtility.FeedDialog(message, callback);
	}

	///<summary>FacebookUtulityにアクセスし、Facebookに投稿を行う.</summary>
	public void FacebookPostMessage(string message, Facebook.FacebookDelegate callback)
	{
		FacebookUtility.PostMessage(message, callback);
	}

	///<summary>TwitterのAPIを呼び出して、tweetを行う.</summary>
	public void TwitterPostMessage(string message)
	{
		// EscapeURL encodes the message into the text query parameter; the intent opens outside
		// the app, and no result is returned.
		Application.OpenURL("http://twitter.com/intent/tweet?text="+WWW.EscapeURL(message));
	}

	///<summary>Twitterの投稿エラーコードに対するローカライズKeyを返却する.</summary>
	public string CheckTwitterErrorMessage(string message)
	{
		//投稿エラー対応 https://dev.twitter.com/docs/error-codes-responses
		string desriptionCode = string.Empty;
		// The first matching phrase wins, so branch order decides the key; if nothing matches, the
		// empty string is returned, which callers read as no known error.
		if(message.Contains("Could not authenticate you")) {
			desriptionCode = "Friend_Twitter_Error_Code_32";
		} else if(message.Contains("Sorry, that page does not exist")) {
			desriptionCode = "Friend_Twitter_Error_Code_34";
		} else if(message.Contains("Your account is suspended and is not permitted to access this feature")) {
			desriptionCode = "Friend_Twitter_Error_Code_64";
		} else if(message.Contains("The Twitter REST API v1 is no longer active. Please migrate to API v1.1. https://dev.twitter.com/docs/api/1.1/overview")) {
			desriptionCode = "Friend_Twitter_Error_Code_68";
		} else if(message.Contains("Rate limit exceeded")) {
			desriptionCode = "Friend_Twitter_Error_Code_88";
		} else if(message.Contains("Invalid or expired token")) {
			desriptionCode = "Friend_Twitter_Error_Code_89";
		} else if(message.Contains("Over capacity")) {
			desriptionCode = "Friend_Twitter_Error_Code_130";
		} else if(message.Contains("Internal error")) {
			desriptionCode = "Friend_Twitter_Error_Code_131";
		} else if(message.Contains("Could not authenticate you")) {
			desriptionCode = "Friend_Twitter_Error_Code_135";
		} else if(message.Contains("You are unable to follow more people at this time")) {
			desriptionCode = "Friend_Twitter_Error_Code_161";
		} else if(message.Contains("Sorry, you are not authorized to see this status")) {
			desriptionCode = "Friend_Twitter_Error_Code_179";
		} else if(message.Contains("User is over daily status update limit")) {
			desriptionCode = "Friend_Twitter_Error_Code_185";
		} else if(message.Contains("Status is a duplicate.")) {
			desriptionCode = "Friend_Twitter_Error_Code_187";
		} else if(message.Contains("Bad authentication data")) {
			desriptionCode = "Friend_Twitter_Error_Code_215";
		} else if(message.Contains("User must verify login")) {
			desriptionCode = "Friend_Twitter_Error_Code_231";
		} else if(message.Contains("This endpoint has been retired")) {
			desriptionCode = "Friend_Twitter_Error_Code_251";
		}
		return desriptionCode;
	}

	///<summary>FacebookのGraphAPIを使用し、権限状態を取得する.</summary>
	public void CheckFacebookPermissions(Facebook.FacebookDelegate callback)
	{
		FacebookUtility.CheckPermission(callback);
	}

	public void Dispose()
	{
		// Only clears the static reference; the next Inst call builds a new object that needs
		// Initialize again.
		instance = null;
	}

	#endregion
}
