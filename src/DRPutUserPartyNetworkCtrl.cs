/*
 * Saves party compositions, their support slots and the selected party, then rewrites the local
 * party data. SetPartyInfo and SetSupportSlotInfo must be called before Init, because Init starts
 * the request straight away. Before the tutorial is finished, no request is sent. Instead, party
 * data bundled in Resources is loaded, filtered by the leader unit's element, and reported as
 * success. After a successful request, the current party ID, the parties and the units are
 * updated, and party selection data is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

using static WWWTemplete;
using WebApi;



public class DRPutUserPartyNetworkCtrl : DRNetworkCtrl
{
	private long SetPartyID;
	private UserParty template = new UserParty();
	DRData.DRDataDictionary<long, List<long>> PartyIDDict = new DRData.DRDataDictionary<long, List<long>>();
	private List<DRConstant.SupportSlot> SupportSlotList = new List<DRConstant.SupportSlot>();
	
	
	//======================================================================
	// function
	//======================================================================				
    public void Init(long set_party_id, DRNetworkEventDefault eventData)
	{
		this.SetPartyID = set_party_id;
		
        this.EventData = eventData;
		
		// 第2ファンガチャ変更対応 -->
		if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) {
			if (this.IsMasterDataUpdate) {
				OnFailed(FailMode.MasterUpdate);
			} else {
				StartCommunication();
			}
		} else {
			// リクエストをしない系の通信を開始させる
			UpdateTutorialParty();
		}
		// 第2ファンガチャ変更対応 <--
	}
	
	/// <summary>
	/// 探索パーティ情報を設定
	/// </summary>
	public void SetPartyInfo(long partyID/*user_party_id*/, List<long> unitIDs/*user_unit_ids*/)
	{
		// A null unit list becomes an empty one, so the party is sent with no units rather than
		// skipped.
		if (unitIDs == null) {
			unitIDs = new List<long>();
		}
		PartyIDDict.Add(partyID,unitIDs);
	}
	
	/// <summary>
	/// サポートスロット情報を設定
	/// </summary>
	public void SetSupportSlotInfo(List<DRConstant.SupportSlot> supportSlotList)
	{
		SupportSlotList = supportSlotList;
	}

    public override void Retry()
	{
		base.Retry();
		
        StartCommunication();
	}
	
	
	protected override WWW GetWWW()
	{
		// The request is rebuilt from PartyIDDict and SupportSlotList on every call, including
		// retries.
		foreach (KeyValuePair<long,List<long>> item in PartyIDDict)
		{
			var party = new UserParty.User_parties();
			party.user_party_id = item.Key;
			party.user_unit_ids = item.Value;
			template.Set_User_parties(party);
			
			// サポートスロット情報も設定
			if (SupportSlotList != null)
			{
				// Slots are matched to a party by PartyID. When none match, FindAll returns an
				// empty list and nothing is added.
				var filter = SupportSlotList.FindAll(s => s.PartyID == party.user_party_id);
				if (filter != null)
				{
					party.user_support_slot_units.AddRange( filter );
				}
			}
		}
		
		return template.GetWWW(this.SetPartyID);
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
        return template.DeserializeJSON(www);
	}
	
	
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<PutUserParty>()){
			this.SuccessEvent += new FinishEvent(UpdateParty);
			this.OnSuccess(true, true, true);
		}else{
			this.OnFailed();
		}
    }
	
	/// <summary>
	/// DBを更新し、データを更新する
	/// </summary>
    private void UpdateParty()
	{
		PutUserParty response = (PutUserParty)this.json;
        
        DRData.DRDataUserManager userMgr = DRData.DRDataManager.Instance.UserManager;
        DRData.DRDataUnitManager unitMgr = DRData.DRDataManager.Instance.UnitManager;

        DRData.DRDataDictionary<string, string> update_dict = new DRData.DRDataDictionary<string, string>();
        // The selected party recorded locally is the set_party_id from the response, not the value
        // passed to Init.
        update_dict.Add("current_user_party_id", response.set_party_id.ToString());
        userMgr.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, update_dict);
        unitMgr.UpdateParties(response.user_parties, response.user_party_units, response.user_support_slot_units, true);
		
		DRTemporaryGameData.SelectPartyUnitData.AllClear();
		ClearMyHeroSettings();		
		
		(this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
	}

	private void ClearMyHeroSettings()
	{
		// Hero settings are cleared only when DRMyHero reports it is not registered.
		if( DRMyHero.Instance.IsRegistered() == false )
		{
			DRMyHero.Instance.ClearAllSettings();
		}
	}


	/// <summary>
	/// 第2ファンガチャ変更対応用
	/// チュートリアル成功後、初期情報としてパーティに当該属性のキャラを登録する
	/// </summary>
    private void UpdateTutorialParty()
	{
		List<string>user_party_units = new List<string>();
		
		var UserMgr = DRData.DRDataManager.Instance.UserManager;
		var LeaderUnit = UserMgr.Player.LeaderUnit;
		DRData.EInitialUnitsType type = DRData.EInitialUnitsType.Fire;
		// Elements other than Fire, Water and Wood leave the type at its Fire default.
		switch (LeaderUnit.Element)
		{
		case DRData.EElement.Fire:
			type = DRData.EInitialUnitsType.Fire;
			break;
		case DRData.EElement.Water:
			type = DRData.EInitialUnitsType.Water;
			break;
		case DRData.EElement.Wood:
			type = DRData.EInitialUnitsType.Wood;
			break;
		}

		// Each line is passed through TutorialDeleteSQLFormat, and empty lines, such as the one
		// after a trailing newline, are skipped.
		TextAsset MasterText = Resources.Load("Database/TutorialDatas/3/user_party_units") as TextAsset;
		string[] LineArrays = MasterText.text.Split('\n');
		
		for (int line = 0; line < LineArrays.Length; line++)
		{
			if (string.IsNullOrEmpty(LineArrays[line]))
			{
				continue;
			}
			
			string SQLFormat = DRUtility.Data.TutorialDeleteSQLFormat(LineArrays[line]);
			string[] datas = SQLFormat.Split(',');
			
			long id = long.Parse(datas[0]);
			// A unit row is kept when its first field divided by 1000 equals the type's value. For
			// example, ID 2005 gives 2 and matches the type whose value is 2.
			if (id / 1000 == (int)type)
			{
				user_party_units.Add(SQLFormat);
			}
		}
		
		List<string>user_parties = new List<string>();
		
		MasterText = Resources.Load("Database/TutorialDatas/3/user_parties") as TextAsset;
		LineArrays = MasterText.text.Split('\n');
		
		for (int line = 0; line < LineArrays.Length; line++)
		{
			if (string.IsNullOrEmpty(LineArrays[line]))
			{
				continue;
			}
			
			string SQLFormat = DRUtility.Data.TutorialDeleteSQLFormat(LineArrays[line]);
			user_parties.Add(SQLFormat);
		}
		
		var unitMgr = DRData.DRDataManager.Instance.UnitManager;
		// No support slots are passed here. The caller is notified first, and OnSuccess(false,
		// false, false) follows.
		unitMgr.UpdateParties(user_parties.ToArray(), user_party_units.ToArray(), null, true);
		
		(this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();

		this.OnSuccess(false, false, false);
	}

}
