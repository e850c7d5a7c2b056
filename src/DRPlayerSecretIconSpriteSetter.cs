/*
 * On each player data update, sets the UISprite to the sprite name DRCommonUIUtility returns for
 * the player's SecretType.
 */
using UnityEngine;

public class DRPlayerSecretIconSpriteSetter : DRObserverSyncComponentBase<UISprite>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerData(DRData.DRDataPlayer data)
    {
        refContent.spriteName = DRCommonUIUtility.GetSecretTypeSpriteName(data.SecretType);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
