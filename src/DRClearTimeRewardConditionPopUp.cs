/*
 * Shows a quest's best-record (clear time) rewards as a pooled, scrollable grid, in quest-info or
 * post-result mode. It follows the same setup order as the clear-count pop-up:
 * SettingClearTimeRewardCondition and SettingPopUpLayer must run before the build that Start
 * defers by 0.17 seconds. Items are stamped by whether their ID appears in
 * ReceivedBestRecordRewardIds, not by comparing numbers. Result mode treats the last received ID
 * as the newly earned reward.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class DRClearTimeRewardConditionPopUp : DRVariablePopUpList
{
	public Transform RefTitleSpriteTransform;

	public Transform RefClearCountLabelTransform;

	public UILabel RefClearCountLabel;

	public UILabel RefNaviMessageLabel;

	public GameObject RefTitleSpriteObj;

	public GameObject RefTitleLabelObj;

	public UISprite RefCloseButtonSprite;

	public UILabel RefCloseButtonLabel;

	public GameObject RefScrollCollisionObj;

	public UIScrollView RefScrollView;

	private DRData.DRDataQuest QuestData;

	private bool IsResult;

	private bool IsEnableScroll;

	private DRCommonPopUpUIBase.EPriorityLevel PopUpPriorityLevel;

	/// <summary>
	/// Indexed by VariableIndex in Initialize, so it needs an entry at that index.
	/// </summary>
	public List<float> ClearCountLabelHeightList = new List<float>();

	private List<DRCountUpRewardItemData> ClearRewardItemDataList = new List<DRCountUpRewardItemData>();

	void Start()
	{
		// Runs at once, while the grid build waits for the Invoke delay.
		BackgroundColorToBlack(transform);
		Invoke("CreateRewardItemData", 0.17f);
	}

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// Picks the same mode visuals as the clear-count version. The item count comes from
	/// QuestClearTimeRewardList, and scrolling is enabled only when that count exceeds
	/// WidthLimitCount times HeightLimitCount.
	/// </summary>
	public void SettingClearTimeRewardCondition(DRData.DRDataQuest questData, bool isResult = false)
	{
		QuestData = questData;
		IsResult = isResult;
		RefTitleSpriteObj.SetActive(IsResult);
		RefTitleLabelObj.SetActive(!IsResult);
		RefCloseButtonSprite.spriteName = ((!IsResult) ? "Cmn_Button_Default02" : "Cmn_Button_Default01");
		RefCloseButtonLabel.text = ((!IsResult) ? Localization.Get("Common_Close") : Localization.Get("Common_Ok"));
		ListItemPoolData = PathologicalGames.PoolManager.Pools[SpawnPoolName];
		ListItemNum = QuestData.QuestClearTimeRewardList.Count;
		IsEnableScroll = ListItemNum > WidthLimitCount * HeightLimitCount;
		RefScrollCollisionObj.SetActive(IsEnableScroll);
		Initialize();
	}

	public void SettingPopUpLayer(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		PopUpPriorityLevel = priorityLevel;
		switch (priorityLevel)
		{
		case DRCommonPopUpUIBase.EPriorityLevel.Game:
			RefScrollView.panel.depth = 502;
			break;
		case DRCommonPopUpUIBase.EPriorityLevel.System:
			RefScrollView.panel.depth = 602;
			break;
		case DRCommonPopUpUIBase.EPriorityLevel.Communication:
			RefScrollView.panel.depth = 702;
			break;
		}
	}

	public override void OnPushCloseButton()
	{
		base.OnPushCloseButton();
	}

	/// <summary>
	/// The subtitle is fixed text here, not a formatted count.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		RefClearCountLabelTransform.localPosition = new Vector3(RefClearCountLabelTransform.localPosition.x, ClearCountLabelHeightList[VariableIndex], RefClearCountLabelTransform.localPosition.z);
		RefTitleSpriteObj.transform.localPosition = new Vector3(RefTitleSpriteTransform.localPosition.x, TitleLabelHeightList[VariableIndex], RefTitleSpriteTransform.localPosition.z);
		RefClearCountLabel.text = Localization.Get("QuestData_ClearTime_PopupSubTitle");
	}

	private void CreateRewardItemData()
	{
		if (IsResult)
		{
			CreateResultRewardItemData();
		}
		else
		{
			CreateQuestRewardItemData();
		}
	}

	/// <summary>
	/// The message starts as the current best record, formatted with GetConvertedRecordStr(…, 4),
	/// and is replaced by the start text when no reward has been received. The scroll target stays
	/// at 0 unless every reward counts as received.
	/// </summary>
	private void CreateQuestRewardItemData()
	{
		Transform itemTransform = null;
		float startWidth = GetStartWidth();
		float posX = startWidth;
		float startHeight = GetStartHeight();
		int columnCount = 0;
		int scrollIndex = 0;
		string bestRecordStr = DRCommonUIUtility.GetConvertedRecordStr(QuestData.BestRecord, 4);
		RefNaviMessageLabel.text = string.Format(Localization.Get("QuestData_ClearTime_CurrentBestRecord"), bestRecordStr);
		if (QuestData.ReceivedBestRecordRewardIds.Count == 0)
		{
			RefNaviMessageLabel.text = string.Format(Localization.Get("QuestData_ClearTime_Start"));
		}
		for (int i = 0; i < ListItemNum; i++)
		{
			// Wraps after WidthLimitCount columns and moves down one DataHeight per row.
			if (columnCount >= WidthLimitCount)
			{
				posX = startWidth;
				startHeight -= DataHeight;
				columnCount = 0;
			}
			itemTransform = ListItemPoolData.Spawn(RefListItemTransform);
			itemTransform.localPosition = new Vector3(posX, startHeight, 0f);
			itemTransform.localScale = Vector3.one;
			DRCountUpRewardItemData itemData = itemTransform.gameObject.GetComponent<DRCountUpRewardItemData>();
			// Stamped when any received ID equals this entry's ID; the order of the received IDs
			// does not matter here.
			bool isStamp = QuestData.ReceivedBestRecordRewardIds.Any((long x) => x == QuestData.QuestClearTimeRewardList[i].ID);
			itemData.SettingItemData(QuestData.QuestClearTimeRewardList[i], isStamp);
			itemData.SettingLayer(PopUpPriorityLevel);
			ClearRewardItemDataList.Add(itemData);
			posX += DataWidth;
			columnCount++;
		}
		// Treats equal counts of built items and received IDs as all rewards received. In that
		// case it scrolls to the end and shows the end message.
		if (ClearRewardItemDataList.Count == QuestData.ReceivedBestRecordRewardIds.Count)
		{
			scrollIndex = ListItemNum;
			RefNaviMessageLabel.text = Localization.Get("QuestData_ClearTime_EndReward");
		}
		DRScrollTweener.Scroll(scrollIndex, ListItemNum, WidthLimitCount, HeightLimitCount, RefScrollView.verticalScrollBar.GetComponent<TweenSlider>(), true);
	}

	/// <summary>
	/// Requires at least one received ID. An empty list makes the index -1 and throws, and the last
	/// ID must match an entry in QuestClearTimeRewardList, or latestReward is null and the ID read
	/// below throws.
	/// </summary>
	private void CreateResultRewardItemData()
	{
		Transform itemTransform = null;
		float startWidth = GetStartWidth();
		float posX = startWidth;
		float startHeight = GetStartHeight();
		int columnCount = 0;
		int scrollIndex = 0;
		RefNaviMessageLabel.text = string.Empty;
		long latestRewardId = QuestData.ReceivedBestRecordRewardIds[QuestData.ReceivedBestRecordRewardIds.Count - 1];
		DRData.DRDataQuestBestRecordReward latestReward = QuestData.QuestClearTimeRewardList.Find((DRData.DRDataQuestBestRecordReward x) => x.ID == latestRewardId);
		for (int i = 0; i < ListItemNum; i++)
		{
			if (columnCount >= WidthLimitCount)
			{
				posX = startWidth;
				startHeight -= DataHeight;
				columnCount = 0;
			}
			itemTransform = ListItemPoolData.Spawn(RefListItemTransform);
			itemTransform.localPosition = new Vector3(posX, startHeight, 0f);
			itemTransform.localScale = Vector3.one;
			DRCountUpRewardItemData itemData = itemTransform.gameObject.GetComponent<DRCountUpRewardItemData>();
			bool isStamp = QuestData.ReceivedBestRecordRewardIds.Any((long x) => x == QuestData.QuestClearTimeRewardList[i].ID);
			// Only the entry for the latest received ID is achieved. It gets the fade-in stamp,
			// supplies the message from its BottomBestRecord and becomes the scroll target.
			bool isAchieved = QuestData.QuestClearTimeRewardList[i].ID == latestReward.ID;
			// Waits longer, 2.6 seconds rather than 1.2, when the grid scrolls.
			float delay = (!IsEnableScroll) ? 1.2f : 2.6f;
			itemData.SettingResultItemData(QuestData.QuestClearTimeRewardList[i], isStamp, isAchieved, delay);
			if (isAchieved)
			{
				string convertedRecordStr = DRCommonUIUtility.GetConvertedRecordStr(latestReward.BottomBestRecord, 0);
				RefNaviMessageLabel.text = string.Format(Localization.Get("Result_Clear_Time_Reward"), convertedRecordStr, DRCommonUIUtility.GetRewardDataName(QuestData.QuestClearTimeRewardList[i].RewardSet.RewardList[0]));
				if (QuestData.QuestClearTimeRewardList[i].RewardSet.RewardList[0].Type == DRData.ERewardType.Ticket)
				{
					// A ticket reward sets the TicketGetCheckSaveKey preference to 0.
					DRPlayerPrefs.SetInt(DRCommonUIUtility.TicketGetCheckSaveKey, 0);
				}
				scrollIndex = i;
			}
			ClearRewardItemDataList.Add(itemData);
			posX += DataWidth;
			columnCount++;
		}
		DRScrollTweener.Scroll(scrollIndex, ListItemNum, WidthLimitCount, HeightLimitCount, RefScrollView.verticalScrollBar.GetComponent<TweenSlider>(), true);
	}
}
