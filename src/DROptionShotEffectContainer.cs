/*
 * Holds inspector-assigned start, loop and end effects for an option shot; when the container is
 * destroyed it despawns the start and loop effects and clears those references.
 */
using UnityEngine;

/// <summary>
/// オプション発射に関連するエフェクトを子方向に持つ.
/// 子エフェクトを発射することで、どういう動きになるか等は各項目の担当とする.
/// </summary>
public class DROptionShotEffectContainer : MonoBehaviour
{
    public DRRecycleEffect StartEffect;
    public DRRecycleEffect LoopEffect;
    public DRRecycleEffect EndEffect;

	private void OnDestroy()
	{
        if ( this.StartEffect != null )
        {
            this.StartEffect.Despawn();
		    this.StartEffect = null;
        }

        if ( this.LoopEffect != null )
        {
            this.LoopEffect.Despawn();
		    this.LoopEffect = null;
        }
	}
}
