/*
 * Holds one gacha consumption amount row: its set id, a number of trials and a consumption amount.
 * The static LoadFromDB reads every row of gacha_consumption_amounts. It adds each instance to the
 * first dictionary keyed by its own row id, and to the second dictionary grouped by its set id.
 * DRDataGachaConsumptionAmountSet.LinkDataReferences later collects these grouped lists by set id.
 * Both instance hooks are empty, because the constructor already receives every value.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	/// <summary>
	/// ガチャ消費金額参照用データ
	/// </summary>
	public class DRDataGachaConsumptionAmount : ADRDatabaseInitializedData
	{
		//========================================
		#region Member
		//----------------------------------------
		// 引継ぎデータ
		//----------------------------------------
		public long GachaConsumptionAmountSetID{get; private set;}
		public int NumberOfTrials{ get; private set; }
		public int ConsumptionAmount { get; private set; }
		//----------------------------------------
		#endregion

		//========================================
		#region Public Method
		//----------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataGachaConsumptionAmount(long id,long gacha_consumption_amount_set_id, int number_of_trials,int consumption_amount) : base(id)
		{
			// The constructor only copies the values read by LoadFromDB.
			this.GachaConsumptionAmountSetID = gacha_consumption_amount_set_id;
			this.NumberOfTrials = number_of_trials;
			this.ConsumptionAmount = consumption_amount;			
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
			// ※※※引継ぎデータから復元してるからここでやることなし
		}
		//----------------------------------------
		#endregion

		//=============================================
		#region Static
		//---------------------------------------------
		/// <summary>
		/// DBからロード
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataGachaConsumptionAmount> gachaConsumptionAmountSetDict
			, ref DRDataDictionary<long, System.Collections.Generic.List<DRDataGachaConsumptionAmount>> gachaConsumptionAmountSetDictByGachaConsumptionAmountSetID)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try
			{
				// The SELECT column order must match the columnIndex reads below.
				using (SqliteDataReader sr = databaseManager.ExecuteQuery("SELECT id , gacha_consumption_amount_set_id , number_of_trials , consumption_amount FROM gacha_consumption_amounts"))
				{
					if (sr.HasRows == true)
					{
						while(sr.Read() == true)
						{
							// columnIndex restarts at 0 for each row.
							int columnIndex = 0;

							long id = sr.GetInt64(columnIndex); columnIndex++;
							long gacha_consumption_amount_set_id = sr.GetInt64(columnIndex); columnIndex++;
							int number_of_trials = sr.GetInt32(columnIndex); columnIndex++;
							int consumption_amount = sr.GetInt32(columnIndex); columnIndex++;

							DRDataGachaConsumptionAmount item = new DRDataGachaConsumptionAmount(id, gacha_consumption_amount_set_id, number_of_trials, consumption_amount);
							// The first dictionary is keyed by the amount row's own id, not by its
							// set id.
							gachaConsumptionAmountSetDict.Add(item.ID, item);
							// A set's list is created the first time its id is seen, then rows
							// append to it in read order. For example, amounts 5 and 6 in set 3
							// give set 3 the list [5, 6].
							if (gachaConsumptionAmountSetDictByGachaConsumptionAmountSetID.ContainsKey(item.GachaConsumptionAmountSetID) == false)
							{
								gachaConsumptionAmountSetDictByGachaConsumptionAmountSetID.Add(item.GachaConsumptionAmountSetID, new System.Collections.Generic.List<DRDataGachaConsumptionAmount>());
							}
							gachaConsumptionAmountSetDictByGachaConsumptionAmountSetID.DRGetValue(item.GachaConsumptionAmountSetID, true).Add(item);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// A failure is logged and loading stops there. Rows already added stay in both
				// dictionaries.
				DRDataDebug.LogException(exception);
			}
		}
		//---------------------------------------------
        #endregion
    }
}
