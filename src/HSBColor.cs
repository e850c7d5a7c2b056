/*
 * Converts between RGB Color and hue, saturation and brightness, carrying alpha through unchanged.
 * Hue is stored as a fraction of a full turn.
 */
using UnityEngine;

/// <summary>
/// 色相・彩度・明度・アルファ（すべて0～1）で表した色。RGBの Color と相互に変換する。
/// </summary>
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(Color col)
	{
		float max = Mathf.Max(col.r, Mathf.Max(col.g, col.b));
		float min = Mathf.Min(col.r, Mathf.Min(col.g, col.b));
		float delta = max - min;

		h = 0.0f;
		s = (max > 0.0f) ? delta / max : 0.0f;
		b = max;
		a = col.a;

		// Greys have no defined hue, so h stays 0. Pure red (1,0,0) gives delta 1 and h 0, and
		// pure blue gives 4/6, about 0.667.
		if (delta > 0.0f)
		{
			if (max == col.r)
			{
				h = (col.g - col.b) / delta;
			}
			else if (max == col.g)
			{
				h = 2.0f + (col.b - col.r) / delta;
			}
			else
			{
				h = 4.0f + (col.r - col.g) / delta;
			}
			h /= 6.0f;
			if (h < 0.0f)
			{
				h += 1.0f;
			}
		}
	}

	public Color ToColor()
	{
		float v = b;
		if (s <= 0.0f)
		{
			return new Color(v, v, v, a);
		}
		// Hue is wrapped into [0,1) and split into six sectors. For example, h 0.75 gives hue 4.5,
		// sector 4 and f 0.5.
		float hue = (h - Mathf.Floor(h)) * 6.0f;
		int sector = (int)Mathf.Floor(hue);
		float f = hue - sector;
		float p = v * (1.0f - s);
		float q = v * (1.0f - s * f);
		float t = v * (1.0f - s * (1.0f - f));
		switch (sector)
		{
			case 0: return new Color(v, t, p, a);
			case 1: return new Color(q, v, p, a);
			case 2: return new Color(p, v, t, a);
			case 3: return new Color(p, q, v, a);
			case 4: return new Color(t, p, v, a);
			default: return new Color(v, p, q, a);
		}
	}
}
