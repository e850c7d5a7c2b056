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
		// Reuses the first effect fetched, so a second enable does not fetch or replay another
		// one.
		if( ActiveEffectObj != null ){ return; }

		ActiveEffectObj = DRObjectRecycleManager.Inst.GetCommonEffect( DRObjectRecycleManager.CommonEffectID.SkillActiveEffect );
		ActiveEffectObj.Setup( DRTime.Group.PlayerUnit, this.transform, this.transform.position );
		ActiveEffectObj.Play();
	}

	#endregion // Monodevelop
}
