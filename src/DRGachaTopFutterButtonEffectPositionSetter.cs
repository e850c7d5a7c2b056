/*
 * Moves a highlight effect onto the footer button that matches the newly selected gacha footer
 * type each time that type changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRGachaTopFutterButtonEffectPositionSetter : MonoBehaviour
{
    [SerializeField]
    private Transform refEffectObject;

    [SerializeField]
    private List<FutterButtonEffectData> dataList;

    [Serializable]
    public class FutterButtonEffectData
    {
        [SerializeField]
        private DRConstant.GachaFutterButtonType type;
        [SerializeField]
        private Transform refSyncObject;

        public DRConstant.GachaFutterButtonType Type { get { return type; } }
        public Transform SyncObject { get { return refSyncObject; } }
    }

    private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
    {
        Set(arg.NewType);
    }

    private void Set(DRConstant.GachaFutterButtonType type)
    {
        // Copies the full local position of the matching button. Find returns null for a type with
        // no entry, so each footer type needs one in dataList.
        refEffectObject.localPosition =  dataList.Find(d => d.Type == type).SyncObject.localPosition;
    }
}
