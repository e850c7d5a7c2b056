/*
 * Drives one row of a party list screen: it fills the row's unit slots, support-slot counters,
 * sortie countdown and leader-skill indicators from a DRDataParty. The owning screen calls one of
 * two setup methods first. The formation variant links the row to a DRPartyListManager, and the
 * quest variant links it to a DRQuestPartyListManager, adds the selected helper unit and marks
 * repeated units. Update then polls the countdown every frame, and that poll sets IsAlreadyReturn.
 * The return button uses this flag to choose between a reward popup and a completion request, and
 * both paths end by refreshing the owning manager or loading the battle result scene.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using static DRConstant;
using DRData;
using UnityEngine;

public class DRPartyListData : MonoBehaviour
{
	[Serializable]
	public class SupportUnitNumData
	{
		/// <summary>
		/// One entry per party slot; index i pairs with PartyData.SupportSlots[i] and
		/// PlayerUnitList[i] in RefreshSetSupportUnitNumData.
		/// </summary>
		public GameObject SupportUnitNumButtonObj;
		public UILabel SupportUnitNumLabel;
	}
	
	[Serializable]
	public class SortieData
	{
		/// <summary>
		/// Either reference may be left empty; CheckCountDown then does nothing, and the setup
		/// methods skip toggling the object when it is null.
		/// </summary>
		public GameObject SortieDataObj;
		public UILabel CountDownLabel;
	}
	
	/// <summary>
	/// Stored in NowPartyDataType by the setup methods; after a return it decides which manager is
	/// refreshed.
	/// </summary>
	public enum PartyDataType
	{
		Home, 
		Formation, 
		Quest, 
	}
	
	[SerializeField]
	private List<GameObject> RefPartyUnitDataList = new List<GameObject>();
	
	[SerializeField]
	private List<SupportUnitNumData> RefSupportUnitNumDataList = new List<SupportUnitNumData>();
	
	[SerializeField]
	private SortieData RefSortieData;
	
	[SerializeField]
	private GameObject QuestHelperUnitData;
	
	[SerializeField]
	private UISprite RefPartyOrderSprite;
	
	[SerializeField]
	private UILabel RefPartyOrderLabel;
	
	[SerializeField]
	private GameObject RefGateQuestRewardPopUpObj;
	
	[SerializeField]
	private UISprite RefPartyLeaderIconSprite;
	
	/// <summary>
	/// Exactly one of the two managers is kept by each setup method, and the other is set to null,
	/// so callbacks must use NowPartyDataType to choose.
	/// </summary>
	private DRPartyListManager PartyListManager;
	
	private DRQuestPartyListManager QuestPartyListManager;
	
	private DRDataParty PartyData;
	
	private DRUIMoveSceneStart SlideFadeUIData;
	
	private DRPopUpOriginalBox.Settings PopUpSetting;
	
	/// <summary>
	/// True whenever SortieStatus holds any value; each slot receives it.
	/// </summary>
	private bool IsNowSortie;
	
	/// <summary>
	/// Reset to false by setup and set by CheckCountDown. Once it is true, the countdown stops
	/// updating and the return button sends the completion request instead of opening the popup.
	/// </summary>
	private bool IsAlreadyReturn;
	
	/// <summary>
	/// Position in PlayerPartyOrderedList, used to refocus this party after a return.
	/// </summary>
	private int PartyIndex;
	
	private PartyDataType NowPartyDataType;

	public List<GameObject> PartyUnitDataList
	{
		get
		{
			return RefPartyUnitDataList;
		}
	}
	/// <summary>
	/// Created in Awake so they exist before any setup call; each is rebuilt with Clear, Begin,
	/// AddUnit and End.
	/// </summary>
	public DRLeaderSkillManager LeaderSkillMan { get; private set; }
	public DRLeaderSkillManager HelpLeaderSkillMan { get; private set; }


	private void Awake()
	{
		LeaderSkillMan = new DRLeaderSkillManager();
		HelpLeaderSkillMan = new DRLeaderSkillManager();
	}

	private void Update()
	{
		// Safe to call before setup: CheckCountDown returns while PartyData is null.
		CheckCountDown();
	}

	public void SettingFormationPartyData(DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, DRPartyListManager manager, int partyIndex)
	{
		bool isAvailableSortie = true;
		NowPartyDataType = PartyDataType.Formation;
		
		this.IsAlreadyReturn = false;
		this.PartyData = partyData;
		SlideFadeUIData = slideFadeUIData;
		this.PartyListManager = manager;
		QuestPartyListManager = null;

		this.PartyIndex = partyIndex;

		RefPartyOrderLabel.text = "PT" + PartyData.Order.ToString();

		var orderSpriteTra = RefPartyLeaderIconSprite.transform.localPosition;
		orderSpriteTra.x = GetLeaderIconPositionX(partyData.Order);
		RefPartyLeaderIconSprite.transform.localPosition = orderSpriteTra;

		// Comparing with true makes this just SortieStatus.HasValue.
		IsNowSortie = PartyData.SortieStatus.HasValue == isAvailableSortie;
		
		DRDataPlayerUnitInstance playerUnitData = null;
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			// Slots past the end of PlayerUnitList get null; with 5 slots and 3 units, slots 3 and
			// 4 are set up empty.
			playerUnitData = i <= PartyData.PlayerUnitList.Count-1 ? PartyData.PlayerUnitList[i] : null;
			RefPartyUnitDataList[i].GetComponent<DRFormationTopPartyUnitData>().SetUpUnitData(playerUnitData, SlideFadeUIData, PartyData.SupportSlots[i], manager, this, IsNowSortie);
		}
		if (RefSortieData.SortieDataObj != null)
		{
			RefSortieData.SortieDataObj.SetActive(PartyData.SortieStatus.HasValue == isAvailableSortie);
		}
		// Run at once so the label is right before the first Update.
		CheckCountDown();
		RefreshSetSupportUnitNumData();

		LeaderSkillMan.Clear();
		DRDataPlayerUnitInstance leaderUnit = null;
		if (PartyData.PlayerUnitList.Count > 0){
			leaderUnit = PartyData.PlayerUnitList[0];
		}
		// Slot 0 is the leader, or null for an empty party, and every later slot is added as a
		// member. Formation mode adds no helper.
		LeaderSkillMan.Begin(leaderUnit);
		for (int i = 1; i < RefPartyUnitDataList.Count; i++)
		{
			playerUnitData = i <= PartyData.PlayerUnitList.Count-1 ? PartyData.PlayerUnitList[i] : null;
			LeaderSkillMan.AddUnit(playerUnitData);
		}
		LeaderSkillMan.End();

		// Only cleared here; ShowLsEffect, which reads it, runs only in quest mode.
		HelpLeaderSkillMan.Clear();
	}

	public void SettingQuestPartyData(DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, DRQuestPartyListManager manager, int partyIndex)
	{
		bool isAvailableSortie = true;
		NowPartyDataType = PartyDataType.Quest;
		this.IsAlreadyReturn = false;
		this.PartyData = partyData;
		this.PartyListManager = null;
		this.QuestPartyListManager = manager;

		this.PartyIndex = partyIndex;

		RefPartyOrderLabel.text = "PT" + PartyData.Order.ToString();

		var orderSpriteTra = RefPartyLeaderIconSprite.transform.localPosition;
		// Same two-digit shift of 9 units as GetLeaderIconPositionX but a different base: Order 12
		// gives -227 and Order 3 gives -236.
		orderSpriteTra.x = partyData.Order >= 10 ? -227f : -236f;
		RefPartyLeaderIconSprite.transform.localPosition = orderSpriteTra;

		IsNowSortie = PartyData.SortieStatus.HasValue == isAvailableSortie;
		
		DRDataPlayerUnitInstance playerUnitData = null;
		// Challenge quests with a unit limit also check the user's used-unit record for this quest
		// group.
		bool isChallengeQuest = DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.Type == EQuestType.Challenge &&
								DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.IsUnitLimitQuest;
		bool isMultipleUnitsLimitQuest = DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.IsMultipleUnitsLimitQuest;

		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			playerUnitData = i <= PartyData.PlayerUnitList.Count-1 ? PartyData.PlayerUnitList[i] : null;

			bool isAlreadyUse = false;
			if (playerUnitData != null)
			{
					if(isChallengeQuest == true)
					{
						//チャレンジクエストが1つしかない場合は、2つ以上続けて同じ配置にさせないための制限
						isAlreadyUse = DRTemporaryGameData.User.UsedUnits.IsUsed(DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.ID, playerUnitData);
						// Marks a unit whose UnitBase.ID matches any earlier slot. With slots [A,
						// B, A2], where A and A2 share a base ID, slot 2 is marked and slot 0 is
						// not.
						for(int rii = 0;rii < i;rii++)
						{
							if(rii < PartyData.PlayerUnitList.Count)
							{
								DRDataPlayerUnitInstance earlierUnitData = PartyData.PlayerUnitList[rii];
								if(earlierUnitData != null && playerUnitData.UnitBase.ID == earlierUnitData.UnitBase.ID)
								{
									isAlreadyUse = true;
								}
							}
						}
					}
					
					// Same earlier-slot check without the used-unit lookup. Both checks may run,
					// and a true from either one stays true.
					if(isMultipleUnitsLimitQuest == true)
					{
						//複数部隊縛りの場合は、複数人配置のときに、2つ以上続けて同じ配置にさせないための制限
						
						for(int rii = 0;rii < i;rii++)
						{
							if(rii < PartyData.PlayerUnitList.Count)
							{
								DRDataPlayerUnitInstance earlierUnitData = PartyData.PlayerUnitList[rii];
								if(earlierUnitData != null && playerUnitData.UnitBase.ID == earlierUnitData.UnitBase.ID)
								{	
									isAlreadyUse = true;
								}
							}
						}
					}
			}
			// Passes slot index i; the final false marks a non-helper slot.
			RefPartyUnitDataList[i].GetComponent<DRQuestPartyUnitData>().SetUpUnitData(playerUnitData, manager, slideFadeUIData, PartyIndex, i, IsNowSortie, isAlreadyUse, false);
		}

		if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData != null)
		{
			// The helper always uses slot index 5, is never shown as in sortie or already used,
			// and the final true flags it as the helper.
			QuestHelperUnitData.GetComponent<DRQuestPartyUnitData>().SetUpUnitData(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData, manager, slideFadeUIData, PartyIndex, 5, false, false, true);
		}

		if (RefSortieData.SortieDataObj != null)
		{
			RefSortieData.SortieDataObj.SetActive(PartyData.SortieStatus.HasValue == isAvailableSortie);
		}
		CheckCountDown();
		RefreshSetSupportUnitNumData();

		LeaderSkillMan.Clear();
		DRDataPlayerUnitInstance leaderUnit = null;
		if (PartyData.PlayerUnitList.Count > 0){
			leaderUnit = PartyData.PlayerUnitList[0];
		}
		LeaderSkillMan.Begin(leaderUnit);
		for (int i = 1; i < RefPartyUnitDataList.Count; i++)
		{
			playerUnitData = i <= PartyData.PlayerUnitList.Count-1 ? PartyData.PlayerUnitList[i] : null;
			LeaderSkillMan.AddUnit(playerUnitData);
		}
		// In quest mode, the own leader's skill also covers the helper as an added member.
		if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData != null)
		{
			LeaderSkillMan.AddUnit(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData);
		}
		LeaderSkillMan.End();

		HelpLeaderSkillMan.Clear();
		DRDataPlayerUnitInstance helperLeaderUnit = null;
		if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData != null){
			helperLeaderUnit = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
		}
		// The reverse view: the helper leads and all own slots, including slot 0, are members. Its
		// results drive the friend lamps.
		HelpLeaderSkillMan.Begin(helperLeaderUnit);
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			playerUnitData = i <= PartyData.PlayerUnitList.Count-1 ? PartyData.PlayerUnitList[i] : null;
			HelpLeaderSkillMan.AddUnit(playerUnitData);
		}
		HelpLeaderSkillMan.End();

		ShowLsEffect();
	}

	/// <summary>
	/// Sets the leader and friend lamps per slot, then turns on the effect sprite only where both
	/// pass. For example, leader lamp true and friend lamp false leave the effect off. If a
	/// Lamp_Friend child is missing, the leader result stands alone; if a Lamp_Leader child is
	/// missing, the effect stays off. The last array entry belongs to the helper and stays false
	/// when there is no helper slot.
	/// </summary>
	private void ShowLsEffect()
	{
		DRDataPlayerUnitInstance playerUnitData = null;
		DRDataPlayerUnitInstance helperUnitData = null;
		if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData != null){
			helperUnitData = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
		}
		bool[] result = new bool[RefPartyUnitDataList.Count+1];
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			var LeaderSkillLampObj = RefPartyUnitDataList[i].transform.FindChild("QuestUnitLsLamp/Lamp_Leader");
			if (LeaderSkillLampObj != null)
			{
				playerUnitData = i <= PartyData.PlayerUnitList.Count-1 ? PartyData.PlayerUnitList[i] : null;
				// Each unit is asked about the own leader manager by its own slot value, so an
				// empty slot passes null.
				result[i] = LeaderSkillMan.IsEnabledSkill(playerUnitData);
				LeaderSkillLampObj.gameObject.SetActive(result[i]);
			}
			else
			{
				result[i] = false;
			}
		}

		if (QuestHelperUnitData != null)
		{
			var LeaderSkillLampObj = QuestHelperUnitData.transform.FindChild("QuestUnitLsLamp/Lamp_Leader");
			if (LeaderSkillLampObj != null)
			{
				result[RefPartyUnitDataList.Count] = LeaderSkillMan.IsEnabledSkill(helperUnitData);
				LeaderSkillLampObj.gameObject.SetActive(result[RefPartyUnitDataList.Count]);
			}
			else
			{
				result[RefPartyUnitDataList.Count] = false;
			}
		}
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			var LeaderSkillLampObj = RefPartyUnitDataList[i].transform.FindChild("QuestUnitLsLamp/Lamp_Friend");
			if (LeaderSkillLampObj != null)
			{
				playerUnitData = i <= PartyData.PlayerUnitList.Count-1 ? PartyData.PlayerUnitList[i] : null;
				bool lsResult = HelpLeaderSkillMan.IsEnabledSkill(playerUnitData);
				LeaderSkillLampObj.gameObject.SetActive(lsResult);

				// Only narrows an entry that was already true, so the effect needs both
				// conditions.
				if (result[i] == true)
				{
					result[i] = lsResult;
				}
			}
		}
		if (QuestHelperUnitData != null)
		{
			var LeaderSkillLampObj = QuestHelperUnitData.transform.FindChild("QuestUnitLsLamp/Lamp_Friend");
			if (LeaderSkillLampObj != null)
			{
				bool lsResult = HelpLeaderSkillMan.IsEnabledSkill(helperUnitData);
				LeaderSkillLampObj.gameObject.SetActive(lsResult);
				if (result[RefPartyUnitDataList.Count] == true)
				{
					result[RefPartyUnitDataList.Count] = lsResult;
				}
			}
		}
		for (int i = 0; i < RefPartyUnitDataList.Count; i++)
		{
			var LeaderSkillLampObj = RefPartyUnitDataList[i].transform.FindChild("QuestUnitLsEffect");
			if (LeaderSkillLampObj != null)
			{
				LeaderSkillLampObj.GetComponent<UISprite>().enabled = result[i];
			}
		}
		if (QuestHelperUnitData != null)
		{
			var LeaderSkillLampObj = QuestHelperUnitData.transform.FindChild("QuestUnitLsEffect");
			if (LeaderSkillLampObj != null)
			{
				LeaderSkillLampObj.GetComponent<UISprite>().enabled = result[RefPartyUnitDataList.Count];
			}
		}
	}
	
	public DRDataParty GetPartyData()
	{
		return PartyData;
	}
	
	/// <summary>
	/// While the countdown has not reached its limit, this opens the reward popup. After that, it
	/// sends a PutUserPartyPossession request with Complete feedback, and
	/// OnSuccessReturnedPartyCommunication handles the reply.
	/// </summary>
	public void OnSortiePartyReturnButtonClick()
	{
		if (!IsAlreadyReturn)
		{
			CreateSortieRewardPopUp();
			return;
		}
		
		DRPutUserPartyPossessionNetworkCtrl communication = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPartyPossession, false, false) as DRPutUserPartyPossessionNetworkCtrl;
		var evt = new DRNetworkEvent<DRPutQuestResultNetworkData>();
		evt.OnSuccess = OnSuccessReturnedPartyCommunication;
		communication.Init(PartyData.ID, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.Complete, evt);
	}
	
	public bool IsReturnedParty()
	{
		return IsAlreadyReturn;
	}

	public int GetPartyIndex()
	{
		return PartyIndex;
	}
	
	/// <summary>
	/// Label text is filled-over-released support slots, for example 1/3. Grey means no unit or no
	/// released slots, yellow means every released slot is filled (3/3), and white means some are
	/// open.
	/// </summary>
	private void RefreshSetSupportUnitNumData()
	{
		int supplotSlotCount = 0;
		int setSupplotSlotCount = 0;

		// An empty party greys out every counter and still shows its slot counts. Colours are left
		// unchanged here.
		if (PartyData.PlayerUnitList.Count <= 0)
		{
			for (int i = 0; i < RefSupportUnitNumDataList.Count; i++)
			{
				supplotSlotCount = PartyData.SupportSlots[i].FindAll(slot => slot.IsReleased == true).Count;
				setSupplotSlotCount = PartyData.SupportSlots[i].FindAll(slot => slot.IsReleased == true && slot.DBData.PlayerUnit != null).Count;
				RefSupportUnitNumDataList[i].SupportUnitNumLabel.text = string.Format(Localization.Get("Common_Count_Fraction"), setSupplotSlotCount.ToString(), supplotSlotCount.ToString());
				DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
			}
			
			return;
		}

		// Only the first PlayerUnitList.Count counters are refreshed; the rest keep their earlier
		// state.
		for (int i = 0; i < PartyData.PlayerUnitList.Count; i++)
		{
			supplotSlotCount = PartyData.SupportSlots[i].FindAll(slot => slot.IsReleased == true).Count;
			setSupplotSlotCount = PartyData.SupportSlots[i].FindAll(slot => slot.IsReleased == true && slot.DBData.PlayerUnit != null).Count;
			RefSupportUnitNumDataList[i].SupportUnitNumLabel.text = string.Format(Localization.Get("Common_Count_Fraction"), setSupplotSlotCount.ToString(), supplotSlotCount.ToString());

			
			if (PartyData.PlayerUnitList[i] == null || (supplotSlotCount == 0 && setSupplotSlotCount == 0))
			{
				DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
			}
			else if (supplotSlotCount == setSupplotSlotCount)
			{
				DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
				RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = new Color(1, 1, 0, 1);
			}
			else
			{
				DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
				RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = Color.white;
			}			
		}
	}
	
	private void CheckCountDown()
	{
		if (IsAlreadyReturn)
		{
			return;
		}

		if (PartyData == null)
		{
			return;
		}

		// Needs both a sortie status and a scheduled feedback time; without them the label is left
		// alone.
		if (!PartyData.SortieStatus.HasValue || !PartyData.FeedbackScheduledTime.HasValue)
		{
			return;
		}
		if (RefSortieData.SortieDataObj == null || RefSortieData.CountDownLabel == null)
		{
			return;
		}
		IsAlreadyReturn = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, PartyData.FeedbackScheduledTime.Value);
		var previewCountDownTime = PartyData.FeedbackScheduledTime.Value - DRServerTime.Time;
		// Days are folded into hours, so 1 day 3 h 5 min 9 s shows as 27:05:09.
		RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", ((previewCountDownTime.Days * 24) + previewCountDownTime.Hours).ToString("D2"), previewCountDownTime.Minutes.ToString("D2"), previewCountDownTime.Seconds.ToString("D2"));
		// Once the limit check passes, the label is pinned at zero, and the early return keeps it
		// there on later frames.
		if (IsAlreadyReturn)
		{
			RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", "00", "00", "00");
		}
	}

	private void OnSuccessReturnedPartyCommunication(DRPutQuestResultNetworkData resultData)
	{
		// Stored so the result scene can read it.
		DRTemporaryGameData.BattleClearResultData.ClearData = resultData;
		if (!DRTemporaryGameData.BattleClearResultData.ClearData.Cleared)
		{
			// Not cleared: focus this party and refresh the owning list, using the manager kept
			// for the current mode.
			switch(NowPartyDataType)
			{
			case PartyDataType.Formation:
				DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
				PartyListManager.RefreshAllPartyData();
				PartyListManager.ChangeFormationButtonState();
				break;
			case PartyDataType.Quest:
				DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
				QuestPartyListManager.RefreshAllPartyData();
				QuestPartyListManager.RefreshSortieButton(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex]);
				break;
			}
			return;
		}

		// Cleared: remember the current scene as the place to come back to, then load the result
		// screen.
		DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		DRCommonUIUtility.ChangeScene("BattleResultScene");
	}
	
	/// <summary>
	/// Instantiates the popup under this row, places it 15 units up without centring, and registers
	/// it through DRPopUpUtility.Add only after settings and reward conditions are applied.
	/// </summary>
	private void CreateSortieRewardPopUp()
	{
		var popUpObject = DRUtility.Instantiate(RefGateQuestRewardPopUpObj, gameObject.transform);

		this.PopUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		var rewardPopUp = popUpObject.GetComponent<DRSortieGateQuestRewardPopUp>();
		DRCommonPopUpUIBase.OnCloseDelegateType buttonClickCB = delegate() {
			// The close handler loads the result scene if the popup got result data; otherwise it
			// refreshes the list the same way as an uncleared return.
			if (rewardPopUp.IsGetResultData)
			{
				DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
				DRCommonUIUtility.ChangeScene("BattleResultScene");
				return;
			}
			switch(NowPartyDataType){
			case PartyDataType.Formation:
				DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
				PartyListManager.RefreshAllPartyData();
				PartyListManager.ChangeFormationButtonState();
				break;
			case PartyDataType.Quest:
				DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex];
				QuestPartyListManager.RefreshAllPartyData();
				QuestPartyListManager.RefreshSortieButton(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex]);
				break;
			}
		};

		this.PopUpSetting.Panel = popUpObject.GetComponent<UIPanel>();
		this.PopUpSetting.CenterPanel = false;
		this.PopUpSetting.Location = new Vector2(0.0f, 15f);
		this.PopUpSetting.OnCloseDelegate = buttonClickCB;


		rewardPopUp.Settings = PopUpSetting;
		rewardPopUp.SettingGateQuestRewardCondition(PartyData, false);
		DRPopUpUtility.Add(PopUpSetting);
	}

	/// <summary>
	/// Shifts the icon right by 9 units for two-digit party numbers: order 9 gives -215 and order
	/// 10 gives -206.
	/// </summary>
	private float GetLeaderIconPositionX(int partyOrder)
	{
		return partyOrder >= 10 ? -206f : -215f;
	}
}
