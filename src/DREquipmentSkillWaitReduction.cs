/*
 * Equipment skill whose amount is the wait-reduction value read from
 * DRDataEquipmentSkillWaitReduction data. It answers IDRSkillWaitReduction callers through the
 * inherited target test.
 */
using System.Collections.Generic;

using DRData;

public class DREquipmentSkillWaitReduction : DREquipmentSkillBase , IDRSkillWaitReduction
{
	public DREquipmentSkillWaitReduction(
			DRDataPlayerUnitInstance equipmentUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataEquipmentSkill skillData,
			bool isFriend )
			: base( equipmentUnit, allUnits, skillData, isFriend )
	{ }

	public float GetAmount()
	{
		return ( GetData().Amount );
	}

	private DRDataEquipmentSkillWaitReduction GetData()
	{
		return ( SkillData as DRDataEquipmentSkillWaitReduction );
	}

	/// <summary>
	/// The explicit interface member forwards to the inherited IsTarget, so interface callers get
	/// the same answer as direct callers.
	/// </summary>
	bool IDRSkillWaitReduction.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
