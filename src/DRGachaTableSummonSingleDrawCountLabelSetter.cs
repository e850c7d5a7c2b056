/*
 * Shows the single-draw count for the table on a UILabel, placed according to whether the table is
 * BothDraw or SingleDraw.
 */
using UnityEngine;

public class DRGachaTableSummonSingleDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ

    #region データ更新
    /// <summary>ガチャテーブルデータ更新通知</summary>
    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
    {
        var dataManager = DRData.DRDataManager.Instance;
        // Until the tutorial is finished, or when no table is given, the label is emptied and
        // nothing else changes.
        if (!dataManager.MiscManager.Tutorial.IsFinishedTutorial || data == null)
        {
            refContent.text = string.Empty;
            return;
        }

        if (data.DrawType == DRData.EDrawType.BothDraw)
        {
            refContent.transform.localPosition = new Vector3(-383.0f, -445.0f, -70.0f);
        }
        else if (data.DrawType == DRData.EDrawType.SingleDraw)
        {
            refContent.transform.localPosition = new Vector3(-220.0f, -445.0f, -70.0f);
        }
        // A MultipleDraw table gets empty text and keeps its last position.
        var isShow = data.DrawType == DRData.EDrawType.BothDraw || data.DrawType == DRData.EDrawType.SingleDraw;
        refContent.text = isShow ? Localization.Format("Gacha_Summon_Single_Count", DRData.DRDataManager.Instance.EconomyManager.GetGachaDrewCount(data.ID, false).ToString()) : string.Empty; 
    }
    #endregion データ更新
    #endregion メッセージ
}
