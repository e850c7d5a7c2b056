/*
 * Base for decoration parts, giving them an owner lookup and self-destruction.
 */
using UnityEngine;

public abstract class DRDecorateBase : MonoBehaviour
{
	DRDecorateAsset myParent;

	protected DRDecorateAsset MyParent {
		get {
			Transform trans = transform.parent;
			// Starts at the parent, not this object, and stops at the first ancestor with a
			// DRDecorateAsset or at the root, leaving null when none is found.
			do {
				myParent = trans.GetComponent<DRDecorateAsset>();
				trans = trans.parent;
			}while(trans != null && myParent == null);
			return myParent;
		}
	}

	protected void End()
	{
		Destroy(gameObject);
	}
}
