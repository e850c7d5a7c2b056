/*
 * Static helper for filling support slots automatically. StartAutoFormation must run first: it
 * copies the party units, empties the released support slots of that party in DRTemporaryGameData,
 * and builds a sorted list of owned units that are neither in use nor sortied.
 * GetAutoSelectUnitData is then called for each slot. It takes the best candidate that fits the
 * cost limit and removes it, so a unit is handed out at most once. The two static lists carry this
 * state between the calls.
 */
using System.Collections.Generic;
using DRData;

/// <summary>
/// 支援ユニットのオート編成を行うユーティリティ
/// StartAutoFormation で対象部隊の支援枠を解放して候補を作り、
/// GetAutoSelectUnitData で枠ごとにコストに収まる候補を取り出す
/// </summary>
public static class DRSupportUnitUtility
{
	/// <summary>
	/// オート編成の候補ユニットリスト（補正値の高い順）
	/// </summary>
	private static List<DRDataPlayerUnitInstance> CandidateUnitList = new List<DRDataPlayerUnitInstance>();

	/// <summary>
	/// オート編成中の部隊ユニット（支援先）
	/// </summary>
	private static List<DRDataPlayerUnitInstance> PartyUnitList = new List<DRDataPlayerUnitInstance>();

	/// <summary>
	/// 部隊データからオート編成を開始する
	/// </summary>
	public static void StartAutoFormation(DRDataParty party)
	{
		StartAutoFormation(party.Order, party.PlayerUnitList);
	}

	/// <summary>
	/// オート編成を開始する
	/// </summary>
	/// <param name="partyNumber">部隊番号（1から）</param>
	/// <param name="partyUnitList">部隊のユニット（候補から除く）</param>
	public static void StartAutoFormation(int partyNumber, List<DRDataPlayerUnitInstance> partyUnitList)
	{
		// The list is copied, so later changes to the caller's list do not alter which slots have
		// a supported unit.
		PartyUnitList = new List<DRDataPlayerUnitInstance>(partyUnitList);

		// 選択中部隊に該当する支援ユニットを解放する（解放済みの枠のみ。未解放の枠に残るユニットは使用中）
		List<DRDataPlayerUnitInstance> usedUnitList = new List<DRDataPlayerUnitInstance>(PartyUnitList);
		// partyNumber counts from 1. A number outside the saved party range skips the clearing,
		// and then only the party units count as used.
		int partyIndex = partyNumber - 1;
		if (0 <= partyIndex && partyIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Count)
		{
			foreach (DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData supportUnits in DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyIndex])
			{
				for (int i = 0; i < supportUnits.SupportUnitList.Count; i++)
				{
					if (supportUnits.IsReleaseSlotList[i])
					{
						supportUnits.SupportUnitList[i] = null;
					}
					else
					{
						// Units in locked slots stay where they are and are kept out of the
						// candidates.
						usedUnitList.Add(supportUnits.SupportUnitList[i]);
					}
				}
			}
		}

		// 候補ユニットの作成（部隊で使用中のユニット・出撃中のユニットは除く）
		CandidateUnitList.Clear();
		foreach (DRDataPlayerUnitInstance unit in DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values)
		{
			if (unit == null)
			{
				continue;
			}
			// Units are matched by ID, not by reference, and null entries from emptied slots are
			// ignored.
			if (usedUnitList.Exists(usedUnit => usedUnit != null && usedUnit.ID == unit.ID))
			{
				continue;
			}
			if (IsSortieUnit(unit))
			{
				continue;
			}
			CandidateUnitList.Add(unit);
		}

		// 補正値の高い順、同じならコストの低い順、IDの順
		CandidateUnitList.Sort(CompareCandidate);
	}

	/// <summary>
	/// オート編成で枠に入れるユニットを取得する。選ばれたユニットは候補から外れる
	/// </summary>
	/// <param name="groupIndex">支援先の部隊ユニット番号</param>
	/// <param name="nowCost">現在の合計コスト</param>
	/// <returns>コストに収まるユニット。無い場合・支援先がいない場合はnull</returns>
	public static DRDataPlayerUnitInstance GetAutoSelectUnitData(int groupIndex, int nowCost)
	{
		// 支援先の部隊ユニットがいない枠には配置しない
		if (groupIndex >= PartyUnitList.Count || PartyUnitList[groupIndex] == null)
		{
			// A slot whose party unit index is past the end of the party, or whose party unit is
			// null, gets nothing and uses up no candidate.
			return null;
		}

		int costMax = DRDataManager.Instance.UserManager.Player.PartyCostMax;
		for (int i = 0; i < CandidateUnitList.Count; i++)
		{
			DRDataPlayerUnitInstance unit = CandidateUnitList[i];
			// The first fitting candidate in sorted order wins, and a candidate that costs too
			// much is skipped instead of ending the search. With a limit of 100 and nowCost 90, a
			// top candidate costing 15 is passed over for a later one costing 8.
			if (nowCost + unit.Cost > costMax)
			{
				continue;
			}
			CandidateUnitList.RemoveAt(i);
			return unit;
		}
		return null;
	}

	/// <summary>
	/// 出撃中の部隊に所属しているか
	/// </summary>
	private static bool IsSortieUnit(DRDataPlayerUnitInstance unit)
	{
		// A unit counts as sortied when any party it belongs to has a SortieStatus.
		return unit.PartyList != null && unit.PartyList.Exists(party => party.SortieStatus != null);
	}

	private static float GetCorrection(DRDataPlayerUnitInstance unit)
	{
		return unit.SupportUnitLevelCorrection + unit.SupportUnitSkillLevelCorrection;
	}

	private static int CompareCandidate(DRDataPlayerUnitInstance a, DRDataPlayerUnitInstance b)
	{
		// b is compared to a, so the higher correction comes first. Ties go to the lower cost and
		// then to the lower ID, which fixes the order for units with distinct IDs.
		int result = GetCorrection(b).CompareTo(GetCorrection(a));
		if (result != 0)
		{
			return result;
		}
		result = a.Cost.CompareTo(b.Cost);
		return (result != 0) ? result : a.ID.CompareTo(b.ID);
	}
}
