/*
 * Holds per-unit experience correction factors for the unit whose ID this object carries. The
 * constructor loads the target unit IDs and corrections from the database at once.
 * LinkDataReferences then builds the public dictionary keyed by player unit base objects, leaving
 * out any ID the unit manager cannot resolve.
 */
using System;
using System.Linq;

using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Growth-up experience correction data per unit.
	/// </summary>
	public class DRDataGrowthUpExpCorrectionUnit : ADRDatabaseInitializedData
	{
		public DRDataDictionary<DRDataPlayerUnitBase, float> UnitCorrectionDict;

		/// <summary>
		/// Raw corrections keyed by target unit ID, as read from the database.
		/// </summary>
		private DRDataDictionary<long, float> _unitCorrectionDict;

		public DRDataGrowthUpExpCorrectionUnit(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		public override void InitializeFromDB()
		{
			_unitCorrectionDict = new DRDataDictionary<long, float>();

			DRDatabaseManager databaseMgr = DRDatabaseManager.Instance;
			Mono.Data.Sqlite.SqliteDataReader reader = null;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT target_unit_id , correction FROM growth_up_exp_correction_units WHERE unit_id = ");
				CommandStatementBuilder.Append(ID);
				reader = databaseMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					while (reader.Read() == true)
					{
						long target_unit_id = reader.GetInt64(0);
						// A NULL correction is stored as 0.
						float correction = reader.IsDBNull(1) ? 0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(1));
						_unitCorrectionDict.Add(target_unit_id, correction);
					}
				}
				else
				{
					DRDebug.Log("no doping entries found on database");
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("no doping table found in database" + e.ToString());
			}

			// Disposal happens after the catch, so the reader is also released when reading throws
			// midway.
			if (reader != null)
			{
				reader.Dispose();
			}
		}

		public override void LinkDataReferences()
		{
			UnitCorrectionDict = new DRDataDictionary<DRDataPlayerUnitBase, float>();

			DRDataUnitManager unitMgr = DRDataManager.Instance.UnitManager;
			foreach (long key in _unitCorrectionDict.Keys)
			{
				DRDataPlayerUnitBase targetUnit = unitMgr.GetPlayerUnitBase(key);
				// Target IDs with no player unit base are dropped, so UnitCorrectionDict can hold
				// fewer entries than _unitCorrectionDict.
				if (targetUnit != null)
				{
					UnitCorrectionDict.Add(targetUnit, _unitCorrectionDict[key]);
				}
			}
		}
	}
}
