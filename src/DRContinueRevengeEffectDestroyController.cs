/*
 * When OnFinishScene runs, destroys every GameObject below this one in the hierarchy while leaving
 * this object itself in place.
 */
using UnityEngine;

/// <summary>
/// リベンジ画面のエフェクト破棄
/// </summary>
public class DRContinueRevengeEffectDestroyController : MonoBehaviour
{
    public DRContinueRevengeEffectDestroyController()
    {
    }


    private void OnFinishScene()
    {
        Transform[] childTranss = this.gameObject.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < childTranss.Length; ++i)
        {
            // GetComponentsInChildren also returns this object's own Transform, so it is skipped
            // to keep the root alive.
            if (this.gameObject == childTranss[i].gameObject)
            {
                continue;
            }

            GameObject.Destroy(childTranss[i].gameObject);
        }
    }
}
