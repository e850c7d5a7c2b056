/*
 * Spawns one 2D prefab on the first LatterAction, then ends itself once that object has been
 * destroyed.
 */
using UnityEngine;

public class DRDecorateCreatePrefab2DCommon : DRCreatePrefab2DCommonBase
{
	[SerializeField]
	CreateInfo Data;

	GameObject CreatedObj;
	bool IsCreated;

	protected override void LatterAction ()
	{
		if (!IsCreated) {
			CreatedObj = CreateObj(Data);
			if (Data.DestroyTime >= 0) {
				Destroy(CreatedObj, Data.DestroyTime);
			}
			IsCreated = true;
		} else {
			if (CreatedObj == null) {
				End();
			}
		}
	}
}
