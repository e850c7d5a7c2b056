/*
 * Shows one player unit instance in a sale list. Setup stores the unit, shows its texture,
 * refreshes the level and skill labels, and applies icon buttons from an emptied list; clearing
 * nulls the unit and hides the texture. Update advances both tweens every frame, and the global
 * tween events are followed only when the have-count label flag is off.
 */
using UnityEngine;

public class DRSaleUnitData : DRSelectableUnitIconBase
{
	// ########################## Mono関数 ##########################
	private void Update()
	{
		UpdateUnitDataTween();
		UpdateUnitOptionDataTween();
	}

	// ########################## 関数 ##########################
	void OnEnable()
	{
		OnEnableObject();
		// Enable and disable check the same flag, so a handler added here is removed in OnDisable
		// unless the flag changes while enabled.
		if( IsEnableHaveUnitCountLabel ){ return; }		//必要ないシーンの場合、何もしない。
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	void OnDisable()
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
		SettingLevelLabel();
		SettingSkillLevelLabel();

		SettingIconButton( UnitIconButtonDataList );
		SettingLimitBreakIcon( false );
		SettingUnitAssetBundle( null );
	}

	public void ClearUnitData()
	{
		PlayerUnitData = null;
		UnitData.UnitIconTexture.gameObject.SetActive( false );
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		SettingIconButton( UnitIconButtonDataList );
		SettingUnitAssetBundle( null );
	}

	public DRData.DRDataPlayerUnitInstance GetUnitData() { return PlayerUnitData; }
}
