/*
 * Places the talk window at the line's coordinates and, when the line has shake data, shakes it
 * around that position with a coroutine. Each update first ends any running shake and puts the
 * window back on the shake centre, so GetPosition never keeps a coordinate from a displaced frame.
 */
using UnityEngine;
using System.Collections;

public class DRTalkTimeLineWindowPositionSetter : DRObserverSyncComponentBase<Transform>
{
    Coroutine shakeRoutine;
    /// <summary>
    /// Centre recorded when a shake starts; it is restored if the shake is interrupted.
    /// </summary>
    Vector3 shakeCenter;

    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        // A running shake ends first and puts the window back on its centre.
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
            refContent.localPosition = shakeCenter;
            shakeRoutine = null;
        }
        refContent.localPosition = GetPosition(data);
        if (data.TalkElementData != null && data.TalkElementData.Shake != null)
        {
            shakeRoutine = StartCoroutine(Shake(data.TalkElementData.Shake));
        }
    }
    #endregion // データ更新通知
    #endregion // メッセージ

    #region メソッド
    /// <summary>
    /// A null PosX or PosY keeps that coordinate from the current position.
    /// </summary>
    Vector3 GetPosition(DRData.DRDataTalkTimeline data)
    {
        var pos = refContent.localPosition;
        if (data.PosX != null)
        {
            pos.x = data.PosX.Value;
        }

        if (data.PosY != null)
        {
            pos.y = data.PosY.Value;
        }

        return pos;
    }

    public IEnumerator Shake(DRData.DRDataTalkElement.ShakeData data)
    {
        int count = data.Count;
        float curDiff = data.Diff;
        float damping = data.Damping;
        float interval = data.Interval;
        // The current position is taken as the centre.
        Vector3 oriPos = refContent.localPosition;
        shakeCenter = oriPos;

        // Each cycle moves the window diagonally by plus diff, then minus diff, waiting Interval
        // after each move, and then scales diff by Damping. For example, Diff 10, Damping 0.5 and
        // Count 2 give offsets 10, -10, 5, -5 before the window returns to centre.
        while(0 < count)
        {
            Vector3 diff = new Vector3(curDiff, curDiff, 0);

            refContent.localPosition = oriPos + diff;
            yield return new WaitForSeconds(interval);
            refContent.localPosition = oriPos - diff;
            yield return new WaitForSeconds(interval);

            curDiff *= damping;
            count--;
        }
        refContent.localPosition = oriPos;
        // Clearing the handle tells the next update that there is no shake to stop.
        shakeRoutine = null;
    }
    #endregion // メソッド
}
