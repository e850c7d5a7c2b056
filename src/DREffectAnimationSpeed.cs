/*
 * Each frame sets the owner effect's animation speed: 1 when ignoring time scale, otherwise the
 * owner's time group scale, or Time.timeScale without a group. E.g., a group scale of 0.5 gives
 * half speed.
 */
using UnityEngine;

/// <summary>
/// エフェクトに付いたアニメーションの速さを、エフェクトの時間グループの時間に合わせる。
/// </summary>
public class DREffectAnimationSpeed : MonoBehaviour
{
	private DRRecycleEffect Owner;
	private bool IsIgnoreTimeScale;

	public void Setup(DRRecycleEffect owner)
	{
		Owner = owner;
	}

	public void SetIgnoreTimeScale(bool isIgnoreTimeScale)
	{
		IsIgnoreTimeScale = isIgnoreTimeScale;
		UpdateSpeed();
	}

	void Update()
	{
		UpdateSpeed();
	}

	private void UpdateSpeed()
	{
		if (Owner == null)
		{
			return;
		}
		float speed = IsIgnoreTimeScale ? 1.0f : (Owner.TimeGroup.HasValue ? DRTime.GetTimeScale(Owner.TimeGroup.Value) : Time.timeScale);
		Owner.SetAnimationSpeed(speed);
	}
}
