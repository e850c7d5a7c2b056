/*
 * Fills one group of veteran reward slots from a list of login total bonuses and records which
 * group it is. SettingRewardData pairs slot i with bonus i, hides slots past the list's end and
 * rebuilds the list of active slots. Bonuses beyond the slot count are not shown. A one-way flag,
 * set by FinishAddSlideData and not cleared in this class, reports whether the group has been
 * added to the slide data.
 */
using UnityEngine;

public class DRVeteranRewardsGroupData : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    //-------------------------------------------------------
    // インスペクタ反映
    //-------------------------------------------------------
    public Transform RefTweenParentTransform;

    //-------------------------------------------------------
    // スクリプト内反映
    //-------------------------------------------------------
    private int GroupIndex = 0;

    private bool IsFinishedAdd = false;

    public System.Collections.Generic.List<DRVeteranRewardsItemData> RefVeteranRewardsItemDataList = new System.Collections.Generic.List<DRVeteranRewardsItemData>();

    private System.Collections.Generic.List<DRVeteranRewardsItemData> ActiveRewardItemDataList = new System.Collections.Generic.List<DRVeteranRewardsItemData>();
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region プロパティ

    /// <summary>
    /// 追加されているかどうか（スライドデータ）
    /// </summary>
    public bool IsFinishedAddSlideData
    {
        get { return this.IsFinishedAdd; }
    }
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数

    /// <summary>
    /// データの設定
    /// </summary>
    public void SettingRewardData(int groupIndex, System.Collections.Generic.List<DRData.DRDataLoginTotalBonus> rewardDataList, DRUIMoveSceneStart slideFadeUIData)
    {
        this.GroupIndex = groupIndex; // データインデックスを保持

        // Cleared first so that repeated calls don't stack slots from earlier data.
        this.ActiveRewardItemDataList.Clear();
        for (int rewardItemData = 0; rewardItemData < this.RefVeteranRewardsItemDataList.Count; rewardItemData++) {
            // Same as index >= count; with 5 slots and 3 bonuses, slots 0 to 2 are filled and
            // slots 3 and 4 hidden, and with an empty list Count - 1 is -1, so every slot is
            // hidden.
            if (rewardItemData > rewardDataList.Count - 1) {
                this.RefVeteranRewardsItemDataList[rewardItemData].gameObject.SetActive(false);
            }
            else {
                // 非表示かどうか
                if (!this.RefVeteranRewardsItemDataList[rewardItemData].gameObject.activeSelf) {
                    this.RefVeteranRewardsItemDataList[rewardItemData].gameObject.SetActive(true);
                }

                // 報酬類が設定されているものは、ここで設定
                this.RefVeteranRewardsItemDataList[rewardItemData].SetUpRewardData(rewardDataList[rewardItemData]);
                // Only filled slots enter the active list, in slot order.
                this.ActiveRewardItemDataList.Add(this.RefVeteranRewardsItemDataList[rewardItemData]);
            }
        }

    }

    /// <summary>
    /// データインデックス取得
    /// </summary>
    public int GetGroupIndex()
    {
        return this.GroupIndex;
    }

    /// <summary>
    /// 追加されているかどうか
    /// </summary>
    public void FinishAddSlideData()
    {
        this.IsFinishedAdd = true;
    }
    #endregion
    //========================================================================================================
}
