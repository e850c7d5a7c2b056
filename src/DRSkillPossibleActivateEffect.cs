using UnityEngine;

/// <summary>
/// Shows the skill-active effect on this object when it becomes enabled.
/// </summary>
public class DRSkillPossibleActivateEffect : MonoBehaviour
{
	#region --------- 変数への参照 ----------

private DRRecycleEffect		ActiveEffectObj	= null;

	#endregion // about references

	#region --------- MonoDevelop ----------

	private void Update()
	{
	}

	private void OnEnable()
	{
		// Skips fetching while an effect from the current enable is still held; the reference
		// is cleared on disable so each enable fetches and plays a new one.
		if( ActiveEffectObj != null ){ return; }

		ActiveEffectObj = DRObjectRecycleManager.Inst.GetCommonEffect( DRObjectRecycleManager.CommonEffectID.SkillActiveEffect );
		ActiveEffectObj.Setup( DRTime.Group.PlayerUnit, this.transform, this.transform.position );
		ActiveEffectObj.Play();
	}

	private void OnDisable()
	{
		ActiveEffectObj = null;
	}

	#endregion // Monodevelop
}
