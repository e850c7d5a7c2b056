using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the remaining draws for one enemy's abilities; each draw spends one Count of the chosen
/// entry, and the pool is rebuilt from the ability list once it empties.
/// </summary>
public class DREnemyBattleAbilityLotManager
{
	public List<DREnemyBattleAbilityLotManager.BattleAbilityLot> AbilityLotList { get; private set; }

	public class BattleAbilityLot
	{
		public BattleAbilityLot(long abilityId, int priority, int count)
		{
			this.AbilityID = abilityId;
			this.Priority = priority;
			this.Count = count;
		}

		public long AbilityID = 0L;

		public int Priority;

		public int Count;
	}

	public DREnemyBattleAbilityLotManager()
	{
		this.AbilityLotList = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
	}

	/// <summary>
	/// Null entries in the ability list are skipped, so the pool can be shorter than the list.
	/// </summary>
	private void CreateLots(List<DRData.DRDataBattleAbility> abilityList)
	{
		this.AbilityLotList = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
		int num = 0;
		int num2 = abilityList.Count;
		while (num != num2)
		{
			if (abilityList[num] != null)
			{
				this.AbilityLotList.Add(new DREnemyBattleAbilityLotManager.BattleAbilityLot(abilityList[num].ID, abilityList[num].Priority, abilityList[num].Count));
			}
			num++;
		}
	}

	/// <summary>
	/// Spends one use of the matching entry and drops it at zero. Only the first entry with that ID
	/// is touched.
	/// </summary>
	private void CheckLot(DREnemyBattleAbilityLotManager.BattleAbilityLot lot)
	{
		int num = 0;
		int count = this.AbilityLotList.Count;
		while (num != count)
		{
			if (this.AbilityLotList[num].AbilityID == lot.AbilityID)
			{
				this.AbilityLotList[num].Count--;
				if (this.AbilityLotList[num].Count <= 0)
				{
					this.AbilityLotList.RemoveAt(num);
				}
				break;
			}
			num++;
		}
	}

	/// <summary>
	/// Only entries sharing the lowest Priority value take part; among those, the chance is
	/// weighted by Count. Example: counts 3 and 1 at the same priority give 3/4 and 1/4.
	/// </summary>
	public long DrawLot(List<DRData.DRDataBattleAbility> abilityList)
	{
		if (this.AbilityLotList == null || this.AbilityLotList.Count == 0)
		{
			this.CreateLots(abilityList);
		}
		// Starting bound: entries with a Priority above 10000 are never candidates.
		int num = 10000;
		List<DREnemyBattleAbilityLotManager.BattleAbilityLot> list = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
		int num2 = 0;
		int count = this.AbilityLotList.Count;
		while (num2 != count)
		{
			if (this.AbilityLotList[num2].Priority <= num)
			{
				if (this.AbilityLotList[num2].Priority < num)
				{
					list.Clear();
					num = this.AbilityLotList[num2].Priority;
				}
				list.Add(this.AbilityLotList[num2]);
			}
			num2++;
		}
		// A single candidate is returned directly, whatever its Count.
		if (list.Count == 1)
		{
			this.CheckLot(list[0]);
			return list[0].AbilityID;
		}
		List<DREnemyBattleAbilityLotManager.BattleAbilityLot> list2 = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
		num2 = 0;
		int count2 = list.Count;
		while (num2 != count2)
		{
			int num3 = 0;
			int count3 = list[num2].Count;
			while (num3 != count3)
			{
				list2.Add(list[num2]);
				num3++;
			}
			num2++;
		}
		// Each entry appears Count times, so a Count of zero or less gives it no weight. If every
		// candidate has such a Count, this list is empty and Range returns 0, so indexing it
		// throws.
		DREnemyBattleAbilityLotManager.BattleAbilityLot battleAbilityLot = list2[UnityEngine.Random.Range(0, list2.Count)];
		this.CheckLot(battleAbilityLot);
		return battleAbilityLot.AbilityID;
	}

	/// <summary>
	/// Returns the ID of the first ability whose skill has the given type, or 0 when none matches.
	/// The lot pool is not read or spent.
	/// </summary>
	public long DrawSelectTypeSkill(List<DRData.DRDataBattleAbility> abilityList, DRData.EEnemySkillType Type)
	{
		long result = 0L;
		int num = 0;
		int count = abilityList.Count;
		while (num != count)
		{
			if (abilityList[num] != null && abilityList[num].Skill.Type == Type)
			{
				result = abilityList[num].ID;
				break;
			}
			num++;
		}
		return result;
	}

	/// <summary>
	/// Finding the ID also spends one use of it, so this is not a pure query.
	/// </summary>
	public bool IsInLot(List<DRData.DRDataBattleAbility> abilityList, long id)
	{
		if (this.AbilityLotList == null || this.AbilityLotList.Count == 0)
		{
			this.CreateLots(abilityList);
		}
		int num = 0;
		int count = this.AbilityLotList.Count;
		while (num != count)
		{
			if (this.AbilityLotList[num].AbilityID == id)
			{
				this.CheckLot(this.AbilityLotList[num]);
				return true;
			}
			num++;
		}
		return false;
	}

	/// <summary>
	/// Empties the pool so that the next DrawLot or IsInLot rebuilds it from the ability list
	/// passed in.
	/// </summary>
	public void ChangeBattleAbility()
	{
		this.AbilityLotList.Clear();
	}

	/// <summary>
	/// Restores a pool saved with the three Get arrays below. Null or mismatched arrays leave the
	/// current pool untouched.
	/// </summary>
	public void ResumeLot(long[] abilityId, int[] priority, int[] count)
	{
		if (abilityId == null || priority == null || count == null)
		{
			return;
		}
		if (abilityId.Length != priority.Length || abilityId.Length != count.Length)
		{
			return;
		}
		if (this.AbilityLotList == null)
		{
			this.AbilityLotList = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
		}
		else
		{
			this.AbilityLotList.Clear();
		}
		for (int i = 0; i < abilityId.Length; i++)
		{
			this.AbilityLotList.Add(new DREnemyBattleAbilityLotManager.BattleAbilityLot(abilityId[i], priority[i], count[i]));
		}
	}

	/// <summary>
	/// Returns null, not an empty array, when the pool is empty. The three arrays share the pool's
	/// order, so index i describes one entry.
	/// </summary>
	public long[] GetAbilityIDArray()
	{
		if (this.AbilityLotList.Count == 0)
		{
			return null;
		}
		long[] array = new long[this.AbilityLotList.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = this.AbilityLotList[i].AbilityID;
		}
		return array;
	}

	public int[] GetPriorityArray()
	{
		if (this.AbilityLotList.Count == 0)
		{
			return null;
		}
		int[] array = new int[this.AbilityLotList.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = this.AbilityLotList[i].Priority;
		}
		return array;
	}

	public int[] GetCountArray()
	{
		if (this.AbilityLotList.Count == 0)
		{
			return null;
		}
		int[] array = new int[this.AbilityLotList.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = this.AbilityLotList[i].Count;
		}
		return array;
	}
}
