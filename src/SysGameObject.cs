/*
 * Calls an action on a transform and then, depth-first in child order, on every descendant.
 */
using System;
using UnityEngine;

public static class SysGameObject
{
	public delegate void TransformCheckFunc(Transform trans);

	public static void AllTransformVisit(Transform trans, Action<Transform> func)
	{
		func ( trans ) ;

		for ( int i = 0, iMax = trans.childCount; i < iMax; i++ )
		{
			AllTransformVisit ( trans.GetChild(i), func ) ;
		}
	}
}
