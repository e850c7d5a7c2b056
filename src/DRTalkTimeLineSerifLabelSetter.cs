/*
 * Writes the talk line into the UILabel, turning each literal backslash-n pair into a line break;
 * empty text keeps the previous line.
 */
using UnityEngine;
using System;

public class DRTalkTimeLineSerifLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        if (data.TalkElementData == null) { return; }
        if (string.IsNullOrEmpty(data.TalkElementData.Serif)) { return; }

        refContent.text = data.TalkElementData.Serif.Replace("\\n", "\n");
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
