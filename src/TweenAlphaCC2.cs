/*
 * Each tween step lerps from the from value to the to value by factor and writes the result to
 * every UIWidget in this hierarchy, searching for them again on every set.
 */
using UnityEngine;

/// <summary>
/// 自分と子のウィジェットをまとめてフェードさせる TweenAlpha。現在のアルファは alpha で読み書きする。
/// </summary>
public class TweenAlphaCC2 : TweenAlpha
{
	/// <summary>
	/// 現在のアルファ（子のウィジェットにも同じ値を入れる）
	/// </summary>
	public float alpha
	{
		get { return value; }
		set
		{
			this.value = value;
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
			{
				widget.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
}
