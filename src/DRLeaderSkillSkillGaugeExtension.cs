using System.Collections.Generic;

using DRData;

/// <summary>
/// Leader skill whose integer gauge-extension amount comes from its data. It exposes the inherited
/// target test through IDRSkillSkillGaugeExtension.
/// </summary>
public class DRLeaderSkillSkillGaugeExtension : DRLeaderSkillBase, IDRSkillSkillGaugeExtension
{
	public DRLeaderSkillSkillGaugeExtension(
			DRDataPlayerUnitInstance leaderUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public int GetAmount()
	{
		return ( GetData().Amount );
	}

	private DRDataLeaderSkillSkillGaugeExtension GetData()
	{
		return ( SkillData as DRDataLeaderSkillSkillGaugeExtension );
	}

	/// <summary>
	/// Forwards to the base, so interface callers use the target list built at construction.
	/// </summary>
	bool IDRSkillSkillGaugeExtension.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
