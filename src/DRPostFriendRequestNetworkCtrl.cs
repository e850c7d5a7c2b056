/*
 * Sends a friend request to the given user after checking the local friend cap. A full list ends
 * the command without any request, and a pending master-data update fails it. On a valid response,
 * Success writes back the request record and the friend and pending counts of each returned user,
 * then calls the event's OnSuccess.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// フレンド申請を送る
/// 自分のフレンド数が上限なら送らずに OnFailedOwnFriendMax を呼ぶ
/// </summary>
public class DRPostFriendRequestNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserFriendsRequests template = new WWWTemplete.UserFriendsRequests();

	private long UserID;

	public void Init(long userId, DRNetworkEventFriend eventData)
	{
		UserID = userId;
		EventData = eventData;

		DRDataUserManager um = DRDataManager.Instance.UserManager;
		// At the cap, for example 50 friends with a maximum of 50, nothing is sent; ClosePopup and
		// StopCommunication end this command, and OnFailedOwnFriendMax runs only if it is set.
		if (um.FriendDict.Count >= um.FriendCountMyMax)
		{
			// 自分のフレンド数が上限
			ClosePopup();
			if (eventData.OnFailedOwnFriendMax != null)
				eventData.OnFailedOwnFriendMax();
			DRCommunicationManager.StopCommunication(this);
		}
		else if (IsMasterDataUpdate)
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
		return template.GetWWW(UserID);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PostUserFriendsRequests>())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	private void Success()
	{
		PostUserFriendsRequests resp = json as PostUserFriendsRequests;
		DRDataUserManager um = DRDataManager.Instance.UserManager;

		// 送った申請
		um.ReplaceRecord("user_friend_requests", resp.user_friend_request);

		// 自分と相手のフレンド数・申請数
		foreach (PostUserFriendsRequests.User user in resp.users)
		{
			// The counts are written as strings into a fresh dictionary for each user and applied
			// to that user's "users" record by ID.
			DRDataDictionary<string, string> dict = new DRDataDictionary<string, string>();
			dict.Add("friend_amount", user.friend_amount.ToString());
			dict.Add("friend_pending_amount", user.friend_pending_amount.ToString());
			um.UpdateRecord("users", user.id, dict);
		}

		(EventData as DRNetworkEventFriend).OnSuccess();
	}
}
