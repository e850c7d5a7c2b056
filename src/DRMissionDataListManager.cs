/*
 * Builds a scrolling mission list with four tabs. Daily and ongoing condition missions come from
 * the economy manager's mission statuses, and normal and special quest tabs come from its treasure
 * sets. OnStartScene selects the daily tab, then one of the two Initialize methods filters data
 * into its list and calls InitializeListData, which lays out the pooled rows, registers their
 * slide moves and refreshes the scroll list. Tab clicks and the display switch start a temporary
 * slide through EndMoveMissionDataList, and ReCreateMissionList repeats the filtering. With
 * IsQuestTreasureMission set, only treasure sets tied to the selected quest are listed, whatever
 * the tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRMissionDataListManager : MonoBehaviour
{
    /// <summary>
    /// Widgets for one tab. The background sprite name changes with selection, the arrow is shown
    /// only on the selected tab, and the badge object marks new or claimable entries. Each of the
    /// three may be null and is checked before use.
    /// </summary>
    [Serializable]
    public class TabButtonData
    {
        public UISprite BackgroundSprite = null;
        public UISprite ArrowSprite = null;
        public GameObject BadgeIconObj = null;
    }

    public enum MissionListType
    {
        Daily,
        Condition,
        NormalQuest,
        SpecialQuest,
        QuestTreasure,
    }

    public DRUIMoveSceneStart RefSlideFadeUIData = null;
    /// <summary>
    /// When true, treasure sets are filtered by the selected quest instead of by tab. Badges are
    /// not computed, and the empty-list label is left as it is.
    /// </summary>
    public bool IsQuestTreasureMission = false;

    public TabButtonData RefDailyMissionTabButtonData = null;
    public TabButtonData RefConditionMissionTabButtonData = null;
    public TabButtonData RefNormalQuestMissionTabButtonData = null;
    public TabButtonData RefSpecialQuestMissionTabButtonData = null;
    public DRSwitchButton RefListSwitchButton = null;

    public GameObject RefNoMissionNaviObj = null;
    public UILabel RefNoMissionNaviLabel = null;
    /// <summary>
    /// Resting position of the empty-list label; its slide uses x 800 and this y.
    /// </summary>
    public Vector3 NoMissionNaviPos = Vector3.zero;

    /// <summary>
    /// Pooled row windows positioned on every rebuild. Rows past MissionDataListCount are hidden,
    /// and the scroll list fills visible rows through OnMissionDataElementVisible.
    /// </summary>
    public List<DRMissionDataWindow> RefMissionDataElementList = new List<DRMissionDataWindow>();
    public Transform RefListParentTransform = null;
    public UILabel RefTitleLabel = null;
    public DRScrollListData RefMissionDataScrollListData = null;

    /// <summary>
    /// Filtered treasure sets for the quest tabs or quest-treasure mode, refilled by
    /// InitializeQuestTreasure.
    /// </summary>
    private List<DRData.DRDataTreasureSet> UseMissionDataList = new List<DRData.DRDataTreasureSet>();
    /// <summary>
    /// Filtered mission statuses for the daily and condition tabs, refilled by
    /// InitializeConditionMissionList. Only the list that matches the current mode is read.
    /// </summary>
    private List<DRData.DRDataMissionStatus> UseConditionMissionDataList = new List<DRData.DRDataMissionStatus>();
    private MissionListType ViewMissionType = MissionListType.Condition;
    /// <summary>
    /// Size of the list that was filtered last. It sets how many rows are shown and the length
    /// passed to RefreshList.
    /// </summary>
    private int MissionDataListCount = 0;
    /// <summary>
    /// Set by ReCreateMissionList so that InitializeListData starts the temporary move instead of
    /// the full move. It is cleared at the end of InitializeListData.
    /// </summary>
    private bool IsListOnlySlideMove = false;

    private void Update()
    {
        // Stores the scroll bar value every frame under the mission scroll type, so OnResetScroll
        // can restore it when the change flag is set.
        DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(RefMissionDataScrollListData.ListScrollBar.value, DRTemporaryGameData.PreviousScrollData.ScrollType.Mission);
    }

    private void OnEnable()
    {
        // Drag notifications are added while enabled and removed in OnDisable, so each add is
        // paired with a remove.
        RefMissionDataScrollListData.AddDragNotification();
    }

    private void OnDisable()
    {
        RefMissionDataScrollListData.RemoveDragNotification();
    }

    private void OnStartScene()
    {
        // Starts on the daily tab, so the quest branch below is taken only when
        // IsQuestTreasureMission is set.
        ViewMissionType = MissionListType.Daily;
        SwitchTabButton(RefDailyMissionTabButtonData, true);
        SwitchTabButton(RefConditionMissionTabButtonData, false);
        SwitchTabButton(RefNormalQuestMissionTabButtonData, false);
        SwitchTabButton(RefSpecialQuestMissionTabButtonData, false);
        CheckTabButtonBadge();

        if (RefListSwitchButton != null)
        {
            // The mode is saved as bool text by OnFinishedSwitchIconSlide. A missing key gives
            // false, which means completed missions are listed too.
            bool isViewIncompleteMission = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey) ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;
            RefListSwitchButton.Initialize(isViewIncompleteMission, new DRSwitchButton.SwitchIconSlideDelegate(OnFinishedSwitchIconSlide));
        }

        // The caution popup appears once. The key is written right after showing it, and only the
        // key's presence is checked.
        if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstMissionCautionSaveKey))
        {
            DRPopUpUtility.CreateAlertPopup(Localization.Get("Mission_First_Caution_Title"), Localization.Get("Mission_First_Caution_Message"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Normal);
            DRPlayerPrefs.SetString(DRCommonUIUtility.FirstMissionCautionSaveKey, bool.TrueString);
        }

        if (IsQuestTreasureMission || (ViewMissionType != MissionListType.Condition && ViewMissionType != MissionListType.Daily))
        {
            if (RefTitleLabel != null)
            {
                RefTitleLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectTreasureQuestData.Name;
            }

            InitializeQuestTreasure();
        }
        else
        {
            InitializeConditionMissionList();
            // Only the condition path records the current scene as the one to return to after a
            // quest.
            DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
        }
    }

    public void EndMoveMissionDataList()
    {
        // Starts the temporary slide for this object and passes the name of ReCreateMissionList,
        // the rebuild that tab clicks and the switch depend on.
        RefSlideFadeUIData.EndTempMoveUIDataMove(gameObject, "ReCreateMissionList");
    }

    public void ReCreateMissionList()
    {
        IsListOnlySlideMove = true;
        // Badges are recomputed before the list is rebuilt, so they follow the current display
        // mode.
        CheckTabButtonBadge();

        if (IsQuestTreasureMission || (ViewMissionType != MissionListType.Condition && ViewMissionType != MissionListType.Daily))
        {
            InitializeQuestTreasure();
        }
        else
        {
            InitializeConditionMissionList();
        }
    }

    public void OnDailyMissionTabButtonClick()
    {
        // Clicking the tab that is already selected returns early, so no slide or rebuild starts.
        if (ViewMissionType == MissionListType.Daily)
        {
            return;
        }

        ViewMissionType = MissionListType.Daily;

        SwitchTabButton(RefDailyMissionTabButtonData, true);
        SwitchTabButton(RefConditionMissionTabButtonData, false);
        SwitchTabButton(RefNormalQuestMissionTabButtonData, false);
        SwitchTabButton(RefSpecialQuestMissionTabButtonData, false);

        EndMoveMissionDataList();
    }

    public void OnConditionMissionTabButtonClick()
    {
        if (ViewMissionType == MissionListType.Condition)
        {
            return;
        }

        ViewMissionType = MissionListType.Condition;

        SwitchTabButton(RefDailyMissionTabButtonData, false);
        SwitchTabButton(RefConditionMissionTabButtonData, true);
        SwitchTabButton(RefNormalQuestMissionTabButtonData, false);
        SwitchTabButton(RefSpecialQuestMissionTabButtonData, false);

        EndMoveMissionDataList();
    }

    public void OnNormalQuestMissionTabButtonClick()
    {
        if (ViewMissionType == MissionListType.NormalQuest)
        {
            return;
        }

        ViewMissionType = MissionListType.NormalQuest;

        SwitchTabButton(RefDailyMissionTabButtonData, false);
        SwitchTabButton(RefConditionMissionTabButtonData, false);
        SwitchTabButton(RefNormalQuestMissionTabButtonData, true);
        SwitchTabButton(RefSpecialQuestMissionTabButtonData, false);

        EndMoveMissionDataList();
    }

    public void OnSpecialQuestMissionTabButtonClick()
    {
        if (ViewMissionType == MissionListType.SpecialQuest)
        {
            return;
        }

        ViewMissionType = MissionListType.SpecialQuest;

        SwitchTabButton(RefDailyMissionTabButtonData, false);
        SwitchTabButton(RefConditionMissionTabButtonData, false);
        SwitchTabButton(RefNormalQuestMissionTabButtonData, false);
        SwitchTabButton(RefSpecialQuestMissionTabButtonData, true);

        EndMoveMissionDataList();
    }

    private void InitializeConditionMissionList()
    {
        // Fills UseConditionMissionDataList for the daily or condition tab and sets the row count
        // from it.
        List<DRData.DRDataMissionStatus> MissionStatuses = DRData.DRDataManager.Instance.EconomyManager.GetMissionStatuses();
        UseConditionMissionDataList.Clear();
        var isViewIncompleteMission = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey) ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;
        for (int ii_1 = 0; ii_1 < MissionStatuses.Count; ii_1++)
        {
            bool IsAdd = false;

            // クエストミッションは飛ばす
            if (ViewMissionType != MissionListType.Condition && ViewMissionType != MissionListType.Daily)
            {
                continue;
            }

            // ミッションタイプ
            bool IsCheckTermType = false;
            // Daily-term missions go only to the daily tab, and Infinity-term missions go only to
            // the condition tab. Any other term leaves IsCheckTermType false, and the mission is
            // skipped.
            switch (MissionStatuses[ii_1].Mission.Term)
            {
                case DRData.EMissionTermType.Daily:
                    IsCheckTermType = (ViewMissionType == MissionListType.Daily);
                    break;

                case DRData.EMissionTermType.Infinity:
                    IsCheckTermType = (ViewMissionType == MissionListType.Condition);
                    break;
            }

            // 合わない場合は飛ばす //
            if (!IsCheckTermType)
            {
                continue;
            }

            // 完了ミッションを非表示にするか
            if (isViewIncompleteMission)
            {
                // In incomplete-only mode, a mission is kept only while AchievedAt has no value.
                // Otherwise, every mission whose term matches is kept.
                IsAdd = ((MissionStatuses[ii_1].AchievedAt.HasValue == true) == false);
            }
            else
            {
                IsAdd = true;
            }

            if (IsAdd == true)
            {
                UseConditionMissionDataList.Add(MissionStatuses[ii_1]);
            }
        }

        MissionDataListCount = UseConditionMissionDataList.Count;
        // The count must be set before InitializeListData, which reads it for row visibility and
        // the scroll length.
        InitializeListData();
    }

    private void InitializeQuestTreasure()
    {
        // データをコピー
        List<DRData.DRDataTreasureSet> TempMissionDataList = new List<DRData.DRDataTreasureSet>(DRData.DRDataManager.Instance.EconomyManager.TreasureSetDict.Values);

        // リスト削除
        UseMissionDataList.Clear();

        // Read once per rebuild. Missing key means all sets are listed, including those already
        // collected.
        var isViewIncompleteMission = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey) ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;

        // 取得出来るものだけリストに入れる
        for (int ii_1 = 0; ii_1 < TempMissionDataList.Count; ii_1++)
        {
            bool IsAdd = false;
            // In quest mode, a set is kept when any of its treasures has an ID found in the
            // selected quest's treasure list, and the inner loop stops at the first match.
            // Collected count and display mode are not checked on this path.
            if (IsQuestTreasureMission)
            {
                // クエストから見てきた場合
                for (int i = 0; i < TempMissionDataList[ii_1].TreasureList.Count; i++)
                {
                    // 現在見ているクエストのトレジャーに含まれているもの
                    if (DRTemporaryGameData.DRQuestSelectData.SelectTreasureQuestData.TreasureList.Find(data => data.ID == TempMissionDataList[ii_1].TreasureList[i].ID) != null)
                    {
                        IsAdd = true;
                        break;
                    }
                }
            }
            else
            {
                // On the quest tabs, every treasure in the set must belong to the tab's quest
                // group types, and continue skips any set that fails. TrueForAll returns true for
                // an empty treasure list, so such a set passes the check on both tabs.
                switch (ViewMissionType)
                {
                    case MissionListType.NormalQuest:
                        // 通常クエスト
                        if (TempMissionDataList[ii_1].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Main || data.Quest.QuestGroup.Type == DRData.EQuestType.Gate) == false)
                        {
                            continue;
                        }

                        if (isViewIncompleteMission)
                        {
                            // Example: CollectedCount 2 with status CompleteRewardCollected is
                            // listed when all sets are shown but dropped in incomplete-only mode.
                            // A set with CollectedCount 0 is never listed.
                            IsAdd = (TempMissionDataList[ii_1].CollectedCount > 0) && (TempMissionDataList[ii_1].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected);
                        }
                        else
                        {
                            IsAdd = (TempMissionDataList[ii_1].CollectedCount > 0);
                        }
                        break;

                    case MissionListType.SpecialQuest:
                        // スペシャルクエスト
                        if (TempMissionDataList[ii_1].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Special) == false)
                        {
                            continue;
                        }

                        if (isViewIncompleteMission)
                        {
                            IsAdd = (TempMissionDataList[ii_1].CollectedCount > 0) && (TempMissionDataList[ii_1].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected);
                        }
                        else
                        {
                            IsAdd = (TempMissionDataList[ii_1].CollectedCount > 0);
                        }
                        break;
                }
            }

            if (IsAdd == true)
            {
                UseMissionDataList.Add(TempMissionDataList[ii_1]);
            }
        }

        // As with the condition list, the count is set before InitializeListData reads it.
        MissionDataListCount = UseMissionDataList.Count;
        InitializeListData();
    }

    private void InitializeListData()
    {
        // InitializeMoveUI runs before any AddMoveUI call, including the one
        // CheckMissionDataListNum may make for the empty label. Sorting and starting the move come
        // only after all rows are registered.
        RefSlideFadeUIData.InitializeMoveUI();

        float PosY = 0.0f;
        CheckMissionDataListNum();

        for (int i = 0; i < RefMissionDataElementList.Count; i++)
        {
            // Same as i < MissionDataListCount; with a count of 0 every row is hidden.
            bool IsShowElement = (i <= MissionDataListCount - 1);

            // Rows are stacked downward by the wrap item size. For example, itemSize 150 gives y
            // 0, -150 and -300, and hidden rows are positioned too.
            RefMissionDataElementList[i].gameObject.transform.localPosition = new Vector3(0.0f, PosY, 0.0f);
            RefMissionDataElementList[i].gameObject.SetActive(IsShowElement);

            if (IsShowElement == true)
            {
                Transform baseRootTransform = RefMissionDataElementList[i].RefRootTransform;
                // Each shown row's root moves between x 800 and x 0 at its current y.
                // OnFinishSlideInMove is the name passed for the end of that move.
                Vector3 InTargetPos = new Vector3(800.0f, baseRootTransform.localPosition.y, 0.0f);
                Vector3 OutTargetPos = new Vector3(0.0f, baseRootTransform.localPosition.y, 0.0f);
                RefSlideFadeUIData.AddMoveUI(RefMissionDataElementList[i].RefRootTransform.gameObject, false, InTargetPos, OutTargetPos, RefMissionDataElementList[i].gameObject, "OnFinishSlideInMove", RefMissionDataElementList[i].transform);
            }

            PosY -= RefMissionDataScrollListData.WrapContent.itemSize;
        }

        // The scroll bar is shown only when there are entries, and RefreshList is skipped for an
        // empty list.
        RefMissionDataScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive((MissionDataListCount > 0));
        RefMissionDataScrollListData.DammyElementWidget.height = 1;

        if (MissionDataListCount > 0)
        {
            RefMissionDataScrollListData.RefreshList(DRScrollListData.ListType.Vertical, MissionDataListCount, OnMissionDataElementVisible, true);
        }

        RefSlideFadeUIData.SortingAdditionalUIDataHeight();

        // A first build starts the full move; a rebuild from ReCreateMissionList starts only the
        // temporary move.
        if (IsListOnlySlideMove == false)
        {
            RefSlideFadeUIData.StartMoveUI();
        }
        else
        {
            RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty); // TempMove 開始
        }

        // Zeroes the clip offset, the clip region origin and the scroll view position while
        // keeping the clip size. This puts the list at the top before OnResetScroll may restore a
        // saved value.
        RefMissionDataScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
        RefMissionDataScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0.0f, 0.0f, RefMissionDataScrollListData.ListScrollView.panel.baseClipRegion.z, RefMissionDataScrollListData.ListScrollView.panel.baseClipRegion.w);
        RefMissionDataScrollListData.ListScrollView.gameObject.transform.localPosition = Vector3.zero;
        OnResetScroll();
        IsListOnlySlideMove = false;
    }

    private void OnMissionDataElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // realIndex is made non-negative, so 0, -1 and -2 map to entries 0, 1 and 2. The shown
        // number is realIndex + 1, so entry 0 is numbered 1.
        realIndex = Mathf.Abs(realIndex);

        DRMissionDataWindow DataWindow = elementObject.GetComponent<DRMissionDataWindow>();
        if (DataWindow == null)
        {
            // Rows without a DRMissionDataWindow component are ignored.
            return;
        }

        // Uses the same mode test as the rebuild to pick the list. An index past its end returns
        // without setting up the row.
        if (IsQuestTreasureMission || (ViewMissionType != MissionListType.Condition && ViewMissionType != MissionListType.Daily))
        {
            // クエストミッションのタブ
            if (realIndex > (UseMissionDataList.Count - 1))
            {
                return;
            }

            DataWindow.SetUpQuestMissionData(this, realIndex + 1, UseMissionDataList[realIndex]);
        }
        else
        {
            // 条件ミッションのタブ
            if (realIndex > (UseConditionMissionDataList.Count - 1))
            {
                return;
            }

            DataWindow.SetUpConditionMissionData(this, realIndex + 1, UseConditionMissionDataList[realIndex]);
        }

        // Called after setup so the slide data follows the row's new content.
        RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
    }

    private void OnResetScroll()
    {
        DRTemporaryGameData.PreviousScrollData.ScrollType CacheType = DRTemporaryGameData.PreviousScrollData.ScrollType.Mission;
        // Restores the stored scroll value only if the change flag is set, and otherwise scrolls
        // to 0. The flag is then cleared, so later rebuilds start at 0 unless something sets it
        // again.
        RefMissionDataScrollListData.ListScrollBar.value = (DRTemporaryGameData.PreviousScrollData.GetScrollValueChange(CacheType) == true) ?
                                                           DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue(CacheType) : 0.0f;
        DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(false, CacheType);
    }

    private void CheckMissionDataListNum()
    {
        // Quest-treasure mode leaves the empty label untouched.
        if (IsQuestTreasureMission)
        {
            return;
        }

        // Quest tabs test UseMissionDataList and daily or condition tabs test
        // UseConditionMissionDataList, so only the list for the current mode decides the label.
        if (((ViewMissionType != MissionListType.Daily && ViewMissionType != MissionListType.Condition) == true && (UseMissionDataList.Count <= 0)) ||
            ((ViewMissionType == MissionListType.Condition || ViewMissionType == MissionListType.Daily) == true && (UseConditionMissionDataList.Count <= 0)))
        {
            RefNoMissionNaviObj.SetActive(true);
            RefNoMissionNaviLabel.text = Localization.Get("Mission_Tab_NoMission");
            // The empty label joins the same slide as the rows, between x 800 and
            // NoMissionNaviPos.
            RefSlideFadeUIData.AddMoveUI(RefNoMissionNaviObj, false, new Vector3(800.0f, NoMissionNaviPos.y, 0.0f), NoMissionNaviPos, RefNoMissionNaviObj.transform);
        }
        else
        {
            RefNoMissionNaviObj.SetActive(false);
            RefNoMissionNaviLabel.text = string.Empty;
        }
    }

    private void SwitchTabButton(TabButtonData buttonData, bool isEnable)
    {
        if (buttonData.BackgroundSprite != null)
        {
            // Chooses between two sprite names by selection; the arrow follows the same flag.
            buttonData.BackgroundSprite.spriteName = (isEnable == true) ? "Shop_LimitButton_Select" : "Shop_LimitButton";
        }

        if (buttonData.ArrowSprite != null)
        {
            buttonData.ArrowSprite.gameObject.SetActive(isEnable);
        }
    }

    private void OnFinishedSwitchIconSlide(bool isActive)
    {
        // Called when the display switch finishes sliding. It saves the new mode as text for the
        // bool.Parse reads, then starts the slide that rebuilds the list under that mode.
        DRPlayerPrefs.SetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey, isActive.ToString());
        EndMoveMissionDataList();
    }

    private void CheckTabButtonBadge()
    {
        if (IsQuestTreasureMission)
        {
            return;
        }

        // Badges are computed from the full data, not from the filtered lists, so tabs that are
        // not shown get badges too.
        List<DRData.DRDataMissionStatus> MissionStatuses = DRData.DRDataManager.Instance.EconomyManager.GetMissionStatuses();
        List<DRData.DRDataTreasureSet> TreasureSetList = new List<DRData.DRDataTreasureSet>(DRData.DRDataManager.Instance.EconomyManager.TreasureSetDict.Values);

        var isViewIncompleteMission = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey) ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;

        bool HasDailyDataBadge = false;
        bool HasConditionBadge = false;
        bool HasNormalQuestBadge = false;
        bool HasSpecialQuestBadge = false;

        for (int ii_1 = 0; ii_1 < MissionStatuses.Count; ii_1++)
        {
            bool IsAdd = false;
            if (isViewIncompleteMission)
            {
                IsAdd = ((MissionStatuses[ii_1].AchievedAt.HasValue == true) == false);
            }
            else
            {
                IsAdd = true;
            }

            // A mission lights its term's badge only when it is new and passes the same
            // display-mode filter as the list.
            if (IsAdd == true && MissionStatuses[ii_1].IsNew == true)
            {
                switch (MissionStatuses[ii_1].Mission.Term)
                {
                    case DRData.EMissionTermType.Daily:
                        HasDailyDataBadge = true;
                        break;

                    case DRData.EMissionTermType.Infinity:
                        HasConditionBadge = true;
                        break;
                }
            }
        }

        for (int ii_1 = 0; ii_1 < TreasureSetList.Count; ii_1++)
        {
            bool IsAdd = false;
            // Each set is checked against the normal and special group tests separately, so a set
            // with an empty treasure list can light both badges.
            if (TreasureSetList[ii_1].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Main || data.Quest.QuestGroup.Type == DRData.EQuestType.Gate) == true)
            {
                // クエストクエスト
                if (isViewIncompleteMission)
                {
                    IsAdd = (TreasureSetList[ii_1].CollectedCount > 0) && (TreasureSetList[ii_1].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected);
                }
                else
                {
                    IsAdd = (TreasureSetList[ii_1].CollectedCount > 0);
                }

                if (IsAdd == true)
                {
                    // A listed set lights the badge when it is new or has a reward waiting to be
                    // collected.
                    if (TreasureSetList[ii_1].IsNew || TreasureSetList[ii_1].Status == DRData.DRDataTreasureSet.EStatus.CompleteRewardAvailable)
                    {
                        HasNormalQuestBadge = true;
                    }
                }
            }

            if (TreasureSetList[ii_1].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Special) == true)
            {
                // スペシャルクエスト
                if (isViewIncompleteMission)
                {
                    IsAdd = (TreasureSetList[ii_1].CollectedCount > 0) && (TreasureSetList[ii_1].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected);
                }
                else
                {
                    IsAdd = (TreasureSetList[ii_1].CollectedCount > 0);
                }

                if (IsAdd == true)
                {
                    if (TreasureSetList[ii_1].IsNew || TreasureSetList[ii_1].Status == DRData.DRDataTreasureSet.EStatus.CompleteRewardAvailable)
                    {
                        HasSpecialQuestBadge = true;
                    }
                }
            }
        }

        // The tab data objects themselves are used without a null check; only their badge objects
        // are checked.
        if (RefDailyMissionTabButtonData.BadgeIconObj != null)
        {
            RefDailyMissionTabButtonData.BadgeIconObj.SetActive(HasDailyDataBadge);
        }

        if (RefConditionMissionTabButtonData.BadgeIconObj != null)
        {
            RefConditionMissionTabButtonData.BadgeIconObj.SetActive(HasConditionBadge);
        }

        if (RefNormalQuestMissionTabButtonData.BadgeIconObj != null)
        {
            RefNormalQuestMissionTabButtonData.BadgeIconObj.SetActive(HasNormalQuestBadge);
        }

        if (RefSpecialQuestMissionTabButtonData.BadgeIconObj != null)
        {
            RefSpecialQuestMissionTabButtonData.BadgeIconObj.SetActive(HasSpecialQuestBadge);
        }
    }
}
