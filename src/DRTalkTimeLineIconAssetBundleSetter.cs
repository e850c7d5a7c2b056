/*
 * Loads the speaking character's icon into the UITexture, choosing the asset source by the
 * character's ImageType; a line without talk element data changes nothing.
 */
using UnityEngine;
using DRData;

public class DRTalkTimeLineIconAssetBundleSetter : DRObserverSyncComponentBase<UITexture>
{
    #region メッセージ
    #region データ更新通知
    void OnModifiedTalkTimeLine(DRData.DRDataTalkTimeline data)
    {
        var talkElement = data.TalkElementData;
        if (talkElement == null) { return; }

        if (talkElement.TalkChara.ImageType == ETalkCharaIconType.Boss)
        {
            DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, talkElement.TalkChara.GetCharaUnitData(), refContent);
        }
        else if (talkElement.TalkChara.ImageType == ETalkCharaIconType.Bear)
        {
            // Bear icons are loaded by IconId, cast through int to DRTutorialData.IconTypeID; any
            // other image type only logs an exception.
            DRUtility.AsyncLoadAssetBundle(refContent, (DRTutorialData.IconTypeID)(int)talkElement.TalkChara.IconId);
        }
        else
        {
            Debug.LogException(new System.ArgumentException("ImageTypeが対応していない値です"));
        }
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
