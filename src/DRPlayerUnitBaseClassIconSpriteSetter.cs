/*
 * On each unit base update, passes the unit's Class and this UISprite to
 * DRCommonUIUtility.SetUnitClassIcon.
 */
using UnityEngine;

public class DRPlayerUnitBaseClassIconSpriteSetter : DRObserverSyncComponentBase<UISprite>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        DRCommonUIUtility.SetUnitClassIcon(data.Class, refContent);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
