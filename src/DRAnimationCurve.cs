using UnityEngine;

/// <summary>
/// 0～1の進み具合から、カーブに沿って Min～Max の値を得る。
/// </summary>
[System.Serializable]
public class DRAnimationCurve
{
	/// <summary> 0～1 を 0～1 に写すカーブ </summary>
	public AnimationCurve Curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	/// <summary> カーブが0の時の値 </summary>
	public float Min;
	/// <summary> カーブが1の時の値 </summary>
	public float Max;

	public float Evalute(float rate)
	{
		return Min + (Max - Min) * Curve.Evaluate(rate);
	}
}
