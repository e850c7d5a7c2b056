/*
 * Fills one reused list row as either a condition mission or a quest treasure set, and marks what
 * it shows as seen. The list manager calls one of the two SetUp methods when the row becomes
 * visible; each activates one sub-panel and stores the data. Update runs every frame. After a new
 * entry is set up, it reports the mission as accessed or clears the new flag on each of the set's
 * treasures, then resets its own flag. Every frame it also copies the shared new-icon tween alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRMissionDataWindow : MonoBehaviour
{
    [Serializable]
    public class ConditionMissionData
    {
        public GameObject ConditionMissionDataObj = null;
        public UILabel ConditionDescriptionLabel = null;
        public UILabel ConditionProgressLabel = null;
    }

    [Serializable]
    public class QuestMissionData
    {
        public GameObject QuestMissionDataObj = null;
        public UIDragScrollView ReceiveButtonDrag = null;
        public List<DRMissionTreasure> TreasureList = new List<DRMissionTreasure>();
        public GameObject ItemReceiveButton = null;
        public UILabel ItemReceiveButtonLabel = null;
    }

    public ConditionMissionData RefConditionMissionData = null;
    public QuestMissionData RefQuestMissionData = null;
    public UIDragScrollView RefItemButtonDrag = null;
    public DRMissionReward RefRewardItem = null;
    public UILabel NumberLabel = null;
    public GameObject RefItemGetStampObj = null;
    public UISprite RefCompleteIcon;
    public UISprite RefNewIcon;
    public TweenAlpha RefNewIconAlpha;
    public Transform RefRootTransform;

    [HideInInspector]
    public DRMissionDataListManager ListManager = null;
    [HideInInspector]
    public DRData.DRDataTreasureSet TreasureSetData = null;
    
    private DRData.DRDataMissionStatus ConditionMission = null;
    /// <summary>
    /// Set from the entry's IsNew during setup and cleared by UpdateMissionDataDisplay after it
    /// reports the access once.
    /// </summary>
    private bool IsConditionMissionNew = false;
    private bool IsQuestMissionNew = false;
    /// <summary>
    /// Set only by FinishAddSlideData and exposed read-only through IsFinishedAddSlideData.
    /// </summary>
    private bool IsFinishedAdd = false;

    public bool IsFinishedAddSlideData
    {
        get { return IsFinishedAdd; }
    }

    private void Update()
    {
        UpdateMissionDataDisplay();
    }

    public void SetUpConditionMissionData(DRMissionDataListManager manager, int missionNumber, DRData.DRDataMissionStatus conditionMissionData)
    {
        RefConditionMissionData.ConditionMissionDataObj.SetActive(true);
        RefQuestMissionData.QuestMissionDataObj.SetActive(false);
        ListManager = manager;
        ConditionMission = conditionMissionData;
        // Turns the literal two-character sequence backslash-n in the description into real line
        // breaks.
        RefConditionMissionData.ConditionDescriptionLabel.text = ConditionMission.Mission.Description.Replace("\\n", "\n");

        // Shows current count against target count through a localized fraction format.
        RefConditionMissionData.ConditionProgressLabel.text = Localization.Format("Common_Count_Fraction_Space", ConditionMission.CurrentCount.ToString(), ConditionMission.Mission.TargetCount.ToString());
        RefRewardItem.MissionData = this;
        // Only the first reward is shown, so the reward list must have at least one entry.
        RefRewardItem.SettingMissionRewardData(ConditionMission.Mission.RewardSet.RewardList[0]);
        // missionNumber is the 1-based row number from the manager.
        NumberLabel.text = string.Format(Localization.Get("MissionData_Number"), missionNumber);

        // The complete icon and the stamp are shown exactly when AchievedAt has a value.
        RefCompleteIcon.gameObject.SetActive(ConditionMission.AchievedAt.HasValue);
        RefItemGetStampObj.SetActive(ConditionMission.AchievedAt.HasValue);
        RefNewIcon.gameObject.SetActive(ConditionMission.IsNew);
        IsConditionMissionNew = ConditionMission.IsNew;
    }

    public void SetUpQuestMissionData(DRMissionDataListManager manager, int no, DRData.DRDataTreasureSet treasureSetData)
    {
        RefConditionMissionData.ConditionMissionDataObj.SetActive(false);
        RefQuestMissionData.QuestMissionDataObj.SetActive(true);
        ListManager = manager;
        // Dragging on the buttons and treasure icons is routed to the manager's list scroll view,
        // so those widgets still scroll the list.
        RefQuestMissionData.ReceiveButtonDrag.scrollView = manager.RefMissionDataScrollListData.ListScrollView;
        RefItemButtonDrag.scrollView = manager.RefMissionDataScrollListData.ListScrollView;
        TreasureSetData = treasureSetData;

        // All treasure slots are hidden first, because a reused row may have shown a larger set.
        // The next loop needs at least as many slots as the set has treasures.
        for (int ii_1 = 0; ii_1 < RefQuestMissionData.TreasureList.Count; ii_1++)
        {
            RefQuestMissionData.TreasureList[ii_1].RefMissionTreasureObj.SetActive(false);
        }

        for (int ii_1 = 0; ii_1 < TreasureSetData.TreasureList.Count; ii_1++)
        {
            RefQuestMissionData.TreasureList[ii_1].RefMissionTreasureObj.SetActive(true);
            RefQuestMissionData.TreasureList[ii_1].RefDragContets.scrollView = manager.RefMissionDataScrollListData.ListScrollView;
            RefQuestMissionData.TreasureList[ii_1].MissionData = this;
            RefQuestMissionData.TreasureList[ii_1].TreasureData = TreasureSetData.TreasureList[ii_1];
            RefQuestMissionData.TreasureList[ii_1].ChangeTreasureIcon(TreasureSetData.TreasureList[ii_1].Collected);
        }

        // Only CompleteRewardAvailable passes (false, true) to ChangeButtonGrayOut; the other two
        // states pass (true, false). The collected state also changes the label text, uses font
        // size 24 instead of 26, and shows the stamp.
        switch(TreasureSetData.Status)
        {
            case DRData.DRDataTreasureSet.EStatus.Incomplete: //達成出来ていない
                DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefQuestMissionData.ItemReceiveButton);
                RefQuestMissionData.ItemReceiveButtonLabel.fontSize = 26;
                RefQuestMissionData.ItemReceiveButtonLabel.text = Localization.Get("MissionData_Recive");
                RefCompleteIcon.gameObject.SetActive(false);
                RefNewIcon.gameObject.SetActive(TreasureSetData.IsNew);
                RefItemGetStampObj.SetActive(false);
                break;
            case DRData.DRDataTreasureSet.EStatus.CompleteRewardAvailable: //報酬獲得していない
                DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefQuestMissionData.ItemReceiveButton);
                RefQuestMissionData.ItemReceiveButtonLabel.fontSize = 26;
                RefQuestMissionData.ItemReceiveButtonLabel.text = Localization.Get("MissionData_Recive");
                RefCompleteIcon.gameObject.SetActive(true);
                RefNewIcon.gameObject.SetActive(false);
                RefItemGetStampObj.SetActive(false);
                break;
            case DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected: //報酬獲得済み
                DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefQuestMissionData.ItemReceiveButton);
                RefQuestMissionData.ItemReceiveButtonLabel.fontSize = 24;
                RefQuestMissionData.ItemReceiveButtonLabel.text = Localization.Get("MissionData_Collected");
                RefCompleteIcon.gameObject.SetActive(true);
                RefNewIcon.gameObject.SetActive(false);
                RefItemGetStampObj.SetActive(true);
                break;
        }

        // Queues the clearing of the treasures' new flag for the next Update.
        IsQuestMissionNew = TreasureSetData.IsNew;
        RefRewardItem.MissionData = this;
        RefRewardItem.SettingMissionRewardData(TreasureSetData.RewardSet.RewardList[0]);
        NumberLabel.text = string.Format(Localization.Get("MissionData_Number"), no);
    }

    public void ReCreateMissionDataList()
    {
        ListManager.ReCreateMissionList();
    }

    public void FinishAddSlideData()
    {
        // Records that the slide data was added; nothing in this class reads the flag except the
        // property.
        IsFinishedAdd = true;
    }

    private void UpdateMissionDataDisplay()
    {
        // Reports the condition mission as accessed once, then clears the flag so later frames
        // skip it.
        if (IsConditionMissionNew == true && ConditionMission != null)
        {
            DRData.DRDataManager.Instance.EconomyManager.AddAccessedMissionID(ConditionMission.ID);
            IsConditionMissionNew = false;
        }

        if (IsQuestMissionNew == true)
        {
            // Clears the new flag on every treasure in the set rather than on the set itself.
            List<DRData.DRDataTreasure> TreasureList = TreasureSetData.TreasureList;

            for (int ii_1 = 0; ii_1 < TreasureList.Count; ii_1++)
            {
                DRData.DRDataManager.Instance.EconomyManager.SetTreasureIsNew(TreasureList[ii_1], false);
            }

            IsQuestMissionNew = false;
        }

        if (DRGlobalCalculateManager.Inst != null)
        {
            // Copies the global tween value, so all new icons fade in step; it is skipped when no
            // global manager exists.
            RefNewIcon.alpha = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
        }
    }
}
