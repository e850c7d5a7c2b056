/*
 * Holds one dropped unit's player data together with a doping flag.
 */
using UnityEngine;
using DRData;

public class DRBattleDropUnitData
{
	public DRDataPlayerUnitBase		UnitData;
	public bool                     IsDoping;
}
