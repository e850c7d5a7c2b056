/*
 * Drives the formation screen's equipment list, which shows either owned equipment or a sale
 * selection, depending on DRFormationDataListUIUtility.SelectType. InitializeUI reloads and sorts
 * the user's checked equipment and picks the matching scroll list only when the equipment tab is
 * current. It then lays out a pool of reusable rows that the scroll list fills on demand through
 * OnEquipmentElementVisible. The sale selection lives in SelectedEquipmentDataList and is also
 * assigned to DRTemporaryGameData so other screens see it; every add or remove refreshes the
 * banner. Sorting is started from outside through a delegate registered in OnEnable and removed in
 * OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREquipmentListManager : MonoBehaviour
{
    public DRSelectedEquipmentDataBanner RefSelectedEquipmentDataBanner;

    public DRSortButtonManager RefSortButtonManager;

    public GameObject RefSaleEquipmentPopUpObj;

    // Tabの呼び出し元
    public DRFormationListTabManager RefListTabManager;

    // 所有装備リスト
    public GameObject RefPossessionEquipmentListObj;

    // 売却装備リスト
    public GameObject RefSaleEquipmentListObj;

    public DRScrollListData RefPossessionEquipmentListData;

    public DRScrollListData RefSaleEquipmentListData;

    // ユーザの所持装備数
    private int EquipmentListCount;

    /// <summary>
    /// Fixed pool of row components; rows past the equipment count are hidden, and the scroll
    /// callback binds each row to its data index.
    /// </summary>
    public List<DREquipmentItemData> RefEquipmentDataList = new List<DREquipmentItemData>();

    [HideInInspector]
    public Dictionary<long, bool> InstanceEquipmentFilterDataDictionary = new Dictionary<long, bool>();

    private List<DRData.DRDataEquipmentManager.DREquipData> UserEquipmentDataList = new List<DRData.DRDataEquipmentManager.DREquipData>();

    /// <summary>
    /// Order matters: OnEquipmentElementVisible shows each selected item's position in this list
    /// plus one.
    /// </summary>
    private List<DRData.DRDataUserEquipment> SelectedEquipmentDataList = new List<DRData.DRDataUserEquipment>();

    /// <summary>
    /// Null until InitializeUI runs and again after OnDisable; when the equipment tab is not
    /// current it holds an object with no scroll data.
    /// </summary>
    public EquipmentListData NowEquipmentListData { get; protected set; }

    public int PossibleSelectEquipmentNum { get; protected set; }

    #region MonoBehaviourMethod

    private void Update()
    {
        if (NowEquipmentListData == null) { return; }
        if (NowEquipmentListData.ScrollListData == null) { return; }
    }

    #region Observer

    /// <summary>
    /// Each registration here has its matching removal in OnDisable, so sort requests and drag
    /// notifications reach only an enabled list.
    /// </summary>
    private void OnEnable()
    {
        DRSortUtility.AddStartSortingListDelegate(EquipmentListSort);

        RefPossessionEquipmentListData.AddDragNotification();
        RefSaleEquipmentListData.AddDragNotification();
    }

    private void OnDisable()
    {
        DRSortUtility.RemoveStartSortingListDelegate(EquipmentListSort);

        RefPossessionEquipmentListData.RemoveDragNotification();
        RefSaleEquipmentListData.RemoveDragNotification();

        NowEquipmentListData = null;
    }

    #endregion

    #endregion


    #region EquipmentListMethod

    public void Initialize()
    {
        NowEquipmentListData = null;

        // Returning from EquipmentDetailScene keeps the sale picks. From any other scene both the
        // local and the shared selection lists are emptied.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "EquipmentDetailScene")
        {
            SelectedEquipmentDataList.Clear();
            DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Clear();
        }

        InitializeUI();

        // InitializeUI always assigns NowEquipmentListData, so only the scroll data can be null
        // here: when the tab is not current or the select type matches neither case.
        if (NowEquipmentListData.ScrollListData != null)
        {
            NowEquipmentListData.ScrollListData.ListScrollBar.value = 0.0f;
        }
    }

    #region OptionMethod

    /// <summary>
    /// Spawns the sale popup under this object, sets its placement off centre at (0, 5), and gives
    /// it a reference back to this manager before registering it.
    /// </summary>
    public void OnEquipmentSaleButton()
    {
        GameObject saleEquipmentPopUp = DRUtility.Instantiate(this.RefSaleEquipmentPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        settings.Panel = saleEquipmentPopUp.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0.0f, 5.0f);

        DRPopUpEquipmentSaleManager popupManager = saleEquipmentPopUp.GetComponent<DRPopUpEquipmentSaleManager>();

        popupManager.Settings = settings;
        popupManager.EquipmentListManager = this;

        DRPopUpUtility.Add(settings);
    }

    public void OnSelectedEquipmentResetButton()
    {
        // Only sale mode has a selection to clear.
        if (DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.Sale) { return; }

        SelectedEquipmentDataList.Clear();
        // Points the shared reference back at this class's list so both stay the same object.
        DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;

        RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(this.PossibleSelectEquipmentNum);

        RefreshEquipmentListData();
    }

    #endregion

    #region SaleListMethod

    /// <summary>
    /// An empty list returns false at once; otherwise membership is decided by List.Contains, which
    /// uses the element type's Equals.
    /// </summary>
    public bool CheckAddedSaleEquipmentDataList(DRData.DRDataUserEquipment equipmentData)
    {
        if (SelectedEquipmentDataList.Count <= 0) { return false; }
        else { return SelectedEquipmentDataList.Contains(equipmentData); }
    }

    /// <summary>
    /// Returns the selection size after the add, so the third added item returns 3.
    /// </summary>
    public int AddSaleEquipmentData(DRData.DRDataUserEquipment equipmentData)
    {
        SelectedEquipmentDataList.Add(equipmentData);
        DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;

        RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(this.PossibleSelectEquipmentNum);
        return SelectedEquipmentDataList.Count;
    }

    /// <summary>
    /// List.Remove drops only the first match and changes nothing if the item is absent; the
    /// returned count is the size afterwards.
    /// </summary>
    public int RemoveSelectedSaleEquipment(DRData.DRDataUserEquipment equipmentData)
    {
        SelectedEquipmentDataList.Remove(equipmentData);
        DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;

        RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(this.PossibleSelectEquipmentNum);
        return SelectedEquipmentDataList.Count;
    }

    public int GetSelectedSaleEquipmentDataNum()
    {
        return SelectedEquipmentDataList.Count;
    }

    #endregion

    #region EquipmentListInitializeMethod

    /// <summary>
    /// 装備一覧を再構築する
    /// </summary>
    public void ReCreateEquipmentList()
    {
        InitializeUI();
    }

    /// <summary>
    /// Rebinds rows that are already laid out without rebuilding the scroll list. With the default
    /// -1, sale numbers are given by counting selected rows in pool order. With removeNum, each row
    /// keeps its shown number and numbers above removeNum drop by one: after removing number 2 of
    /// 1, 2, 3, the row showing 3 becomes 2.
    /// </summary>
    public void RefreshEquipmentListData(int removeNum = -1)
    {
        int setSelectNumber = 0;

        for (int i = 0; i < RefEquipmentDataList.Count; ++i)
        {
            DREquipmentItemData item = RefEquipmentDataList[i];

            bool canAction = item.CheckEquippable();

            int offsetIndex = item.GetNowIndex();

            // Rows whose bound index is past the current data are left unchanged.
            if (offsetIndex >= UserEquipmentDataList.Count) { continue; }

            DRData.DRDataEquipmentManager.DREquipData userEquipData = UserEquipmentDataList[offsetIndex];

            item.SetEquipmentData(userEquipData.UserEquip, canAction, this, offsetIndex);

            bool isSelectSale = false;
            for (int j = 0; j < SelectedEquipmentDataList.Count; ++j)
            {
                if (SelectedEquipmentDataList[j].ID != userEquipData.UserEquip.ID) { continue; }

                isSelectSale = true;
                setSelectNumber++;

                break;
            }

            if (removeNum == -1)
            {
                item.SettingSelectNumber(isSelectSale, setSelectNumber);
            }
            else
            {
                // Requires the row's select label to hold an integer string; int.Parse throws
                // otherwise.
                int selectLabelInt = int.Parse(item.RefSelectNumberLabel.text);
                if (selectLabelInt > removeNum)
                {
                    selectLabelInt--;
                    item.SettingSelectNumber(isSelectSale, selectLabelInt);
                }
            }
        }
    }

    private void InitializeUI()
    {
        // 装備の一覧を持ってくる

        // 装備品データをチェック
        DRData.DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(null);

        // チェック済みのものを抽出
        UserEquipmentDataList = DRData.DRDataManager.Instance.EquipmentManager.GetCheckedUserEquipmentList();

        // Restores the saved sort type, order and skill filter for the equipment list, so it opens
        // in the last used order.
        RefSortButtonManager.NowSortType = DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.EquipmentList);
        RefSortButtonManager.NowSortOrderType = DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.EquipmentList);
        RefSortButtonManager.NowEquipmentSkillType = DRSortUtility.GetSaveEquipmentSkillType();

        UserEquipmentDataList = DRSortUtility.SortEquipmentListData(RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, UserEquipmentDataList, false, out InstanceEquipmentFilterDataDictionary, RefSortButtonManager.NowEquipmentSkillType);

        EquipmentListCount = UserEquipmentDataList.Count;

        // The list, sort buttons and banner all follow whether the equipment tab is current; if it
        // is not, row layout is skipped.
        bool isActiveList = RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.Equipment;

        SettingNowScrollData(isActiveList);

        RefSortButtonManager.gameObject.SetActive(isActiveList);

        InitializeOptionBanner(isActiveList);

        if (!isActiveList) { return; }

        RefSortButtonManager.RefreshButton();

        InitializeListData();
    }

    private void InitializeListData()
    {
        if (NowEquipmentListData == null || NowEquipmentListData.ScrollListData == null) { return; }

        // True when at least one item exists; sort buttons are enabled only then.
        bool enableListEmptyMode = this.EquipmentListCount > 0;

        RefSortButtonManager.SetSortButtonEnable(enableListEmptyMode);

        float yPos = 0.0f;

        // Reparents each pool row under the wrap content and stacks the rows downward by itemSize:
        // with itemSize 100 the rows sit at y 0, -100, -200. Rows whose index is past the data
        // count are hidden.
        for (int i = 0; i < RefEquipmentDataList.Count; ++i)
        {
            bool isActive = (i <= UserEquipmentDataList.Count - 1) ? true : false;

            RefEquipmentDataList[i].gameObject.transform.parent = NowEquipmentListData.ScrollListData.WrapContent.transform;

            RefEquipmentDataList[i].gameObject.SetActive(isActive);
            RefEquipmentDataList[i].gameObject.transform.localPosition = new Vector3(0.0f, yPos, 0.0f);

            yPos -= NowEquipmentListData.ScrollListData.WrapContent.itemSize;
        }

        NowEquipmentListData.ScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(UserEquipmentDataList.Count > 0);

        // 装備品が無いときの為にダミー品
        NowEquipmentListData.ScrollListData.DammyElementWidget.height = 1;

        // The scroll list gets the full data count and calls OnEquipmentElementVisible as rows
        // come into view, so the pool covers a longer list.
        if (UserEquipmentDataList.Count > 0)
        {
            //http://forum.unity3d.com/threads/scrollview-performance-issues-with-lots-of-elements.157568/
            NowEquipmentListData.ScrollListData.RefreshList(DRScrollListData.ListType.Vertical, UserEquipmentDataList.Count, OnEquipmentElementVisible, true);
        }
    }

    private void InitializeOptionBanner(bool isActiveList)
    {
        // The count passed to the banner as selectable is fixed at 20.
        PossibleSelectEquipmentNum = 20;

        RefSelectedEquipmentDataBanner.Initialize(DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Sale && RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.Equipment);

        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Sale)
        {
            RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(this.PossibleSelectEquipmentNum);
        }

        // The navigator message appears only when the equipment tab is current and the user owns
        // nothing.
        if (isActiveList && this.UserEquipmentDataList.Count <= 0)
        {
            RefSelectedEquipmentDataBanner.NaviWindow.NaviWindowDataObj.SetActive(true);
            RefSelectedEquipmentDataBanner.NaviWindow.NaviTalkLabel.text = Localization.Get("Formation_Equipment_Navi_Message");
        }
        else
        {
            RefSelectedEquipmentDataBanner.NaviWindow.NaviWindowDataObj.SetActive(false);
        }
    }

    private void OnEquipmentElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // NGUI's wrap content gives negative real indices going down a vertical list, so the sign
        // is dropped before indexing.
        realIndex = Mathf.Abs(realIndex);

        DREquipmentItemData setData = elementObject.GetComponent<DREquipmentItemData>();
        if (setData == null) { return; }
        if (realIndex >= UserEquipmentDataList.Count) { return; }

        // Rows are actionable by default; equippability is checked only in attach-equipment
        // selection.
        bool canAction = true;

        if (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment)
        {
            canAction = UserEquipmentDataList[realIndex].IsCanEquip();
        }

        setData.SetEquipmentData(UserEquipmentDataList[realIndex].UserEquip, canAction, this, realIndex);

        bool isSelectSale = false;
        // A selected item shows its position in the selection plus one, so the third pick shows 3.
        // Unselected rows pass 1 with isSelectSale false.
        int selNumber = 1;
        for (int i = 0; i < this.SelectedEquipmentDataList.Count; ++i)
        {
            if (SelectedEquipmentDataList[i].ID != UserEquipmentDataList[realIndex].UserEquip.ID) { continue; }

            isSelectSale = true;
            selNumber = i + 1;
            break;
        }
        setData.SettingSelectNumber(isSelectSale, selNumber);
    }

    #endregion

    #region SettingListMethod

    /// <summary>
    /// Always replaces NowEquipmentListData. A select type matching neither case leaves both list
    /// objects as they were and sets no scroll data.
    /// </summary>
    private void SettingNowScrollData(bool isActive)
    {
        NowEquipmentListData = new EquipmentListData();

        if (!isActive)
        {
            RefPossessionEquipmentListObj.SetActive(false);
            RefSaleEquipmentListObj.SetActive(false);

            return;
        }

        switch (DRFormationDataListUIUtility.SelectType)
        {
            case DRFormationDataListUIUtility.SelectTypeID.Posession:
                RefPossessionEquipmentListObj.SetActive(true);
                RefSaleEquipmentListObj.SetActive(false);

                NowEquipmentListData.ListObj = RefPossessionEquipmentListObj;
                NowEquipmentListData.ScrollListData = RefPossessionEquipmentListData;
                break;

            case DRFormationDataListUIUtility.SelectTypeID.Sale:
                RefPossessionEquipmentListObj.SetActive(false);
                RefSaleEquipmentListObj.SetActive(true);

                NowEquipmentListData.ListObj = RefSaleEquipmentListObj;
                NowEquipmentListData.ScrollListData = RefSaleEquipmentListData;
                break;
        }
    }

    #endregion

    #region SortMethod

    /// <summary>
    /// Called when DRSortUtility starts sorting: re-sorts the current data, rebinds the rows, then
    /// lays the list out again.
    /// </summary>
    private void EquipmentListSort()
    {
        UserEquipmentDataList =
            DRSortUtility.SortEquipmentListData(
            RefSortButtonManager.NowSortType,
            RefSortButtonManager.NowSortOrderType,
            UserEquipmentDataList,
            false,
            out InstanceEquipmentFilterDataDictionary,
            RefSortButtonManager.NowEquipmentSkillType);

        RefreshEquipmentListData();
        InitializeListData();
    }

    #endregion

    #endregion

    #region Class

    /// <summary>
    /// Pairs the visible list root with its scroll data.
    /// </summary>
    public class EquipmentListData
    {
        public GameObject ListObj;

        public DRScrollListData ScrollListData;
    }

    #endregion

}
