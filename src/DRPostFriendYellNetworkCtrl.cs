/*
 * Sends a yell to a friend, failing first if a master-data update is pending; Retry sends it
 * again. On success, Success replaces the player record from the response, refreshes the currency
 * values and the set of users already yelled at, then calls OnSuccess.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// フレンドにエールを送る（送った側のスタミナも回復する）
/// </summary>
public class DRPostFriendYellNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserFriendsYells template = new WWWTemplete.UserFriendsYells();

	private long UserID;

	public void Init(long userId, DRNetworkEventDefault eventData)
	{
		UserID = userId;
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
		// The retry flag is sent with the target user ID so a resend is marked as one.
		return template.GetWWW(UserID, IsRetry);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PostUserFriendsYells>())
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
		PostUserFriendsYells resp = json as PostUserFriendsYells;
		DRDataUserManager um = DRDataManager.Instance.UserManager;

		// スタミナが回復したユーザレコードで置き換える
		um.ReplacePlayerRecord(resp.user);
		// Runs after the record is replaced, so it works from the updated player data.
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// エールを送った相手のフラグを立て直す
		DRDataUserManager.SetAlreadyTransmittedYellUserIDs(resp.already_transmitted_yell_user_ids);
		// Called after the IDs are set, so the yell information is rebuilt from the new list.
		um.UpdateYellInformation();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
