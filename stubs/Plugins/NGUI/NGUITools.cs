// Stands in for the NGUI plug-in: NGUITools, the static helpers for game objects and layers.
using UnityEngine;

static public class NGUITools
{
	/// <summary>Turns the object on or off (its children follow it through the hierarchy).</summary>
	static public void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Puts the object and all of its children on the layer.</summary>
	static public void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>The first component of the type on the object or on one of its parents.</summary>
	static public T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
