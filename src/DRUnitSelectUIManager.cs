/*
 * Builds and runs the scrolling unit grid shared by the party, support, synthesis base and
 * material, evolution, equipment, sale, owned-unit and encyclopedia screens, chosen through
 * DRFormationDataListUIUtility. Initialize writes the sort settings, filters and sorts owned units
 * or encyclopedia entries into one flat list, and cuts that list into rows of five. InitializeUI
 * then picks one of five list containers, and InitializeListData builds or reuses row objects that
 * wrap callbacks bind to rows of data. Selections are mirrored into DRTemporaryGameData, while
 * stack, evolution and new-unit caches survive transitions until Initialize(true).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRUnitSelectUIManager : MonoBehaviour
{
    // Inspectorで初期化
    public GameObject            RefOptionDarkObj;               // 暗くするやつ（オプション表示時）
    public GameObject            RefCostUIObj;                   // コスト計算表示
    public GameObject            RefFormationButtonsObj;
    public UILabel               RefTitleLabel;                  // 画面タイトル
    /// <summary>
    /// Its NextSceneName is overwritten on each Initialize with the previous scene recorded in
    /// DRFormationDataListUIUtility, and BackScene also sets its fade type before triggering the
    /// change.
    /// </summary>
    public DRSceneChange         RefSceneChange;                 // シーン情報
    /// <summary>
    /// Passed to every row when it binds unit data, and to the scene change made by the OK button.
    /// </summary>
    public DRUIMoveSceneStart    RefSlideFadeUIData;             // シーン移動の際にスライドさせるUI情報

    /// <summary>
    /// InitializeUI initializes it with this manager and the tab manager. It also hosts the
    /// navigation window used for the empty-list message, the party list refreshed by
    /// RefreshPartyUnit and the support unit menu checked by BackScene.
    /// </summary>
    public DRSelectedUnitDataBanner SelectedUnitDataBanner;      // リーダーバナー周りのスクリプト
    /// <summary>
    /// Prefab that CreateUnitSalePopup instantiates under this object each time the sale button is
    /// pressed.
    /// </summary>
    public GameObject               RefUnitSalePopUpObj;         // ユニット売却用ポップアップのオブジェクト

    /// <summary>
    /// Its SortButtonManager holds the list type, sort key and order that every sorting call here
    /// reads; SettingSortData writes them during Initialize.
    /// </summary>
    public SortData RefSortWindowData;                           // ソート周りのデータ

    /// <summary>
    /// The selected tab decides the filtering in CheckListUnit, whether the history list is used,
    /// whether stacking applies, and whether InitializeUI stops early for the equipment tab.
    /// </summary>
    public DRFormationListTabManager RefListTabManager;          // ユニットリストタブの管理者

    /// <summary>
    /// After SettingNowScrollData at most one of these five parents is active; with
    /// UseScrollListType.None all of them are hidden.
    /// </summary>
    public GameObject RefNormalUnitListObj;                      // 右側に出す、通常のユニットを表示するリストの親オブジェクト
    public GameObject RefSelectUnitListObj;                      // 右側に出す、ユニットを選択できるリストの親オブジェクト
    public GameObject RefPartyUnitListObj;                       // 右側に出す、パーティ内のユニットリストの親オブジェクト
    public GameObject RefEquipmentUnitListObj;                   // 右側に出す、装備対象ユニットを表示するリストの親オブジェクト
    public GameObject RefPossessionUnitListObj;                  // 右側に出す、タブ式のユニットを表示するリストの親オブジェクト

    /// <summary>
    /// OnEnable and OnDisable dereference all five of these scroll list references, so each must be
    /// assigned before the component is enabled.
    /// </summary>
    public DRScrollListData RefNormalUnitListData;               // 選択するほうのユニットを表示するリストのデータ
    public DRScrollListData RefSelectUnitListData;               // 選択済みのユニットを表示するリストのデータ
    public DRScrollListData RefPartyUnitListData;                // パーティ内のユニットデータ
    public DRScrollListData RefEquipmentUnitListData;            // 装備対象リストのデータ
    public DRScrollListData RefPossessionUnitListData;           // 所持ユニットリストのデータ

    public DRUnitIconGroupData RefUnitIconGroupData;             // ユニットアイコンをまとめる元のデータ
    public DRSortButtonManager RefSortButtonManager;             // ソートボタンのマネージャ

    /// <summary>
    /// Initialize resets the unit-list selection in DRTemporaryGameData only when this is false,
    /// and both data builders set it back to false, so a true value lasts only until the next
    /// rebuild.
    /// </summary>
    public bool UnitListDataSave; // ユニットリストの情報を保持しておくか

    [HideInInspector]
    public Dictionary<long, bool> InstanceUnitFilterDataDictionary = new Dictionary<long, bool>();

    [HideInInspector]
    public Dictionary<long, bool> BaseUnitFilterDataDictionary = new Dictionary<long, bool>();

    /// <summary>
    /// Flat, filtered and sorted list of owned units for the current screen;
    /// instanceUnitGroupDictionary slices it into rows.
    /// </summary>
    private List<DRData.DRDataPlayerUnitInstance> instanceUnitDataList = new List<DRData.DRDataPlayerUnitInstance>(); // ユニットデータリスト
    private List<DRData.DRDataEncyclopediaEntry> baseUnitDataList = new List<DRData.DRDataEncyclopediaEntry>();       // 図鑑ユニットデータリスト

    /// <summary>
    /// Keys run from 0 to unitGroupDataListCount - 1, each holding at most five units;
    /// SettingInstanceUnitGroup rebuilds it whenever the flat list changes.
    /// </summary>
    private Dictionary<int, List<DRData.DRDataPlayerUnitInstance>> instanceUnitGroupDictionary = new Dictionary<int, List<DRData.DRDataPlayerUnitInstance>>(); // ユニットデータリストから、各WrapContentの粒に出るユニットデータのリストを辞書に
    /// <summary>
    /// Same row slicing for encyclopedia entries, rebuilt by SettingBaseUnitGroup.
    /// </summary>
    private Dictionary<int, List<DRData.DRDataEncyclopediaEntry>> baseUnitGroupDictionary       = new Dictionary<int, List<DRData.DRDataEncyclopediaEntry>>();       // 図鑑の辞書

    /// <summary>
    /// Order matters: OnSelectUnitRemoveButton deselects the unit of the last entry first. Cleared
    /// by the reset button, by ReplaceUnitList and by Initialize(true).
    /// </summary>
    private List<long> selectedUnitIDList = new List<long>();       // 既に選択されたユニットデータリスト
    /// <summary>
    /// Keyed by base unit ID, not instance ID. UnitStack writes an entry once per base and keeps
    /// it, so the first decision for a base holds until Initialize(true) clears it; UnitStackOff
    /// can only turn an existing entry off.
    /// </summary>
    private Dictionary<long, bool> stackUnitDictionary = new Dictionary<long, bool>(); // ユニット（基本データ）のスタック有無判定辞書

    // 回すのは一度なんだけど、元が辞書型なので、取り出しようにwhileが回る
    // で、ただでさえ回数少なくてもいいのに不要に多くなってるっぽいので、一時的にチェックできるように
    // 同じ処理を回数が多くならないように
    private HashSet<long> AddListUnitCheckHashSet           = new HashSet<long>();
    /// <summary>
    /// Only SetUnitDataIsSelectFrame writes it; each call overwrites the one ID and flag instead of
    /// accumulating.
    /// </summary>
    private SelectUnitData SingleSelectUnitData             = new SelectUnitData();                                     // 単体用の選択ユニットデータ

    private UnitListData nowUnitListData; // 現在使っているユニットリストデータ
    /// <summary>
    /// SettingNowScrollData replaces it with a new object on each call. It is null before the first
    /// InitializeUI, and its ScrollListData stays null for UseScrollListType.None, which makes
    /// Update return early.
    /// </summary>
    public  UnitListData NowUnitListData  { get { return this.nowUnitListData; } protected set { this.nowUnitListData = value; } }

    /// <summary>
    /// InitializeUI sets 5 for material selection and 20 for sale; other UI types leave the
    /// previous value.
    /// </summary>
    public int PossibleSelectUnitNum { get; protected set; }                                                    // 選択できるリストの最大数

    /// <summary>
    /// Keyed by unit ID: instance IDs for owned units, entry IDs for the encyclopedia. The data
    /// builders seed a null entry per listed ID, and both Initialize and OnFinishScene empty it.
    /// </summary>
    private Dictionary<long, Texture> cacheUnitIconTexture          = new Dictionary<long, Texture>();          // 既に読み込んだユニットアイコンテクスチャを保持するハッシュ
    /// <summary>
    /// Row objects are instantiated only on the first InitializeListData; afterwards they are only
    /// reparented, repositioned and shown or hidden, and nothing here destroys them.
    /// </summary>
    private List<DRUnitIconGroupData> unitGroupDataList             = new List<DRUnitIconGroupData>();          // アイコンデータのリスト（使いまわしている）
    /// <summary>
    /// Rows the current data needs, ceil(units / 5); for example 23 units give 5 rows.
    /// </summary>
    private int unitGroupDataListCount;                                                                         // データリストの回数（ここでのリストは、一行５つのユニットの並びをまとめたグループで一つのリスト）
    /// <summary>
    /// SettingNowScrollData sets this to 8, and it runs before InitializeListData whenever
    /// InitializeUI runs, so the value 10 applies only if the list is first built without
    /// InitializeUI.
    /// </summary>
    private int startCreateUnitGroupDataNum         = 10;                                                       // 一番最初に作るユニットアイコンの数

    /// <summary>
    /// Collects units flagged new while the list is built; OnFinishScene clears the new flag on
    /// each of them.
    /// </summary>
    private Dictionary<long, DRData.DRDataPlayerUnitInstance> newUnitDictionary     = new Dictionary<long, DRData.DRDataPlayerUnitInstance>();      // NEW表示ユニットのUnitID含む辞書
    /// <summary>
    /// Per instance ID, the result of CheckPossibleEvolution; filled on demand by
    /// GetUnitEvolutionStatus.
    /// </summary>
    private Dictionary<long, bool> unitEvolutionStatusDictionary                    = new Dictionary<long, bool>();                               // ユニットの進化可能有無辞書
    /// <summary>
    /// Per evolution table ID, whether owned units can cover at least one recipe of that table.
    /// </summary>
    private Dictionary<long, bool> unitEvolutionTableStatusDictionary               = new Dictionary<long, bool>();                               // 進化テーブルの進化可能有無辞書
    /// <summary>
    /// The wrap callbacks receive only a row GameObject, so this maps its instance ID to the row
    /// component; InitializeListData rebuilds it each time.
    /// </summary>
    private Dictionary<int, DRUnitIconGroupData> GroupDataDictionary                = new Dictionary<int, DRUnitIconGroupData>();

    #region UnityUpdate
    void Update()
    {
        // Each frame the current list's scroll position is stored as the unit-detail scroll value;
        // nothing is stored while no list or no scroll data is selected.
        if (this.NowUnitListData == null)
        {
            return;
        }
        if (this.NowUnitListData.ScrollListData == null)
        {
            return;
        }
        DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(this.NowUnitListData.ScrollListData.ListScrollBar.value, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
    }

    void OnEnable()
    {
        // Registers ReplaceUnitList so a sort started elsewhere re-sorts this list, and enables
        // drag notification on all five lists. OnDisable removes the same delegate and
        // notifications, so the two methods must stay paired.
        DRSortUtility.AddStartSortingListDelegate(this.ReplaceUnitList);
        RefNormalUnitListData.AddDragNotification();
        RefSelectUnitListData.AddDragNotification();
        RefPartyUnitListData.AddDragNotification();
        RefEquipmentUnitListData.AddDragNotification();
        RefPossessionUnitListData.AddDragNotification();
    }

    void OnDisable()
    {
        DRSortUtility.RemoveStartSortingListDelegate(this.ReplaceUnitList);
        RefNormalUnitListData.RemoveDragNotification();
        RefSelectUnitListData.RemoveDragNotification();
        RefPartyUnitListData.RemoveDragNotification();
        RefEquipmentUnitListData.RemoveDragNotification();
        RefPossessionUnitListData.RemoveDragNotification();
    }

    void OnFinishScene()
    {
        // Clears the new mark on every unit shown as new while this screen lived, then drops the
        // cached textures. newUnitDictionary itself is not emptied here; Initialize(true) does
        // that.
        List<DRData.DRDataPlayerUnitInstance> keyList = new List<DRData.DRDataPlayerUnitInstance>(this.newUnitDictionary.Values);
        if (keyList != null)
        {
            for (int i = 0; i < keyList.Count; ++i)
            {
                DRData.DRDataManager.Instance.UnitManager.SetPlayerUnitOwnedIsNew(keyList[i], false);
            }
        }

        this.cacheUnitIconTexture.Clear();
    }
    #endregion UnityUpdate

    #region PublicMethods
    /// <summary>
    /// 初期化。
    /// Start時、遷移時に共に呼ばれる
    /// </summary>
    public void Initialize(bool isStartScene = false)
    {
        this.SelectedUnitDataBanner.DisableAllOptionData();
        // Hidden here; only PartyUnitSelect turns the cost display back on in InitializeUI.
        this.RefCostUIObj.SetActive(false);

        this.cacheUnitIconTexture.Clear();
        this.AddListUnitCheckHashSet.Clear();

        // Only a start-scene initialize wipes the new, stack, selection and evolution caches; a
        // transition keeps them, so earlier stack decisions and evolution results still apply.
        if (isStartScene)
        {
            this.newUnitDictionary.Clear();
            this.stackUnitDictionary.Clear();
            this.selectedUnitIDList.Clear();
            this.unitEvolutionStatusDictionary.Clear();
            this.unitEvolutionTableStatusDictionary.Clear();
        }

        // The back target and the title come from values set by whichever screen opened this one.
        this.RefSceneChange.NextSceneName = DRFormationDataListUIUtility.PreviousSceneName;
        this.RefTitleLabel.text = Localization.Get(DRFormationDataListUIUtility.PageTitleName);
        DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();

        this.InstanceUnitFilterDataDictionary.Clear();
        this.BaseUnitFilterDataDictionary.Clear();
        if (!this.UnitListDataSave)
        {
            DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
        }

        // Read once here and reused after the rebuild to choose how the scroll position is
        // restored.
        DRFormationDataListUIUtility.SelectTypeID selectType = DRFormationDataListUIUtility.SelectType;

        // The sort settings must be written before the data builders run, because both builders
        // sort with SortButtonManager.NowSortType and NowSortOrderType.
        if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook)
        {
            // 図鑑
            this.SettingSortData(this.RefSortWindowData.DefaultPictorialBookUnitListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.PictorialBookList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.PictorialBookList), this.RefSortWindowData.PictorialBookUnitSortTypeList);
            this.InitializePictorialBook();
        }
        else
        {
            // 図鑑以外
            if (selectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase)
            {
                this.SettingSortData(DRSortUtility.ListTypeID.ReinforcedSyntheticBaseList, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.ReinforcedSyntheticBaseList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.ReinforcedSyntheticBaseList), this.RefSortWindowData.PosessionUnitSortTypeList);
            }
            else if (selectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
            {
                this.SettingSortData(DRSortUtility.ListTypeID.ReinforcedSyntheticMaterialList, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.ReinforcedSyntheticMaterialList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.ReinforcedSyntheticMaterialList), this.RefSortWindowData.PosessionUnitSortTypeList);
            }
            else
            {
                this.SettingSortData(this.RefSortWindowData.DefaultPosessionUnitListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.UnitDataList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.UnitDataList), this.RefSortWindowData.PosessionUnitSortTypeList);
            }
            this.InitializeUnitSelect();
        }


        this.RefOptionDarkObj.SetActive(false);

        // 初期化内容変更
        if (this.InitializeUI() == false)
        {
            // InitializeUI returns false only for the equipment tab; then no row objects are built
            // and no scroll position is restored.
            return;
        }
        // Must follow InitializeUI, because the rows are parented to and spaced by the wrap
        // content of the list that InitializeUI selected.
        this.InitializeListData();

        // 選択中継続ユニットがある場合はそのスクロール番号でスクロールする
        if (selectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase)
        {
            // The stored base scroll value is restored only while a base unit is still chosen.
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData != null)
            {
                this.NowUnitListData.ScrollListData.ListScrollBar.value = DRTemporaryGameData.ReinforcedSyntheticData.PreviousBaseScrollValue;
            }
        }
        else if (selectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
        {
            // The material scroll value is applied only when it is nonzero and the view does not
            // disable dragging when content fits; afterwards the stored value is reset so it is
            // applied once.
            if (this.NowUnitListData.ScrollListData.ListScrollView.disableDragIfFits == false && DRUtility.IsZeroFloat(DRTemporaryGameData.ReinforcedSyntheticData.PreviousMaterialScrollValue) == false)
            {
                this.NowUnitListData.ScrollListData.ListScrollView.ResetPosition();
                this.NowUnitListData.ScrollListData.ListScrollBar.value = DRTemporaryGameData.ReinforcedSyntheticData.PreviousMaterialScrollValue;
                DRTemporaryGameData.ReinforcedSyntheticData.ResetMaterialScrollValue();
            }

            // With no material chosen any more, selection numbers left on the reused icons by an
            // earlier selection are cleared.
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count == 0)
            {
                this.ResetUnitsSelectedNumber();
            }
        }
        else if (selectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase)
        {
            // The list is moved only when the stored evolution-base value differs from the current
            // bar value.
            if (NowUnitListData.ScrollListData.ListScrollBar.value != DRTemporaryGameData.EvolutionData.PreviousBaseScrollValue)
            {
                NowUnitListData.ScrollListData.ListScrollView.ResetPosition();
                NowUnitListData.ScrollListData.ListScrollBar.value = DRTemporaryGameData.EvolutionData.PreviousBaseScrollValue;
            }
        }
        else
        {
            // Every other select type starts at the top of the list.
            this.OnResetScrollBar();
        }
    }

    private void ResetUnitsSelectedNumber()
    {
        // Clears the selection number on every icon in every built row, active or hidden, since
        // rows are reused across rebuilds.
        for (int i = 0; i < this.unitGroupDataList.Count; ++i)
        {
            for (int j = 0; j < this.unitGroupDataList[i].RefUnitIconList.Count; j++)
            {
                this.unitGroupDataList[i].RefUnitIconList[j].ResetSelectedNumber();
            }
        }
    }

    /// <summary>
    /// ユニットを選択済みリストに加える
    /// </summary>
    /// <param name="data">ユニットデータ</param>
    /// <returns>選択済みリストに加えたユニット数（更新入れた次に入力）</returns>
    public int AddSelectedUnit(DRSelectUnitData data)
    {
        // The ID is recorded for every select type, but only material and sale selections also
        // update DRTemporaryGameData and the banner; any other type returns 0. Example: choosing a
        // third sale unit returns 3, the sale list's count after the add.
        this.selectedUnitIDList.Add(data.GetUnitData().ID);

        int addSelectNum = 0;

        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
        {
            // 素材用
            DRTemporaryGameData.ReinforcedSyntheticData.AddSelectUnitData(data.GetUnitData());
            this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();

            addSelectNum = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;
        }
        else if(DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Sale)
        {
            DRTemporaryGameData.SaleUnitData.AddSelectSaleUnitData(data.GetUnitData());
            this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();

            addSelectNum = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count;
        }
        return addSelectNum;
    }

    /// <summary>
    /// 選択済みリストから外す
    /// </summary>
    /// <param name="data">ユニットデータ</param>
    public void RemoveSelectedUnit(DRSelectUnitData data)
    {
        // With null unit data nothing is removed, but the rows are still rebound below.
        if (data.GetUnitData() != null)
        {
            this.selectedUnitIDList.Remove(data.GetUnitData().ID);

            if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect)
            {
                DRTemporaryGameData.ReinforcedSyntheticData.RemoveSelectSyntheticUnitData(data.GetUnitData());
                this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();
            }
            else if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.SaleUnitSelect)
            {
                DRTemporaryGameData.SaleUnitData.RemoveSelectSaleUnitData(data.GetUnitData());
                this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();
            }
        }
        // Rebinding every row redraws the cards from the updated selection state.
        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// 選択済みリストのリスト数を取得
    /// </summary>
    /// <returns>選択済みリストのリスト数</returns>
    public int GetSelectedUnitListCount()
    {
        // Material and sale screens count the shared DRTemporaryGameData lists, which outlive this
        // screen; any other screen counts the local ID list.
        if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect)
        {
            return DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;
        }
        else if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.SaleUnitSelect)
        {
            return DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count;
        }
        return this.selectedUnitIDList.Count;
    }

    /// <summary>
    /// 下の選択中リストから削除する際の処理
    /// </summary>
    public void OnSelectUnitRemoveButton()
    {
        // Acts only on the material screen with at least one selection, and deselects the most
        // recently chosen unit by clicking its card.
        if (DRFormationDataListUIUtility.UIType != DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect)
        {
            return;
        }
        if (this.selectedUnitIDList.Count <= 0)
        {
            return;
        }

        // Only cards in active rows are searched, so if no active card holds that ID nothing is
        // deselected, though the cancel sound still plays.
        List<DRSelectUnitData> createdUnitDataList = this.GetNowCreatedUnitDataList();
        for (int i = 0; i < createdUnitDataList.Count; ++i)
        {
            if (createdUnitDataList[i].GetUnitData().ID == this.selectedUnitIDList[this.selectedUnitIDList.Count - 1])
            {
                createdUnitDataList[i].OnMultiUnitSelectButtonClick();
                break;
            }
        }
        SysGame.Sound.PlaySE("SE_Cmn_Button_Cancel", null);
    }

    /// <summary>
    /// 選択済みリストでOKボタンが押された時
    /// </summary>
    public void OnUnitSelectOkButton()
    {
        // The chosen materials are already stored in DRTemporaryGameData, so only the scene change
        // is needed.
        DRCommonUIUtility.ChangeScene("ReinforcedSyntheticScene", this.RefSlideFadeUIData);
    }

    /// <summary>
    /// 所持情報で売却ボタンが押された時
    /// </summary>
    public void OnUnitSaleButton()
    {
        this.CreateUnitSalePopup();
    }

    /// <summary>
    /// 選択済みリストのリセットボタンが押されたとき
    /// </summary>
    public void OnSelectedUnitResetButton()
    {
        // Clears the shared list first, then the frames and numbers on the cards, then the local
        // IDs, and finally rebinds the rows so the cleared state is drawn.
        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
        {
            DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyentheticMaterialUnitData();
            DRTemporaryGameData.ReinforcedSyntheticData.ResetMaterialScrollValue();
            this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();
        }
        else if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Sale)
        {
            DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Clear();
            this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();
        }
        this.RefreshUnitDataIsSelectFrame();
        this.selectedUnitIDList.Clear();

        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// ユニットリストを再生成
    /// </summary>
    public void ReCreateUnitList(float scrollValue, bool isInitializeUI = false, bool isStackOff = false)
    {
        // The stored scroll values are reset before the rebuild. If InitializeListData, through
        // CheckSelectedUnitScrollValue, stores a new nonzero value, that value replaces
        // scrollValue below, and the material value wins over the sale value.
        DRTemporaryGameData.ReinforcedSyntheticData.ResetMaterialScrollValue();
        DRTemporaryGameData.SaleUnitData.ResetScrollValue();

        if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook)
        {
            this.InitializePictorialBook();
        }
        else
        {
            this.InitializeUnitSelect();
        }
        // Without isInitializeUI the current list container and row objects are kept and only the
        // data is rebuilt.
        if (isInitializeUI)
        {
            if (this.InitializeUI() == false)
            {
                return;
            }
        }

        // isStackOff is passed as the flag that skips row repositioning and the selected-unit
        // scroll search, so rows stay where they were.
        this.InitializeListData(isStackOff);
        if (DRUtility.IsZeroFloat(DRTemporaryGameData.ReinforcedSyntheticData.PreviousMaterialScrollValue) == false)
        {
            scrollValue = DRTemporaryGameData.ReinforcedSyntheticData.PreviousMaterialScrollValue;
        }
        else if (DRUtility.IsZeroFloat(DRTemporaryGameData.SaleUnitData.PreviousScrollValue) == false)
        {
            scrollValue = DRTemporaryGameData.SaleUnitData.PreviousScrollValue;
        }
        this.NowUnitListData.ScrollListData.ListScrollView.ResetPosition();
        this.NowUnitListData.ScrollListData.ListScrollBar.value = scrollValue;

        // Because rows were left in place, their contents are rebound here to the new data.
        if (isStackOff)
        {
            this.RefreshUnitGroupListData();
        }
    }

    /// <summary>
    /// ユニットリストの再置き換えとユニットデータの再生成
    /// </summary>
    public void ReplaceUnitList()
    {
        // Runs through the sort delegate registered in OnEnable. The selection IDs are dropped,
        // the current flat list is re-sorted with the current key and order, regrouped into rows
        // of five and rebound; unitGroupDataListCount is not recomputed here.
        this.selectedUnitIDList.Clear();
        if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook)
        {
            this.baseUnitDataList = DRSortUtility.SortPlayerUnitListData(this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.baseUnitDataList, out this.BaseUnitFilterDataDictionary);
            this.SettingBaseUnitGroup();
        }
        else
        {
            if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase)
            {
                this.instanceUnitDataList = DRSortUtility.SortPlayerUnitListData(DRSortUtility.ListTypeID.ReinforcedSyntheticBaseList, this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.instanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
            }
            else if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
            {
                this.instanceUnitDataList = DRSortUtility.SortPlayerUnitListData(DRSortUtility.ListTypeID.ReinforcedSyntheticMaterialList, this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.instanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
            }
            else
            {
                this.instanceUnitDataList = DRSortUtility.SortPlayerUnitListData(DRSortUtility.ListTypeID.UnitDataList, this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.instanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
            }
            this.SettingInstanceUnitGroup();
        }


        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// 選択中パーティのデータを変更する際の処理
    /// </summary>
    /// <param name="partyData">パーティ情報の種類</param>
    public void ChangeSelectPartyData(DRData.DRDataParty partyData, bool isForceChange = false)
    {
        // Choosing the party that is already focused does nothing unless isForceChange is set.
        if (partyData == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData && isForceChange == false)
        {
            return;
        }

        DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = partyData;
        // The highlighted party slot and the highlighted list card belonged to the previous party,
        // so both are cleared before the list and party views are refreshed.
        if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null)
        {
            DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().SwitchUnitSelectFrame(false);
            DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
        }

        if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null)
        {
            this.RefreshUnitDataIsSelectFrame();
            DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
        }

        this.RefreshListUnit();
        this.RefreshPartyUnit();
    }

    /// <summary>
    /// 現在使っているユニットリストの中身をリフレッシュ
    /// </summary>
    public void RefreshListUnit()
    {
        // Only cards in active rows are refreshed.
        List<DRSelectUnitData> createdUnitDataList = this.GetNowCreatedUnitDataList();
        for (int i = 0; i < createdUnitDataList.Count; ++i)
        {
            createdUnitDataList[i].RefreshUnitOptionData();
        }
    }

    /// <summary>
    /// 編成リストの中身をリフレッシュ
    /// </summary>
    public void RefreshPartyUnit()
    {
        this.SelectedUnitDataBanner.SoloPartyBanner.SelectPartyListManager.RefreshPartyListData();
    }

    /// <summary>
    /// シーン遷移
    /// </summary>
    public void BackScene()
    {
        // Back input is ignored while the sort window is open; while the support unit menu is
        // open, it closes that menu instead of leaving.
        if (this.RefSortWindowData.SortButtonManager.IsOpenSortWindow() == true)
        {
            return;
        }

        if (this.SelectedUnitDataBanner.SelectSupportUnitMenu.SelectUnitMenuObj.activeSelf == true)
        {
            this.SelectedUnitDataBanner.SelectSupportUnitMenu.UnitMenuManager.OnReturnButton();
        }
        else
        {
            // The quest sortie confirmation scene gets a normal fade, and every other destination
            // a dark fade.
            this.RefSceneChange.FadeType = this.RefSceneChange.NextSceneName == "QuestSortieConfirmationScene" ? DRFadeManager.FadeType.Normal : DRFadeManager.FadeType.DarkFade;

            // Leaving a party's unit select with its party or support edited sends the focused party first; the scene changes
            // once the server has it.
            List<DRConstant.SupportSlot> supportSlotList;
            bool isSupportFormationDifference = false;
            if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PartyUnitSelect && DRTemporaryGameData.SelectPartyUnitData.CheckPartyAndSupportUnitDifference(out supportSlotList, ref isSupportFormationDifference))
            {
                DRData.DRDataParty focusParty = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData;
                DRPutUserPartyNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;
                DRNetworkEventDefault defaultEvent = new DRNetworkEventDefault();
                defaultEvent.OnSuccess = () =>
                {
                    // The reply clears the edit data that the list's cards read (DRPutUserPartyNetworkCtrl.UpdateParty), so
                    // the list stops refreshing them before the scene change.
                    this.CancelInvoke("RefreshWrapContent");
                    this.RefSceneChange.OnFlagCheckSceneChange();
                };
                // The focused party's slots are sent as a list of unit IDs with empty slots
                // dropped, together with the support slots found by the difference check.
                networkCtrl.SetPartyInfo(focusParty.ID, DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[DRTemporaryGameData.SelectPartyUnitData.GetNowFocusPartyIndex()].FindAll(unit => unit != null).ConvertAll(unit => unit.ID));
                networkCtrl.SetSupportSlotInfo(supportSlotList);
                networkCtrl.Init(focusParty.ID, defaultEvent);
                return;
            }
            // Without a party difference, or on any other UI type, the scene changes at once.
            this.RefSceneChange.OnFlagCheckSceneChange();
        }
    }

    /// <summary>
    /// 選択済みユニットデータを設定する
    /// </summary>
    /// <param name="unitID">ユニットのID</param>
    /// <param name="isSelectFrame">選択済みフレームの有無</param>
    public void SetUnitDataIsSelectFrame(long unitID, bool isSelectFrame)
    {
        this.SingleSelectUnitData.IsSelected = isSelectFrame;
        this.SingleSelectUnitData.UnitID     = unitID;
    }

    /// <summary>
    /// 全てのユニット選択選択フレーム状況を更新
    /// </summary>
    public void RefreshUnitDataIsSelectFrame()
    {
        // Clears the number, frame and selection setup on every active card; the selection lists
        // themselves are left to the caller.
        List<DRSelectUnitData> createdUnitDataList = this.GetNowCreatedUnitDataList();
        for (int i = 0; i < createdUnitDataList.Count; ++i)
        {
            createdUnitDataList[i].RefreshSelectedNumber(false, 0);
            createdUnitDataList[i].SwitchUnitSelectFrame(false);
            createdUnitDataList[i].SetUpUnitSelect(false);
        }
    }
    #region Test
    /// <summary>
    /// Returns the icon object at unitIndex in the first built row whose group index equals
    /// groupIndex, or null when unitIndex is not below the total count of listed units or no such
    /// row exists.
    /// </summary>
    public GameObject GetUnitData(int groupIndex, int unitIndex)
    {
        if (this.instanceUnitDataList.Count <= unitIndex)
        {
            return null;
        }

        // GroupIndexで見つかった最初のエレメントを返す
        var unitGroupData = this.unitGroupDataList.Find((DRUnitIconGroupData data) => { return data.GetGroupIndex() == groupIndex; });
        GameObject result = null;
        if(unitGroupData != null)
        {
            result = unitGroupData.RefUnitIconList[unitIndex].gameObject;
        }
        return result;
    }
    #endregion

    /// <summary>
    /// 選択中のUnitID登録 構築中に選択済み設定する
    /// </summary>
    /// <param name="unitID">ユニットID</param>
    public void AddSelectedUnitID(long unitID)
    {
        // Duplicates are ignored, so repeated calls for the same unit keep one entry.
        if (this.selectedUnitIDList.Contains(unitID) == false)
        {
            this.selectedUnitIDList.Add(unitID);
        }
    }

    /// <summary>
    /// ロード済みのユニットテクスチャをキャッシュに格納する
    /// </summary>
    /// <param name="unitID">ユニットのデータ</param>
    /// <param name="texture">テクスチャ情報</param>
    public void CacheLoadedUnitIconTexture(long unitID, Texture texture)
    {
        // Adds or overwrites, so a null entry seeded by a data builder can later be replaced by a
        // texture.
        Texture tempTexture = null;
        if (this.cacheUnitIconTexture.TryGetValue(unitID, out tempTexture) == false)
        {
            this.cacheUnitIconTexture.Add(unitID, texture);
        }
        else
        {
            this.cacheUnitIconTexture[unitID] = texture;
        }
    }

    /// <summary>
    /// ロード済みのユニットテクスチャをキャッシュから取得する
    /// </summary>
    /// <param name="unitID">ユニットのID</param>
    public Texture GetCacheUnitIconTexture(long unitID)
    {
        // Returns null both for an unknown ID and for an ID that was seeded with null.
        Texture er = null;
        if (this.cacheUnitIconTexture.TryGetValue(unitID, out er) == false)
        {
            return null;
        }
        return er;
    }

    /// <summary>
    /// ユニットリストグループリストデータを作成してリフレッシュ
    /// </summary>
    public void RefreshUnitGroupListData()
    {
        // Rebinds every built row, active or hidden, to the data of its current group index; a row
        // whose index lies past the last group keeps its old contents.
        int groupIndex = 0;
        for (int i = 0; i < this.unitGroupDataList.Count; ++i)
        {
            groupIndex = this.unitGroupDataList[i].GetGroupIndex();
            if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook)
            {
                if (groupIndex > this.baseUnitGroupDictionary.Count - 1)
                {
                    continue;
                }
                this.unitGroupDataList[i].SettingUnitIconData(groupIndex, this, this.baseUnitGroupDictionary[groupIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
            }
            else
            {
                if (groupIndex > this.instanceUnitGroupDictionary.Count - 1)
                {
                    continue;
                }
                this.unitGroupDataList[i].SettingUnitIconData(groupIndex, this, this.instanceUnitGroupDictionary[groupIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
            }
        }
    }

    /// <summary>
    /// ユニットスタック状態を取得する
    /// </summary>
    /// <param name="unitID">ユニットID</param>
    /// <returns></returns>
    public bool GetUnitStack(long unitID)
    {
        // Units in the synthesis history tab are never stacked.
        if(this.RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.History)
        {
            // 合成履歴はスタックしない
            return false;
        }
        
        // The dictionary is keyed by base unit ID; an ID without an entry counts as not stacked.
        return (this.stackUnitDictionary.ContainsKey(unitID) && this.stackUnitDictionary[unitID] == true);
    }
	
    /// <summary>
    /// ユニットスタック状態を解除する
    /// </summary>
    /// <param name="unitID">ユニットID</param>
    public void UnitStackOff(long unitID)
    {
        // A missing ID stays missing, which GetUnitStack already reads as not stacked.
        if (this.stackUnitDictionary.ContainsKey(unitID))
        {
            this.stackUnitDictionary[unitID] = false;
        }
    }

    /// <summary>
    /// 進化が可能な状態かどうか
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public bool GetUnitEvolutionStatus(DRData.DRDataPlayerUnitInstance unit)
    {
        // Computed on the first request and then cached per instance ID; only Initialize(true)
        // clears the cache.
        if (this.unitEvolutionStatusDictionary.ContainsKey(unit.ID) == false)
        {
            this.CheckPossibleEvolution(unit);
        }

        return this.unitEvolutionStatusDictionary[unit.ID];
    }

    /// <summary>
    /// ユニットが属するタブの種類を取得する
    /// </summary>
    /// <param name="unit">ユニットデータ</param>
    /// <returns>タブの種類</returns>
    public static DRFormationListTabManager.TabType GetTabType(DRData.DRDataPlayerUnitInstance unit)
    {
        // Later checks override earlier ones: usable classes map to Unit, the reinforcement and
        // gold sacrifice classes to ReinforcedAndSaleUnit, and any cheap unit to OtherUnit
        // whatever its class. A non-cheap unit matching neither class check stays All. Example: a
        // cheap GoldSacrifice unit returns OtherUnit.
        DRData.EClass unitClass = unit.Class;
        DRFormationListTabManager.TabType tabType = DRFormationListTabManager.TabType.All;
        if (DRCommonUIUtility.CheckUsableUnitClass(unitClass))
        {
            tabType = DRFormationListTabManager.TabType.Unit;
        }
        else if (unitClass == DRData.EClass.ReinforcementSacrifice || unitClass == DRData.EClass.GoldSacrifice)
        {
            tabType = DRFormationListTabManager.TabType.ReinforcedAndSaleUnit;
        }

        if (unit.PlayerUnitBase.IsCheap)
        {
            tabType = DRFormationListTabManager.TabType.OtherUnit;
        }
        return tabType;
    }
    #endregion PublicMethods

    #region PrivateMethods
    /// <summary>
    /// 表示する箇所を変更する
    /// </summary>
    private bool InitializeUI()
    {
        // The banner is initialized on every call, before the equipment-tab early return.
        this.SelectedUnitDataBanner.Initialize(this, this.RefListTabManager);

        #region リストのサイズを変更
        // Support unit rows are taller (140) with four rows in view; every other type uses 120
        // with five. FitElementNum is later subtracted from the row count in
        // CheckSelectedUnitScrollValue.
        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.SupportUnit)
        {
            this.RefNormalUnitListData.WrapContent.itemSize = 140;
            this.RefNormalUnitListData.FitElementNum = 4;
        }
        else
        {
            this.RefNormalUnitListData.WrapContent.itemSize = 120;
            this.RefNormalUnitListData.FitElementNum = 5;

        }
        #endregion

        #region 編成ボタン関連の有無を外部で調整する
        // Only the solo party screen shows the formation buttons, with the title raised by 10 and
        // set two sizes smaller.
        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.SoloParty)
        {
            this.RefTitleLabel.gameObject.transform.localPosition = new Vector3(-122.0f, 10.0f, -10.0f);
            this.RefTitleLabel.fontSize = 26;

            this.RefFormationButtonsObj.SetActive(true);
        }
        else
        {
            this.RefTitleLabel.gameObject.transform.localPosition = new Vector3(-122.0f, 0.0f, -10.0f);
            this.RefTitleLabel.fontSize = 28;

            this.RefFormationButtonsObj.SetActive(false);
        }
        #endregion

        // 装備の場合は特別で、そのまま終わる
        if (this.RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.Equipment)
        {
            // With UseScrollListType.None every list container is hidden and the repeating wrap
            // refresh stays cancelled; the sort buttons are hidden as well.
            this.SettingNowScrollData(UseScrollListType.None);
            this.RefSortWindowData.SortButtonManager.gameObject.SetActive(false);
            return false;
        }
        else
        {
            this.RefSortWindowData.SortButtonManager.gameObject.SetActive(true);
            this.RefSortWindowData.SortButtonManager.RefreshButton();
        }


        // Each case picks the list container and the one visible scroll bar; a UI type not listed
        // leaves NowUnitListData and the scroll bars as they were.
        switch (DRFormationDataListUIUtility.UIType)
        {
            // 編成を整理するときに使用
            case DRFormationDataListUIUtility.UITypeID.PartyUnitSelect:
                this.RefCostUIObj.SetActive(true);
                this.SettingNowScrollData(UseScrollListType.Party);
                this.SwitchUnitListScroll(false, false, true, false, false);
                break;

            // 強化合成の素材選択以外ユニットを選択する場合に使用
            case DRFormationDataListUIUtility.UITypeID.BaseUnitSelect:
                // Equipment base selection uses the equipment list; synthesis and evolution bases
                // use the tabbed possession list; any other base selection uses the normal list.
                if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase)
                {
                    this.SettingNowScrollData(UseScrollListType.Equipment);
                    this.SwitchUnitListScroll(false, false, false, true, false);
                }
                // ベース選択はカテゴリ分けと所持数表示をする
                else if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase
                      || DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase)
                {
                    this.SettingNowScrollData(UseScrollListType.TabNormal);
                    this.SwitchUnitListScroll(false, false, false, false, true);
                }
                else
                {
                    this.SettingNowScrollData(UseScrollListType.Normal);
                    this.SwitchUnitListScroll(true, false, false, false, false);
                }
                break;

            // 強化合成の素材ユニットを選択する際に使用
            case DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect:
                // Selection cap for the material list; the sale case below allows 20.
                this.PossibleSelectUnitNum = 5;
                this.SelectedUnitDataBanner.SettingSyntheticMaterialUnitDataBanner();

                this.SettingNowScrollData(UseScrollListType.Select);
                this.SwitchUnitListScroll(false, true, false, false, false);
                break;

            // 売却するユニットを選択する際に使用
            case DRFormationDataListUIUtility.UITypeID.SaleUnitSelect:
                this.PossibleSelectUnitNum = 20;
                this.SelectedUnitDataBanner.SettingSaleUnitDataBanner();

                this.SettingNowScrollData(UseScrollListType.Select);
                this.SwitchUnitListScroll(false, true, false, false, false);
                break;

            // 所持しているもののみ表示
            case DRFormationDataListUIUtility.UITypeID.PossessionUnitList:
                this.SettingNowScrollData(UseScrollListType.TabNormal);
                this.SwitchUnitListScroll(false, false, false, false, true);
                break;

            // 図鑑用
            case DRFormationDataListUIUtility.UITypeID.PictorialBook:
                this.SettingNowScrollData(UseScrollListType.Normal);
                this.SwitchUnitListScroll(true, false, false, false, false);
                break;
        }

        return true;
    }

    /// <summary>
    /// 表示するユニット情報を取得する
    /// </summary>
    private List<DRData.DRDataPlayerUnitInstance> GetOwnedUnits()
    {
        // For the history tab, each saved history ID is matched against the string form of owned
        // unit IDs; IDs with no owned unit are skipped and the result is reversed. Example:
        // history "7", "3", "9" with unit 9 no longer owned gives unit 3, then unit 7. Any other
        // tab returns a copy of all owned units.
        List<DRData.DRDataPlayerUnitInstance> unitDataInitialList;
        // 合成履歴がある場合は、合成履歴のIDで対象のリストを取得する
        if (this.RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.History)
        {
            List<DRData.DRDataPlayerUnitInstance> ownedUnits = new List<DRData.DRDataPlayerUnitInstance>(DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);
            List<DRData.DRDataPlayerUnitInstance> unitList = new List<DRData.DRDataPlayerUnitInstance>();

            List<string> unitIdList = DRSyntheticHistoryPlayerPrefs.GetHistory();
            for (int i = 0; i < unitIdList.Count; i++)
            {
                for (int j = 0; j < ownedUnits.Count; j++)
                {
                    if (unitIdList[i] == ownedUnits[j].ID.ToString())
                    {
                        unitList.Add(ownedUnits[j]);
                        break;
                    }
                }
            }
            // Reversing puts the last saved history entry first.
            unitList.Reverse();

            unitDataInitialList = unitList;
        }
        // ない場合はすべてを返す
        else
        {
            unitDataInitialList = new List<DRData.DRDataPlayerUnitInstance>(DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values);
        }

        return unitDataInitialList;
    }

    /// <summary>
    /// リストに表示するユニットデータを生成
    /// </summary>
    private void InitializeUnitSelect()
    {
        // The per-build set of base IDs that already have a card is emptied so stacking starts
        // fresh for this build, while stackUnitDictionary keeps its earlier decisions.
        this.UnitListDataSave = false;

        this.instanceUnitDataList.Clear();
        this.AddListUnitCheckHashSet.Clear();

        // ユーザーが所持しているユニットデータを取得
        List<DRData.DRDataPlayerUnitInstance> unitDataInitialList = this.GetOwnedUnits();
        int unitNum = unitDataInitialList.Count;
        for (int i = 0; i < unitNum; ++i)
        {
            DRData.DRDataPlayerUnitInstance unit = unitDataInitialList[i];


            // CheckListUnit also records stack state and the base ID as side effects, so the first
            // listed copy of a stacked base is the one that keeps its card.
            if (this.CheckListUnit(unit) == false)
            {
                continue;
            }

            // Seeds a null texture entry for each listed unit.
            this.CacheLoadedUnitIconTexture(unit.ID, null);
            this.instanceUnitDataList.Add(unit);
            // Each unit flagged new is remembered once so OnFinishScene can clear its flag.
            if (unit.IsNew && this.newUnitDictionary.ContainsKey(unit.ID) == false)
            {
                this.newUnitDictionary.Add(unit.ID, unit);
            }
        }

        // ユニットのソートは、ユニットを表示するシーンだけ行う
        bool isHistory = (this.RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.History);
        // Sort buttons are disabled on the history tab. Synthesis base and evolution base then
        // keep the history order, but the material and default branches still sort on that tab.
        this.RefSortButtonManager.SetSortButtonEnable(!isHistory);
        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase)
        {
            if (!isHistory)
            {
                this.instanceUnitDataList = DRSortUtility.SortPlayerUnitListData(DRSortUtility.ListTypeID.ReinforcedSyntheticBaseList, this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.instanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
            }
        }
        else if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
        {
            this.instanceUnitDataList = DRSortUtility.SortPlayerUnitListData(DRSortUtility.ListTypeID.ReinforcedSyntheticMaterialList, this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.instanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
        }
        else if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase)
        {
            if(!isHistory)
            {
                this.instanceUnitDataList = DRSortUtility.SortPlayerUnitListData(DRSortUtility.ListTypeID.UnitDataList, this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.instanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
            }
        }
        else
        {
            this.instanceUnitDataList = DRSortUtility.SortPlayerUnitListData(DRSortUtility.ListTypeID.UnitDataList, this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.instanceUnitDataList, out this.InstanceUnitFilterDataDictionary, false);
        }

        // An empty result shows the navigation window, with a message chosen by select type and,
        // in the default case, by tab.
        if (this.instanceUnitDataList.Count <= 0)
        {
            this.SelectedUnitDataBanner.NaviWindow.NaviWindowDataObj.SetActive(true);
            switch (DRFormationDataListUIUtility.SelectType)
            {
                case DRFormationDataListUIUtility.SelectTypeID.EvolutionMaterial:
                    this.SelectedUnitDataBanner.NaviWindow.NaviTalkLabel.text = Localization.Get("Formation_Evolution_No_Material_Unit");
                    break;
                case DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase:
                    this.SelectedUnitDataBanner.NaviWindow.NaviTalkLabel.text = Localization.Get("Formation_Evolution_No_Equipable_Unit");
                    break;
                default:
                    string key = "Formation_No_Possession_Unit";
                    if (this.RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.History)
                    {
                        key = "Formation_No_Synthetic_History_Unit";
                    }
                    else if (this.RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.Materials)
                    {
                        key = "Formation_No_Materials_Unit";
                    }
                    this.SelectedUnitDataBanner.NaviWindow.NaviTalkLabel.text = Localization.Get(key);
                    break;
            }
        }
        else
        {
            this.SelectedUnitDataBanner.NaviWindow.NaviWindowDataObj.SetActive(false);
        }

        // Example: 12 units give ceil(2.4) = 3 rows holding 5, 5 and 2 units. This must be set
        // before SettingInstanceUnitGroup, which slices by it.
        this.unitGroupDataListCount = Mathf.CeilToInt(this.instanceUnitDataList.Count / (float)5.0);
        this.SettingInstanceUnitGroup();
    }

    /// <summary>
    /// 図鑑の初期化。
    /// </summary>
    private void InitializePictorialBook()
    {
        // The encyclopedia always sorts, and rebuilds its flat list from every encyclopedia entry;
        // UnitListDataSave is reset as in InitializeUnitSelect.
        this.RefSortButtonManager.SetSortButtonEnable(true);
        
        this.UnitListDataSave = false;
        this.baseUnitDataList.Clear();
        this.baseUnitDataList = new List<DRData.DRDataEncyclopediaEntry>(DRData.DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values);


        this.baseUnitDataList = DRSortUtility.SortPlayerUnitListData(this.RefSortWindowData.SortButtonManager.NowSortType, this.RefSortWindowData.SortButtonManager.NowSortOrderType, this.baseUnitDataList, out this.BaseUnitFilterDataDictionary);
        this.unitGroupDataListCount = Mathf.CeilToInt(this.baseUnitDataList.Count / (float)5.0);
        for (int i = 0; i < this.baseUnitDataList.Count; ++i)
        {
            this.CacheLoadedUnitIconTexture(this.baseUnitDataList[i].ID, null);
        }
        this.SettingBaseUnitGroup();
    }

    /// <summary>
    /// リスト表示に必要なデータを生成
    /// 既に作っているものがあるのなら、再利用して、不要になったものは見えなくする
    /// </summary>
    /// <param name="isIgnoreElementPositionReset">要素位置のリセットをするか</param>
    private void InitializeListData(bool isIgnoreElementPositionReset = false)
    {
        // Rows are laid out top-down, each one itemSize lower than the last; with itemSize 120
        // they sit at y 0, -120, -240 and so on.
        float elementDistanceHeight = 0.0f;
        bool createFlag = false;
        this.GroupDataDictionary.Clear();
        // 一番最初はまだリストがないので、生成する
        if (this.unitGroupDataList.Count <= 0)
        {
            // The first build instantiates startCreateUnitGroupDataNum rows under the current wrap
            // content and shows only those with an index below unitGroupDataListCount; for example
            // 3 needed rows out of 8 created leaves 5 hidden. The row pool is not enlarged later.
            GameObject instanceIconGroupGameobject = null;
            DRUnitIconGroupData unitIconGroupData = null;
            for (int i = 0; i < this.startCreateUnitGroupDataNum; ++i)
            {
                instanceIconGroupGameobject = DRUtility.Instantiate(this.RefUnitIconGroupData.gameObject, this.NowUnitListData.ScrollListData.WrapContent.transform);
                createFlag = (i <= this.unitGroupDataListCount - 1);
                instanceIconGroupGameobject.transform.localPosition = new Vector3(0.0f, elementDistanceHeight, 0.0f);
                instanceIconGroupGameobject.SetActive(createFlag);

                unitIconGroupData = instanceIconGroupGameobject.GetComponent<DRUnitIconGroupData>();
                unitIconGroupData.RefreshGroupIndex(i);

                if (this.GroupDataDictionary.ContainsKey(instanceIconGroupGameobject.GetInstanceID()) == false)
                {
                    this.GroupDataDictionary.Add(instanceIconGroupGameobject.GetInstanceID(), unitIconGroupData);
                }

                this.unitGroupDataList.Add(unitIconGroupData);
                elementDistanceHeight -= this.NowUnitListData.ScrollListData.WrapContent.itemSize;
            }
        }
        else
        {
            // 既に生成済みなら、必要だけアクティブにして、個数あわせ
            for (int i = 0; i < this.unitGroupDataList.Count; ++i)
            {
                // Reused rows are moved under the current list's wrap content, since
                // SettingNowScrollData may have switched containers, and are shown only if their
                // index is needed.
                createFlag = (i <= this.unitGroupDataListCount - 1);
                if (this.unitGroupDataList[i].gameObject.activeSelf != createFlag)
                {
                    this.unitGroupDataList[i].gameObject.SetActive(createFlag);
                }
                this.unitGroupDataList[i].transform.parent = this.NowUnitListData.ScrollListData.WrapContent.transform;

                // When repositioning is skipped, each row keeps the position and group index of
                // its last layout.
                if (isIgnoreElementPositionReset == false)
                {
                    this.unitGroupDataList[i].gameObject.transform.localPosition = new Vector3(0.0f, elementDistanceHeight, 0.0f);
                    this.unitGroupDataList[i].RefreshGroupIndex(i);
                }
                if (this.GroupDataDictionary.ContainsKey(this.unitGroupDataList[i].gameObject.GetInstanceID()) == false)
                {
                    this.GroupDataDictionary.Add(this.unitGroupDataList[i].gameObject.GetInstanceID(), this.unitGroupDataList[i]);
                }

                elementDistanceHeight -= this.NowUnitListData.ScrollListData.WrapContent.itemSize;
            }
        }

        // The scroll bar is hidden when there are no rows, and with zero rows RefreshList is not
        // called at all.
        this.NowUnitListData.ScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(this.unitGroupDataListCount > 0);
        this.NowUnitListData.ScrollListData.DammyElementWidget.height = 1;

        if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.PictorialBook)
        {
            if (this.unitGroupDataListCount > 0)
            {
                this.NowUnitListData.ScrollListData.RefreshList(DRScrollListData.ListType.Vertical, unitGroupDataListCount, this.OnBaseUnitIconGroupElementVisible, true);
            }
        }
        else
        {
            if (this.unitGroupDataListCount > 0)
            {
                this.NowUnitListData.ScrollListData.RefreshList(DRScrollListData.ListType.Vertical, unitGroupDataListCount, this.OnInstanceUnitIconGroupElementVisible, true, isIgnoreElementPositionReset);
            }
        }

        // The selected-unit scroll search runs only when rows were laid out afresh.
        if (isIgnoreElementPositionReset == false)
        {
            this.CheckSelectedUnitScrollValue();
        }
    }

    /// <summary>
    /// 素材選択時に前回選択していた(している)ユニットの場所までスクロールする
    /// </summary>
    private void CheckSelectedUnitScrollValue()
    {
        // Applies only to the material, sale and evolution base screens; evolution base only while
        // an evolution result is stored. It also stops when the view disables dragging if content
        // fits or when the list is empty.
        if (DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial
            && DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.Sale
            && DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.EvolutionBase)
        {
            return;
        }
        if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase && DRTemporaryGameData.EvolutionData.EvolutionAfterUnitData == null)
        {
            return;
        }
        if (this.NowUnitListData.ScrollListData.ListScrollView.disableDragIfFits == true)
        {
            return;
        }
        if (this.unitGroupDataListCount <= 0)
        {
            return;
        }

        // Selected units are keyed by their position in the selection, 0 to n-1.
        // SaveUnitIfSelected removes each one once found, so the outer loop stops once every unit
        // has been located.
        Dictionary<int, DRData.DRDataPlayerUnitInstance> selectedUnits = GetSelectedAllUnits();

        if (selectedUnits.Count == 0)
        {
            return;
        }

        Dictionary<long, int> resultDict = new Dictionary<long, int>();
        for (int i = 0, iMax = this.instanceUnitGroupDictionary.Count; i < iMax; ++i)
        {
            if (selectedUnits.Count == 0)
            {
                break;
            }
            var unitDataList = this.instanceUnitGroupDictionary[i];
            for (int j = 0, jMax = unitDataList.Count; j < jMax; ++j)
            {
                SaveUnitIfSelected(i, unitDataList[j], ref selectedUnits, ref resultDict);
            }
        }
        if (resultDict.Count == 0)
        {
            return;
        }

        // One located group is picked (see GetTargetGroupIndex) and turned into a bar value: group
        // / (rows - rows in view). Example: group 9 of 20 rows with 5 in view gives 9 / 15 = 0.6;
        // values above 1 are capped at 1.
        int targetGrooupIndex = GetTargetGroupIndex(resultDict);

        float value = (float)targetGrooupIndex / (float)(this.unitGroupDataListCount - this.NowUnitListData.ScrollListData.FitElementNum);
        if (value > 1.0f)
        {
            value = 1.0f;
        }

        // ScrollValueに格納する
        if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect)
        {
            // The value is only stored here. Initialize applies the material and evolution values
            // after InitializeListData returns, and ReCreateUnitList applies the material and sale
            // values.
            DRTemporaryGameData.ReinforcedSyntheticData.PreviousMaterialScrollValue = value;
        }
        else if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.SaleUnitSelect)
        {
            DRTemporaryGameData.SaleUnitData.PreviousScrollValue = value;
        }
        else if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase)
        {
            DRTemporaryGameData.EvolutionData.PreviousBaseScrollValue = value;
            // Clearing the evolution result makes this jump happen once per evolution.
            DRTemporaryGameData.EvolutionData.ClearEvolutionAfterUnitData();
        }
    }

    /// <summary>
    /// Builds the units to locate. On the material screen that is a single just-selected unit,
    /// consumed and cleared here, or else every chosen material. On the sale screen it is the sale
    /// list, and on evolution base the evolution result. The shared lists are used directly, not
    /// copied, and are only read.
    /// </summary>
    private Dictionary<int, DRData.DRDataPlayerUnitInstance> GetSelectedAllUnits()
    {
        List<DRData.DRDataPlayerUnitInstance> selectedUnitList = new List<DRData.DRDataPlayerUnitInstance>();
        if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.MaterialUnitSelect)
        {
            if (DRTemporaryGameData.ReinforcedSyntheticData.SelectedMaterialUnit != null)
            {
                selectedUnitList.Add(DRTemporaryGameData.ReinforcedSyntheticData.SelectedMaterialUnit);
                DRTemporaryGameData.ReinforcedSyntheticData.ClearSelectedMaterialUnit();
            }
            else
            {
                selectedUnitList = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList;
            }
        }
        else if (DRFormationDataListUIUtility.UIType == DRFormationDataListUIUtility.UITypeID.SaleUnitSelect)
        {
            selectedUnitList = DRTemporaryGameData.SaleUnitData.SaleUnitDataList;
        }
        else if (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase)
        {
            selectedUnitList.Add(DRTemporaryGameData.EvolutionData.EvolutionAfterUnitData);
        }

        Dictionary<int, DRData.DRDataPlayerUnitInstance> selectedUnits = new Dictionary<int, DRData.DRDataPlayerUnitInstance>();
        for(int i = 0, iMax = selectedUnitList.Count; i < iMax; ++i)
        {
            selectedUnits.Add(i, selectedUnitList[i]);
        }
        return selectedUnits;
    }

    /// <summary>
    /// 選択中のユニットと一致していたらsaveUnitsに列挙しています。
    /// </summary>
    /// <param name="selectedUnits">元々選択されていたユニットのList</param>
    /// <param name="saveUnits">一致していたらこのDictに格納する。Key:ユニットID Value:ユニットが一致していたリストのIndex</param>
    private void SaveUnitIfSelected(int groupIndex, DRData.DRDataPlayerUnitInstance unit, ref Dictionary<int, DRData.DRDataPlayerUnitInstance> selectedUnits, ref Dictionary<long, int> resultDict)
    {
        const bool EnableStack = true;
        // On evolution base a stackable unit is matched by name rather than ID; every other case
        // needs the same instance ID.
        bool isSimilarity = (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.EvolutionBase && unit.PlayerUnitBase.CanStack == EnableStack);

        // Keys and values are copied first so that entries can be removed from selectedUnits
        // inside the loop.
        List<int> selectedUnitKeysList = new List<int>(selectedUnits.Keys);
        List<DRData.DRDataPlayerUnitInstance> selectedUnitsList = new List<DRData.DRDataPlayerUnitInstance>(selectedUnits.Values);

        for (int j = 0, jMax = selectedUnits.Count; j < jMax; ++j)
        {
            var selectedIndex = selectedUnitKeysList[j];
            var selectedUnit = selectedUnitsList[j];

            if (isSimilarity)
            {
                // 類似も検索（同じ名前で検索）
                if (unit.Name != selectedUnit.Name)
                {
                    continue;
                }

                // In name mode the result key is the listed unit's ID, and the scan ends when the
                // selected unit's own ID is already a key.
                if (resultDict.ContainsKey(selectedUnit.ID))
                {
                    // 既に見つかっている場合は検索終了する
                    return;
                }
                resultDict[unit.ID] = groupIndex;
                selectedUnits.Remove(selectedIndex);
                break;
            }
            else
            {
                // In ID mode the result key is the selection position, so GetTargetGroupIndex
                // later prefers the unit chosen last.
                if (unit.ID != selectedUnit.ID)
                {
                    continue;
                }

                // 1．選択中のユニットに見つけたので、リストに登録し
                resultDict[selectedIndex] = groupIndex;
                // 2．最初に選択中のユニットから取り除く。取り除くことにより１回検索した後は検索しない
                selectedUnits.Remove(selectedIndex);
                break;
            }
        }
    }

    /// <summary>
    /// Dictに登録したグループIndexの中から一番値の大きいものを返します。
    /// </summary>
    private int GetTargetGroupIndex(Dictionary<long, int> dict)
    {
        // Sorts the keys and returns the group stored under the largest key, not the largest group
        // index. Example: selections at positions 0, 1 and 2 found in groups 4, 1 and 2 give group
        // 2, the row of the last-chosen unit. The caller returns early when dict is empty.
        List<long> keyList = new List<long>(dict.Keys);
        keyList.Sort();
        long maxKey = keyList[keyList.Count - 1];
        return dict[maxKey];
    }

    /// <summary>
    /// ユニットのグループアイコンがリストに表示されるさいのデリゲートメソッド
    /// </summary>
    /// <param name="wrapIndex">実際の表示数</param>
    /// <param name="realIndex">CSVで指定したデータの数</param>
    void OnInstanceUnitIconGroupElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // realIndex can arrive negative; its absolute value is used, so -3 and 3 both bind group
        // 3.
        realIndex = realIndex >= 0 ? realIndex : -realIndex;

        // Row objects not registered by InitializeListData are ignored, as are indexes past the
        // last group.
        DRUnitIconGroupData unitIcondataObj = this.GroupDataDictionary.ContainsKey(elementObject.GetInstanceID()) ? this.GroupDataDictionary[elementObject.GetInstanceID()] : null;

        if (unitIcondataObj == null)
        {
            return;
        }

        if (realIndex >= this.instanceUnitGroupDictionary.Count)
        {
            return;
        }

        if (unitIcondataObj == null)
        {
            return;
        }

        unitIcondataObj.SettingUnitIconData(realIndex, this, this.instanceUnitGroupDictionary[realIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
    }

    /// <summary>
    /// ユニットのグループアイコンがリストに表示されるさいのデリゲートメソッド
    /// </summary>
    /// <param name="wrapIndex">実際の表示数</param>
    /// <param name="realIndex">CSVで指定したデータの数</param>
    void OnBaseUnitIconGroupElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // Same binding as the owned-unit callback, but against the encyclopedia rows.
        realIndex = realIndex >= 0 ? realIndex : -realIndex;

        DRUnitIconGroupData unitIcondataObj = this.GroupDataDictionary.ContainsKey(elementObject.GetInstanceID()) ? this.GroupDataDictionary[elementObject.GetInstanceID()] : null;

        if (unitIcondataObj == null)
        {
            return;
        }

        if (realIndex >= this.baseUnitGroupDictionary.Count)
        {
            return;
        }

        if (unitIcondataObj == null)
        {
            return;
        }

        unitIcondataObj.SettingUnitIconData(realIndex, this, this.baseUnitGroupDictionary[realIndex], this.RefSlideFadeUIData, this.RefSortWindowData);
    }

    /// <summary>
    /// 素材ユニットが選択済みのユニットのうち、除外するユニットだけ除外する（強化合成用）
    /// </summary>
    private void ReplaceSelectedReinforcedSyntheticMaterial()
    {
        // Acts only on the material screen with materials chosen: drops the local IDs and rebinds
        // every row.
        if (DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
        {
            return;
        }

        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0)
        {
            return;
        }

        this.selectedUnitIDList.Clear();
        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// 売却ユニットが選択済みのユニットのうち、除外するユニットだけ除外する
    /// </summary>
    private void ReplaceSelectedSaleUnit()
    {
        // Acts only on the sale screen with units chosen: rebinds every row and keeps the local ID
        // list.
        if (DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.Sale)
        {
            return;
        }

        if (DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count <= 0)
        {
            return;
        }

        this.RefreshUnitGroupListData();
    }

    /// <summary>
    /// ユニット売却Popupを生成
    /// </summary>
    private void CreateUnitSalePopup()
    {
        // Each press creates a fresh popup under this object, placed 5 up without centering; its
        // manager gets the settings and a reference back to this manager before the popup is
        // registered.
        GameObject unitSalePopupObj = DRUtility.Instantiate(this.RefUnitSalePopUpObj, this.gameObject.transform);
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel       = unitSalePopupObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location    = new Vector2(0.0f, 5.0f);

        DRPopUpUnitSaleManager saleManager = unitSalePopupObj.GetComponent<DRPopUpUnitSaleManager>();
        saleManager.Settings = settings;
        saleManager.UnitSelectUIManager = this;

        // ポップアップ追加
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// スクロールバーを先頭に戻す
    /// </summary>
    private void OnResetScrollBar()
    {
        this.NowUnitListData.ScrollListData.ListScrollBar.value = 0.0f;
    }

    /// <summary>
    /// リストに含めるユニットかどうかの判定
    /// </summary>
    /// <param name="unit">ユニットデータ</param>
    private bool CheckListUnit(DRData.DRDataPlayerUnitInstance unit)
    {
        // The select type applies its own rules first, and the base, material, evolution base,
        // sale and possession types then add the current tab's rules. Afterwards stacking can hide
        // the unit, the history tab forces it back in, and its base ID is recorded.
        bool isListed = true;
        bool checkTabType = false;
        switch (DRFormationDataListUIUtility.SelectType)
        {
            // 強化合成ベース用のユニット
            case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase:
                checkTabType = true;
                break;

            // 強化合成素材用のユニットを条件づけして判別する
            case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
                // 素材選択時はベースと違うものしか出ないように
                if(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID == unit.ID)
                {
                    // The chosen base unit, which must be set on this screen, never appears as its
                    // own material.
                    isListed = false;
                }
                checkTabType = true;
                break;

            // どのパーティに所属してもいいユニット
            case DRFormationDataListUIUtility.SelectTypeID.SoloParty:
                // Party candidates need a positive cost and must be neither support nor
                // event-sacrifice units.
                if (unit.Cost <= 0 || unit.PlayerUnitBase.PartyUnitType == DRData.EPartyUnitType.Support || unit.PlayerUnitBase.Class == DRData.EClass.EventSacrifice)
                {
                    isListed = false;
                }
                break;

            // サポートユニット
            case DRFormationDataListUIUtility.SelectTypeID.SupportUnit:
                if (unit.Cost <= 0)
                {
                    isListed = false;
                }
                break;

            case DRFormationDataListUIUtility.SelectTypeID.EvolutionBase:
                checkTabType = true;
                break;

            case DRFormationDataListUIUtility.SelectTypeID.EvolutionMaterial:
                // Needs a chosen evolution base; only units other than the base whose base ID
                // equals the required material base are listed.
                if (unit.ID == DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID || unit.UnitBase.ID != DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitBaseID)
                {
                    isListed = false;
                }
                break;

            case DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase:
                // Lists units with positive cost that are not support units and, when an equipment
                // is selected, that the equipment accepts.
                if ((DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData != null &&
                    DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData.MasterEquipMent.isCanEquip(unit.PlayerUnitBase) == false) ||
                    (unit.Cost <= 0 || unit.PlayerUnitBase.PartyUnitType == DRData.EPartyUnitType.Support))
                {
                    isListed = false;
                }
                break;

            // 売却対象ユニット
            case DRFormationDataListUIUtility.SelectTypeID.Sale:

                checkTabType = true;
                break;

            // すべてのユニット
            case DRFormationDataListUIUtility.SelectTypeID.Posession:
                checkTabType = true;
                break;
        }

        if (checkTabType)
        {
            if (isListed)
            {
                DRData.EClass unitClass = unit.Class;
                // Tab filters run only for types that set checkTabType, and only when the unit is
                // still listed.
                switch (this.RefListTabManager.GetNowSelectTabType())
                {
                    // すべて表示
                    case DRFormationListTabManager.TabType.All:
                        break;

                    // タブごとにリストを絞り込む
                    case DRFormationListTabManager.TabType.Unit:
                        // Usable class and not cheap, the same condition under which GetTabType
                        // returns Unit.
                        if (!(DRCommonUIUtility.CheckUsableUnitClass(unitClass) && (!unit.PlayerUnitBase.IsCheap)))
                        {
                            isListed = false;
                        }
                        break;
                    case DRFormationListTabManager.TabType.ReinforcedAndSaleUnit:
                        if (unitClass != DRData.EClass.ReinforcementSacrifice && unitClass != DRData.EClass.GoldSacrifice)
                        {
                            isListed = false;
                        }
                        break;
                    case DRFormationListTabManager.TabType.EvolutionUnit:
                        if (unitClass != DRData.EClass.EvolutionSacrificeA && unitClass != DRData.EClass.EvolutionSacrificeB && unitClass != DRData.EClass.EvolutionSacrificeC && unitClass != DRData.EClass.EvolutionSacrificeD)
                        {
                            isListed = false;
                        }
                        break;
                    case DRFormationListTabManager.TabType.OtherUnit:
                        // Excludes non-cheap usable units and non-cheap units of the
                        // reinforcement, gold and evolution sacrifice classes; cheap units of any
                        // class, and classes outside these groups, remain.
                        if (DRCommonUIUtility.CheckUsableUnitClass(unitClass) && (!unit.PlayerUnitBase.IsCheap))
                        {
                            isListed = false;
                        }
                        if (unitClass == DRData.EClass.ReinforcementSacrifice || unitClass == DRData.EClass.GoldSacrifice)
                        {
                            if (!unit.PlayerUnitBase.IsCheap)
                            {
                                isListed = false;
                            }
                        }

                        if (unitClass == DRData.EClass.EvolutionSacrificeA || unitClass == DRData.EClass.EvolutionSacrificeB || unitClass == DRData.EClass.EvolutionSacrificeC || unitClass == DRData.EClass.EvolutionSacrificeD)
                        {
                            if (!unit.PlayerUnitBase.IsCheap)
                            {
                                isListed = false;
                            }
                        }
                        break;
                    case DRFormationListTabManager.TabType.Materials:
                        // Keeps the four evolution sacrifice classes plus the reinforcement and
                        // gold sacrifice classes.
                        if (unitClass != DRData.EClass.EvolutionSacrificeA &&
                            unitClass != DRData.EClass.EvolutionSacrificeB &&
                            unitClass != DRData.EClass.EvolutionSacrificeC &&
                            unitClass != DRData.EClass.EvolutionSacrificeD &&
                            unitClass != DRData.EClass.ReinforcementSacrifice &&
                            unitClass != DRData.EClass.GoldSacrifice)
                        {
                            isListed = false;
                        }
                        break;
                }
            }
        }

        // unitStackの調整
        long uniqueID = unit.PlayerUnitBase.ID;
        // A base that is stacked and already has a card in this build is hidden, so one card
        // stands for all copies. Example: three unselected copies of stackable base 42: the first
        // is listed (no entry yet, then UnitStack records true), the next two are hidden. If the
        // first copy is excluded by other rules, a later copy can still take the card.
        if (this.stackUnitDictionary.ContainsKey(uniqueID) && this.stackUnitDictionary[uniqueID] == true && this.AddListUnitCheckHashSet.Contains(uniqueID) == true)
        {
            isListed = false;
        }

        // History entries are always listed, overriding every rule above, stacking included.
        if (RefListTabManager.GetNowSelectTabType() == DRFormationListTabManager.TabType.History)
        {
            isListed = true;
        }

        // Records the stack state only the first time this base is seen.
        this.UnitStack(unit, uniqueID, unit.PlayerUnitBase.CanStack);

        // Only listed units record their base, and later copies are checked against this set.
        if (isListed == true && !this.AddListUnitCheckHashSet.Contains(uniqueID))
        {
            this.AddListUnitCheckHashSet.Add(uniqueID);
        }

        return isListed;
    }

    /// <summary>
    /// unitStackディクショナリに要素を加える
    /// </summary>
    /// <param name="unitData">ユニットデータ</param>
    /// <param name="unitBaseID">ユニットのベースID</param>
    /// <param name="isStack">スタックを有効にするか</param>
    private void UnitStack(DRData.DRDataPlayerUnitInstance unitData, long unitBaseID, bool isStack)
    {
        // Stack state is decided once per base ID. Stacking needs CanStack, more than one owned
        // copy in UnitCountDict, and no conflict: a copy of that base already in the material or
        // sale selection, or on evolution base an evolvable first copy. Example: four copies with
        // one chosen for sale gives false, so all four get cards.
        const bool AlreadyIncluded = true;
        // 多重に入力されるのを避けるため、まずは初期チェックだけを回す
        if (this.stackUnitDictionary.ContainsKey(unitBaseID))
        {
            return;
        }

        // スタックがONである場合のみ要素の数だけ処理を行う
        if (isStack)
        {
            bool selectUnitAlredy = false;
            switch(DRFormationDataListUIUtility.SelectType)
            {
                case DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
                    for (int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++)
                    {
                        if (unitBaseID != DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID)
                        {
                            continue;
                        }

                        selectUnitAlredy = true;
                        break;
                    }
                    break;
                case DRFormationDataListUIUtility.SelectTypeID.Sale:
                    for (int i = 0; i < DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count; i++)
                    {
                        if (unitBaseID != DRTemporaryGameData.SaleUnitData.SaleUnitDataList[i].PlayerUnitBase.ID)
                        {
                            continue;
                        }

                        selectUnitAlredy = true;
                        break;
                    }
                    break;
                case DRFormationDataListUIUtility.SelectTypeID.EvolutionBase:
                    if (this.GetUnitEvolutionStatus(unitData))
                    {
                        selectUnitAlredy = true;
                    }
                    break;
            }

            // UnitCountDict is keyed by base ID; a missing entry counts as a single copy, so no
            // stacking.
            isStack = (DRData.DRDataManager.Instance.UnitManager.UnitCountDict.ContainsKey(unitBaseID) && DRData.DRDataManager.Instance.UnitManager.UnitCountDict[unitBaseID] > 1)  &&
                              !(selectUnitAlredy == AlreadyIncluded);
        }

        this.stackUnitDictionary.Add(unitBaseID, isStack);
    }

    /// <summary>
    /// 現在リスト内で作られているユニットを返す
    /// </summary>
    /// <returns>現在表示中のユニットリスト</returns>
    private List<DRSelectUnitData> GetNowCreatedUnitDataList()
    {
        // Collects only active cards from every row, in row order.
        List<DRSelectUnitData> selectUnitDataList = new List<DRSelectUnitData>();
        for (int i = 0; i < this.unitGroupDataList.Count; ++i)
        {
            selectUnitDataList.AddRange(this.unitGroupDataList[i].GetActiveUnitDataList());
        }
        return selectUnitDataList;
    }

    /// <summary>
    /// ユニットリストのスクロール有効化を切り替える
    /// </summary>
    /// <param name="isNormal">有効にするか</param>
    /// <param name="isSelect">有効にするか</param>
    /// <param name="isParty">有効にするか</param>
    /// <param name="isSelectEquip">有効にするか</param>
    /// <param name="isPossession">有効にするか</param>
    private void SwitchUnitListScroll(bool isNormal, bool isSelect, bool isParty, bool isSelectEquip, bool isPossession)
    {
        // InitializeUI always passes exactly one true, so one list's scroll bar is visible.
        this.RefNormalUnitListData.ListScrollBar.gameObject.SetActive(isNormal);
        this.RefSelectUnitListData.ListScrollBar.gameObject.SetActive(isSelect);
        this.RefPartyUnitListData.ListScrollBar.gameObject.SetActive(isParty);
        this.RefEquipmentUnitListData.ListScrollBar.gameObject.SetActive(isSelectEquip);
        this.RefPossessionUnitListData.ListScrollBar.gameObject.SetActive(isPossession);
    }

    private void SettingInstanceUnitGroup()
    {
        // Row i takes items 5i to 5i + 4, and the last row the remainder; 12 units give rows of 5,
        // 5 and 2. unitGroupDataListCount must match the list length, otherwise GetRange throws.
        this.instanceUnitGroupDictionary.Clear();
        int startIndex = 0;
        for (int i = 0; i < this.unitGroupDataListCount; ++i)
        {
            startIndex = i * 5;
            this.instanceUnitGroupDictionary.Add(i, new List<DRData.DRDataPlayerUnitInstance>(this.instanceUnitDataList.GetRange(startIndex, Mathf.Min(this.instanceUnitDataList.Count - startIndex, 5))));
        }
    }

    private void SettingBaseUnitGroup()
    {
        // Same slicing for encyclopedia entries.
        this.baseUnitGroupDictionary.Clear();
        int startIndex = 0;
        for (int i = 0; i < this.unitGroupDataListCount; ++i)
        {
            startIndex = i * 5;
            this.baseUnitGroupDictionary.Add(i, new List<DRData.DRDataEncyclopediaEntry>(this.baseUnitDataList.GetRange(startIndex, Mathf.Min(this.baseUnitDataList.Count - startIndex, 5))));
        }
    }

    private void SettingSortData(DRSortUtility.ListTypeID defaultListType, DRSortUtility.SortTypeID nowSortType, DRSortUtility.ListOrderTypeID orderType, List<DRSortUtility.SortTypeID> sortTypeList)
    {
        // Only writes the four sort settings; nothing is sorted until a data builder or
        // ReplaceUnitList runs.
        this.RefSortWindowData.SortButtonManager.ListType = defaultListType;
        this.RefSortWindowData.SortButtonManager.NowSortType = nowSortType;
        this.RefSortWindowData.SortButtonManager.NowSortOrderType = orderType;
        this.RefSortWindowData.SortButtonManager.SortActiveButtonList = sortTypeList;
    }

    private void SettingNowScrollData(UseScrollListType type)
    {
        // A new object is created on each call, so references taken earlier keep pointing at the
        // old one.
        this.NowUnitListData = new UnitListData();
        bool isNone = false;
        bool isNormal = false;
        bool isParty = false;
        bool isSelect = false;
        bool isEquipment = false;
        bool isTab = false;

        // Also fixes the row count used by the first build.
        this.startCreateUnitGroupDataNum = 8;
        // Any running refresh is cancelled first so switching lists never leaves two repeating
        // invokes; a new one starts after 0.1 s and repeats every 0.1 s unless no list is used.
        if (this.IsInvoking("RefreshWrapContent"))
        {
            this.CancelInvoke("RefreshWrapContent");
        }

        switch (type)
        {
            case UseScrollListType.None:
                isNone = true;
                break;
            case UseScrollListType.Normal:
                this.NowUnitListData.ListObj = RefNormalUnitListObj;
                this.NowUnitListData.ScrollListData = RefNormalUnitListData;
                isNormal = true;
                break;
            case UseScrollListType.Party:
                this.NowUnitListData.ListObj = RefPartyUnitListObj;
                this.NowUnitListData.ScrollListData = RefPartyUnitListData;
                isParty = true;
                break;
            case UseScrollListType.Select:
                this.NowUnitListData.ListObj = this.RefSelectUnitListObj;
                this.NowUnitListData.ScrollListData = this.RefSelectUnitListData;
                isSelect = true;
                break;
            case UseScrollListType.Equipment:
                this.NowUnitListData.ListObj = this.RefEquipmentUnitListObj;
                this.NowUnitListData.ScrollListData = this.RefEquipmentUnitListData;
                isEquipment = true;
                break;
            case UseScrollListType.TabNormal:
                this.NowUnitListData.ListObj = this.RefPossessionUnitListObj;
                this.NowUnitListData.ScrollListData = this.RefPossessionUnitListData;
                isTab = true;
                break;
        }

        if (!isNone)
        {
            this.InvokeRepeating("RefreshWrapContent", 0.1f, 0.1f);
        }

        // Only the chosen list's parent stays active; None hides all five.
        RefNormalUnitListObj.SetActive(isNormal);
        RefPartyUnitListObj.SetActive(isParty);
        RefSelectUnitListObj.SetActive(isSelect);
        RefEquipmentUnitListObj.SetActive(isEquipment);
        RefPossessionUnitListObj.SetActive(isTab);
    }

    /// <summary>
    /// ListViewを再描画する。
    /// 再描画により、WrapIndexとRealIndexが再計算される。
    /// </summary>
    private void RefreshWrapContent()
    {
        // Runs every 0.1 s from InvokeRepeating and does nothing during a drag.
        if (this.NowUnitListData.ScrollListData.IsDraggingScroll() == true)
        {
            return;
        }

        this.NowUnitListData.ScrollListData.WrapContent.WrapContent();
        // The bar is nudged by 0.001 and back, downward first when it is at or above 1.0 and
        // upward first otherwise, so the first step moves into the 0 to 1 range and the value ends
        // where it started.
        if (this.NowUnitListData.ScrollListData.ListScrollBar.value >= 1.0f)
        {
            this.NowUnitListData.ScrollListData.ListScrollBar.value -= 0.001f;
            this.NowUnitListData.ScrollListData.ListScrollBar.value += 0.001f;
        }
        else
        {
            this.NowUnitListData.ScrollListData.ListScrollBar.value += 0.001f;
            this.NowUnitListData.ScrollListData.ListScrollBar.value -= 0.001f;
        }
    }

    private void CheckPossibleEvolution(DRData.DRDataPlayerUnitInstance unitData)
    {
        // Evolvable means: an evolution table exists, the unit is at or above its level cap, and
        // for at least one recipe every material is matched by a distinct owned unit other than
        // this one. Each owned unit removes at most one matching entry. Example: a recipe needing
        // B and B succeeds with two other owned B units, and fails with one.
        const bool IsPossible = true;

        if (unitData.EvolutionTable == null)
        {
            this.unitEvolutionStatusDictionary[unitData.ID] = false;
            return;
        }

        bool isMaxLevel = unitData.Level >= unitData.LevelMax;
        bool isPossible = false;

        // The table result is computed only for max-level units and cached per table ID; later
        // units with the same table reuse it without rescanning owned units.
        if (isMaxLevel && this.unitEvolutionTableStatusDictionary.TryGetValue(unitData.EvolutionTable.ID, out isPossible) == false)
        {
            foreach (DRData.DRDataEvolution data in unitData.EvolutionTable.EvolutionList)
            {
                List<DRData.DRDataPlayerUnitBase> materialUnitList = new List<DRData.DRDataPlayerUnitBase>(data.MaterialUnitList);
                foreach (var unitPair in DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict)
                {
                    DRData.DRDataPlayerUnitInstance ownedUnit = unitPair.Value;
                    for (int i = 0; i < materialUnitList.Count; ++i)
                    {
                        // 素材ユニットのチェック
                        if (ownedUnit.PlayerUnitBase.ID == materialUnitList[i].ID && ownedUnit.ID != unitData.ID)
                        {
                            materialUnitList.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (materialUnitList.Count == 0)
                {
                    // ここで見つかったので、確認終了
                    isPossible = true;
                    break;
                }
            }

            this.unitEvolutionTableStatusDictionary[unitData.EvolutionTable.ID] = isPossible;
        }

        // Below max level the result is false, and the table cache is left untouched.
        this.unitEvolutionStatusDictionary[unitData.ID] = (isPossible && isMaxLevel == IsPossible);
    }
    #endregion PrivateMethods

    #region InternalClass
    /// <summary>
    /// ソート管理に利用するクラス
    /// </summary>
    [System.Serializable]
    public class SortData
    {
        public DRSortButtonManager SortButtonManager;           // ソート管理に利用するやつ
        /// <summary>
        /// Default list type for possession screens other than synthesis base and material, which
        /// use fixed list types in Initialize.
        /// </summary>
        public DRSortUtility.ListTypeID DefaultPosessionUnitListType;
        /// <summary>
        /// Sort keys offered on every screen except the encyclopedia.
        /// </summary>
        public List<DRSortUtility.SortTypeID> PosessionUnitSortTypeList = new List<DRSortUtility.SortTypeID>();
        /// <summary>
        /// Encyclopedia list type; the Inspector can change the default.
        /// </summary>
        public DRSortUtility.ListTypeID DefaultPictorialBookUnitListType = DRSortUtility.ListTypeID.PictorialBookList;
        public List<DRSortUtility.SortTypeID> PictorialBookUnitSortTypeList = new List<DRSortUtility.SortTypeID>();
    }

    /// <summary>
    /// ユニットの選択情報を保持するクラス
    /// </summary>
    public class SelectUnitData
    {
        /// <summary>
        /// Written together by SetUnitDataIsSelectFrame.
        /// </summary>
        public bool IsSelected;
        public long UnitID;
    }

    /// <summary>
    /// 利用するユニットリスト管理用のデータ
    /// </summary>
    public class UnitListData
    {
        /// <summary>
        /// Parent object shown for this list and its scroll data; both stay null for
        /// UseScrollListType.None.
        /// </summary>
        public GameObject ListObj;
        public DRScrollListData ScrollListData;
    }
    #endregion InternalClass

    #region Enum Structure
    /// <summary>
    /// 使用するUnitGroupListType用
    /// </summary>
    public enum UseScrollListType
    {
        /// <summary>
        /// No list: every container is hidden and no wrap refresh runs.
        /// </summary>
        None,                               // 指定しない
        Normal,                             // 通常のユニットリスト
        Party,                              // パーティリスト
        Select,                             // ユニットを選択できるリスト（強化合成の素材選択・売却）
        Equipment,                          // 装備対象ユニットのリスト
        TabNormal,                          // 上部にタブ情報をいれたリスト
    }
    #endregion
}
