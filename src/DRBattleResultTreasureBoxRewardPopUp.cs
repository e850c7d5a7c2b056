/*
 * Shows a treasure's name and a sprite chosen by the element of the treasure's quest group; the
 * treasure box group calls SettingTreasureData right after creating this popup.
 */
using UnityEngine;
using DRData;

public class DRBattleResultTreasureBoxRewardPopUp : DRPopUpWindowBase {

    //=========================================================//
    // ■ 変数(参照)
    //=========================================================//
    // 宝箱名.
    public UILabel RefTreasureNameLabel;

    // 宝箱画像.
    public UISprite RefTreasureIconSprite;

    //=========================================================//
    // ■　プログラム = 設定 //.
    //=========================================================//
    public void SettingTreasureData(DRDataTreasure treasureData) {

        // 宝箱の名前.
        RefTreasureNameLabel.text = treasureData.Name;

        // 宝箱画像.
        RefTreasureIconSprite.spriteName = DRCommonUIUtility.GetTreasureSpriteName(treasureData.Quest.QuestGroup.Element, true);
    }
}
