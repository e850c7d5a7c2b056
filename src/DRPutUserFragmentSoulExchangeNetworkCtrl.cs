/*
 * Exchanges fragment souls for the reward with the given ID. The response carries the updated
 * player, the per-reward exchange count rows and the delivered presents, and Success writes them
 * back in that order. It then adds the number of new presents to the pending present count and
 * returns the presents to the caller. Requests are refused during a master data update, and
 * retries pass IsRetry to the template.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using WebApi;

/// <summary>
/// 欠片魂を報酬と交換する：報酬はプレゼントボックスに届く
/// </summary>
public class DRPutUserFragmentSoulExchangeNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserFragmentSoulAmount template = new WWWTemplete.UserFragmentSoulAmount();

	private long RewardID;

	public void Init(long rewardId, DRNetworkEvent<List<DRDataPresent>> eventData)
	{
		RewardID = rewardId;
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
		return template.GetWWW(RewardID, IsRetry);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PutUserFragmentSoulAmount>())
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
		PutUserFragmentSoulAmount resp = json as PutUserFragmentSoulAmount;
		DRDataEconomyManager em = DRDataManager.Instance.EconomyManager;

		// 交換後のユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);

		// 交換回数
		foreach (string record in resp.user_fragment_soul_exchange_rewards)
		{
			em.ReplaceData("user_fragment_soul_exchange_rewards", record);
		}

		// 届いたプレゼント
		List<DRDataPresent> presentList = new List<DRDataPresent>();
		foreach (string record in resp.user_presents)
		{
			em.ReplaceData("user_presents", record);
			presentList.Add(em.GetPresent(DRUtility.Data.GetIDFromCsv(record)));
		}
		// The count grows by the number of rows in this response: three delivered presents raise
		// it by three.
		DRTemporaryGameData.Network.PresentCount += resp.user_presents.Length;

		em.ResetCurrencyParameters();

		(EventData as DRNetworkEvent<List<DRDataPresent>>).OnSuccess(presentList);
	}
}
