/*
 * Root for a group of decorations: it destroys its own GameObject once no children remain and runs
 * the DisposeFunc callback when it is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class DRDecorateAsset : MonoBehaviour
{
	List<DRDecorateBase> decorateList;
	Action disposeFunc;

	void Update ()
	{
		if(IsDead)
			Destroy();
	}

	void OnDestroy ()
	{
		if(disposeFunc != null) {
			disposeFunc();
		}
	}

	public Action DisposeFunc
	{
		set{disposeFunc = 	value;}
		get{return		disposeFunc;	}
	}

	public void SetAllActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	void Destroy ()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
	
	bool IsDead {
		// Checked every Update, so the asset removes itself in the first frame it has no children.
		get {return transform.childCount <= 0;}
	}
}
