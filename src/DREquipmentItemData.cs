/*
 * Drives one row of an equipment scroll list. A manager calls one of the public SetEquipmentData
 * overloads, which stores that manager and its sort button manager and then fills the name, stats,
 * limit text, icon, sort value and the dark and blocked overlays from the equipment's master data.
 * Rows bound in the equipment select scene talk to DREquipmentSelectManager, and rows bound in the
 * unit select scene talk to DREquipmentListManager. OnSelectButtonClick picks between them by the
 * current scene name. In sale mode a click toggles the item in that manager's sale list, which
 * holds at most 20 items, and shows the item's 1-based position in it as a badge.
 */
using UnityEngine;

public class DREquipmentItemData : MonoBehaviour
{
    /// <summary>
    /// 装備名
    /// </summary>
    public UILabel RefEquipmentNameLabel;
    /// <summary>
    /// HP値
    /// </summary>
    public UILabel RefHpValueLabel;
    /// <summary>
    /// 攻撃力値
    /// </summary>
    public UILabel RefAttackValueLabel;
    /// <summary>
    /// 回復量値
    /// </summary>
    public UILabel RefRecoveryValueLabel;
    /// <summary>
    /// コスト値
    /// </summary>
    public UILabel RefCostValueLabel;
    /// <summary>
    /// 装備制限ラベル
    /// </summary>
    public UILabel RefEquipmentLimitLabel;
    public UISprite RefEquipImpossibleIconSprite;
    public UISprite RefEquipImpossibleDarkSprite;
    /// <summary>
    /// 装備アイコンテクスチャ
    /// </summary>
    public UITexture RefEquipmentIconTexture;
    /// <summary>
    /// 装備選択ボタンアイコン
    /// </summary>
    public UIButton RefSelectButton;
    public GameObject RefSelectNumberObj;
    public UILabel RefSelectNumberLabel;
    public GameObject RefRarityObj;
    public UILabel RefRarityValueLabel;
    public UILabel RefEquipmentSortDataLabel;
    public Transform RefTweenParentTransform;

    /// <summary>
    /// Stays null when the private overload is given null; the click handlers pass it to the
    /// managers as it is.
    /// </summary>
    DRData.DRDataUserEquipment EquipmentData;
    DREquipmentSelectManager EquipmentSelectManager;
    DREquipmentListManager EquipmentListManager;
    DRSortButtonManager SortButtonManager;
    /// <summary>
    /// Set only by FinishAddSlideData and never cleared here; read through IsFinishedAddSlideData.
    /// </summary>
    bool IsFinishedAdd;
    bool IsEquippable;
    /// <summary>
    /// Index into the manager's sorted equipment list. RefreshEquipmentListData reads it back
    /// through GetNowIndex to rebind this row after a sort or a selection change.
    /// </summary>
    int NowIndex;

    /// <summary>
    /// Set only by the list manager overload; false darkens the row.
    /// </summary>
    bool IsFilterActive;

    public bool IsFinishedAddSlideData { get { return IsFinishedAdd; } }

    /// <summary>
    /// The manager is stored before the private overload runs because
    /// InitializeEquipmentSortParameterUI reads SortButtonManager, and the filter block there only
    /// runs when EquipmentSelectManager is set.
    /// </summary>
    public void SetEquipmentData(DRData.DRDataUserEquipment equipmentData, bool isEquippable, DREquipmentSelectManager equipmentSelectManager, int nowIndex)
    {
        EquipmentSelectManager = equipmentSelectManager;
        SortButtonManager = EquipmentSelectManager.RefSortButtonManager;
        SetEquipmentData(equipmentData, isEquippable, nowIndex);
        // The select button is hidden in the PossessionEquipment list and shown for attaching and
        // selling.
        RefSelectButton.gameObject.SetActive((DREquipmentSelectUIUtility.ListType != DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment));
    }

    /// <summary>
    /// EquipmentSelectManager is not touched here, so a row only ever bound by this overload skips
    /// the private overload's filter block.
    /// </summary>
    public void SetEquipmentData(DRData.DRDataUserEquipment equipmentData, bool isEquippable, DREquipmentListManager equipmentListManager, int nowIndex)
    {
        EquipmentListManager = equipmentListManager;
        SortButtonManager = EquipmentListManager.RefSortButtonManager;
        SetEquipmentData(equipmentData, isEquippable, nowIndex);
        // An ID missing from the filter dictionary counts as active.
        IsFilterActive = EquipmentListManager.InstanceEquipmentFilterDataDictionary.ContainsKey(EquipmentData.MasterEquipMent.ID) ? EquipmentListManager.InstanceEquipmentFilterDataDictionary[EquipmentData.MasterEquipMent.ID] : true;
        // Replaces the darkness that the private overload set from IsEquippable, so on this path
        // only the filter decides it.
        RefEquipImpossibleDarkSprite.gameObject.SetActive(!IsFilterActive);
        // The button is shown only while the unit select UI is in Sale mode.
        bool isExist = (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Sale);
        RefSelectButton.gameObject.SetActive(isExist);
    }

    public void FinishAddSlideData() { IsFinishedAdd = true; }

    /// <summary>
    /// 装備選択ボタン押下処理.
    /// </summary>
    public void OnSelectButtonClick()
    {
        // The scene name decides which manager is used. In any other scene the click does nothing.
        if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "EquipmentSelectScene")
        {
            switch (DREquipmentSelectUIUtility.ListType)
            {
                case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
                    // Stored in the shared temporary data so the next scene can read the chosen
                    // item.
                    DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData = this.EquipmentData;

                    // With no target unit yet, the unit select UI is set up to pick the base unit
                    // and that scene opens. Otherwise the flow goes straight to the attach scene.
                    if (DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData == null)
                    {
                        DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.BaseUnitSelect, DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase, "EquipmentSelectScene", "Formation_UnitSelect_Equipment_Unit");
                        DRCommonUIUtility.ChangeScene("UnitSelectScene", EquipmentSelectManager.RefSlideFadeUIData);
                    }
                    else
                    {
                        DRCommonUIUtility.ChangeScene("AttachEquipScene", EquipmentSelectManager.RefSlideFadeUIData);
                    }

                    break;
                case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
                    bool isAdded = EquipmentSelectManager.CheckAddedSaleEquipmentDataList(EquipmentData);

                    if (isAdded)
                    {
                        // Removing shifts the position of every later selection, so the whole list
                        // is rebound to renumber the badges.
                        RefSelectNumberObj.SetActive(false);
                        EquipmentSelectManager.RemoveSelectedSaleEquipment(EquipmentData);
                        EquipmentSelectManager.RefreshEquipmentListData();
                    }
                    else
                    {
                        // Matches PossibleSelectEquipmentNum, which the select manager sets to 20.
                        // Clicks past the cap are ignored without feedback.
                        if (EquipmentSelectManager.GetSelectedSaleEquipmentDataNum() >= 20)
                        {
                            return;
                        }

                        RefSelectNumberObj.SetActive(true);

                        // AddSaleEquipmentData returns the count after adding, which is this
                        // item's 1-based position; a third pick shows "3".
                        RefSelectNumberLabel.text = EquipmentSelectManager.AddSaleEquipmentData(EquipmentData).ToString();
                    }

                    break;
            }
        }
        else if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "UnitSelectScene")
        {
            if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Sale)
            {
                bool isAdded = EquipmentListManager.CheckAddedSaleEquipmentDataList(EquipmentData);

                if (isAdded == true)
                {
                    RefSelectNumberObj.SetActive(false);
                    EquipmentListManager.RemoveSelectedSaleEquipment(EquipmentData);
                    // Passes the removed item's old number parsed from the badge, so the label
                    // must still hold the integer written by SettingSelectNumber or by the add
                    // branch.
                    EquipmentListManager.RefreshEquipmentListData(int.Parse(RefSelectNumberLabel.text));
                }
                else
                {
                    if (EquipmentListManager.GetSelectedSaleEquipmentDataNum() >= 20)
                    {
                        return;
                    }

                    RefSelectNumberObj.SetActive(true);
                    RefSelectNumberLabel.text = EquipmentListManager.AddSaleEquipmentData(EquipmentData).ToString();
                }
            }
        }
    }


    /// <summary>
    /// 装備詳細ボタン押下処理.
    /// </summary>
    public void OnEquipmentDetailButtonClick()
    {
        if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "EquipmentSelectScene")
        {
            DRCommonUIUtility.ChangeEquipmentDetailScene("EquipmentSelectScene", EquipmentData);
        }
        else if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "UnitSelectScene")
        {
            DRCommonUIUtility.ChangeEquipmentDetailScene("UnitSelectScene", EquipmentData);
        }

        // The sound plays even when the scene name matched neither branch.
        SysGame.Sound.PlaySE("SE_Cmn_Button_Unit", null, 0f);
    }

    /// <summary>
    /// The number is written even when the badge is hidden.
    /// </summary>
    public void SettingSelectNumber(bool isSelected, int number)
    {
        RefSelectNumberObj.SetActive(isSelected);
        RefSelectNumberLabel.text = number.ToString();
    }

    public bool CheckEquippable() { return this.IsEquippable; }
    public int GetNowIndex() { return this.NowIndex; }

    /// <summary>
    /// Fields are stored before the null check, so GetNowIndex and CheckEquippable reflect the
    /// latest call even for empty data.
    /// </summary>
    void SetEquipmentData(DRData.DRDataUserEquipment equipmentData, bool isEquippable, int nowIndex)
    {
        EquipmentData = equipmentData;
        IsEquippable = isEquippable;
        NowIndex = nowIndex;

        // With null data the widgets keep whatever they showed before.
        if (EquipmentData == null){ return; }

        InitializeEquipmentSortParameterUI();

        RefEquipmentNameLabel.text = EquipmentData.MasterEquipMent.EquipmentName;

        // Default state: unequippable rows are darkened, show the blocked icon and get a disabled
        // button.
        RefEquipImpossibleDarkSprite.gameObject.SetActive(!(this.IsEquippable == true));
        RefEquipImpossibleIconSprite.gameObject.SetActive(!(this.IsEquippable == true));

        RefSelectButton.isEnabled = this.IsEquippable;

        // Only rows bound by the select manager reach this block. With an attach target, the row
        // is dark if it is unequippable or filtered out. Without one, the button is always enabled
        // and only the filter darkens it. For example, IsEquippable false with no target still
        // shows the blocked icon but leaves the button clickable.
        if (EquipmentSelectManager != null)
        {
            bool isExistAttachBase = !(DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData == null);
            bool isFilterActive = EquipmentSelectManager.InstanceEquipmentFilterDataDictionary.ContainsKey(equipmentData.MasterEquipMent.ID) ?
                                       EquipmentSelectManager.InstanceEquipmentFilterDataDictionary[equipmentData.MasterEquipMent.ID] : true;


            if (isExistAttachBase == true)
            {
                RefEquipImpossibleDarkSprite.gameObject.SetActive((this.IsEquippable == false || isFilterActive == false));
                RefSelectButton.isEnabled = this.IsEquippable;
            }
            else
            {
                RefEquipImpossibleDarkSprite.gameObject.SetActive(isFilterActive == false);
                RefSelectButton.isEnabled = true;
            }
        }

        // The icon loads asynchronously, so the texture may appear after this method returns.
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon, EquipmentData.MasterEquipMent, this.RefEquipmentIconTexture, null, false);

        // The cost call differs from the three stat calls only in its sixth argument.
        int defaultValue = 0;
        DRCommonUIUtility.SettingCorrectionParameters(RefHpValueLabel, EquipmentData.MasterEquipMent.Hp, defaultValue, Color.white, true, true, false, false);
        DRCommonUIUtility.SettingCorrectionParameters(RefAttackValueLabel, EquipmentData.MasterEquipMent.Attack, defaultValue, Color.white, true, true, false, false);
        DRCommonUIUtility.SettingCorrectionParameters(RefRecoveryValueLabel, EquipmentData.MasterEquipMent.RecoveryCapacity, defaultValue, Color.white, true, true, false, false);
        DRCommonUIUtility.SettingCorrectionParameters(RefCostValueLabel, EquipmentData.MasterEquipMent.Cost, defaultValue, Color.white, true, false, false, false);

        RefEquipmentLimitLabel.text = EquipmentData.MasterEquipMent.LimitDescription;
    }

    void InitializeEquipmentSortParameterUI()
    {
        // A negative value means the current sort key has nothing to show, so the rarity box is
        // hidden and the sort label cleared.
        int sortParameter = DRCommonUIUtility.GetEquipmentDataValue(EquipmentData, SortButtonManager.NowSortType);

        if (sortParameter < 0)
        {
            RefRarityObj.SetActive(false);
            RefEquipmentSortDataLabel.text = string.Empty;

            return;
        }

        // Rarity is shown in its own object; every other sort key is written to the generic sort
        // label.
        if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
        {
            RefRarityObj.SetActive(true);
            RefRarityValueLabel.text = sortParameter.ToString();
        }
        else
        {
            RefEquipmentSortDataLabel.text = sortParameter.ToString();
        }
    }
}
