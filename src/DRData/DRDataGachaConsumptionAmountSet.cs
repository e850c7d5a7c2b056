/*
 * Describes a gacha consumption amount set: gacha id, consume type, draw count, loop type and a
 * daily-reset flag. The static LoadFromDB reads all of gacha_consumption_amount_sets. It fills a
 * dictionary keyed by set id and a per-gacha grouping. LinkDataReferences then pulls this set's
 * consumption amount rows from the economy manager by the set's own id and copies them into
 * ConsumptionAmountList. It also records the largest trial number among them. The amount rows must
 * already be loaded into the economy manager before this link step, or the list stays empty.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// ガチャ消費金額セット情報
	/// </summary>
	public class DRDataGachaConsumptionAmountSet : ADRDatabaseInitializedData
	{
		//========================================
		#region Member
		//----------------------------------------
		// 引継ぎデータ
		//----------------------------------------
		public long GachaID{get; private set;}
		public EGachaConsumptionAmountConsumeType ConsumeType{ get; private set; }
		public int DrawCount { get; private set; }
		public EGachaConsumptionAmountLoopType LoopType { get; private set; }
		public bool IsDailyReset { get; private set; }
		//----------------------------------------
		public List<DRDataGachaConsumptionAmount> ConsumptionAmountList { get; private set; }
		/// <summary>
		/// The largest NumberOfTrials among the linked amounts. It is 0 when the set has no
		/// amounts.
		/// </summary>
		public int TrialNumberMax { get; private set; }
		//----------------------------------------
		#endregion

		//========================================
		#region Public Method
		//----------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataGachaConsumptionAmountSet(long id, long gacha_id, int consumption_type, int draw_count, int loop_type,bool daily_reset) : base(id)
		{
			this.GachaID = gacha_id;
			this.ConsumeType = (EGachaConsumptionAmountConsumeType)consumption_type;
			this.DrawCount = draw_count;
			// consumption_type and loop_type are stored as raw integers and cast to their enums
			// without range checks.
			this.LoopType = (EGachaConsumptionAmountLoopType)loop_type;
			this.IsDailyReset = daily_reset;

			// The list is created empty here and filled only by LinkDataReferences.
			this.ConsumptionAmountList = new List<DRDataGachaConsumptionAmount>();
		}

		/// <summary>
		/// DB から読み込み
		/// </summary>
		public override void InitializeFromDB()
		{
			// ※※※引継ぎデータから復元してるからここでやることなし
		}

		public override void LinkDataReferences()
		{
			// The amounts come from the economy manager, not from a direct query.
			DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;

			// リスト初期化
			this.ConsumptionAmountList.Clear();
			// 最大回数初期化
			int trial_number_max = 0;

			// 消費金額をセットIDでとってくる
			List<DRDataGachaConsumptionAmount> consumption_list = economyManager.GetGachaConsumptionAmountByGachaConsumptionAmountSetID(this.ID, false);
			// まとめてリストで持っておく
			if( consumption_list != null ) {
				// For example, amounts with trials 1, 3 and 2 leave trial_number_max at 3.
				foreach(DRDataGachaConsumptionAmount item in consumption_list) {
					this.ConsumptionAmountList.Add(item);
					// 回数最大値の更新
					if (trial_number_max < item.NumberOfTrials) {
						trial_number_max = item.NumberOfTrials;
					}
				}
			}
			// 回数最大値の保存
			this.TrialNumberMax = trial_number_max;
		}
		//----------------------------------------
		#endregion

		//=============================================
		#region Static
		//---------------------------------------------
		/// <summary>
		/// DBからロード
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataGachaConsumptionAmountSet> gachaConsumptionAmountSetDict
			, ref DRDataDictionary<long, System.Collections.Generic.List<DRDataGachaConsumptionAmountSet>> gachaConsumptionAmountSetDictByGachaID)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try
			{
				// The SELECT column order must match the columnIndex reads below.
				using (SqliteDataReader sr = databaseManager.ExecuteQuery("SELECT id , gacha_id , consumption_type , draw_count , loop_type , daily_reset FROM gacha_consumption_amount_sets"))
				{
					if (sr.HasRows == true)
					{
						while(sr.Read() == true)
						{
							int columnIndex = 0;

							long id = sr.GetInt64(columnIndex); columnIndex++;
							long gacha_id = sr.GetInt64(columnIndex); columnIndex++;
							int consumption_type = sr.GetInt32(columnIndex); columnIndex++;
							int draw_count = sr.GetInt32(columnIndex); columnIndex++;
							int loop_type = sr.GetInt32(columnIndex); columnIndex++;
							// daily_reset is read as a boolean column.
							bool daily_reset = sr.GetBoolean(columnIndex); columnIndex++;

							DRDataGachaConsumptionAmountSet item = new DRDataGachaConsumptionAmountSet(id, gacha_id, consumption_type, draw_count, loop_type, daily_reset);
							// The first dictionary is keyed by set id. The second groups sets by
							// gacha id in read order.
							gachaConsumptionAmountSetDict.Add(item.ID, item);
							if (gachaConsumptionAmountSetDictByGachaID.ContainsKey(item.GachaID) == false)
							{
								gachaConsumptionAmountSetDictByGachaID.Add(item.GachaID, new System.Collections.Generic.List<DRDataGachaConsumptionAmountSet>());
							}
							gachaConsumptionAmountSetDictByGachaID.DRGetValue(item.GachaID, true).Add(item);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// A failure is logged and loading stops there. Sets added earlier stay in both
				// dictionaries.
				DRDataDebug.LogException(exception);
			}
		}	
		//---------------------------------------------
        #endregion
    }
}
