/*
 * Controls one selectable effect texture. Tex is looked up under RefSelectableEffectObj in Awake
 * and retried each frame until it is found, and every setter does nothing while it is missing.
 */
using UnityEngine;

public class DRPlayerFaceIconEffect : MonoBehaviour {

	public GameObject RefSelectableEffectObj;
	private UITexture Tex;

	void Awake()
	{
		Tex = RefSelectableEffectObj.GetComponentInChildren<UITexture>();
	}

	void Update()
	{
		if(Tex == null) { Tex = RefSelectableEffectObj.GetComponentInChildren<UITexture>(); }
	}

	public void SwitchSelectableEffectEnable(bool enable)
	{
		if(RefSelectableEffectObj == null ){ return; }

		RefSelectableEffectObj.SetActive(enable);
		// Enabling starts the additive effect fully transparent.
		if (enable) {
			ResetAddBlendEffectAlpha();
		}
	}

	public void SetTextureScale( float scale )
	{
		if(Tex) {
			// A scale of 0 is raised to 0.01, which gives a local scale of 125 by 1.25.
			scale = scale < 0.01f ? 0.01f : scale;
			Tex.transform.localScale = new Vector3(125f, 125f * scale, 1f);
		}
	}

	public void ResetAddBlendEffectAlpha()
	{
		if(Tex) {
			Tex.color = new Color(Tex.color.r, Tex.color.g, Tex.color.b, 0f);
		}
	}

	public void SetAddBlendEffectAlpha(float alpha)
	{
		if(Tex) {
			Tex.color = new Color(Tex.color.r, Tex.color.g, Tex.color.b, alpha);
		}
	}
}
