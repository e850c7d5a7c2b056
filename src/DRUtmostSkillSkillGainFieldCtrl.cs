/*
 * Counts enemy shots inside a skill-gain field and, on a timer, adds DotIncrement times that count
 * to the owner's NowSPValue. The first tick comes DotFirstTiming seconds after creation and later
 * ticks come every DotInterval. The manager feeds Update with the player-shot delta time, and
 * Finish stops ticking and empties the set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奥義「スキル獲得フィールド」。攻撃中のユニットの周りに張られ、
/// 中に入った敵の弾の数だけ一定間隔でユニットのスキルゲージを増やす（弾によっては減速させる）。
/// </summary>
public class DRUtmostSkillSkillGainFieldCtrl
{
	/// <summary> 奥義データ </summary>
	public DRData.DRDataUtmostSkillSkillGainField SkillData { get; private set; }
	/// <summary> フィールドを張っているユニット </summary>
	public DRPlayerCtrl SkillOwner { get; private set; }
	/// <summary> フィールドが有効か </summary>
	public bool IsFieldActive { get; private set; }
	/// <summary> フィールドの中心（ユニットの位置） </summary>
	public Vector3 FieldPosition { get { return SkillOwner.MyTransform.localPosition; } }
	/// <summary> フィールドの半径 </summary>
	public float FieldRange { get { return SkillData.FieldRange; } }

	/// <summary> 中に入っている敵の弾 </summary>
	private List<DREnemyShotBase> HitShots = new List<DREnemyShotBase>();
	/// <summary> 次にスキルゲージが増えるまでの時間 </summary>
	private float NextDotTime;

	public DRUtmostSkillSkillGainFieldCtrl(DRData.DRDataUtmostSkillSkillGainField skillData, DRPlayerCtrl owner)
	{
		SkillData = skillData;
		SkillOwner = owner;
		NextDotTime = skillData.DotFirstTiming;
		IsFieldActive = true;
	}

	public int HitShotCount { get { return HitShots.Count; } }

	public void AddHitShot(DREnemyShotBase shot)
	{
		if (!HitShots.Contains(shot))
		{
			HitShots.Add(shot);
		}
	}

	public void RemoveHitShot(DREnemyShotBase shot)
	{
		HitShots.Remove(shot);
	}

	/// <summary>
	/// 時間を進め、間隔ごとに中の弾の数だけスキルゲージを増やす
	/// </summary>
	public void Update(float deltaTime)
	{
		if (!IsFieldActive)
		{
			return;
		}
		// Null entries are dropped before counting, so they never add to the gauge.
		HitShots.RemoveAll(s => s == null);
		NextDotTime -= deltaTime;
		// A loop rather than an if, so a long frame pays out every tick it spans. For example,
		// with NextDotTime 0.1, delta 1.2 and interval 0.5, the value becomes -1.1, ticks run at
		// -1.1, -0.6 and -0.1, and it ends at 0.4.
		while (NextDotTime <= 0.0f)
		{
			if (HitShots.Count > 0)
			{
				SkillOwner.NowSPValue += SkillData.DotIncrement * HitShots.Count;
			}
			// A non-positive interval gives a single tick, and MaxValue keeps the timer from
			// firing again.
			if (SkillData.DotInterval <= 0.0f)
			{
				NextDotTime = float.MaxValue;
				break;
			}
			NextDotTime += SkillData.DotInterval;
		}
	}

	public void Finish()
	{
		IsFieldActive = false;
		HitShots.Clear();
	}
}
