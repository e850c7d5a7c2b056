/*
 * A card in a scrolling unit list, built on DRSelectableUnitIconBase. It is set up by one of three
 * SetUpUnitData overloads: an owned unit instance, a base unit for the pictorial book, or a quest
 * helper's unit. Each overload stores the data and then calls SettingUnitData. That method uses
 * DRFormationDataListUIUtility.UIType to pick which click handler the button message sends to, and
 * SetUpOptionData uses SelectType to decide badges, greying and whether the card refuses input.
 * Every frame, Update copies alpha values from the shared DRGlobalCalculateManager tweens and runs
 * the long-press check. Clicks write into the static DRTemporaryGameData and then change scene, so
 * SetUpUnitData must run before any click or Update work matters.
 */
using System.Collections.Generic;
using UnityEngine;

using static DRConstant;
using DRData;

/// <summary>
/// One unit card. The fields below are filled by SetUpUnitData, and the base class's labels and
/// icon widgets are driven from here.
/// </summary>
public class DRSelectUnitData : DRSelectableUnitIconBase
{
	/// <summary>
	/// Extra badge widgets assigned in the inspector. Some are null-checked before use and others
	/// are used directly.
	/// </summary>
	[SerializeField]
	private OptionCardUnitData OptionUnitData;

	/// <summary>
	/// Set by the first two SetUpUnitData overloads and set to null by the quest-helper overload.
	/// Many click handlers dereference it without a check.
	/// </summary>
	private DRUnitSelectUIManager UnitSelectManager;

	/// <summary>
	/// Set only by the quest-helper overload. Elsewhere its non-null value is what separates helper
	/// cards in UpdateUnitDataDisplay and SelectUnitButtonKeepPress.
	/// </summary>
	private DRQuestHelperSelectListManager QuestHelperSelectManager;

	/// <summary>
	/// Multi-select state. OnMultiUnitSelectButtonClick toggles it, SetUpUnitSelect sets it, and
	/// ResetSelectedNumber clears it.
	/// </summary>
	private bool IsUnitSelected;

	/// <summary>
	/// Recomputed by SetUpOptionData for each SelectType. When true, the party-add and multi-select
	/// handlers play the error sound instead of acting, and most OnOpenUnitMenuButtonClick cases
	/// break early.
	/// </summary>
	private bool IsIgnoreButton;

	/// <summary>
	/// Filter result read at setup. When false, the icon texture gets the same SwitchTextureColor
	/// treatment as an ignored card.
	/// </summary>
	private bool IsFilterActive;

	/// <summary>
	/// True when any of the unit's parties has a SortieStatus value. SwitchUnitSetIcon uses it to
	/// choose the set-icon sprite name.
	/// </summary>
	private bool IsNowSortieUnit;

	/// <summary>
	/// True when the party matching FocusPartyData has a SortieStatus value. It blocks the card in
	/// SetUpPartyOptionData.
	/// </summary>
	private bool IsNowFocusPartySortie;

	/// <summary>
	/// Set to true only in the EvolutionBase case of SetUpOptionData. It drives the evolution
	/// sprite and the skill-level label alpha.
	/// </summary>
	private bool IsEvolutionPossible;

	/// <summary>
	/// Copied into DRHelperSelectData on click. It picks between friend points 10 and 5 in the
	/// QuestHelperUnit case.
	/// </summary>
	private bool IsFriendUserUnit;

	/// <summary>
	/// Helper player passed to the quest-helper overload. A dummy user drops the friend points to
	/// 0.
	/// </summary>
	private DRDataPlayer QuestHelperUserData;

	/// <summary>
	/// Written only by the base-unit overload, whose parameter defaults to Owned. Cards set up by
	/// the other overloads keep Undiscovered, but only the PictorialBook UI type and base cards
	/// read it.
	/// </summary>
	private DRData.ECollectionStatus PictorialBookCollectionStatus = DRData.ECollectionStatus.Undiscovered;

	/// <summary>
	/// Tween alphas are refreshed before the long-press check, so a card that changes scene on a
	/// long press has already been drawn for this frame.
	/// </summary>
	private void Update()
	{
		UpdateUnitDataDisplay();
		SelectUnitButtonKeepPress();
	}

	/// <summary>
	/// Clears the long-press state so a press from before the card was disabled does not finish
	/// after re-enabling. The four label handlers are subscribed to the shared tween events unless
	/// IsEnableHaveUnitCountLabel is set. OnDisable checks the same flag, so the flag must keep its
	/// value while the card is enabled for the handlers to be removed again.
	/// </summary>
	private void OnEnable()
	{
		IsWaitStartButtonPress = false;
		WaitCounter = 0f;
		IsChangingScene = false;
		OnEnableObject();
		if (!IsEnableHaveUnitCountLabel)
		{
			// The level-tween event gets two handlers and the sub-data event gets two. At each
			// phase start, the level labels and the sub-data or rarity labels are rewritten, and
			// each phase gets its matching option label.
			DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
			DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingOptionDataLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingOptionSubDataLabel;
		}
	}

	/// <summary>
	/// Mirrors OnEnable. Handlers left attached would keep firing on a disabled or destroyed card.
	/// </summary>
	private void OnDisable()
	{
		OnDisableObject();
		if (!IsEnableHaveUnitCountLabel)
		{
			DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
			DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingOptionDataLabel;
			DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingOptionSubDataLabel;
		}
	}

	/// <summary>
	/// Setup for an owned unit instance in the unit select screen. All state flags are reset first
	/// because cards are reused across list rebuilds. UpdateUnitDataDisplay and SettingUnitData
	/// come last because they read every field set above.
	/// </summary>
	public void SetUpUnitData(DRDataPlayerUnitInstance unitData, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager unitSelectManager, int subDataValue)
	{
		IsBaseUnit = false;
		IsEvolutionPossible = false;
		PlayerUnitData = unitData;
		SlideFadeUIData = slideFadeUIData;
		UnitSelectManager = unitSelectManager;
		QuestHelperSelectManager = null;
		SubDataValue = subDataValue;
		IsNowSortieUnit = false;
		IsNowFocusPartySortie = false;
		// A unit ID missing from the filter dictionary counts as passing (true). The base-unit
		// overload treats a missing ID the opposite way.
		IsFilterActive = ((!UnitSelectManager.InstanceUnitFilterDataDictionary.ContainsKey(PlayerUnitData.PlayerUnitBase.ID)) ? true : UnitSelectManager.InstanceUnitFilterDataDictionary[PlayerUnitData.PlayerUnitBase.ID]);
		IsQuestHelperUnit = false;
		QuestHelperUserData = null;
		IsFriendUserUnit = false;
		IsStackUnit = UnitSelectManager.GetUnitStack(PlayerUnitData.PlayerUnitBase.ID);
		// The count is read only for stacked units. For example, a stacked unit whose ID maps to 7
		// in UnitCountDict gets StackCount 7, while an unstacked unit or a missing key gives 0.
		StackCount = ((IsStackUnit && DRDataManager.Instance.UnitManager.UnitCountDict.ContainsKey(PlayerUnitData.PlayerUnitBase.ID)) ? DRDataManager.Instance.UnitManager.UnitCountDict[PlayerUnitData.PlayerUnitBase.ID] : 0);
		SortButtonManager = UnitSelectManager.RefSortWindowData.SortButtonManager;
		UpdateUnitDataDisplay();
		SettingUnitData();
	}

	/// <summary>
	/// Setup for a base unit, as used by the pictorial book. PlayerUnitData is left untouched, so
	/// code paths that read it must not run for these cards. Stacking is disabled.
	/// </summary>
	public void SetUpUnitData(DRData.DRDataPlayerUnitBase unitData, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager unitSelectManager, int subDataValue, DRData.ECollectionStatus CollectionStatus = DRData.ECollectionStatus.Owned)
	{
		IsBaseUnit = true;
		IsEvolutionPossible = false;
		PlayerUnitBaseData = unitData;
		SlideFadeUIData = slideFadeUIData;
		UnitSelectManager = unitSelectManager;
		QuestHelperSelectManager = null;
		SubDataValue = subDataValue;
		IsNowSortieUnit = false;
		IsNowFocusPartySortie = false;
		// Here a missing ID means the filter is not passed (false), unlike the instance overloads.
		IsFilterActive = ((!UnitSelectManager.BaseUnitFilterDataDictionary.ContainsKey(PlayerUnitBaseData.ID)) ? false : UnitSelectManager.BaseUnitFilterDataDictionary[PlayerUnitBaseData.ID]);
		IsQuestHelperUnit = false;
		QuestHelperUserData = null;
		IsFriendUserUnit = false;
		IsStackUnit = false;
		StackCount = 0;
		SortButtonManager = UnitSelectManager.RefSortWindowData.SortButtonManager;
		PictorialBookCollectionStatus = CollectionStatus;
		UpdateUnitDataDisplay();
		SettingUnitData();
	}

	/// <summary>
	/// Setup for a quest helper's unit. UnitSelectManager is nulled, so every path that uses it is
	/// closed to these cards. The sort manager comes from the helper list's sort data instead.
	/// </summary>
	public void SetUpUnitData(DRDataPlayerUnitInstance unitData, DRUIMoveSceneStart slideFadeUIData, DRQuestHelperSelectListManager questHelperSelectManager, int subDataValue, DRDataPlayer helperUser, bool isFriend)
	{
		IsBaseUnit = false;
		IsEvolutionPossible = false;
		PlayerUnitData = unitData;
		SlideFadeUIData = slideFadeUIData;
		UnitSelectManager = null;
		QuestHelperSelectManager = questHelperSelectManager;
		SubDataValue = subDataValue;
		IsNowSortieUnit = false;
		IsNowFocusPartySortie = false;
		// As in the first overload, a missing ID counts as passing the filter.
		IsFilterActive = ((!QuestHelperSelectManager.GetQuestHelperUnitFilterDataDictionary().ContainsKey(PlayerUnitData.PlayerUnitBase.ID)) ? true : QuestHelperSelectManager.GetQuestHelperUnitFilterDataDictionary()[PlayerUnitData.PlayerUnitBase.ID]);
		IsQuestHelperUnit = true;
		QuestHelperUserData = helperUser;
		IsFriendUserUnit = isFriend;
		IsStackUnit = false;
		StackCount = 0;
		SortButtonManager = QuestHelperSelectManager.RefSortData.SortButtonManager;
		UpdateUnitDataDisplay();
		SettingUnitData();
	}

	/// <summary>
	/// Only the flag changes. The number badge is not updated here.
	/// </summary>
	public void SetUpUnitSelect(bool isSelect)
	{
		IsUnitSelected = isSelect;
	}

	public bool IsSelected()
	{
		return IsUnitSelected;
	}

	/// <summary>
	/// Stacked units never show the number badge, but the label text is still written. For example,
	/// enable=true and number=3 on a stacked card leaves the badge hidden with "3" in its label.
	/// </summary>
	public void RefreshSelectedNumber(bool enable, int number)
	{
		if (IsStackUnit)
		{
			enable = false;
		}
		if (OptionUnitData.SelectedNumberObj != null && OptionUnitData.SelectedNumberObj.activeSelf != enable)
		{
			OptionUnitData.SelectedNumberObj.SetActive(enable);
		}
		if (OptionUnitData.SelectedNumberLabel != null)
		{
			OptionUnitData.SelectedNumberLabel.text = number.ToString();
		}
	}

	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
	}

	/// <summary>
	/// Sends the base unit data to the pictorial book scene, with UnitSelectScene as the return
	/// target. It sets UnitListDataSave so the list state is kept, which needs a non-null
	/// UnitSelectManager.
	/// </summary>
	public void OnPictorialBookButtonClick()
	{
		DRCommonUIUtility.ChangePictorialBookScene("UnitSelectScene", PlayerUnitBaseData);
		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
		UnitSelectManager.UnitListDataSave = true;
	}

	/// <summary>
	/// Party editing tap. After the base click handling the checks run in this order: a stacked
	/// card expands its stack, an ignored card plays the error sound, tapping the already-selected
	/// list unit deselects it, an empty selection selects this card, a different list unit is
	/// replaced by this one, and a selected party slot with no list unit is swapped for this unit.
	/// When both a party slot and a list unit are selected, no branch runs.
	/// </summary>
	public void OnUnitPartyAddButtonClick()
	{
		UnitSelectButtonClick();
		if (IsStackUnit && UnitSelectManager != null)
		{
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
			UnitSelectManager.UnitStackOff(PlayerUnitData.PlayerUnitBase.ID);
			// Rebuilding with the current scrollbar value keeps the list at the same scroll
			// position after the stack expands into separate cards.
			UnitSelectManager.ReCreateUnitList(UnitSelectManager.NowUnitListData.ScrollListData.ListScrollBar.value, false, true);
		}
		else if (IsIgnoreButton)
		{
			SysGame.Sound.PlaySE("SE_Cmn_Error_Unit");
		}
		else if (PlayerUnitData == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList)
		{
			// Both the shared selection and this card's frame are cleared, then the party display
			// is refreshed to match.
			DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
			SwitchUnitSelectFrame(false, true);
			SysGame.Sound.PlaySE("SE_Cmn_Unselect_Unit");
			UnitSelectManager.RefreshPartyUnit();
		}
		else if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
		{
			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList = PlayerUnitData;
			SwitchUnitSelectFrame(true, true);
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
			UnitSelectManager.RefreshPartyUnit();
		}
		else if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null)
		{
			// The old selection's frame is cleared before the new unit is assigned, so only this
			// card ends up framed.
			UnitSelectManager.RefreshUnitDataIsSelectFrame();
			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList = PlayerUnitData;
			SwitchUnitSelectFrame(true, true);
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
			UnitSelectManager.RefreshPartyUnit();
		}
		else if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
		{
			// The list unit must be recorded before ChangePartyUnit, which swaps it into the focus
			// party.
			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList = PlayerUnitData;
			ChangePartyUnit();
		}
	}

	public void OnUnitDetailButtonClick()
	{
		// The scene change is requested before the base click handling runs.
		ChangeScene("UnitDetailScene", SlideFadeUIData);
		UnitSelectButtonClick();
	}

	/// <summary>
	/// Toggles this card in the material or sale multi-selection. Clearing IsWaitStartButtonPress
	/// first stops the click from also finishing as a long press.
	/// </summary>
	public void OnMultiUnitSelectButtonClick()
	{
		IsWaitStartButtonPress = false;
		if (IsStackUnit && UnitSelectManager != null)
		{
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
			UnitSelectManager.UnitStackOff(PlayerUnitData.PlayerUnitBase.ID);
			UnitSelectManager.ReCreateUnitList(UnitSelectManager.NowUnitListData.ScrollListData.ListScrollBar.value, false, true);
		}
		else if (IsIgnoreButton)
		{
			SysGame.Sound.PlaySE("SE_Cmn_Error_Unit");
		}
		else if (IsUnitSelected)
		{
			// Deselect. The manager removes this card from its selection, and the badge is hidden
			// directly.
			OptionUnitData.SelectedNumberObj.SetActive(false);
			UnitSelectManager.RemoveSelectedUnit(this);
			IsUnitSelected = false;
			SysGame.Sound.PlaySE("SE_Cmn_Unselect_Unit");
		}
		else
		{
			// At the limit nothing changes. For example, with PossibleSelectUnitNum 10 and 10
			// units already chosen, the eleventh tap plays only the error sound.
			if (UnitSelectManager.GetSelectedUnitListCount() >= UnitSelectManager.PossibleSelectUnitNum)
			{
				SysGame.Sound.PlaySE("SE_Cmn_Error_Unit");
				return;
			}
			OptionUnitData.SelectedNumberObj.SetActive(true);
			// AddSelectedUnit returns the number this card shows on its badge.
			// RefreshSelectedNumber then writes it, and hides the badge again for a stacked card.
			int selectedNumber = UnitSelectManager.AddSelectedUnit(this);
			IsUnitSelected = true;
			RefreshSelectedNumber(true, selectedNumber);
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
		}
	}

	/// <summary>
	/// Tap handler for single-pick screens. A stacked card only expands and returns. Otherwise a
	/// sound plays (error when ignored), and then SelectType decides where the unit goes.
	/// </summary>
	public void OnOpenUnitMenuButtonClick()
	{
		IsWaitStartButtonPress = false;
		if (IsStackUnit && UnitSelectManager != null)
		{
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
			UnitSelectManager.UnitStackOff(PlayerUnitData.PlayerUnitBase.ID);
			UnitSelectManager.ReCreateUnitList(UnitSelectManager.NowUnitListData.ScrollListData.ListScrollBar.value, false, true);
			return;
		}
		if (IsIgnoreButton)
		{
			SysGame.Sound.PlaySE("SE_Cmn_Error_Unit");
		}
		else
		{
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
		}
		switch (DRFormationDataListUIUtility.SelectType)
		{
		// Records the unit as the reinforcement base and drops material entries with the same ID,
		// so the base is not also used as a material. The scroll value is saved before leaving the
		// scene.
		case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase:
			if (IsIgnoreButton)
			{
				break;
			}
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = PlayerUnitData;
			for (int j = 0; j < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; j++)
			{
				if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[j].ID == PlayerUnitData.ID)
				{
					DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.RemoveAt(j);
				}
			}
			DRTemporaryGameData.ReinforcedSyntheticData.PreviousBaseScrollValue = UnitSelectManager.NowUnitListData.ScrollListData.ListScrollBar.value;
			DRCommonUIUtility.ChangeScene("ReinforcedSyntheticScene", SlideFadeUIData);
			break;
		// When there are several evolution patterns the player picks one in
		// EvolutionPatternSelectScene. With exactly one, the pattern, result unit and material
		// list are filled in here and the pattern screen is skipped. An empty list reaches neither
		// branch, but SetUpOptionData marks such cards as ignored, so they break out above.
		case DRFormationDataListUIUtility.SelectTypeID.EvolutionBase:
			if (IsIgnoreButton)
			{
				break;
			}
			DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData = PlayerUnitData;
			// Base picks set this to true and material picks set it to false, so the two kinds of
			// entry into the evolution scene can be told apart.
			DRTemporaryGameData.EvolutionData.IsResetSelectEvolutionMaterialUnit = true;
			DRTemporaryGameData.EvolutionData.PreviousBaseScrollValue = UnitSelectManager.NowUnitListData.ScrollListData.ListScrollBar.value;
			if (PlayerUnitData.EvolutionTable.EvolutionList.Count > 1)
			{
				DRCommonUIUtility.ChangeScene("EvolutionPatternSelectScene", SlideFadeUIData);
				break;
			}
			if (PlayerUnitData.EvolutionTable.EvolutionList.Count == 1)
			{
				DRTemporaryGameData.EvolutionData.SelectEvolutionPatternId = (int)PlayerUnitData.EvolutionTable.EvolutionList[0].ID;
				DRTemporaryGameData.EvolutionData.EvolutionUnitData = PlayerUnitData.EvolutionTable.EvolutionList[0].EvolutionUnit;
				// Cleared before copying so materials from a previously chosen base do not remain.
				DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Clear();
				for (int i = 0; i < PlayerUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList.Count; i++)
				{
					DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Add(PlayerUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList[i]);
				}
				DRCommonUIUtility.ChangeScene("EvolutionSyntheticScene", SlideFadeUIData);
			}
			break;
		case DRFormationDataListUIUtility.SelectTypeID.EvolutionMaterial:
			if (IsIgnoreButton)
			{
				break;
			}
			// Writes into the slot the material screen was opened for, replacing whatever unit was
			// there.
			DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitTargetIndex] = PlayerUnitData;
			DRTemporaryGameData.EvolutionData.IsResetSelectEvolutionMaterialUnit = false;
			DRCommonUIUtility.ChangeScene("EvolutionSyntheticScene", SlideFadeUIData);
			break;
		// Opens the support-unit menu panel if it is hidden and passes the unit to it. This case
		// stays in the current scene.
		case DRFormationDataListUIUtility.SelectTypeID.SupportUnit:
			if (IsIgnoreButton)
			{
				break;
			}
			if (!UnitSelectManager.SelectedUnitDataBanner.SelectSupportUnitMenu.SelectUnitMenuObj.activeSelf)
			{
				UnitSelectManager.SelectedUnitDataBanner.SelectSupportUnitMenu.SelectUnitMenuObj.SetActive(true);
			}
			UnitSelectManager.SelectedUnitDataBanner.SelectSupportUnitMenu.UnitMenuManager.SetUpSelectUnitData(PlayerUnitData);
			SysGame.Sound.PlaySE("SE_UI_Slide");
			break;
		case DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase:
			if (IsIgnoreButton)
			{
				break;
			}
			DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = PlayerUnitData;
			DRCommonUIUtility.ChangeScene("AttachEquipScene", SlideFadeUIData);
			break;
		// Not gated by IsIgnoreButton. It opens the unit detail scene with UnitSelectScene as the
		// return target and asks for the list state to be saved.
		case DRFormationDataListUIUtility.SelectTypeID.Posession:
			if (IsStackUnit && UnitSelectManager != null)
			{
				UnitSelectManager.UnitStackOff(PlayerUnitData.PlayerUnitBase.ID);
				UnitSelectManager.ReCreateUnitList(UnitSelectManager.NowUnitListData.ScrollListData.ListScrollBar.value, false, true);
			}
			else
			{
				DRCommonUIUtility.ChangeUnitDetailScene("UnitSelectScene", PlayerUnitData, false);
				UnitSelectManager.UnitListDataSave = true;
			}
			break;
		// Not gated by IsIgnoreButton. Helper player, friend flag and unit are copied into
		// DRHelperSelectData before moving to the sortie confirmation scene.
		case DRFormationDataListUIUtility.SelectTypeID.QuestHelperUnit:
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = QuestHelperUserData;
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend = IsFriendUserUnit;
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = PlayerUnitData;
			DRCommonUIUtility.ChangeScene("QuestSortieConfirmationScene", SlideFadeUIData);
			break;
		}
	}

	public DRDataPlayerUnitInstance GetUnitData()
	{
		return PlayerUnitData;
	}

	/// <summary>
	/// When enabling, the frame's TweenAlpha value is forced to 1 so the frame appears fully opaque
	/// at once. With isInsideUpdate, the state is also recorded in UnitSelectManager under the base
	/// ID for base cards or the instance ID otherwise, which needs a non-null manager.
	/// </summary>
	public void SwitchUnitSelectFrame(bool enable, bool isInsideUpdate = false)
	{
		if (enable && UnitData.UnitSelectFrameObj != null)
		{
			UnitData.UnitSelectFrameObj.GetComponent<TweenAlpha>().value = 1f;
		}
		if (UnitData.UnitSelectFrameObj != null && UnitData.UnitSelectFrameObj.activeSelf != enable)
		{
			UnitData.UnitSelectFrameObj.SetActive(enable);
		}
		if (isInsideUpdate)
		{
			long id = (IsBaseUnit ? PlayerUnitBaseData.ID : PlayerUnitData.ID);
			UnitSelectManager.SetUnitDataIsSelectFrame(id, enable);
		}
	}

	/// <summary>
	/// Shows or hides the "already set" sprite. If the sprite is already in the requested state and
	/// visible, only its sprite name is refreshed, because sortie status may have changed. Stacked
	/// cards are forced hidden only when the state actually changes.
	/// </summary>
	public void SwitchUnitSetIcon(bool enable)
	{
		if (OptionUnitData.AlreadyEquipmentSprite == null)
		{
			return;
		}
		if (OptionUnitData.AlreadyEquipmentSprite.gameObject.activeSelf == enable)
		{
			if (OptionUnitData.AlreadyEquipmentSprite.gameObject.activeSelf)
			{
				// The sprite name depends on IsNowSortieUnit. MakePixelPerfect resizes the widget
				// to the chosen sprite's native size.
				OptionUnitData.AlreadyEquipmentSprite.spriteName = (IsNowSortieUnit ? "Card_Add_Gate" : "Card_Add_Set");
				OptionUnitData.AlreadyEquipmentSprite.MakePixelPerfect();
			}
			return;
		}
		if (IsStackUnit)
		{
			enable = false;
		}
		if (OptionUnitData.AlreadyEquipmentSprite.gameObject.activeSelf != enable)
		{
			OptionUnitData.AlreadyEquipmentSprite.gameObject.SetActive(enable);
		}
		if (enable)
		{
			OptionUnitData.AlreadyEquipmentSprite.spriteName = (IsNowSortieUnit ? "Card_Add_Gate" : "Card_Add_Set");
			OptionUnitData.AlreadyEquipmentSprite.MakePixelPerfect();
		}
	}

	public void RefreshUnitOptionData()
	{
		SetUpOptionData();
	}

	/// <summary>
	/// Hides the badge and removes the card from the manager's selection. Quest-helper cards, which
	/// have no manager, only clear the local state.
	/// </summary>
	public void ResetSelectedNumber()
	{
		IsUnitSelected = false;
		OptionUnitData.SelectedNumberObj.SetActive(false);
		if (UnitSelectManager != null)
		{
			UnitSelectManager.RemoveSelectedUnit(this);
		}
	}

	/// <summary>
	/// Rarity-sort display alternates with the shared tween. In the level phase the rarity widgets
	/// are hidden and the unit data label is shown, and SettingSubDataLabel reverses this in the
	/// sub-data phase. Stacked cards and other sort types keep the base behaviour.
	/// </summary>
	protected override void SettingLevelLabel()
	{
		base.SettingLevelLabel();
		if (!(SortButtonManager == null) && SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity && !IsStackUnit)
		{
			if (OptionUnitData.RarityIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.RarityIconSprite.gameObject.SetActive(false);
			}
			if (OptionUnitData.RarityLabel.gameObject.activeSelf)
			{
				OptionUnitData.RarityLabel.gameObject.SetActive(false);
			}
			if (!UnitData.UnitDataLabel.gameObject.activeSelf)
			{
				UnitData.UnitDataLabel.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Undiscovered pictorial entries skip the sub-data label completely. Rarity widgets appear
	/// only when SubDataValue is 0 or more, and show that value as text.
	/// </summary>
	protected override void SettingSubDataLabel()
	{
		if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook && PictorialBookCollectionStatus == DRData.ECollectionStatus.Undiscovered)
		{
			return;
		}
		base.SettingSubDataLabel();
		if (!(SortButtonManager == null) && SubDataValue >= 0 && SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity && !IsStackUnit)
		{
			if (!OptionUnitData.RarityIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.RarityIconSprite.gameObject.SetActive(true);
			}
			if (!OptionUnitData.RarityLabel.gameObject.activeSelf)
			{
				OptionUnitData.RarityLabel.gameObject.SetActive(true);
			}
			OptionUnitData.RarityLabel.text = SubDataValue.ToString();
			if (UnitData.UnitDataLabel.gameObject.activeSelf)
			{
				UnitData.UnitDataLabel.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Undiscovered pictorial entries show a fully opaque unit data label and no rarity widgets.
	/// Otherwise, after the base tween, the rarity widgets follow the shared sync alpha when
	/// sorting by rarity, or are hidden. Unlike the label setters, this branch reads
	/// SortButtonManager without a null check.
	/// </summary>
	protected override void UpdateUnitDataTween()
	{
		if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook && PictorialBookCollectionStatus == DRData.ECollectionStatus.Undiscovered)
		{
			if (!UnitData.UnitDataLabel.gameObject.activeSelf)
			{
				UnitData.UnitDataLabel.gameObject.SetActive(true);
			}
			if (UnitData.UnitDataLabel.alpha != 1f)
			{
				UnitData.UnitDataLabel.alpha = 1f;
			}
			if (OptionUnitData.RarityIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.RarityIconSprite.gameObject.SetActive(false);
			}
			if (OptionUnitData.RarityLabel.gameObject.activeSelf)
			{
				OptionUnitData.RarityLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			base.UpdateUnitDataTween();
			if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity && !IsStackUnit)
			{
				OptionUnitData.RarityIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
				OptionUnitData.RarityLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			}
			else
			{
				if (OptionUnitData.RarityIconSprite.gameObject.activeSelf)
				{
					OptionUnitData.RarityIconSprite.gameObject.SetActive(false);
				}
				if (OptionUnitData.RarityLabel.gameObject.activeSelf)
				{
					OptionUnitData.RarityLabel.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Level phase for the option labels: the skill level is written and the evolution sprite is
	/// hidden.
	/// </summary>
	private void SettingOptionDataLabel()
	{
		SettingSkillLevelLabel();
		if (OptionUnitData.EvolutionSprite != null && OptionUnitData.EvolutionSprite.gameObject.activeSelf)
		{
			OptionUnitData.EvolutionSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sub-data phase: the evolution sprite is shown exactly when IsEvolutionPossible is set, and
	/// the skill-level text is cleared while it is shown.
	/// </summary>
	private void SettingOptionSubDataLabel()
	{
		if (OptionUnitData.EvolutionSprite != null && OptionUnitData.EvolutionSprite.gameObject.activeSelf != IsEvolutionPossible)
		{
			OptionUnitData.EvolutionSprite.gameObject.SetActive(IsEvolutionPossible);
		}
		if (IsEvolutionPossible)
		{
			UnitData.UnitSkillLevelLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Pictorial book cards hide the skill-level label. Units that cannot evolve keep it fully
	/// opaque. Evolvable units fade it, together with a visible evolution sprite, using the shared
	/// sync alpha.
	/// </summary>
	protected override void UpdateUnitOptionDataTween()
	{
		base.UpdateUnitOptionDataTween();
		if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.PictorialBook)
		{
			if (UnitData.UnitSkillLevelLabel.gameObject.activeSelf)
			{
				UnitData.UnitSkillLevelLabel.gameObject.SetActive(false);
			}
			return;
		}
		if (!UnitData.UnitSkillLevelLabel.gameObject.activeSelf)
		{
			UnitData.UnitSkillLevelLabel.gameObject.SetActive(true);
		}
		if (!IsEvolutionPossible)
		{
			UnitData.UnitSkillLevelLabel.alpha = 1f;
			return;
		}
		UnitData.UnitSkillLevelLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		if (OptionUnitData.EvolutionSprite.gameObject.activeSelf)
		{
			OptionUnitData.EvolutionSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
	}

	/// <summary>
	/// Full rebuild of the card. IsIgnoreButton and the texture colour are reset before
	/// SetUpOptionData recomputes them. ButtonMessageList is filled from the button's
	/// UIButtonMessage components only when empty, so reused cards keep their first capture.
	/// UnitIconButtonDataList is cleared before the UI-type switch and handed to SettingIconButton
	/// after it.
	/// </summary>
	private void SettingUnitData()
	{
		IsIgnoreButton = false;
		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
		SetUpOptionData();
		UnitIconButtonDataList.Clear();
		if (ButtonMessageList.Count <= 0)
		{
			ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());
		}
		SettingUnitDataLabel();
		SettingUnitAssetBundle(OnLoadedIconCallback);
		SettingEquipmentIcon();
		SettingMyHeroIcon();
		// Passes true for an undiscovered base unit, and false in every other case.
		SettingLimitBreakIcon(IsBaseUnit && PictorialBookCollectionStatus == DRData.ECollectionStatus.Undiscovered);
		SettingOverMaxLevelIcon();
		// Each UI type maps the button's press and click triggers to one of this class's handlers
		// by method name. In the pictorial book, undiscovered entries get empty names on both
		// triggers, and every other status gets OnPictorialBookButtonClick on click.
		switch (DRFormationDataListUIUtility.UIType)
		{
		case DRFormationDataListUIUtility.UITypeID.PartyUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnUnitPartyAddButtonClick", UIButtonMessage.Trigger.OnClick);
			break;
		case DRFormationDataListUIUtility.UITypeID.BaseUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnOpenUnitMenuButtonClick", UIButtonMessage.Trigger.OnClick);
			break;
		case DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect:
		case DRFormationDataListUIUtility.UITypeID.SaleUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnMultiUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);
			break;
		case DRFormationDataListUIUtility.UITypeID.PossessionUnitList:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnOpenUnitMenuButtonClick", UIButtonMessage.Trigger.OnClick);
			break;
		case DRFormationDataListUIUtility.UITypeID.PictorialBook:
			SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);
			if (PictorialBookCollectionStatus == DRData.ECollectionStatus.Undiscovered)
			{
				SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnClick);
			}
			else if (PictorialBookCollectionStatus == DRData.ECollectionStatus.Discovered)
			{
				SettingButtonMessage("OnPictorialBookButtonClick", UIButtonMessage.Trigger.OnClick);
			}
			else if (PictorialBookCollectionStatus == DRData.ECollectionStatus.Owned)
			{
				SettingButtonMessage("OnPictorialBookButtonClick", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				SettingButtonMessage("OnPictorialBookButtonClick", UIButtonMessage.Trigger.OnClick);
			}
			break;
		case DRFormationDataListUIUtility.UITypeID.QuestHelperUnitSelect:
			SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
			SettingButtonMessage("OnOpenUnitMenuButtonClick", UIButtonMessage.Trigger.OnClick);
			break;
		}
		SettingIconButton(UnitIconButtonDataList);
	}

	/// <summary>
	/// Undiscovered base units load no icon, since their texture is hidden. The texture cache is
	/// keyed by base unit ID and read from the helper list's manager or the unit select manager. On
	/// a cache miss the face texture is loaded asynchronously, and the callback runs when loading
	/// finishes.
	/// </summary>
	protected override void SettingUnitAssetBundle(System.Action callbackMethod = null)
	{
		if (IsBaseUnit && PictorialBookCollectionStatus == DRData.ECollectionStatus.Undiscovered)
		{
			return;
		}
		long id = (IsBaseUnit ? PlayerUnitBaseData.ID : PlayerUnitData.PlayerUnitBase.ID);
		Texture cacheUnitIconTexture = ((!IsQuestHelperUnit) ? UnitSelectManager.GetCacheUnitIconTexture(id) : QuestHelperSelectManager.GetCacheUnitIconTexture(id));
		if (cacheUnitIconTexture != null)
		{
			UnitData.UnitIconTexture.mainTexture = cacheUnitIconTexture;
		}
		else if (IsBaseUnit)
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, PlayerUnitBaseData, UnitData.UnitIconTexture, callbackMethod);
		}
		else
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, PlayerUnitData.PlayerUnitBase, UnitData.UnitIconTexture, callbackMethod);
		}
	}

	/// <summary>
	/// While the list is being dragged, the long-press state is cleared so a drag never counts as a
	/// long press. Otherwise UnitButtonKeepPress gets the scene name to return to. When it returns
	/// true for a non-helper card, the unit list state is saved.
	/// </summary>
	private void SelectUnitButtonKeepPress()
	{
		if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PossessionUnitList && DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook)
		{
			return;
		}
		if (UnitSelectManager != null && UnitSelectManager.NowUnitListData != null && UnitSelectManager.NowUnitListData.ScrollListData != null && UnitSelectManager.NowUnitListData.ScrollListData.IsDraggingScroll())
		{
			IsWaitStartButtonPress = false;
			WaitCounter = 0f;
			IsChangingScene = false;
		}
		else if (QuestHelperSelectManager != null && QuestHelperSelectManager.RefQuestHelperUnitScrollListData.IsDraggingScroll())
		{
			IsWaitStartButtonPress = false;
			WaitCounter = 0f;
			IsChangingScene = false;
		}
		else if (IsQuestHelperUnit)
		{
			UnitButtonKeepPress("QuestHelperSelectScene");
		}
		else if (UnitButtonKeepPress("UnitSelectScene") && UnitSelectManager != null)
		{
			UnitSelectManager.UnitListDataSave = true;
		}
	}

	/// <summary>
	/// Runs the level-phase setters directly so the labels are filled before the first shared tween
	/// event arrives.
	/// </summary>
	private void SettingUnitDataLabel()
	{
		if (!UnitData.UnitDataLabel.gameObject.activeSelf)
		{
			UnitData.UnitDataLabel.gameObject.SetActive(true);
		}
		SettingLevelLabel();
		SettingOptionDataLabel();
	}

	/// <summary>
	/// Sets the badges, greying and IsIgnoreButton for the current SelectType. The favorite and new
	/// sprites are toggled only when their active state differs from the unit's flag, and then they
	/// also stay hidden for stacked or quest-helper cards. Base and quest-helper cards then force
	/// the new and evolution sprites off. The stack-off sprite mirrors IsStackUnit.
	/// </summary>
	private void SetUpOptionData()
	{
		bool trueValue = true;
		if (!IsBaseUnit)
		{
			if (PlayerUnitData != null && OptionUnitData.FavoriteSprite != null && OptionUnitData.FavoriteSprite.gameObject.activeSelf != PlayerUnitData.Favorite)
			{
				OptionUnitData.FavoriteSprite.gameObject.SetActive(!IsStackUnit && PlayerUnitData.Favorite && !(IsQuestHelperUnit == trueValue));
			}
		}
		else if (OptionUnitData.FavoriteSprite != null && OptionUnitData.FavoriteSprite.gameObject.activeSelf)
		{
			OptionUnitData.FavoriteSprite.gameObject.SetActive(false);
		}
		if (PlayerUnitData != null && OptionUnitData.NewSprite != null && OptionUnitData.NewSprite.gameObject.activeSelf != PlayerUnitData.IsNew)
		{
			OptionUnitData.NewSprite.gameObject.SetActive(!IsStackUnit && PlayerUnitData.IsNew);
		}
		if (IsBaseUnit || IsQuestHelperUnit)
		{
			if (OptionUnitData.NewSprite != null && OptionUnitData.NewSprite.gameObject.activeSelf)
			{
				OptionUnitData.NewSprite.gameObject.SetActive(false);
			}
			if (OptionUnitData.EvolutionSprite != null && OptionUnitData.EvolutionSprite.gameObject.activeSelf)
			{
				OptionUnitData.EvolutionSprite.gameObject.SetActive(false);
			}
		}
		// The pictorial book case below decides the texture's visibility from collection status,
		// so the texture is not forced on for that select type.
		if (DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.PictorialBook && !UnitData.UnitIconTexture.gameObject.activeSelf)
		{
			UnitData.UnitIconTexture.gameObject.SetActive(true);
		}
		if (OptionUnitData.StackOffIconSprite != null && OptionUnitData.StackOffIconSprite.gameObject.activeSelf != IsStackUnit)
		{
			OptionUnitData.StackOffIconSprite.gameObject.SetActive(IsStackUnit);
		}
		switch (DRFormationDataListUIUtility.SelectType)
		{
		case DRFormationDataListUIUtility.SelectTypeID.SoloParty:
			// Any party in sortie sets IsNowSortieUnit, which only changes the set-icon sprite. A
			// sortie of the focus party sets IsNowFocusPartySortie, which blocks the card.
			IsNowSortieUnit = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			IsNowFocusPartySortie = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID && data.SortieStatus.HasValue) != null;
			SetUpPartyOptionData();
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (!OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(true);
			}
			if (!OptionUnitData.CostBackgroundObj.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.SetActive(true);
			}
			// Party selection shows the unit's TotalCost, while the support case below shows Cost,
			// each passed through the localized short-cost format.
			OptionUnitData.CostLabel.text = ((PlayerUnitData != null) ? string.Format(Localization.Get("Formation_Cost_Short"), PlayerUnitData.TotalCost) : string.Empty);
			break;
		case DRFormationDataListUIUtility.SelectTypeID.SupportUnit:
			IsNowSortieUnit = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			IsNowFocusPartySortie = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID && data.SortieStatus.HasValue) != null;
			SetUpSupportUnitOptionData();
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (!OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(true);
			}
			if (!OptionUnitData.CostBackgroundObj.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.SetActive(true);
			}
			OptionUnitData.CostLabel.text = ((PlayerUnitData != null) ? string.Format(Localization.Get("Formation_Cost_Short"), PlayerUnitData.Cost) : string.Empty);
			break;
		case DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase:
			IsNowSortieUnit = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			// CheckUnitAddedParty may set IsIgnoreButton and grey the texture, but the next line
			// replaces the flag and the colour is reapplied. Party membership alone therefore
			// shows the set icon without blocking the card. The same pattern applies in the
			// ReinforcedSyntheticBase and EvolutionBase cases.
			SwitchUnitSetIcon(CheckUnitAddedParty());
			// Blocked while in sortie, when the cost is 0 or below, or when the base unit's party
			// type is Support.
			IsIgnoreButton = IsNowSortieUnit || (PlayerUnitData != null && (PlayerUnitData.Cost <= 0 || PlayerUnitData.PlayerUnitBase.PartyUnitType == DRData.EPartyUnitType.Support));
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
			break;
		case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase:
			IsNowSortieUnit = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			SwitchUnitSetIcon(CheckUnitAddedParty());
			// Blocked while in sortie or when the cost is 0 or below.
			IsIgnoreButton = IsNowSortieUnit || (PlayerUnitData != null && PlayerUnitData.Cost <= 0);
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
			break;
		case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
			IsNowSortieUnit = PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			// Blocked when the unit is in any party or support list, is not a valid material for
			// the current base, is a favorite, or has the EventSacrifice class.
			// CheckTargetMaterialUnit passes every unit when no base is chosen.
			IsIgnoreButton = CheckUnitAddedParty() || !CheckTargetMaterialUnit() || PlayerUnitData.Favorite || PlayerUnitData.Class == DRData.EClass.EventSacrifice;
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
			break;
		case DRFormationDataListUIUtility.SelectTypeID.EvolutionBase:
			IsNowSortieUnit = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			SwitchUnitSetIcon(CheckUnitAddedParty());
			// The checks are chained so EvolutionList is read only after EvolutionTable is known
			// to be non-null. A missing table, an empty pattern list or a sortie each block the
			// card.
			IsIgnoreButton = PlayerUnitData != null && PlayerUnitData.EvolutionTable == null;
			IsEvolutionPossible = UnitSelectManager.GetUnitEvolutionStatus(PlayerUnitData);
			if (!IsIgnoreButton)
			{
				IsIgnoreButton = PlayerUnitData != null && PlayerUnitData.EvolutionTable.EvolutionList.Count == 0;
			}
			if (!IsIgnoreButton)
			{
				IsIgnoreButton = IsNowSortieUnit;
			}
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
			break;
		case DRFormationDataListUIUtility.SelectTypeID.EvolutionMaterial:
			IsNowSortieUnit = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			// Party members and favorites are blocked. The loop also blocks a unit that already
			// fills a different material slot. A unit sitting in the target slot itself stays
			// selectable, so it can be picked again for that slot.
			IsIgnoreButton = CheckUnitAddedParty() || (PlayerUnitData != null && PlayerUnitData.Favorite == trueValue);
			for (int i = 0; i < DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Count; i++)
			{
				if (DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i] != null && (i != DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitTargetIndex || PlayerUnitData == null || PlayerUnitData.ID != DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i].ID) && PlayerUnitData.ID == DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i].ID)
				{
					IsIgnoreButton = true;
				}
			}
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
			break;
		case DRFormationDataListUIUtility.SelectTypeID.Sale:
			IsNowSortieUnit = PlayerUnitData != null && PlayerUnitData.PartyList.Find((DRDataParty data) => data.SortieStatus.HasValue) != null;
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			// Sale blocks party members and favorites, like evolution material, but without the
			// slot check.
			IsIgnoreButton = CheckUnitAddedParty() || (PlayerUnitData != null && PlayerUnitData.Favorite == trueValue);
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
			break;
		// Possession list: no cost or set icon, and greying comes only from the filter.
		// IsIgnoreButton keeps the false value set by SettingUnitData.
		case DRFormationDataListUIUtility.SelectTypeID.Posession:
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			SwitchUnitSetIcon(false);
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, !(IsFilterActive == trueValue));
			break;
		// Undiscovered entries show the question icon and hide the texture. Discovered entries get
		// the same texture colour call as ignored cards. Owned entries are coloured by the filter.
		// Any other status changes neither.
		case DRFormationDataListUIUtility.SelectTypeID.PictorialBook:
			if (OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostBackgroundObj.gameObject.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.gameObject.SetActive(false);
			}
			if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.gameObject.SetActive(false);
			}
			SwitchUnitSetIcon(false);
			if (PictorialBookCollectionStatus == DRData.ECollectionStatus.Undiscovered)
			{
				if (!UnitData.QuestionIconObj.activeSelf)
				{
					UnitData.QuestionIconObj.SetActive(true);
				}
				DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
				if (UnitData.UnitIconTexture.gameObject.activeSelf)
				{
					UnitData.UnitIconTexture.gameObject.SetActive(false);
				}
			}
			else if (PictorialBookCollectionStatus == DRData.ECollectionStatus.Discovered)
			{
				if (UnitData.QuestionIconObj.activeSelf)
				{
					UnitData.QuestionIconObj.SetActive(false);
				}
				DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, true);
				if (!UnitData.UnitIconTexture.gameObject.activeSelf)
				{
					UnitData.UnitIconTexture.gameObject.SetActive(true);
				}
			}
			else if (PictorialBookCollectionStatus == DRData.ECollectionStatus.Owned)
			{
				if (UnitData.QuestionIconObj.activeSelf)
				{
					UnitData.QuestionIconObj.SetActive(false);
				}
				DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, !(IsFilterActive == trueValue));
				if (!UnitData.UnitIconTexture.gameObject.activeSelf)
				{
					UnitData.UnitIconTexture.gameObject.SetActive(true);
				}
			}
			break;
		// The cost label shows friend points instead. A friend's unit gives 10 on a gold tint, any
		// other helper gives 5 on a green tint, and a dummy user gives 0 in white.
		case DRFormationDataListUIUtility.SelectTypeID.QuestHelperUnit:
			IsNowSortieUnit = false;
			IsNowFocusPartySortie = false;
			if (UnitData.QuestionIconObj.activeSelf)
			{
				UnitData.QuestionIconObj.SetActive(false);
			}
			if (!OptionUnitData.CostLabel.gameObject.activeSelf)
			{
				OptionUnitData.CostLabel.gameObject.SetActive(true);
			}
			if (!OptionUnitData.CostBackgroundObj.activeSelf)
			{
				OptionUnitData.CostBackgroundObj.SetActive(true);
			}
			int friendPoint = ((!IsFriendUserUnit) ? 5 : 10);
			Color costLabelColor = ((!IsFriendUserUnit) ? new Color(0.64f, 0.99f, 0.44f) : new Color(0.96f, 0.78f, 0.32f));
			if (QuestHelperUserData != null && QuestHelperUserData.IsDummyUser)
			{
				friendPoint = 0;
				costLabelColor = Color.white;
			}
			OptionUnitData.CostLabel.text = ((PlayerUnitData != null) ? string.Format(Localization.Get("Formation_FriendPoint"), friendPoint) : string.Empty);
			OptionUnitData.CostLabel.color = costLabelColor;
			OptionUnitData.TrustyRankIcon.Init(PlayerUnitData, DRTrustyRankIcon.Size.Small);
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, !(IsFilterActive == trueValue));
			break;
		}
	}

	/// <summary>
	/// Works out the focus party's cost and membership for party editing. The index is Order minus
	/// one, so Order 1 uses slot list 0. Party units add their TotalCost and support units add
	/// their Cost, and a matching support ID marks the card as already in support.
	/// </summary>
	private void SetUpPartyOptionData()
	{
		bool trueValue = true;
		int totalCost = 0;
		bool isInParty = false;
		bool isInSupport = false;
		bool isCostOver = false;
		DRData.DRDataParty focusParty = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData;
		int partyIndex = focusParty.Order - 1;
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex].Count; i++)
		{
			if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i] != null)
			{
				totalCost += DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].TotalCost;
			}
		}
		for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex].Count; j++)
		{
			for (int k = 0; k < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList.Count; k++)
			{
				if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList[k] != null)
				{
					totalCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList[k].Cost;
					if (PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList[k].ID)
					{
						isInSupport = true;
					}
				}
			}
		}
		// When a party slot is selected and no list unit is, that slot's unit is about to be
		// replaced, so its cost is taken out of the total before the check below.
		if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
		{
			DRSelectPartyUnitData partyUnitData = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>();
			if (partyUnitData != null)
			{
				DRDataPlayerUnitInstance playerData = partyUnitData.GetPlayerData();
				if (playerData != null)
				{
					totalCost -= playerData.TotalCost;
				}
			}
		}
		int partyCostMax;
		// Worked example: PartyCostMax 100, party plus support total 90, selected slot unit
		// TotalCost 20, so the total becomes 70 and 30 remains. A unit with TotalCost 35 is
		// cost-over, one with 30 is not. The check sits inside the slot loop, so a party with zero
		// slots never flags cost-over.
		for (int l = 0; l < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex].Count; l++)
		{
			if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList == null)
			{
				partyCostMax = DRDataManager.Instance.UserManager.Player.PartyCostMax;
				if (PlayerUnitData == null)
				{
					continue;
				}
				if (PlayerUnitData.TotalCost > partyCostMax - totalCost)
				{
					isCostOver = true;
				}
			}
			if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][l] != null && PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][l].ID)
			{
				isInParty = true;
			}
		}
		// The selection frame is only switched on here, never off, and the state is recorded in
		// the manager.
		bool isSelectedInUnitList = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null && PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList.ID;
		if (isSelectedInUnitList)
		{
			SwitchUnitSelectFrame(isSelectedInUnitList, isSelectedInUnitList);
		}
		// Blocked when the unit is in the party, in support, the focus party is in sortie, or it
		// is cost-over. The set icon marks membership or any sortie unless the unit is cost-over,
		// and the cost label turns red when it is.
		IsIgnoreButton = isInParty || isInSupport || IsNowFocusPartySortie || isCostOver == trueValue;
		SwitchUnitSetIcon((isInParty || isInSupport || IsNowSortieUnit) && !(isCostOver == trueValue));
		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
		if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf != isCostOver)
		{
			OptionUnitData.CostOverIconSprite.gameObject.SetActive(isCostOver);
		}
		OptionUnitData.CostLabel.color = ((!isCostOver) ? Color.white : new Color(1f, 0.31f, 0.31f));
	}

	/// <summary>
	/// Cost check for adding a support unit. The support being replaced
	/// (SelectReplaceSupportUnitData) is left out of the total, and this unit's Cost is added.
	/// Example with PartyCostMax 100: party 60, supports 20 and 10 where the 10 is being replaced,
	/// total 80. A unit costing 15 reaches 95 and passes, while 25 reaches 105 and is cost-over.
	/// </summary>
	private void SetUpSupportUnitOptionData()
	{
		bool trueValue = true;
		int totalCost = 0;
		DRData.DRDataParty focusParty = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData;
		int partyIndex = focusParty.Order - 1;
		bool isAlreadyAdded = false;
		for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex].Count; i++)
		{
			if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i] != null)
			{
				totalCost += DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].TotalCost;
				if (PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].ID)
				{
					isAlreadyAdded = true;
				}
			}
		}
		// The support list is refilled by CachePartyListData when it has no entry for partyIndex,
		// before it is indexed below.
		if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Count <= 0 || DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Count - 1 < partyIndex)
		{
			DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		}
		for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex].Count; j++)
		{
			for (int k = 0; k < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList.Count; k++)
			{
				if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList[k] != null)
				{
					if (PlayerUnitData != null && PlayerUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList[k].ID)
					{
						isAlreadyAdded = true;
					}
					if (DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData == null || DRTemporaryGameData.SupportUnitData.SelectReplaceSupportUnitData.ID != DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList[k].ID)
					{
						totalCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex][j].SupportUnitList[k].Cost;
					}
				}
			}
		}
		bool showSetIcon = false;
		bool isCostOver = false;
		IsIgnoreButton = false;
		// A unit already in the party or support is shown as set and blocked, and is never marked
		// cost-over. The label colour below still turns red whenever the total exceeds the
		// maximum.
		if (isAlreadyAdded)
		{
			showSetIcon = true;
			isCostOver = false;
			IsIgnoreButton = true;
		}
		totalCost += ((PlayerUnitData != null) ? PlayerUnitData.Cost : 0);
		if (!isAlreadyAdded && totalCost > DRDataManager.Instance.UserManager.Player.PartyCostMax)
		{
			showSetIcon = false;
			isCostOver = true;
			IsIgnoreButton = true;
		}
		SwitchUnitSetIcon(showSetIcon);
		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, IsIgnoreButton || !(IsFilterActive == trueValue));
		if (OptionUnitData.CostOverIconSprite.gameObject.activeSelf != isCostOver)
		{
			OptionUnitData.CostOverIconSprite.gameObject.SetActive(isCostOver);
		}
		OptionUnitData.CostLabel.color = ((totalCost > DRDataManager.Instance.UserManager.Player.PartyCostMax) ? new Color(1f, 0.31f, 0.31f) : Color.white);
	}

	/// <summary>
	/// Has side effects beyond its result. When the unit belongs to any party or support party it
	/// greys the texture, shows the set icon and sets IsIgnoreButton. Otherwise it hides the set
	/// icon and leaves IsIgnoreButton unchanged. A null unit returns false.
	/// </summary>
	private bool CheckUnitAddedParty()
	{
		if (PlayerUnitData != null && (PlayerUnitData.PartyList.Count > 0 || PlayerUnitData.SupportUnitPartyList.Count > 0))
		{
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, true);
			SwitchUnitSetIcon(true);
			IsIgnoreButton = true;
			return true;
		}
		SwitchUnitSetIcon(false);
		return false;
	}

	/// <summary>
	/// Returns true, meaning no restriction, when no reinforcement base is chosen or the card has
	/// no instance. Otherwise the table manager checks this unit's base ID against the base unit's
	/// ID, element and class.
	/// </summary>
	private bool CheckTargetMaterialUnit()
	{
		DRDataPlayerUnitInstance reinforcedSyntheticBaseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;
		DRDataPlayerUnitInstance playerUnitData = PlayerUnitData;
		if (reinforcedSyntheticBaseUnitData == null || playerUnitData == null)
		{
			return true;
		}
		return DRDataManager.Instance.TableManager.CheckTargetMaterialUnit(playerUnitData.UnitBase.ID, reinforcedSyntheticBaseUnitData.UnitBase.ID, reinforcedSyntheticBaseUnitData.Element, reinforcedSyntheticBaseUnitData.Class);
	}

	/// <summary>
	/// Skipped until the global tween manager exists. Only visible badges are updated: the set and
	/// cost-over icons share one tween, the new icon uses a slower one, and the favorite icon
	/// follows the unit data tween.
	/// </summary>
	private void UpdateTween()
	{
		if (!(DRGlobalCalculateManager.Inst == null))
		{
			if (OptionUnitData.AlreadyEquipmentSprite != null && OptionUnitData.AlreadyEquipmentSprite.gameObject.activeSelf)
			{
				OptionUnitData.AlreadyEquipmentSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
			}
			if (OptionUnitData.CostOverIconSprite != null && OptionUnitData.CostOverIconSprite.gameObject.activeSelf)
			{
				OptionUnitData.CostOverIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
			}
			if (OptionUnitData.NewSprite != null && OptionUnitData.NewSprite.gameObject.activeSelf)
			{
				OptionUnitData.NewSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value;
			}
			if (OptionUnitData.FavoriteSprite != null && OptionUnitData.FavoriteSprite.gameObject.activeSelf)
			{
				OptionUnitData.FavoriteSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			}
		}
	}

	/// <summary>
	/// Does nothing until a SetUpUnitData overload has assigned a manager, so Update calls on an
	/// unconfigured card are harmless.
	/// </summary>
	private void UpdateUnitDataDisplay()
	{
		if (!(UnitSelectManager == null) || !(QuestHelperSelectManager == null))
		{
			UpdateUnitDataTween();
			UpdateUnitOptionDataTween();
			UpdateTween();
		}
	}

	/// <summary>
	/// Once the async load finishes, the texture is stored in the owning manager's cache so later
	/// cards can skip loading, and SetDirty makes the widget redraw. The ID is computed before the
	/// null check on the texture.
	/// </summary>
	private void OnLoadedIconCallback()
	{
		long id = (IsBaseUnit ? PlayerUnitBaseData.ID : PlayerUnitData.ID);
		if (UnitData.UnitIconTexture == null)
		{
			return;
		}
		if (IsQuestHelperUnit)
		{
			QuestHelperSelectManager.CacheLoadedUnitIconTexture(id, UnitData.UnitIconTexture.mainTexture);
		}
		else
		{
			UnitSelectManager.CacheLoadedUnitIconTexture(id, UnitData.UnitIconTexture.mainTexture);
		}
		UnitData.UnitIconTexture.SetDirty();
	}

	/// <summary>
	/// Finds the party list widgets under the solo party banner and tells the one matching the
	/// focus party to put in the selected party slot's unit. The caller only reaches this with
	/// SelectedUnitInPartyList set.
	/// </summary>
	private void ChangePartyUnit()
	{
		List<DRSelectPartyListData> list = new List<DRSelectPartyListData>();
		if (UnitSelectManager != null)
		{
			list.AddRange(UnitSelectManager.SelectedUnitDataBanner.SoloPartyBanner.PartyListObj.GetComponentsInChildren<DRSelectPartyListData>());
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].GetSoloPartyData().ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID)
			{
				list[i].ChangePartyUnit(DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData());
			}
		}
	}

	/// <summary>
	/// Serializable so the inspector can assign these widgets on the prefab. The cost, rarity,
	/// selected-number and trusty-rank fields are used without null checks, so prefabs must assign
	/// them.
	/// </summary>
	[System.Serializable]
	public struct OptionCardUnitData
	{
		/// <summary>
		/// Badge showing the multi-select position. It is hidden for stacked units.
		/// </summary>
		public GameObject SelectedNumberObj;

		public UILabel SelectedNumberLabel;

		/// <summary>
		/// The "already set" icon whose sprite name SwitchUnitSetIcon picks.
		/// </summary>
		public UISprite AlreadyEquipmentSprite;

		public UISprite FavoriteSprite;

		public UISprite EvolutionSprite;

		public UISprite NewSprite;

		public UISprite RarityIconSprite;

		/// <summary>
		/// Shows SubDataValue during rarity-sort display.
		/// </summary>
		public UILabel RarityLabel;

		/// <summary>
		/// Shows the cost, or friend points for quest helpers. Its colour marks cost-over.
		/// </summary>
		public UILabel CostLabel;

		public GameObject CostBackgroundObj;

		public UISprite CostOverIconSprite;

		/// <summary>
		/// Active exactly when the card represents a stack.
		/// </summary>
		public UISprite StackOffIconSprite;

		/// <summary>
		/// Initialized with small size only for quest-helper cards.
		/// </summary>
		public DRTrustyRankIcon TrustyRankIcon;
	}
}
