/*
 * Loads enemy resistance rows and groups them into lists keyed by set_id, which DRDataEnemyUnit
 * later fetches by its resistance set ID through the unit manager. Each stored value is compared
 * with 1000 to pick Advantage, Disadvantage or Normal, and the loader sets Kind, ResistanceRate
 * and ResistanceCompatibility directly on each object. InitializeFromDB is empty, so the
 * constructor only sets the ID.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Enemy resistance data.
	/// </summary>
	public class DRDataEnemyResistanceValues : ADRDatabaseInitializedData
	{
        public DRDataEnemyResistanceValues(long id)
            : base(id)
        {
            InitializeFromDB();
        }
        #region public properties
        /// <summary>
        /// Resistance kind.
        /// </summary>
        public int Kind { get; private set; }
        public float ResistanceRate { get; private set; }
        public ECompatibilityType ResistanceCompatibility { get; private set; }
        #endregion

        #region ADRDatabaseInitializedData implementation
        /// <summary>
        /// Initialize the specified data.
        /// </summary>
        public override void InitializeFromDB()
		{
        }

		/// <summary>
		/// Links the resistance data.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
		#endregion

		public static void LoadFromDB(ref DRDataDictionary<long, List<DRDataEnemyResistanceValues>> resistDict)
		{
            DRDatabaseManager databaseMgr = DRDatabaseManager.Instance;

			try
			{
				using (Mono.Data.Sqlite.SqliteDataReader reader = databaseMgr.ExecuteQuery("SELECT id , set_id , kind , value FROM enemy_resistance_values"))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							int columnIdx = 0;

							long ID = reader.GetInt64(columnIdx++);
							long set_id = reader.GetInt64(columnIdx++);
							// A NULL kind becomes 0 and a NULL value becomes 1000, which the
							// checks below treat as neutral.
							int kind = reader.IsDBNull(columnIdx) ? 0 : reader.GetInt32(columnIdx); columnIdx++;
							int value = reader.IsDBNull(columnIdx) ? 1000 : reader.GetInt32(columnIdx); columnIdx++;

							ECompatibilityType compatibility = ECompatibilityType.Normal;
							// Example: 1200 gives Advantage, 800 gives Disadvantage, 1000 stays
							// Normal.
							if (value > 1000)
							{
								compatibility = ECompatibilityType.Advantage;
							}
							else if (value < 1000)
							{
								compatibility = ECompatibilityType.Disadvantage;
							}

							// Only the value is reset here, not the compatibility: a kind 0 row
							// stored as 1200 still reports Advantage, but its rate is computed
							// from 1000.
							if (kind == 0 || compatibility == ECompatibilityType.Normal)
							{
								// if this entry specifies a neutral compatibility value, simply clear the value (neutral factor is 100% by default)
								value = 1000;
							}

							float rate = DRUtility.Data.DBIntegerToFloat(value);

							DRDataEnemyResistanceValues data = new DRDataEnemyResistanceValues(ID);
							data.Kind = kind;
							data.ResistanceRate = rate;
							data.ResistanceCompatibility = compatibility;
							// The list for a set is created on the first row of that set; later
							// rows of the same set_id are appended in reader order.
							List<DRDataEnemyResistanceValues> pList = resistDict.DRGetValue(set_id, false);
							if (pList == null)
							{
								pList = new List<DRDataEnemyResistanceValues>();
								resistDict.Add(set_id, pList);
							}
							pList.Add(data);
						}
					}
					else
					{
						DRDebug.LogWarning("no entries found for enemy_resistances");
					}
				}
			}
			catch( Exception e )
			{
				DRDebug.LogError("no enemy_resistances table found on database: " + e.ToString());
			}
		}
	}
}
