// Stands in for the NGUI plug-in: UILabel, a widget that shows text.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] UIFont mFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }
	/// <summary>The bitmap font of the label; null for a label drawn with a dynamic font.</summary>
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
}

/// <summary>A bitmap font of a label; nothing is drawn here, so it holds no glyphs.</summary>
public class UIFont : MonoBehaviour
{
}
