/*
 * Moves a targeting effect to the point on the ground where the player taps. Initialize subscribes
 * the touch and mouse handlers, derives the field edges from the skill parent's position and
 * spawns the effect. OnTouchDown projects each tap onto a horizontal plane at the active player's
 * height, rejects points outside the margins and clamps the rest to the edges.
 * FinishShotTargetField unsubscribes and despawns the effect once, guarded by UsingCannon, after
 * which GetShotTargetPoint has no effect to read.
 */
using UnityEngine;

public class DRShotTargetFieldCtrl : MonoBehaviour {
	#region variables
	private DRRecycleEffect FieldEffect;
	private bool UsingCannon;
	
	private float FieldEffectSize = 1.2f;
	private Vector3 InitialPositionOfImpactPoint = new Vector3(2000f, 0, 3f);
	
	private float XMarginForTap = 10f;
	private float ZMarginForTap = -6f;

	private float XOnWorldLeftEdge;
	private float XOnWorldRightEdge;
	private float ZOnLocalBottomEdge = -3f;
	private float ZOnWorldBottomEdge;
	#endregion

	#region local methods
	public void Initialize(DRData.EElement element) {
		UsingCannon = true;
		Gesture.onTouchDownE += OnTouchDown;
		Gesture.onMouse1DownE += OnTouchDown;

		transform.position = new Vector3(0f, 0f, 0f);
		
		Vector3 worldPos = DRBattleUtility.Inst.RefSkill3DParentObj.transform.position;
		// With the skill parent at x 1 and z 4, the edges become x -4.3 and 6.3 and bottom z 1.
		ZOnWorldBottomEdge = ZOnLocalBottomEdge + worldPos.z;
		XOnWorldLeftEdge = -5.3f + worldPos.x;
		XOnWorldRightEdge = 5.3f + worldPos.x;

		CreateFieldEffect(element);
	}
	
	public void FinishShotTargetField() {
		if (!UsingCannon) {
			return;
		}
		Gesture.onTouchDownE -= OnTouchDown;
		Gesture.onMouse1DownE -= OnTouchDown;
		
		if (FieldEffect != null) {
			FieldEffect.Despawn();
			FieldEffect = null;
		}
		
		UsingCannon = false;
	}
	
	public Vector3 GetShotTargetPoint() {
		return FieldEffect.MyTransform.position;
	}
	
	public void OnTouchDown(Vector2 pos) {
		DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.ActivePlayerCtrl;
		// Taps are ignored while the active player is stunned.
		if(null != playerCtrl && playerCtrl.GetIsStunned() == true) {
			return;
		}
		
		Camera mainCamera = DRBattleUtility.Inst.Ref3DDefaultCamera;
		Vector3 activePlayerPos = DRPlayerManager.Inst.ActivePlayerCtrl.gameObject.transform.position;
		// IntersectPlaneAndLine treats the plane as passing through normal * distance, so with
		// this up normal each tap lands at the player's y.
		Plane plane = new Plane(new Vector3(0, 1, 0), activePlayerPos.y);
		// The tap becomes a segment from the near clip plane to the far clip plane, so both ends
		// are finite.
		Vector3 near = mainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, mainCamera.nearClipPlane));
		Vector3 far = mainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, mainCamera.farClipPlane));

		Vector3 intersection = Vector3.zero;
		bool hit = IntersectPlaneAndLine(ref intersection, near, far, plane);
		// Taps a little outside the bounds are accepted but clamped back to the edge. Bottom z is
		// checked first, and a tap past both the bottom and a side edge is clamped on both
		// axes.
		if (hit && IsInTouchRange(intersection)) {
			Transform tr = FieldEffect.MyTransform;

			if (intersection.z < ZOnWorldBottomEdge) {
				tr.position = new Vector3(Mathf.Clamp(intersection.x, XOnWorldLeftEdge, XOnWorldRightEdge), intersection.y, ZOnWorldBottomEdge);
			} else if (intersection.x < XOnWorldLeftEdge) {
				tr.position = new Vector3(XOnWorldLeftEdge, intersection.y, intersection.z);
			} else if (XOnWorldRightEdge < intersection.x) {
				tr.position = new Vector3(XOnWorldRightEdge, intersection.y, intersection.z);
			} else {
				tr.position = intersection;
			}

			FieldEffect.Effect.SetActive(true);
		}
	}

	public void CreateFieldEffect(DRData.EElement element) {
		Transform parentTransform = this.transform;

		FieldEffect = DRObjectRecycleManager.Inst.GetCannonTargetEffect();

		// Placed at InitialPositionOfImpactPoint under this transform until the first accepted tap
		// moves it.
		FieldEffect.Setup(DRTime.Group.PlayerShot, parentTransform, InitialPositionOfImpactPoint);
		FieldEffect.EffectColor = DRUtility.AttributeToColor(DRUtility.IntToAttribute((int)element));
		FieldEffect.Play(false);
		FieldEffect.Effect.SetActive(true);
	}

	public bool IsInTouchRange(Vector3 worldPosition) {
        Vector3 worldPos = DRBattleUtility.Inst.RefSkill3DParentObj.transform.position;
		float minX = XOnWorldLeftEdge - XMarginForTap;
		float maxX = XOnWorldRightEdge + XMarginForTap;
		float minZ = ZOnWorldBottomEdge + ZMarginForTap;

		// There is no upper z bound. With the skill parent at the origin, accepted points have x
		// between -15.3 and 15.3 and z above -9.
		if (worldPosition.z > minZ
		&&  worldPosition.x > minX && worldPosition.x < maxX) {
			return true;
		}
		return false;
	}

	public bool IntersectPlaneAndLine(ref Vector3 vec, Vector3 A, Vector3 B, Plane PL) {
		// The signed distances of both ends from the plane are dot products with the normal. The
		// segment is rejected when it lies in the plane or when both ends are strictly on the same
		// side.
		Vector3 planePoint = PL.normal * PL.distance;
		Vector3 offsetA = A - planePoint;
		Vector3 offsetB = B - planePoint;
		float distanceA = offsetA.x * PL.normal.x + offsetA.y * PL.normal.y + offsetA.z * PL.normal.z;
		float distanceB = offsetB.x * PL.normal.x + offsetB.y * PL.normal.y + offsetB.z * PL.normal.z;
		
		if(distanceA == 0 && distanceB == 0) {
			return false;
		} else {
			if ((distanceA >= 0 && distanceB <= 0) || (distanceA <= 0 && distanceB >= 0)) {
			} else {
				return false;
			}
		}

		Vector3 direction = B - A;
		// t is the fraction of the way from A where the sign changes: distances 2 and -6 give t =
		// 2 / 8 = 0.25, and an end lying on the plane gives t = 0 or 1.
		float t = Mathf.Abs(distanceA) / (Mathf.Abs(distanceA) + Mathf.Abs(distanceB));
		vec.x = A.x + (direction.x * t);
		vec.y = A.y + (direction.y * t);
		vec.z = A.z + (direction.z * t);
		
		return true;
	}
	#endregion
}
