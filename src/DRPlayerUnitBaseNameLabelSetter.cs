/*
 * Writes the unit's Name into the UILabel whenever the unit base data update message arrives.
 */
using UnityEngine;

public class DRPlayerUnitBaseNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = data.Name;
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
