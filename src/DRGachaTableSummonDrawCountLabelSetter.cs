/*
 * Shows the continuous draw count for the table on a UILabel and moves the label for BothDraw or
 * MultipleDraw tables; a null table clears the text.
 */
using UnityEngine;

public class DRGachaTableSummonDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ

    #region データ更新
    /// <summary>ガチャテーブルデータ更新通知</summary>
    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
    {
        if (data == null)
        {
            refContent.text = string.Empty;
            return;
        }

        if (data.DrawType == DRData.EDrawType.BothDraw)
        {
            refContent.transform.localPosition = new Vector3(-4.0f, -445.0f, -70.0f);
        }
        else if (data.DrawType == DRData.EDrawType.MultipleDraw)
        {
            refContent.transform.localPosition = new Vector3(-167.0f, -445.0f, -70.0f);
        }
        // A SingleDraw table gets empty text and keeps its last position. The count comes from
        // GetGachaDrewCount with true, where the single-draw label passes false.
        var isShow = data.DrawType == DRData.EDrawType.BothDraw || data.DrawType == DRData.EDrawType.MultipleDraw;
        refContent.text = isShow ? Localization.Format("Gacha_Summon_Count", DRData.DRDataManager.Instance.EconomyManager.GetGachaDrewCount(data.ID, true).ToString()) : string.Empty;
    }
    #endregion データ更新
    #endregion メッセージ
}
