/*
 * Charges friend points through a request with no parameters. On an OK response the stored player
 * record is replaced with the returned one and currency parameters are reset, then the caller's
 * success callback runs. The request fails without being sent while master data is updating.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// フレンドポイントのチャージ
/// </summary>
public class DRPutUserFriendPointChargeNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserFriendPointCharge template = new WWWTemplete.UserFriendPointCharge();

	public void Init(DRNetworkEventDefault eventData)
	{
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
		// The request takes no arguments, so a retry sends exactly what the first attempt sent.
		return template.GetWWW();
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PutUserFriendPointCharge>())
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
		PutUserFriendPointCharge resp = json as PutUserFriendPointCharge;

		// フレンドポイントが貯まったユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
