/*
 * Base for pooled NGUI tween objects. The constructor parks the object at local y 100, sorts child
 * UITweeners into position, scale and alpha lists, and attaches a DRTweenPlayEndCheck. Play
 * activates the object and restarts every list in the chosen direction, and Destroy drops the
 * references and destroys the object.
 */
using System.Collections.Generic;

using UnityEngine;

public class DRRecycleTweenObject
{
	public DRRecycleTweenObject(GameObject obj, bool isActive)
	{
		Obj = obj;
		MyTransform = obj.transform;
		MyTransform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
		
		TweenPositions = new List<TweenPosition>(4);
		TweenScales = new List<TweenScale>(4);
		TweenAlphas = new List<TweenAlpha>(4);
		UITweener[] tweens = Obj.GetComponentsInChildren<UITweener>();
		// Each tweener goes into the first list whose type it matches; tweeners of any other type
		// are ignored.
		for (int i = 0; i < tweens.Length; i++)
		{
			var tp = tweens[i] as TweenPosition;
			if (tp != null)
				TweenPositions.Add(tp);
			else
			{
				var ts = tweens[i] as TweenScale;
				if (ts != null)
					TweenScales.Add(ts);
				else
				{
					var ta = tweens[i] as TweenAlpha;
					if (ta != null)
						TweenAlphas.Add(ta);
				}
			}
		}
		
		TweenPlayCheck = Obj.AddComponent<DRTweenPlayEndCheck>();
		// The end check gets the position and alpha lists but null in place of the scale list.
		TweenPlayCheck.Setup(Obj, TweenPositions, null, TweenAlphas);

		// A false isActive leaves the object as it was; the subclasses turn it off themselves.
		if (isActive)
			Obj.SetActive(isActive);
	}

	public GameObject Obj { get; private set; }
	
	public Transform MyTransform { get; private set; }
	
	public List<TweenPosition> TweenPositions { get; private set; }
	
	public List<TweenScale> TweenScales { get; private set; }
	
	public List<TweenAlpha> TweenAlphas { get; private set; }

	private DRTweenPlayEndCheck TweenPlayCheck;

	private void PlayPosition(bool forward)
	{
		if (TweenPositions.Count == 0)
			return;
		
		for (int i = 0; i < TweenPositions.Count; i++)
		{
			// ResetToBeginning before Play makes a reused tween start from its beginning rather
			// than from where it last stopped.
			TweenPositions[i].ResetToBeginning();
			TweenPositions[i].enabled = true;
			TweenPositions[i].Play(forward);
		}
	}
	
	private void PlayScale(bool forward)
	{
		if (TweenScales.Count == 0)
			return;
		
		for (int i = 0; i < TweenScales.Count; i++)
		{
			TweenScales[i].ResetToBeginning();
			TweenScales[i].enabled = true;
			TweenScales[i].Play(forward);
		}
	}
	
	private void PlayAlpha(bool forward)
	{
		if (TweenAlphas.Count == 0)
			return;
		
		for (int i = 0; i < TweenAlphas.Count; i++)
		{
			TweenAlphas[i].ResetToBeginning();
			TweenAlphas[i].enabled = true;
			TweenAlphas[i].Play(forward);
		}
	}

	public void Setup(Transform parent, Vector3 worldPos)
	{
		MyTransform.parent = parent;
		MyTransform.position = worldPos;
	}
	
	public void Setup(Transform parent, Vector3 worldPos, Quaternion worldRot)
	{
		MyTransform.parent = parent;
		MyTransform.position = worldPos;
		MyTransform.rotation = worldRot;
	}

	/// <summary>
	/// Passing false plays every position, scale and alpha tween in reverse.
	/// </summary>
	public void Play(bool forward = true)
	{
		if (!Obj.activeSelf)
			Obj.SetActive(true);
		PlayPosition(forward);
		PlayScale(forward);
		PlayAlpha(forward);
	}

	public virtual void Destroy()
	{
		if (TweenPositions != null)
		{
			for (int i = 0; i < TweenPositions.Count; i++)
			{
				TweenPositions[i] = null;
			}
			TweenPositions = null;
		}
		
		if (TweenScales != null)
		{
			for (int i = 0; i < TweenScales.Count; i++)
			{
				TweenScales[i] = null;
			}
			TweenScales = null;
		}
		
		if (TweenAlphas != null)
		{
			for (int i = 0; i < TweenAlphas.Count; i++)
			{
				TweenAlphas[i] = null;
			}
			TweenAlphas = null;
		}
		
		TweenPlayCheck = null;
		MyTransform = null;
		GameObject.Destroy(Obj);
		Obj = null;
	}
}
