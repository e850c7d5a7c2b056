/*
 * Marks one treasure group complete on the server. On an OK response it refreshes the player
 * record, stores each delivered present and hands the list of new presents to the caller. Init
 * fails at once while master data is updating and otherwise starts the request. Retry resends the
 * same group ID.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using WebApi;

/// <summary>
/// 宝箱グループ（ミッション報酬）を達成済みにして報酬を受け取る：報酬はプレゼントボックスに届く
/// </summary>
public class DRPutTreasureGroupCompleteNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.TreasureComplete template = new WWWTemplete.TreasureComplete();

	private long TreasureGroupID;

	public void Init(long treasureGroupId, DRNetworkEvent<List<DRDataPresent>> eventData)
	{
		TreasureGroupID = treasureGroupId;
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
		return template.GetWWW(TreasureGroupID);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PutTreasureCompleted>())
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
		PutTreasureCompleted resp = json as PutTreasureCompleted;
		DRDataEconomyManager em = DRDataManager.Instance.EconomyManager;

		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);

		// 届いたプレゼント
		List<DRDataPresent> presentList = new List<DRDataPresent>();
		// Each record is a CSV row. It is written into user_presents first, and its ID is then
		// read back from the same row, so GetPresent looks up the record just stored.
		foreach (string record in resp.user_presents)
		{
			em.ReplaceData("user_presents", record);
			presentList.Add(em.GetPresent(DRUtility.Data.GetIDFromCsv(record)));
		}
		DRTemporaryGameData.Network.PresentCount += resp.user_presents.Length;

		em.ResetCurrencyParameters();

		(EventData as DRNetworkEvent<List<DRDataPresent>>).OnSuccess(presentList);
	}
}
