/*
 * Shows max-level attack as AttackBase plus the attack table entry for LevelMax; for example, base
 * 100 with entry 250 shows 350.
 */
using UnityEngine;

public class DRPlayerUnitBaseMaxLevelAttackLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = (data.AttackBase + data.AttackTable.ValueDict.DRGetValue(data.LevelMax, true)).ToString();
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
