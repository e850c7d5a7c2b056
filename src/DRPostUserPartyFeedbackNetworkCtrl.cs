/*
 * Sends a feedback request for every exploring party that has no scheduled feedback time, one
 * party per request. CheckNeedCommunication picks the first such party and sends for it. Success
 * replaces the party list from the response and checks again, so requests repeat until no party
 * qualifies. Only then is the caller's OnSuccess invoked. Finish calls Success directly rather
 * than through SuccessEvent, so OnSuccess is not called for each request.
 */
using UnityEngine;
using System.Collections.Generic;

using static WWWTemplete;
using WebApi;

public class DRPostUserPartyFeedbackNetworkCtrl : DRNetworkCtrl
{
	private long? TargetPartyID = null;
	private UserPartyFeedback template = new UserPartyFeedback();
	
	public void Init(DRNetworkEventDefault eventData)
	{		
		this.EventData = eventData;
		
		// 通信が必要かどうか判定する
		CheckNeedCommunication();	
	}
	
	public override void Retry()
	{
		base.Retry();
		
        // 通信が必要かどうかの判定
		CheckNeedCommunication();
	}
	
	/// <summary>
	/// 帰還予定日時が設定されていない探索中パーティの ID を取得
	/// </summary>
	/// <returns>
	/// 帰還予定時間が設定されていない探索中パーティの ID
	/// </returns>
	private long? GetNonScheduledExpeditionPartyID()
	{
		List<DRData.DRDataParty> playerPartyOrderedList = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
		foreach(var party in playerPartyOrderedList)
		{
			// A party counts as exploring when SortieStatus has a value. The first one in
			// PlayerPartyOrderedList lacking FeedbackScheduledTime is returned.
			if (party.SortieStatus.HasValue)
			{
				if (!party.FeedbackScheduledTime.HasValue)
				{
					return party.ID;
				}
			}
		}
		return null;
	}  

	private void CheckNeedCommunication()
	{
		TargetPartyID = GetNonScheduledExpeditionPartyID();
		
		// When no party qualifies, including on the very first check, the caller's callback fires
		// before OnSuccess(true, false, false) is called.
		if (TargetPartyID != null)
		{			
			StartCommunication();
		}
		else
		{
			(this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
			this.OnSuccess(true, false, false);	
		}
	}

protected override WWW GetWWW()
	{
		// TargetPartyID is non-null here because StartCommunication is only reached after
		// CheckNeedCommunication found a party.
		return template.GetWWW((long)TargetPartyID);
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
       	return template.DeserializeJSON(www);
	}
	
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<PostUserPartyFeedback>()){
			Success();
		}else{
			this.OnFailed();
		}
    }
	
	
	private void Success()
	{
		PostUserPartyFeedback response = (PostUserPartyFeedback)this.json;
		
		// The next check runs against this replaced list. The loop ends only once the response
		// leaves no exploring party without a scheduled time.
		DRData.DRDataManager.Instance.UnitManager.ReplaceUserParties(response.user_parties);

		// 他に探索中のパーティがないか判定
		CheckNeedCommunication();
	}
}
