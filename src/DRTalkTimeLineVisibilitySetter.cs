/*
 * Fades through TweenAlpha: Visibility True plays the tween forward, any other state except None
 * plays it backward, and None leaves it untouched.
 */
using UnityEngine;

public class DRTalkTimeLineVisibilitySetter : DRObserverSyncComponentBase<TweenAlpha>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        if (data.Visibility == DRData.DRDataTalkTimeline.StateType.None) { return; }

        refContent.Play(data.Visibility == DRData.DRDataTalkTimeline.StateType.True);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
