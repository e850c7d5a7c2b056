/*
 * Holds gacha bonus step rows: gacha id, count, loop count and name. Every instance is built by
 * the static LoadFromDB, which reads all of gacha_bonus_steps in one query. It fills two
 * dictionaries the caller passes in: one keyed by row id and one that groups the rows per gacha id
 * in read order. InitializeFromDB and LinkDataReferences are empty, because the constructor
 * already receives every value.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	/// <summary>
	/// ガチャ出現倍率参照用データ
	/// </summary>
	public class DRDataGachaBonusStep : ADRDatabaseInitializedData
	{
		//========================================
		#region Member
		//----------------------------------------
		// 引継ぎデータ
		//----------------------------------------
		public long GachaID{get; private set;}
		public int Count{ get; private set; }
		public int LoopCount { get; private set; }
		public string Name { get; private set; }
		//----------------------------------------
		#endregion

		//========================================
		#region Public Method
		//----------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataGachaBonusStep(long id,long gacha_id, int count,int loop_count, string name) : base(id)
		{
			// Assigns the values read by LoadFromDB directly, with no further database access.
			this.GachaID = gacha_id;
			this.Count = count;
			this.LoopCount = loop_count;
			this.Name = name;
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
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataGachaBonusStep> gachaBonusStepDict
			, ref DRDataDictionary<long, System.Collections.Generic.List<DRDataGachaBonusStep>> gachaBonusStepDictByGachaID)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try
			{
				// The SELECT column order must match the columnIndex reads below.
				using (SqliteDataReader sr = databaseManager.ExecuteQuery("SELECT id , gacha_id, count , loop_count , name FROM gacha_bonus_steps"))
				{
					if (sr.HasRows == true)
					{
                        while (sr.Read() == true)
                        {
                            // columnIndex restarts at 0 for each row.
                            int columnIndex = 0;

                            long id = sr.GetInt64(columnIndex); columnIndex++;
                            long gacha_id = sr.GetInt64(columnIndex); columnIndex++;
                            int count = sr.GetInt32(columnIndex); columnIndex++;
							int loop_count = sr.GetInt32(columnIndex); columnIndex++;
							string name = sr.GetString(columnIndex); columnIndex++;

                            DRDataGachaBonusStep item = new DRDataGachaBonusStep(id, gacha_id, count,loop_count, name);
                            gachaBonusStepDict.Add(item.ID, item);
                            // A gacha's list is created the first time its id is seen. Later rows
                            // then append to it. For example, rows 1 and 2 with gacha 10 end up in
                            // one list as [1, 2].
                            if (gachaBonusStepDictByGachaID.ContainsKey(item.GachaID) == false)
                            {
                                gachaBonusStepDictByGachaID.Add(item.GachaID, new System.Collections.Generic.List<DRDataGachaBonusStep>());
                            }
                            gachaBonusStepDictByGachaID.DRGetValue(item.GachaID, true).Add(item);
                        }
					}
				}
			}
			catch (Exception exception)
			{
				// A failure is logged and loading stops at that row. Rows added before it stay in
				// both dictionaries.
				DRDataDebug.LogException(exception);
			}
		}
		//---------------------------------------------
        #endregion
    }
}
