/*
 * Shows one required evolution material as base unit data with an owned-count label. SetUpUnitData
 * fills the slot and wires its button messages, and ResetUnitData blanks it and clears them.
 * Clicking a normal-class material in "EvolutionSyntheticScene" stores this slot's index and base
 * ID and opens "UnitSelectScene". Any other click opens the picture book for the unit. Update
 * handles long presses, the tweens and the plus icon's alpha.
 */
using UnityEngine;

public class DRSelectEvolutionNeedMaterialUnitData : DRSelectableUnitIconBase
{
	public UISprite RefPlusIconSprite;

	/// <summary>
	/// Written to EvolutionData on click so unit selection knows which material slot it fills.
	/// </summary>
	private int Index;										//配列番号
	private int HaveUnitCount;								//保持数
	private bool IsNormalClassUnit;							//素材ユニットが通常タイプか

	// ########################## Mono関数 ##########################
	private void Update()
	{
		UnitButtonKeepPress( DRTemporaryGameData.DRSceneNameHistory.NowSceneName );
		UpdateUnitDataTween();
		UpdateUnitOptionDataTween();

		//タイルの素材リストから移植
		if( RefPlusIconSprite != null && RefPlusIconSprite.gameObject.activeSelf ){
			// Copies the shared sync tween alpha, so each visible plus icon fades in step with the
			// other unit-set icons.
			RefPlusIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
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

	public void SetUpUnitData(
		DRData.DRDataPlayerUnitBase unitData, int index, int haveUnitCount, bool isUseUnit, bool isNormalClassUnit, bool isSetUnitData
	){
		// Marks the slot as holding base data in PlayerUnitBaseData rather than an instance;
		// ResetUnitData sets it back to false.
		IsBaseUnit = true;
		PlayerUnitBaseData = unitData;
		Index = index;
		HaveUnitCount = haveUnitCount;
		IsNormalClassUnit = isNormalClassUnit;

		UnitData.NoCardDataObj.SetActive( false );					//アサートをダウンロードしてないため
		UnitData.UnitIconTexture.gameObject.SetActive( true );
		SettingUnitAssetBundle( null );
		
		// Only normal-class materials show the plus icon, matching the click branch that lets only
		// them open unit selection.
		if( RefPlusIconSprite != null ){ RefPlusIconSprite.gameObject.SetActive( IsNormalClassUnit ); }		//ユニットのタイプにより切り替え
		
		SettingUnitDataLabel();
		
		// Passes true when either isUseUnit or isSetUnitData is false; with both true it passes
		// false, the same value ResetUnitData uses.
		DRCommonUIUtility.SwitchTextureColor( UnitData.UnitIconTexture, ( !isUseUnit || !isSetUnitData ) );
		
		UnitData.QuestionIconObj.SetActive( false );	//クエスチョンマーク欠損UIのため、無効化
		// Turns the select collider on so the slot takes input again.
		UnitData.UnitSelectButtonObj.GetComponent<BoxCollider2D>().enabled = true;
		SettingIconButton();
	}

	public void ResetUnitData( DRUIMoveSceneStart slideFadeUIData )
	{
		IsBaseUnit = false;
		PlayerUnitBaseData = null;
		PlayerUnitData = null;
		HaveUnitCount = 0;
		IsWaitStartButtonPress = false;
		WaitCounter = 0;
		IsChangingScene = false;
		SlideFadeUIData = slideFadeUIData;
		
		UnitData.NoCardDataObj.gameObject.SetActive( true );
		
		DRCommonUIUtility.SwitchTextureColor( UnitData.UnitIconTexture, false );
		UnitData.UnitIconTexture.gameObject.SetActive( false );
		
		UnitData.UnitDataLabel.text = string.Empty;
		
		UnitData.QuestionIconObj.SetActive( false );
		
		ResetIconButton();
		
		if( RefPlusIconSprite != null ){ RefPlusIconSprite.gameObject.SetActive( false ); }
	}

	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
	}

	public void OnUnitSelectButtonClick()
	{
		SysGame.Sound.PlaySE( "SE_Cmn_Button_Unit", null, 0f );
		// Comes after the sound, so a click during a scene change still plays the sound but does
		// nothing else.
		if( IsChangingScene ){ return; }
		// Both conditions are needed: a normal-class material shown in any other scene takes the
		// picture book branch.
		if( IsNormalClassUnit && DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "EvolutionSyntheticScene" ){
			DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitTargetIndex = Index;
			DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitBaseID = PlayerUnitBaseData.ID;
			DRFormationDataListUIUtility.SetUpUnitSelectUI( DRFormationDataListUIUtility.ListTypeID.Unit,
															DRFormationDataListUIUtility.UITypeID.BaseUnitSelect,
															DRFormationDataListUIUtility.SelectTypeID.EvolutionMaterial,
															"EvolutionSyntheticScene", "Formation_UnitSelect_Evolution_Material");
			DRCommonUIUtility.ChangeScene( "UnitSelectScene", SlideFadeUIData );
		}
		else { DRCommonUIUtility.ChangePictorialBookScene( DRTemporaryGameData.DRSceneNameHistory.NowSceneName, PlayerUnitBaseData ); }
		// Runs after either branch.
		UnitSelectButtonClick();
	}

	public DRData.DRDataPlayerUnitInstance GetPlayerUnitData() { return PlayerUnitData; }

	private void SettingIconButton()
	{
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		ButtonMessageList.AddRange( UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() );
		// Non-normal materials get an empty press function name instead of
		// OnUnitSelectButtonPress; the click is wired for both types.
		if( IsNormalClassUnit ){ SettingButtonMessage( "OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress ); }
		else{ SettingButtonMessage( string.Empty, UIButtonMessage.Trigger.OnPress ); }
		SettingButtonMessage( "OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick );
		SettingIconButton( UnitIconButtonDataList );
	}

	private void ResetIconButton()
	{
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
		ButtonMessageList.AddRange( UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() );
		SettingButtonMessage( string.Empty, UIButtonMessage.Trigger.OnPress );
		SettingButtonMessage( string.Empty, UIButtonMessage.Trigger.OnClick );
		SettingIconButton( UnitIconButtonDataList );
		// The lists are emptied again after being applied, so they stay empty once the reset ends.
		UnitIconButtonDataList.Clear();
		ButtonMessageList.Clear();
	}

	private void SettingUnitDataLabel()
	{
		// The owned count fills the localized string's {0} placeholder; for example, 2 becomes
		// "2".
		UnitData.UnitDataLabel.text = string.Format( Localization.Get( "Formation_Evolution_NeedUnitHaveCount" ), HaveUnitCount.ToString() );
	}
}
