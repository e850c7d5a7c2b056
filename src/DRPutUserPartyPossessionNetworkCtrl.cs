/*
 * Reports an exploring party as completed or turn-skipped (with gold or stone) and turns the
 * response into a DRPutQuestResultNetworkData for the reward screen. Init records the party's
 * sortie quest ID before sending. After an OK response, UpdateData captures the before-state and
 * notes which reward units and equipment were not yet owned. It then deletes the party's
 * possession records, updates parties, the database and the managers, queues tip URLs, and records
 * the after-state and rewards.
 */
using UnityEngine;
using static WWWTemplete;
using WebApi;

using System.Collections.Generic;
using DRData;

/// <summary>
/// 　ターンスキップ、ターンスキップ(金)、フィードバック通信
/// </summary>
public class DRPutUserPartyPossessionNetworkCtrl : DRNetworkCtrl
{	
	/// <summary>
	/// The enum's int value is sent: Complete 0, ForceByGold 1, ForceByStone 2.
	/// </summary>
	public enum EFeedbackType
	{
		Complete,		// 完了
		ForceByGold,	//	ターンスキップ(金)
		ForceByStone,	//	ターンスキップ
	}
	
	private long PartyID;
	private long QuestID;
	private EFeedbackType FeedbackType;
	
	// Template
	UserPartyPossession template = new UserPartyPossession();
	
	// 通信で取得した情報格納用
	private List<long> NotHaveUnitIDs = new List<long>();
	/// <summary>
	/// These lists are not cleared by Init; within a call, Contains keeps each ID listed once.
	/// </summary>
	private List<long> NotHaveEquipmentIDs = new List<long>();

	public void Init(long partyId, EFeedbackType feedbackType, DRNetworkEvent< DRPutQuestResultNetworkData > eventData)
	{
		this.PartyID = partyId;
		this.FeedbackType = feedbackType;
		// GetPlayerParty and its SortieQuest are dereferenced here, so the party must exist and be
		// on a sortie when Init is called.
		this.QuestID = DRDataManager.Instance.UnitManager.GetPlayerParty(PartyID).SortieQuest.ID;
		this.EventData = eventData;
		StartCommunication();
	}

    public override void Retry()
	{
		base.Retry();
		
        StartCommunication();
	}

	protected override WWW GetWWW()
	{
		// The base class's IsRetry flag is sent along with the party and feedback type.
		return template.GetWWW(this.PartyID, (int)FeedbackType, this.IsRetry);
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
       	return template.DeserializeJSON(www);
	}
	
	
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<PutUserPartyPossession>()){
			this.SuccessEvent += new FinishEvent(this.Success);
			this.OnSuccess(true, true, true);
		}else{
			this.OnFailed();
		}
    }
	
	
	private void Success()
	{
		DRPutQuestResultNetworkData updateData = this.UpdateData();
			
        // 正常終了時の処理です
		if((this.EventData as DRNetworkEvent<DRPutQuestResultNetworkData>).OnSuccess != null){
			(this.EventData as DRNetworkEvent<DRPutQuestResultNetworkData>).OnSuccess.Invoke(updateData);
		}
	}
	
	
	
	private DRPutQuestResultNetworkData UpdateData()
	{
		// SetBeforeData must run before any data changes, and SetNotHaveUnitAndEquipmentIDs must
		// run before the deletions below, because it looks possessions up by ID.
		PutUserPartyPossession response = this.json as PutUserPartyPossession;
		
		DRPutQuestResultNetworkData result = new DRPutQuestResultNetworkData(this.QuestID);
		// 探索報酬画面用のデータを格納
		
		//帰還報酬するし何かを入れる前にBefore情報を記録しておこう
		//この情報は受け取り画面でのウィンドウ当たり判定チェックとかに使用するよ
		result.SetBeforeData(PartyID);
		//未所持のユニットIDを格納
		SetNotHaveUnitAndEquipmentIDs(response.user_party_possession_ids);
		
		//Possessionsはパーティの受け取り報酬の方。報酬ボックスに入ると消えてしまうので今のうちに削除しておく。
		DRDataEconomyManager economyMgr = DRDataManager.Instance.EconomyManager;
		for (int i = 0; i < response.user_party_possession_ids.Length; i++){
			economyMgr.DeleteData("user_party_possessions", response.user_party_possession_ids[i]);
		}
		
		//パーティ情報更新
		DRDataManager.Instance.UnitManager.ReplaceUserParties(response.user_parties);
		
		//必要な情報をDBに格納
		DRNetworkUtility.Data.UpdateDatabase(response);
		
		// フレンド最大数再計算
        DRDataManager.Instance.UserManager.ResetFriendMyMax();		
		
		//プレイヤー以下DRDataModelの更新
		DRDataManager.Instance.UnitManager.InitializeFromDBUser();
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// The queue is emptied, then filled with tip URLs in the order of quest_tip_ids.
		DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Clear();
		
		for (int i = 0; i < response.quest_tip_ids.Length; i++){
			DRDataQuestTip questTip = DRDataManager.Instance.QuestManager.GetQuestTip(response.quest_tip_ids[i]);
			
			DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Enqueue(questTip.URL);
		}		
		
		//Afterのデータをセット
		result.SetAfterData();
		//報酬セット
		result.SetRewardInfo(response, NotHaveUnitIDs, NotHaveEquipmentIDs, null);
		
		return result;
	}


	// 未所持のユニット・装備のIDリストを作る
	void SetNotHaveUnitAndEquipmentIDs(long[] possessionIDs)
	{
		var DRMgr = DRData.DRDataManager.Instance;
		
		for(int i = 0 ; i < possessionIDs.Length; i++)
		{
			var possession = DRMgr.EconomyManager.GetPartyPossession(possessionIDs[i]);
			
			long? unitID;
			long? equipmentID;
			
			unitID = null;	// 初期化
			equipmentID = null;
			// Only DopedUnit, Unit and Equipment rewards are examined; every other reward type is
			// skipped.
			if( possession.Reward.Type == DRData.ERewardType.DopedUnit ){
				var reward = possession.Reward as DRData.DRRewardDopedUnit;
				unitID = reward.Unit.ID;
			}else if( possession.Reward.Type == DRData.ERewardType.Unit ){
				var reward = possession.Reward as DRData.DRRewardUnit;
				unitID = reward.Unit.ID;
			}else if( possession.Reward.Type == DRData.ERewardType.Equipment ){
				var reward = possession.Reward as DRData.DRRewardEquipment;
				equipmentID = reward.Equipment.ID;
			}else{
				continue;
			}
			
			if( unitID != null ){
				// A unit is listed when the encyclopedia entry for its unit base is not Owned.
				if( !NotHaveUnitIDs.Contains((long)unitID) && DRMgr.UnitManager.GetEncyclopediaEntry(DRMgr.UnitManager.GetPlayerUnitBase((long)unitID).UnitBase.ID).CollectionStatus != DRData.ECollectionStatus.Owned ){
					NotHaveUnitIDs.Add((long)unitID);
				}
				continue;
			}
			if( equipmentID != null ){
				// An equipment ID is listed when CheckUserEquipmentRecords returns true for it.
				if( !NotHaveEquipmentIDs.Contains((long)equipmentID) && DRMgr.EquipmentManager.CheckUserEquipmentRecords((long)equipmentID) ){
					NotHaveEquipmentIDs.Add((long)equipmentID);
				}
				continue;
			}
			
		}
	}
}
