/*
 * Each time it is enabled, it tints every child particle system with the owner's element colour
 * and plays a sound effect on the player object.
 */
using UnityEngine;

public class DRPlayerActivateSkillAura : MonoBehaviour {
	public DRPlayerCtrl PlayerCtrl;

	void OnEnable () {
		var particles = base.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(var particle in particles){
			particle.startColor = DRUtility.AttributeToColor(PlayerCtrl.UnitData.Element);
		}

		SysGame.Sound.PlaySE("SE_Btl_UI_MaxGauge", PlayerCtrl.RefPlayerObj, 0);
	}
}
