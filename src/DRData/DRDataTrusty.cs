/*
 * Holds one trust rank row with its point threshold and an optional function it unlocks, and loads
 * all rows into a dictionary keyed by point.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataTrusty : ADRDatabaseInitializedData
	{
		public static readonly int MAX_POINT = 9999;	// WC呼称MAX値

		public enum EUnlockFunction
		{
			Zoom3D = 1,
			Home3D = 2,
		}


		#region Properties
		public int Point { get; private set; }
        public EUnlockFunction? UnlockFunction { get; private set; }
		#endregion


		#region Public Method
		public DRDataTrusty(long id, int point, EUnlockFunction? unlock_function) : base(id)
		{
			this.Point = point;
			this.UnlockFunction = unlock_function;
		}


		/// <summary>
		/// DBからの読み込み
		/// </summary>
		public override void InitializeFromDB()
		{

		}

		/// <summary>
		/// 最大レベルの解放が許されるWC呼称か
		/// </summary>
		public static bool IsOverMaxLevelAvailable(ETrustyRank rank)
		{
			// Relies on the enum's numeric order: Diamond and every rank with a higher value
			// return true.
			return rank >= ETrustyRank.Diamond;
		}

		/// <summary>
		/// DBから強化情報取得
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<int, DRDataTrusty> TrustyDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try
			{
				using (SqliteDataReader reader
					= databaseManager.ExecuteQuery("SELECT id, point, unlock_function FROM trusties"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int colIndex = 0;
							long id = reader.GetInt64(colIndex);
							++colIndex;
							int point = reader.GetInt32(colIndex);
							++colIndex;
                            // A NULL unlock_function becomes null; any other integer is cast to
                            // EUnlockFunction without a range check.
                            EUnlockFunction? unlock_function = (reader.IsDBNull(colIndex) == true) ? null : (EUnlockFunction?)reader.GetInt32(colIndex);
							++colIndex;

		                DRDataTrusty instance = new DRDataTrusty(id, point, unlock_function);
		                // Keyed by Point rather than ID, so each row needs a distinct point; the
		                // table manager's trust lookups scan these entries.
		                TrustyDict.Add(instance.Point, instance);
						}
					}
					else
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

	}
}
