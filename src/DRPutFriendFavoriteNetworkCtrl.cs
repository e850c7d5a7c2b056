/*
 * Sets or clears a friend's favorite mark by sending the user ID with a bool made from EState. On
 * success, the cached friend named in the response gets "favorite" written as "1" or "0" and
 * reloads itself from that record. If the friend is not cached, only OnSuccess runs.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// フレンドのお気に入り登録・解除
/// </summary>
public class DRPutFriendFavoriteNetworkCtrl : DRNetworkCtrl
{
	public enum EState
	{
		/// <summary>お気に入り解除</summary>
		Release,
		/// <summary>お気に入り登録</summary>
		Regist,
	}

	private WWWTemplete.UserFriendsFavorite template = new WWWTemplete.UserFriendsFavorite();

	private long UserID;

	private EState State;

	public void Init(long userId, EState state, DRNetworkEventDefault eventData)
	{
		UserID = userId;
		State = state;
		EventData = eventData;

		if (IsMasterDataUpdate)
		{
			OnFailed(FailMode.MasterUpdate);
		}
		else
		{
			StartCommunication();
		}
	}

	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	protected override WWW GetWWW()
	{
		// Regist sends true and Release sends false.
		return template.GetWWW(UserID, State == EState.Regist);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PutFriendsFavorite>())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// フレンドのレコードのお気に入りを書き換えて読み直す
	/// </summary>
	private void Success()
	{
		PutFriendsFavorite resp = json as PutFriendsFavorite;
		DRDataUserManager um = DRDataManager.Instance.UserManager;

		DRDataFriend friend = um.GetFriend(resp.id);
		if (friend != null)
		{
			DRDataDictionary<string, string> dict = new DRDataDictionary<string, string>();
			dict.Add("favorite", resp.favorite ? "1" : "0");
			um.UpdateRecord("user_friends", friend.ID, dict);
			// Must follow UpdateRecord so the friend object picks up the new value.
			friend.InitializeFromDB();
		}

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
