/*
 * Shows a quest's clear-count rewards as a grid of pooled items inside a scroll view, in either a
 * quest-info mode or a post-result mode. The caller sets it up with
 * SettingClearCountRewardCondition and SettingPopUpLayer. Start runs CreateRewardItemData 0.17
 * seconds later, so both calls must finish before then, because the builder reads the quest, the
 * mode, the item count and the priority level. The builder places items left to right, wraps to a
 * new row after WidthLimitCount columns, sets the navigation message and scrolls to the item of
 * interest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DRClearCountRewardConditionPopUp : DRVariablePopUpList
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
	/// Indexed by VariableIndex in Initialize, so it needs an entry at that index or Initialize
	/// throws.
	/// </summary>
	public List<float> ClearCountLabelHeightList = new List<float>();

	/// <summary>
	/// Collects the spawned items' components in the order they are built.
	/// </summary>
	private List<DRCountUpRewardItemData> ClearCountRewardItemDataList = new List<DRCountUpRewardItemData>();

	void Start()
	{
		// The delay means QuestData, IsResult and ListItemNum must already be set when this fires,
		// or the build reads stale or null state.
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
	/// In result mode the title sprite replaces the title label, and the close button switches to
	/// the other sprite and the "Common_Ok" text. Scrolling is enabled only when the items exceed
	/// the visible grid. For example, 3 columns by 2 rows shows 6 items, so 7 rewards enable the
	/// scroll collision object. Initialize runs last because the override reads
	/// QuestData.ClearCount.
	/// </summary>
	public void SettingClearCountRewardCondition(DRData.DRDataQuest questData, bool isResult = false)
	{
		QuestData = questData;
		IsResult = isResult;
		RefTitleSpriteObj.SetActive(IsResult);
		RefTitleLabelObj.SetActive(!IsResult);
		RefCloseButtonSprite.spriteName = ((!IsResult) ? "Cmn_Button_Default02" : "Cmn_Button_Default01");
		RefCloseButtonLabel.text = ((!IsResult) ? Localization.Get("Common_Close") : Localization.Get("Common_Ok"));
		ListItemPoolData = PathologicalGames.PoolManager.Pools[SpawnPoolName];
		ListItemNum = QuestData.QuestClearCountRewardList.Count;
		IsEnableScroll = ListItemNum > WidthLimitCount * HeightLimitCount;
		RefScrollCollisionObj.SetActive(IsEnableScroll);
		Initialize();
	}

	/// <summary>
	/// Each level maps to panel depth 502, 602 or 702; any other value leaves the depth unchanged.
	/// The stored level is later handed to every item for its own reward pop-up.
	/// </summary>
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

	protected override void Initialize()
	{
		base.Initialize();
		// Keeps the current x and z and moves only the height, which is chosen per VariableIndex.
		RefClearCountLabelTransform.localPosition = new Vector3(RefClearCountLabelTransform.localPosition.x, ClearCountLabelHeightList[VariableIndex], RefClearCountLabelTransform.localPosition.z);
		RefTitleSpriteObj.transform.localPosition = new Vector3(RefTitleSpriteTransform.localPosition.x, TitleLabelHeightList[VariableIndex], RefTitleSpriteTransform.localPosition.z);
		RefClearCountLabel.text = string.Format(Localization.Get("QuestData_ClearNum_NowCount"), QuestData.ClearCount.ToString());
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
	/// Walks the rewards in list order. The first entry that is looping or not yet reached becomes
	/// the single "next" marker, the scroll target and the source of the navigation message.
	/// Non-looping entries are stamped once ClearCount reaches them. For example, with ClearCount 7
	/// and thresholds 5, 10 and 20, item 0 is stamped, item 1 gets the marker, scrollIndex is 1 and
	/// the message names item 1's first reward.
	/// </summary>
	private void CreateQuestRewardItemData()
	{
		Transform itemTransform = null;
		float startWidth = GetStartWidth();
		float posX = startWidth;
		float startHeight = GetStartHeight();
		int columnCount = 0;
		bool isAllReceived = true;
		bool isNextFound = false;
		bool isLoopFound = false;
		int scrollIndex = 0;
		string naviMessage = null;
		RefNaviMessageLabel.text = string.Empty;
		for (int i = 0; i < ListItemNum; i++)
		{
			// Wraps to a new row. With WidthLimitCount 3, items 0 to 2 fill the first row and item
			// 3 starts the next row one DataHeight lower at startWidth.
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
			bool isStamp = false;
			bool isAchieved = false;
			// True only for a looping entry that ClearCount has already reached; it picks the loop
			// sprite on the item and the loop message here.
			bool inLoop = QuestData.QuestClearCountRewardList[i].IsLooping && QuestData.ClearCount >= QuestData.QuestClearCountRewardList[i].ClearCount;
			if (QuestData.QuestClearCountRewardList[i].IsLooping && !isNextFound)
			{
				isAllReceived = false;
				isNextFound = true;
				isLoopFound = true;
				isAchieved = true;
				scrollIndex = i;
				// An unreached loop entry gets the next-reward text. A reached one gets the loop
				// text, built from its threshold, its LoopPoints and the reward name.
				naviMessage = ((!inLoop) ? string.Format(Localization.Get("QuestData_ClearNum_NextReward"), DRCommonUIUtility.GetRewardDataName(QuestData.QuestClearCountRewardList[i].RewardSet.RewardList[0])) : string.Format(Localization.Get("QuestData_ClearNum_LoopReward"), QuestData.QuestClearCountRewardList[i].ClearCount.ToString(), QuestData.QuestClearCountRewardList[i].LoopPoints.ToString(), DRCommonUIUtility.GetRewardDataName(QuestData.QuestClearCountRewardList[i].RewardSet.RewardList[0])));
				RefNaviMessageLabel.text = naviMessage;
			}
			else
			{
				// Once the marker is found, even later looping entries come here and get a stamp
				// by plain threshold comparison.
				isStamp = (QuestData.ClearCount >= QuestData.QuestClearCountRewardList[i].ClearCount);
				if (!isStamp && !isNextFound)
				{
					isAllReceived = false;
					isNextFound = true;
					isAchieved = true;
					scrollIndex = i;
					RefNaviMessageLabel.text = string.Format(Localization.Get("QuestData_ClearNum_NextReward"), DRCommonUIUtility.GetRewardDataName(QuestData.QuestClearCountRewardList[i].RewardSet.RewardList[0]));
				}
			}
			itemData.SettingItemData(QuestData.QuestClearCountRewardList[i], isStamp, isAchieved, inLoop);
			itemData.SettingLayer(PopUpPriorityLevel);
			ClearCountRewardItemDataList.Add(itemData);
			posX += DataWidth;
			isAchieved = false;
			columnCount++;
		}
		// Reached when no entry became the marker. The scroll goes to the end and the
		// end-of-rewards message is shown.
		if (isAllReceived && !isLoopFound)
		{
			scrollIndex = ListItemNum;
			RefNaviMessageLabel.text = Localization.Get("QuestData_ClearNum_EndReward");
		}
		DRScrollTweener.Scroll(scrollIndex, ListItemNum, WidthLimitCount, HeightLimitCount, RefScrollView.verticalScrollBar.GetComponent<TweenSlider>(), true);
	}

	/// <summary>
	/// Stamps every reached threshold. An item is achieved when its threshold equals ClearCount
	/// exactly, or when it is looping and IsAchievedInClearCountLoop is set, and achieved items
	/// play the delayed stamp fade-in. The last achieved item in list order sets the message and
	/// the scroll target. For example, with ClearCount 10 and thresholds 5, 10 and 20, items 0 and
	/// 1 are stamped, and item 1 is achieved with scrollIndex 1.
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
			bool isStamp = QuestData.ClearCount >= QuestData.QuestClearCountRewardList[i].ClearCount;
			bool isAchieved = QuestData.ClearCount == QuestData.QuestClearCountRewardList[i].ClearCount;
			// The stamp fade waits 2.6 seconds when the grid scrolls and 1.2 seconds otherwise.
			float delay = (!IsEnableScroll) ? 1.2f : 2.6f;
			if (QuestData.QuestClearCountRewardList[i].IsLooping && QuestData.IsAchievedInClearCountLoop)
			{
				isAchieved = true;
			}
			itemData.SettingResultItemData(QuestData.QuestClearCountRewardList[i], isStamp, isAchieved, delay);
			if (isAchieved)
			{
				RefNaviMessageLabel.text = string.Format(Localization.Get("Result_Clear_Count_Reward"), QuestData.ClearCount, DRCommonUIUtility.GetRewardDataName(QuestData.QuestClearCountRewardList[i].RewardSet.RewardList[0]));
				if (QuestData.QuestClearCountRewardList[i].RewardSet.RewardList[0].Type == DRData.ERewardType.Ticket)
				{
					// A ticket reward sets the TicketGetCheckSaveKey preference to 0.
					DRPlayerPrefs.SetInt(DRCommonUIUtility.TicketGetCheckSaveKey, 0);
				}
				scrollIndex = i;
			}
			ClearCountRewardItemDataList.Add(itemData);
			posX += DataWidth;
			columnCount++;
		}
		// A loop achievement overrides any per-item message with the quest's LastClearCountReward,
		// which runs after the loop so it wins.
		if (QuestData.IsAchievedInClearCountLoop)
		{
			RefNaviMessageLabel.text = string.Format(Localization.Get("Result_Clear_Count_Reward"), QuestData.ClearCount, DRCommonUIUtility.GetRewardDataName(QuestData.LastClearCountReward.RewardSet.RewardList[0]));
		}
		DRScrollTweener.Scroll(scrollIndex, ListItemNum, WidthLimitCount, HeightLimitCount, RefScrollView.verticalScrollBar.GetComponent<TweenSlider>(), true);
	}
}
