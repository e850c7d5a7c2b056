/*
 * Loads specific_gachas rows in bulk, turning NULL columns into 0. Each row is indexed by its ID
 * and grouped by gacha ID. LinkDataReferences resolves the gacha table and the time-condition set
 * only when their IDs are non-zero. IsCanApply then decides whether a draw of a given size
 * qualifies: the size must match exactly and the time condition must hold at current server time.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// スペシャルメダルガチャ情報テーブル管理
	/// </summary>
	public class DRDataSpecificGacha : ADRDatabaseInitializedData
	{
		/// <summary>
		/// draw_count is stored as the required draw count, and additional_draw_count is exposed as
		/// AdditionalDrawCount.
		/// </summary>
		public DRDataSpecificGacha(long id, long gacha_id, int draw_count, int additional_draw_count, long time_condition_set_id) : base(id)
		{
			_gachaID = gacha_id;
			_conditionalDrawCount = draw_count;
			AdditionalDrawCount = additional_draw_count;
			_timeConditionSetID = time_condition_set_id;
		}
		/// <summary>
		/// 追加報酬の数
		/// </summary>
		public int AdditionalDrawCount { get; private set; }
		/// <summary>
		/// ガチャ情報データ
		/// </summary>
		public DRDataGachaTable Gacha { get; private set; }
		/// <summary>
		/// 時限情報テーブル
		/// </summary>
		public DRDataTimeConditionGroupSet TimeConditionSet { get; private set; }

		/// <summary>
		/// A value of 0 in these fields means the column was NULL, and LinkDataReferences skips the
		/// lookup.
		/// </summary>
		private int _conditionalDrawCount;
		private long _gachaID;
		private long _timeConditionSetID;

		/// <summary>
		/// データベースから情報を取得して初期化
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		/// <summary>
		/// 依存関係にあるデータをリンクする
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataManager dataManager = DRDataManager.Instance;
			// If the gacha ID is 0, Gacha stays null. Likewise, TimeConditionSet stays null when
			// the time-condition ID is 0.
			if (_gachaID != 0)
			{
				this.Gacha = dataManager.EconomyManager.GetGachaTable(_gachaID);
			}
			if (_timeConditionSetID != 0)
			{
				this.TimeConditionSet = dataManager.MiscManager.GetTimeConditionGroupSet(_timeConditionSetID);
			}
		}

		/// <summary>
		/// Example: with a required draw count of 10 and an active time set, a try count of 10
		/// returns true while 11 or 0 returns false. A required count of 0 never applies.
		/// </summary>
		public bool IsCanApply(int tryCount)
		{
			if (tryCount == 0)
			{
				return false;
			}
			if (_conditionalDrawCount == 0)
			{
				return false;
			}
			if (tryCount != _conditionalDrawCount)
			{
				return false;
			}
			// A missing time-condition set makes the rule inapplicable. This differs from the ring
			// exchange reward, where a missing set means always available.
			if (TimeConditionSet == null)
			{
				return false;
			}
			if (TimeConditionSet.IsConditionMet(DRServerTime.Time) == false)
			{
				return false;
			}
			return true;
		}

		#region 静的メソッド
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataSpecificGacha> specificGachaDict, ref DRDataDictionary<long, List<DRDataSpecificGacha>> specificGachaDictByGachaID)
		{
			//データベースインスタンス
			DRDatabaseManager target_db = DRDatabaseManager.Instance;
			try
			{
				using (SqliteDataReader reader = target_db.ExecuteQuery("SELECT id , gacha_id , draw_count , additional_draw_count , time_condition_set_id FROM specific_gachas"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int index = 0;

							long tmpID							= reader.GetInt64	(index)	; index++;
							// A NULL value in this column and the ones below is stored as 0.
							long tmpGachaID						= reader.IsDBNull(index) ? 0 : reader.GetInt64	(index)	; index++;
							int tmpConditionalDrawCount			= reader.IsDBNull(index) ? 0 : reader.GetInt32	(index)	; index++;
							int tmpAdditionalDrawCount			= reader.IsDBNull(index) ? 0 : reader.GetInt32	(index)	; index++;
							long tmpTimeConditionSetID			= reader.IsDBNull(index) ? 0 : reader.GetInt64	(index)	; index++;

							DRDataSpecificGacha tmpSpecificGacha = new DRDataSpecificGacha(tmpID, tmpGachaID, tmpConditionalDrawCount, tmpAdditionalDrawCount, tmpTimeConditionSetID);

							//スペシャルメダルガチャ情報テーブルに登録する
							specificGachaDict.Add(tmpSpecificGacha.ID, tmpSpecificGacha);

							//ガチャインフォテーブルをガチャIDで格納テーブルに登録する
							if (!specificGachaDictByGachaID.ContainsKey(tmpSpecificGacha._gachaID))
							{
								// Rows whose gacha_id was NULL are grouped under key 0.
								specificGachaDictByGachaID.Add(tmpSpecificGacha._gachaID, new List<DRDataSpecificGacha>());
							}
							specificGachaDictByGachaID.DRGetValue(tmpSpecificGacha._gachaID, true).Add(tmpSpecificGacha);
						}
					}
					else
					{
					}
				}
			}
			catch (Exception ex)
			{
				//引数がちゃんとvalidateされてない
			}
		}
		#endregion
	}
}
