/*
 * Runs the equipment select scene. On start it picks the normal or sale scroll list from
 * DREquipmentSelectUIUtility.ListType, then loads the user's equipment checked against the attach
 * target unit and sorts it with the saved sort settings. A fixed pool of DREquipmentItemData rows
 * is then bound to that list through the wrap callback. The items picked for sale live in
 * SelectedEquipmentDataList, and after each change that list instance is assigned to
 * DRTemporaryGameData.FormationEquipmentData and the banner is updated. The scroll position is
 * saved every frame. On a fresh start it is restored by a delayed tween while the panel stays
 * hidden. The sort delegate and drag notifications are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREquipmentSelectManager : MonoBehaviour
{
    /// <summary>
    /// スライド・フェードUIデータ.
    /// </summary>
    public DRUIMoveSceneStart RefSlideFadeUIData;

    /// <summary>
    /// シーン制御オブジェ.
    /// </summary>
    public DRSceneChange RefSceneChange;

    /// <summary>
    /// 選択済み装備アイテムデータバナー.
    /// </summary>
    public DRSelectedEquipmentDataBanner RefSelectedEquipmentDataBanner;

    /// <summary>
    /// ソート機能のクラス.
    /// </summary>
    public DRSortButtonManager RefSortButtonManager;

    /// <summary>
    /// タイトルラベル
    /// </summary>
    public UILabel RefTitleLabel;

    /// <summary>
    /// 装備売却ポップアップオブジェ.
    /// </summary>
    public GameObject RefSaleEquipmentPopUpObj;

    /// <summary>
    /// 装備がない場合に表示するオブジェ.
    /// </summary>
    public Transform RefNoEquipmentNaviTransform;

    /// <summary>
    /// 非売却時のリスト用オブジェ.
    /// </summary>
    public GameObject RefNormalEquipmentListObj;

    /// <summary>
    /// 売却時のリスト用オブジェ.
    /// </summary>
    public GameObject RefSaleEquipmentListObj;

    /// <summary>
    /// 非売却用リストデータ.
    /// </summary>
    public DRScrollListData RefNormalEquipmentListData;

    /// <summary>
    /// 売却用リストデータ.
    /// </summary>
    public DRScrollListData RefSaleEquipmentListData;

    /// <summary>
    /// リストスクロールさせるTween.
    /// </summary>
    public DRSimpleTween RefListScrollTween;

    /// <summary>
    /// Its alpha is held at 0 while the saved scroll position is being restored.
    /// </summary>
    public UIPanel RefPanel;



    /// <summary>
    /// ユーザーの所持している装備の数.
    /// </summary>
    int EquipmentListCount;

    /// <summary>
    /// 装備可能な数でソートを行うかどうか.
    /// </summary>
    bool IsUseEquippableSort;

    /// <summary>
    /// Scroll bar value saved on the previous visit; used as the restore tween's destination.
    /// </summary>
    float _targetScrollValue;

    /// <summary>
    /// True from a fresh scene start until the tween value comes within 0.001 of the target.
    /// </summary>
    bool _hidePanel;

    /// <summary>
    /// リストだけ上記UI が動くかどうか.
    /// </summary>
    bool IsListOnlySlideMove;

    /// <summary>
    /// シーンで生成する装備データリスト.
    /// </summary>
    public List<DREquipmentItemData> RefEquipmentDataList = new List<DREquipmentItemData>();

    /// <summary>
    /// 固有フィルターID格納用辞書.
    /// </summary>
    [HideInInspector]
    public Dictionary<long, bool> InstanceEquipmentFilterDataDictionary = new Dictionary<long, bool>();

    /// <summary>
    /// ユーザーが持つ装備リスト.
    /// </summary>
    List<DRData.DRDataEquipmentManager.DREquipData> UserEquipmentDataList = new List<DRData.DRDataEquipmentManager.DREquipData>();

    /// <summary>
    /// 選択した売却用装備リスト.
    /// </summary>
    List<DRData.DRDataUserEquipment> SelectedEquipmentDataList = new List<DRData.DRDataUserEquipment>();

    /// <summary>
    /// リスト情報プロパティ.
    /// </summary>
    public EquipmentListData NowEquipmentListData { get; protected set; }

    /// <summary>
    /// Set to 20 in InitializeOptionBanner, the same cap the rows enforce.
    /// </summary>
    public int PossibleSelectEquipmentNum { get; protected set; }

    void Update()
    {
        if (NowEquipmentListData == null)
        {
            return;
        }

        // Saved each frame so the last value before leaving is kept for the next visit. Saving
        // stops once OnDisable clears NowEquipmentListData.
        DRTemporaryGameData.FormationEquipmentData.PreviousScrollValue = NowEquipmentListData.ScrollListData.ListScrollBar.value;
    }

    /// <summary>
    /// Must stay paired with OnDisable, so sort requests only reach this manager while it is
    /// enabled.
    /// </summary>
    void OnEnable()
    {
        // ドラッグ開始時のイベントをスクロールバーから取得して追加.
        DRSortUtility.AddStartSortingListDelegate(EquipmentListSort);
        RefNormalEquipmentListData.AddDragNotification();
        RefSaleEquipmentListData.AddDragNotification();
    }

    void OnDisable()
    {
        // ドラッグ開始時のイベントを削除.
        DRSortUtility.RemoveStartSortingListDelegate(EquipmentListSort);
        RefNormalEquipmentListData.RemoveDragNotification();
        RefSaleEquipmentListData.RemoveDragNotification();
        // Clearing this stops Update from overwriting the saved scroll value while the object is
        // disabled.
        NowEquipmentListData = null;
    }

    void OnStartScene()
    {
        // Equippable-first sorting applies only when attaching to a known unit. Initialize sets
        // the same value again for the attach list.
        IsUseEquippableSort = (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment &&
            DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData != null);
        IsListOnlySlideMove = false;
        NowEquipmentListData = null;

        // Coming back from the detail screen skips Initialize and the scroll restore. Only the
        // current list reference is rebuilt and the slide-in restarted.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "EquipmentDetailScene")
        {
            bool isSaleList = (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.EquipmentSale);
            NowEquipmentListData = new EquipmentListData();
            NowEquipmentListData.ListObj = isSaleList ? RefSaleEquipmentListObj : RefNormalEquipmentListObj;
            NowEquipmentListData.ScrollListData = isSaleList ? this.RefSaleEquipmentListData : this.RefNormalEquipmentListData;
            RefSlideFadeUIData.SortingAdditionalUIDataHeight();
            RefSlideFadeUIData.StartMoveUI();
        }
        else
        {
            // Both non-sale list types share the normal list object.
            switch (DREquipmentSelectUIUtility.ListType)
            {
                case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
                case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:
                    this.RefNormalEquipmentListObj.SetActive(true);
                    this.RefSaleEquipmentListObj.SetActive(false);
                    NowEquipmentListData = new EquipmentListData();
                    NowEquipmentListData.ListObj = RefNormalEquipmentListObj;
                    NowEquipmentListData.ScrollListData = this.RefNormalEquipmentListData;

                    break;
                case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
                    this.RefNormalEquipmentListObj.SetActive(false);
                    this.RefSaleEquipmentListObj.SetActive(true);
                    NowEquipmentListData = new EquipmentListData();
                    NowEquipmentListData.ListObj = RefSaleEquipmentListObj;
                    NowEquipmentListData.ScrollListData = this.RefSaleEquipmentListData;

                    break;
            }

            // NowEquipmentListData must be set first, because InitializeListData parents the rows
            // under its WrapContent.
            Initialize();

            _targetScrollValue = DRTemporaryGameData.FormationEquipmentData.PreviousScrollValue;
            // Hidden so the rows are not seen while the scroll bar tweens up from 0.
            RefPanel.alpha = 0f;
            _hidePanel = true;
            float delay = 0.1f;
            // The method name comes from a delegate rather than a typed string.
            Invoke(new System.Action(MoveScrollBar).Method.Name, delay);
        }
    }

    void MoveScrollBar()
    {
        float startValue = 0f;
        float targetValue = _targetScrollValue;
        float lateTime = 0.85f;
        // Stops any running tween before starting another from 0 to the saved value over 0.85.
        RefListScrollTween.StopTween();
        RefListScrollTween.StartTween(startValue, targetValue, lateTime, OnUpdateTween);
    }

    void OnUpdateTween(float value)
    {
        NowEquipmentListData.ScrollListData.ListScrollBar.value = value;

        // For example, with a target of 0.4 the panel appears once the value lies between 0.399
        // and 0.401.
        if (_hidePanel && Mathf.Abs(_targetScrollValue - value) < 0.001f)
        {
            RefPanel.alpha = 1f;
            _hidePanel = false;
        }
    }

    /// <summary>
    /// 戻るボタンが押されたら遷移させるためのメソッド.
    /// </summary>
    public void OnBackButtonClick()
    {
        // Back presses are ignored while the sort window is open.
        if (RefSortButtonManager.IsOpenSortWindow())
        {
            // ソートウィンドウが開かれている場合はリターン.
            return;
        }

        // 一部のケースの場合以下の条件より優先される、dataをクリアしてはならないケースが存在するため、if文で分岐.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "AttachEquipScene" &&
            (DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData != null ||
             DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData != null))
        {
            // Going back to the attach scene keeps the selected equipment or target unit for that
            // scene.
            DRCommonUIUtility.ChangeScene("AttachEquipScene", RefSlideFadeUIData);
        }
        else if (!string.IsNullOrEmpty(DRTemporaryGameData.FormationEquipmentData.GetBackSceneName()))
        {
            // Otherwise the stored back scene is used, and when none is stored the formation top
            // scene opens.
            DRTemporaryGameData.FormationEquipmentData.ChangeBackScene(RefSlideFadeUIData);
        }
        else
        {
            DRCommonUIUtility.ChangeScene("FormationTopScene", RefSlideFadeUIData);
        }
    }

    /// <summary>
    /// 装備売却ボタン押下処理.
    /// </summary>
    public void OnEquipmentSaleButton()
    {
        // The popup is created under this manager and given a reference back to it.
        var settingObj = DRUtility.Instantiate(this.RefSaleEquipmentPopUpObj, gameObject.transform);
        var settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = settingObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0f, 5f);
        DRPopUpEquipmentSaleManager popUpManager = settingObj.GetComponent<DRPopUpEquipmentSaleManager>();
        popUpManager.Settings = settings;
        popUpManager.EquipmentSelectManager = this;
        DRPopUpUtility.Add(settings);
    }


    /// <summary>
    /// 売却用装備選択のリセット処理.
    /// </summary>
    public void OnSelectedEquipmentResetButton()
    {
        // Reset only acts in the sale list.
        if (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.EquipmentSale)
        {
            SelectedEquipmentDataList.Clear();
            // The same list instance is assigned to the shared data, so both names refer to one
            // list.
            DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;
            RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(PossibleSelectEquipmentNum);
            RefreshEquipmentListData();
        }
    }

    /// <summary>
    /// 既に売却用リストに加えた装備かどうかをチェックする.
    /// </summary>
    /// <returns>The added sale equipment data list.</returns>
    /// <param name="equipmentData">.</param>
    public bool CheckAddedSaleEquipmentDataList(DRData.DRDataUserEquipment equipmentData)
    {
        // Contains uses the item type's default equality, not the ID match used when numbering
        // badges.
        if (SelectedEquipmentDataList.Count <= 0)
        {
            return false;
        }

        return SelectedEquipmentDataList.Contains(equipmentData);
    }

    /// <summary>
    /// 売却用リストに装備を加える処理.
    /// </summary>
    /// <param name="equipmentData">.</param>
    public int AddSaleEquipmentData(DRData.DRDataUserEquipment equipmentData)
    {
        // No duplicate check is made here; the row checks CheckAddedSaleEquipmentDataList first.
        // The returned count is the new item's 1-based position.
        SelectedEquipmentDataList.Add(equipmentData);
        DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;
        RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(PossibleSelectEquipmentNum);
        return SelectedEquipmentDataList.Count;
    }

    /// <summary>
    /// 選択済み装備データを売却用リストから除く.
    /// </summary>
    /// <returns>The selected sale equipment.</returns>
    /// <param name="equipmentData">Equipment data.</param>
    public int RemoveSelectedSaleEquipment(DRData.DRDataUserEquipment equipmentData)
    {
        // Later items shift down one place, so their badge numbers drop by one after the refresh.
        SelectedEquipmentDataList.Remove(equipmentData);
        DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList = SelectedEquipmentDataList;
        RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(PossibleSelectEquipmentNum);
        return SelectedEquipmentDataList.Count;
    }

    public int GetSelectedSaleEquipmentDataNum()
    {
        return SelectedEquipmentDataList.Count;
    }

    public void ReCreateEquipmentList()
    {
        // Only the list slides in this time. InitializeListData resets the flag when it finishes.
        IsListOnlySlideMove = true;
        Initialize();
    }

    /// <summary>
    /// 装備リストの再設定.
    /// </summary>
    public void RefreshEquipmentListData()
    {
        bool isMatches = false;

        // Rebinds every pooled row to the data at its stored index, recomputing equippability and
        // the sale badge.
        for (int i = 0; i < RefEquipmentDataList.Count; i++)
        {
            int tempIndex = RefEquipmentDataList[i].GetNowIndex();

            // Rows whose index is past the end are left as they are; with 3 items, a row holding
            // index 5 is skipped.
            if (tempIndex > UserEquipmentDataList.Count - 1)
            {
                continue;
            }

            // Outside the attach list every item counts as equippable.
            bool isEquippable = (DREquipmentSelectUIUtility.ListType != DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment ||
                UserEquipmentDataList[tempIndex].IsCanEquip());

            RefEquipmentDataList[i].SetEquipmentData(UserEquipmentDataList[tempIndex].UserEquip, isEquippable, this, tempIndex);

            isMatches = false;
            int selectNumber = 1;

            // Matches by ID, and the badge is the match's position plus one. With selections [A,
            // B, C], row B shows 2.
            for (int j = 0; j < SelectedEquipmentDataList.Count; j++)
            {
                if (SelectedEquipmentDataList[j].ID != UserEquipmentDataList[tempIndex].UserEquip.ID)
                {
                    continue;
                }

                isMatches = true;
                selectNumber = j + 1;
                break;
            }

            RefEquipmentDataList[i].SettingSelectNumber(isMatches, selectNumber);
        }
    }


    /// <summary>
    /// 初期化.
    /// </summary>
    void Initialize()
    {
        // RefSceneChange.NextSceneNameに引数で受け取った値を格納.
        RefSceneChange.NextSceneName = DREquipmentSelectUIUtility.PreviousSceneName;

        // PageTitleNameからタイトル名を取得し、RefTitleLabelに設定.
        RefTitleLabel.text = Localization.Get(DREquipmentSelectUIUtility.PageTitleName);

        // Non-attach lists are checked with no unit. The attach list is checked against the target
        // unit's base, or against null when there is no target.
        if (DREquipmentSelectUIUtility.ListType != DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment)
        {
            DRData.DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(null);
        }
        else
        {
            IsUseEquippableSort = !(DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData == null);

            var unit = (DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData != null ?
                DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData.PlayerUnitBase : null);

            DRData.DRDataManager.Instance.EquipmentManager.CheckedUserEquipments(unit);
        }

        UserEquipmentDataList = DRData.DRDataManager.Instance.EquipmentManager.GetCheckedUserEquipmentList();

        // The sort key, order and skill filter are restored from the values saved for the
        // equipment list.
        RefSortButtonManager.NowSortType = DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.EquipmentList);
        RefSortButtonManager.NowSortOrderType = DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.EquipmentList);

        RefSortButtonManager.NowEquipmentSkillType = DRSortUtility.GetSaveEquipmentSkillType();

        // Sorting also rebuilds the filter dictionary through the out parameter, replacing the
        // instance the rows read from.
        UserEquipmentDataList = DRSortUtility.SortEquipmentListData(RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, UserEquipmentDataList, IsUseEquippableSort, out InstanceEquipmentFilterDataDictionary, RefSortButtonManager.NowEquipmentSkillType);

        EquipmentListCount = UserEquipmentDataList.Count;

        // Selections are kept only when coming back from the detail scene. Otherwise both this
        // list and the shared sale list are emptied.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "EquipmentDetailScene")
        {
            SelectedEquipmentDataList.Clear();
            DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Clear();
        }

        InitializeListData();
        // The banner is set up after the list so its counts reflect the cleared or kept selection.
        InitializeOptionBanner();
    }

    void InitializeListData()
    {
        // The slide set is reset, and the no-equipment navigation waits off-screen at x 800. It
        // only slides to 0 when the list is empty.
        RefSlideFadeUIData.InitializeMoveUI();
        RefNoEquipmentNaviTransform.localPosition = new Vector3(800f, 0f, 0f);
        bool isEmpty = (EquipmentListCount <= 0);

        if (isEmpty)
        {
            RefSlideFadeUIData.AddMoveUI(RefNoEquipmentNaviTransform.gameObject, false, new Vector3(800f, 0f, 0f), new Vector3(0f, 0f, 0f), RefNoEquipmentNaviTransform.gameObject, string.Empty, null);
        }

        // Sort buttons are disabled when there is nothing to sort.
        RefSortButtonManager.SetSortButtonEnable(!isEmpty);

        float tempY = 0;

        // Every pooled row is moved under the current list's wrap content. Rows past the data
        // count are hidden and get no slide-in.
        for (int i = 0; i < RefEquipmentDataList.Count; i++)
        {
            bool isValidIndex = (i <= UserEquipmentDataList.Count - 1);
            RefEquipmentDataList[i].gameObject.transform.parent = NowEquipmentListData.ScrollListData.WrapContent.transform;
            RefEquipmentDataList[i].gameObject.SetActive(isValidIndex);

            if (isValidIndex)
            {
                Transform tempTransform = RefEquipmentDataList[i].RefTweenParentTransform;
                // Each row's tween parent slides from x 800 to 0 at its own height.
                Vector3 tempOriginalVector = new Vector3(800, tempTransform.localPosition.y, 0.0f);
                Vector3 tempTargetVector = new Vector3(0.0f, tempTransform.localPosition.y, 0.0f);
                RefSlideFadeUIData.AddMoveUI(RefEquipmentDataList[i].RefTweenParentTransform.gameObject, false, tempOriginalVector, tempTargetVector, RefEquipmentDataList[i].gameObject, "OnFinishSlideInMove", RefEquipmentDataList[i].gameObject.transform);
            }

            // Rows stack downward by itemSize, so row i sits at y = -i * itemSize; with itemSize
            // 120 the third row is at -240.
            RefEquipmentDataList[i].gameObject.transform.localPosition = new Vector3(0, tempY, 0);
            tempY -= NowEquipmentListData.ScrollListData.WrapContent.itemSize;
        }

        NowEquipmentListData.ScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(UserEquipmentDataList.Count > 0);
        NowEquipmentListData.ScrollListData.DammyElementWidget.height = 1;

        if (UserEquipmentDataList.Count > 0)
        {
            // OnEquipmentElementVisible is the callback that binds data whenever a pooled row
            // shows a new index.
            NowEquipmentListData.ScrollListData.RefreshList(DRScrollListData.ListType.Vertical, UserEquipmentDataList.Count, OnEquipmentElementVisible, true, false);
        }

        RefSlideFadeUIData.SortingAdditionalUIDataHeight();

        // The whole scene UI slides in on a normal start, but only the list when
        // ReCreateEquipmentList triggered the rebuild.
        if (!IsListOnlySlideMove)
        {
            RefSlideFadeUIData.StartMoveUI();
        }
        else
        {
            RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
        }

        IsListOnlySlideMove = false;
    }

    void InitializeOptionBanner()
    {
        PossibleSelectEquipmentNum = 20;
        // The banner gets sale mode only for the EquipmentSale list, and only that list is given
        // the selection cap.
        RefSelectedEquipmentDataBanner.Initialize((DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.EquipmentSale));

        switch (DREquipmentSelectUIUtility.ListType)
        {
            case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
                
                break;
            case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
                RefSelectedEquipmentDataBanner.SettingSaleEquipmentDataBanner(PossibleSelectEquipmentNum);
                break;
            case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:
                
                break;
        }
    }

    void OnEquipmentElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // The wrap callback can report negative indices for a vertical list, so the absolute value
        // is used as the data index.
        realIndex = Mathf.Abs(realIndex);

        DREquipmentItemData tempItemData = elementObject.GetComponent<DREquipmentItemData>();

        if (tempItemData == null)
        {
            return;
        }

        // Indices past the data leave the row unchanged.
        if (realIndex >= UserEquipmentDataList.Count)
        {
            return;
        }

        bool isEquippable = true;

        if (DREquipmentSelectUIUtility.ListType == DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment)
        {
            isEquippable = UserEquipmentDataList[realIndex].IsCanEquip();
        }

        tempItemData.SetEquipmentData(UserEquipmentDataList[realIndex].UserEquip, isEquippable, this, realIndex);
        // A recycled row needs its slide-in position refreshed after moving.
        RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);

        bool isMatches = false;
        int selectNumber = 1;

        // Same ID-based numbering as RefreshEquipmentListData, so a scrolled-in row shows the same
        // badge as a refreshed one.
        for (int i = 0; i < SelectedEquipmentDataList.Count; i++)
        {
            if (SelectedEquipmentDataList[i].ID != UserEquipmentDataList[realIndex].UserEquip.ID)
            {
                continue;
            }

            isMatches = true;
            selectNumber = i + 1;
            break;
        }

        tempItemData.SettingSelectNumber(isMatches, selectNumber);
    }

    /// <summary>
    /// リストソート処理.
    /// </summary>
    void EquipmentListSort()
    {
        // After sorting, the rows are rebound in place, and their stored indices now point into
        // the new order.
        UserEquipmentDataList = DRSortUtility.SortEquipmentListData(RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, UserEquipmentDataList, IsUseEquippableSort, out InstanceEquipmentFilterDataDictionary, RefSortButtonManager.NowEquipmentSkillType);
        RefreshEquipmentListData();
    }

    /// <summary>
    /// Pairs the active list object with its scroll data so the other methods do not branch on the
    /// list type again.
    /// </summary>
    public class EquipmentListData
    {
        public GameObject ListObj;
        public DRScrollListData ScrollListData;
    }
}
