/*
 * List form of the receiver base, holding several inspector-assigned targets of type T.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DRObserverSyncComponentListBase<T> : MonoBehaviour where T : Object
{
	[SerializeField]
	protected List<T> refContents;
}
