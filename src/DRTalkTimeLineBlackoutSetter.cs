/*
 * Plays the blackout TweenColor forward when BlackOut is True and backward for any other state
 * except None, which leaves the tween untouched.
 */
using UnityEngine;

public class DRTalkTimeLineBlackoutSetter : DRObserverSyncComponentBase<TweenColor>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        if (data.BlackOut == DRData.DRDataTalkTimeline.StateType.None) { return; }

        refContent.Play(data.BlackOut == DRData.DRDataTalkTimeline.StateType.True);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
