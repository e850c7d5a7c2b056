/*
 * Base for receivers, giving each one inspector-assigned target of type T.
 */
using UnityEngine;

public abstract class DRObserverSyncComponentBase<T> : MonoBehaviour where T : Object
{
	[SerializeField]
	protected T refContent;
}
