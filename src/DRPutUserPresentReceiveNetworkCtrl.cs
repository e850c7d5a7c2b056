/*
 * Claims a list of presents and copies the server's reply into local data. The claimed presents
 * become rewards and are deleted, while units, equipment, items, tickets, battle items and the
 * user record are replaced with the returned rows. Init fails at once with MasterUpdate when
 * master data needs updating; otherwise it starts the request that GetWWW builds from the ID list.
 * On an ok reply, Finish registers UpdatePresentBox, which hands the notice and the rewards back
 * through a Result.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using WebApi;
using static WWWTemplete;

public class DRPutUserPresentReceiveNetworkCtrl : DRNetworkCtrl
{
	public DRPutUserPresentReceiveNetworkCtrl() : base()
	{
	}
	
	// ========================================
	// UserPresentReceived Template Method
	// ========================================
	private List<long> IDList;
	
	private UserPresentReceived template = new UserPresentReceived();
	
	// ========================================
	// Entry Point
	// ========================================
	public void Init(List<long> idList, DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> eventData)
	{
		// The list reference is stored as given, and GetWWW reads it again on every retry.
		IDList = idList;
		EventData = eventData;
		
		if(IsMasterDataUpdate)
		{
			// The request is never sent in this case; the caller gets the MasterUpdate failure.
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
		return template.GetWWW (IDList);
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON (www);
	}
	
	protected override void Finish()
	{
		if(json != null && json.isOk<PutUserPresentReceived>())
		{
			SuccessEvent += new NetworkBase.FinishEvent(UpdatePresentBox);
			OnSuccess (true, true, true);
		}
		else
		{
			//リトライ失敗時は処理終わらす
			OnFailed();
		}
	}
	
	private void UpdatePresentBox()
	{
		// The cast relies on Finish registering this handler only after
		// isOk<PutUserPresentReceived> has passed.
		PutUserPresentReceived resp = (PutUserPresentReceived)json;
		
		DRDataEconomyManager econoMgr = DRDataManager.Instance.EconomyManager;
		DRDataUnitManager unitMgr = DRDataManager.Instance.UnitManager;
		DRDataUserManager userMgr = DRDataManager.Instance.UserManager;
		DRDataEquipmentManager equipMgr = DRDataManager.Instance.EquipmentManager;
		DRDataBattleItemManager itemMgr = DRDataManager.Instance.BattleItemManager;
		
		// ---------------------------------------------
        // プレゼントボックスの更新
        // ---------------------------------------------
        List<DRReward> rewardList = new List<DRReward>();
		foreach (long id in resp.received_user_present_ids)
        {
			// Example: received IDs 5 and 6, with only 5 found locally, give one reward, yet both
			// rows are deleted.
			DRDataPresent present = econoMgr.GetPresent(id, true);
            if (present != null)
            {
                rewardList.Add(present.Reward);
            }

            econoMgr.DeleteData("user_presents", id);
        }

        // Presents and yell items the server still lists are written into the same user_presents
        // table. The counts come from the lengths of these arrays and the totals from the server.
        foreach (string record in resp.unrecognized_user_presents)
        {
			econoMgr.ReplaceData("user_presents", record);
        }
		DRTemporaryGameData.Network.PresentCount = resp.unrecognized_user_presents.Length;
		DRTemporaryGameData.Network.PresentTotalCount = resp.user_presents_total;
        foreach (string record in resp.unrecognized_yell_items)
        {
			econoMgr.ReplaceData("user_presents", record);
        }
		DRTemporaryGameData.Network.YellCount = resp.unrecognized_yell_items.Length;
		DRTemporaryGameData.Network.YellTotalCount = resp.yell_items_total;

        // ---------------------------------------------
        // 所持キャラクター、レア度などの情報の更新
        // ---------------------------------------------
        unitMgr.ReplacePlayerUnits(resp.user_units);
		unitMgr.ReplaceUserUnitRecords(resp.user_unit_records);
		foreach (string record in resp.user_equipments)
        {
            equipMgr.ReplaceUserEquipments(record, true);
        }
        foreach (string record in resp.user_items)
        {
			econoMgr.ReplaceData("user_items", record);
        }
        foreach (string record in resp.user_tickets)
        {
            econoMgr.ReplaceData("user_tickets", record);
        }
		itemMgr.ReplaceRecords("user_battle_items", resp.user_battle_items);

        // ---------------------------------------------
        // ユーザー情報（経験値、ランクなど）の更新
        // ---------------------------------------------
		userMgr.ReplacePlayerRecord(resp.user);
		
		// ---------------------------------------------
        // ユーザー情報（コイン数、メタルカード数など）の更新
        // ---------------------------------------------
        DRDataManager.Instance.UnitManager.InitializeFromDBUser();
        // InitializeFromDBUser and this reset come after ReplacePlayerRecord, so both run against
        // the replaced user record.
        DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// 外部に返す
        (EventData as DRNetworkEvent<Result>).OnSuccess((new Result(resp.notice, rewardList)));
	}

	/// <summary>
	/// Returned to the caller on success. Alert carries the reply's notice text, and Rewards holds
	/// the rewards of the claimed presents that were found locally.
	/// </summary>
	public class Result
	{
		public Result(string alert, List<DRReward> rewards)
		{
			Alert = alert;
			Rewards = rewards;
		}

		public string Alert { get; private set; }

		public List<DRReward> Rewards { get; private set; }
	}
}
