/*
 * Passes Rank minus one to the base class Create, so rank 1 selects index 0.
 */
using UnityEngine;

public class DRPlayerUnitBaseCreatePrefabFromRarityRankPattern : DRCreatePrefabRankPatternBase
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        Create(data.Rank - 1);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
