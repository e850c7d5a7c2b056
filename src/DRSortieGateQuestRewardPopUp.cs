/*
 * Popup for a party out on a gate quest. SettingGateQuestRewardCondition stores the party and
 * fills in the quest name and reward lines. Update then redraws the countdown and both speed-up
 * costs every frame from FeedbackScheduledTime and server time. The gold and coin buttons send
 * PutUserPartyPossession with the party ID and feedback type. On success, the result is stored in
 * BattleClearResultData, IsGetResultData takes the Cleared flag, and the popup closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// 出撃（ゲートクエスト）中の部隊の報酬と帰還までの時間を表示するポップアップ。
/// ゴールドか魔法コインを使って帰還を早めることができ、クリアしていれば閉じた後に結果画面へ進む
/// </summary>
public class DRSortieGateQuestRewardPopUp : DRPopUpWindowBase
{
	public UILabel RefQuestNameLabel;
	public UILabel RefRewardNameLabel;
	public UILabel RefCountDownLabel;
	public UILabel RefGoldCostLabel;
	public UILabel RefMagicCoinCostLabel;
	public GameObject RefForceButtonsObj;

	/// <summary>帰還を早めて結果を受け取ったか（閉じた時に呼び出し元が見る）</summary>
	public bool IsGetResultData { get; private set; }

	private DRDataParty PartyData;

	/// <summary>
	/// In this class it is used only to hide the speed-up buttons.
	/// </summary>
	private bool IsResult;

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}

		// Runs every frame, but returns early until a party with a scheduled time has been set.
		RefreshCountDown();
	}

	/// <summary>
	/// 表示する部隊を設定する
	/// </summary>
	public void SettingGateQuestRewardCondition(DRDataParty partyData, bool isResult)
	{
		PartyData = partyData;
		IsResult = isResult;
		// Reset each time, so a value from an earlier party does not carry over.
		IsGetResultData = false;

		DRDataQuest quest = PartyData.SortieQuest;
		RefQuestNameLabel.text = (quest != null) ? quest.Name : string.Empty;

		List<string> rewardNameList = new List<string>();
		if (quest != null && quest.RewardSet != null)
		{
			foreach (DRReward reward in quest.RewardSet.RewardList)
			{
				rewardNameList.Add(DRCommonUIUtility.GetRewardDataName(reward));
			}
		}
		RefRewardNameLabel.text = string.Join("\n", rewardNameList.ToArray());

		// 結果表示の時は帰還を早めるボタンは出さない
		RefForceButtonsObj.SetActive(!IsResult);
		RefreshCountDown();
	}

	/// <summary>
	/// 残り時間から帰還を早めるのに必要な額を求める（単位時間ごとに単価がかかる、端数は切り上げ）
	/// </summary>
	public static int GetForceFeedbackCost(TimeSpan remainTime, int unitSeconds, int unitCost)
	{
		// Zero when no time is left or the unit length is not positive. With 3601 seconds left, a
		// unit of 3600 and a cost of 10: ceil(1.0003) = 2, giving 20. Exactly 3600 seconds gives
		// 10.
		if (remainTime.TotalSeconds <= 0 || unitSeconds <= 0)
		{
			return 0;
		}
		return (int)Math.Ceiling(remainTime.TotalSeconds / unitSeconds) * unitCost;
	}

	/// <summary>ゴールドで帰還を早める</summary>
	public void OnForceByGoldButtonClick()
	{
		StartForceFeedback(DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.ForceByGold);
	}

	/// <summary>魔法コインで帰還を早める</summary>
	public void OnForceByStoneButtonClick()
	{
		StartForceFeedback(DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.ForceByStone);
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}

	private void StartForceFeedback(DRPutUserPartyPossessionNetworkCtrl.EFeedbackType feedbackType)
	{
		DRPutUserPartyPossessionNetworkCtrl communication = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPartyPossession, false, false) as DRPutUserPartyPossessionNetworkCtrl;
		var evt = new DRNetworkEvent<DRPutQuestResultNetworkData>();
		evt.OnSuccess = OnSuccessForceFeedback;
		communication.Init(PartyData.ID, feedbackType, evt);
	}

	private void OnSuccessForceFeedback(DRPutQuestResultNetworkData resultData)
	{
		DRTemporaryGameData.BattleClearResultData.ClearData = resultData;
		// The result is stored either way; IsGetResultData is true only when the server reports
		// Cleared.
		IsGetResultData = resultData.Cleared;
		DRPopUpUtility.Close(Settings);
	}

	private void RefreshCountDown()
	{
		if (PartyData == null || !PartyData.FeedbackScheduledTime.HasValue)
		{
			return;
		}

		TimeSpan remain = PartyData.FeedbackScheduledTime.Value - DRServerTime.Time;
		// Negative remaining time is clamped to zero, so the display shows 00:00:00 and both costs
		// become 0.
		if (remain.TotalSeconds < 0)
		{
			remain = TimeSpan.Zero;
		}
		// Days are folded into hours; for example, 1 day 2 h 5 m 9 s shows "26", "05", "09". D2
		// pads to two digits, and 100 hours or more show three.
		RefCountDownLabel.text = Localization.Format("Common_CountDown_Time", ((remain.Days * 24) + remain.Hours).ToString("D2"), remain.Minutes.ToString("D2"), remain.Seconds.ToString("D2"));

		EconomyParameters economy = DRDataManager.Instance.ParameterManager.EconomyParameters;
		// Gold and magic coins each use their own unit length and unit cost from
		// EconomyParameters.
		RefGoldCostLabel.text = GetForceFeedbackCost(remain, economy.ForceFeedbackConsumptionGoldSeconds, economy.ForceFeedbackConsumpsionGold).ToString();
		RefMagicCoinCostLabel.text = GetForceFeedbackCost(remain, economy.ForceFeedbackConsumptionMagicCoinSeconds, economy.ForceFeedbackConsumpsionMagicCoin).ToString();
	}
}
