/*
 * Material slot for reinforcement synthesis that shows one player unit instance. SetUpUnitData
 * fills labels and icons and wires both press and click. ResetUnitData blanks the slot but keeps
 * the click wired, so an empty slot still opens unit selection. Clicking stores the unit and its
 * tab type when there is one, sets up the material list and changes to "UnitSelectScene". If a
 * press is held past DRConstant.KeepPressing, Update opens the unit detail scene instead.
 */
using UnityEngine;

public class DRSelectSyntheticMaterialUnitData : DRSelectableUnitIconBase
{
	public GameObject RefPlusIconObj;		//タイルの素材リストから移植

	// ########################## Mono関数 ##########################
	private void Update()
	{
		SelectUnitButtonKeepPress();
		UpdateUnitDataTween();
		UpdateUnitOptionDataTween();
	}

	// ########################## 関数 ##########################
	private void OnEnable()
	{
		OnEnableObject();
		if( IsEnableHaveUnitCountLabel ){ return; }		//必要ないシーンの場合、何もしない。
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	private void OnDisable()
	{
		OnDisableObject();
		if( IsEnableHaveUnitCountLabel ){ return; }		//必要ないシーンの場合、何もしない。
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}

	public void SetUpUnitData( DRData.DRDataPlayerUnitInstance unitData )
	{
		PlayerUnitData = unitData;
		UnitData.UnitIconTexture.gameObject.SetActive( true );
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		ButtonMessageList.AddRange( UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() );
		SettingLevelLabel();
		SettingSkillLevelLabel();
		SettingEquipmentIcon();
		SettingLimitBreakIcon( false );
		SettingOverMaxLevelIcon();
		
		SettingButtonMessage( "OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress );
		SettingButtonMessage( "OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick );
		SettingIconButton( UnitIconButtonDataList );
		SettingUnitAssetBundle( null );

		// The plus icon is hidden only when a unit is given; a null unit leaves it as it was.
		if( RefPlusIconObj != null && PlayerUnitData != null ){
			RefPlusIconObj.SetActive( false );
		}
	}

	public void ResetUnitData( DRUIMoveSceneStart slideFadeUIData )
	{
		IsWaitStartButtonPress = false;
		WaitCounter = 0;
		IsChangingScene = false;
		PlayerUnitData = null;
		SlideFadeUIData = slideFadeUIData;
		UnitData.UnitIconTexture.gameObject.SetActive( false );
		UnitData.UnitDataLabel.text = string.Empty;
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		ButtonMessageList.AddRange( UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() );
		// These refresh calls run after PlayerUnitData is nulled, so they draw the empty slot.
		SettingLevelLabel();
		SettingSkillLevelLabel();
		SettingEquipmentIcon();
		SettingLimitBreakIcon( false );
		SettingOverMaxLevelIcon();
		
		// The press name is empty but the click stays wired, so an empty slot opens selection and
		// starts no long press toward unit detail.
		SettingButtonMessage( string.Empty, UIButtonMessage.Trigger.OnPress );
		SettingButtonMessage( "OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick );
		SettingIconButton( UnitIconButtonDataList );
	}

	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
	}

	public void OnUnitSelectButtonClick()
	{
		// For an empty slot, the selection data stored earlier is left unchanged.
		if( PlayerUnitData != null )
		{
			DRTemporaryGameData.ReinforcedSyntheticData.MaterialTabType = DRUnitSelectUIManager.GetTabType( PlayerUnitData );
			DRTemporaryGameData.ReinforcedSyntheticData.SelectedMaterialUnit = PlayerUnitData;
		}

		DRFormationDataListUIUtility.SetUpUnitSelectUI( DRFormationDataListUIUtility.ListTypeID.Unit,
															DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect,
															DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial,
															"ReinforcedSyntheticScene", "Formation_UnitSelect_Material" );
		ChangeScene( "UnitSelectScene", SlideFadeUIData );
		UnitSelectButtonClick();
		SysGame.Sound.PlaySE( "SE_Cmn_Button_Unit", null, 0f );
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange( true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail );
	}

	public DRData.DRDataPlayerUnitInstance GetUnitData() { return PlayerUnitData; }

	private void SelectUnitButtonKeepPress()
	{
		// The counter resets on every frame with no waiting press, so each new hold is timed from
		// zero.
		if( !IsWaitStartButtonPress )
		{
			WaitCounter = 0;
			return;
		}
		WaitCounter += Time.deltaTime;
		// Time.deltaTime is summed, so the hold is measured in seconds; the detail scene opens on
		// the first frame the total goes above DRConstant.KeepPressing.
		if( WaitCounter <= DRConstant.KeepPressing ){ return; }
		DRCommonUIUtility.ChangeUnitDetailScene( "ReinforcedSyntheticScene", PlayerUnitData, false );
		// Clearing the wait flag keeps later frames from calling the detail change again, and
		// IsChangingScene records that the transition has started.
		IsWaitStartButtonPress = false;
		IsChangingScene = true;
	}
}
