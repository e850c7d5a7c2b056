/*
 * Shows one veteran login reward as a day label, a reward icon and a got mark, and on tap opens a
 * popup listing every reward in the set. SetUpRewardData must run before the tap handler, since
 * the tap reads the stored bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRVeteranRewardsItemData : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    //-------------------------------------------------------
    // インスペクタ反映
    //-------------------------------------------------------
    public UITexture RefRewardIcomTexture;

    public UISprite RefGetIconSprite;

    /// <summary>
    /// 日付
    /// </summary>
    public UILabel RefDayLabel;

    public GameObject RefRarityEffectObj;

    /// <summary>
    /// 報酬一覧
    /// </summary>
    public GameObject RefRewardNameListPopUpObj;

    //-------------------------------------------------------
    // スクリプト内反映
    //-------------------------------------------------------
    private DRData.DRDataLoginTotalBonus LoginTotalBonus;
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数

    /// <summary>
    /// データ更新
    /// </summary>
    public void SetUpRewardData(DRData.DRDataLoginTotalBonus loginTotalBonusData)
    {
        this.LoginTotalBonus = loginTotalBonusData;

        // The got mark shows once the player's total login count reaches the bonus day; with Count
        // 30 it shows at 30 or more logins and hides at 29.
        this.RefGetIconSprite.gameObject.SetActive(this.LoginTotalBonus.Count <= DRData.DRDataManager.Instance.EconomyManager.LoginTotalCount);

        this.RefDayLabel.text = Localization.Format("Privilege_Day", this.LoginTotalBonus.Count.ToString());

        // The icon comes from the first reward only, so the reward set needs at least one entry.
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, this.LoginTotalBonus.RewardSet.RewardList[0], this.RefRewardIcomTexture);
    }

    /// <summary>
    /// アイコンタップ
    /// </summary>
    public void OnIconButtonClick()
    {
        GameObject popUp = DRUtility.Instantiate(this.RefRewardNameListPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popUp.GetComponent<UIPanel>();
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        settings.CenterPanel = false;
        // Placed 5 units above the centre rather than centred.
        settings.Location = new Vector2(0.0f, 5.0f);
        DRRewardNameListPopUp rewardNameListPopUp = popUp.GetComponent<DRRewardNameListPopUp>();
        rewardNameListPopUp.Settings = settings;

        // 報酬
        System.Collections.Generic.List<DRData.DRReward> rewardList = new System.Collections.Generic.List<DRData.DRReward>();
        // The rewards are copied into a new list, so the popup gets its own list rather than the
        // set's list.
        rewardList.AddRange(this.LoginTotalBonus.RewardSet.RewardList);
        rewardNameListPopUp.Initialize(rewardList);

        // The settings are assigned and the list initialised before the popup is queued.
        DRPopUpUtility.Add(settings);
    }
    #endregion
    //========================================================================================================
}
