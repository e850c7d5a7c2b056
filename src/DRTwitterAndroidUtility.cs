/*
 * Declares Android Twitter operations such as login, logout, posting text or images, timelines,
 * followers and following, all with empty bodies; IsLoggedIn always returns false, so callers get
 * no effect and always see a logged-out state.
 */
using UnityEngine;
using Prime31;

///<summary>
/// Androidでのツウイートで使用する.
///</summary>
public class DRTwitterAndroidUtility
{
	#region Method

	///<summary>アプリ認証情報を取得する(Prime31より).</summary>
	public void InitializeTwitter()
	{
	}
	
	///<summary>TwitterPINコード認証処理.</summary>
	public void LoginTwitter()
	{
	}

	///<summary>Twitterからログアウトする.</summary>
	public void LogoutTwitter()
	{
	}

	///<summary>Twitterにログイン済みか判定する.</summary>
	public bool IsLoggedIn()
	{
		return false;
	}

	///<summary>ネイティブ機能を用いて、Twitterに文章を投稿する.</summary>
	public void PostStatusUpdate(string message)
	{
	}

	///<summary>ネイティブ機能を用いて、Twitterに文章と画像を投稿する.</summary>
	public void PostUpdateWithImage(string message, string imageName)
	{
	}

	///<summary>ホームタイムラインを取得する.</summary>
	public void GetHomeTimeline()
	{
	}

	///<summary>ユーザーがフォローしているユーザー情報を取得する.</summary>
	public void GetFollowers()
	{
	}

	///<summary>ユーザーの関係を取得する.</summary>
	public void GetUserRelationship(string soureScreenName, string targetScreenName)
	{
	}
	
	///<summary>ターゲットユーザーをフォローする.</summary>
	public void FollowTargetUser(string targetScreenName, bool isFavorite)
	{
	}
	
	#endregion
}
