/*
 * Returns a tweened object to the recycle manager once all its tweens have finished. Setup must
 * supply the object and its tween lists before Update runs. Each OnEnable re-arms the check.
 */
using UnityEngine;
using System.Collections.Generic;


public class DRTweenPlayEndCheck : MonoBehaviour
{
    private GameObject Obj = null;
    private List<TweenPosition> TweenPositions = null;
    private List<TweenScale> TweenScales = null;
    private List<TweenAlpha> TweenAlphas = null;
    private bool IsActive = false;

    void OnEnable()
    {
        IsActive = true;
    }
    
    void Update()
    {
        if (IsActive == false)
            return;

        if (TweenPositions != null)
        {
            // Counts the tweens that are still enabled. For example, with 3 tweens of which 2 are
            // disabled, cnt is 1 and the check waits. A null list is skipped, and an empty list
            // never blocks.
            int cnt = TweenPositions.Count;
            for (int i = 0; i < TweenPositions.Count; i++)
            {
                if (TweenPositions[i].enabled == false)
                    cnt--;
            }

            if (cnt > 0)
                return;
        }

        if (TweenScales != null)
        {
            int cnt = TweenScales.Count;
            for (int i = 0; i < TweenScales.Count; i++)
            {
                if (TweenScales[i].enabled == false)
                    cnt--;
            }

            if (cnt > 0)
                return;
        }

        if (TweenAlphas != null)
        {
            int cnt = TweenAlphas.Count;
            for (int i = 0; i < TweenAlphas.Count; i++)
            {
                if (TweenAlphas[i].enabled == false)
                    cnt--;
            }

            if (cnt > 0)
                return;
        }

        // Disarming here means the object is recycled only once per enable.
        IsActive = false;
        Obj.transform.parent = DRObjectRecycleManager.Inst.transform;
        Obj.SetActive(false);
    }

    /// <summary>
    /// Any list may be null, which leaves that tween type out of the check.
    /// </summary>
    public void Setup(GameObject obj, List<TweenPosition> pos, List<TweenScale> scl, List<TweenAlpha> alp)
    {
        Obj = obj;
        TweenPositions = pos;
        TweenScales = scl;
        TweenAlphas = alp;
    }
}
