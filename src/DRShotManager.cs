/*
 * Holds one scene-wide instance, assigned in Awake, that creates, queries and finishes the shot
 * target field. InitializeShotTargetField must run before GetShotTargetPoint, which reads the
 * created controller without a null check.
 */
using UnityEngine;

public class DRShotManager : MonoBehaviour {
	#region variables
	public static DRShotManager Inst { get; protected set; }
	
	public GameObject RefShotTargetFieldCtrl = null;
	
	public DRShotTargetFieldCtrl ShotTargetFieldCtrl { get; protected set; }
	
	#endregion
	
	#region local methods
	void Awake() {
		Inst = this;
	}
	
	void Start () {

	}
	
	void Update () {
	
	}
	
	#endregion
	
	#region global methods
	public void InitializeShotTargetField(DRData.EElement element) {
		if(ShotTargetFieldCtrl != null) {
			// Destroys only the held controller component, then builds a fresh controller from the
			// prefab under the skill parent object.
			Object.Destroy(ShotTargetFieldCtrl);
			ShotTargetFieldCtrl = null;
		}
		
		GameObject go = DRUtility.Instantiate(RefShotTargetFieldCtrl, DRBattleUtility.Inst.RefSkill3DParentObj.transform) as GameObject;
		// Added so that the instantiated field runs on the EnemyShot time group.
		DRTimeControlledEffect timeControlledEffect = go.AddComponent<DRTimeControlledEffect>();
		timeControlledEffect.TimeGroup = DRTime.Group.EnemyShot;
		
		ShotTargetFieldCtrl = go.GetComponent<DRShotTargetFieldCtrl>();
		ShotTargetFieldCtrl.Initialize(element);
	}
	
	public Vector3 GetShotTargetPoint() {
		return ShotTargetFieldCtrl.GetShotTargetPoint();
	}
	
	public void FinishShotTargetField() {
		if(ShotTargetFieldCtrl == null) {
			return;
		}
		ShotTargetFieldCtrl.FinishShotTargetField();
	}
	#endregion
}
