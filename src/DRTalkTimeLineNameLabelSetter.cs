/*
 * Writes the speaking character's name into the UILabel; when there is no talk element or the name
 * is empty, the previous name stays.
 */
using UnityEngine;

public class DRTalkTimeLineNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        if (data.TalkElementData == null) { return; }
        if (string.IsNullOrEmpty(data.TalkElementData.TalkChara.Name)) { return; }

        refContent.text = data.TalkElementData.TalkChara.Name;
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
