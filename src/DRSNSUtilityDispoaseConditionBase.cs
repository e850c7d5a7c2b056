/*
 * An abstract component whose IsDispose decides whether leaving a scene disposes DRSNSUtility.
 */
using UnityEngine;

public abstract class DRSNSUtilityDispoaseConditionBase : MonoBehaviour 
{
	public abstract bool IsDispose();
}
