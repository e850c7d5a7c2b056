/*
 * A leader skill that supplies a wait reduction multiplier from its typed skill data and exposes
 * the inherited target check through the wait reduction interface.
 */
using System.Collections.Generic;
using DRData;

public class DRLeaderSkillWaitReduction : DRLeaderSkillBase, DRData.IDRSkillWaitReduction
{
	public DRLeaderSkillWaitReduction( DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData, bool isFriend ) : base( leaderUnit, allUnits, skillData, isFriend )
	{

	}

	// CTを減らす倍率を取得
	public float GetAmount()
	{
		return GetData().Amount;
	}

	// リーダースキルデータを取得
	private DRData.DRDataLeaderSkillWaitReduction GetData()
	{
		// If SkillData is of another type, this cast yields null.
		return (SkillData as DRData.DRDataLeaderSkillWaitReduction);
	}

	// CT減少リーダースキルの効果対象であるか
	bool DRData.IDRSkillWaitReduction.IsTarget(DRData.DRDataPlayerUnitInstance unit)
	{
		return IsTarget(unit);
	}
}
