/*
 * Destroys its parent GameObject, and this object with it, when triggered.
 */
using UnityEngine;

public class DRDecorateDestroyParentObject : DRDecorateSimpleUpdate
{
	protected override void LatterAction ()
	{
		Destroy(transform.parent.gameObject);
	}
}
