/*
 * Places an arrow under the tab button for the selected exchange type. It reads the stored tab
 * type at scene start and the message's type on each tab change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRGachaTopFragmentSoulTabButtonArrowPositionSetter : MonoBehaviour
{
    [SerializeField]
    private Transform refArrowObject;
    /// <summary>
    /// Each entry links an exchange type to the object whose x position the arrow should match.
    /// </summary>
    [SerializeField]
    private List<ArrowData> arrowDataList;

    [Serializable]
    public class ArrowData
    {
        [SerializeField]
        private DRData.EExchangeType type;
        [SerializeField]
        private Transform refSyncObject;

        public DRData.EExchangeType Type { get { return type; } }
        public Transform SyncObject { get { return refSyncObject; } }
    }

    /// <summary>
    /// 開始時に呼ばれます.
    /// </summary>
    private void OnStartScene()
    {
        Set(DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType);
    }

    /// <summary>
    /// 交換一覧に表示するデータタブが変更された
    /// </summary>
    /// <param name="type">ID after change</param>
    private void OnModifiedExchangeTabType(DRData.EExchangeType type)
    {
        Set(type);
    }

    private void Set(DRData.EExchangeType type)
    {
        // Find yields null for a type with no entry, so each selectable type needs one here.
        ArrowData data = arrowDataList.Find(a => a.Type == type);
        var localPosition = refArrowObject.localPosition;
        // Only the x coordinate is taken from the matched object; the arrow keeps its own y and z.
        localPosition.x = data.SyncObject.localPosition.x;

        refArrowObject.localPosition = localPosition;
    }
}
