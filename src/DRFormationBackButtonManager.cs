/*
 * Handles the buttons that leave the formation screens for a unit or equipment selection scene.
 * Each handler first registers SlideFadeUIData with DRFadeUtility when FadeType is SlideFade. It
 * then resets or fills temporary game data and the static list settings in
 * DRFormationDataListUIUtility, and finally pushes the target scene with the same FadeType. The
 * list settings must be written before PushScene, because the list scene's tab manager reads
 * DRFormationDataListUIUtility.SelectType when it initializes.
 */
using UnityEngine;

/// <summary>
/// 編成画面・強化ユニット選択画面の戻るボタン管理クラス
/// </summary>
public class DRFormationBackButtonManager : MonoBehaviour
{
    /// <summary>
    /// シーン切り替え時のフェード形式
    /// </summary>
    public DRFadeManager.FadeType FadeType;

    /// <summary>
    /// スライドフェード対象UIの動作データ
    /// </summary>
    public DRUIMoveSceneStart SlideFadeUIData;
    
    /// <summary>
    /// 強化ベースユニット選択画面遷移イベント
    /// </summary>
    public void OnReinforcedUnitSelectSceneChange()
    {
        if (this.FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(this.SlideFadeUIData);
        }
        
        // Clears the material units and the material scroll position held in temporary data, so
        // the base selection starts without leftovers from an earlier reinforcement.
        DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyentheticMaterialUnitData();
        DRTemporaryGameData.ReinforcedSyntheticData.ResetMaterialScrollValue();

        DRFormationDataListUIUtility.SetUpUnitSelectUI(
            DRFormationDataListUIUtility.ListTypeID.Unit,
            DRFormationDataListUIUtility.UITypeID.BaseUnitSelect,
            DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase,
            "FormationTopScene",
            "Formation_UnitSelect_Base");

        DRSceneTransCtrl.Inst.PushScene("UnitSelectScene", this.FadeType);
    }

    /// <summary>
    /// 進化ベースユニット選択シーン遷移イベント
    /// </summary>
    public void OnEvolutionUnitSelectSceneChange()
    {
        // Without a chosen base unit the handler does nothing: no fade data is registered and no
        // scene is pushed.
        if (DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData == null)
        {
            return;
        }

        if (this.FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(this.SlideFadeUIData);
        }
        
        // Only a base unit whose evolution table has exactly one entry goes straight to the unit
        // list with EvolutionBase. A null table, zero entries, or two or more entries all go to
        // the pattern selection scene instead.
        if (DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.EvolutionTable != null &&
            DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.EvolutionTable.EvolutionList.Count == 1)
        {
            DRFormationDataListUIUtility.SetUpUnitSelectUI(
                DRFormationDataListUIUtility.ListTypeID.Unit,
                DRFormationDataListUIUtility.UITypeID.BaseUnitSelect,
                DRFormationDataListUIUtility.SelectTypeID.EvolutionBase,
                "FormationTopScene",
                "Formation_UnitSelect_Evolution");

            DRSceneTransCtrl.Inst.PushScene("UnitSelectScene", this.FadeType);
        }
        else
        {
            DRSceneTransCtrl.Inst.PushScene("EvolutionPatternSelectScene", this.FadeType);
        }
    }

    /// <summary>
    /// 装備合成ベースユニット選択シーン遷移イベント
    /// </summary>
    public void OnAttachEquipBaseUnitSelectSceneChange()
    {
        if (this.FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(this.SlideFadeUIData);
        }
        // With equipment already chosen, the next step is picking the unit to attach it to, with
        // EquipmentSelectScene recorded as the screen to return to. Otherwise the equipment list
        // opens first and returns to FormationTopScene. Both branches clear the previously chosen
        // target unit.
        if (DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData != null)
        {
            DRTemporaryGameData.FormationEquipmentData.ResetSelectAttachEquipTargetUnitData();

            DRFormationDataListUIUtility.SetUpUnitSelectUI(
                DRFormationDataListUIUtility.ListTypeID.Unit,
                DRFormationDataListUIUtility.UITypeID.BaseUnitSelect,
                DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase,
                "EquipmentSelectScene",
                "Formation_UnitSelect_Equipment_Unit");
            DRSceneTransCtrl.Inst.PushScene("UnitSelectScene", this.FadeType);
        }
        else
        {
            DRTemporaryGameData.FormationEquipmentData.ResetSelectAttachEquipTargetUnitData();

            DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(
                DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment,
                "FormationTopScene",
                "Formation_EquipmentSelect_Select");
            DRSceneTransCtrl.Inst.PushScene("EquipmentSelectScene", this.FadeType);
        }
    }


    /// <summary>
    /// ユニット詳細シーン遷移イベント
    /// </summary>
    public void OnUnitDetailSceneChange()
    {
        if(this.FadeType == DRFadeManager.FadeType.SlideFade)
        {
            DRFadeUtility.SetSlideFadeTargetData(this.SlideFadeUIData);
        }

        DRSceneTransCtrl.Inst.PushScene("UnitDetailScene", this.FadeType);
    }
}
