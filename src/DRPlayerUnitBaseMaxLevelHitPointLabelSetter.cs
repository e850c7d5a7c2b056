/*
 * Shows max-level hit points as HPBase plus the HP table entry for LevelMax; for example, base 500
 * with entry 300 shows 800.
 */
using UnityEngine;

public class DRPlayerUnitBaseMaxLevelHitPointLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.text = (data.HPBase + data.HPTable.ValueDict.DRGetValue(data.LevelMax, true)).ToString();
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
