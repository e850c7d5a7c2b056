/*
 * Holds the live state of one damage-amplify field. It keeps the skill data and the owning unit,
 * whose position is the field's centre. It also keeps de-duplicated lists of the enemies and enemy
 * special shots currently inside the field. Callers add and remove entries as objects enter and
 * leave, and Finish only sets IsFieldActive to false, leaving both lists as they are.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奥義「ダメージ増加フィールド」。攻撃中のユニットの周りに張られ、
/// 中に入った敵・技エネミー弾はこのユニットから受けるダメージが増える（係数α・β）。
/// </summary>
public class DRUtmostSkillDamageAmplifyFieldCtrl
{
	/// <summary> 奥義データ </summary>
	public DRData.DRDataUtmostSkillDamageAmplifyField SkillData { get; private set; }
	/// <summary> フィールドを張っているユニット </summary>
	public DRPlayerCtrl SkillOwner { get; private set; }
	/// <summary> フィールドが有効か </summary>
	public bool IsFieldActive { get; private set; }
	/// <summary> フィールドの中心（ユニットの位置） </summary>
	public Vector3 FieldPosition { get { return SkillOwner.MyTransform.localPosition; } }
	/// <summary> フィールドの半径 </summary>
	public float FieldRange { get { return SkillData.FieldRange; } }

	/// <summary>
	/// Each enemy appears at most once, because AddHitEnemy checks Contains before adding, so
	/// repeated overlap reports for the same enemy are harmless.
	/// </summary>
	private List<DREnemyCtrlBase> HitEnemies = new List<DREnemyCtrlBase>();
	private List<DREnemySpecialShot> HitEnemySpecialShots = new List<DREnemySpecialShot>();

	public DRUtmostSkillDamageAmplifyFieldCtrl(DRData.DRDataUtmostSkillDamageAmplifyField skillData, DRPlayerCtrl owner)
	{
		SkillData = skillData;
		SkillOwner = owner;
		// A new field starts active, and only Finish turns it off.
		IsFieldActive = true;
	}

	public List<DREnemyCtrlBase> HitEnemyList { get { return HitEnemies; } }

	public void AddHitEnemy(DREnemyCtrlBase enemy)
	{
		if (!HitEnemies.Contains(enemy))
		{
			HitEnemies.Add(enemy);
		}
	}

	public void RemoveHitEnemy(DREnemyCtrlBase enemy)
	{
		HitEnemies.Remove(enemy);
	}

	public void AddHitEnemySpecialShot(DREnemySpecialShot shot)
	{
		if (!HitEnemySpecialShots.Contains(shot))
		{
			HitEnemySpecialShots.Add(shot);
		}
	}

	public void RemoveHitEnemySpecialShot(DREnemySpecialShot shot)
	{
		HitEnemySpecialShots.Remove(shot);
	}

	public void Finish()
	{
		IsFieldActive = false;
	}
}
