/*
 * Records what the player obtained from defeated enemies during a battle, as one list of entries
 * tagged as a unit, equipment or item. Each public add overload first refuses a second entry of
 * the same type for the same wave enemy ID. It then builds the entry with the matching create
 * helper, appends it here, and also appends the payload and the enemy ID to lists held by the
 * player and enemy managers. Each entry's sort key is its position at creation, so sorting
 * restores the order of acquisition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	バトル時にドロップしたものをまとめたクラスです――
public class DRBattleDropData  {

	public class GetBattleDropInfo	{

		public enum BattleDropType
		{
			Unit,
			Equipment,
			Item,
		}

		public int SortOrderIdx;	//	獲得したものを並び替えるときのインデックスです

		public long WaveId;			//	誰を倒したドロップですか?
		public long EnemyId;

		public BattleDropType Type;

		public DRBattleDropUnitData DropUnit;
		public DRData.DRDataEquipment DropEquipment;
		public DRData.DRDataRewardSet DropItem;

        //	コンストラクタです、
        public GetBattleDropInfo()  {
        }
		
	}

	//	獲得したドロップ一覧です
	public List<GetBattleDropInfo> GetBattleDropList { get; protected set; }


	//	獲得したドロップ一覧を並び替える正義の切れ味
	static System.Comparison<GetBattleDropInfo> dropInfoSorter = (GetBattleDropInfo a, GetBattleDropInfo b) =>  {
		// Sorts ascending by SortOrderIdx; entries created as 0, 1, 2 sort back into the order
		// they were obtained.
		return a.SortOrderIdx - b.SortOrderIdx;
	};
	 
	//	一覧ソートを強制します
	public void SortBattleDropList()	{
		GetBattleDropList.Sort(dropInfoSorter);
	}


	//	コンストラクタです
	public DRBattleDropData()   {
		GetBattleDropList = new List<GetBattleDropInfo>();
    }


	/// <summary>
	/// The entry copies the current wave ID from the phase manager, whose NowWaveData is null while
	/// NowTournament is -1, so this needs a wave in progress.
	/// </summary>
	GetBattleDropInfo CreateUnitDataInfo(DRBattleDropUnitData UnitData, long WaveEnemyId)	{
		var dropData = new GetBattleDropInfo();

		dropData.DropUnit = UnitData;
		dropData.EnemyId = WaveEnemyId;
		// The count before the Add below is the new entry's position, so the first drop gets 0 and
		// the second gets 1.
		dropData.SortOrderIdx = this.GetBattleDropList.Count;
		dropData.WaveId = DRPhaseManager.Inst.NowWaveData.ID;
		dropData.Type = GetBattleDropInfo.BattleDropType.Unit;
		
		return dropData;
	}

	GetBattleDropInfo CreateEquipmentDataInfo(DRData.DRDataEquipment EquipData, long WaveEnemyId)	{
		var dropData = new GetBattleDropInfo();
		
		dropData.DropEquipment = EquipData;
		dropData.EnemyId = WaveEnemyId;
		dropData.SortOrderIdx = this.GetBattleDropList.Count;
		dropData.WaveId = DRPhaseManager.Inst.NowWaveData.ID;
		dropData.Type = GetBattleDropInfo.BattleDropType.Equipment;
		
		return dropData;
	}

	GetBattleDropInfo CreateItemDataInfo(DRData.DRDataRewardSet ItemData, long WaveEnemyId)	{
		var dropData = new GetBattleDropInfo();
		
		dropData.DropItem = ItemData;
		dropData.EnemyId = WaveEnemyId;
		dropData.SortOrderIdx = this.GetBattleDropList.Count;
		dropData.WaveId = DRPhaseManager.Inst.NowWaveData.ID;
		dropData.Type = GetBattleDropInfo.BattleDropType.Item;
		
		return dropData;
	}


	//	敵を倒して新ユニットをゲットした記録を追加
	public void AddGetBattleDrop(DRBattleDropUnitData UnitData, long WaveEnemyId, bool lostUnitBySteal = false)	{
		// A unit drop for an enemy that already has one is ignored unless lostUnitBySteal is true,
		// which allows a further unit entry for the same enemy.
		if (this.Contains(WaveEnemyId, GetBattleDropInfo.BattleDropType.Unit) && !lostUnitBySteal)
		{
			return;
		}

		GetBattleDropInfo dropInfo = this.CreateUnitDataInfo(UnitData, WaveEnemyId);
		
		this.GetBattleDropList.Add(dropInfo);
		DRPlayerManager.Inst.GetUnitDataList.Add(dropInfo.DropUnit);
        DREnemyManager.Inst.DroppedUnitWaveEnemyIDList.Add(WaveEnemyId);
	}

	//	敵を倒して新装備をゲットした記録を追加
	public void AddGetBattleDrop(DRData.DRDataEquipment EquipData, long WaveEnemyId)	{
		// Duplicates are judged per enemy and per type, so one enemy can yield one unit, one
		// equipment and one item entry, but never two equipment entries.
		if (this.Contains(WaveEnemyId, GetBattleDropInfo.BattleDropType.Equipment))	{
			return;
		}
		
		GetBattleDropInfo dropInfo = this.CreateEquipmentDataInfo(EquipData, WaveEnemyId);
        
        this.GetBattleDropList.Add(dropInfo);
        DRPlayerManager.Inst.GetEquipmentDataList.Add(EquipData);
        DREnemyManager.Inst.DroppedEquipmentWaveEnemyIDList.Add(WaveEnemyId);
	}

	//	敵を倒して新アイテムをゲットした記録を追加
	public void AddGetBattleDrop(DRData.DRDataRewardSet ItemData, long WaveEnemyId)	{
		if (this.Contains(WaveEnemyId, GetBattleDropInfo.BattleDropType.Item))	{
			return;
		}
		
		GetBattleDropInfo dropInfo = this.CreateItemDataInfo(ItemData, WaveEnemyId);
        
        this.GetBattleDropList.Add(dropInfo);
        DRPlayerManager.Inst.GetItemDataList.Add(ItemData);
        DREnemyManager.Inst.DroppedItemWaveEnemyIDList.Add(WaveEnemyId);
	}


	//	指定したドロップをすでに獲得済みか
	bool Contains(long waveEnemyId, GetBattleDropInfo.BattleDropType type)	{
		// A linear search over every entry; an entry matches only when both the enemy ID and the
		// drop type are equal.
		return (this.GetBattleDropList != null) && (this.GetBattleDropList.Find((GetBattleDropInfo d) => { return (d.EnemyId == waveEnemyId) && (d.Type == type); }) != null);
	}

}
