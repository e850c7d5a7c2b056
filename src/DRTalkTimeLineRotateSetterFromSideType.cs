/*
 * Turns the Transform to the local rotation of the left or right anchor chosen by the line's
 * IconSideType; a null side leaves it as it is.
 */
using UnityEngine;

public class DRTalkTimeLineRotateSetterFromSideType : DRObserverSyncComponentBase<Transform>
{
    #region メンバ変数
    [SerializeField]
    private Transform refLeftRotate;
    [SerializeField]
    private Transform refRightRotate;
    #endregion // メンバ変数

    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        if (data.IconSideType == null) { return; }

        // Side 0 selects the left anchor; any other value selects the right.
        var anchor = data.IconSideType.Value == 0 ? refLeftRotate : refRightRotate;
        refContent.localRotation = anchor.localRotation;
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
