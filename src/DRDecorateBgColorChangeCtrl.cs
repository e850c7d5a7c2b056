/*
 * Applies a copied color tween to every renderer under one background object by multiplying each
 * material's starting color by the tween value, then removes the tweens and itself once the first
 * tween stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRDecorateBgColorChangeCtrl : MonoBehaviour
{
	public	TweenColor[] TwColor;
	bool IsPlay;
	/// <summary>
	/// DefaultColor, UseMaterial and TwColor share indices: entry i of each belongs to the same
	/// renderer, because Play fills them in one order.
	/// </summary>
	List<Color> DefaultColor;
	List<Material> UseMaterial;

	void Update()
	{
		if (!IsPlay) {
			return;
		}
		// Only the first tween is checked; all copies get the same settings and start together, so
		// it stands for the group.
		if (TwColor[0].enabled) {
			return;
		} else {
			for (int i = 0; i < TwColor.Length; i++) {
				Destroy(TwColor[i]);
			}
			Destroy(this);
		}
	}

	void LateUpdate()
	{
		if (!IsPlay) {
			return;
		}

		if (TwColor[0].enabled) {
			for (int i = 0; i < UseMaterial.Count; i++) {
				if (UseMaterial[i] != null) {
					// Color multiplication is per channel: a default of (1, 0.5, 0.5, 1) times a
					// tween value of (0.5, 0.5, 0.5, 1) gives (0.5, 0.25, 0.25, 1).
					UseMaterial[i].color=DefaultColor[i] * TwColor[i].value;
				}
			}
		} else {
			for (int i = 0; i < UseMaterial.Count; i++) {
				if (UseMaterial[i] != null) {
					UseMaterial[i].color=DefaultColor[i];
				}
			}
		}
	}

	public void Play(TweenColor twColor)
	{
		List<Renderer> renderers = new List<Renderer>();
		UseMaterial = new List<Material>();
		DefaultColor = new List<Color>();
		if (renderer != null) {
			renderers.Add(renderer);
			// Reading .material gives the renderer its own material instance, so the tint does not
			// change the shared material.
			UseMaterial.Add(renderer.material);
			DefaultColor.Add(renderer.material.color);
		}
		MeshRenderer[] rend = transform.GetComponentsInChildren<MeshRenderer>();
		if (rend != null) {
			for (int i = 0; i < rend.Length; i++) {
				renderers.Add(rend[i]);
				UseMaterial.Add(rend[i].material);
				DefaultColor.Add(rend[i].material.color);
			}
		}
		TwColor = new TweenColor[renderers.Count];
		for (int i = 0; i < renderers.Count; i++) {
			TweenColor colorTw = renderers[i].gameObject.AddComponent<TweenColor>();
			colorTw.animationCurve		=	twColor.animationCurve;
			colorTw.delay				=	twColor.delay;
			colorTw.duration			=	twColor.duration;
			colorTw.from				=	twColor.from;
			colorTw.ignoreTimeScale		=	twColor.ignoreTimeScale;
			colorTw.method				=	twColor.method;
			colorTw.steeperCurves		=	twColor.steeperCurves;
			colorTw.style				=	twColor.style;
			colorTw.to					=	twColor.to;
			colorTw.tweenGroup			=	twColor.tweenGroup;
			
			// The copy just added is stored directly, as GetComponent could return another
			// TweenColor already on the renderer.
			TwColor[i] = colorTw;
			TwColor[i].ResetToBeginning();
			TwColor[i].Play(true);
		}
		IsPlay = true;
	}
}
