/*
 * Keeps a history of unit IDs in DRPlayerPrefs as one comma-separated string under KEY, with the
 * newest ID last. Every change reads the list through GetHistory, edits it in memory, then writes
 * it back and saves through SavePlayerPrefs. SaveHistory drops the IDs of consumed units, moves
 * the shown unit's ID to the end and trims the list to MAX_HISTORY. DeleteHistory only drops
 * consumed IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRData;

/// <summary>
/// 強化・素材・売却の更新画面の履歴
/// </summary>
public class DRSyntheticHistoryPlayerPrefs
{
	/// <summary>
	/// 履歴に保存するユーザーデータのid
	/// </summary>
	static readonly string KEY = "SyntheticHistory";
	/// <summary>
	/// 履歴の最大表示数
	/// </summary>
	static readonly int MAX_HISTORY = 20;

	/// <summary>
	/// 履歴を取り出す
	/// </summary>
	/// <returns>履歴</returns>
	public static List<string> GetHistory()
	{
		string History = string.Empty;

		if (DRPlayerPrefs.HasKey(KEY))
		{
			History = DRPlayerPrefs.GetString(KEY);
		}

		// Split on an empty string would give a list holding one empty entry, so a missing or
		// empty value is turned into an empty list instead.
		return History == string.Empty ? new List<string>() : new List<string>(History.Split(','));
	}

	/// <summary>
	/// 現在の履歴を保存する
	/// </summary>
	/// <param name="userUnitId">確認画面で表示しているユーザーデータのID</param>
	/// <param name="deleteUnits">確認画面で使用した素材データの配列</param>
	public static void SaveHistory(long userUnitId, List<DRDataPlayerUnitInstance> deleteUnits)
	{
		List<string> units = GetHistory();

		RemoveSameUnit(units, deleteUnits);

		// 選択しているユーザーデータは必ず保持する
		String target = userUnitId.ToString();
		// Removing the ID first and then re-adding it keeps a single copy and moves it to the
		// newest position.
		units.Remove(units.SingleOrDefault(x => x == target));

		// 最後の要素になるように追加する
		units.Add(target);

		// Each call adds one ID, so removing one oldest entry is enough: 20 stored plus the new ID
		// gives 21, and index 0 is dropped.
		if (units.Count > MAX_HISTORY)
		{
			// 最大件数を超えた場合は配列の前の要素から削除する
			units.RemoveAt(0);
		}

		SavePlayerPrefs(units);
	}

	/// <summary>
	/// 消滅したユーザーデータをキーから削除する
	/// </summary>
	/// <param name="deleteUnits">消滅したユーザーデータ</param>
	public static void DeleteHistory(List<DRData.DRDataPlayerUnitInstance> deleteUnits)
	{
		List<string> units = GetHistory();

		RemoveSameUnit(units, deleteUnits);

		SavePlayerPrefs(units);
	}

	/// <summary>
	/// 全件削除
	/// </summary>
	public static void DeleteAllHistory()
	{
		if (DRPlayerPrefs.HasKey(KEY))
		{
			DRPlayerPrefs.DeleteKey(KEY);
		}
	}

	/// <summary>
	/// 消滅対象の要素を削除する
	/// </summary>
	/// <param name="units">履歴一覧</param>
	/// <param name="deleteUnits">消滅したユーザーデータ</param>
	private static void RemoveSameUnit(List<string> units, List<DRDataPlayerUnitInstance> deleteUnits)
	{
		for (int i = 0; i < deleteUnits.Count; i++)
		{
			String target = deleteUnits[i].ID.ToString();
			// When the ID is absent, SingleOrDefault gives null and Remove leaves the list
			// unchanged.
			units.Remove(units.SingleOrDefault(x => x == target));
		}
	}

	/// <summary>
	/// 配列を区切り文字版で保存する
	/// </summary>
	/// <param name="units">保存する配列</param>
	private static void SavePlayerPrefs(List<string> units)
	{
		string historyArray = String.Join(",", units.ToArray());
		DRPlayerPrefs.SetString(KEY, historyArray);
		DRPlayerPrefs.Save();
	}
}
