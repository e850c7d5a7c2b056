using System.Collections.Generic;

using DRData;

/// <summary>
/// Leader skill whose amount is the Variable value read by casting SkillData to
/// DRDataLeaderSkillSkillGaugeChargeFromRecover. The inherited target test is exposed through
/// IDRSkillSkillResourceGain.
/// </summary>
public class DRLeaderSkillSkillResourceGain : DRLeaderSkillBase, IDRSkillSkillResourceGain
{
	public DRLeaderSkillSkillResourceGain(
			DRDataPlayerUnitInstance leaderUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float GetAmount()
	{
		return ( GetData().Variable );
	}

	private DRDataLeaderSkillSkillGaugeChargeFromRecover GetData()
	{
		return ( SkillData as DRDataLeaderSkillSkillGaugeChargeFromRecover );
	}

	bool IDRSkillSkillResourceGain.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
