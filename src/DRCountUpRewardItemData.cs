/*
 * Drives one reward cell in the condition grids. Each SettingItemData or SettingResultItemData
 * overload stores its source entry, takes the first reward of its RewardSet as RewardData and
 * builds the value label. SettingStateData then toggles the stamp, next and achieved objects and
 * starts the icon load. The result overloads also restart the stamp's alpha tween after a delay so
 * it fades in. Tapping the icon opens a reward-name pop-up one priority level above this cell's.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRCountUpRewardItemData : MonoBehaviour
{
	public UITexture RefItemIconTexture;

	public UILabel RefClearNumLabel;

	public UISprite RefStampSprite;

	public GameObject RefNextObj;

	public GameObject RefAchievedObj;

	public TweenAlpha RefStampTweenAlpha;

	public GameObject RefRewardNameListPopUpObj;

	private DRData.DRDataQuestGroupSpecialPointTable.PointReward SpecialPointRewardData;

	private DRData.DRDataQuestClearCountReward ClearCountRewardData;

	private DRData.DRDataQuestBestRecordReward ClearTimeRewardData;

	/// <summary>
	/// Always the first entry of the source's RewardList, so that list must not be empty. It feeds
	/// both the icon load and the tap pop-up.
	/// </summary>
	private DRData.DRReward RewardData;

	/// <summary>
	/// Set by SettingLayer; if SettingLayer is never called it keeps the enum's default.
	/// </summary>
	private DRCommonPopUpUIBase.EPriorityLevel PopUpPriorityLevel;

	public void SettingItemData(DRData.DRDataQuestGroupSpecialPointTable.PointReward specialPointRewardData, bool isStamp, bool isNext, bool inLoop)
	{
		SpecialPointRewardData = specialPointRewardData;
		RewardData = SpecialPointRewardData.RewardSet.RewardList[0];
		string key = (!SpecialPointRewardData.IsLooping) ? "QuestData_SpecialPoint_Point" : "QuestData_SpecialPoint_Point_Loop";
		string cntStr = string.Format(Localization.Get(key), SpecialPointRewardData.Points.ToString());
		SettingStateData(isStamp, isNext, false, cntStr, inLoop);
	}

	public void SettingItemData(DRData.DRDataQuestBestRecordReward clearTimeRewardData, bool isStamp)
	{
		ClearTimeRewardData = clearTimeRewardData;
		RewardData = ClearTimeRewardData.RewardSet.RewardList[0];
		// The record string from BottomBestRecord is prefixed with "〜", and the same label is
		// built in the result variant.
		string valueMessage = "〜" + DRCommonUIUtility.GetConvertedRecordStr(ClearTimeRewardData.BottomBestRecord, 0);
		SettingStateData(isStamp, false, false, valueMessage);
	}

	public void SettingItemData(DRData.DRDataQuestClearCountReward clearCountRewardData, bool isStamp, bool isNext, bool inLoop)
	{
		ClearCountRewardData = clearCountRewardData;
		RewardData = ClearCountRewardData.RewardSet.RewardList[0];
		string key = (!ClearCountRewardData.IsLooping) ? "QuestData_ClearNum_Count" : "QuestData_ClearNum_Count_Loop";
		string cntStr = string.Format(Localization.Get(key), ClearCountRewardData.ClearCount.ToString());
		SettingStateData(isStamp, isNext, false, cntStr, inLoop);
	}

	public void SettingResultItemData(DRData.DRDataQuestBestRecordReward clearTimeRewardData, bool isStamp, bool isAchieved, float delay)
	{
		ClearTimeRewardData = clearTimeRewardData;
		RewardData = ClearTimeRewardData.RewardSet.RewardList[0];
		// Alpha 0 hides the stamp until the tween, replayed from its start after the delay, fades
		// it in. Unachieved stamps show at once if isStamp is set.
		if (isAchieved)
		{
			RefStampSprite.alpha = 0f;
			RefStampTweenAlpha.delay = delay;
			RefStampTweenAlpha.ResetToBeginning();
			RefStampTweenAlpha.Play(true);
		}
		string valueMessage = "〜" + DRCommonUIUtility.GetConvertedRecordStr(ClearTimeRewardData.BottomBestRecord, 0);
		SettingStateData(isStamp, false, false, valueMessage);
	}

	public void SettingResultItemData(DRData.DRDataQuestClearCountReward clearCountRewardData, bool isStamp, bool isAchieved, float delay)
	{
		ClearCountRewardData = clearCountRewardData;
		RewardData = ClearCountRewardData.RewardSet.RewardList[0];
		if (isAchieved)
		{
			RefStampSprite.alpha = 0f;
			RefStampTweenAlpha.delay = delay;
			RefStampTweenAlpha.ResetToBeginning();
			RefStampTweenAlpha.Play(true);
		}
		string key = (!ClearCountRewardData.IsLooping) ? "QuestData_ClearNum_Count" : "QuestData_ClearNum_Count_Loop";
		string cntStr = string.Format(Localization.Get(key), ClearCountRewardData.ClearCount.ToString());
		// Unlike the best-record variant, this passes isAchieved through, so the achieved object
		// also appears; isNext is always false in result mode.
		SettingStateData(isStamp, false, isAchieved, cntStr);
	}

	public void SettingLayer(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		PopUpPriorityLevel = priorityLevel;
	}

	/// <summary>
	/// Game maps to System and System maps to Communication; any other level keeps the initial
	/// Game. The pop-up is parented to this cell.
	/// </summary>
	public void OnRewardIconButtonClick()
	{
		GameObject popUpObject = DRUtility.Instantiate(RefRewardNameListPopUpObj, base.gameObject.transform);
		DRCommonPopUpUIBase.EPriorityLevel priorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		switch (PopUpPriorityLevel)
		{
		case DRCommonPopUpUIBase.EPriorityLevel.Game:
			priorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
			break;
		case DRCommonPopUpUIBase.EPriorityLevel.System:
			priorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
			break;
		}
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = popUpObject.GetComponent<UIPanel>();
		settings.PriorityLevel = priorityLevel;
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);
		DRRewardNameListPopUp popUp = popUpObject.GetComponent<DRRewardNameListPopUp>();
		popUp.Settings = settings;
		List<DRData.DRReward> rewardList = new List<DRData.DRReward>();
		rewardList.Add(RewardData);
		popUp.Initialize(rewardList);
		// Registered only after its Settings are assigned and its reward list is initialized.
		DRPopUpUtility.Add(settings);
	}

	/// <summary>
	/// inLoop switches the next marker to the loop sprite. The name is reassigned only when it
	/// differs from the current one.
	/// </summary>
	private void SettingStateData(bool isStamp, bool isNext, bool isAchieved, string valueMessage, bool inLoop = false)
	{
		RefStampSprite.gameObject.SetActive(isStamp);
		RefNextObj.SetActive(isNext);
		RefAchievedObj.SetActive(isAchieved);
		RefClearNumLabel.text = valueMessage;
		string nextSpriteName = (!inLoop) ? "Cmn_RankUp_Next" : "Cmn_RankUp_Loop";
		UISprite nextSprite = RefNextObj.GetComponent<UISprite>();
		if (nextSprite.spriteName != nextSpriteName)
		{
			nextSprite.spriteName = nextSpriteName;
		}
		SettingIconData();
	}

	private void SettingIconData()
	{
		// The icon arrives asynchronously, so the texture may still be empty when this returns.
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, RewardData, RefItemIconTexture, null, false);
	}
}
