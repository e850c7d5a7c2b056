/*
 * Base for decorations that spawn 2D prefabs; subclasses fill a serializable CreateInfo and call
 * CreateObj.
 */
using UnityEngine;

public abstract class DRCreatePrefab2DCommonBase : DRDecorateSimpleUpdate
{
	[System.Serializable]
	public class CreateInfo
	{
		public GameObject RefPrefab;
		public float DestroyTime;
		public Vector3 OffsetPosition;
		public Vector3 OffsetRotation;
		public bool IsPrefabTransform;
	}
	
	protected GameObject CreateObj(CreateInfo data)
	{
		GameObject t_createObj = null;
		// With IsPrefabTransform false the copy is made through DRUtility.Instantiate with this
		// transform; otherwise the prefab keeps its own stored transform.
		if (!data.IsPrefabTransform) {
			t_createObj = DRUtility.Instantiate(data.RefPrefab, transform);
		} else {
			t_createObj = (GameObject)GameObject.Instantiate(data.RefPrefab);
		}
		return t_createObj;
	}
}
