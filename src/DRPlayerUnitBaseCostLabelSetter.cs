/*
 * On each unit base update, shows the unit's Cost as plain decimal text in the UILabel.
 */
using UnityEngine;

public class DRPlayerUnitBaseCostLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = data.Cost.ToString();
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
