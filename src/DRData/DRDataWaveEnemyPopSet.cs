/*
 * Loads the pop entries for one set ID, each naming a pop point set and a loop flag, and keeps a
 * second list holding only the looping entries. LinkDataReferences forwards linking to every
 * entry.
 */
using System;

using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// Shotクラスコンストラクタを修正した時には、施設にパッチ作成するプロジェクトのDRDataWaveEnemyPopSetのコンストラクタも修正してください。
	/// </summary>
	public class DRDataWaveEnemyPopSet : ADRDatabaseInitializedData
	{
		#region SQL
		public static string SELECT_BY_SET_ID = "SELECT wave_enemy_pop_point_set_id , is_loop FROM wave_enemy_pops WHERE set_id = {0} ";
		#endregion // SQL

		#region Public Properties
		/// <summary>
		/// パターンのリスト
		/// </summary>
		public List<DRDataWaveEnemyPop> Pops { get; private set; }

		/// <summary>
		/// パターンリストから無限ループに使用する敵を取り出して生成したリスト（予めセットしておく）
		/// </summary>
		public List<DRDataWaveEnemyPop> LoopPops { get; private set; }

		#endregion // Public Properties

		#region Constructor

		public DRDataWaveEnemyPopSet(long popSetID, List<DRDataWaveEnemyPop> pops)
			: base(popSetID)
		{
			this.Pops = pops;
			// Filtered once here, so later changes to Pops do not show up in LoopPops.
			this.LoopPops = Pops.FindAll((DRData.DRDataWaveEnemyPop p) => {return p.IsLoop;});
		}
		#endregion // Constructor

		#region Instance Method

		public override void InitializeFromDB()
		{
			
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();

			for (int i = 0; i < this.Pops.Count; i++)
			{
				this.Pops[i].LinkDataReferences();
			}
		}

		//! データベース引き
		public static DRData.DRDataWaveEnemyPopSet LoadFromDB(long set_id)
		{
			// Returns null when no rows match or an exception occurs. Otherwise the set holds the
			// rows in the order the reader returns them, which the query leaves without an ORDER
			// BY.
			DRDatabaseManager mng = DRDatabaseManager.Instance;
			DRData.DRDataWaveEnemyPopSet populationSet = null;
			try
			{
				using (var reader = mng.ExecuteQuery(string.Format(SELECT_BY_SET_ID, set_id)))
				{
					if (reader.HasRows)
					{
						List<DRDataWaveEnemyPop> pops = new List<DRDataWaveEnemyPop>();

						while (reader.Read())
						{
							int index = 0;
							long point_set_id = reader.GetInt64(index++);
							bool isLoop = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index++));

							pops.Add(new DRData.DRDataWaveEnemyPop(point_set_id, isLoop));
						}

						populationSet = new DRData.DRDataWaveEnemyPopSet(set_id, pops);
					}
					else
					{
					}

				}
			}
			catch (Exception)
			{
			}

			return populationSet;
		}

		#endregion // Instance Method
	}
}
