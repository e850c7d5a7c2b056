/*
 * On each unit base update, DRCommonUIUtility.SetUnitClassName writes the unit's class name into
 * the UILabel.
 */
using UnityEngine;

public class DRPlayerUnitBaseClassNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        DRCommonUIUtility.SetUnitClassName(data.Class, refContent);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
