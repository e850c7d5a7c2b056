/*
 * Holds the equipment, units and presents obtained from one gacha draw.
 */
using System.Collections.Generic;
using DRData;

/// <summary>
/// ガチャ抽選の結果：手に入った装備・ユニット・プレゼント
/// </summary>
public class DRPostGachaResultNetworkData
{
	public List<DRDataUserEquipment> Equipments;
	public List<DRDataPlayerUnitInstance> Units;
	public List<DRDataPresent> Presents;
}
