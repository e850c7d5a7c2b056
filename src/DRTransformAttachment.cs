/*
 * Caches its own transform and resets its local scale to one on Awake; LateUpdate returns early
 * without an AttachTrans.
 */
using UnityEngine;

public class DRTransformAttachment : MonoBehaviour
{
    public Transform AttachTrans;
    public Transform MyTrans;
    
    void Awake()
    {
        MyTrans = gameObject.transform;
        MyTrans.localScale = Vector3.one;
    }

    void LateUpdate()
    {
        if (AttachTrans == null) { return; }
    }
}
