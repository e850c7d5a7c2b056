/*
 * Instantiates a prefab in the 3D or 2D skill layer, places and rotates it by the given offsets
 * and schedules its destruction; for the last creation it also destroys and disables this
 * decoration.
 */
using UnityEngine;
using System;

public class DRDecorateCreatePrefabBase : DRDecorateSimpleUpdate
{
	[System.Serializable]
	protected class SetData
	{
		public float	DestroyTime;
		public Vector3	OffsetPosition;
		public Vector3	OffsetRotation;
	}

	[System.Serializable]
	protected enum CreatePlace {Place3D, Place2D}
	[SerializeField]
	GameObject Prefab;
	[SerializeField]
	CreatePlace Place;
	[SerializeField]
	bool IsPrefabTransform;
	/// <summary>
	/// RatioX and RatioY map a 0-to-1 offset centred on 0.5 into 2D layer units: an offset of (1,
	/// 0.75, 0) gives x = (1-0.5)*4/3 ≈ 0.667 and y = (0.75-0.5)*2 = 0.5.
	/// </summary>
	const float RatioX = 4.0f/3.0f;
	const float RatioY = 2.0f;

	protected GameObject Create(SetData data, bool isLastCreate)
	{
		GameObject ReC;
		if (Place == CreatePlace.Place3D) {
			if (IsPrefabTransform) {
				// With IsPrefabTransform set, no parent, offset or rotation is applied.
				ReC = (GameObject)GameObject.Instantiate(Prefab);
			} else {
				Transform t_trans = DRBattleUtility.Inst.RefSkill3DParentObj.transform;
				ReC = DRUtility.Instantiate(Prefab, t_trans);
				ReC.transform.position = t_trans.position + data.OffsetPosition;
				ReC.transform.localRotation *= Quaternion.Euler(data.OffsetRotation);
			}
		} else {
			if (IsPrefabTransform) {
				ReC = (GameObject)GameObject.Instantiate(Prefab);
			} else {
				Transform t_trans = DRBattleUtility.Inst.RefSkill2DParentObj.transform;
				ReC = DRUtility.Instantiate(Prefab, t_trans);
				Vector3 t_offset = new Vector3((data.OffsetPosition.x-0.5f)*RatioX, (data.OffsetPosition.y-0.5f)*RatioY, data.OffsetPosition.z);
				ReC.transform.position = t_trans.position + t_offset;
				ReC.transform.localRotation *= Quaternion.Euler(data.OffsetRotation);
			}
		}
		Destroy(ReC, data.DestroyTime);
		if (isLastCreate) {
			Destroy(gameObject, data.DestroyTime);
			enabled = false;
		}
		return ReC;
	}
}
