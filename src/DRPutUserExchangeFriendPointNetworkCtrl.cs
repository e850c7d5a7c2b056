/*
 * Asks the server to exchange the given amount of friend points. On an OK response the stored
 * player record is replaced with the returned one and currency parameters are reset before the
 * caller's success callback runs. Nothing is sent while master data is updating. A retry resends
 * the same amount and passes IsRetry to the template.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// フレンドポイントの交換
/// </summary>
public class DRPutUserExchangeFriendPointNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserExchangeFriendPoint template = new WWWTemplete.UserExchangeFriendPoint();

	private int FriendPoint;

	public void Init(int friendPoint, DRNetworkEventDefault eventData)
	{
		FriendPoint = friendPoint;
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
		return template.GetWWW(FriendPoint, IsRetry);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PutUserExchangeFriendPoint>())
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
		PutUserExchangeFriendPoint resp = json as PutUserExchangeFriendPoint;

		// 交換後のユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
