// Stands in for the NGUI plug-in: UITexture, a widget that shows a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;

	public Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return material != null ? material.mainTexture : null;
		}
		set { mTexture = value; }
	}

	public Shader shader { get { return material != null ? material.shader : mShader; } set { mShader = value; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	/// <summary>Nothing is drawn here, so there is no geometry to rebuild.</summary>
	public void SetDirty() { }

	/// <summary>Takes the size of the texture.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null) SetDimensions(tex.width, tex.height);
	}
}
