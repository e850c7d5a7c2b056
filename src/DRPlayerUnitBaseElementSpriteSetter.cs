/*
 * On each unit base update, sets the UISprite to the sprite name for the unit's Element, always
 * passing false to GetElementSpriteName.
 */
using UnityEngine;

public class DRPlayerUnitBaseElementSpriteSetter : DRObserverSyncComponentBase<UISprite>
{
    #region メンバ変数
    /// <summary>クエスト系表示かどうか</summary>
    [SerializeField]
    private bool isQuestGroup;
    #endregion メンバ変数

    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.spriteName = DRCommonUIUtility.GetElementSpriteName(data.Element, false);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
