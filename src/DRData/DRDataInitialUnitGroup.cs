using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Initial unit group data object.
	/// </summary>
	public class DRDataInitialUnitGroup : ADRDatabaseInitializedData
	{
		// maximum number of units allowed in a group
		const int UnitMaxCount = 5;

		// unit IDs
		private long _leaderUnitID;
		/// <summary>
		/// Holds at most UnitMaxCount rows; a sixth row overflows the array and is caught below as
		/// a load error.
		/// </summary>
		private long[] _initialUnitIDs = new long[UnitMaxCount];
		private List<long> _unitIDList = new List<long>();


		public DRDataInitialUnitGroup(long id)
			: base(id)
		{
			UnitList = new List<DRDataUnit>();
			InitializeFromDB();
		}

		public EInitialUnitsType Type
		{
			// The group ID doubles as the EInitialUnitsType value.
			get { return (EInitialUnitsType)((int)ID); }
		}

		public DRDataUnit LeaderUnit { get; private set; }
		public List<DRDataUnit> UnitList { get; private set; }

		/// <summary>
		/// Initializes the object from the database.  Read rows from database and set property values.
		/// </summary>
		public override void InitializeFromDB()
		{
			int columnIdx = 0;
			_unitIDList.Clear();
			DRDatabaseManager databaseMgr = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT id , unit_id FROM initial_units WHERE trademark = ");
				CommandStatementBuilder.Append(ID);
				using (Mono.Data.Sqlite.SqliteDataReader reader = databaseMgr.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							_initialUnitIDs[columnIdx++] = reader.GetInt32(0); // currently unused
							_unitIDList.Add(reader.GetInt32(1));
						}
					}
					else
					{
						DRDebug.LogError("no initial units found with trademark = " + ID);
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("no initial_units table found in database" + e.ToString());
			}

			// currently hardcoded; initial unit group table just contains a list of unit IDs with trademarks, 
			// and the leader is determined according to a hardcoded list of IDs,
			// since the table doesn't contain leader IDs
			_leaderUnitID = _unitIDList.Count > 0 ? _unitIDList[0] : 0;
			foreach(long unitID in _unitIDList)
			{
				if(unitID == 201100001 || // nuru starter	
				   unitID == 201200005 || // kaoru starter
				   unitID == 302300009) // ankh starter
				{
					_leaderUnitID = unitID;
				}
			}
		}

		/// <summary>
		/// Links the data references.  Called by the DatabaseManager once all rows have been loaded from the DB.
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataUnitManager unitMgr = DRDataManager.Instance.UnitManager;
			// The leader is resolved separately, so it is set even if it was only found through
			// the defaults.
			LeaderUnit = unitMgr.GetPlayerUnitBase(_leaderUnitID);
			UnitList.Clear();
			for (int i = 0; i < _unitIDList.Count; i++)
			{
				UnitList.Add(unitMgr.GetPlayerUnitBase(_unitIDList[i]));
			}
		}
	}
}
