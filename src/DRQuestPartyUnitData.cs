/*
 * One unit slot inside a party view of the quest party list. SetUpUnitData fills the slot from a
 * unit instance and the party's sortie flags, sets its labels and icons, and routes taps to
 * OnUnitSelectButtonClick. A tap opens the unit menu through the list manager only when this party
 * view is centred. Update keeps the tween-driven alphas and the returning or returned status icon
 * current. The support count button opens a popup that may change scene when it closes.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRQuestPartyUnitData : DRSelectableUnitIconBase
{
	public DRPartyListData RefPartyListData;
	public GameObject RefSupportUnitPopUpObj;
	public GameObject RefSortieLockObj;
	public GameObject RefUsedLimitObj;
	public UISprite RefSortieStatusIconSprite;
	public UISprite RefSortieUnitIconSprite;

	private DRQuestPartyListManager PartyListManager;
	private bool IsHelperUnit;
	private int PartyIndex;
	private int PartyUnitIndex;
	private DRSupportUnitPopUp SupportUnitPopUp;
	private bool IsNowPartySortie;
	private bool IsNowUnitSortie;
	
	#region - MonoBehaviourイベント -

	private void Update() 
	{
		base.UpdateUnitDataTween();
		base.UpdateUnitOptionDataTween();

		if (RefSortieUnitIconSprite != null && RefSortieUnitIconSprite.gameObject.activeSelf) {
			RefSortieUnitIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
		CheckReturnedUnit();
	}

	private void OnEnable()
	{
		OnEnableObject();
		
		// When the owned-count label is enabled, the tween label handlers are skipped in both
		// OnEnable and OnDisable, so adding and removing stay balanced.
		if (IsEnableHaveUnitCountLabel) {
			return;
		}
		
		DRGlobalCalculateManager.OnUnitLevelTweenStart 	 += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}
	
	private void OnDisable()
	{
		OnDisableObject();
		
		if (IsEnableHaveUnitCountLabel) {
			return;
		}
		
		DRGlobalCalculateManager.OnUnitLevelTweenStart 	 -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;	
	}

	#endregion

	#region - イベント -

	public void OnUnitSelectButtonClick()
	{
		if (PlayerUnitData == null) {
			return;
		}

		// The rounded sum of the scroll x and the party view x is 0 only when this view is
		// centred; for example, -300 + 299.6 rounds to 0 and the tap proceeds, while -300 + 310
		// gives 10 and the tap is ignored.
		if (Mathf.RoundToInt(PartyListManager.GetScrollView().transform.localPosition.x + RefPartyListData.transform.localPosition.x) != 0) {
			return;
		}
		
		SysGame.Sound.PlaySE("SE_Cmn_Select_Unit", null, 0.0f);
		
		PartyListManager.OpenUnitMenuWindow(PlayerUnitData, UnitData.UnitIconTexture.mainTexture, gameObject.transform.localPosition, IsNowPartySortie, IsNowUnitSortie, IsHelperUnit);

		UnitSelectButtonClick();
	}

	public void OnSupportUnitNumButtonClick()
	{
		// The popup is created under this slot, and its panel, dark fade, Game priority and close
		// handler are set before it is added.
		GameObject newPopCutObj = DRUtility.Instantiate(RefSupportUnitPopUpObj, gameObject.transform);
		DRPopUpOriginalBox.Settings popUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		popUpSetting.Panel 				  = newPopCutObj.GetComponent<UIPanel>();
		popUpSetting.CenterPanel 		  = false;
		popUpSetting.Location 	 	 	  = new Vector2(0.0f, 0.0f);
		popUpSetting.UseDarkFade 		  = true;
		popUpSetting.PriorityLevel        = DRCommonPopUpUIBase.EPriorityLevel.Game;
		popUpSetting.OnCloseDelegate = OnCloseSupportUnitPopupDelegate;
		SupportUnitPopUp = newPopCutObj.GetComponent<DRSupportUnitPopUp>();
		SupportUnitPopUp.Settings = popUpSetting;
		SupportUnitPopUp.Initialize( PlayerUnitData,
		                             (DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[PartyIndex].SupportSlots[PartyUnitIndex]), false);
		DRPopUpUtility.Add(popUpSetting);
	}

	private void OnCloseSupportUnitPopupDelegate() {
		if (SupportUnitPopUp == null) {
			return;
		}
		
		// The scene changes only when the popup chose to go to support formation; the flag-checked
		// change is used when a formation-change check is required.
		if (!SupportUnitPopUp.IsGoToSupportFormation) {
			return;
		}
		
		if (SupportUnitPopUp.IsCheckFormationChange) {
			SupportUnitPopUp.RefSceneChange.OnFlagCheckSceneChange();
		} else {
			SupportUnitPopUp.RefSceneChange.OnSceneChange();
		}
	}

	#endregion

	public void SetUpUnitData(DRData.DRDataPlayerUnitInstance unitData, DRQuestPartyListManager manager, DRUIMoveSceneStart slideFadeUIData, int partyIndex, int partyUnitIndex, bool isNowSortie, bool isNowUsedLimit, bool isHelperUnit = false)
	{		
		PlayerUnitData 	  = unitData;
		PartyListManager  = manager;
		SlideFadeUIData	  = slideFadeUIData;
		PartyIndex        = partyIndex;
		PartyUnitIndex    = partyUnitIndex;
		IsNowPartySortie  = isNowSortie;
		IsHelperUnit	  = isHelperUnit;

		UnitData.UnitIconTexture.gameObject.SetActive(PlayerUnitData != null);
		
		if (UnitData.NoCardDataObj != null) {
			UnitData.NoCardDataObj.SetActive(PlayerUnitData == null);
		}

		// Both lists are cleared before refilling, so setting up a reused slot again does not add
		// entries twice.
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());

		if (RefSortieLockObj != null) {
			RefSortieLockObj.SetActive(IsNowPartySortie);
		}
		
		// Marks a unit that is out with another party, but only when this party itself is not out.
		IsNowUnitSortie = !IsNowPartySortie && (PlayerUnitData != null) &&
			(PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null);

		if (RefSortieUnitIconSprite != null) {
			RefSortieUnitIconSprite.gameObject.SetActive(IsNowUnitSortie);
		}
		
		if (RefUsedLimitObj != null) {
			RefUsedLimitObj.SetActive(isNowUsedLimit);
		}

		SettingLevelLabel();
		SettingSkillLevelLabel();
		SettingEquipmentIcon();
		SettingLimitBreakIcon(false);
		SettingOverMaxLevelIcon();

		SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);
		SettingIconButton(UnitIconButtonDataList);

		// Empty slots skip asset bundle loading.
		if (PlayerUnitData != null) {
			SettingUnitAssetBundle(null);
		}
	}
	
	private void CheckReturnedUnit()
	{
		if (RefSortieLockObj == null || RefSortieStatusIconSprite == null) {
			return;
		}
		
		// The status icon is updated only for filled slots in a party that is out, switching each
		// frame between the returned and returning sprites.
		if (PlayerUnitData == null || !IsNowPartySortie) {
			return;
		}
		
		RefSortieStatusIconSprite.spriteName = RefPartyListData.IsReturnedParty() ? "Card_Add_GateReturned" : "Card_Add_GateReturning";
		RefSortieStatusIconSprite.MakePixelPerfect();
	}
}
