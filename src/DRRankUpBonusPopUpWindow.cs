/*
 * Fills the rank-up bonus window's slots each time it becomes active, then keeps their icon
 * animations in step. OnEnable walks the slots over the next consecutive levels, shows only those
 * whose level-up entry has a reward set, and writes the first such slot's reward names into
 * NextBonusLabel. Update waits until every multi-reward slot has finished its fade, then starts
 * the next icon in all of them together, so the slots switch in lockstep.
 */
using System.Collections.Generic;
using static DRConstant;
using DRData;
using UnityEngine;



/// <summary>
/// ランクアップボーナス付きポップアップのウインドウ制御
/// </summary>
public class DRRankUpBonusPopUpWindow : MonoBehaviour {

    [HideInInspector]
    public List<DRRankUpBonusItemData> BonusItemDataList = new List<DRRankUpBonusItemData>();

    [HideInInspector]
    public UILabel NextBonusLabel;



    private void Update() {

        bool IsViewFinish = true;
        // The three checks leave only slots with two or more rewards. Single-reward slots never
        // animate and so never block the cycle.
        for (int n = 0; n < BonusItemDataList.Count; n++) {
            if (BonusItemDataList[n].LevelUpRewardList == null) {
                continue;
            }
            if (BonusItemDataList[n].LevelUpRewardList.Count <= 0) {
                continue;
            }
            if (BonusItemDataList[n].LevelUpRewardList.Count <= 1) {
                continue;
            }
            if (BonusItemDataList[n].SwitchViewFinish == false) {
                IsViewFinish = false;
            }
        }

        if (IsViewFinish == false) {
            return;
        }

        for (int n = 0; n < BonusItemDataList.Count; n++) {
            if (BonusItemDataList[n].LevelUpRewardList == null) {
                continue;
            }
            if (BonusItemDataList[n].LevelUpRewardList.Count <= 0) {
                continue;
            }
            if (BonusItemDataList[n].LevelUpRewardList.Count <= 1) {
                continue;
            }
            // Starting the next icon sets the slot's SwitchViewFinish to false again until its
            // tween ends, which holds off the next round.
            BonusItemDataList[n].StartItemIconView();
        }
    }



    private void OnEnable() {

        // 現在のマイページにいるプレイヤーのレベルを取得 +1しないとボタンを押した段階で１レベル分を読み込んでしまう
        DRDataLevelUp nextLevelUpData = DRDataManager.Instance.TableManager.GetLevelUp(DRDataManager.Instance.UserManager.Player.Level +1);
        // With no next level defined, the slots and label keep whatever they showed before.
        if (nextLevelUpData == null) {
            return;
        }


        // Slot n stands for level current + n + 1. For example, at level 10 three slots cover
        // levels 11, 12 and 13.
        int Level = DRDataManager.Instance.UserManager.Player.Level;
        int ActiveStartId = -1;
        for (int n = 0; n < BonusItemDataList.Count; n++) {
            // Each slot is hidden first and shown again only when its level has a reward set;
            // SetRankNum still runs for hidden slots.
            BonusItemDataList[n].gameObject.SetActive(false);
            Level += 1;

            DRDataLevelUp dataLevelUp = DRDataManager.Instance.TableManager.GetLevelUp(Level);
            if (dataLevelUp != null && dataLevelUp.RewardSet != null) {
                BonusItemDataList[n].gameObject.SetActive(true);
                
                BonusItemDataList[n].SettingItemData(dataLevelUp.RewardSet.RewardList, Level);
                if (ActiveStartId < 0) {
                    ActiveStartId = n;
                }
            }

            BonusItemDataList[n].SetRankNum(Level);
        }


        string nextReward = string.Empty;
        // The label lists the rewards of the first shown slot, one name per line. When no slot is
        // shown, the format receives an empty string.
        if (ActiveStartId >= 0 && BonusItemDataList[ActiveStartId].LevelUpRewardList != null) {
            for (int n = 0; n < BonusItemDataList[ActiveStartId].LevelUpRewardList.Count; n++) {
                if (n > 0) {
                    nextReward += System.Environment.NewLine;
                }
                nextReward += DRCommonUIUtility.GetRewardDataName(BonusItemDataList[ActiveStartId].LevelUpRewardList[n]);
            }
        }

        NextBonusLabel.text = string.Format(Localization.Get("RankUp_Bonus"), nextReward);
    }


}
