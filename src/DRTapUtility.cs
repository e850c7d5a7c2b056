/*
 * Turns a screen tap into a world point on a horizontal plane at the active player's height, by
 * intersecting the camera ray between the near and far clip planes, and clamps positions toward
 * the enemy field.
 */
using UnityEngine;

public static class DRTapUtility
{
	public static Vector3? TapPosition(Vector2 pos)
	{
		Camera ref3DDefaultCamera = DRBattleUtility.Inst.Ref3DDefaultCamera;
		// IntersectPlaneAndLine treats normal × distance as a point on the plane, so this plane
		// sits at y equal to the player's height.
		Plane plane = new Plane(new Vector3(0f, 1f, 0f), DRPlayerManager.Inst.ActivePlayerCtrl.gameObject.transform.position.y);
		Vector3 nearPoint = ref3DDefaultCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, ref3DDefaultCamera.nearClipPlane));
		Vector3 farPoint = ref3DDefaultCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, ref3DDefaultCamera.farClipPlane));
		return IntersectPlaneAndLine(nearPoint, farPoint, plane);
	}

	/// <summary>
	/// Returns null when both points lie on the plane or both lie strictly on the same side.
	/// Otherwise it interpolates by distance: distances 3 and −1 give ratio 0.75 from A.
	/// </summary>
	public static Vector3? IntersectPlaneAndLine(Vector3 A, Vector3 B, Plane PL)
	{
		Vector3 planePoint = PL.normal * PL.distance;
		Vector3 offsetA = A - planePoint;
		Vector3 offsetB = B - planePoint;
		float distanceA = offsetA.x * PL.normal.x + offsetA.y * PL.normal.y + offsetA.z * PL.normal.z;
		float distanceB = offsetB.x * PL.normal.x + offsetB.y * PL.normal.y + offsetB.z * PL.normal.z;
		if (distanceA == 0f && distanceB == 0f)
		{
			return null;
		}
		if (distanceA < 0f || 0f < distanceB)
		{
			if (0f < distanceA || distanceB < 0f)
			{
				return null;
			}
		}
		Vector3 direction = B - A;
		float ratio = Mathf.Abs(distanceA) / (Mathf.Abs(distanceA) + Mathf.Abs(distanceB));
		Vector3 result = default(Vector3);
		result.x = A.x + direction.x * ratio;
		result.y = A.y + direction.y * ratio;
		result.z = A.z + direction.z * ratio;
		return result;
	}

	public static Vector3 ConvertToEnemyField(Vector3 pos)
	{
		// The z value is raised to at least 6 below the skill parent's z.
		float minZ = DRBattleUtility.Inst.RefSkill3DParentObj.transform.position.z + -6f;
		pos.z = Mathf.Max(pos.z, minZ);
		return pos;
	}
}
