/*
 * Moves the Transform to the local position of the left or right anchor chosen by the line's
 * IconSideType; a null side leaves it in place.
 */
using UnityEngine;

public class DRTalkTimeLinePositionSetterFromSideType : DRObserverSyncComponentBase<Transform>
{
    #region メンバ変数
    [SerializeField]
    private Transform refLeftPosition;
    [SerializeField]
    private Transform refRightPosition;
    #endregion // メンバ変数

    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        if (data.IconSideType == null) { return; }

        // Side 0 selects the left anchor; any other value selects the right.
        var anchor = data.IconSideType.Value == 0 ? refLeftPosition : refRightPosition;
        refContent.localPosition = anchor.localPosition;
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
