/*
 * Fills the equipment detail title bar with the selected equipment's name and a rarity strip, and
 * decides which scene leaving the screen returns to.
 */
using UnityEngine;
using System.Collections.Generic;

using DRData;

public class DREquipmentDetailTitleBar : MonoBehaviour
{
    public UILabel RefEquipmentNameLabel;

    public UISprite RefRarityIconSprite;

    private List<GameObject> RarityIconList = new List<GameObject>();

    #region ScenePurpose

    private void OnStartScene()
    {
        InitializeEquipmentDetail();
    }

    public void OnSceneChange()
    {
        // When coming from ItemAcquisitionScene, and the count from GetEquipedUnitCount for the
        // OFF state has reached EquipmentCountMyMax, the player goes to EquipmentOverScene, which
        // is told the scene to return to. Otherwise scroll restoration is flagged and the previous
        // scene is reopened.
        if ((DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF) >= DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value)
            && (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName.Equals("ItemAcquisitionScene")))
        {
            DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = DRTemporaryGameData.SelectDetailEquipmentData.PreviousSceneName;
            DRCommonUIUtility.ChangeScene("EquipmentOverScene");
        }
        else
        {
            DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
            DRCommonUIUtility.ChangeScene(DRTemporaryGameData.SelectDetailEquipmentData.PreviousSceneName);
        }
    }

    private void InitializeEquipmentDetail()
    {
        DRDataUserEquipment equipmentData = DRTemporaryGameData.SelectDetailEquipmentData.GetEquipmentDetail();

        // With no selected equipment the name and rarity widgets stay as authored.
        if (equipmentData == null) { return; }

        SettingEquipmentData(equipmentData.MasterEquipMent.EquipmentName, equipmentData.MasterEquipMent.Rarity);
    }

    #endregion

    private void SettingEquipmentData(string equipmentName, int equipmentRank)
    {
        // 名前設定
        RefEquipmentNameLabel.text = equipmentName;

        RarityIconList.Clear();
        // Rarity is drawn by widening one sprite by 23 units per rank, so rarity 5 gives width
        // 115.
        RefRarityIconSprite.width = equipmentRank * 23;
    }
}
