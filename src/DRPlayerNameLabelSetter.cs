/*
 * Writes the player's Name into the UILabel whenever the player data update message arrives.
 */
using UnityEngine;

public class DRPlayerNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerData(DRData.DRDataPlayer data)
    {
        refContent.text = data.Name;
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
