/*
 * Fills a treasure mission popup with a title sprite, two localized messages and the reward's
 * icon. The mission type chooses the sprite name and the pair of localization keys. The treasure
 * name and the reward's display name from DRCommonUIUtility are formatted into those texts, and
 * the icon texture is loaded asynchronously from the item asset bundle.
 */
using UnityEngine;
using DRData;

public class DRBattleResultMissionPopUp : DRPopUpWindowBase {

    //=========================================================//
    // ■定数（列挙型）
    //=========================================================//
    public enum MissionTypeID {
        OpenNewMission,    // クエストミッション開始ポップアップ表示.
        AchievedMission,   // クリアクエストミッション獲得ポップアップ表示.
    }

    //=========================================================//
    // ■ 変数(参照)
    //=========================================================//
    // ポップアップタイトル名.
    public UISprite RefTitleSprite;

    // 宝箱獲得時メッセージ.
    public UILabel RefTreasureMessageLabel;

    // アイテム獲得時メッセージ.
    public UILabel RefRewardItemMessageLabel;

    // アイテムアイコン.
    public UITexture RefRewardItemIconTexture;

    //=========================================================//
	// ■　プログラム = 設定 //.
	//=========================================================//
    // 設定.
    public void SettingBattleResultMission(MissionTypeID missionType, string treasureName, DRReward rewardData) {

        // A type outside both cases leaves all three strings empty, so the popup shows a blank
        // title and blank messages but still loads the icon.
        string missionTitle = string.Empty;
        string treasureMessage = string.Empty;
        string rewardMessage = string.Empty;

        // ミッションのタイトル種別によってローカライズ登録設定.
        switch (missionType) {
        case MissionTypeID.OpenNewMission:
            missionTitle = "BattleResult_Txt07";
            // Each localized text is a format string whose first placeholder takes the treasure
            // name, or the reward name on the next line.
            treasureMessage = string.Format(Localization.Get("Result_Treasure_New_Info01"), treasureName);
            rewardMessage = string.Format(Localization.Get("Result_Treasure_New_Info02"), DRCommonUIUtility.GetRewardDataName(rewardData));
            break;
        case MissionTypeID.AchievedMission:
            missionTitle = "BattleResult_Txt08";
            treasureMessage = string.Format(Localization.Get("Result_Treasure_Cmp_Info01"), treasureName);
            rewardMessage = string.Format(Localization.Get("Result_Treasure_Cmp_Info02"), DRCommonUIUtility.GetRewardDataName(rewardData));
            break;
        }

        // ポップアップデータ設定.
        this.RefTitleSprite.spriteName = missionTitle;
        // Resizes the sprite to match the sprite name just assigned, since the two titles can
        // differ in size.
        this.RefTitleSprite.MakePixelPerfect();
        this.RefTreasureMessageLabel.text = treasureMessage;
        this.RefRewardItemMessageLabel.text = rewardMessage;       
        
        // The icon loads asynchronously, so the texture can appear after the texts are already
        // shown.
        DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexItem, rewardData, RefRewardItemIconTexture, null, false);

    }
}
