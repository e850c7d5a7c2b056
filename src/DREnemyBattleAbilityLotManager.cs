/*
 * Keeps a refillable pool of enemy ability draws, each with a priority and a remaining count, and
 * picks the next ability from it. DrawLot and IsInLot rebuild the pool from the passed ability
 * data whenever it is empty, so once every count has been used up the pool starts over. DrawLot
 * only considers lots with the lowest priority value and, among ties, picks one weighted by
 * remaining count; each pick takes one count off through CheckLot. The three Get*Array methods and
 * ResumeLot turn the pool into three parallel arrays and back again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DREnemyBattleAbilityLotManager
{
	/// <summary>
	/// The live pool; entries are removed as their counts run out, and an empty list means the next
	/// draw rebuilds it.
	/// </summary>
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

		/// <summary>
		/// Remaining number of draws for this ability; it also acts as the weight when several lots
		/// tie on priority.
		/// </summary>
		public int Count;
	}

	public DREnemyBattleAbilityLotManager()
	{
		this.AbilityLotList = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
	}

	/// <summary>
	/// Replaces the pool with one lot per non-null ability in list order, so null entries never
	/// become lots.
	/// </summary>
	private void CreateLots(List<DRData.DRDataBattleAbility> abilityList)
	{
		this.AbilityLotList = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
		int i = 0;
		int count = abilityList.Count;
		while (i != count)
		{
			if (abilityList[i] != null)
			{
				this.AbilityLotList.Add(new DREnemyBattleAbilityLotManager.BattleAbilityLot(abilityList[i].ID, abilityList[i].Priority, abilityList[i].Count));
			}
			i++;
		}
	}

	/// <summary>
	/// Takes one count from the first lot whose ID matches and removes that lot once its count
	/// reaches zero or less; it stops right after, so the index shift from RemoveAt never matters,
	/// and with duplicate IDs only the first entry is touched.
	/// </summary>
	private void CheckLot(DREnemyBattleAbilityLotManager.BattleAbilityLot lot)
	{
		int i = 0;
		int count = this.AbilityLotList.Count;
		while (i != count)
		{
			if (this.AbilityLotList[i].AbilityID == lot.AbilityID)
			{
				this.AbilityLotList[i].Count--;
				if (this.AbilityLotList[i].Count <= 0)
				{
					this.AbilityLotList.RemoveAt(i);
				}
				break;
			}
			i++;
		}
	}

	public long DrawLot(List<DRData.DRDataBattleAbility> abilityList)
	{
		if (this.AbilityLotList == null || this.AbilityLotList.Count == 0)
		{
			this.CreateLots(abilityList);
		}
		// Lower values win, and only lots with Priority at most 10000 can ever become candidates.
		int lowestPriority = 10000;
		List<DREnemyBattleAbilityLotManager.BattleAbilityLot> candidates = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
		int i = 0;
		int count = this.AbilityLotList.Count;
		while (i != count)
		{
			if (this.AbilityLotList[i].Priority <= lowestPriority)
			{
				if (this.AbilityLotList[i].Priority < lowestPriority)
				{
					candidates.Clear();
					lowestPriority = this.AbilityLotList[i].Priority;
				}
				candidates.Add(this.AbilityLotList[i]);
			}
			i++;
		}
		// A single candidate is returned without looking at its Count.
		if (candidates.Count == 1)
		{
			this.CheckLot(candidates[0]);
			return candidates[0].AbilityID;
		}
		// Each candidate is added once per remaining count, so a uniform pick is count-weighted:
		// A(count 2) and B(count 1) give [A, A, B], so A is drawn with a 2/3 chance and then drops
		// to count 1.
		List<DREnemyBattleAbilityLotManager.BattleAbilityLot> weightedLots = new List<DREnemyBattleAbilityLotManager.BattleAbilityLot>();
		i = 0;
		int candidateCount = candidates.Count;
		while (i != candidateCount)
		{
			int j = 0;
			int lotCount = candidates[i].Count;
			while (j != lotCount)
			{
				weightedLots.Add(candidates[i]);
				j++;
			}
			i++;
		}
		DREnemyBattleAbilityLotManager.BattleAbilityLot drawnLot = weightedLots[UnityEngine.Random.Range(0, weightedLots.Count)];
		this.CheckLot(drawnLot);
		return drawnLot.AbilityID;
	}

	/// <summary>
	/// Returns the ID of the first non-null ability whose skill type matches, or 0 when none does;
	/// the pool is not read or changed.
	/// </summary>
	public long DrawSelectTypeSkill(List<DRData.DRDataBattleAbility> abilityList, DRData.EEnemySkillType Type)
	{
		long result = 0L;
		int i = 0;
		int count = abilityList.Count;
		while (i != count)
		{
			if (abilityList[i] != null && abilityList[i].Skill.Type == Type)
			{
				result = abilityList[i].ID;
				break;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// A hit also uses up one count of that lot, so this check changes the pool the same way a draw
	/// does.
	/// </summary>
	public bool IsInLot(List<DRData.DRDataBattleAbility> abilityList, long id)
	{
		if (this.AbilityLotList == null || this.AbilityLotList.Count == 0)
		{
			this.CreateLots(abilityList);
		}
		int i = 0;
		int count = this.AbilityLotList.Count;
		while (i != count)
		{
			if (this.AbilityLotList[i].AbilityID == id)
			{
				this.CheckLot(this.AbilityLotList[i]);
				return true;
			}
			i++;
		}
		return false;
	}

	/// <summary>
	/// Emptying the pool makes the next DrawLot or IsInLot rebuild it from the ability list passed
	/// to them.
	/// </summary>
	public void ChangeBattleAbility()
	{
		this.AbilityLotList.Clear();
	}

	/// <summary>
	/// Does nothing if any array is null or the lengths differ, leaving the current pool as it was;
	/// otherwise the arrays are read index by index as one lot each.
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
	/// Returns null for an empty pool; the three Get*Array methods list lots in the same order,
	/// matching the parallel arrays ResumeLot reads.
	/// </summary>
	public long[] GetAbilityIDArray()
	{
		if (this.AbilityLotList.Count == 0)
		{
			return null;
		}
		long[] abilityIds = new long[this.AbilityLotList.Count];
		for (int i = 0; i < abilityIds.Length; i++)
		{
			abilityIds[i] = this.AbilityLotList[i].AbilityID;
		}
		return abilityIds;
	}

	public int[] GetPriorityArray()
	{
		if (this.AbilityLotList.Count == 0)
		{
			return null;
		}
		int[] priorities = new int[this.AbilityLotList.Count];
		for (int i = 0; i < priorities.Length; i++)
		{
			priorities[i] = this.AbilityLotList[i].Priority;
		}
		return priorities;
	}

	public int[] GetCountArray()
	{
		if (this.AbilityLotList.Count == 0)
		{
			return null;
		}
		int[] counts = new int[this.AbilityLotList.Count];
		for (int i = 0; i < counts.Length; i++)
		{
			counts[i] = this.AbilityLotList[i].Count;
		}
		return counts;
	}
}
