/*
 * Leader skill whose integer gauge-charge amount comes from its data. It exposes the inherited
 * target test through IDRSkillSkillGaugeCharge.
 */
using System.Collections.Generic;

using DRData;

public class DRLeaderSkillSkillGaugeCharge : DRLeaderSkillBase, IDRSkillSkillGaugeCharge
{
	public DRLeaderSkillSkillGaugeCharge(
			DRDataPlayerUnitInstance leaderUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{ }

	public int GetAmount()
	{
		return ( GetData().Amount );
	}

	private DRDataLeaderSkillSkillGaugeCharge GetData()
	{
		return ( SkillData as DRDataLeaderSkillSkillGaugeCharge );
	}

	/// <summary>
	/// Forwards to the base, so interface callers use the target list built at construction.
	/// </summary>
	bool IDRSkillSkillGaugeCharge.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
