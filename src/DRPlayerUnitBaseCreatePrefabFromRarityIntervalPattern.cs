/*
 * Passes the unit's Rank unchanged to the base class Create, unlike the rank-pattern variant,
 * which subtracts one.
 */
using UnityEngine;

public class DRPlayerUnitBaseCreatePrefabFromRarityIntervalPattern : DRCreatePrefabIntervalPatternBase
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        Create(data.Rank);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
