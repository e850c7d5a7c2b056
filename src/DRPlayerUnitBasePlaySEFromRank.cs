/*
 * Plays the sound effect at index Rank minus one, so rank 1 plays entry 0; the second argument is
 * null.
 */
using UnityEngine;

public class DRPlayerUnitBasePlaySEFromRank : DRObserverSyncComponentBase<DRPlaySEFromId>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        refContent.Play(data.Rank - 1, null);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
