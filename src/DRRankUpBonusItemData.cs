/*
 * Drives one rank-up bonus slot: it shows the slot's rank label and cycles its reward icon through
 * the slot's reward list. SettingItemData stores the rewards and starts the first icon. With more
 * than one reward, each StartItemIconView call loads the current icon, plays the TweenAlpha fade
 * and advances the index. SwitchViewFinish stays false until the tween calls FinishItemIconView,
 * and the owning window polls that flag to begin the next turn. Clicking the icon opens a pop-up
 * listing all of the slot's rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRRankUpBonusItemData : MonoBehaviour {

    public GameObject ItemIconTextureObj;
    public UILabel RankLabel;

    [HideInInspector]
    public GameObject RefRewardNameListPopUpObj;


    [HideInInspector]
    public List<DRReward> LevelUpRewardList;

    /// <summary>
    /// True while no icon fade is running; it starts true so an idle slot never holds up the
    /// window's cycle.
    /// </summary>
    [HideInInspector]
    public bool SwitchViewFinish = true;

    /// <summary>
    /// Index of the reward whose icon loads on the next turn; wraps back to 0 after the last entry.
    /// </summary>
    private int ViewListId;
    private int RankNum;

    #region 公開メソッド

    /// <summary>
    /// 情報の設定
    /// </summary>
    public void SettingItemData(List<DRReward> levelUpRewardTableList, int rankNum) {
        // Only the list reference is stored, so ClearItemData's Clear empties the caller's list as
        // well.
        LevelUpRewardList = levelUpRewardTableList;
        ViewListId = 0;
        RankNum = rankNum;

        ItemIconTextureObj.SetActive(true);
        SettingRankLabel();

        StartItemIconView();
    }

    /// <summary>
    /// ランク数の設定
    /// 情報が変わらなくても、ランク数だけの調整ができる。
    /// </summary>
    /// <param name="rankNum"></param>
    public void SetRankNum(int rankNum) {
        RankNum = rankNum;
        SettingRankLabel();
    }


    /// <summary>
    /// 情報のクリア
    /// </summary>
    public void ClearItemData() {
        LevelUpRewardList.Clear();
        ViewListId = 0;
        RankNum = 0;
        ItemIconTextureObj.SetActive(false);
        SwitchViewFinish = true;
    }

    /// <summary>
    /// アイコンのターン開始
    /// </summary>
    public void StartItemIconView() {

        // With an empty list the previous icon and flag are left as they are.
        if (LevelUpRewardList.Count <= 0) {
            return;
        }

        // The icon for the current index loads before the index advances. With three rewards,
        // successive calls show indices 0, 1, 2, 0 and so on.
        SettingItemIconAssetBundle();

        //アイテムが複数の場合は切り替える
        if (LevelUpRewardList.Count > 1) {
            SwitchViewFinish = false;
            SwitchItemIcon("FinishItemIconView");

            //ターン用のIDを加算
            ViewListId++;

            //ターン回数が最大値より越えた場合は、最初に戻す
            if (ViewListId >= LevelUpRewardList.Count) {
                ViewListId = 0;
            }
        }
        else {
            // With a single reward the fade is switched off so the icon stays still, and
            // SwitchViewFinish is left unchanged.
            if (ItemIconTextureObj.GetComponent<TweenAlpha>() != null) {
                ItemIconTextureObj.GetComponent<TweenAlpha>().enabled = false;
            }
        }

    }

    #endregion

    /// <summary>
    /// ポップアップを開く
    /// </summary>
    public void OnRewardIconButtonClick() {

        // The list pop-up is created under this slot and registered with System priority at offset
        // (0, 5). Its script receives the settings and reward list before the pop-up is shown.
        GameObject PopUpWindow = DRUtility.Instantiate(RefRewardNameListPopUpObj, this.gameObject.transform);

        var RewardPopUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        RewardPopUpSettings.Panel = PopUpWindow.GetComponent<UIPanel>();
        RewardPopUpSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        RewardPopUpSettings.CenterPanel = false;
        RewardPopUpSettings.Location = new Vector2(0, 5);

        DRRewardNameListPopUp RewardNameListScript = PopUpWindow.GetComponent<DRRewardNameListPopUp>();
        RewardNameListScript.Settings = RewardPopUpSettings;
        RewardNameListScript.Initialize(this.LevelUpRewardList);



        DRPopUpUtility.Add(RewardPopUpSettings);
    }


    #region プライベートメソッド

    /// <summary>
    /// AssetBundleの情報から、IDに対応したアイコンを設定
    /// </summary>
    private void SettingItemIconAssetBundle() {
        UITexture ItemIconTexture = ItemIconTextureObj.GetComponent<UITexture>();
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, LevelUpRewardList[ViewListId], ItemIconTexture);
    }

    /// <summary>
    /// 終了時のフラグ
    /// </summary>
    private void FinishItemIconView() {
        SwitchViewFinish = true;
    }

    /// <summary>
    /// ランク数の文字を設定
    /// </summary>
    private void SettingRankLabel() {
        // The localized RankUp_Rank text is a format string whose {0} receives the rank number.
        RankLabel.text = string.Format(Localization.Get("RankUp_Rank"), RankNum.ToString());
    }

    /// <summary>
    /// アイコンのターン
    /// </summary>
    private void SwitchItemIcon(string callWhenFinished) {
        // Returns without playing anything when the object has no TweenAlpha.
        if (ItemIconTextureObj.GetComponent<TweenAlpha>() == null) {
            return;
        }

        TweenAlpha tween = ItemIconTextureObj.GetComponent<TweenAlpha>();
        // On completion the tween invokes the named method on this game object; here that is
        // FinishItemIconView, which sets SwitchViewFinish back to true.
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = callWhenFinished;
        // Rewinds before enabling, so every turn replays the fade from its start.
        tween.ResetToBeginning();
        tween.enabled = true;
        tween.Play(true);
    }

    #endregion



}
