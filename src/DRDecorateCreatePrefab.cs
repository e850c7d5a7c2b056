/*
 * Spawns one prefab through the base Create and marks it as the last creation.
 */
using UnityEngine;

public class DRDecorateCreatePrefab : DRDecorateCreatePrefabBase
{
	[SerializeField]
	SetData Data;

	protected override void LatterAction ()
	{
		Create(Data, true);
	}
}
