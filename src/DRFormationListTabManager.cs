/*
 * Builds and switches the filter tabs of the unit list screen. Initialize picks one of five
 * serialized tab sets from DRFormationDataListUIUtility.SelectType and restores the last chosen
 * tab from DRPlayerPrefs, or forces one during the tutorial. It then lays the visible tabs out in
 * a row and highlights the current one. Each tab click records the new tab through
 * SaveSelectListTabType, updates the highlight and asks the unit and equipment list managers to
 * rebuild. NowSelectTabType is the state shared by all these paths and is exposed through
 * GetNowSelectTabType.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// ユニットリストのタブ管理クラス
/// </summary>
public class DRFormationListTabManager : MonoBehaviour
{
    /// <summary>
    /// タブ情報
    /// </summary>
    [System.Serializable]
    public class TabButtonData
    {
        /// <summary>
        /// タブボタンのTransform
        /// </summary>
        public Transform TabTransform;

        /// <summary>
        /// タブボタンのスプライト
        /// </summary>
        public UISprite TabSprite;

        /// <summary>
        /// このタブが表示されているか
        /// </summary>
        public bool IsActive;

        /// <summary>
        /// タブタイプ
        /// </summary>
        public TabType TabTypeID = TabType.Unit;
    }

    /// <summary>
    /// タブタイプ
    /// </summary>
    public enum TabType
    {
        /// <summary>
        /// The integer value of each member is what SaveSelectListTabType stores in DRPlayerPrefs
        /// and what Initialize casts back, so reordering or inserting members changes which tab a
        /// saved value selects.
        /// </summary>
        All = 0,
        Unit,
        ReinforcedAndSaleUnit,
        EvolutionUnit,
        OtherUnit,  // 現在は何も割り当てられて無く素材以外
        Equipment,  // 装備(ここからBitで表示されているタブ管理)
        History,
        Materials,
    }

    [SerializeField]
    private DRUnitSelectUIManager RefUnitSelectManager;
    [SerializeField]
    private DREquipmentListManager RefEquipmentListManager;

    /// <summary>
    /// There is one tab set per list kind. Initialize copies the chosen one into
    /// NowTabButtonDataList, which is a new list that still shares the same TabButtonData objects.
    /// </summary>
    [SerializeField]
    private List<TabButtonData> PossessionListTabButtonList = new List<TabButtonData>();
    [SerializeField]
    private List<TabButtonData> ReinforcedBaseUnitListTabButtonList = new List<TabButtonData>();
    [SerializeField]
    private List<TabButtonData> ReinforcedMaterialUnitListTabButtonList = new List<TabButtonData>();
    [SerializeField]
    private List<TabButtonData> SaleListTabButtonList = new List<TabButtonData>();
    [SerializeField]
    private List<TabButtonData> EvolutionBaseUnitListTabButtonList = new List<TabButtonData>();


    /// <summary>
    /// Horizontal step between consecutive visible tabs in the row built by Initialize.
    /// </summary>
    private readonly float WidthInterval = 100;

    /// <summary>
    /// 現在のタブの種類 
    /// </summary>
    private TabType NowSelectTabType = TabType.Unit;

    /// <summary>
    /// 現在のリストに表示されているタブ一覧
    /// </summary>
    private List<TabButtonData> NowTabButtonDataList = new List<TabButtonData>();





    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Visible tabs are placed left to right starting from this x. With three tabs marked
        // IsActive they land at -260, -160 and -60; tabs not marked IsActive take no slot.
        float nextTabPositionX = -260f;
        bool isActiveScene = false;
        // Unit is the fallback when no saved value exists, and the value used for select types not
        // handled below.
        TabType selectTabType = TabType.Unit;

        switch (DRFormationDataListUIUtility.SelectType)
        {
            // 所持ユニットリスト
            case DRFormationDataListUIUtility.SelectTypeID.Posession:
                NowTabButtonDataList = new List<TabButtonData>(this.PossessionListTabButtonList);
                // A tab saved on an earlier visit to this list kind is restored; with no saved key
                // the Unit fallback stays.
                if (DRPlayerPrefs.HasKey(DRCommonUIUtility.PossessionUnitListTabTypeSaveKey) == true)
                {
                    selectTabType = (TabType)DRPlayerPrefs.GetInt(DRCommonUIUtility.PossessionUnitListTabTypeSaveKey);
                }
                isActiveScene = true;
                break;

            // 強化ベースユニット選択
            case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase:
                NowTabButtonDataList = new List<TabButtonData>(this.ReinforcedBaseUnitListTabButtonList);
                // Saved tabs only apply after the tutorial. During it the tab is fixed to Unit,
                // and SaveSelectListTabType does not persist that choice either.
                if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true)
                {
                    if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ReinforcedBaseUnitListTabTypeSaveKey) == true)
                    {
                        selectTabType = (TabType)DRPlayerPrefs.GetInt(DRCommonUIUtility.ReinforcedBaseUnitListTabTypeSaveKey);
                    }
                }
                else
                {
                    // チュートリアル中はタブを強制で「ユニット」に設定する
                    selectTabType = TabType.Unit;
                }

                isActiveScene = true;
                break;

            // 強化素材プレイヤーキャラ＋売却素材プレイヤーキャラ以外を薄くするタブ
            case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
                NowTabButtonDataList = new List<TabButtonData>(this.ReinforcedMaterialUnitListTabButtonList);
                if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true)
                {
                    // After the tutorial, the default for material selection is
                    // ReinforcedAndSaleUnit, used when nothing was saved.
                    selectTabType = TabType.ReinforcedAndSaleUnit;
                    // 違うシーンから一回戻ってきたのでここでセーブを保存しなおす
                    if (DRTemporaryGameData.ReinforcedSyntheticData.SelectedMaterialUnit != null)
                    {
                        // When a material unit is already selected, the tab kept in temporary data
                        // is written to prefs first, so the read just below returns it instead of
                        // an older saved value. This works because SelectType is
                        // ReinforcedSyntheticMaterial here, which makes SaveSelectListTabType
                        // write the material key.
                        SaveSelectListTabType(DRTemporaryGameData.ReinforcedSyntheticData.MaterialTabType);
                    }
                    if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ReinforcedMaterialUnitListTabTypeSaveKey) == true)
                    {
                        selectTabType = (TabType)DRPlayerPrefs.GetInt(DRCommonUIUtility.ReinforcedMaterialUnitListTabTypeSaveKey);
                    }
                }
                else
                {
                    // チュートリアル中はタブを強制で「すべて」に設定する
                    selectTabType = TabType.All;
                }
                isActiveScene = true;
                break;

            case DRFormationDataListUIUtility.SelectTypeID.Sale:
                NowTabButtonDataList = new List<TabButtonData>(this.SaleListTabButtonList);
                if (DRPlayerPrefs.HasKey(DRCommonUIUtility.SaleUnitListTabTypeSaveKey) == true)
                {
                    selectTabType = (TabType)DRPlayerPrefs.GetInt(DRCommonUIUtility.SaleUnitListTabTypeSaveKey);
                }
                // The previous-scene checks run after the saved value and override it:
                // UnitOverScene forces Unit, while EquipmentOverScene and AttachEquipScene force
                // Equipment.
                if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitOverScene")
                {
                    selectTabType = TabType.Unit;
                }

                if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "EquipmentOverScene")
                {
                    selectTabType = TabType.Equipment;
                }
                if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "AttachEquipScene")
                {
                    selectTabType = TabType.Equipment;
                }

                isActiveScene = true;
                break;

            // 進化ベースユニット選択
            case DRFormationDataListUIUtility.SelectTypeID.EvolutionBase:
                NowTabButtonDataList = new List<TabButtonData>(this.EvolutionBaseUnitListTabButtonList);
                if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true)
                {
                    if (DRPlayerPrefs.HasKey(DRCommonUIUtility.EvolutionBaseUnitListTabTypeSaveKey) == true)
                    {
                        selectTabType = (TabType)DRPlayerPrefs.GetInt(DRCommonUIUtility.EvolutionBaseUnitListTabTypeSaveKey);
                    }
                }
                else
                {
                    // チュートリアル中はタブを強制で「ユニット」に設定する
                    selectTabType = TabType.Unit;
                }

                isActiveScene = true;
                break;


            // Other select types keep whatever NowTabButtonDataList held before, which is empty on
            // first use. They also leave isActiveScene false, so every tab in that list is hidden.
            // SaveSelectListTabType has no key for these types, so nothing is saved.
            default:

                break;
        }
        // Sets NowSelectTabType before the loop, because the loop compares against it to highlight
        // the current tab; outside the tutorial the choice is also written back to prefs.
        SaveSelectListTabType(selectTabType);
        for (var i = 0; i < NowTabButtonDataList.Count; i++)
        {
            // A tab shows only when this select type was handled above and the tab is marked
            // IsActive; hidden tabs still get their background set below.
            NowTabButtonDataList[i].TabTransform.gameObject.SetActive(isActiveScene && NowTabButtonDataList[i].IsActive == true);
            if (NowTabButtonDataList[i].IsActive)
            {
                NowTabButtonDataList[i].TabTransform.localPosition = new Vector3(nextTabPositionX, 0f, 0f);
                nextTabPositionX += WidthInterval;
            }
            SwitchTabButtonBackground(NowTabButtonDataList[i].TabSprite, NowTabButtonDataList[i].TabTypeID == this.NowSelectTabType);
        }
    }

    #region ButtonEvent

    /// <summary>
    /// 「すべて」のタブが押されたとき
    /// </summary>
    public void OnAllTabButtonClick()
    {
        // Clicking the tab that is already selected does nothing, which avoids rebuilding both
        // lists for no change.
        if (this.NowSelectTabType == TabType.All)
        {
            return;
        }
        // Captured before SaveSelectListTabType overwrites NowSelectTabType, so ReCreateUnitList
        // is told whether the list is coming back from the Equipment tab.
        bool isPrevEquipmentTab = this.NowSelectTabType == TabType.Equipment;

        SaveSelectListTabType(TabType.All);

        this.RefreshTabButton();
		RefUnitSelectManager.ReCreateUnitList(0f, isPrevEquipmentTab);
        RefEquipmentListManager.ReCreateEquipmentList();
    }

    /// <summary>
    /// 「ユニット」のボタンが押されたとき
    /// </summary>
    public void OnUnitTabButtonClick()
    {
        if (this.NowSelectTabType == TabType.Unit)
        {
            return;
        }
        // Same order as the All tab: ignore a repeat click, note whether Equipment was selected,
        // store the new tab, refresh the highlights, then rebuild both lists.
        bool isPrevEquipmentTab = this.NowSelectTabType == TabType.Equipment;

        SaveSelectListTabType(TabType.Unit);

        this.RefreshTabButton();
		RefUnitSelectManager.ReCreateUnitList(0f, isPrevEquipmentTab);
        RefEquipmentListManager.ReCreateEquipmentList();
    }

    /// <summary>
    /// 「強化・売却」のタブが押されたとき
    /// </summary>
    public void OnReinforcedAndSaleTabButtonClick()
    {
        if (this.NowSelectTabType == TabType.ReinforcedAndSaleUnit)
        {
            return;
        }
        bool isPrevEquipmentTab = this.NowSelectTabType == TabType.Equipment;

        SaveSelectListTabType(TabType.ReinforcedAndSaleUnit);

        this.RefreshTabButton();
		RefUnitSelectManager.ReCreateUnitList(0f, isPrevEquipmentTab);
        RefEquipmentListManager.ReCreateEquipmentList();
    }

    /// <summary>
    /// 「進化ユニット」のタブが押されたとき
    /// </summary>
    public void OnEvolutionUnitTabButtonClick()
    {
        if (this.NowSelectTabType == TabType.EvolutionUnit)
        {
            return;
        }
        bool isPrevEquipmentTab = this.NowSelectTabType == TabType.Equipment;

        SaveSelectListTabType(TabType.EvolutionUnit);

        this.RefreshTabButton();
		RefUnitSelectManager.ReCreateUnitList(0f, isPrevEquipmentTab);
        RefEquipmentListManager.ReCreateEquipmentList();
    }
    
    /// <summary>
    /// 「その他のユニット」のタブが押されたとき
    /// </summary>
    public void OnOtherUnitTabButtonClick()
    {
        if (this.NowSelectTabType == TabType.OtherUnit)
        {
            return;
        }
        bool isPrevEquipmentTab = this.NowSelectTabType == TabType.Equipment;

        SaveSelectListTabType(TabType.OtherUnit);

        this.RefreshTabButton();
		RefUnitSelectManager.ReCreateUnitList(0f, isPrevEquipmentTab);
        RefEquipmentListManager.ReCreateEquipmentList();
    }

    /// <summary>
    /// 「装備」のタブが押されたとき
    /// </summary>
    public void OnEquipmentTabButtonClick()
    {
        if (this.NowSelectTabType == TabType.Equipment)
        {
            return;
        }

        // Unlike the other tabs, the unit list is reinitialized with false instead of being
        // rebuilt with ReCreateUnitList, and no previous-tab flag is taken.
        SaveSelectListTabType(TabType.Equipment);
        this.RefreshTabButton();
        RefUnitSelectManager.Initialize(false);
        RefEquipmentListManager.ReCreateEquipmentList();
    }

    /// <summary>
    /// 「History」のタブが押されたとき
    /// </summary>
    public void OnHistoryTabButtonClick()
    {
        if (this.NowSelectTabType == TabType.History)
        {
            return;
        }
        // The previous-tab flag must be read here, before the save below replaces
        // NowSelectTabType.
        bool isPrevEquipmentTab = this.NowSelectTabType == TabType.Equipment;

        SaveSelectListTabType(TabType.History);

        this.RefreshTabButton();
		RefUnitSelectManager.ReCreateUnitList(0f,isPrevEquipmentTab);
        RefEquipmentListManager.ReCreateEquipmentList();
    }

    /// <summary>
    /// 「素材」のタブが押されたとき
    /// </summary>
    public void OnMaterialsTabButtonClick()
    {
        if (this.NowSelectTabType == TabType.Materials)
        {
            return;
        }
        bool isPrevEquipmentTab = this.NowSelectTabType == TabType.Equipment;

        SaveSelectListTabType(TabType.Materials);

        this.RefreshTabButton();
		RefUnitSelectManager.ReCreateUnitList(0f, isPrevEquipmentTab);
        RefEquipmentListManager.ReCreateEquipmentList();
    }
    #endregion //ButtonEvent
    /// <summary>
    /// 選択中のタブの種類を取得する
    /// </summary>
    /// <returns></returns>
    public TabType GetNowSelectTabType()
    {
        return NowSelectTabType;
    }




    /// <summary>
    /// タブ表示更新
    /// 各リストの状態でアクティブおよび非アクティブを設定している
    /// </summary>
    private void RefreshTabButton()
    {
        // Only the highlight changes here; the visibility and positions set by Initialize are left
        // as they are.
        for (var i = 0; i < NowTabButtonDataList.Count; i++)
        {
            SwitchTabButtonBackground(NowTabButtonDataList[i].TabSprite, NowTabButtonDataList[i].TabTypeID == this.NowSelectTabType);
        }
    }

    /// <summary>
    /// タブ背景スプライトを切り替える.
    /// </summary>
    /// <param name="background"></param>
    /// <param name="isActive"></param>
    private void SwitchTabButtonBackground(UISprite background, bool isActive)
    {
        // Quest_Tab02 marks the selected tab and Quest_Tab01 every other one.
        background.spriteName = isActive ? "Quest_Tab02" : "Quest_Tab01";
    }

    /// <summary>
    /// 現在のリストのタブタイプをセーブする
    /// </summary>
    /// <param name="selectTabType"></param>
    private void SaveSelectListTabType(TabType selectTabType)
    {
        // NowSelectTabType is updated even during the tutorial, so the forced tab still takes
        // effect on the current screen; only the write to prefs is skipped.
        this.NowSelectTabType = selectTabType;
        if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
        {
            return;
        }
        // Each handled select type has its own prefs key, so every list kind remembers its tab
        // separately; other select types store nothing.
        switch (DRFormationDataListUIUtility.SelectType)
        {
            // 所持ユニットリスト
            case DRFormationDataListUIUtility.SelectTypeID.Posession:
                DRPlayerPrefs.SetInt(DRCommonUIUtility.PossessionUnitListTabTypeSaveKey, (int)this.NowSelectTabType);
                break;

            // 強化ベースユニット選択
            case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase:
                DRPlayerPrefs.SetInt(DRCommonUIUtility.ReinforcedBaseUnitListTabTypeSaveKey, (int)this.NowSelectTabType);
                break;

            // 強化素材ユニット選択
            case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
                DRPlayerPrefs.SetInt(DRCommonUIUtility.ReinforcedMaterialUnitListTabTypeSaveKey, (int)this.NowSelectTabType);
                break;

            // 売却素材ユニット選択
            case DRFormationDataListUIUtility.SelectTypeID.Sale:
                DRPlayerPrefs.SetInt(DRCommonUIUtility.SaleUnitListTabTypeSaveKey, (int)this.NowSelectTabType);
                break;
                
            // 進化ベースユニット選択
            case DRFormationDataListUIUtility.SelectTypeID.EvolutionBase:
                DRPlayerPrefs.SetInt(DRCommonUIUtility.EvolutionBaseUnitListTabTypeSaveKey, (int)this.NowSelectTabType);
                break;


        }
    }
}
