/*
 * Shows max-level recovery as RecoveryBase plus the recovery table entry for LevelMax; for
 * example, base 50 with entry 40 shows 90.
 */
using UnityEngine;

public class DRPlayerUnitBaseMaxLevelRecoveryLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = (data.RecoveryBase + data.RecoveryTable.ValueDict.DRGetValue(data.LevelMax, true)).ToString();
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
