/*
 * Recovers stamina through the server. On an OK response the player record is replaced and
 * currency parameters are reset. The helper user lists returned with the response then go to
 * UpdateAssistUsers before the caller's callback runs. Requests are refused during a master data
 * update, and retries pass IsRetry to the template.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// 魔法石でスタミナを回復する
/// </summary>
public class DRPutUserStaminaRecoverNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserStaminaRecover template = new WWWTemplete.UserStaminaRecover();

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
		return template.GetWWW(IsRetry);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PutStaminaRecover>())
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
		PutStaminaRecover resp = json as PutStaminaRecover;

		// 回復後のユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// 助っ人の情報も一緒に返ってくる
		DRNetworkUtility.User.UpdateAssistUsers(resp.already_acquired_point_friend_user_ids, resp.not_yet_acquired_point_friend_user_ids, resp.notfriendUser);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
